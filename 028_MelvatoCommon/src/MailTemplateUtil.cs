/*
 * Builds mail subject and body text, recipient lists and the sender address from files in the
 * managed "Mail" folder. Each template key maps to files named folder path + "\" + key + a fixed
 * suffix. The Read methods load the title or body file as a whole string. CreateHeader and
 * CreateBody then swap each "{name}" placeholder for its dictionary value. ExistTemplate requires
 * both title and body files, CreateToAddressList flattens the key's list file into addresses, and
 * GetFromAddress prefers FROMADDR.txt over the policy setting.
 */
using Melvato.Util;
using Melvato.Util.Security;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Reflection;
using System.Text;

namespace Melvato.Common
{
    /// <summary>
    /// メールのテンプレートを操作するためのユーティリティクラス。
    /// </summary>
    public static class MailTemplateUtil
    {
        /// <summary>
        /// 文字列置換時に利用するテンプレート文字。前
        /// プレースフォルダは先頭に{}が入りますので、指定するキー文字列の前後にこの前指定及び、
        /// この後指定を付与して、置換を行います。
        /// </summary>
        private const string PRE_STRING = "{";
        /// <summary>
        /// 文字列置換時に利用するテンプレート文字。後
        /// </summary>
        private const string AFT_STRING = "}";

        /// <summary>
        /// テンプレートキーを指定してパスとして使用するときの接尾辞
        /// </summary>
        private const string TEMPLATE_HEADER_FILE_SUFFIX = "-TitleTemplate.txt";

        /// <summary>
        /// テンプレートキーを指定してパスとして使用するときの接尾辞
        /// </summary>
        private const string TEMPLATE_BODY_FILE_SUFFIX = "-BodyTemplate.txt";

        /// <summary>
        /// テンプレートキーを指定してパスとして使用するときの接尾辞
        /// </summary>
        private const string TEMPLATE_ADDRESS_FILE_SUFFIX = "-List.txt";

        /// <summary>
        /// テンプレートキーを指定して有効なテンプレートとして存在しているか判定します。
        /// </summary>
        /// <param name="templateKey">テンプレートのキー。このキーは登録メソッド必ず指定したテンプレートキーと同じものを指定してください。</param>
        /// <returns>テンプレートを存在確認結果</returns>
        internal static bool ExistTemplate(string templateKey)
        {
            // 内容の取得
            string bodyTemplatePath = GenerateBodyTemplateFileName(templateKey);
            // Both paths come from the same key, so a key counts as valid only when its body file
            // and its title file both exist.
            string headerTemplatePath = GenerateHeaderTemplateFileName(templateKey);

            // 存在するかどうか確認。
            if ((File.Exists(bodyTemplatePath)) && (File.Exists(headerTemplatePath)))
            {
                // ファイルが存在していれば、正常
                return (true);
            }
            else
            {
                // Each file is checked and logged on its own, so when both are missing two errors
                // are written before false is returned.
                if (!File.Exists(bodyTemplatePath))
                {
                    NcLogger.Error(MethodBase.GetCurrentMethod(), "テンプレートファイルが存在しません。ファイル={0}", bodyTemplatePath);
                }
                if (!File.Exists(headerTemplatePath))
                {
                    NcLogger.Error(MethodBase.GetCurrentMethod(), "テンプレートファイルが存在しません。ファイル={0}", headerTemplatePath);
                }
                return (false);
            }
        }

        /// <summary>
        /// メール本文を作成するためのメイン処理です。ハッシュテーブルを利用した置換です。
        /// ファイルを取得して内容の整形を行います。
        /// </summary>
        /// <param name="templateKey">テンプレートのキー。このキーは登録メソッド必ず指定したテンプレートキーと同じものを指定してください。</param>
        /// <param name="bodyValueDic">本文用の置換キーと置き換える内容を格納したハッシュテーブル</param>
        /// <returns>内容渡されたキーで作成したメール本文</returns>
        internal static string CreateBody(string templateKey, Dictionary<string, string> bodyValueDic)
        {
            NcLogger.Trace(MethodBase.GetCurrentMethod(), "templateKey = " + templateKey);

            // 内容の取得
            string result = ReadBodyTemplate(templateKey);

            // Keys are applied one at a time to the running result, in dictionary enumeration
            // order. A placeholder with no dictionary entry stays as literal text, and a missing
            // template file yields an empty string whatever the dictionary holds. A value that
            // itself contains "{other}" can be replaced again by a later key.
            foreach (var key in bodyValueDic.Keys)
            {
                // Example: key "user" becomes "{user}"; String.Replace changes every occurrence,
                // so "{user} / {user}" with value "Taro" gives "Taro / Taro".
                string toReplaceKey = PRE_STRING + key + AFT_STRING;
                // A null value removes the placeholder, because String.Replace treats a null
                // replacement as an empty string.
                result = result.Replace(toReplaceKey, bodyValueDic[key]);
            }
            return result;
        }

