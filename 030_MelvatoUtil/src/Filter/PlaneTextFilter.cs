/*
 * Decides whether a text matches a fixed, non-empty pattern, either by comparing the whole string
 * or by searching for the pattern inside it, using the chosen CompareOptions (ordinal by default).
 * The shorter constructors pass their defaults to the full one, and Match reports any exception as
 * a non-match.
 */
namespace Melvato.Util.Filter
{
    public class PlaneTextFilter : TextFilter, IFilter<string>
    {
        private readonly string _value = string.Empty;
        private readonly bool _exactMatching = default;
        private readonly System.Globalization.CompareOptions _comparisonType = System.Globalization.CompareOptions.Ordinal;
        /// <summary>
        /// Culture is read once, when the instance is built; with Ordinal it does not affect
        /// results.
        /// </summary>
        private readonly System.Globalization.CompareInfo _compare = System.Globalization.CultureInfo.CurrentCulture.CompareInfo;

        public PlaneTextFilter(string value) : this(value, false)
        {
        }

        public PlaneTextFilter(string value, bool isExactMatching) : this(value, isExactMatching, System.Globalization.CompareOptions.Ordinal)
        {
        }

        public PlaneTextFilter(string value, bool isExactMatching, System.Globalization.CompareOptions comparisonType)
        {
            // Rejecting empty patterns matters because IndexOf would find an empty pattern in
            // every text.
            if (string.IsNullOrEmpty(value))
            {
                throw new System.ArgumentNullException();
            }

            this._value = value;
            this._exactMatching = isExactMatching;
            this._comparisonType = comparisonType;
        }

        public bool Match(string text)
        {
            try
            {
                if (this._exactMatching)
                {
                    return this._compare.Compare(text, this._value, this._comparisonType) == 0;
                }
                // A substring hit gives its position, e.g. "lo" in "hello" gives 3, and a miss
                // gives -1.
                return this._compare.IndexOf(text, this._value, this._comparisonType) > -1;
            }
            catch
            {
                // Exceptions, such as a null text in the substring search, become false instead of
                // propagating.
                return false;
            }
        }
    }
}
