/*
 * Reads a Thunderbird profile's preference values and its session file to answer mail security
 * checks: the preview pane, HTML sending and reading, the mail server list and saved passwords.
 * ThunderbirdInit must run first. It loads the profile through the base accessor and opens the
 * session file, and leaves sessionAccessor null if that file is missing. GetAccountSetting then
 * fills the shared idList from each account's identities entry. GetSendHtmlSetting and
 * GetServerSetting build per-identity keys from that list, so if they are called before it they
 * see no identities. Several checks catch and log exceptions and return whatever result they held
 * at that point.
 */
using Melvato.BzProduct.Functional.SecurityCheck.Mozilla;
using Melvato.BzProduct.Functional.SecurityCheck.Xml.Inventry;
using Melvato.Common;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace Melvato.BzProduct.Functional.SecurityCheck.MailSetting
{
    /// <summary>
    /// Thunderbirdプロファイル参照クラス
    /// </summary>
    class ThunderbirdProfileAccessor : MozillaProfileAccessor
    {
        #region 参照キー定数
        /// <summary>
        /// Thunderbirdプロファイルkey
        /// メールアカウントマネージャアカウント
        /// </summary>
        private const string KEY_MAIL_ACCOUNTMANAGER_ACCOUNTS = "mail.accountmanager.accounts";
        /// <summary>
        /// Thunderbirdプロファイルkey
        /// メールアカウントアイデンティティ
        /// </summary>
        private const string KEY_MAIL_ACCOUNT_IDENTITIES = "mail.account.{0}.identities";
        /// <summary>
        /// Thunderbirdプロファイルkey
        /// プレビューウインドウの表示
        /// </summary>
        private const string KEY_MAIL_MESSAGE_PANE_VISIBLE = "messagePaneVisible";
        /// <summary>
        /// Thunderbirdプロファイルkey
        /// 送信形式 
        /// </summary>
        private const string KEY_MAIL_DEFAULT_HTML_ACTION = "mail.default_html_action";
        /// <summary>
        /// Thunderbirdプロファイルkey
        /// ドメイン単位の送信形式
        /// </summary>
        private const string KEY_MAILNEWS_HTML_DOMAINS = "mailnews.html_domains";
        /// <summary>
        /// Thunderbirdプロファイルkey
        /// html編集形式
        /// </summary>
        private const string KEY_MAIL_IDENTITY_COMPOSE_HTML = "mail.identity.{0}.compose_html";
        /// <summary>
        /// Thunderbirdプロファイルkey
        /// プレーンテキストを優先して受信する
        /// </summary>
        private const string KEY_MAILNEWS_DISPLAY_PREFER_PLAINTEXT = "mailnews.display.prefer_plaintext";
        /// <summary>
        /// Thunderbirdプロファイルkey
        /// html読取形式
        /// </summary>
        private const string KEY_MAILNEWS_DISPLAY_HTML_AS = "mailnews.display.html_as";
        /// <summary>
        /// Thunderbirdプロファイルkey
        /// サーバ関連 
        /// アカウント別
        /// </summary>
        private const string KEY_MAIL_ACCOUNT_SERVER = "mail.account.{0}.server";
        /// <summary>
        /// Thunderbirdプロファイルkey
        /// サーバ関連
        /// アイデンティティ別
        /// </summary>
        private const string KEY_MAIL_IDENTITY_SMTPSERVER = "mail.identity.{0}.smtpServer";
        /// <summary>
        /// Thunderbirdプロファイルkey
        /// サーバホスト名
        /// </summary>
        private const string KEY_MAIL_SERVER_REAL_HOSTNAME = "mail.server.{0}.realhostname";
        /// <summary>
        /// Thunderbirdプロファイルkey
        /// サーバホスト名
        /// </summary>
        private const string KEY_MAIL_SERVER_HOSTNAME = "mail.server.{0}.hostname";
        /// <summary>
        /// Thunderbirdプロファイルkey
        /// サーバポート
        /// </summary>
        private const string KEY_MAIL_SERVER_PORT = "mail.server.{0}.port";
        /// <summary>
        /// Thunderbirdプロファイルkey
        /// サーバタイプ
        /// </summary>
        private const string KEY_MAIL_SERVER_TYPE = "mail.server.{0}.type";
        /// <summary>
        /// Thunderbirdプロファイルkey
        /// SMTPサーバホスト名
        /// </summary>
        private const string KEY_MAIL_SMTPSERVER_HOSTNAME = "mail.smtpserver.{0}.hostname";
        /// <summary>
        /// Thunderbirdプロファイルkey
        /// SMTPサーバポート
        /// </summary>
        private const string KEY_MAIL_SMTPSERVER_PORT = "mail.smtpserver.{0}.port";
        #endregion

        #region 定数
        /// <summary>
        /// Thunderbirdのプロファイルフォルダ
        /// </summary>
        private const string PROFILE_ROOT_DIR_NAME = "Thunderbird";
        /// <summary>
        /// 送信形式
        /// </summary>
        private enum SendForm
        {
            /// <summary>
            /// 未選択
            /// </summary>
            SelectForm = 0,
            /// <summary>
            /// プレーンテキスト
            /// </summary>
            PlainText = 1,
            /// <summary>
            /// HTML
            /// </summary>
            HTML = 2
        };
        /// <summary>
        /// 受信サーバがnoneの場合の文字列
        /// </summary>
        private const string RECEIVE_SERVER_NONE = "none";
        /// <summary>
        /// 受信サーバタイプ（pop3）
        /// </summary>
        private const string RECEIVE_SERVER_POP3 = "POP3";
        /// <summary>
        /// 受信サーバタイプ（IMAP）
        /// </summary>
        private const string RECEIVE_SERVER_IMAP = "IMAP";
        /// <summary>
        /// Thunderbirdセッションファイル
        /// </summary>
        private const string SESSION_FILE_NAME = "session.json";

        #endregion

        /// <summary>
        /// インスタンス変数（idリスト）
        /// </summary>
        private List<string> idList = new List<string>();

        /// <summary>
        /// インスタンス変数（Sessionアクセサ）
        /// </summary>
        public MozillaSessionAccessor sessionAccessor = null;

        #region 初期化処理

        /// <summary>
        /// Loads the profile from the directory that getProfileIniDirPath returns for the
        /// Thunderbird folder name, then opens session.json in the profile root; call it once
        /// before any getter.
        /// </summary>
        public void ThunderbirdInit()
        {
            // Computed outside the try so the FileNotFoundException handler can log it.
            string root = this.getProfileIniDirPath(PROFILE_ROOT_DIR_NAME);
            try
            {
                // Init must succeed first, because the next line builds the session path from
                // profileRootDirPath.
                this.Init(root);
                // For example, a profile root of C:\p gives C:\p\session.json on Windows. A
                // FileNotFoundException from here or from Init lands in the handler below.
                sessionAccessor = new MozillaSessionAccessor(this.profileRootDirPath + System.IO.Path.DirectorySeparatorChar + SESSION_FILE_NAME);

            }
            catch (FileNotFoundException)
            {
                NcLogger.Trace(MethodBase.GetCurrentMethod(), "Thunderbirdのセッションファイルなし={0}", root);
                // A missing file is not fatal: with sessionAccessor null, GetPreviewSetting
                // returns false without reading anything.
                sessionAccessor = null;
            }
            catch (DirectoryNotFoundException ex)
            {
                // Unlike the missing-file case, directory errors and every other exception
                // propagate to the caller.
                throw ex;
            }
            catch (Exception ex)
            {
                throw ex;
            }


        }
        #endregion


        /// <summary>
        /// アカウント設定取得
        /// </summary>
        /// <returns>取得結果(true:取得成功 false:取得失敗)</returns>
        public bool GetAccountSetting()
        {
            MethodBase method = MethodBase.GetCurrentMethod();

            NcLogger.Trace(method, "GetAccountSetting start");

            bool ret = false;
            // Appends to the shared idList without clearing it, so a second call adds every
            // identity value again.
            this.GetAllAccountId(ref idList);

            // True only when at least one account had a non-empty identities entry; an absent or
            // empty account list gives false.
            if (idList.Count > 0)
            {
                ret = true;
            }

            NcLogger.Trace(method, "GetAccountSetting end");

            return ret;
        }

        /// <summary>
        /// すべてのアカウント情報を取得 
        /// </summary>
        /// <param name="accountIdList">参照リストのアドレス （アカウント情報格納先）</param>
        private void GetAllAccountId(ref List<string> accountIdList)
        {
            MethodBase method = MethodBase.GetCurrentMethod();

            NcLogger.Trace(method, "GetAllAccountId start");

            try
            {
                string getAccountIdentitiesKey = String.Empty;

                string accountId = String.Empty;

                // The value is split on commas below; an absent key yields the "" default, and the
                // method then ends with nothing added.
                string accountManager = base.GetProfileString(KEY_MAIL_ACCOUNTMANAGER_ACCOUNTS, "");

                if (accountManager == "")
                {
                    NcLogger.Trace(method, "アカウントが設定されていません");
                    return;
                }

                // Elements are used as they stand, spaces included, when formatted into the key.
                // For example, "account1,account2" leads to lookups of
                // mail.account.account1.identities and mail.account.account2.identities.
                string[] accountList = accountManager.Split(',');

                foreach(string account in accountList)
                {
                    getAccountIdentitiesKey = String.Format(KEY_MAIL_ACCOUNT_IDENTITIES, account);

                    // The default is null rather than "", so the IsNullOrEmpty check below skips
                    // both an absent key and an empty value.
                    accountId = this.GetProfileString(getAccountIdentitiesKey, null);

                    if (String.IsNullOrEmpty(accountId) == false)
                    {
                        NcLogger.Trace(method, "アカウントID={0}", account);
                        // Stores the identities value itself, not the account key logged above;
                        // the other methods format mail.identity.* keys from it.
                        accountIdList.Add(accountId);
                    }
                }

            }
            catch (Exception ex)
            {
                // Any failure is logged and swallowed; entries added before it stay in the list.
                NcLogger.TraceException(ex);
            }

            NcLogger.Trace(method, "GetAllAccountId end");
        }

        /// <summary>
        /// すべてのアドレス情報の取得
        /// </summary>
        /// <param name="accountServerList">参照リストのアドレス （サーバアカウント情報格納先）</param>
        private void GetAllAccountServer(ref List<string> accountServerList)
        {
            MethodBase method = MethodBase.GetCurrentMethod();

            NcLogger.Trace(method, "GetAllAccountServer start");

            try
            {
                string getAccountIdentitiesKey = "";

                string accountServer = "";

                // Walks the same account list as GetAllAccountId. An account contributes only if
                // its identities value is non-empty, and what is collected is its server value,
                // which GetServerSetting uses to build mail.server.* keys.
                string accountManager = this.GetProfileString(KEY_MAIL_ACCOUNTMANAGER_ACCOUNTS, "");

                if (accountManager == "")
                {
                    NcLogger.Information(method, "アカウントが設定されていません");
                    return;
                }

                string[] accountList = accountManager.Split(',');

                string identities = "";

                foreach (string account in accountList)
                {

                    getAccountIdentitiesKey = String.Format(KEY_MAIL_ACCOUNT_IDENTITIES, account);
                    identities = this.GetProfileString(getAccountIdentitiesKey, "");

                    if (identities.CompareTo("") != 0)
                    {
                        getAccountIdentitiesKey = String.Format(KEY_MAIL_ACCOUNT_SERVER, account);

                        // Accounts with an absent or empty server entry are skipped.
                        accountServer = this.GetProfileString(getAccountIdentitiesKey, null);

                        if (String.IsNullOrEmpty(accountServer) == false)
                        {
                            NcLogger.Trace(method, "アカウントサーバ名={0}", accountServer);
                            // Repeated servers are not filtered here; GetServerSetting filters
                            // repeats later by name, port and type.
                            accountServerList.Add(accountServer);
                        }

                    }

                }

            }
            catch (Exception ex)
            {
                NcLogger.TraceException(ex);
            }

            NcLogger.Trace(method, "GetAllAccountServer end");
        }


        #region セキュリティチェック設定取得
        /// <summary>
        /// プレビュー表示設定取得
        /// </summary>
        /// <returns>取得結果(true:有効 false:無効)</returns>
        public bool GetPreviewSetting()
        {
            MethodBase method = MethodBase.GetCurrentMethod();

            NcLogger.Trace(method, "GetPreviewSetting start");

            bool ret = false;

            // セッションファイル
            if (sessionAccessor != null)
            {
                // The session value defaults to true when the key is absent from the file; with no
                // session file at all the result stays false.
                ret = sessionAccessor.GetBool(KEY_MAIL_MESSAGE_PANE_VISIBLE, true);
            }

            NcLogger.Trace(method, "プレビュー表示取得結果={0}", ret);

            NcLogger.Trace(method, "GetPreviewSetting end");

            return ret;
        }

        /// <summary>
        /// HTML送信設定取得
        /// </summary>
        /// <returns>取得結果(true:無効 false:有効)</returns>
        public bool GetSendHtmlSetting()
        {
            MethodBase method = MethodBase.GetCurrentMethod();

            NcLogger.Trace(method, "GetSendHtmlSetting start");

            // Starts false, so an exception before the decision below makes the method return
            // false.
            bool ret = false; ;

            try
            {
                // 送信形式
                int sendForm = base.GetProfileInt(KEY_MAIL_DEFAULT_HTML_ACTION, -1);
                // -1 is the default for an absent key. It is only logged differently here; in the
                // decision below it counts like any value other than PlainText.
                if(-1 == sendForm)
                {
                    NcLogger.Trace(method, "送信形式=プレーンテキストと HTML の両方を送信する");
                }
                else
                {
                    NcLogger.Trace(method, "送信形式={0}", sendForm);
                }

                // ドメイン単位の送信形式
                string sendDomain = base.GetProfileString(KEY_MAILNEWS_HTML_DOMAINS, "");
                NcLogger.Trace(method, "ドメイン単位の送信形式={0}", sendDomain);


                string key = "";

                // HTML編集形式
                bool composeHtml = false;
                // Searches for any identity whose compose_html is true, with an absent key
                // counting as true, and stops at the first one found. With an empty idList,
                // composeHtml stays false.
                foreach (string id in idList)
                {
                    key = String.Format(KEY_MAIL_IDENTITY_COMPOSE_HTML, id);
                    if (base.GetProfileBool(key, true))
                    {
                        composeHtml = true;
                        break;
                    }
                    composeHtml = false;

                }

                NcLogger.Trace(method, "HTML編集形式={0}", composeHtml);

                // If no identity composes HTML, the result is true. Otherwise it is true only when
                // the default send action is PlainText (1) and no per-domain list is set. For
                // example, composeHtml true, sendForm 1 and domains "" give true; sendForm -1 or
                // 2, or any domain text, give false.
                if (composeHtml == true)
                {
                    if (sendForm == (int)SendForm.PlainText && sendDomain.CompareTo("") == 0)
                    {
                        ret = true;
                    }
                }
                else
                {
                    ret = true;
                }
            }
            catch (Exception ex)
            {
                NcLogger.TraceException(ex);
            }

            NcLogger.Trace(method, "送信形式取得結果={0}", ret);

            NcLogger.Trace(method, "GetSendHtmlSetting end");

            return ret;
        }

        /// <summary>
        /// HTML読取設定取得
        /// </summary>
        /// <returns>取得結果(true:有効 false:無効)</returns>
        public bool GetReadHtmlSetting()
        {
            MethodBase method = MethodBase.GetCurrentMethod();

            NcLogger.Trace(method, "GetReadHtmlSetting start");

            //プレーンテキストを優先して受信するの取得
            bool plainText = base.GetProfileBool(KEY_MAILNEWS_DISPLAY_PREFER_PLAINTEXT, false);

            NcLogger.Trace(method, "プレーンテキスト読取形式取得結果={0}", plainText);

            // html読取形式
            int readHtmlForm = base.GetProfileInt(KEY_MAILNEWS_DISPLAY_HTML_AS, -1);

            //有効（プレーンテキストがfalseの場合）
            if (plainText == false)
            {
                // html_as is only logged, and only when plain text is not preferred; it never
                // affects the result, which is the prefer_plaintext flag with false as its
                // default.
                if (-1 == readHtmlForm)
                {
                    NcLogger.Trace(method, "html読取形式取得結果=オリジナルHTML");
                }
                else
                {
                    NcLogger.Trace(method, "html読取形式取得結果={0}", readHtmlForm);
                }

            }

            NcLogger.Trace(method, "GetReadHtmlSetting end");

            return plainText;
        }
        #endregion




        /// <summary>
        /// サーバ設定取得
        /// </summary>
        /// <returns>取得結果(true:取得成功 false:取得失敗)</returns>
        public bool GetServerSetting(out List<ReceiveServerSettingResult> receiveServerList, out List<SendServerSettingResult> sendServerList)
        {
            MethodBase method = MethodBase.GetCurrentMethod();

            NcLogger.Trace(method, "GetServerSetting start");

            // Both lists are created before any work, so callers always receive non-null lists,
            // even when the method returns false.
            receiveServerList = new List<ReceiveServerSettingResult>();

            sendServerList = new List<SendServerSettingResult>();

            try
            {
                //アカウント情報取出しリスト作成
                List<string> accountServerList = new List<string>();

                this.GetAllAccountServer(ref accountServerList);

                // Without any account server the method returns false with both lists empty.
                if (accountServerList.Count <= 0)
                {
                    NcLogger.Information(method, "アカウント毎のserverが取得できませんでした");
                    return false;
                }

                // 受信サーバ設定作成
                ReceiveServerSettingResult receiveServer = new ReceiveServerSettingResult();

                string key = "";
                string val = "";
                int receivePort = 0;
                // One result instance is filled per account and replaced only after it has been
                // offered to the list, because the list keeps the reference that was added.
                foreach (string account in accountServerList)
                {
                    //サーバホスト名
                    key = String.Format(KEY_MAIL_SERVER_REAL_HOSTNAME, account);
                    val = this.GetProfileString(key, "");

                    // realhostname takes precedence; hostname is read only when realhostname is
                    // absent or empty.
                    if (val.CompareTo("") == 0)
                    {
                        key = String.Format(KEY_MAIL_SERVER_HOSTNAME, account);
                        val = this.GetProfileString(key, "");
                    }

                    receiveServer.ReceiveServerName = val;

                    NcLogger.Trace(method, "受信サーバホスト名={0}", receiveServer.ReceiveServerName);
                    //サーバポート
                    key = String.Format(KEY_MAIL_SERVER_PORT, account);
                    // An absent port defaults to 110, the standard POP3 port, whatever the server
                    // type.
                    receiveServer.ReceiveServerPort = this.GetProfileInt(key, 110);
                    NcLogger.Trace(method, "受信サーバポート番号={0}", receiveServer.ReceiveServerPort);

                    //受信サーバタイプ
                    key = String.Format(KEY_MAIL_SERVER_TYPE, account);
                    // receivePort holds the type code from CheckReceiveServerType, not a port: 0
                    // for POP3, 1 for IMAP, 99 for anything else and -1 for none.
                    receivePort = CheckReceiveServerType(this.GetProfileString(key, ""));

                    if (-1 == receivePort)
                    {
                        NcLogger.Trace(method, "受信サーバタイプがnoneです");
                        // Accounts of type none are dropped. Continue skips the reallocation
                        // below, so the same instance is reused and its fields are overwritten by
                        // the next account.
                        continue;
                    }

                    receiveServer.ReceiveServerType = receivePort;
                    NcLogger.Trace(method, "受信サーバタイプ={0}", receiveServer.ReceiveServerType);

                    //受信サーバ設定リストに追加（リピート確認後追加OK判定）
                    if (ReceiveServerCheckRepeat(receiveServerList, receiveServer))
                    {
                        receiveServerList.Add(receiveServer);
                    }

                    receiveServer = new ReceiveServerSettingResult();
                }

                // 送信サーバ設定作成
                SendServerSettingResult sendServer = new SendServerSettingResult();

                List<string> sendServerId = new List<string>();

                string identities = "";

                // Collects each identity's SMTP server key without duplicates. An identity with no
                // smtpServer contributes "" once, and "" is then looked up like any other key.
                foreach (string id in idList)
                {
                    key = String.Format(KEY_MAIL_IDENTITY_SMTPSERVER, id);
                    identities = this.GetProfileString(key, "");
                    if (!sendServerId.Contains(identities))
                    {
                        sendServerId.Add(identities);
                    }
                }

                // Reached only when idList is empty, because the first identity always adds an
                // entry, even if that entry is "".
                if (sendServerId.Count <= 0)
                {
                    NcLogger.Information(method, "アカウント毎のsmtp serverが取得できませんでした");
                    return false;
                }

                //アカウント数分送信サーバ名・ポート番号の取得
                foreach (string id in sendServerId)
                {
                    //SMTPサーバホスト名
                    key = String.Format(KEY_MAIL_SMTPSERVER_HOSTNAME, id);
                    sendServer.SendServerName = this.GetProfileString(key, "");
                    NcLogger.Trace(method, "送信サーバホスト名={0}", sendServer.SendServerName);

                    //SMTPサーバポート
                    key = String.Format(KEY_MAIL_SMTPSERVER_PORT, id);
                    // An absent SMTP port is recorded as -1, so two servers with the same name and
                    // no port count as repeats.
                    sendServer.SendServerPort = this.GetProfileInt(key, -1);
                    NcLogger.Trace(method, "送信サーバポート番号={0}", sendServer.SendServerPort);

                    if (SendServerCheckRepeat(sendServerList, sendServer))
                    {
                        sendServerList.Add(sendServer);
                    }

                    sendServer = new SendServerSettingResult();

                }

            }
            catch (Exception ex)
            {
                // Exceptions are logged, and the method still returns true with whatever entries
                // were added before the failure.
                NcLogger.TraceException(ex);
            }

            NcLogger.Trace(method, "GetServerSetting end");

            return true;
        }

        /// <summary>
        /// 受信サーバチェックリピート 重複チェック
        /// サーバ名 + ポート番号が重複している場合 false
        /// </summary>
        /// <param name="receiveServerList">既存受信サーバ設定リスト</param>
        /// <param name="receiveServer">追加チェック受信サーバ設定インスタンス</param>
        /// <returns>追加妥当性判定（OK:true NG:false）</returns>
        private bool ReceiveServerCheckRepeat(List<ReceiveServerSettingResult> receiveServerList, ReceiveServerSettingResult receiveServer)
        {
            // Linear scan that returns false at the first entry equal by string CompareTo in name
            // and also equal in port and type; it returns true otherwise, so an empty list accepts
            // any entry. On a repeat the end trace is not written.
            MethodBase method = MethodBase.GetCurrentMethod();

            NcLogger.Trace(method, "ReceiveServerCheckRepeat start");

            foreach (ReceiveServerSettingResult serverInfo in receiveServerList)
            {
                //サーバ名・ポートが同じ場合 受信サーバタイプ
                if (serverInfo.ReceiveServerName.CompareTo(receiveServer.ReceiveServerName) == 0 && serverInfo.ReceiveServerPort == receiveServer.ReceiveServerPort && serverInfo.ReceiveServerType == receiveServer.ReceiveServerType)
                {
                    return false;
                }
            }

            NcLogger.Trace(method, "ReceiveServerCheckRepeat end");

            return true;
        }

        /// <summary>
        /// 送信サーバチェックリピート 重複チェック
        /// サーバ名 + ポート番号が重複している場合 false
        /// </summary>
        /// <param name="sendServerList">既存送信サーバ設定リスト</param>
        /// <param name="receiveServer">追加チェック送信サーバ設定インスタンス</param>
        /// <returns>追加妥当性判定（OK:true NG:false）</returns>
        private bool SendServerCheckRepeat(List<SendServerSettingResult> sendServerList, SendServerSettingResult receiveServer)
        {
            // Same rule as for receive servers, but by name and port only; the parameter named
            // receiveServer holds the send entry being offered.
            MethodBase method = MethodBase.GetCurrentMethod();

            NcLogger.Trace(method, "SendServerCheckRepeat start");

            foreach (SendServerSettingResult serverInfo in sendServerList)
            {
                //サーバ名・ポートが同じ場合
                if (serverInfo.SendServerName.CompareTo(receiveServer.SendServerName) == 0 && serverInfo.SendServerPort == receiveServer.SendServerPort)
                {
                    return false;
                }
            }

            NcLogger.Trace(method, "SendServerCheckRepeat end");

            return true;
        }

        /// <summary>
        /// 受信サーバタイプチェック
        /// </summary>
        /// <param name="receiveServerType">受信サーバタイプ（Thunderbirdに定義してある受信サーバタイプ）</param>
        /// <returns>受信サーバタイプ（POP３:0 IMAP：1 NONE:-1 Else：99）</returns>
        private int CheckReceiveServerType(string receiveServerType)
        {
            MethodBase method = MethodBase.GetCurrentMethod();

            NcLogger.Trace(method, "CheckReceiveServerType start");

            // The comparisons below ignore case, so "pop3" and "POP3" both give 0. An empty or
            // unlisted type gives 99; only "none" gives -1, which GetServerSetting uses to skip
            // the account.
            int serverType = -1;

            //受信サーバタイプ
            if (String.Compare(receiveServerType, RECEIVE_SERVER_POP3, true) == 0)
            {
                serverType = 0;
            }
            else if (String.Compare(receiveServerType, RECEIVE_SERVER_IMAP, true) == 0)
            {
                serverType = 1;
            }
            else if (String.Compare(receiveServerType, RECEIVE_SERVER_NONE, true) == 0)
            {
                serverType = -1;
            }
            else
            {
                serverType = 99;
            }

            NcLogger.Trace(method, "受信サーバタイプ:{0}", serverType);

            NcLogger.Trace(method, "CheckReceiveServerType end");

            return serverType;
        }

        /// <summary>
        /// メール関連ソフトメールアカウント登録状態チェック
        /// </summary>
        /// <returns>取得結果(true:無効 false:有効)</returns>
        public bool GetServerConnectPassSave()
        {
            MethodBase method = MethodBase.GetCurrentMethod();

            NcLogger.Trace(method, "GetServerConnectPassSave start");

            bool nRet = false;

            //パスワードログファイル件数取得
            long loginFileCt = base.GetSavedLoginAccountCount();
            //パスワードログが0件の場合は、OKとする
            if (loginFileCt == 0)
            {
                // True only when the base method's saved-login count is exactly zero; any other
                // count gives false.
                nRet = true;
            }

            NcLogger.Trace(method, "パスワード保存件数:{0}", loginFileCt);


            NcLogger.Trace(method, "GetServerConnectPassSave end");

            return nRet;

        }

        /// <summary>
        /// メール関連ソフトメールアカウント登録状態チェック
        /// </summary>
        /// <returns>取得結果(true:無効 false:有効)</returns>
        public bool GetServerConnectPassSave(string version)
        {
            // Same rule as the parameterless overload, but the count comes from the
            // version-specific base method, with the version string passed on unchanged.
            MethodBase method = MethodBase.GetCurrentMethod();

            NcLogger.Trace(method, "GetServerConnectPassSave start");

            bool nRet = false;

            //パスワードログファイル件数取得
            long loginFileCt = base.GetSavedLoginAccountCountThunderbird(version);
            //パスワードログが0件の場合は、OKとする
            if (loginFileCt == 0)
            {
                nRet = true;   
            }

            NcLogger.Trace(method, "パスワード保存件数:{0}", loginFileCt);


            NcLogger.Trace(method, "GetServerConnectPassSave end");

            return nRet;
        }
    }
}
