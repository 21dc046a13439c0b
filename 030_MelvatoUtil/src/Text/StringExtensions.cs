/*
 * Extension methods for strings and sequences, mostly pure helpers where overloads with fewer
 * arguments forward to a fuller overload. The helpers cover native locale mapping, escaping,
 * culture-aware compare and replace, placeholder filling, trimming, joining and splitting, word
 * wrap, format-based parsing, path and file-name handling, SQL escaping and hashing. The
 * culture-aware Replace relies on MatchLength to measure each hit. WordWrap relies on SplitWords,
 * which reads the static wordBreakChars table. TrimAccelerators builds its first regex on first
 * use and caches it in the static acceleratorsStripRegex field, the only state that changes after
 * startup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

using Melvato.Util.Filter;
using Melvato.Util.IO;

namespace Melvato.Util.Text
{
    /// <summary>
    /// String クラス 拡張メソッド クラス
    /// </summary>
    public static class StringExtensions
    {
        #region LCMapString summary(). ( 任意の言語間で文字列のコピー、大文字と小文字の変換、および文字の種類の判定を実行 )

        /// <summary>
        /// 任意の言語間で文字列のコピー、大文字と小文字の変換、および文字の種類の判定を実行
        /// </summary>
        /// <param name="Locale">ロケール</param>
        /// <param name="mapFlags">マッピング変換</param>
        /// <param name="src">変換元文字列</param>
        /// <param name="slen">変換元文字列バイト数</param>
        /// <param name="dest">変換先文字列</param>
        /// <param name="dlen">変換先文字列バイト数</param>


        [DllImport( "kernel32.dll", CharSet=CharSet.Unicode, SetLastError=true )]
        private static extern int LCMapString(
            int         Locale,
            uint        mapFlags,
            string      src,
            int         slen,
            StringBuilder   dest,
            int         dlen );

        #endregion


        #region ToString extension. ( 文字のマッピング変換 )

        /// <summary>
        /// 文字のマッピング変換
        /// </summary>
        /// <param name="text">変換操作を実行する対象の文字列</param>
        /// <param name="flags">マッピング変換</param>


        public static string ToString( this string text, LocaleMapStringFlags flags )
        {
            // Null or empty text, or a zero flag value, is returned unchanged without calling the
            // native function.
            if( string.IsNullOrEmpty( text ) || ( ( uint )flags == 0 ) )
                return text;

            try
            {
                // The buffer starts at twice the input length, and that capacity is passed as the
                // destination size, so mappings whose output is longer than the input have room.
                StringBuilder   dest        = new StringBuilder( text.Length * 2 );
                int             destLength  = -1;

                // The native call returns how many characters it wrote, and that count is used
                // below to cut the builder's content; a negative result is turned into an
                // exception.
                if( ( destLength = LCMapString
                    ( CultureInfo.CurrentCulture.LCID, ( uint )flags, text, text.Length, dest, dest.Capacity ) ) < 0 )
                    throw new ArgumentException();

                // Trailing whitespace is cut, then fullwidth apostrophes and fullwidth quotation
                // marks become typographic right quotes, so the result differs from the raw
                // mapping in those characters.
                return dest.ToString( 0, destLength ).TrimEnd().Replace( '＇', '’' ).Replace( '＂', '”' );
            }
            catch
            {
                // Any failure, including the ArgumentException thrown above, is swallowed here, so
                // a caller can get null back even for non-empty input.
                return null;
            }
        }

        #endregion


        #region Escape, Unescape extensions. ( 文字のエスケープ変換 )

        /// <summary>
        /// 文字のエスケープ変換
        /// </summary>
        /// <param name="how">エスケープ変換形式</param>
        /// <returns>変換後文字列</returns>


        public static string Escape( this string text, CharSequences how )
        {
            if( string.IsNullOrEmpty( text ) )
                return text;

            try
            {
                // A mode other than the two handled cases leaves the switch and returns the text
                // unchanged.
                switch ( how )
                {
                    case CharSequences.Unicode:
                    {
                        StringBuilder   sb = new StringBuilder();

                        TextElementEnumerator enumerator = StringInfo.GetTextElementEnumerator( text );
                        while( enumerator.MoveNext() )
                            sb.AppendFormat( "\\u{0:X4}", char.ConvertToUtf32( enumerator.GetTextElement(), 0 ) );

                        return sb.ToString();
                    }

                    case CharSequences.Base64:
                        // The Base64 form encodes the UTF-16LE bytes: "A" gives bytes 41 00, which
                        // encode to "QQA=".
                        return System.Convert.ToBase64String( Encoding.Unicode.GetBytes(text) );
                }
            }
            catch
            {
                // だめならとりあえずそのままで。。。
            }

            // Reached for an unhandled mode or after any exception, so the caller always gets a
            // string back, never an error.
            return text;
        }



        /// <summary>
        /// 文字のエスケープ変換解除
        /// </summary>
        /// <param name="how">エスケープ変換形式</param>
        /// <returns>変換解除後文字列</returns>


        public static string Unescape( this string text, CharSequences how )
        {
            if( string.IsNullOrEmpty( text ) )
                return text;

            try
            {
                switch ( how )
                {
                    case CharSequences.Unicode:
                        return Regex.Replace
                            ( text,
                              @"\\u(?<code>[0-9a-fA-F]{4})",
                              match => ( ( char ) System.Convert.ToInt32( match.Groups[ "code" ].Value, 16 ) ).ToString(),
                              RegexOptions.Compiled );

                    case CharSequences.Base64:
                        // Invalid Base64 throws a FormatException, which the catch below turns
                        // into returning the input as is.
                        return Encoding.Unicode.GetString( System.Convert.FromBase64String(text) );
                }
            }
            catch
            {
                // だめならとりあえずそのままで。。。
            }

            return text;
        }

        #endregion


        #region EqualTo extension. ( 文字列比較 )

        /// <summary>
        /// 文字列比較
        /// </summary>
        /// <param name="value">比較値</param>
        /// <param name="options">比較オプション</param>
        /// <returns>比較結果</returns>
        /// <exception cref="ArgumentNullException">パラメータ不正</exception>


        public static bool EqualTo(this string text, string value, CompareOptions options)
        {
            if( ( text == null ) || ( value == null ) )
                throw new ArgumentNullException();

            // The comparison uses the current culture's CompareInfo, so results can change with
            // the thread culture; with IgnoreCase, "abc" equals "ABC".
            return ( CultureInfo.CurrentCulture.CompareInfo.Compare( text, value, options ) == 0 ) ? true : false;
        }

        #endregion


        #region Contains extension. ( 文字列存在確認 )

        /// <summary>
        /// 文字列存在確認
        /// </summary>
        /// <param name="value">比較値</param>
        /// <param name="options">比較オプション</param>
        /// <returns>存在確認結果</returns>
        /// <exception cref="ArgumentNullException">パラメータ不正</exception>


        public static bool Contains(this string text, string value, CompareOptions options)
        {
            if( ( text == null ) || ( value == null ) )
                throw new ArgumentNullException();

            // An empty search value counts as found without a call to IndexOf.
            if (value.Length == 0)
                return true;

            // The search is culture-aware with the given options, for example IgnoreWidth lets
            // "ＡＢ" match "AB".
            return ( CultureInfo.CurrentCulture.CompareInfo.IndexOf( text, value, options ) > -1 ) ? true : false;
        }

        #endregion


        #region Replace extensions. ( 文字列置き換え )

        /// <summary>
        /// 指定した Regex で文字列置き換え
        /// </summary>
        /// <param name="oldValue">置き換え対象文字列</param>
        /// <param name="newValue">置き換え文字列</param>
        /// <param name="options">比較オプション</param>
        /// <returns>置き換え結果</returns>
        /// <exception cref="ArgumentNullException">パラメータ不正</exception>
        /// <exception cref="ArgumentException"><code>pattern</code> で <see cref="string.Empty"/> が指定された場合にスローされる</exception>


        public static string Replace( this string text, string oldValue, string newValue, CompareOptions options )
        {
            if( ( text == null ) || ( oldValue == null ) || ( newValue == null ) )
                throw new ArgumentNullException();

            // An empty oldValue is rejected because it would match at every position and the loop
            // would never advance past it.
            if( oldValue.Length == 0 )
                throw new ArgumentException();

            int             index   = 0;
            // The current culture's CompareInfo is fetched once, so every match in this call uses
            // the same culture.
            CompareInfo     cmp     = CultureInfo.CurrentCulture.CompareInfo;
            // Each search starts from index, which is moved past the inserted text below, so
            // already replaced parts are never searched again.
            while ( ( index = cmp.IndexOf( text, oldValue, index, options ) ) > -1 )
            {
                // The number of characters removed is the length of the matched span in text,
                // which a culture-aware match with options like IgnoreWidth may make differ from
                // oldValue.Length.
                text   = text.Substring( 0, index ) + newValue + text.Substring( index + MatchLength( cmp, text, index, oldValue, options ) );
                // Skipping newValue's length keeps the loop finite when newValue contains
                // oldValue: replacing "a" with "aa" in "a" gives "aa".
                index += newValue.Length;
            }

            return text;
        }



        /// <summary>
        /// Finds the shortest span starting at index that compares equal to value under the
        /// options, trying lengths 1, 2, 3 and so on up to the end of text; each hit therefore
        /// costs up to one comparison per remaining character.
        /// </summary>
        private static int MatchLength( CompareInfo cmp, string text, int index, string value, CompareOptions options )
        {
            for( int len = 1; index + len <= text.Length; len++ )
                if( cmp.Compare( text, index, len, value, 0, value.Length, options ) == 0 )
                    return len;

            // When no prefix compares equal, the search value's own length is used as the span to
            // cut.
            return value.Length;
        }



        /// <summary>
        /// あたいの型やフレーズをテキストの指定した部分文字列と置き換える
        /// </summary>
        /// <param name="replacement">をのテキストベースの置換部分文字列</param>
        /// <returns>置き換え結果</returns>
        /// <exception cref="ArgumentNullException">パラメータ不正</exception>


        public static string Replace( this string text, object replacement )
        {
            if( ( text == null ) || ( replacement == null ) )
                throw new ArgumentNullException();

            // pattern gathers the regex alternatives for the placeholder names, and prop maps each
            // lowercased name to its replacement text.
            List<string>                pattern = new List<string>();
            Dictionary<string, string>  prop    = new Dictionary<string, string>();

            try
            {
                int     index = -1;
                string  key   = string.Empty;

                // For dictionaries, keys are lowercased and the first key to reach a given
                // lowercase form wins; a null value makes ToString throw, which the catch below
                // turns into returning text unchanged.
                if( replacement is IDictionary )
                {
                    IDictionary dict = ( IDictionary )replacement;
                    foreach( object k in dict.Keys )
                    {
                        key = k.ToString().ToLower();

                        if( !prop.ContainsKey( key ) )
                        {
                            prop.Add( key, dict[ k ].ToString() );
                            pattern.Add( Regex.Escape( key ) );
                        }
                    }
                }
                else
                {
                    // Any enumerable, arrays and lists included, is keyed by position, so
                    // "{0}-{1}" with new[] { "a", "b" } gives "a-b"; a string passed as
                    // replacement is enumerated character by character.
                    if( replacement is IEnumerable )
                    {
                        foreach( object value in ( IEnumerable )replacement )
                        {
                            index++;
                            key = index.ToString();

                            prop.Add( key, value.ToString() );
                            pattern.Add( key );
                        }
                    }
                    else
                        if( replacement is IList )
                        {
                            foreach( object value in ( IList )replacement )
                            {
                                index++;
                                key = index.ToString();

                                prop.Add( key, value.ToString() );
                                pattern.Add( key );
                            }
                        }
                        else
                            if( replacement is ICollection )
                            {
                                foreach( object value in ( ICollection )replacement )
                                {
                                    index++;
                                    key = index.ToString();

                                    prop.Add( key, value.ToString() );
                                    pattern.Add( key );
                                }
                            }
                            else
                            {
                                // Other objects supply their public instance properties under
                                // lowercased names, so new { Name = "Bob" } fills both "{name}"
                                // and "{NAME}"; a property whose value is null makes ToString
                                // throw.
                                foreach( var pi in replacement.GetType().GetProperties( BindingFlags.Instance | BindingFlags.Public ) )
                                {
                                    key = pi.Name.ToLower();

                                    if( !prop.ContainsKey( key ) )
                                    {
                                        prop.Add( key, pi.GetValue( replacement, null ).ToString() );
                                        pattern.Add( Regex.Escape( key ) );
                                    }
                                }
                            }
                }
            }
            catch
            {
                // Any failure while collecting values returns the input untouched rather than a
                // partly filled result.
                return text;
            }

            // The pattern becomes "{(k1|k2|...)}" matched without regard to case, and the capture
            // is lowercased for lookup, so "Hi {Name}" with new { Name = "Bob" } gives "Hi Bob";
            // braces around names not in the set are left as they are.
            return Regex.Replace
                ( text,
                  "{(" + string.Join( "|", pattern.ToArray() ) + ")}",
                  m => m.Groups[ 1 ].Value != null && prop.ContainsKey( m.Groups[ 1 ].Value.ToLower() ) ? prop[ m.Groups[ 1 ].Value.ToLower() ] : "",
                  RegexOptions.IgnoreCase );
        }

        #endregion


        #region TrimStart extensions. ( 先頭文字列削除 )

        /// <summary>
        /// 先頭文字列削除
        /// </summary>
        /// <param name="chars">先頭から削除する文字列</param>
        /// <returns>削除結果</returns>


        public static string TrimStart( this string text, string chars )
        {
            // The default comparison is ordinal, so culture plays no part in the prefix test.
            return TrimStart( text, chars, StringComparison.Ordinal );
        }



        /// <summary>
        /// 先頭文字列削除
        /// </summary>
        /// <param name="chars">先頭から削除する文字列</param>
        /// <param name="comparisonType">比較オプション</param>
        /// <returns>削除結果</returns>


        public static string TrimStart( this string text, string chars, StringComparison comparisonType )
        {
            string trimText = text;

            // The prefix is removed as many times as it repeats, so "abababc".TrimStart("ab")
            // gives "c"; null or empty text or chars return text unchanged.
            if( !string.IsNullOrEmpty( trimText ) && !string.IsNullOrEmpty( chars ) )
                while( trimText.StartsWith( chars, comparisonType ) )
                    trimText = trimText.Substring( chars.Length );

            return trimText;
        }

        #endregion


        #region TrimEnd extensions. ( 末尾から文字列削除 )

        /// <summary>
        /// 末尾から文字列削除
        /// </summary>
        /// <param name="chars">末尾から削除する文字列</param>
        /// <returns>削除結果</returns>


        public static string TrimEnd( this string text, string chars )
        {
            return TrimEnd( text, chars, StringComparison.Ordinal );
        }



        /// <summary>
        /// 末尾から文字列削除指定して削除
        /// </summary>
        /// <param name="chars">末尾から削除する文字列</param>
        /// <param name="comparisonType">比較オプション</param>
        /// <returns>削除結果</returns>


        public static string TrimEnd( this string text, string chars, StringComparison comparisonType )
        {
            string trimText = text;

            // The suffix is removed as many times as it repeats, so "file.txt.txt".TrimEnd(".txt")
            // gives "file".
            if( !string.IsNullOrEmpty( trimText ) && !string.IsNullOrEmpty( chars ) )
                while( trimText.EndsWith( chars, comparisonType ) )
                    trimText = trimText.Substring( 0, trimText.Length - chars.Length );

            return trimText;
        }



        /// <summary>
        /// 指定回数分の末尾から文字列削除
        /// </summary>
        /// <param name="chars">末尾から削除する文字列</param>
        /// <param name="comparisonType">比較オプション</param>
        /// <param name="retry">リトライ回数</param>
        /// <returns>削除結果</returns>


        public static string TrimEnd( this string text, string chars, StringComparison comparisonType, int retry )
        {
            string trimText = text;

            // At most retry suffixes are removed, so "a,,,".TrimEnd(",", StringComparison.Ordinal,
            // 2) gives "a,"; a retry of zero or less changes nothing.
            if( !string.IsNullOrEmpty( trimText ) && !string.IsNullOrEmpty( chars ) )
                for( int i = 0; i < retry; i++ )
                {
                    if( !trimText.EndsWith( chars, comparisonType ) ) break;
                    trimText = trimText.Substring( 0, trimText.Length - chars.Length );
                }

            return trimText;
        }

        #endregion


        #region Implode extensions. ( リスト配列文字列連結 )

        /// <summary>
        /// リスト配列文字列連結
        /// </summary>
        /// <param name="source">ソース</param>
        /// <returns>連結後の文字列</returns>
        /// <exception cref="ArgumentNullException">パラメータ不正</exception>


        public static string Implode( this IEnumerable source )
        {
            // A null separator makes the overload below join items with no separator.
            return Implode( source, null );
        }



        /// <summary>
        /// リスト配列文字列連結
        /// </summary>
        /// <param name="source">ソース</param>
        /// <param name="separator">セパレータ</param>
        /// <returns>連結後の文字列</returns>
        /// <exception cref="ArgumentNullException">パラメータ不正</exception>


        public static string Implode( this IEnumerable source, string separator )
        {
            if( source == null )
                throw new ArgumentNullException();

            List<string> list = new List<string>();

            if( source != null )
                foreach( object item in source )
                {
                    // A null element throws in the middle of the enumeration, after earlier
                    // elements have already been read.
                    if( item != null )
                        list.Add( item.ToString() );
                    else
                        throw new ArgumentNullException();
                }

            // Each element goes through ToString, so { 1, 2, 3 } with ", " gives "1, 2, 3".
            return string.Join( ( separator != null ) ? separator : "", list.ToArray() );
        }

        #endregion


        #region Explode extensions. ( 文字列分割 )

        /// <summary>
        /// 文字列分割
        /// </summary>
        /// <param name="separator">セパレータ</param>
        /// <returns>分割後の文字列配列</returns>
        /// <exception cref="ArgumentNullException">パラメータ不正</exception>


        public static string[] Explode( this string text, string separator )
        {
            return Explode( text, separator, StringSplitOptions.None );
        }



        /// <summary>
        /// 文字列分割
        /// </summary>
        /// <param name="separator">セパレータ</param>
        /// <param name="options">分割オプション</param>
        /// <returns>分割後の文字列配列</returns>
        /// <exception cref="ArgumentNullException">パラメータ不正</exception>


        public static string[] Explode( this string text, string separator, StringSplitOptions options )
        {
            // An empty separator is rejected with ArgumentNullException, just like a null one.
            if( ( text == null ) || string.IsNullOrEmpty( separator ) )
                throw new ArgumentNullException();

            string[] items = text.Split( new string[] { separator }, options );
            // Trailing NUL, CR and LF are cut from each piece, so "a\r\nb\r\n" split on "\n" gives
            // "a", "b" and "".
            for( int i = 0, count = items.Length; i < count; i++ )
                items[ i ] = items[ i ].TrimEnd( '\0', '\r', '\n' );

            return items;
        }

        #endregion


        #region Format extensions. ( 列挙型リスト書式付文字列変換 )

        /// <summary>
        /// 列挙型リスト書式付文字列変換
        /// </summary>
        /// <param name="source">ソース</param>
        /// <param name="format">書式</param>
        /// <returns>書式付文字列</returns>
        /// <exception cref="ArgumentNullException">パラメータ不正</exception>
        /// <exception cref="ArgumentException">変換式数不正</exception>


        public static IEnumerable<string> Format( this IEnumerable source, params string[] format )
        {
            // Because this is an iterator, these argument checks run only when enumeration begins,
            // not when Format is called.
            if( ( source == null ) || ( format == null ) )
                throw new ArgumentNullException();

            if( format.Length < 1 )
                throw new ArgumentException();

            int index = 0;
            int max = format.Length - 1;
            foreach( object item in source )
            {
                // Item i uses format i, and the last format is reused for every later item:
                // formats "[{0}]" and "{0}" over 1, 2, 3 give "[1]", "2", "3".
                yield return string.Format( format[ Math.Min( index, max ) ], item );
                index++;
            }
        }

        #endregion


        #region Convert summary(). ( リスト書式付文字列変換 )

        /// <summary>
        /// リスト書式付文字列変換
        /// </summary>
        /// <param name="source">ソース</param>
        /// <param name="converter">変換式</param>
        /// <returns>書式付文字列</returns>
        /// <exception cref="ArgumentNullException">パラメータ不正</exception>
        /// <exception cref="ArgumentException">変換式数不正</exception>


        public static IEnumerable<string> Convert<T>( this IEnumerable<T> source, params Converter<T, string>[] converter )
        {
            // As an iterator, these checks also wait until the first MoveNext call.
            if( ( source == null ) || ( converter == null ) )
                throw new ArgumentNullException();

            if( converter.Length < 1 )
                throw new ArgumentException();

            int index = 0;
            int max = converter.Length - 1;
            foreach( T item in source )
            {
                // Converters are picked by position in the same clamped way, with the last one
                // reused for every later item.
                yield return converter[ Math.Min( index, max ) ]( item );
                index++;
            }
        }

        #endregion


        #region Quotes extensions. ( 引用符 )

        /// <summary>
        /// 引用符
        /// </summary>
        /// <param name="quote">引用符</param>
        /// <returns>引用符付文字列</returns>
        /// <exception cref="ArgumentNullException">パラメータ不正</exception>


        public static string Quotes( this string text, string quote )
        {
            if( ( text == null ) || string.IsNullOrEmpty(quote) )
                throw new ArgumentNullException();

            // Text that already starts and ends with the quote is returned as is, using the
            // current culture's StartsWith and EndsWith; a text that is just the quote itself also
            // counts as quoted.
            if( text.StartsWith( quote ) && text.EndsWith( quote ) )
                return text;

            // The builder capacity is the exact final length: two quotes plus the text.
            return new StringBuilder( quote.Length * 2 + text.Length ).
                Append( quote ).Append( text ).Append( quote ).ToString();
        }



        /// <summary>
        /// リスト引用符
        /// </summary>
        /// <param name="source">ソース</param>
        /// <param name="quote">引用符</param>
        /// <returns>引用符付文字列</returns>
        /// <exception cref="ArgumentNullException">パラメータ不正</exception>


        public static IEnumerable<string> Quotes( this IEnumerable<string> source, string quote )
        {
            // These checks wait until enumeration starts, and a null item throws
            // ArgumentNullException from the inner Quotes call at that point.
            if( ( source == null ) || string.IsNullOrEmpty(quote) )
                throw new ArgumentNullException();

            foreach( string item in source )
                yield return Quotes( item, quote );
        }

        #endregion


        #region WordWrap extension. ( 文字列折り返し処理 )

        /// <summary>
        /// 文字列折り返し処理
        /// </summary>
        /// <param name="width">幅 ( 文字数 )</param>
        /// <returns>折り返し処理後文字列</returns>


        public static string WordWrap( this string text, int width )
        {
            // SplitWords returns whitespace characters as their own tokens and attaches other
            // break characters to the word before them, so the wrap can break between any two
            // tokens; len holds the length of the current output line.
            string[]        words       = SplitWords( text );
            int             len         = 0;
            StringBuilder   textBuilder = new StringBuilder();

            for( int i = 0; i < words.Length; i++ )
            {
                string s = words[ i ];

                // Break the line if the length of the current word plus the previous text length exceeds the width setting.
                if( len + s.Length > width )
                {
                    // Insert a new line if this is not the first iteration
                    if( len > 0 ) { textBuilder.Append( Environment.NewLine ); len = 0; }

                    // s長いと
                    while( s.Length > width )
                    {
                        // Each pass writes width - 1 characters plus a space and a line break, so
                        // s shrinks only when width is at least 2: width 5 on "abcdefghij" writes
                        // "abcd " and "efgh " and leaves "ij".
                        textBuilder.Append( s.Substring( 0, width - 1 ) + " " );
                        s = s.Substring( width - 1 );
                        textBuilder.Append( Environment.NewLine );
                    }

                    // Trim the next line
                    s = s.TrimStart();
                }

                // Append the word to the current line
                textBuilder.Append( s );
                // After a break, the token is trimmed at its start, so a whitespace token that
                // opens a new line adds nothing to the line length.
                len += s.Length;
            }

            return textBuilder.ToString();
        }



        /// <summary>
        /// 文字列単語分割
        /// </summary>
        /// <returns>文字列単語配列</returns>


        public static string[] SplitWords( this string text )
        {
            // Splits on wordBreakChars: space, tab, ideographic comma, ideographic full stop and
            // fullwidth question mark.
            return SplitWords( text, wordBreakChars );
        }



        /// <summary>
        /// 文字列単語分割
        /// </summary>
        /// <param name="splitChars">分割文字リスト</param>
        /// <returns>文字列単語配列</returns>


        private static string[] SplitWords( string text, params char[] splitChars )
        {
            List<string>    list    = new List<string>();
            int             index   = 0;
            int             next    = 0;
            while( true )
            {
                // A null text throws NullReferenceException here, because no check comes before
                // it.
                next = text.IndexOfAny( splitChars, index );
                if ( next == -1 ) {
                    // The rest of the text after the last break is added even when empty, so "a "
                    // gives "a", " ", "".
                    list.Add( text.Substring( index ) );
                    break;
                }
                string s = text.Substring( index, next - index );
                char c = text.Substring( next, 1 )[0];
                // A whitespace break becomes a separate token, and any other break character stays
                // on the end of the word: "a b、c" gives "a", " ", "b、", "c".
                if( char.IsWhiteSpace( c ) ) {
                    list.Add( s );
                    list.Add( c.ToString() );
                }
                else
                {
                    list.Add( s + c.ToString() );
                }
                index = next + 1;
            }

            return list.ToArray();
        }

        #endregion


        #region SplitLines, SplitCharacter extensions. ( 文字列行または文字で分割 )

        /// <summary>
        /// 文字列行分割
        /// </summary>
        /// <returns>行文字配列</returns>
        /// <exception cref="ArgumentNullException">パラメータ不正</exception>


        public static string[] SplitLines( this string text )
        {
            List<string>    list = new List<string> ();

            // ReadLine splits on CR, LF or CRLF and a final line break adds no empty line, so
            // "a\r\nb\n" gives "a" and "b"; a null text makes the StringReader constructor throw
            // ArgumentNullException.
            using( StringReader reader = new StringReader( text ) )
            {
                try
                {
                    string line = null;
                    while( ( line = reader.ReadLine() ) != null )
                        list.Add( line );
                }
                catch
                {
                    // 読み込みEOF以外のなんらかの原因で読み込みに失敗したことにはしておく
                }
            }

            return list.ToArray();
        }

        #endregion


        #region View & FileSystemInfo extension. ( 列挙型文字列変換 )

        /// <summary>
        /// 列挙型文字列変換
        /// </summary>
        /// <param name="value">変換値</param>
        /// <returns>変換結果</returns>
        /// <exception cref="InvalidCastException">変換不正</exception>


        public static T ToEnum<T>(this string value) where T : IConvertible
        {
            Type type = typeof(T);
            // The constraint only requires IConvertible, so whether T is an enum is checked here
            // at run time.
            if( !type.IsEnum )
                throw new InvalidCastException();

            try
            {
                // Parsing ignores case and takes names, numeric strings and comma-separated flag
                // names; any failure, a null value included, is rethrown as InvalidCastException
                // with the original exception as its inner exception.
                return (T)Enum.Parse( type, value, true );
            }
            catch(Exception e)
            {
                throw new InvalidCastException (e.Message, e);
            }
        }



        /// <summary>
        /// 初語を大文字に変換
        /// </summary>


        public static string ToTitleCase( this string text )
        {
            // Uses the current thread culture's TextInfo, which leaves words already written
            // entirely in uppercase unchanged.
            return Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase( text );
        }

        #endregion



        #region ParseExact extension. ( 文字列パース ( 書式付き ) )


        /// <summary>
        /// 文字列パース ( 書式付き )
        /// </summary>
        /// <param name="format">フォーマット 要素 {0} {1}｜抽象値 {*}｜エスケープ \{ \} で指定</param>
        /// <param name="ignoreCase">大文字・小文字を区別しない</param>
        /// <returns>綴り値が格納された文字列配列</returns>
        /// <exception cref="ArgumentException">パース失敗</exception>
        /// <remarks>
        /// Win版 嫌っぽいので使ってね☆
        /// Ruby の scan やら 「3word4word」 や 「2年4通」 など 「数値型に当てはめたい場合」 に便利
        /// </remarks>



        public static string[] ParseExact( this string text, string format, bool ignoreCase )
        {
            string[]    result = null;

            // Forwards to TryParseExact and turns a false result into an ArgumentException with no
            // message.
            if( TryParseExact( text, format, out result, ignoreCase ) )
                return result;

            throw new ArgumentException();
        }



        /// <summary>
        /// 文字列パース ( 書式付き )
        /// </summary>
        /// <param name="format">フォーマット 要素 {0} {1}｜抽象値 {*}｜エスケープ \{ \} で指定</param>
        /// <param name="values">綴り値が格納された文字列配列</param>
        /// <param name="ignoreCase">大文字・小文字を区別しない</param>
        /// <returns>パース成否</returns>
        /// <remarks>
        /// Win版 嫌っぽいので使ってね☆
        /// Ruby の scan やら 「3word4word」 や 「2年4通」 など 「数値型に当てはめたい場合」 に便利
        /// </remarks>



        public static bool TryParseExact( this string text, string format, out string[] values, bool ignoreCase )
        {
            // Null or empty text or format fails at once with an empty array, never null.
            if( string.IsNullOrEmpty( text ) || string.IsNullOrEmpty( format ) )
            {
                values = new string[] {};
                return false;
            }

            int groupCount = 0;

            // Anything after the digits inside a brace is dropped ("{0:abc}" becomes "{0}"), then
            // the format is regex-escaped; Regex.Escape escapes the opening brace, and the
            // following Replace undoes that so "{0}" survives as a marker.
            format = Regex.Escape( Regex.Replace( format, @"\{([0-9]+).*?\}", "{$1}" ) ).Replace( "\\{", "{" );

            groupCount = 0;

            // Markers {0}, {1}, ... are turned into greedy named groups in order, stopping at the
            // first missing number, so numbering must run from 0 with no gaps.
            while ( true )
            {
                String keyString = String.Format( "{{{0}}}", groupCount );

                if ( !format.Contains( keyString ) )
                    break;

                format = format.Replace( keyString, String.Format( "(?'group{0}'.*)", groupCount ) );

                groupCount++;
            }

            RegexOptions    options = ignoreCase ? RegexOptions.IgnoreCase : RegexOptions.None;
            // The pattern is not anchored, so text outside the matched part is ignored: "{0}年{1}通"
            // on "2年4通" yields "2" and "4".
            Regex           regex   = new Regex( format, options );

            Match match = regex.Match( text );
            // The number of groups the match reports, minus group 0, must equal the number of
            // markers replaced above, or the parse fails with an empty array.
            if ( groupCount != ( match.Groups.Count - 1 ) )
            {
                values = new string[] {};
                return false;
            }

            // Values are returned in marker order, taken from the named groups group0, group1 and
            // so on.
            values = new string[ groupCount ];
            for ( int i = 0; i < groupCount; i++ )
                values[ i ] = match.Groups[ string.Format( "group{0}", i ) ].Value;

            return true;
        }



        #endregion


        #region GetRealPathName extension. ( パスに本当の大文字小文字を適用 )

        /// <summary>
        /// パスに本当の大文字小文字を適用
        /// </summary>
        /// <param name="path"></param>
        /// <returns>対象パス</returns>
        /// <exception cref="ArgumentException">対象の系統が見つからない関係のエラー発生</exception>


        public static string GetRealPathName( this string path )
        {
            try
            {
                // A path ending in Path.PathSeparator or the volume separator, such as "C:", is
                // resolved as a directory; any other path is tried as a file first.
                if(( path.EndsWith( Path.PathSeparator.ToString() ) ) ||
                    ( path.EndsWith( Path.VolumeSeparatorChar.ToString() ) ))
                    return	new DirectoryInfo( path ).GetRealPathName();

                return	new FileInfo( path ).GetRealPathName();
            }
            catch( DriveNotFoundException e ) { throw new ArgumentException( e.Message );  }
            catch( DirectoryNotFoundException e ) { throw new ArgumentException( e.Message ); }
            catch( FileNotFoundException )
            {
                // When the file lookup reports FileNotFoundException, the same path is retried as
                // a directory, so a folder path given without a trailing separator can still
                // resolve.
                try { return new DirectoryInfo( path ).GetRealPathName(); }
                catch( DriveNotFoundException e ) { throw new ArgumentException( e.Message ); }
                catch( DirectoryNotFoundException e ) { throw new ArgumentException( e.Message ); }
                catch( Exception ) { throw; }
            }
            catch( Exception ) { throw; }
        }

        #endregion


        #region SplitPath extension. ( パス分割 ( ドライブ、フォルダ、ファイル名 ) )

        /// <summary>
        /// パス分割 ( ドライブ、フォルダ、ファイル名 )
        /// </summary>
        /// <returns>分割成否</returns>


        public static bool SplitPath(this string path, out string drive, out string dir, out string fname, out string extension)
        {
            // Every out value is set to empty first, so each return path leaves all four defined.
            string fullpath = string.Empty;
            drive			= string.Empty;
            dir				= string.Empty;
            fname			= string.Empty;
            extension		= string.Empty;

            char[] invalidPathChars =
            {
                ',', ';', '*', '?', '"', '<', '>', '|'
            };

            // This list adds ',' and ';' to characters the platform also rejects; a path
            // containing any of them fails without touching the file system.
            if ( string.IsNullOrEmpty( path ) || ( path.IndexOfAny ( invalidPathChars ) > -1 ) )
                return	false;

            // GetFullPath resolves relative paths against the current directory; if it throws, the
            // raw path is split as given.
            try { fullpath = Path.GetFullPath( path ); }
            catch { fullpath = path; }

            try
            {
                extension	= Path.GetExtension( fullpath );
                fname		= Path.GetFileName( fullpath );
                dir			= Path.GetDirectoryName( fullpath );
                drive		= Path.GetPathRoot( fullpath );

                // The root is kept only when it has exactly three characters, such as "c:\", and
                // is then uppercased; UNC roots give an empty drive. "c:\work\a.txt" gives "C:\",
                // "c:\work", "a.txt", ".txt".
                if( drive.Length != 3 )
                    drive	= string.Empty;
                else
                    drive	= drive.ToUpper();

                return	true;
            }
            catch { return false; }
        }

        #endregion


        #region ToSafeLongPathName extension. ( \\?\ の付加 )

        /// <summary>
        /// \\?\ の付加
        /// </summary>


        public static string ToSafeLongPathName( this string value )
        {
            // The string overload of TrimStart removes any repeated leading \\?\ prefixes before
            // one is added, so an already prefixed path keeps a single prefix; null or empty
            // values are returned as they are.
            if( !string.IsNullOrEmpty( value ) )
                return @"\\?\" + value.TrimStart( @"\\?\" );

            return value;
        }

        #endregion


        #region ToSafeFileName extensions. ( パスに使用できない文字を安全な文字に置き換え )

        /// <summary>
        /// パスに使用できない文字を安全な文字に置き換え
        /// </summary>


        public static string ToSafeFileName( this string value )
        {
            // A null replace selects the fullwidth look-alike mapping in the overload below.
            return ToSafeFileName( value, null );
        }



        /// <summary>
        /// パスに使用できない文字を安全な文字に置き換え
        /// </summary>
        /// <param name="replace">変換文字 'URLEncoding' なら URL エンコードを行う</param>
        /// <exception cref="InvalidOperationException">置き換え不正</exception>


        public static string ToSafeFileName( this string value, string replace )
        {
            string    safestr = string.Empty;

            char[] invalidPathChars = Path.GetInvalidFileNameChars();

            // Conversion runs only if the value holds a character from
            // Path.GetInvalidFileNameChars; otherwise it is returned unchanged, even if it
            // contains ',' or ';', which the switches below would replace.
            if( !string.IsNullOrEmpty( value ) && ( value.IndexOfAny( invalidPathChars ) > -1 ) )
            {
                StringBuilder sb = new StringBuilder();
                foreach( char c in value.ToCharArray() )
                {
                    if( replace != null )
                    {
                        // The word URLEncoding, in any case, percent-encodes each listed
                        // character, so ':' becomes "%3A".
                        if( "URLEncoding".Equals( replace, StringComparison.OrdinalIgnoreCase ) )
                        {
                            switch ( c )
                            {
                                case '"': case '*': case ',': case '/':
                                case ':': case ';': case '<': case '>':
                                case '?': case '\\': case '|':
                                    sb.Append( Uri.EscapeDataString( c.ToString() ) );
                                    break;

                                default:
                                    sb.Append( c.ToString() );
                                    break;
                            }
                        }
                        else
                        {
                            // The replacement is checked once per character, before the switch, so
                            // a replacement that holds an invalid file-name character throws even
                            // when the current character would be kept.
                            if( replace.IndexOfAny( invalidPathChars ) > -1 )
                                throw new InvalidOperationException();

                            switch ( c )
                            {
                                case '"': case '*': case ',': case '/':
                                case ':': case ';': case '<': case '>':
                                case '?': case '\\': case '|':
                                    sb.Append( replace );
                                    break;

                                default:
                                    sb.Append( c.ToString() );
                                    break;
                            }
                        }
                    }
                    else
                    {
                        // With no replace string, each listed character becomes a fullwidth or
                        // typographic look-alike; the backslash becomes the yen sign; only the
                        // listed characters change.
                        switch ( c )
                        {
                            case '\\': sb.Append( "¥" ); break;
                            case '/' : sb.Append( "／" ); break;
                            case ':' : sb.Append( "：" ); break;
                            case ',' : sb.Append( "，" ); break;
                            case ';' : sb.Append( "；" ); break;
                            case '*' : sb.Append( "＊" ); break;
                            case '?' : sb.Append( "？" ); break;
                            case '"' : sb.Append( "”" ); break;
                            case '<' : sb.Append( "＜" ); break;
                            case '>' : sb.Append( "＞" ); break;
                            case '|' : sb.Append( "｜" ); break;

                            default  : sb.Append( c.ToString() );  break;
                        }
                    }
                }

                safestr = sb.ToString();
            }
            else
                safestr = value;

            return safestr;
        }

        #endregion


        #region TrySqlEscape extension. ( Sql 文字列エスケープ )

        /// <summary>
        /// Sql 文字列エスケープ
        /// </summary>
        /// <param name="value">Sql</param>
        /// <param name="quote">文字列の両サイドを囲む 'quote' 付きで変換</param>
        /// <param name="text">処理済 Sql</param>
        /// <returns>検出成否</returns>
        /// <remarks>単一文字以外でもだめでしょ☆<para />教えてチャンネル:str_replace() Sqlインジェクション対策</remarks>


        public static bool TrySqlEscape( this string value, bool quote, out string text )
        {
            // The default set doubles apostrophes and removes backslash, double quote, semicolon,
            // percent and underscore.
            return TrySqlEscape( value, quote, out text, '\'', '\\', '"', ';', '%', '_' );
        }



        /// <summary>
        /// Sql 文字列エスケープ
        /// </summary>
        /// <param name="value">Sql</param>
        /// <param name="quote">文字列の両サイドを囲む 'quote' 付きで変換</param>
        /// <param name="text">処理済 Sql</param>
        /// <param name="escapeChars">十分注意して使用</param>
        /// <returns>検出成否</returns>
        /// <exception cref="NullReferenceException">value が null の時に発生</exception>
        /// <remarks>単一文字以外でもだめでしょ☆<para />教えてチャンネル:str_replace() Sqlインジェクション対策</remarks>


        public static bool TrySqlEscape( this string value, bool quote, out string text, params char[] escapeChars )
        {
            // The result stays true only when nothing in value needed changing; any change sets it
            // to false while text still holds the changed string.
            bool result = true;

            text = value;

            // A null value throws NullReferenceException here; both checks look at the original
            // value, not at the text changed so far.
            if( value.IndexOf( "--" ) > -1 )
            {
                result = false;
                text = text.Replace( "--", "" );
            }

            if( value.IndexOfAny( escapeChars ) > -1 )
            {
                result = false;

                // Characters are handled in the order given: an apostrophe is doubled and every
                // other character is removed, so "it's" becomes "it''s" and "a%b" becomes "ab".
                foreach ( char c in escapeChars )
                    if( c == '\'' )
                        text = text.Replace( "'", "''" );
                    else
                        text = text.Replace( c.ToString(), "" );
            }

            // The text is always wrapped in apostrophes, even when it already starts and ends
            // with one.
            if( quote )
                text = "'" + text + "'";

            return result;
        }

        #endregion


        #region Write extension. ( TextWriter へテキストを書き込む )

        /// <summary>
        /// TextWriter へテキストを書き込む
        /// </summary>
        /// <param name="writer">TextWriter</param>
        /// <exception cref="ArgumentNullException">パラメータ不正</exception>


        public static void Write( this string text, TextWriter writer )
        {
            // Both null checks come before any write, so a null argument leaves the writer
            // untouched.
            if( ( text == null ) || ( writer == null ) )
                throw new ArgumentNullException();

            writer.Write( text );
        }



        /// <summary>
        /// 行を TextWriter へ書き込む
        /// </summary>
        /// <param name="writer">テキスト ライタ</param>
        /// <exception cref="ArgumentNullException">テキストまたはライタがnull</exception>


        public static void WriteLine( this string text, TextWriter writer )
        {
            // Same null checks as Write; the writer then adds its own line terminator.
            if( ( text == null ) || ( writer == null ) )
                throw new ArgumentNullException();

            writer.WriteLine( text );
        }

        #endregion


        #region StringBuilder extension. ( StringBuilder の再利用 )

        /// <summary>
        /// StringBuilder の再利用
        /// </summary>
        /// <param name="stringBuilder">対象 StringBuilder</param>


        public static void Clear( this StringBuilder stringBuilder )
        {
            // A null builder is ignored. Length is cleared before Capacity is cut to 16, because
            // Capacity cannot be set below the current Length.
            if( stringBuilder != null )
            {
                stringBuilder.Length   = 0;
                stringBuilder.Capacity = 16;
            }
        }

        #endregion


        #region Match extension. ( 文字列の一致判断 )

        /// <summary>
        /// 文字列の一致判断
        /// </summary>
        /// <param name="filter">検出オプション</param>
        /// <returns>判断結果</returns>
        /// <exception cref="ArgumentNullException"><paramref name="filter" /> が null です。</exception>


        public static bool Match( this string text, TextFilter filter )
        {
            // Only the filter is checked; a null text is passed on to TextFilter.Match as it is.
            if( filter == null )
                throw new ArgumentNullException();

            return filter.Match( text );
        }

        #endregion


        #region TrimAccelerators extension. ( ショートカットキーと三点リーダの削除 )

        /// <summary>
        /// ショートカットキーと三点リーダの削除
        /// </summary>
        /// <returns>削除後文字列</returns>


        public static string TrimAccelerators( this string text )
        {
            if( string.IsNullOrEmpty( text ) )
                return text;

            // This pattern matches an ampersand and the character after it, if there is one.
            string  acceleratorPattern = @"&(.?)";

            // The first call builds a regex for a parenthesised accelerator such as "(&F)" or a
            // literal "..." and caches it in the static field for later calls.
            if( acceleratorsStripRegex == null )
                acceleratorsStripRegex = new Regex
                    ( string.Format( @"{0}{1}{2}", Regex.Escape( @"(" ), acceleratorPattern, Regex.Escape( @")" ) ) + @"|" + Regex.Escape( @"..." ) );

            // After those are removed, any remaining "&x" becomes "x", so "&Open..." gives "Open"
            // and "&&" gives "&".
            return Regex.Replace
                ( acceleratorsStripRegex.Replace( text, "" ), acceleratorPattern, "$1" );
        }

        #endregion


        #region WildcardToRegexPattern extension. ( ワイルドカードを正規表現パターン文字列に変換 )

        /// <summary>
        /// ワイルドカードを正規表現パターン文字列に変換
        /// </summary>
        /// <param name="pattern">ワイルドカード</param>


        public static string WildcardToRegexPattern( this string pattern )
        {
            // The pattern is split into single '*' or '?' characters and runs of other characters;
            // literals are regex-escaped and the result is anchored, so "*.txt" gives
            // "^.*?\.txt$".
            return "^" + Regex.Replace( pattern, @"([*?]|[^*?]+)",
            match =>
            {
                switch ( match.ToString() )
                {
                    case "?": return ".";
                    case "*": return ".*?";
                    default : return Regex.Escape( match.ToString() );
                }
            }, RegexOptions.Compiled) + "$";
        }

        #endregion


        #region MD5, SHA256 extension. ( 文字列ハッシュ )

        /// <summary>
        /// MD5 文字列ハッシュ
        /// </summary>
        /// <param name="text">平文</param>
        /// <returns>ハッシュ値</returns>


        public static string MD5( this string text )
        {
            if( text == null )
                throw new ArgumentNullException();

            // The hash is taken over the UTF-16LE bytes of the text, so it differs from a hash of
            // the same text's UTF-8 bytes; the result is 32 lowercase hex digits with no dashes.
            MD5 md5 = System.Security.Cryptography.MD5.Create();

            return BitConverter.ToString
                ( md5.ComputeHash( Encoding.Unicode.GetBytes( text ) ) ).ToLower().Replace( @"-", "" );
        }



        /// <summary>
        /// MD5 文字列ハッシュ
        /// </summary>
        /// <param name="text">平文</param>
        /// <param name="key">鍵</param>
        /// <returns>ハッシュ値</returns>


        public static string MD5( this string text, string key )
        {
            if( ( text == null ) || ( key == null ) )
                throw new ArgumentNullException();

            // The HMAC key is also encoded as UTF-16LE, so the same key given as UTF-8 bytes
            // produces a different hash.
            HMACMD5 md5 = new HMACMD5( Encoding.Unicode.GetBytes( key ) );

            return BitConverter.ToString
                ( md5.ComputeHash( Encoding.Unicode.GetBytes( text ) ) ).ToLower().Replace( @"-", "" );
        }



        /// <summary>
        /// SHA256 文字列ハッシュ
        /// </summary>
        /// <param name="text">平文</param>
        /// <returns>ハッシュ値</returns>


        public static string SHA256( this string text )
        {
            if( text == null )
                throw new ArgumentNullException();

            // Same encoding and formatting as MD5, giving 64 lowercase hex digits.
            SHA256 sha = System.Security.Cryptography.SHA256.Create();

            return BitConverter.ToString
                ( sha.ComputeHash( Encoding.Unicode.GetBytes( text ) ) ).ToLower().Replace( @"-", "" );
        }



        /// <summary>
        /// SHA256 文字列ハッシュ
        /// </summary>
        /// <param name="text">平文</param>
        /// <param name="key">鍵</param>
        /// <returns>ハッシュ値</returns>


        public static string SHA256( this string text, string key )
        {
            if( ( text == null ) || ( key == null ) )
                throw new ArgumentNullException();

            // Keyed variant of SHA256; key and text are both encoded as UTF-16LE before hashing.
            HMACSHA256 sha = new HMACSHA256( Encoding.Unicode.GetBytes( key ) );

            return BitConverter.ToString
                ( sha.ComputeHash( Encoding.Unicode.GetBytes( text ) ) ).ToLower().Replace( @"-", "" );
        }

        #endregion


        /// <summary>
        /// Break characters for SplitWords: space and tab become separate tokens, while the
        /// ideographic comma, ideographic full stop and fullwidth question mark stay on the end of
        /// the word before them.
        /// </summary>
        private static char[] wordBreakChars = { ' ', '\t', '、', '。', '？' };

        /// <summary>
        /// Filled on the first call to TrimAccelerators and reused afterwards.
        /// </summary>
        private static Regex acceleratorsStripRegex = null;
    }
}
