/*
 * Splits text with string.Split. When no delimiters are given, it splits on the ASCII space and
 * the full-width space. Null text throws ArgumentNullException.
 */
using System;

namespace Melvato.Util
{
    public class StringTokenizer : Tokenizer
    {
        static readonly char[] DEF_delimiter = new char[] { ' ', '　' };

        public StringTokenizer( string text )
		{
			if( text == null ) {
				throw new ArgumentNullException();
			}
			// Empty entries are kept: "a  b" gives "a", "", "b".
			tokenized = text.Split( DEF_delimiter );
		}

		public StringTokenizer( string text , params char [] tokens )
		{
			if( text == null ) {
				throw new ArgumentNullException();
			}
			if( tokens == null || tokens.Length < 1 ) {
				tokenized = text.Split( DEF_delimiter );
			} else {
                tokenized = text.Split( tokens );
			}
		}

        /// <summary>
        /// Splits on whole strings and keeps empty entries.
        /// </summary>
        public StringTokenizer( string text, params string[] tokens )
            : this( text, tokens, StringSplitOptions.None )
        {
        }

        public StringTokenizer( string text, string[] tokens, StringSplitOptions option )
		{
			if( text == null ) {
				throw new ArgumentNullException();
			}
			if( tokens == null || tokens.Length < 1 ) {
                // The given option also applies when splitting on the default space characters.
                tokenized = text.Split(DEF_delimiter, option);
			} else {
                tokenized = text.Split( tokens , option );
			}
        }
    }
}
