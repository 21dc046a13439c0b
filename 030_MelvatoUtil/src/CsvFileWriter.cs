using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Melvato.Util {
	/// <summary>
	/// CSVファイルを書き込みます (the counterpart of CsvFileReader).
	/// A field is enclosed in quotes when it holds the delimiter, a quote or a blank at its edge, or when
	/// IsForciblyEnclose is set; quotes inside are doubled. New lines inside a field are written as the
	/// markers CsvFileReader turns back ("&lt;bR /&gt;" for \n, "&lt;Br /&gt;" for \r).
	/// </summary>
	public class CsvFileWriter : IDisposable {
		private StreamWriter writer;
		private bool hasLine = false;

		/// <summary>Text written for a null field.</summary>
		public string NullToString { get; set; }

		/// <summary>Enclose every field in quotes.</summary>
		public bool IsForciblyEnclose { get; set; }

		/// <summary>Leave the new line after the last line out.</summary>
		public bool IsNotOutputLastNewLine { get; set; }

		/// <summary>
		/// Creates (or overwrites) the file.
		/// </summary>
		public CsvFileWriter(string file, Encoding encoding) {
			this.writer = new StreamWriter(file, false, encoding);
			this.NullToString = string.Empty;
		}

		public CsvFileWriter(StreamWriter w) {
			this.writer = w;
			this.NullToString = string.Empty;
		}

		/// <summary>
		/// Writes one line of fields.
		/// </summary>
		public void WriteCsvLine(IEnumerable<string> fields) {
			if (this.writer == null) {
				throw new ObjectDisposedException("CsvFileWriter");
			}
			StringBuilder sb = new StringBuilder();
			bool first = true;
			if (fields != null) {
				foreach (string field in fields) {
					if (!first) {
						sb.Append(CsvUtil.DELIMITERCHAR);
					}
					first = false;
					sb.Append(Escape(field));
				}
			}
			if (this.hasLine) {
				this.writer.Write("\r\n");
			}
			this.writer.Write(sb.ToString());
			this.hasLine = true;
		}

		private string Escape(string field) {
			if (field == null) {
				field = this.NullToString ?? string.Empty;
			}
			field = field.Replace("\n", "<bR />").Replace("\r", "<Br />");
			string quote = CsvUtil.ENCLOSECHAR.ToString();
			bool enclose = this.IsForciblyEnclose
				|| field.IndexOf(CsvUtil.DELIMITERCHAR) >= 0
				|| field.IndexOf(CsvUtil.ENCLOSECHAR) >= 0
				|| (field.Length > 0 && (char.IsWhiteSpace(field[0]) || char.IsWhiteSpace(field[field.Length - 1])));
			if (!enclose) {
				return field;
			}
			return quote + field.Replace(quote, quote + quote) + quote;
		}

		/// <summary>
		/// ストリームをクローズします
		/// </summary>
		public void Close() {
			if (this.writer != null) {
				if (this.hasLine && !this.IsNotOutputLastNewLine) {
					this.writer.Write("\r\n");
				}
				this.writer.Dispose();
				this.writer = null;
			}
		}

		public void Dispose() {
			Close();
		}
	}
}
