using System;
using System.IO;

namespace Melvato.Util
{
    /// <summary>
    /// Splits on both the primary and the alternate directory separator.
    /// </summary>
    public class PathSeparatorTokenizer : StringTokenizer
    {
        public enum SplitOptions
        {
            Combine,    // Connect volumeLabel or drive letter to next string .
            Separate,   // Do not change.
        }

        public PathSeparatorTokenizer( string path ) : this( path , PathSeparatorTokenizer.SplitOptions.Combine )
        {
        }

        static readonly string [] PATH_SEPARATOR = new string [] { Path.DirectorySeparatorChar.ToString() , Path.AltDirectorySeparatorChar.ToString() };
        static readonly string VOLUME_SEPARATOR = Path.VolumeSeparatorChar.ToString() ;

        /// <summary>
        /// With Combine, each token becomes the path up to and including that segment. On Windows
        /// "c:\a\b" gives "c:", "c:\a", "c:\a\b". With Separate, the tokens stay the bare segments.
        /// </summary>
        public PathSeparatorTokenizer( string path , SplitOptions option ) : base( path , PATH_SEPARATOR )
        {
            int i = 0;
            // No token has been read yet here, so this is the full token count.
            int t = countTokens();
            int pos = 0;
            for( ; i < t ; i++ ) {
                if( i == 0 ) {
                    // First.
                    // Adjust the position according to how to mark the path
                    // ('/dev/hogehoge' , 'c:\hoge\hoge' , './hoge\hoge' , '..\hoge' or 'UNClastname\totalname')
                    pos = path.IndexOf( tokenized[ i ] );
                    // Widens the first token to the prefix of the path that ends with it.
                    tokenized[ i ] = path.Substring( 0 , pos + tokenized[ i ].Length );
                } else {
                    switch( option ) {
                        // Rotate in the process of merging until using all of original path.
                        case SplitOptions.Combine :
                            // Appends a separator after a drive such as "c:", because
                            // Path.Combine("c:", "a") would give the drive-relative "c:a".
                            tokenized[ i ] = Path.Combine( tokenized[ i - 1 ].EndsWith( VOLUME_SEPARATOR ) ? tokenized[ i - 1 ] + PATH_SEPARATOR[ 0 ] : tokenized[ i - 1 ] , tokenized[ i ] );
                            break;
                        case SplitOptions.Separate :
                            break;
                    }
                }
            }
        }
    }
}
