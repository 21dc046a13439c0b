/*
 * Turns every regex match in the text into a token. Each constructor fills in defaults and passes
 * on to the last one. The default pattern \S+ gives whitespace-separated words. An optional group
 * index picks one capture group from each match, and optional trim chars are stripped from each
 * token. With no match, tokenized stays null, so countTokens returns 0 and ToArray returns null.
 */
using System;
using System.Text.RegularExpressions;
using System.Collections.Generic;

namespace Melvato.Util
{
    public class RegexTokenizer : Tokenizer
    {
        private static readonly string DEF_pattern = @"\S+";

        public RegexTokenizer( string text )
            : this( text , (string)null )
        {
        }

        public RegexTokenizer( string text, string pattern )
            : this( text, pattern, RegexOptions.None )
        {
        }

        public RegexTokenizer( string text, string pattern, RegexOptions options )
            : this( text , pattern, options, null )
        {
        }

        public RegexTokenizer( string text, string pattern , RegexOptions options, int? groupIndex )
            : this( text, pattern, options, groupIndex, null )
        {
        }

        public RegexTokenizer( string text, string pattern , RegexOptions options, int? groupIndex , params char[] trimChars )
            : this( text, new Regex(pattern != null ? pattern : DEF_pattern , options), groupIndex, trimChars)
        {
        }

        public RegexTokenizer( string text , Regex regex )
            : this( text , regex , null )
        {
        }

        public RegexTokenizer( string text , Regex regex , int? groupIndex )
            : this( text , regex , groupIndex , null )
        {
        }

        public RegexTokenizer( string text , Regex regex , int? groupIndex , params char[] trimChars )
        {
            if (text == null || regex == null) {
                throw new ArgumentNullException();
			}
            MatchCollection collection = regex.Matches( text );
            if( collection.Count > 0 ) {
                List<string> tokens = new List<string>();
                // Null or negative means the whole match is used.
                int index = groupIndex != null && groupIndex > -1 ? groupIndex.Value : -1;	// Change to effective value.
                string token = string.Empty;
                foreach( Match match in collection ) {
                    // An index beyond the group count also falls back to the whole match. Example:
                    // pattern (\w+)=(\d+), index 1, text "a=1 b=2" gives "a", "b".
                    token = ( index > -1 && match.Groups.Count > index ) ? match.Groups[index].Value : match.Value ;
                    // Empty values are dropped before trimming, so a token that trimming turns
                    // empty is still kept.
                    if( !string.IsNullOrEmpty ( token ) ) {
                        if( trimChars != null && trimChars.Length > 0 ) {
                            token = token.Trim( trimChars );
                        }
                        tokens.Add( token );
                    }
                }
                tokens.TrimExcess();
                tokenized = tokens.ToArray();
            }
        }
    }
}
