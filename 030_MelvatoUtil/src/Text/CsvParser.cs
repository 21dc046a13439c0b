/*
 * Turns comma-delimited text from a string or a stream into a flat array of fields by folding the
 * tokens of a FormatStreamTokenizer into field strings. Fields from all lines come back in one
 * sequence. Parse, ToArray and Tokens each drain the same one-pass enumeration.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Melvato.Util.Text
{
    /// <summary>
    /// Splits delimited text into fields. A line end ends a field as a comma does; quotes of either
    /// kind hide both, and an enumeration yields fields lazily from the tokenizer.
    /// </summary>
    public class CsvParser : System.Collections.Generic.IEnumerable<string>
	{
        #region メンバ

		private readonly FormatStreamTokenizer _tokenizer;
		
		public CsvParser(Stream stream)
        {
            if (stream == null) {
                // A null stream becomes an empty reader, so enumeration yields no fields instead
                // of throwing.
                _tokenizer = new FormatStreamTokenizer(new StringReader(string.Empty), FormatTokenType.Comma);
            }
            else {
                _tokenizer = new FormatStreamTokenizer(new StreamReader(stream));
            }
		}

        public CsvParser(string text)
        {
            _tokenizer = new FormatStreamTokenizer(
                    new StringReader(text == null ? string.Empty : text), 
                    FormatTokenType.Comma
                );	
        }

        public static string[] Parse(Stream stream)
        {
            return new CsvParser(stream).Parse();
		}

        // CSVデータ(文字列)からトークンを解析して文字列配列で返します
        public static string[] Parse(string text)
        {
            return new CsvParser(text).Parse();
        }

        /// <summary>Parses this instance.</summary>
        /// <returns>Returns string array.</returns>
        private string[] Parse()
        {
            // The tokenizer reads its TextReader forward only, so a second call on the same
            // instance finds the reader at its end and returns an empty array.
            return new System.Collections.Generic.List<string>(
                    (System.Collections.Generic.IEnumerable<string>) this
                ).ToArray();
        }

        /// <summary>Converts to array.</summary>
        /// <returns>Returns array.</returns>
        public string[] ToArray()
        {
            return this.Parse();
        }

        public string[] Tokens
        {
            get { return this.Parse(); }
        }

        #region IEnumerable<string> メンバ

        /// <summary>Gets the enumerator.</summary>
        /// <returns>Returns enumerator.</returns>
        public IEnumerator<string> GetEnumerator()
        {
            if (_tokenizer == null) {
                yield break;
            }

			// inQuote flips on every Quote token, whichever quote character it came from, and the
			// quotes never reach the field: for "a""b" the inner pair flips it off and on again,
			// giving ab.
			var inQuote = false;
			var result = new StringBuilder();

			foreach(var token in _tokenizer)
			{
				switch(token.Type)
				{
					case FormatTokenType.Quote:
						inQuote = !inQuote;
						break;
					case FormatTokenType.Comma:
					case FormatTokenType.NewLine:
						// Inside quotes a comma or line break is field text, so "x,y",z yields x,y
						// and z; a line break arrives as \n.
						if(inQuote)
                            result.Append(token.Value);
						else
						{
							yield return result.ToString();
							// Clearing Length reuses the builder, and an empty field, as in a,,b,
							// still yields an empty string.
							result.Length = 0;
						}
						break;
					case FormatTokenType.Tab:
					case FormatTokenType.Value:
						result.Append(token.Value);
						break;
					default:
						throw new InvalidOperationException(token.Type.ToString());
				}
			}

			// Only a non-empty remainder is yielded, so a,b, gives just a and b, with no trailing
			// empty field.
			if(result.Length > 0)
				yield return result.ToString();
		}
        #endregion

        #region IEnumerable メンバ

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion

        #endregion
    }
}
