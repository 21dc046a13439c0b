/*
 * Base for the tokenizers. Each subclass fills the protected tokenized array in its constructor,
 * and this class reads it in two ways: Java-style hasMoreTokens/nextToken and IEnumerator. Both
 * ways move one shared cursor that starts at -1. hasMoreTokens advances the cursor, so call it
 * once before each nextToken, or tokens are skipped. GetEnumerator returns this object itself
 * without resetting it, so a second foreach finds nothing unless Reset is called first. Trailing
 * NUL characters are trimmed from tokens as they are read, unless this was turned off.
 */
using System;
using System.Collections;

namespace Melvato.Util
{
	public interface ITokenizer : IEnumerator 
	{
		IEnumerator GetEnumerator( ) ;

		string[] ToArray( );

		int countTokens( );

		bool hasMoreElements( );

		string nextElement( );

		bool hasMoreTokens( );

		string nextToken( );
	}

    public abstract class Tokenizer : ITokenizer, IEnumerable, IEnumerator
    {
        protected string[] tokenized;

        int index = -1;
        readonly bool ignoreNullChar = true;

        protected Tokenizer() : this(true)
        {
        }

        protected Tokenizer(bool trimNullCharacter)
        {
            ignoreNullChar = trimNullCharacter;
        }

        private string Correct(string text)
        {
            // Only trailing '\0' characters are removed; leading and inner ones stay.
            return (ignoreNullChar && text != null) ? text.TrimEnd(new char[] { '\0' }) : text;
        }

        public int Index
        {
            get
            {
                return index;
            }
        }

        public IEnumerator GetEnumerator()
        {
            return (IEnumerator)this;
        }

        public string[] ToArray()
        {
            // Writes the trimmed values back into the stored array and returns that same array, so
            // changes the caller makes show up in later reads.
            if ( this.ignoreNullChar && this.tokenized != null) {
                 for (int i = 0, len = tokenized.Length; i < len; i++) {
                     tokenized[i] = Correct(tokenized[i]);
                 }
            }
            return tokenized;
        }

        public int countTokens()
        {
            // For 3 tokens: index -1 gives min(4,3)=3, index 0 gives 3, and index 1 gives 2.
            return (tokenized != null && tokenized.Length >= 1 )? Math.Min( tokenized.Length - index , tokenized.Length ) : 0;
        }

        public bool hasMoreElements()
        {
            return hasMoreTokens( );
        }

        public string nextElement()
        {
            return nextToken();
        }

        public bool hasMoreTokens()
        {
            // Increments even when it returns false, so repeated calls at the end keep moving the
            // cursor further past it.
            return tokenized != null ?( ++this.index) < tokenized.Length : false;
        }

        public string nextToken()
        {
            try {
                // Calling before hasMoreTokens (index -1) or after the end is reported as
                // InvalidOperationException instead of an index error.
                return Correct( tokenized[ index ] );
            } catch( System.IndexOutOfRangeException e ) {
                throw new System.InvalidOperationException( "NoSuchElementException" , e );
            } catch ( Exception ex ) {
                throw new InvalidOperationException( "NoSuchElementException" , ex );
            }
        }

        #region System.Collections.IEnumerator

        object IEnumerator.Current
        {
            get
            {
                if ( this.tokenized == null ) {
                    throw new InvalidOperationException("NoSuchElementException");
                }
                // Unlike nextToken, an index out of range here throws IndexOutOfRangeException as
                // it is.
                return Correct(tokenized[index]) ;
                
            }
        }

        bool IEnumerator.MoveNext()
        {
            // Moves the same cursor as hasMoreTokens.
            return tokenized != null ? (++index) < tokenized.Length : false ;
        }

        void IEnumerator.Reset()
        {
            this.index = -1;
        }
        #endregion
    }
}
