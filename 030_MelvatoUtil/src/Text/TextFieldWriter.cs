using System;
using System.IO;
using System.Text;

namespace Melvato.Util.Text
{
    /// <summary>
    /// Writes records in the layout a TextFieldInfo describes (delimiter, quotes, widths, formats).
    /// Plain lines (headers, comments) are written with the usual WriteLine.
    /// </summary>
    public class TextFieldWriter : StreamWriter
    {
        private readonly TextFieldInfo info;

        public TextFieldWriter(string path, bool append, TextFieldInfo info)
            : base(path, append)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }
            this.info = info;
        }

        public TextFieldWriter(string path, bool append, Encoding encoding, TextFieldInfo info)
            : base(path, append, encoding)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }
            this.info = info;
        }

        /// <summary>The layout of the records.</summary>
        public TextFieldInfo FieldInfo
        {
            get { return info; }
        }

        /// <summary>
        /// Writes one record: the fields converted and joined as the layout says, then a new line.
        /// </summary>
        public void WriteFields(params string[] fields)
        {
            this.WriteLine(info.CorrectAll(fields));
        }
    }
}
