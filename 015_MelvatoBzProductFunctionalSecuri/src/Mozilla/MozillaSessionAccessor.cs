/*
 * Reads a Mozilla session file once into memory and answers boolean lookups against it. The
 * constructor loads every trimmed, non-empty line into infoCache. GetBool scans that cache with a
 * case-insensitive pattern of the form "key":true or "key":false, and the last matching line
 * decides the result.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace Melvato.BzProduct.Functional.SecurityCheck.Mozilla
{
    public class MozillaSessionAccessor
    {
        /// <summary>
        /// Produces e.g. ("mail.spellcheck.inline"):(false|true); the colon must directly follow
        /// the quoted key, so "key": true with a space does not match.
        /// </summary>
        private const string KEY_MAIL_BOOL_FORMAT = "(\"{0}\"):(false|true)";

        private readonly string sessionPath;

        /// <summary>
        /// Filled once by the constructor; changes made to the file afterwards are not seen.
        /// </summary>
        readonly List<string> infoCache = new List<string>();

        /// <summary>
        /// 引数で渡したセッションファイルパスを使用するコンストラクタです。
        /// </summary>
        /// <param name="sessionPath"></param>
        public MozillaSessionAccessor(string sessionPath)
        {
            this.sessionPath = sessionPath;
            // Loading happens inside the constructor, so a missing or unreadable file makes
            // construction throw and no instance is returned.
            this.Load();
        }

        private void Load()
        {
            using (var reader = new StreamReader(sessionPath, Encoding.GetEncoding("UTF-8")))
            {
                this.LoadInner(reader);
            }
        }

        private void LoadInner(StreamReader reader)
        {
            string input;
            while ((input = reader.ReadLine()) != null)
            {
                // Lines are trimmed before caching, so leading indentation never reaches the cache
                // or the matching.
                input = input.Trim();

                if (input == null || input.Length == 0 || input.Length == 0)
                {
                    continue;
                }

                this.infoCache.Add(input);
            }
        }

        /// <summary>
        /// モジュール起動中、キャッシュに保存された項目の中から指定したキーに該当する値を返します。
        /// 該当する項目が無い場合は、引数で指定したデフォルトの値を返します。
        /// </summary>
        /// <param name="key">取得したいセッション項目</param>
        /// <param name="defaultValue">見つからない場合のデフォルト値</param>
        /// <returns>取得したい値</returns>
        public bool GetBool(string key, bool defaultValue)
        {
            //etc("mail.spellcheck.inline","mail.spellcheck.async")
            string mailBoolFormat = string.Format(KEY_MAIL_BOOL_FORMAT, key);

            var regBoolString = new Regex(mailBoolFormat, RegexOptions.IgnoreCase);

            string replacingString = string.Format("(\"{0}\"):", key);

            var optional = string.Empty;

            var hitingStrings = new List<string>();

            // Stays defaultValue when no cached line matches.
            bool result = defaultValue;

            //複数取れた場合は、最後に取れたbool値で上書き
            foreach (var cache in this.infoCache)
            {
                // Regex.Match takes only the first occurrence in a line, while across lines each
                // match overwrites result, so the last line wins. E.g. for key
                // mail.spellcheck.inline, a line containing "mail.spellcheck.inline":TRUE matches;
                // stripping the prefix leaves TRUE, and the case-insensitive compare yields true.
                var regResult = Regex.Match(cache, mailBoolFormat, RegexOptions.IgnoreCase);

                if (regResult.Success)
                {
                    // bool値を取るための余計な文字消し
                    optional = Regex.Replace(regResult.Value, replacingString, string.Empty);

                    // string.compareの引数 trueは大文字小文字無視の為。
                    if (string.Compare(optional, "true", true) == 0)
                    {
                        result = true;
                    }
                    else
                    {
                        result = false;
                    }
                }
            }

            return result;
        }
    }
}
