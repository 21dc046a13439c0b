/*
 * Builds WQL text from a column list, a source class and a condition tree. When there are no
 * columns or no source, only the condition text is produced, which is the form the query class
 * passes as a where clause.
 */
using System.Collections.Generic;

using Melvato.Util.Text;

namespace Melvato.Util.Wmi
{
    public class WmiQuery : IWmiQuery
    {
        public WmiQueryType QueryType { get; set; }
        public IList<string> Columns { get; set; }
        public string Source { get; set; }
        public IWmiQueryCondition Where { get; set; }

        /// <summary>
        /// Declared with new, so this method hides object.ToString and runs only when the static
        /// type is WmiQuery; a call through an object reference reaches object.ToString instead.
        /// </summary>
        public new string ToString()
        {
            return this.ToQuery();
        }

        public string ToQuery()
        {
            return this.ToQuery(this.Source);
        }

        public string ToQuery(string source)
        {
            string cond = this.Where == null ? string.Empty : this.Where.ToString();

            if (string.IsNullOrEmpty(source))
            {
                return cond;
            }

            switch (this.QueryType)
            {
                case WmiQueryType.Select:
                    if (this.Columns != null && this.Columns.Count > 0)
                    {
                        // Example: columns Name and DeviceID, source Win32_X and condition Name =
                        // 'a' give select Name, DeviceID from Win32_X where Name = 'a'. With no
                        // condition, the text ends after the source.
                        return string.Format("select {0} from {1} {2}",
                            string.Join(", ", new List<string>(this.Columns).ToArray()),
                            source,
                            string.IsNullOrEmpty(cond) ? string.Empty : "where " + cond);
                    }
                    else
                    {
                        return cond;
                    }

                default:
                    // Query types other than Select produce no text.
                    return string.Empty;
            }
        }

        public static implicit operator string(WmiQuery value)
        {
            return value != null ? value.ToString() : string.Empty;
        }
    }
}
