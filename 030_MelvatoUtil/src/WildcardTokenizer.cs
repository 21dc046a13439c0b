using System;
using System.Text.RegularExpressions;

namespace Melvato.Util
{
    // In designing user experience, wildcard "*" is easier for clients to treat than regular expression.
    public class WildcardTokenizer : RegexTokenizer
    {
        /// <summary>
        /// Without a pattern, this behaves as RegexTokenizer's whitespace split.
        /// </summary>
        public WildcardTokenizer( string text ) : base( text )
        {
        }

        public WildcardTokenizer(string text, string pattern) : base(text, WildcardToRegexPattern(pattern))
        {
        }

        public WildcardTokenizer(string text, string pattern, bool ignoreCase) : base(text, WildcardToRegexPattern(pattern), (ignoreCase) ? RegexOptions.IgnoreCase : RegexOptions.None)
        {
        }

        /// <summary>
        /// Convert wildcard to regular expression.
        /// </summary>
        /// <param name="pattern">wildcard</param>
        /// <returns>regular expression</returns>
        private static string WildcardToRegexPattern(string pattern)
        {
            // The result is anchored with ^ and $, so a match must span the whole text and gives
            // at most one token. For example, "a*.txt" becomes "^a.*?\.txt$".
            return "^" + Regex.Replace(pattern, @"([*?]|[^*?]+)", match =>
                {
                    string value = match.ToString();
                    // "?" matches one character and "*" matches a lazy run. Every other character
                    // is matched literally.
                    return value == "?" ? "." : value == "*" ? ".*?" : Regex.Escape(value);
                }, RegexOptions.Compiled) + "$";
        }
    }
}
