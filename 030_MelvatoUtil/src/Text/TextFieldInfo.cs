/*
 * Splits one line of text into fields, normalizes those fields and joins them back together.
 * Delimited mode splits with a regular expression built from the delimiter and quote characters;
 * fixed-width mode cuts the line with FixedWidthTokenizer using per-field widths. Parse can trim
 * the pieces, and ParseExact also removes quoting. Convert applies each field's format, then its
 * width, then its quote, and Correct or CorrectAll join the result with the delimiter. The
 * compiled regex and the expanded width table are cached in fields, and the setters whose values
 * they depend on clear them.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Melvato.Util.Text
{
    public class TextFieldInfo
    {
        public enum FieldType
        {
            Delimited = 1,
            FixedWidth = 2,
        }

        public enum FieldDelimiterType
        {
            Space = ' ',
            Comma = ',',
            Tab = '\t',
            SemiColon = ';',
            Colon = ':',
            VerticalBar = '|',
            BrokenBar = '¦',
            BackSlash = '\\',
            Slash = '/',
        }

        public enum FieldQuoteType
        {
            None = '\0',
            Single = '\'',
            Double = '"',
        }

        /// <summary>
        /// Only constructors set this, so an instance cannot change mode after creation.
        /// </summary>
        private readonly FieldType _FieldType = FieldType.Delimited;
        private int _FieldCount = 0;
        /// <summary>
        /// '\0' means no delimiter: the split pattern then uses whitespace, and Join concatenates
        /// fields with nothing between them.
        /// </summary>
        private char _FieldDelimiters = '\0';
        private int[] _FieldWidths = null;
        private FieldQuoteType _FieldQuote = FieldQuoteType.None;
        private bool _TrimWhiteSpace = false;
        private string[] _FieldFormats = null;

        /// <summary>
        /// Any of these specifiers found between "{0" and the first "}" of a field format makes
        /// ToFormattedString try the field as a number; matching ignores case.
        /// </summary>
        private static readonly string[] _NumberableFormat = new string[] {
            ":C", ":D", ":E", ":F", ":N", ":P", ":X", ":0", ":#",
        };
        /// <summary>
        /// Only a format containing ":yy" in that span is treated as a date.
        /// </summary>
        private static readonly string[] _DatetimeFormat = new string[] {
            ":yy",
        };

        /// <summary>
        /// Caches the delimited split pattern; GetParser rebuilds it after SetDelimiters or
        /// SetFieldQuote clear it.
        /// </summary>
        private System.Text.RegularExpressions.Regex _Regexp = null;
        /// <summary>
        /// Caches FieldWidths expanded to FieldCount entries; SetFieldCount and SetFieldWidths
        /// clear it.
        /// </summary>
        private int[] _FixedWidths = null;

        private TextFieldInfo()
            : base()
        {
        }

        public TextFieldInfo(FieldType fieldType)
            : this()
        {
            this._FieldType = fieldType;
        }

        public TextFieldInfo(char delimiters)
            : this(FieldType.Delimited)
        {
            // Throws ArgumentNullException for '\0', so this constructor always yields a real
            // delimiter.
            this.SetDelimiters(delimiters);
        }

        public TextFieldInfo(FieldDelimiterType delimiterType)
            : this(delimiterType, FieldQuoteType.None, 0)
        {
        }

        public TextFieldInfo(FieldDelimiterType delimiterType, FieldQuoteType quoteType)
            : this(delimiterType, quoteType, 0)
        {
        }

        public TextFieldInfo(FieldDelimiterType delimiterType, FieldQuoteType quoteType, int fieldCount)
            : this(FieldType.Delimited)
        {
            this.SetDelimiters(delimiterType);
            this.SetFieldQuote(quoteType);
            this.SetFieldCount(fieldCount);
        }

        public TextFieldInfo(params int[] fieldWidths)
            : this(FieldType.FixedWidth)
        {
            // Example: new TextFieldInfo(4, 2) is fixed-width, with widths 4 and 2 and a
            // FieldCount of 2.
            this.SetFieldWidths(fieldWidths);
        }

        public FieldType TextFieldType
        {
            get
            {
                return this._FieldType;
            }
        }

        public int FieldCount
        {
            get
            {
                return this._FieldCount;
            }
            set
            {
                this.SetFieldCount(value);
            }
        }

        public void SetFieldCount(int count)
        {
            // Clears the width cache because the expanded table has one entry per counted field. A
            // negative count becomes 0, which turns off per-field formats in GetConverter.
            this._FixedWidths = null;
            this._FieldCount = Math.Max(0, count);
        }

        public FieldQuoteType TextFieldQuoteType
        {
            get
            {
                return this._FieldQuote;
            }
            set
            {
                this.SetFieldQuote(value);
            }
        }

        public void SetFieldQuote(FieldQuoteType quoteType)
        {
            this._Regexp = null;
            this._FieldQuote = quoteType;
        }

        public bool TrimWhiteSpace
        {
            get
            {
                return this._TrimWhiteSpace;
            }
            set
            {
                this.SetTrimWhiteSpace(value);
            }
        }

        public void SetTrimWhiteSpace(bool enable)
        {
            this._TrimWhiteSpace = enable;
        }

        public char Delimiters
        {
            get
            {
                return this._FieldDelimiters;
            }
            set
            {
                this.SetDelimiters(value);
            }
        }

        public void SetDelimiters(FieldDelimiterType delimiterType)
        {
            this._Regexp = null;
            this._FieldDelimiters = (char)delimiterType;
        }

        public void SetDelimiters(char delimiters)
        {
            if (delimiters == '\0')
            {
                throw new ArgumentNullException();
            }

            this._Regexp = null;
            this._FieldDelimiters = delimiters;
        }

        public int[] FieldWidths
        {
            get
            {
                return this._FieldWidths;
            }
            set
            {
                this.SetFieldWidths(value);
            }
        }

        public void SetFieldWidths(params int[] fieldWidths)
        {
            if (fieldWidths == null)
            {
                throw new ArgumentNullException();
            }
            if (fieldWidths.Length < 1)
            {
                throw new ArgumentException();
            }

            this._FixedWidths = null;
            this._FieldWidths = fieldWidths;
            // FieldCount only grows here: with a FieldCount of 5 and three widths it stays 5, and
            // with a FieldCount of 0 it becomes 3.
            this.SetFieldCount(Math.Max(this._FieldCount, fieldWidths.Length));
        }

        /// <summary>
        /// ["{0:yyyy/MM/dd}", "{0,10}", "{0:0000}", "{0,15:P4}"].
        /// </summary>
        public string[] FieldFormats
        {
            get
            {
                return this._FieldFormats;
            }
            set
            {
                this.SetFieldFormats(value);
            }
        }

        /// <summary>
        /// ("{0:yyyy/MM/dd}", "{0,10}", "{0:0000}", "{0,15:P4}").
        /// </summary>
        public void SetFieldFormats(params string[] formats)
        {
            if (formats == null)
            {
                throw new ArgumentNullException();
            }
            if (formats.Length < 1)
            {
                throw new ArgumentException();
            }

            // The array is stored as given, not copied. As with widths, setting formats raises
            // FieldCount to at least the number of formats, and that is what makes GetConverter
            // apply them.
            this._FieldFormats = formats;
            this.SetFieldCount(Math.Max(this._FieldCount, formats.Length));
        }

        /// <summary>
        /// A width of zero or less leaves the text untouched; otherwise the text goes through
        /// FixedWidthTokenizer with that single width and only its first piece is kept.
        /// </summary>
        private static string ToFixedWidthString(string text, int width)
        {
            if (width <= 0)
            {
                return text;
            }

            return new FixedWidthTokenizer(text, new int[] { width }).ToArray()[0];
        }

        private static string ToFormattedString(string text, string format)
        {
            if (string.IsNullOrEmpty(format))
            {
                return text;
            }

            // Only the first placeholder is examined, and specifiers outside the span from "{0" to
            // "}" are ignored. Example: in "{0,15:P4}" pos0 is 0 and pos1 is 8, and ":P" at index
            // 5 falls between them, so the text is tried as a number.
            int pos0 = format.IndexOf("{0");
            int pos1 = format.IndexOf("}");

            bool is_number = false;
            for (var i = 0; i < _NumberableFormat.Length; i++)
            {
                int str_idx = format.IndexOf(_NumberableFormat[i], StringComparison.OrdinalIgnoreCase);
                // The loop stops at the first specifier it finds, even when the parse fails.
                // Because matching ignores case, a format such as "{0:dd}" matches ":D" and its
                // field is tested as a number first.
                if (0 <= str_idx && pos0 < str_idx && str_idx < pos1)
                {
                    double n = 0;
                    is_number = double.TryParse(text.Trim(), out n);
                    break;
                }
            }

            bool is_datetime = false;
            // The date test runs only when the numeric test did not succeed.
            for (var i = 0; !is_number && i < _DatetimeFormat.Length; i++)
            {
                int str_idx = format.IndexOf(_DatetimeFormat[i], StringComparison.OrdinalIgnoreCase);
                if (0 <= str_idx && pos0 < str_idx && str_idx < pos1)
                {
                    DateTime date = default;
                    is_datetime = DateTime.TryParse(text.Trim(), out date);
                    break;
                }
            }

            if (!is_number && !is_datetime)
            {
                // Plain string formatting still applies an alignment such as "{0,10}", but a
                // specifier after the colon has no effect on a string argument.
                return string.Format(format, text);
            }
            else if (is_number)
            {
                try
                {
                    try
                    {
                        // Formatting a double throws for integer-only specifiers such as D, and
                        // the int path then handles them. Example: "{0:D5}" with "42" gives
                        // "00042", while "42.5" fails both parses and is formatted as its raw
                        // text.
                        return string.Format(format, double.Parse(text.Trim()));
                    }
                    catch
                    {
                        return string.Format(format, int.Parse(text.Trim()));
                    }
                }
                catch
                {
                    return string.Format(format, text);
                }
            }
            else if (is_datetime)
            {
                try
                {
                    // DateTime.Parse reads the text with current culture settings, the same as the
                    // TryParse test before it.
                    return string.Format(format, DateTime.Parse(text.Trim()));
                }
                catch
                {
                    return string.Format(format, text);
                }
            }
            else
            {
                return string.Format(format, text);
            }
        }

        private static string ToQuotedString(string text, FieldQuoteType quote)
        {
            switch (quote)
            {
                case FieldQuoteType.Double:
                    // Text already wrapped in the quote character is returned as is. Otherwise
                    // inner quotes are doubled and the text is wrapped: ab"c becomes "ab""c".
                    // FieldQuoteType.None falls through unchanged.
                    if (!text.StartsWith("\"") || !text.EndsWith("\""))
                    {
                        return string.Format("\"{0}\"", text.Replace("\"", "\"\""));
                    }
                    else
                    {
                        return text;
                    } // else
                case FieldQuoteType.Single:
                    if (!text.StartsWith("'") || !text.EndsWith("'"))
                    {
                        return string.Format("'{0}'", text.Replace("'", "''"));
                    }
                    else
                    {
                        return text;
                    } // else
            }
            return text;
        }

        public string[] ParseExact(string text)
        {
            string[] results = this.Parse(text);
            if (results == null || results.Length < 1)
            {
                return results;
            }

            switch (this._FieldQuote)
            {
                case FieldQuoteType.Double:
                case FieldQuoteType.Single:
                    // Each field loses one outer pair of quotes and its doubled quotes collapse,
                    // which reverses ToQuotedString: "ab""c" becomes ab"c.
                    return new List<string>(results).
                        ConvertAll<string>(x => ToUnquotedString(x, (char)this._FieldQuote)).ToArray();
                default:
                    return results;
            }
        }

        private static string ToUnquotedString(string text, char quote)
        {
            string q = quote.ToString();
            // A field shorter than two characters, or one not wrapped at both ends, is returned
            // unchanged.
            if (text != null && text.Length >= 2 && text.StartsWith(q) && text.EndsWith(q))
            {
                return text.Substring(1, text.Length - 2).Replace(q + q, q);
            }
            return text;
        }

        public string[] Parse(string text)
        {
            string[] results = this.GetParser(text).ToArray();

            // check input
            if (results == null || results.Length < 1)
            {
                return results;
            }

            if (this._TrimWhiteSpace) // option
            {
                for (int i = 0; i < results.Length; i++)
                {
                    if (!string.IsNullOrEmpty(results[i]))
                    {
                        if (this._FieldType == FieldType.FixedWidth &&
                            this._FieldDelimiters != '\0')
                        {// trim the delimiters too
                            // Trims the ASCII space and the full-width space U+3000. In
                            // fixed-width mode it also trims the configured delimiter character
                            // left at the ends of a cut field.
                            results[i] = results[i].Trim(' ', '　', _FieldDelimiters);
                        }
                        else
                        {
                            results[i] = results[i].Trim(' ', '　');
                        }
                    }
                }
            }

            return results;
        }

        private ITokenizer GetParser(string text)
        {
            switch (this._FieldType)
            {
                default: // FieldType.Delimited
                    {
                        if (this._Regexp == null) // cache it
                        {
                            // The pattern is \s*(Q(?:[^Q]|QQ)*Q|[^D]*)\s*D. Group 1 holds either a
                            // quoted run, which may contain delimiters and doubled quotes, or
                            // everything up to the next delimiter, and each match must end in a
                            // delimiter. When no quote or no delimiter is configured, \s takes its
                            // place.
                            string rx_delimiters_q = string.Format(
                                "\\s*({0}(?:[^{0}]|{0}{0})*{0}|[^{1}]*)\\s*{1}",
                                _FieldQuote == FieldQuoteType.None ? "\\s" : Regex.Escape(((char)_FieldQuote).ToString()),
                                _FieldDelimiters == '\0' ? "\\s" : Regex.Escape(_FieldDelimiters.ToString()));
                            this._Regexp = new Regex(rx_delimiters_q, RegexOptions.None);
                        }

                        // One delimiter is appended so that the last field is also followed by one
                        // and gets matched. Example: a,"b,c" gains a trailing comma, and the
                        // matches capture a and "b,c".
                        return new RegexTokenizer(
                            text + (_FieldDelimiters == '\0' ? " " : _FieldDelimiters.ToString()),
                            this._Regexp, null, new char[] { _FieldDelimiters });
                    }
                case FieldType.FixedWidth:
                    if (this._FieldWidths == null || _FieldWidths.Length < 1)
                    {
                        // Fixed-width parsing needs widths; an instance built from a FieldType
                        // alone, without widths, throws here.
                        throw new InvalidOperationException();
                    }

                    {
                        if (this._FixedWidths == null) // cache it
                        {
                            // Fields beyond the configured widths repeat the last width. Example:
                            // widths {4, 2} with a FieldCount of 4 expand to {4, 2, 2, 2}.
                            int fixed_widths_length = Math.Max(this._FieldWidths.Length, this._FieldCount);
                            this._FixedWidths = new int[fixed_widths_length];
                            for (int i = 0, fix = _FieldWidths.Length - 1; i < fixed_widths_length; i++)
                            {
                                if (i < _FieldWidths.Length)
                                {
                                    this._FixedWidths[i] = _FieldWidths[i];
                                }
                                else
                                {
                                    this._FixedWidths[i] = _FieldWidths[fix];
                                }
                            } // for
                        }

                        return new FixedWidthTokenizer(text, _FixedWidths);
                    }
            }
        }

        public string Join(string[] fields)
        {
            if (fields == null)
            {
                throw new ArgumentNullException();
            }

            if (this._FieldDelimiters != '\0')
            {
                // Fields are joined as given; no quoting or formatting is applied here.
                return string.Join(this._FieldDelimiters.ToString(), fields);
            }
            return string.Join("", fields);
        }

        /// <summary>
        /// Split and Join the specified text by the configured.
        /// </summary>
        public string Correct(string text)
        {
            if (this._FieldDelimiters != '\0')
            {
                // Parses, converts and rejoins in one step, so the output has at least FieldCount
                // fields, each one normalized.
                return string.Join(this._FieldDelimiters.ToString(), this.Convert(text));
            }
            return string.Join("", this.Convert(text));
        }

        /// <summary>
        /// Convert and Join the Strings[].
        /// </summary>
        /// <returns>The text.</returns>
        public string CorrectAll(string[] fields)
        {
            return this.Join(this.ConvertAll(fields));
        }

        public string[] Convert(string text)
        {
            return this.ConvertAll(this.Parse(text));
        }

        public string[] ConvertAll(string[] fields)
        {
            if (fields == null)
            {
                return new string[0];
            }

            // The result never has fewer entries than the input. With a FieldCount of 3 and one
            // input field, the two missing fields are converted from empty strings.
            int field_count = this._FieldCount < 1 ? fields.Length : Math.Max(this._FieldCount, fields.Length);
            string[] results = new string[field_count];
            for (var i = 0; i < field_count; i++)
            {
                if (i < fields.Length)
                {
                    results[i] = this.GetConverter(i).Invoke(fields[i]);
                }
                else
                {
                    results[i] = this.GetConverter(i).Invoke(string.Empty);
                }
            }

            return results;
        }

        public Converter<string, string> GetConverter(int index)
        {
            if (index < 0)
            {
                // Any index of 0 or more is accepted. Indexes past the configured widths or
                // formats reuse the last entry through Math.Min: index 5 with two formats uses
                // formats[1].
                throw new ArgumentException();
            }

            // The branch is chosen when the converter is created, but the lambdas read widths,
            // formats and quote when they are called, so later setter calls change what an
            // existing converter produces.
            if (_FieldCount <= 0)
            {// return the text with field-quotes, width-field
                return new Converter<string, string>((text) =>
                {
                    // dealt with null-value
                    if (string.IsNullOrEmpty(text))
                    {
                        text = string.Empty;
                    }

                    // This branch ignores formats and applies only the width and then the quoting.
                    return ToQuotedString( // do quote
                        (_FieldWidths != null && _FieldWidths.Length != 0 ? ToFixedWidthString( // do width
                            text, _FieldWidths[Math.Min(index, _FieldWidths.Length - 1)]) :
                            text), _FieldQuote);
                });
            }
            else
            {// return the text with field-formats, field-quotes, width-field
                return new Converter<string, string>((text) =>
                {
                    if (string.IsNullOrEmpty(text))
                    {
                        text = string.Empty;
                    }
                    // The order is format, then width, then quote, so quote characters are added
                    // after the width step and do not count toward the width.
                    string buf = (_FieldFormats != null && _FieldFormats.Length != 0 ? ToFormattedString( // do format
                        text, _FieldFormats[Math.Min(index, _FieldFormats.Length - 1)]) : text);
                    buf = (_FieldWidths != null && _FieldWidths.Length != 0 ? ToFixedWidthString( // do width
                        buf, _FieldWidths[Math.Min(index, _FieldWidths.Length - 1)]) : buf);
                    return ToQuotedString(buf, _FieldQuote);
                });
            }
        }
    }
}
