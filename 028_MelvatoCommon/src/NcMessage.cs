/*
 * Looks up message texts by ID in XML loaded into msgXml and returns them for a culture.
 * Initialize decrypts and adds Message.pdz, also loads plain Message*.xml files when debug mode or
 * tracing is on, registers one fixed fallback message, and sets messageConverter in its finally
 * block. On failure it throws AbnormalEndException with code 53. Each GetMessage or GetMessages
 * call resolves a culture, picks the element name for it with a fallback to contents, replaces
 * product-name placeholders, converts backslash-n sequences to newlines and, when arguments are
 * given, formats them in. Initialize must run before the GetMessages overloads, which need
 * messageConverter.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;

using Melvato.Util;
using Melvato.Util.Security;

namespace Melvato.Common
{
    /// <summary>
    /// Nebulaメッセージファイルの内容を取得するクラスです。
    /// </summary>
    public static class NcMessage
    {
        /// <summary>
        /// Element name used for Japanese and as the fallback for every other culture.
        /// </summary>
        private const string DEFAULT_CONTENTS = "contents";
        private const string DEFAULT_LANGUAGE = "ja";
        /// <summary>
        /// Set only by SetCurrentCulture; used when NcCultureInfo reports no requested culture.
        /// </summary>
        private static CultureInfo currentCulture;
        /// <summary>
        /// Placeholders replaced in every looked-up text with the Product.DisplayName and
        /// Product.OldDisplayName properties.
        /// </summary>
        private const string REPLACE_PRODUCT_NAME = "%ProductName%";
        private const string REPLACE_OLD_PRODUCT_NAME = "%OldProductName%";

        /// <summary>
        /// Holds all loaded message XML; Initialize fills it and every lookup reads it.
        /// </summary>
        private static XmlConfigFile msgXml = new Melvato.Util.XmlConfigFile();
        /// <summary>
        /// Set in Initialize's finally block; before that it is null, and the GetMessages overloads
        /// pass it to Array.ConvertAll, which then throws ArgumentNullException.
        /// </summary>
        private static Converter<string, string> messageConverter;
        private static Regex convertRule = null;

        /// <summary>
        /// Cached template for unknown IDs, read from policy on the first call to GetNonMessage;
        /// null means it has not been read yet.
        /// </summary>
        private static string NotApplicableMessage = null;

        // === メソッド部 =======================================================

        /// <summary>
        /// 情報を初期化します。
        /// <p>このメソッドは主に共通フレームワークの内部処理で利用します。</p>
        /// </summary>
        public static void Initialize()
        {
            try
            {
                //-- 暗号化されたメッセージファイルの読み込みを行う。
                string filename = FileUtil.JoinPathName(NcEnvironment.AppEnvironmentDirectoryPathName, "Message.pdz");
                // A missing Message.pdz is not an error; loading simply skips it.
                if (FileUtil.ExistFile(filename))
                {
                    // The decrypted stream is disposed as soon as AddXmlFile returns.
                    using (Stream decStream = NcCoding.DecryptOfFile(filename))
                    {
                        msgXml.AddXmlFile(filename, decStream);
                    }
                }
                // -- プレーンなメッセージファイルの読み込みを行う。
                if ((NcManager.IsSystemDebugMode) || NcLogger.ValidTrace())
                {
                    // Plain Message*.xml files at the top of the environment directory are loaded
                    // only in system debug mode or with tracing on; NcLogger.ValidTrace returns
                    // false before NcLogger.Initialize, so tracing enables this only if the logger
                    // was initialized first.
                    foreach (string fname in System.IO.Directory.GetFiles(NcEnvironment.AppEnvironmentDirectoryPathName, "Message*.xml",
                                                                    System.IO.SearchOption.TopDirectoryOnly))
                    {
                        msgXml.PrependXmlFile(fname);
                    }
                }
                // Registers a built-in message in Japanese, English and two Chinese forms that
                // GetMessage and GetMessages use when formatting fails, so that text does not
                // depend on the loaded files.
                NcFixedMessage.AddMessage("NcMessage-0001",
                    "メッセージ処理({0})において問題が発生しました。",
                    "Problem occurred in the message processing ({0}). ",
                    "訊息處理({0})發生問題。",        // 中国語繁体字
                    "处理消息({0})时发生问题。"       // 中国語簡体字
                );
            }
            catch (Exception e)
            {
                NcLogger.WriteException(e);
                // Any load failure is logged and turned into AbnormalEndException with exit code
                // 53; msgXml may already hold the files added before the failure.
                throw new AbnormalEndException(53, "Failed to initialize the message information.", e);
            }
            finally
            {
                // 静的コンストラクタ使うとNcLoggerが初期化される前に使われて例外発生＆バグになったので、
                // 初期化メソッドの実行中に初期化することにした。
                messageConverter = new Converter<string, string>(ConvertMessage);
            }
        }

        /// <summary>
        /// メッセージを返します。
        /// </summary>
        /// <param name="fmt">書式</param>
        /// <param name="args">パラメータ</param>
        /// <returns>メッセージ</returns>
        private static string GetValue(string fmt, params object[] args)
        {
            if (msgXml == null)
            {
                throw new AbnormalEndException(53, "The message information is not initialized.");
            }

            // A missing node and an empty node both give String.Empty, so this method does not
            // return null.
            string msg = msgXml.GetNodeValue(fmt, args);
            if (msg != null && msg.Length > 0)
            {
                // Each placeholder is replaced only when present, which avoids a property lookup
                // for texts without one; every occurrence in the text is replaced.
                if (msg.IndexOf(REPLACE_PRODUCT_NAME) != -1)
                {
                    msg = msg.Replace(REPLACE_PRODUCT_NAME, NcProperty.GetProperty("Product.DisplayName"));
                }
                if (msg.IndexOf(REPLACE_OLD_PRODUCT_NAME) != -1)
                {
                    msg = msg.Replace(REPLACE_OLD_PRODUCT_NAME, NcProperty.GetProperty("Product.OldDisplayName"));
                }
                return msg;
            }
            return String.Empty;
        }

        /// <summary>
        /// メッセージの配列を返します。
        /// </summary>
        /// <param name="fmt">書式</param>
        /// <param name="args">パラメータ</param>
        /// <returns>メッセージ</returns>
        private static string[] GetValues(string fmt, params object[] args)
        {
            if (msgXml == null)
            {
                throw new AbnormalEndException(53, "The message information is not initialized.");
            }

            string[] messages = msgXml.GetNodeValues(fmt, args);
            List<string> list = new List<string>();
            list.Clear();
            // Each value gets the same placeholder replacement as in GetValue; empty values are
            // kept in the list.
            foreach (string msg in messages)
            {
                string value = msg;
                if (value.IndexOf(REPLACE_PRODUCT_NAME) != -1)
                {
                    value = value.Replace(REPLACE_PRODUCT_NAME, NcProperty.GetProperty("Product.DisplayName"));
                }
                if (value.IndexOf(REPLACE_OLD_PRODUCT_NAME) != -1)
                {
                    value = value.Replace(REPLACE_OLD_PRODUCT_NAME, NcProperty.GetProperty("Product.OldDisplayName"));
                }
                list.Add(value);
            }
            return list.ToArray();
        }

        private static string GetMessageContent(string mno)
        {
            return GetValue("/NcMessage/message[@id='{0}']/contents", mno);
        }
        private static string GetMessageContentEn(string mno)
        {
            return GetValue("/NcMessage/message[@id='{0}']/contents_en", mno);
        }
        private static string GetMessageContentZh(string mno)
        {
            return GetValue("/NcMessage/message[@id='{0}']/contents_zh", mno);
        }
        private static string GetMessageContentZh_CN(string mno)
        {
            return GetValue("/NcMessage/message[@id='{0}']/contents_zh-CN", mno);
        }

        [Obsolete("使用されていないため廃止します。")]
        private static string GetMessageHelptext(string mno)
        {
            return GetValue("/NcMessage/message[@id='{0}']/helptext", mno);
        }
        private static string GetMessageValue(string mno, CultureInfo culture)
        {
            // Japanese reads contents directly; any other language reads its own element first and
            // falls back to contents when that is empty, so fr-FR reads contents_fr and then
            // contents.
            if (culture.TwoLetterISOLanguageName == DEFAULT_LANGUAGE)
            {
                return GetMessageContent(mno);
            }
            string contentsName = GetContentsName(culture);
            string content = GetMessageValue(mno, contentsName);
            if (String.IsNullOrEmpty(content))
            {
                content = GetMessageContent(mno);
            }
            return content;
        }
        /// <summary>
        /// Non-Japanese cultures fall back to "contents" when their element is missing or empty,
        /// so a missing translation gives the Japanese text.
        /// </summary>
        private static string[] GetMessageValues(string mno, CultureInfo culture)
        {
            if (culture.TwoLetterISOLanguageName == DEFAULT_LANGUAGE)
            {
                return GetMessageValues(mno, DEFAULT_CONTENTS);
            }
            string contentsName = GetContentsName(culture);
            string[] contents = GetMessageValues(mno, contentsName);
            if (contents == null || contents.Length == 0)
            {
                contents = GetMessageValues(mno, DEFAULT_CONTENTS);
            }
            return contents;
        }

        private static string GetContentsName(CultureInfo culture)
        {
            StringBuilder sb = new StringBuilder(DEFAULT_CONTENTS);
            sb.Append("_");
            // When NcCultureInfo.IsLanguageZhCnSpecified is true the full culture name is used, so
            // a culture named zh-CN gives contents_zh-CN; otherwise the lower-cased two-letter
            // code is used, so zh-TW gives contents_zh and en-US gives contents_en.
            if (NcCultureInfo.IsLanguageZhCnSpecified(culture))
            {
                sb.Append(culture.Name);
            }
            else
            {
                sb.Append(culture.TwoLetterISOLanguageName.ToLower());
            }
            return sb.ToString();
        }
        private static string GetMessageValue(string mno, string contentName)
        {
            return GetValue("/NcMessage/message[@id='{0}']/{1}", mno, contentName);
        }
        private static string[] GetMessageValues(string mno, string contentName)
        {
            return GetValues("/NcMessage/message[@id='{0}']/{1}", mno, contentName);
        }
        /// <summary>
        /// 改行コードを変換して返却する。
        /// </summary>
        /// <param name="m">変換前のメッセージ</param>
        /// <returns>変換後のメッセージ</returns>
        private static string ConvertMessage(string m)
        {
            if (String.IsNullOrEmpty(m))
            {
                return m;
            }
            try
            {
                // With no convertRule set, the two-character text backslash n becomes
                // FileUtil.NewLine, so a stored "Line1\nLine2" turns into two lines; any exception
                // returns the input unchanged.
                if (convertRule == null)
                {
                    return m.Replace(@"\n", FileUtil.NewLine);
                }
                return convertRule.Replace(m, FileUtil.NewLine);
            }
            catch
            {
                return m;
            }
        }

        // ==============================================

        /// <summary>
        /// IDが付与された指定されたメッセージ内容を取得する。
        /// </summary>
        /// <param name="mno">メッセージID</param>
        /// <returns>メッセージ</returns>
        public static string GetMessageWithNo(string mno)
        {
            return GetMessageWithNo(GetRequestedCulture(), mno);
        }

        /// <summary>
        /// IDが付与された指定されたメッセージ内容を取得する。
        /// </summary>
        /// <param name="culture">カルチャ情報</param>
        /// <param name="mno">メッセージID</param>
        /// <returns>メッセージ</returns>
        public static string GetMessageWithNo(CultureInfo culture, string mno)
        {
            // Puts the ID in brackets before the text, for example "[NcMessage-0001] " followed by
            // the message.
            return string.Format("[{0}] {1}", mno, GetMessage(culture, mno));
        }

        /// <summary>
        /// IDが付与された指定されたメッセージ内容を取得する。
        /// </summary>
        /// <param name="mno">メッセージID</param>
        /// <param name="args">埋め込み置換文字配列</param>
        /// <returns>メッセージ</returns>
        public static string GetMessageWithNo(string mno, params object[] args)
        {
            return GetMessageWithNo(GetRequestedCulture(), mno, args);
        }

        /// <summary>
        /// IDが付与された指定されたメッセージ内容を取得する。
        /// </summary>
        /// <param name="culture">カルチャ情報</param>
        /// <param name="mno">メッセージID</param>
        /// <param name="args">埋め込み置換文字配列</param>
        /// <returns>メッセージ</returns>
        public static string GetMessageWithNo(CultureInfo culture, string mno, params object[] args)
        {
            return string.Format("[{0}] {1}", mno, GetMessage(culture, mno, args));
        }

        /// <summary>
        /// 指定されたメッセージ内容を取得する。
        /// </summary>
        /// <param name="mno">メッセージID</param>
        /// <returns>メッセージ</returns>
        public static string GetMessage(string mno)
        {
            return GetMessage(GetRequestedCulture(), mno);
        }
        /// <summary>
        /// 指定されたメッセージ内容を取得する。
        /// </summary>
        /// <param name="culture">カルチャ情報</param>
        /// <param name="mno">メッセージID</param>
        /// <returns>メッセージ</returns>
        public static string GetMessage(CultureInfo culture, string mno)
        {
            string content = GetMessageValue(mno, culture);
            if (content == null)
            {
                return GetNonMessage(mno);
            }
            // A missing ID and an empty element both arrive here as an empty string, since
            // GetValue returns String.Empty for either; the warning is logged and an empty message
            // is returned.
            if (string.IsNullOrEmpty(content))
            {
                NcLogger.Warning(MethodBase.GetCurrentMethod(), "メッセージID=[{0}]は定義されていない、あるいは、空です。", mno);
            }

            return ConvertMessage(content);
        }
        /// <summary>
        /// 英語指定されたメッセージ内容を取得する。
        /// </summary>
        /// <param name="mno">メッセージID</param>
        /// <returns>メッセージ</returns>
        public static string GetMessageEn(string mno)
        {
            // Reads contents_en only, with no fallback to contents and no warning when it is
            // empty; GetMessageZh and GetMessageZh_CN do the same with their own elements.
            string content = GetMessageContentEn(mno);
            if (content == null)
            {
                return GetNonMessage(mno);
            }

            return ConvertMessage(content);
        }
        /// <summary>
        /// 繁体字指定されたメッセージ内容を取得する。
        /// </summary>
        /// <param name="mno">メッセージID</param>
        /// <returns>メッセージ</returns>
        public static string GetMessageZh(string mno)
        {
            string content = GetMessageContentZh(mno);
            if (content == null)
            {
                return GetNonMessage(mno);
            }

            return ConvertMessage(content);
        }
        /// <summary>
        /// 簡体字指定されたメッセージ内容を取得する。
        /// </summary>
        /// <param name="mno">メッセージID</param>
        /// <returns>メッセージ</returns>
        public static string GetMessageZh_CN(string mno)
        {
            string content = GetMessageContentZh_CN(mno);
            if (content == null)
            {
                return GetNonMessage(mno);
            }

            return ConvertMessage(content);
        }

        /// <summary>
        /// 指定されたメッセージ内容を取得する。
        /// </summary>
        /// <param name="mno">メッセージID</param>
        /// <returns>メッセージ(配列)</returns>
        public static string[] GetMessages(string mno)
        {
            return GetMessages(GetRequestedCulture(), mno);
        }

        /// <summary>
        /// 指定されたメッセージ内容を取得する。
        /// </summary>
        /// <param name="culture">カルチャ情報</param>
        /// <param name="mno">メッセージID</param>
        /// <returns>メッセージ(配列)</returns>
        public static string[] GetMessages(CultureInfo culture, string mno)
        {
            // Values are looked up with the same language fallback as GetMessage; an empty result
            // logs a warning and returns an empty array.
            string[] contents = GetMessageValues(mno, culture);
            if (contents == null)
            {
                return Explode(GetNonMessage(mno));
            }
            if (contents.Length == 0)
            {
                NcLogger.Warning(MethodBase.GetCurrentMethod(), "メッセージID=[{0}]は定義されていない、あるいは、空です。", mno);
            }

            // Each entry gets the backslash-n conversion through messageConverter.
            return Array.ConvertAll(contents, messageConverter);
        }

        /// <summary>
        /// 指定されたメッセージ内容を取得する。
        /// </summary>
        /// <param name="mno">メッセージID</param>
        /// <param name="args">埋め込み置換文字配列</param>
        /// <returns>メッセージ</returns>
        public static string GetMessage(string mno, params object[] args)
        {
            return GetMessage(GetRequestedCulture(), mno, args);
        }
        /// <summary>
        /// 指定されたメッセージ内容を取得する。
        /// </summary>
        /// <param name="culture">カルチャ情報</param>
        /// <param name="mno">メッセージID</param>
        /// <param name="args">埋め込み置換文字配列</param>
        /// <returns>メッセージ</returns>
        public static string GetMessage(CultureInfo culture, string mno, params object[] args)
        {
            string content = GetMessageValue(mno, culture);
            if (content == null)
            {
                return GetNonMessage(mno);
            }
            if (string.IsNullOrEmpty(content))
            {
                NcLogger.Warning(MethodBase.GetCurrentMethod(), "メッセージID=[{0}]は定義されていない、あるいは、空です。", mno);
            }

            // Twice the template length is only a starting capacity for the formatted text.
            StringBuilder result = new StringBuilder(content.Length * 2);
            try
            {
                // Without args the converted text is returned unformatted, so braces stay literal;
                // "{0} missing" with no args returns "{0} missing".
                if (args == null || args.Length < 1)
                {
                    result.Append(ConvertMessage(content));
                }
                else
                {
                    // argsでcontent内の{0}等の部分を変換する
                    result.AppendFormat(ConvertMessage(content), args);
                }
            }
            catch (Exception ex)
            {
                // A template that does not fit args, for example "{2}" with two arguments, ends up
                // here: the NcMessage-0001 text naming the ID is appended and an error is logged
                // instead of throwing.
                result.Append(NcFixedMessage.GetMessage("NcMessage-0001", mno));
                NcLogger.Error(MethodBase.GetCurrentMethod(), "不当なメッセージＩＤ（{0}）が指定されています。エラーの詳細内容：{1}",
                                                            mno, ex.Message);
            }

            return result.ToString();
        }

        /// <summary>
        /// 指定されたメッセージ内容を取得する。
        /// </summary>
        /// <param name="mno">メッセージID</param>
        /// <param name="args">埋め込み置換文字配列</param>
        /// <returns>メッセージ</returns>
        public static string[] GetMessages(string mno, params object[] args)
        {
            return GetMessages(GetRequestedCulture(), mno, args);
        }

        /// <summary>
        /// 指定されたメッセージ内容を取得する。
        /// </summary>
        /// <param name="culture">カルチャ情報</param>
        /// <param name="mno">メッセージID</param>
        /// <param name="args">埋め込み置換文字配列</param>
        /// <returns>メッセージ</returns>
        public static string[] GetMessages(CultureInfo culture, string mno, params object[] args)
        {
            string[] contents = GetMessageValues(mno, culture);
            if (contents == null)
            {
                return Explode(GetNonMessage(mno));
            }

            // All entries are joined with a separator and formatted once, so placeholder indices
            // refer to the same args across entries, then split back; ["A {0}", "B {1}"] with args
            // x and y becomes "A x" and "B y".
            string src = String.Join("||------------||", Array.ConvertAll(contents, messageConverter));

            StringBuilder result = new StringBuilder(src.Length * 2);
            try
            {
                if (args == null || args.Length < 1)
                {
                    result.Append(src);
                }
                else
                {
                    result.AppendFormat(src, args);
                }
            }
            catch (Exception ex)
            {
                result.Append(NcFixedMessage.GetMessage("NcMessage-0001", mno));
                NcLogger.Error(MethodBase.GetCurrentMethod(), "不当なメッセージＩＤ（{0}）が指定されています。エラーの詳細内容：{1}",
                                                            mno, ex.Message);
            }

            return result.ToString().Split(new string[] { "||------------||" }, StringSplitOptions.None);
        }

        /// <summary>
        /// Wraps one message in a one-element array to fit the GetMessages return type.
        /// </summary>
        private static string[] Explode(string message)
        {
            return new string[] { message };
        }
        private static string Implode(params string[] messages)
        {
            if (messages == null || messages.Length == 0)
            {
                return string.Empty;
            }
            return string.Join(string.Empty, messages);
        }


        private static string GetNonMessage(string mno)
        {
            if (NotApplicableMessage == null)
            {
                // Only whether the policy value is empty or "Empty" matters; any other value
                // selects the built-in template below, and the value itself is not used as text.
                var wildCard = NcPolicy.GetValue("/Common/Message/NoMessageValue");

                if (StringUtil.IsNull(wildCard))
                {
                    NotApplicableMessage = String.Empty;
                }
                else if (wildCard.Equals("Empty", StringComparison.OrdinalIgnoreCase))
                {
                    NotApplicableMessage = String.Empty;
                }
                else
                {
                    NotApplicableMessage = "メッセージID不明：{0}";
                }
            }

            // With the built-in template, ID X-1 yields "メッセージID不明：X-1"; with the empty setting
            // the result is String.Empty.
            if (!StringUtil.IsNull(NotApplicableMessage))
            {
                return StringUtil.Format(NotApplicableMessage, mno);
            }
            return String.Empty;
        }
        /// <summary>
        /// システムカルチャを設定する。
        /// </summary>
        /// <param name="culture">カルチャ情報オブジェクト</param>
        public static void SetCurrentCulture(CultureInfo culture)
        {
            // A clone is stored, so later changes to the caller's object do not affect lookups; a
            // null culture throws here.
            NcMessage.currentCulture = (CultureInfo)culture.Clone();
        }
        /// <summary>
        /// メッセージ取得用のカルチャ情報を取得する。
        /// </summary>
        /// <returns>カルチャ情報オブジェクト</returns>
        private static CultureInfo GetRequestedCulture()
        {
            // Prefers the culture NcCultureInfo reports; if that is null and SetCurrentCulture was
            // never called, this returns null, and the lookup that reads TwoLetterISOLanguageName
            // then throws NullReferenceException.
            CultureInfo culture = NcCultureInfo.GetRequestedCulture();
            if (culture == null)
            {
                return NcMessage.currentCulture;
            }
            return culture;
        }

        /// <summary>
        /// リフレクション用
        /// </summary>
        /// <param name="mno"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        public static string GetMessageForReflection(string mno, params object[] args)
        {
            // Has a name that is not overloaded, so a reflection lookup by name alone finds
            // exactly one method; it forwards to GetMessage(string, params object[]).
            return GetMessage(mno, args);
        }
        /// <summary>
        /// リフレクション用
        /// </summary>
        /// <param name="mno"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        public static string[] GetMessagesForReflection(string mno, params object[] args)
        {
            return GetMessages(mno, args);
        }
    }
}
