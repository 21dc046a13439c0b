using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Melvato.Util.IO
{
    /// <summary>
    /// One key of an INI file section with its values (a key written several times holds several
    /// values), its default and its comment lines.
    /// </summary>
    public class IniFileValue : List<string>, ICloneable
    {
        private readonly IniFileComment comments = new IniFileComment();

        public IniFileValue(string key)
        {
            this.KeyName = key;
        }

        public IniFileValue(string key, params string[] values)
        {
            this.KeyName = key;
            this.AddValues(values);
        }

        public IniFileValue(string key, IEnumerable<string> values)
        {
            this.KeyName = key;
            if (values != null)
            {
                this.AddRange(values);
            }
        }

        /// <summary>Name of the key.</summary>
        public string KeyName { get; private set; }

        /// <summary>Value returned when the key holds no value.</summary>
        public string Default { get; set; }

        /// <summary>All values of the key.</summary>
        public string[] Values
        {
            get { return this.ToArray(); }
        }

        /// <summary>The first value, or the default when there is none.</summary>
        public string Value
        {
            get { return (this.Count > 0) ? this[0] : this.Default; }
        }

        /// <summary>Comment lines joined by new lines, or null when there are none.</summary>
        public string Comment
        {
            get { return (comments.Count > 0) ? string.Join(Environment.NewLine, comments.ToArray()) : null; }
        }

        /// <summary>Comment lines.</summary>
        public string[] Comments
        {
            get { return comments.ToArray(); }
            set { comments.SetComment(value); }
        }

        public bool HasKey()
        {
            return !string.IsNullOrEmpty(this.KeyName);
        }

        public void AddComment(params string[] lines)
        {
            comments.AddComment(lines);
        }

        public void AddComment(IEnumerable<string> lines)
        {
            comments.AddComment(lines);
        }

        public void AddValues(params string[] values)
        {
            if (values != null)
            {
                this.AddRange(values);
            }
        }

        public void SetValues(params string[] values)
        {
            this.Clear();
            this.AddValues(values);
        }

        /// <summary>
        /// The value as a boolean: true/yes/on/1 or false/no/off/0; anything else throws FormatException.
        /// </summary>
        public bool GetBoolean()
        {
            string value = (this.Value ?? string.Empty).Trim();
            switch (value.ToLowerInvariant())
            {
                case "true":
                case "yes":
                case "on":
                case "1":
                    return true;
                case "false":
                case "no":
                case "off":
                case "0":
                    return false;
            }
            throw new FormatException(value);
        }

        /// <summary>
        /// The value as an integer; a value outside the range (when given) throws ArgumentOutOfRangeException.
        /// </summary>
        public int GetValue(Range<int> range)
        {
            int value = int.Parse(this.Value.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture);
            if (range != null && !range.Contains(value))
            {
                throw new ArgumentOutOfRangeException(this.KeyName);
            }
            return value;
        }

        /// <summary>
        /// The candidate equal to the value (case ignored); a value that is none of them throws ArgumentException.
        /// </summary>
        public string GetValue(IEnumerable<string> candidate)
        {
            string value = this.Value;
            if (candidate != null && value != null)
            {
                foreach (string c in candidate)
                {
                    if (value.Equals(c, StringComparison.OrdinalIgnoreCase))
                    {
                        return c;
                    }
                }
            }
            throw new ArgumentException(this.KeyName);
        }

        public object Clone()
        {
            IniFileValue clone = new IniFileValue(this.KeyName, (IEnumerable<string>)this);
            clone.Default = this.Default;
            clone.AddComment(this.Comments);
            return clone;
        }

        /// <summary>
        /// The key's lines as written in the file: comment lines, then one "key=value" line per value.
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append(comments.ToString());
            foreach (string value in this)
            {
                sb.AppendLine(string.Format("{0}={1}", this.KeyName, value));
            }
            return sb.ToString();
        }
    }
}