        /// <summary>
        /// メールヘッダを作成するためのメイン処理です。ハッシュテーブルを利用した置換です。
        /// ファイルを取得して内容の整形を行います。
        /// </summary>
        /// <param name="templateKey">テンプレートのキー。このキーは登録メソッド必ず指定したテンプレートキーと同じものを指定してください。</param>
        /// <param name="headerValueDic">本文用の置換キーと置き換える内容を格納したハッシュテーブル</param>
        /// <returns>内容渡されたキーで作成したメールのヘッダ</returns>
        internal static string CreateHeader(string templateKey, Dictionary<string, string> headerValueDic)
        {
            NcLogger.Trace(MethodBase.GetCurrentMethod(), "templateKey = " + templateKey);

            // 内容の取得
            string result = ReadHeaderTemplate(templateKey);

            // The same placeholder rules as the body apply here, but to the title template read
            // for the key.
            foreach (var key in headerValueDic.Keys)
            {
                string toReplaceKey = PRE_STRING + key + AFT_STRING;
                result = result.Replace(toReplaceKey, headerValueDic[key]);
            }
            return result;
        }

        /// <summary>
        /// テンプレートを取得する。
        /// </summary>
        /// <param name="templateKey">テンプレートキー</param>
        /// <returns>テンプレート取得結果</returns>
        public static string ReadHeaderTemplate(string templateKey)
        {
            // テンプレートファイル名を取得し、ファイルを開く
            string headerTemplateName = GenerateHeaderTemplateFileName(templateKey);
            string readStr = string.Empty;
            // A missing file is not an error: an empty string is returned. StreamReader without an
            // explicit encoding reads UTF-8 and honours a byte order mark if present.
            if (File.Exists(headerTemplateName))
            {
                using (StreamReader sr = new StreamReader(headerTemplateName))
                {
                    readStr = sr.ReadToEnd();
                }
            }
            else
            {
                readStr = string.Empty;
            }
            return readStr;
        }

        /// <summary>
        /// テンプレートを取得する。（本文）
        /// </summary>
        /// <param name="templateKey">テンプレートキー</param>
        /// <returns>テンプレート取得結果</returns>
        public static string ReadBodyTemplate(string templateKey)
        {
            // テンプレートファイル名を取得し、ファイルを開く
            string bodyTemplateName = GenerateBodyTemplateFileName(templateKey);
            string readStr = string.Empty;
            // As with the title, a missing body file gives an empty string, so ExistTemplate is
            // the way to tell a missing template from an empty one.
            if (File.Exists(bodyTemplateName))
            {
                using (StreamReader sr = new StreamReader(bodyTemplateName))
                {
                    readStr = sr.ReadToEnd();
                }
            }
            else
            {
                readStr = string.Empty;
            }
            return readStr;
        }

