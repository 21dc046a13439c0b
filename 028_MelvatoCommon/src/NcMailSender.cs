/*
 * Sends mail built from named templates through an SMTP proxy, either blocking until the server
 * answers or handing the send off in the background. The result is a bool plus an error number:
 * SUCCESS, ERROR or ERROR_TEMPLATE_NOT_FOUND. SMTP settings sit in a static field that every
 * instance shares, and each constructor reads them and builds that instance's default proxy from
 * them. Every public overload fills in empty substitution dictionaries and a throwaway result list
 * where the caller gave none, then hands off to one of two private Send methods. The first takes
 * its recipients from the template. The second renders subject and body, picks the settings and
 * proxy, sends, can record each sent message as a formatted string, and disposes the messages
 * itself only on the blocking path.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Net.Mail;
using System.Reflection;
using System.Text;

namespace Melvato.Common
{
    /// <summary>
    /// メール送信を行います。
    /// </summary>
    public class NcMailSender : INcMailSender
    {
        /// <summary>
        /// テストメール用テンプレートキー
        /// </summary>
        internal const string TEST_TEMPLATE_KEY = "Test";

        /// <summary>
        /// メール送信成功
        /// </summary>
        public static readonly int SUCCESS = 0;

        /// <summary>
        /// メール送信エラー
        /// </summary>
        public static readonly int ERROR = 1;

        /// <summary>
        /// メール送信エラー（テンプレートファイルが見つからない）
        /// </summary>
        public static readonly int ERROR_TEMPLATE_NOT_FOUND = 2;

        /// <summary>
        /// デフォルトのSMTPプロキシ
        /// </summary>
        private ISmtpClientProxy _smtpClientProxy;

        /// <summary>
        /// saturn.config定義デフォルトSMTPサーバ名
        /// </summary>
        private const string DEFAULT_SMTP_SEVERNAME = "smpthostName";

        /// <summary>
        /// 設定は自システム用に保持active設定とする
        /// </summary>
        private static SmtpConfigData configData = null;

        /// <summary>
        /// SMTPのsaturn.config定義デフォルトSMTPサーバの無効フラグ
        /// </summary>
        private bool _smtpDefaultIgnoreFlag;

        /// <summary>
        /// Exposes the static settings. Assigning here changes what every instance and the private
        /// Send see. The private Send reports ERROR when this value and the per-call settings are
        /// both null.
        /// </summary>
        public static SmtpConfigData ConfigData
        {
            get { return configData; }
            set { configData = value; }
        }

        /// <summary>
        /// This constructor never sets _smtpDefaultIgnoreFlag, so it stays false and every send
        /// goes to the configured server.
        /// </summary>
        public NcMailSender()
        {
            // Runs on the first construction, or after a read that produced null. It reads the
            // settings, builds the proxy and returns early so that the reload below is skipped.
            if (configData == null)
            {
                // load config
                // savn.config読込みが未処理の場合
                configData = ReadCofig();

                // smtpプロキシ作成
                // インターフェイスを取得
                _smtpClientProxy = GetSmtpClientProxy(configData);
                return;
            }

            if (configData != null)
            {
                // When settings already exist, the constructor locks on the current settings
                // object and reads them again. Each later instance therefore replaces the shared
                // settings with a fresh read. If that read yields null, the next construction
                // takes the first branch.
                lock (configData)
                {
                    // load config
                    if (configData != null)
                    {
                        configData = ReadCofig();
                    }

                    // smtpプロキシ作成
                    // インターフェイスを取得
                    _smtpClientProxy = GetSmtpClientProxy(configData);
                }
            }
        }

        /// <summary>
        ///  メール送信プロキシのディフォルトコンストラクタ
        /// </summary>
        public NcMailSender(bool smtpDefaultIgnoreFlag)
        {
            // Uses the same loading rule as the parameterless constructor. Here both branches fall
            // through, so the ignore flag is stored after the settings are loaded.
            if (configData == null)
            {
                // load config
                // savn.config読込みが未処理の場合
                configData = ReadCofig();

                // smtpプロキシ作成
                // インターフェイスを取得
                _smtpClientProxy = GetSmtpClientProxy(configData);
            }
            else if (configData != null)
            {
                lock (configData)
                {
                    // load config
                    if (configData != null)
                    {
                        configData = ReadCofig();
                    }

                    // smtpプロキシ作成
                    // インターフェイスを取得
                    _smtpClientProxy = GetSmtpClientProxy(configData);
                }
            }

            // メール
            _smtpDefaultIgnoreFlag = smtpDefaultIgnoreFlag;
        }

        /// <summary>
        /// SMTPプロキシの作成メント
        /// </summary>
        /// <param name="configData">SMTP設定データ</param>
        /// <returns>プロキシ</returns>
        protected virtual ISmtpClientProxy GetSmtpClientProxy(SmtpConfigData configData)
        {
            // Virtual factory. The proxy keeps a reference to the settings object it is given
            // rather than a copy. Overriding this method replaces the proxy for both the stored
            // settings and any per-call settings.
            return new SmtpClientProxy()
            {
                SmtpConfigData = configData
            };
        }

        #region INcMailSenderメンバ

        /// <summary>
        /// 指定されたテンプレートのメールを送信します。
        /// 送信は非同期に行われるのでエラーがあってもSMTPサーバに接続できない場合等を除いて送信するようです。
        /// </summary>
        /// <param name="templateKey">テンプレートキー</param>
        /// <returns>送信成功の場合はtry、それ以外はfalseを返します。</returns>
        public bool AsyncSend(String templateKey, out int errorNo)
        {
            IList<string> list = new List<string>();
            // These dictionaries use a current-culture, case-insensitive comparer, the same one
            // every overload uses for the dictionaries it creates itself.
            Dictionary<string, string> bodyValueDic = new Dictionary<string, string>(StringComparer.CurrentCultureIgnoreCase);
            Dictionary<string, string> subjectValueDic = new Dictionary<string, string>(StringComparer.CurrentCultureIgnoreCase);

            // Passes logFlag false, so the throwaway list never gets entries. Passes asyncFlag
            // true and no per-call settings. Recipients come from the template.
            return this.Send(templateKey, bodyValueDic, subjectValueDic, out errorNo, false, ref list, true, null);
        }

        /// <summary>
        /// 入力されたアドレスに対し、指定されたテンプレートのメールを送信します。
        /// 送信は非同期に行われます。
        /// 送信はasyncによって切替します
        /// なおこの機構ではrecipients（バッチ処理等で指定する送信するメールアドレスリスト）を優先し、無視された場合のみ、予め指定された送信先メールアドレスを採用します
        /// </summary>
        /// <param name="templateKey">テンプレートキー</param>
        /// <param name="toMailAddressList">送信先メールアドレスリスト</param>
        /// <returns>送信成功の場合はtry、それ以外はfalseを返します。</returns>
        public bool AsyncSend(String templateKey, List<string> toMailAddressList, out int errorNo)
        {
            IList<string> list = new List<string>();
            Dictionary<string, string> bodyValueDic = new Dictionary<string, string>(StringComparer.CurrentCultureIgnoreCase);
            Dictionary<string, string> subjectValueDic = new Dictionary<string, string>(StringComparer.CurrentCultureIgnoreCase);

            // The caller's list is used as the recipients, so the template's own address list is
            // not read.
            return this.Send(templateKey, toMailAddressList, bodyValueDic, subjectValueDic, out errorNo, false, ref list, true, null);
        }

        /// <summary>
        /// 入力されたアドレスに対し、指定されたテンプレートのメールを送信します。
        /// 入力された本文に対してテンプレートの置換文字列に値設定して、メールを送信します。
        /// 送信は非同期に行われます。
        /// 送信はasyncによって切替します
        /// なおこの機構ではrecipients（バッチ処理等で指定する送信するメールアドレスリスト）を優先し、無視された場合のみ、予め指定された送信先メールアドレスを採用します
        /// </summary>
        /// <param name="templateKey">テンプレートキー</param>
        /// <param name="toMailAddressList">送信先メールアドレスリスト</param>
        /// <param name="bodyValueDic">本文置換対象文字列と値のDictionary</param>
        /// <returns>送信成功の場合はtry、それ以外はfalseを返します。</returns>
        public bool AsyncSend(String templateKey, List<string> toMailAddressList, Dictionary<string, string> bodyValueDic, out int errorNo)
        {
            Dictionary<string, string> subjectValueDic = new Dictionary<string, string>(StringComparer.CurrentCultureIgnoreCase);
            IList<string> list = new List<string>();

            // The caller's body dictionary is passed as it is, so whether its keys match
            // case-insensitively depends on the comparer the caller created. Only the subject
            // dictionary built here is case-insensitive.
            return this.Send(templateKey, toMailAddressList, bodyValueDic, subjectValueDic, out errorNo, false, ref list, true, null);
        }

        /// <summary>
        /// 入力されたアドレスに対し、指定されたテンプレートのメールを送信します。
        /// 入力された本文に対してテンプレートの置換文字列に値設定して、メールを送信します。
        /// 送信は非同期に行われます。
        /// 送信はasyncによって切替します
        /// なおこの機構ではrecipients（バッチ処理等で指定する送信するメールアドレスリスト）を優先し、無視された場合のみ、予め指定された送信先メールアドレスを採用します
        /// 結果のリスト化は実装なし
        /// </summary>
        /// <param name="templateKey">テンプレートキー</param>
        /// <param name="toMailAddressList">送信先メールアドレスリスト</param>
        /// <param name="bodyValueDic">本文置換対象文字列と値のDictionary</param>
        /// <param name="subjectValueDic">件名置換対象文字列と値のDictionary</param>
        /// <returns>送信成功の場合はtry、それ以外はfalseを返します。</returns>
        public bool AsyncSend(String templateKey, List<string> toMailAddressList, Dictionary<string, string> bodyValueDic, Dictionary<string, string> subjectValueDic, out int errorNo)
        {
            IList<string> list = new List<string>();

            // Both dictionaries and the recipients come from the caller. The result list is
            // discarded because logFlag is false.
            return this.Send(templateKey, toMailAddressList, bodyValueDic, subjectValueDic, out errorNo, false, ref list, true, null);
        }

        /// <summary>
        /// 入力されたアドレスに対し、指定されたテンプレートのメールを送信します。
        /// 入力された件名、本文に対してテンプレートの置換文字列に値設定して、メールを送信します。
        /// 送信は非同期に行われます。
        /// 送信はasyncによって切替します
        /// なおこの機構ではrecipients（バッチ処理等で指定する送信するメールアドレスリスト）を優先し、無視された場合のみ、予め指定された送信先メールアドレスを採用します
        /// 結果のリスト化は実装なし
        /// </summary>
        /// <param name="templateKey">テンプレートキー</param>
        /// <param name="bodyValueDic">本文置換対象文字列と値のDictionary</param>
        /// <param name="subjectValueDic">件名置換対象文字列と値のDictionary</param>
        /// <returns>送信成功の場合はtry、それ以外はfalseを返します。</returns>
        public bool AsyncSend(String templateKey, Dictionary<string, string> bodyValueDic, Dictionary<string, string> subjectValueDic, out int errorNo)
        {
            IList<string> list = new List<string>();

            // Recipients come from the template and substitution values from the caller, and the
            // send is asynchronous.
            return this.Send(templateKey, bodyValueDic, subjectValueDic, out errorNo, false, ref list, true, null);
        }

        /// <summary>
        /// 指定されたテンプレートのメールを送信します。
        /// メールが全送信終了するのを待ってから処理を返します
        /// </summary>
        /// <param name="templateKey">テンプレートキー</param>
        /// <returns>送信成功の場合はtry、それ以外はfalseを返します。</returns>
        public bool Send(String templateKey, out int errorNo)
        {
            IList<string> list = new List<string>();
            Dictionary<string, string> bodyValueDic = new Dictionary<string, string>(StringComparer.CurrentCultureIgnoreCase);
            Dictionary<string, string> subjectValueDic = new Dictionary<string, string>(StringComparer.CurrentCultureIgnoreCase);

            // asyncFlag false makes the call block until the SMTP client finishes. The messages
            // are disposed before this method returns.
            return this.Send(templateKey, bodyValueDic, subjectValueDic, out errorNo, false, ref list, false, null);
        }

        /// <summary>
        /// 入力されたアドレスに対し、指定されたテンプレートのメールを送信します。
        /// メールが全送信終了するのを待ってから処理を返します
        /// </summary>
        /// <param name="templateKey">テンプレートキー</param>
        /// <param name="toMailAddressList">送信先メールアドレスリスト</param>
        /// <returns>送信成功の場合はtry、それ以外はfalseを返します。</returns>
        public bool Send(String templateKey, List<string> toMailAddressList, out int errorNo)
        {
            IList<string> list = new List<string>();
            Dictionary<string, string> bodyValueDic = new Dictionary<string, string>(StringComparer.CurrentCultureIgnoreCase);
            Dictionary<string, string> subjectValueDic = new Dictionary<string, string>(StringComparer.CurrentCultureIgnoreCase);

            // Blocking send to the caller's addresses with no substitution values.
            return this.Send(templateKey, toMailAddressList, bodyValueDic, subjectValueDic, out errorNo, false, ref list, false, null);
        }

        /// <summary>
        /// メールサーバーが正しく設定されて送信できるかを確認するためのテストメール送信で使用します。
        /// </summary>
        /// <param name="toMailAddressList">送信先メールアドレスリスト</param>
        /// <param name="errorNo">送信エラー番号</param>
        /// <param name="configData">SMTP設定データ</param>
        /// <returns>送信成功の場合はtry、それ以外はfalseを返します。</returns>
        public bool TestSend(List<string> toMailAddressList, out int errorNo, SmtpConfigData configData)
        {
            IList<string> list = new List<string>();
            Dictionary<string, string> bodyValueDic = new Dictionary<string, string>(StringComparer.CurrentCultureIgnoreCase);
            Dictionary<string, string> subjectValueDic = new Dictionary<string, string>(StringComparer.CurrentCultureIgnoreCase);

            // Uses the fixed "Test" template. Passing configData makes the private Send use these
            // settings and a newly built proxy instead of the stored ones, so settings not yet in
            // ConfigData can be exercised.
            return this.Send(TEST_TEMPLATE_KEY, toMailAddressList, bodyValueDic, subjectValueDic, out errorNo, false, ref list, false, configData);
        }

        /// <summary>
        /// メールサーバーが正しく設定されて送信できるかを確認するためのテストメール送信で使用します。
        /// </summary>
        /// <param name="toMailAddressList">送信先メールアドレスリスト</param>
        /// <param name="errorNo">送信エラー番号</param>
        /// <returns>送信成功の場合はtry、それ以外はfalseを返します。</returns>
        public bool TestSend(List<string> toMailAddressList, out int errorNo)
        {
            IList<string> list = new List<string>();
            Dictionary<string, string> bodyValueDic = new Dictionary<string, string>(StringComparer.CurrentCultureIgnoreCase);
            Dictionary<string, string> subjectValueDic = new Dictionary<string, string>(StringComparer.CurrentCultureIgnoreCase);

            // With null per-call settings, the stored settings and the instance's default proxy
            // are used.
            return this.Send(TEST_TEMPLATE_KEY, toMailAddressList, bodyValueDic, subjectValueDic, out errorNo, false, ref list, false, null);
        }

        /// <summary>
        /// 入力されたアドレスに対し、指定されたテンプレートのメールを送信します。
        /// </summary>
        /// <param name="templateKey">テンプレートキー</param>
        /// <param name="toMailAddressList">送信先メールアドレスリスト</param>
        /// <param name="bodyValueDic">本文置換対象文字列と値のDictionary</param>
        /// <returns>送信成功の場合はtry、それ以外はfalseを返します。</returns>
        public bool Send(String templateKey, List<string> toMailAddressList, Dictionary<string, string> bodyValueDic, out int errorNo)
        {
            Dictionary<string, string> subjectValueDic = new Dictionary<string, string>(StringComparer.CurrentCultureIgnoreCase);
            IList<string> list = new List<string>();

            // Blocking send. The subject dictionary is empty, so only body values are substituted.
            return this.Send(templateKey, toMailAddressList, bodyValueDic, subjectValueDic, out errorNo, false, ref list, false, null);
        }

        /// <summary>
        /// 入力されたアドレスに対し、指定されたテンプレートのメールを送信します。
        /// </summary>
        /// <param name="templateKey">テンプレートキー</param>
        /// <param name="toMailAddressList">送信先メールアドレスリスト</param>
        /// <param name="bodyValueDic">本文置換対象文字列と値のDictionary</param>
        /// <param name="subjectValueDic">件名置換対象文字列と値のDictionary</param>
        /// <returns>送信成功の場合はtry、それ以外はfalseを返します。</returns>
        public bool Send(String templateKey, List<string> toMailAddressList, Dictionary<string, string> bodyValueDic, Dictionary<string, string> subjectValueDic, out int errorNo)
        {
            IList<string> list = new List<string>();

            // Blocking send with caller-supplied recipients and both substitution dictionaries.
            return this.Send(templateKey, toMailAddressList, bodyValueDic, subjectValueDic, out errorNo, false, ref list, false, null);
        }

        /// <summary>
        /// 入力されたアドレスに対し、指定されたテンプレートのメールを送信します。
        /// recipientsキーワードを指定できるようにしました
        /// 当機能を使用する場合はrecipientに値が設定されていることが前提となります
        /// 値が設定されていない場合は通常通りテンプレートファイルに設定済みの送信先メールアドレス宛に送信されます。
        /// </summary>
        /// <param name="templateKey">テンプレートキー(暫定的にsuccessful_batch_finish、failed_batch_finish、operator_notice、connected_pc_stopの通知先のみ対応）</param>
        /// <param name="toMailAddressList">送信先メールアドレスリスト</param>
        /// <param name="bodyValueDic">本文置換対象文字列と値のDictionary</param>
        /// <param name="subjectValueDic">件名置換対象文字列と値のDictionary</param>
        /// <param name="errorNo">送信エラー番号</param>
        /// <param name="sendResultList">送信結果リスト　実態は整形文字列「HEADER=hoge,BODY=hoge,TO=fuga,FROM=fuga,SUBJECT=巣至fdsafdsa」</param>
        /// <returns>送信成功の場合はtry、それ以外はfalseを返します。</returns>
        public bool AsyncSend(String templateKey, List<string> toMailAddressList, Dictionary<string, string> bodyValueDic, Dictionary<string, string> subjectValueDic, out int errorNo, ref IList<string> sendResultList)
        {
            // One of the two overloads that can fill sendResultList. Here logFlag is always true,
            // so the list gets one formatted string per message. Entries are added to the caller's
            // list, not to a new one.
            return this.Send(templateKey, toMailAddressList, bodyValueDic, subjectValueDic, out errorNo, true, ref sendResultList, true, null);
        }

        /// <summary>
        /// 入力されたアドレスに対し、指定されたテンプレートのメールを送信します。
        /// recipientsキーワードを指定できるようにしました
        /// 当機能を使用する場合はrecipientに値が設定されていることが前提となります
        /// 値が設定されていない場合は通常通りテンプレートファイルに設定済みの送信先メールアドレス宛に送信されます。
        /// </summary>
        /// <param name="templateKey">テンプレートキー(暫定的にsuccessful_batch_finish、failed_batch_finish、operator_notice、connected_pc_stopの通知先のみ対応）</param>
        /// <param name="toMailAddressList">送信先メールアドレスリスト</param>
        /// <param name="bodyValueDic">本文置換対象文字列と値のDictionary</param>
        /// <param name="subjectValueDic">件名置換対象文字列と値のDictionary</param>
        /// <param name="errorNo">送信エラー番号</param>
        /// <param name="logFlag">メール送信ログ記述フラグ（ログ出力引数も無くなったことで、最終的にファイルに記述があるかはこのフラグで判断ができるようになります</param>
        /// <param name="sendResultList">送信結果リスト　実態は整形文字列「HEADER=hoge,BODY=hoge,TO=fuga,FROM=fuga,SUBJECT=巣至fdsafdsa」</param>
        /// <param name="asyncFlag">非同期フラグ</param>
        /// <returns>送信成功の場合はtry、それ以外はfalseを返します。</returns>
        public bool Send(String templateKey, List<string> toMailAddressList, out int errorNo, ref IList<string> sendResultList, bool logFlag, Dictionary<string, string> bodyValueDic, Dictionary<string, string> subjectValueDic, bool asyncFlag)
        {
            // Passes the static settings as per-call settings. Whenever they are non-null, a new
            // proxy is built from them for this call instead of using the instance's default
            // proxy. The caller chooses both logFlag and asyncFlag.
            return this.Send(templateKey, toMailAddressList, bodyValueDic, subjectValueDic, out errorNo, logFlag, ref sendResultList, asyncFlag, configData);
        }

        #endregion INcMailSenderメンバ

        #region メソッド(private)

        /// <summary>
        /// templateに設定されているとおりにメールを送信する。本文は空
        /// </summary>
        /// <param name="templateKey">テンプレートキー</param>
        /// <param name="bodyValueDic">本文の値</param>
        /// <param name="subjectValueDic">件名の値</param>
        /// <param name="errorNo">送信結果</param>
        /// <param name="logFlag">送信ログを記述するか否か</param>
        /// <param name="sendResultList">送信ログ</param>
        /// <param name="tempConfigData">コンフィグデータ</param>
        /// <returns>送信結果 送信成功の場合はtrue、それ以外はfalseを返します。</returns>
        private bool Send(String templateKey, Dictionary<string, string> bodyValueDic, Dictionary<string, string> subjectValueDic, out int errorNo, bool logFlag, ref IList<string> sendResultList, bool asyncFlag, SmtpConfigData tempConfigData)
        {
            //メールテンプレートの存在チェック
            if (MailTemplateUtil.ExistTemplate(templateKey))
            {
                // The template itself supplies the recipient list. The next Send checks again that
                // the template exists.
                List<string> toMailAddressList = MailTemplateUtil.CreateToAddressList(templateKey);

                // Forwards every flag and the per-call settings unchanged, so template-addressed
                // sends behave like caller-addressed ones after this point.
                return this.Send(templateKey, toMailAddressList, bodyValueDic, subjectValueDic, out errorNo, logFlag, ref sendResultList, asyncFlag, tempConfigData);
            }
            else
            {
                // A missing template is logged and reported as ERROR_TEMPLATE_NOT_FOUND without
                // contacting any server.
                NcLogger.Error(MethodBase.GetCurrentMethod(), "templateKey={0}に該当するるテンプレートが存在しません", templateKey);
                errorNo = ERROR_TEMPLATE_NOT_FOUND;

                return false;
            }
        }

        /// <summary>
        /// templateに設定されている件名に送信処理を行う、その際本文件名は置き換え後とする
        /// </summary>
        /// <param name="templateKey">テンプレートキー</param>
        /// <param name="toMailAddressList">送信先メールアドレスリスト</param>
        /// <param name="bodyValueDic">本文の値</param>
        /// <param name="subjectValueDic">件名の値</param>
        /// <param name="errorNo">送信結果</param>
        /// <param name="logFlag">送信ログを記述するか否か</param>
        /// <param name="sendResultList">送信ログ</param>
        /// <param name="tempConfigData">コンフィグデータ</param>
        /// <returns>送信結果 送信成功の場合はtrue、それ以外はfalseを返します。</returns>
        private bool Send(String templateKey, List<string> toMailAddressList, Dictionary<string, string> bodyValueDic, Dictionary<string, string> subjectValueDic, out int errorNo, bool logFlag, ref IList<string> sendResultList, bool asyncFlag, SmtpConfigData tempConfigData)
        {
            // savn.configが設定できてしないため終了
            SmtpConfigData smtpConfigData = configData;
            // A send needs either stored or per-call settings. With neither, the call stops with
            // ERROR before any template work.
            if (smtpConfigData == null && tempConfigData == null)
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(), "設定ファイルが正しくないので送信処理を中止します。");
                errorNo = NcMailSender.ERROR;
                return false;
            }

            // smtpプロキシ取得
            ISmtpClientProxy currentSmtpClientProxy = this._smtpClientProxy;
            // Per-call settings take precedence over the stored ones, both for the ignore check
            // below and for the proxy that does the sending.
            if (tempConfigData != null)
            {
                smtpConfigData = tempConfigData;
                currentSmtpClientProxy = this.GetSmtpClientProxy(tempConfigData);
            }

            // 戻り値初期化
            bool returnValue = false;
            // Starting from ERROR means every path that leaves before a send completes reports
            // ERROR. This includes a template that fails the existence check just below, which
            // does not report ERROR_TEMPLATE_NOT_FOUND here.
            errorNo = NcMailSender.ERROR;
            // Only FileNotFoundException is caught at this level, and it maps to
            // ERROR_TEMPLATE_NOT_FOUND. Other exceptions reach the caller, such as the
            // FormatException that MailAddress throws for a malformed address inside the proxy.
            try
            {
                // メールテンプレートの存在チェック
                if (MailTemplateUtil.ExistTemplate(templateKey))
                {
                    // bodyValueDic fills the body and subjectValueDic fills the subject. Each
                    // dictionary affects only its own part.
                    String mailBody = MailTemplateUtil.CreateBody(templateKey, bodyValueDic);
                    String mailSubject = MailTemplateUtil.CreateHeader(templateKey, subjectValueDic);
                    // Stays null until the proxy returns. The finally block relies on this, so
                    // nothing is disposed when sending threw or was skipped.
                    IList<MailMessage> sendResult = null;

                    try
                    {
                        // メール送信
                        //例外が発生してもメールサーバーの応答待ちで別スレッドのExceptionなので捕まりもしない。
                        // 接続に失敗しているかどうかはsendResultList.CompletedにFalseで返却されてくるか接続に失敗した旨をevent IDに記述するくらいだが
                        // 前者の場合Logに記述できない
                        if (_smtpDefaultIgnoreFlag && NcMailSender.DEFAULT_SMTP_SEVERNAME.Equals(smtpConfigData.SmtpServer))
                        {
                            // Reached only when the instance was built with the ignore flag and
                            // the host equals DEFAULT_SMTP_SEVERNAME exactly, with case compared.
                            // The call returns true without contacting any server, and the finally
                            // block runs with nothing to dispose.
                            NcLogger.Debug(null, "smtpサーバがデフォルトの場合、かつ_smtpDefaultIgnoreFlagがtrueの場合は送信処理をスル—して成功を返却");
                            returnValue = true;
                            return returnValue;
                        }

                        // 非同期の場合包括句で開放されると送信処理が実施されないのでここでは明示的に開放しない
                        if (asyncFlag)
                        {
                            // Returns once the send has been handed to the client. True here means
                            // the send was started, not delivered. Delivery failures are only
                            // logged later by the proxy's completion callback.
                            sendResult = currentSmtpClientProxy.AsyncSend(mailBody, mailSubject, toMailAddressList);
                            errorNo = NcMailSender.SUCCESS;
                            returnValue = true;
                        }
                        else
                        {
                            // Blocks until the server accepts the message or fails. An
                            // SmtpException from this call is caught below and reported as ERROR.
                            sendResult = currentSmtpClientProxy.Send(mailBody, mailSubject, toMailAddressList);
                            errorNo = NcMailSender.SUCCESS;
                            returnValue = true;
                        }

                        errorNo = NcMailSender.SUCCESS;
                        // Messages are formatted only when the caller asked for logging and the
                        // proxy returned a list.
                        if (logFlag && sendResult != null)
                        {
                            // ログ前処理
                            foreach (MailMessage recievedMail in sendResult)
                            {
                                // Adds one entry per message in the format built by
                                // GetMeesageContent.
                                sendResultList.Add(GetMeesageContent(recievedMail));
                            }
                        }
                    }
                    catch (SmtpException ex)
                    {
                        // SMTP failures on the blocking path are logged and turned into false with
                        // ERROR instead of being thrown to the caller.
                        NcLogger.WriteException(ex);
                        NcLogger.Error(MethodBase.GetCurrentMethod(), "Send error");
                        errorNo = NcMailSender.ERROR;
                        returnValue = false;
                    }
                    finally
                    {
                        // @security ASYNC Disposeに修正
                        // 非同期の場合、プロキシ内でイベントにより開放が行われる。
                        if (sendResult != null && !asyncFlag)
                        {
                            // Blocking-path messages are released here, whether the send succeeded
                            // or failed. Asynchronous messages must stay alive until the proxy's
                            // completion callback disposes them, which is why asyncFlag excludes
                            // them.
                            foreach (MailMessage message in sendResult)
                            {
                                message.Dispose();
                            }
                        }
                    }
                }
            }
            catch (FileNotFoundException ex)
            {
                // A template file missing during rendering is reported the same way as a missing
                // template key.
                NcLogger.WriteException(ex);
                NcLogger.Error(MethodBase.GetCurrentMethod(), "Send error FileNotFoundException");
                errorNo = NcMailSender.ERROR_TEMPLATE_NOT_FOUND;
                returnValue = false;
            }

            return returnValue;
        }

        /// <summary>
        /// メール送信結果を文字列化
        /// </summary>
        /// <param name="message">送信したメールメッセージ</param>
        /// <returns>メール送信結果</returns>
        private string GetMeesageContent(MailMessage message)
        {
            // Builds one line of the form "HEADER=...,BODY=...,TO=...,FROM=...,SUBJECT=...".
            StringBuilder result = new StringBuilder();
            NameValueCollection headerCollection = message.Headers;
            String[] headerKeys = headerCollection.AllKeys;

            result.Append("HEADER=");
            // Header pairs are joined with no separator. If X-Mailer is the only header, the
            // segment reads "HEADER=X-Mailer=Notification Service Mailer", and a second header
            // would run straight on after it.
            foreach (string key in headerKeys)
            {
                result.Append(key + "=" + headerCollection.Get(key));
            }

            result.Append(",BODY=");
            result.Append(message.Body);
            result.Append(",TO=");
            // To is a collection, and its string form supplies every recipient in one segment.
            result.Append(message.To);
            result.Append(",FROM=");
            result.Append(message.From);
            result.Append(",SUBJECT=");
            result.Append(message.Subject);

            return result.ToString();
        }

        /// <summary>
        /// saturn.configからスマポート設定を読込む
        /// </summary>
        /// <returns>スマポート設定(読込できなかった場合はnull）</returns>
        protected virtual SmtpConfigData ReadCofig()
        {
            // Virtual, so a subclass can supply settings. The base version delegates to
            // SmtpConfigReader, which returns null when no host is set and rethrows other read
            // failures, so a constructor can throw.
            return SmtpConfigReader.ReadCofig();
        }

        #endregion メソッド(private)
    }
}
