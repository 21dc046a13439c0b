/*
 * Cuts text into fields whose widths are given in encoded bytes, not in characters; the default
 * encoding is Shift_JIS. The text is encoded once, and each width takes the next slice of bytes,
 * which is decoded into one token.
 */
using System;
using System.Text;
using System.Collections.Generic;

namespace Melvato.Util
{
    public class FixedWidthTokenizer : Tokenizer
    {
        public FixedWidthTokenizer( string text, params int [] format )
            : this( text , format , Encoding.GetEncoding("Shift_JIS") )
        {
        }
		public FixedWidthTokenizer( string text, int [] format , Encoding encoding )
		{
            if( text == null || format == null || encoding == null )
			{
				throw new ArgumentNullException();
			}
			// With no widths, the whole text becomes a single token.
			if( format.Length == 0 ) {
                tokenized = new string[] { text };
			} else {
                byte [] rawdata = encoding.GetBytes( text );

                List<string> tokens = new List<string>( );
				int startpos = 0;
				int endpos = rawdata.Length;  
				foreach( int i in format )
				{
					// Zero or negative widths are skipped and consume no bytes.
					if( i > 0 ) {
                        try
                        {
                            tokens.Add( encoding.GetString( rawdata , startpos, i ) );
                        }
                        catch( Exception )
                        {
                            // Decoding past the end of the bytes throws, so the last token takes
                            // all remaining bytes and any widths after it are dropped.
                            string value = encoding.GetString( rawdata , startpos, endpos - startpos );
                            // Pads the short last token with spaces up to the width. For width 5
                            // and remaining "ab" (2 bytes), the format is "{0,3}", which gives
                            // three spaces, so the token is "ab   ".
                            value += String.Format( "{" + "0,"+ ( i - encoding.GetBytes( value ).Length )+"}" , " " );
                            tokens.Add( value );
                            break;
                        }
                        startpos += i;
					}
				}
				tokens.TrimExcess();
				tokenized = tokens.ToArray();
			}
		}
    }
}
