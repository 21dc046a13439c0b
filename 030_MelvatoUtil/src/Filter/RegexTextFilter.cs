using System.Text.RegularExpressions;

namespace Melvato.Util.Filter
{
    /// <summary>
    /// Text condition given by a regular expression.
    /// </summary>
    public class RegexTextFilter : TextFilter
    {
        private readonly Regex regex;

        public RegexTextFilter(string pattern) : this(new Regex(pattern))
        {
        }

        public RegexTextFilter(string pattern, RegexOptions options) : this(new Regex(pattern, options))
        {
        }

        public RegexTextFilter(Regex regex)
        {
            if (regex == null)
            {
                throw new System.ArgumentNullException();
            }
            this.regex = regex;
        }

        /// <summary>A null text does not match.</summary>
        protected override bool IsMatch(string text)
        {
            return text != null && regex.IsMatch(text);
        }
    }
}