        /// <summary>
        /// テンプレート用のファイルの名称を取得する。（見出し）
        /// </summary>
        /// <param name="templateKey">テンプレートキー</param>
        /// <returns>ファイルの名称</returns>
        public static string GenerateHeaderTemplateFileName(string templateKey)
        {
            StringBuilder result = new StringBuilder();
            // Example: key "Alert" gives "<Mail folder>\Alert-TitleTemplate.txt". The key is
            // inserted as is, with a literal backslash separator.
            result.Append(NcEnvironment.MakeManageFilePath("Mail"));
            result.Append(@"\" + templateKey);
            result.Append(TEMPLATE_HEADER_FILE_SUFFIX);
            return result.ToString();
        }

        /// <summary>
        /// テンプレート用のファイルの名称を取得する。（本文）
        /// </summary>
        /// <param name="templateKey">テンプレートキー</param>
        /// <returns>ファイルの名称</returns>
        public static string GenerateBodyTemplateFileName(string templateKey)
        {
            StringBuilder result = new StringBuilder();
            // Same layout as the title name but with the "-BodyTemplate.txt" suffix.
            result.Append(NcEnvironment.MakeManageFilePath("Mail"));
            result.Append(@"\" + templateKey);
            result.Append(TEMPLATE_BODY_FILE_SUFFIX);
            return result.ToString();
        }

        /// <summary>
        /// 送信アドレス用のファイルの名称を取得する。
        /// </summary>
        /// <param name="templateKey">テンプレートキー</param>
        /// <returns>送信アドレス用のファイルの名称</returns>
        public static string GenerateToAddressFileName(string templateKey)
        {
            StringBuilder result = new StringBuilder();
            // Same layout with the "-List.txt" suffix; this file holds the recipient addresses
            // read by CreateToAddressList.
            result.Append(NcEnvironment.MakeManageFilePath("Mail"));
            result.Append(@"\" + templateKey);
            result.Append(TEMPLATE_ADDRESS_FILE_SUFFIX);
            return result.ToString();
        }

        /// <summary>
        /// 送信アドレスのリストを作成する。
        /// </summary>
        /// <param name="templateKey">テンプレートキー</param>
        /// <returns>送信アドレスのリスト</returns>
        public static List<string> CreateToAddressList(string templateKey)
        {
            List<String> result = new List<string>();

            // テンプレートファイル名を取得し、ファイルを開く
            string toAddressTemplate = GenerateToAddressFileName(templateKey);
            // No list file means an empty list is returned, never null.
            if (File.Exists(toAddressTemplate))
            {
                CsvFileReader csvReader = new CsvFileReader(toAddressTemplate, Encoding.UTF8);
                List<string> readList = csvReader.ReadCsvLine();
                // ReadCsvLine returns null at the end of the file. Every field of every line is
                // appended in order, so "a@x,b@x" on one line and "c@x" on the next give three
                // entries.
                while (readList != null)
                {
                    foreach (string entry in readList)
                    {
                        result.Add(entry);
                    }
                    readList = csvReader.ReadCsvLine();
                }

                // The reader is released only after every line has been read.
                csvReader.Dispose();
            }
            return result;
        }

        /// <summary>
        /// Fromのメールアドレスを取得する。
        /// </summary>
        /// <returns>Fromのメールアドレス</returns>        
        public static string GetFromAddress()
        {
            MethodBase mb = MethodBase.GetCurrentMethod();
            NcLogger.Trace(mb, "GetFromAddress start");
            StringBuilder fileName = new StringBuilder();
            // FROMADDR.txt sits in the same Mail folder as the templates.
            fileName.Append(NcEnvironment.MakeManageFilePath("Mail"));
            fileName.Append(@"\FROMADDR.txt");
            try
            {
                // ファイルが存在している場合は、ファイルの内容を優先して使用する
                if (FileUtil.ExistFile(fileName.ToString()))
                {
                    try
                    {
                        // The whole file is read as UTF-8 and passed through
                        // NcCoding.DecryptString. When the file exists its result always takes
                        // priority over the policy value.
                        return NcCoding.DecryptString(File.ReadAllText(fileName.ToString(), Encoding.UTF8));
                    }
                    catch (Exception ex)
                    {
                        // A read or decrypt failure is logged with the file name and rethrown, so
                        // the caller gets the exception rather than the policy address.
                        NcLogger.WriteException(ex);
                        NcLogger.Error(mb, "{0}ファイルの読み込みが失敗しました。", fileName.ToString());
                        throw ex;
                    }
                }
                else
                {
                    // The "from" attribute of /MailSettings/Smtp is used only when FROMADDR.txt is
                    // absent.
                    return NcPolicy.GetAttributeValue("/MailSettings/Smtp", "from");
                }
            }
            finally
            {
                // The end trace is written on both return paths and also when an exception
                // propagates.
                NcLogger.Trace(mb, "GetFromAddress end");
            }
        }
    }
}
