/*
 * Breaks text from a TextReader into typed tokens: runs of ordinary characters become Value
 * tokens, and each quote, delimiter and line break becomes a token of its own. The tokenizer keeps
 * no quote state; CsvParser decides what the tokens mean. Enumeration reads the reader line by
 * line, so it can run only once per reader.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Melvato.Util.Text
{
    /// <summary>
    /// Comma and Tab name token kinds and also serve as the delimiter choice passed to the
    /// tokenizer.
    /// </summary>
    internal enum FormatTokenType
    {
        Comma = 0,
        Tab = 1,
        Quote = 2,
        Value = 3,
        NewLine = 4
    }

    internal class FormatToken
    {
        /// <summary>
        /// Tokens cannot change after construction, since both setters are private.
        /// </summary>
        public FormatToken(FormatTokenType type, string value)
        {
            this.Value = value;
            this.Type = type;
        }

        public string Value { get; private set; }

        public FormatTokenType Type { get; private set; }
    }

    /// <summary>
    /// Breaks text into value, quote and delimiter tokens, one line at a time. A line break between
    /// two lines produces a NewLine token; one after the last line produces none.
    /// </summary>
    internal class FormatStreamTokenizer : IEnumerable<FormatToken>
    {
        #region メンバ

        private readonly TextReader _reader;
        private readonly FormatTokenType _delimiter;

        public FormatStreamTokenizer(TextReader reader) : this(reader, FormatTokenType.Comma)
        {
        }

        public FormatStreamTokenizer(TextReader reader, FormatTokenType delimiter)
        {
            _reader = reader;

            // Any other kind falls back to Comma. With the comma delimiter a tab is ordinary value
            // text, and with the tab delimiter a comma is.
            _delimiter = (delimiter == FormatTokenType.Comma ||
                  delimiter == FormatTokenType.Tab) ? delimiter : FormatTokenType.Comma;
        }

        #endregion
        #region IEnumerable<Token> メンバ

        public IEnumerator<FormatToken> GetEnumerator()
        {
            var value = new StringBuilder();
            string row;
            var first = true;

            // ReadLine strips \n, \r and \r\n alike, so every break is reported as \n; an empty
            // line adds only a NewLine token, so a\n\nb gives Value a, NewLine, NewLine, Value b.
            while ((row = _reader.ReadLine()) != null)
            {
                if (!first)
                {
                    yield return new FormatToken(FormatTokenType.NewLine, "\n");
                }
                first = false;

                foreach (var sign in row)
                {
                    switch (sign)
                    {
                        // Apostrophe and double quote both become Quote tokens, so an apostrophe
                        // inside text, as in don't, splits the value around a Quote token.
                        case '\'':
                        case '"':
                            // Pending characters are emitted first so tokens keep the order of the
                            // text: ab"c gives Value ab, Quote, Value c.
                            if (value.Length > 0)
                            {
                                yield return new FormatToken(FormatTokenType.Value, value.ToString());
                                value.Length = 0;
                            }
                            yield return new FormatToken(FormatTokenType.Quote, sign.ToString());
                            // continue moves on to the next character of the row, leaving the
                            // switch and the loop step in one go.
                            continue;

                        case ',':
                            if (FormatTokenType.Comma == _delimiter)
                            {
                                if (value.Length > 0)
                                {
                                    yield return new FormatToken(FormatTokenType.Value, value.ToString());
                                    value.Length = 0;
                                }
                                yield return new FormatToken(FormatTokenType.Comma, sign.ToString());
                                continue;
                            }

                            // Comma is not the delimiter here, so it stays part of the value.
                            value.Append(sign);
                            continue;

                        case '\t':
                            if (FormatTokenType.Tab == _delimiter)
                            {
                                if (value.Length > 0)
                                {
                                    yield return new FormatToken(FormatTokenType.Value, value.ToString());
                                    value.Length = 0;
                                }
                                yield return new FormatToken(FormatTokenType.Tab, sign.ToString());
                                continue;
                            }

                            value.Append(sign);
                            continue;

                        default:
                            value.Append(sign);
                            break;
                    }
                }

                // This flushes the value at the end of each line, before the NewLine token of the
                // next line.
                if (value.Length > 0)
                {
                    yield return new FormatToken(FormatTokenType.Value, value.ToString());
                    value.Length = 0;
                }
            }
        }

        #endregion

        #region IEnumerable メンバ

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion
    }
}
