using System;
using System.Collections.Generic;
using System.Text;
using Melvato.Util.Collections;

namespace Melvato.Util.IO
{
    /// <summary>
    /// One section of an INI file: its keys in file order (names compared without case) and its comment lines.
    /// </summary>
    public class IniFileSection : LinkedDictionary<string, IniFileValue>, ICloneable
    {
        private readonly IniFileComment comments = new IniFileComment();

        public IniFileSection(string sectionName) : base(StringComparer.OrdinalIgnoreCase)
        {
            this.SectionName = sectionName;
        }

        /// <summary>Name of the section.</summary>
        public string SectionName { get; private set; }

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
            return !string.IsNullOrEmpty(this.SectionName);
        }

        public void AddComment(params string[] lines)
        {
            comments.AddComment(lines);
        }

        public void AddComment(IEnumerable<string> lines)
        {
            comments.AddComment(lines);
        }

        /// <summary>
        /// Adds a key with one value.
        /// </summary>
        public void Add(string key, string value)
        {
            this.Add(key, new IniFileValue(key, value));
        }

        public object Clone()
        {
            IniFileSection clone = new IniFileSection(this.SectionName);
            clone.AddComment(this.Comments);
            foreach (KeyValuePair<string, IniFileValue> pair in this)
            {
                clone.Add(pair.Key, (IniFileValue)pair.Value.Clone());
            }
            return clone;
        }

        /// <summary>
        /// The section as written in the file: comment lines, "[name]", its keys, then an empty line.
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append(comments.ToString());
            sb.AppendLine(string.Format("{0}{1}{2}", IniFileFormat.SECTION_PREFIX, this.SectionName, IniFileFormat.SECTION_SEFFIX));
            foreach (KeyValuePair<string, IniFileValue> pair in this)
            {
                sb.Append(pair.Value.ToString());
            }
            sb.AppendLine();
            return sb.ToString();
        }
    }
}
