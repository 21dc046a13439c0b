/*
 * Sends XML requests to a server as multipart/form-data POSTs and downloads, uploads and reads
 * headers over HttpWebRequest, with the base URL, proxy and tuning values read from the registry,
 * policy and a config file at construction. Each public synchronous method runs its private "Body"
 * counterpart in a loop of up to RequestRetryCount + 1 attempts. After the loop it may make one
 * more attempt with the proxy choice flipped, by setting tryChangeProxy, which SetProxy reads
 * while CreateHttpWebRequest builds that request. Every request passes through
 * CreateHttpWebRequest(string url), which applies the timeout, the thread-static keep-alive flag,
 * the proxy and a per-thread connection group. The asynchronous download chains static callbacks
 * that share one AsyncDownloadState: request stream, then the response under a timeout wait, then
 * repeated reads, ending once in AsyncCompleted.
 */
using System;
using System.Collections.Generic;
using System.Text;

using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.IO;
using System.Xml;

using System.Reflection;
using System.Threading;
using System.Security.Principal;

using System.Net.NetworkInformation;
using System.Net.Sockets;
using Melvato.Util;
using Melvato.Common;

namespace Melvato.BzProduct.Common
{
    /// <summary>
    /// サーバ通信用クラス
    /// プロクシの設定、非設定で2回アクセスする。
    /// </summary>
    public class BzWebClient
    {

        #region メンバ

        /// <summary>
        /// Server base URL. When it is non-empty, ComplementServerUrl keeps it ending in "/", so
        /// CreateUrl can append a path directly. DefaultServerURL assigns it raw, so each caller of
        /// DefaultServerURL runs ComplementServerUrl afterwards.
        /// </summary>
        private string baseUrl;
        /// <summary>通信タイムアウト（ミリ秒）</summary>
        private int httpTimeout;
        /// <summary>ダウンロード時の送受信バッファサイズ</summary>
        private int downloadBufferSize;
        /// <summary>アップロード時の送受信バッファサイズ</summary>
        private int uploadBufferSize;

        /// <summary>
        /// Number of extra attempts after the first. The retry loops run requestRetryCount + 1
        /// times, so the default 0 means a single attempt. requestRetryInterval is the pause in
        /// milliseconds between attempts.
        /// </summary>
        private int requestRetryCount;
        private int requestRetryInterval;
        /// <summary>
        /// Master switch from policy; when false, IsChangeProxyRetryEnable always returns false and
        /// no proxy-flipped attempt is made.
        /// </summary>
        private bool changeProxyEnableFlag;

        /// <summary>
        /// The setting SetProxy applies to each new request. During a proxy-flipped attempt it is
        /// replaced, and lastProxySetting keeps the previous one so RevertProxySetting can put it
        /// back. If the flipped attempt succeeds, the replacement stays and is used for every later
        /// request from this instance.
        /// </summary>
        private ProxySetting proxySetting = new ProxySetting();
        private ProxySetting lastProxySetting;
        /// <summary>
        /// True only while a public method makes its single proxy-flipped attempt; the finally
        /// blocks always reset it to false.
        /// </summary>
        private bool tryChangeProxy;

        /// <summary>DownloadProgressハンドラ呼び出し間隔（％）</summary>
        private int progressNotifyInterval = 5;

        /// <summary>サーバ認証情報（EX300認証）</summary>
        private NetworkCredential serverCredential;

        /// <summary>サービスポイント MaxIdleTime </summary>
        private int? sevicePointMaxIdleTime;


        #endregion メンバ

        #region プロパティ

        public string ServerURL
        {
            get { return baseUrl; }
            set { baseUrl = value; ComplementServerUrl(); }
        }

        /// <summary>HTTP通信を実施後に、ローカルIPを取得する有無</summary>
        public bool TryGetLocalIpAddress { get; set; }

        /// <summary>HTTP通信で使用中のローカルIP</summary>
        public string LocalIpAddress { get; set; }

        #endregion プロパティ

        #region 静的メンバ

        /// <summary>
        /// KeepAlive有効判定フラグ
        /// スレッド毎に個別に保持する
        /// </summary>
        [ThreadStatic]
        static bool keepAliveEnabled = false;

        #endregion 静的メンバ

        #region メソッド(module)

        /// <summary>
        /// サーバURLの初期値を、取得する
        /// </summary>
        private void DefaultServerURL()
        {
            // クライアントレジストリのサーバURLを取得する
            baseUrl = GetRegistry("ServerURL", string.Empty);
            // Any exception from the program-name check is swallowed, so baseUrl keeps the value
            // just read from the client registry.
            try
            {
                // リソースディストリビューションサービスから実行している場合は、
                // アプリケーションのレジストリからリソースディストリビューション用のURLを取得する
                if (NcEnvironment.AppProgramName.StartsWith("ResDisService", StringComparison.OrdinalIgnoreCase))
                {
                    // The alternate URL is looked up first under the application's own HKLM key.
                    // If that throws, the client registry is tried. Both lookups pass the current
                    // baseUrl as the default, so a missing value leaves it unchanged.
                    try
                    {
                        baseUrl = RegistryUtil.GetString(
                            RegistryUtil.Hkey.LocalMachine, NcEnvironment.AppBaseRegistryKey, "AlterURL", baseUrl);
                    }
                    catch (Exception)
                    {
                        // 取得できない場合は、クライアントレジストリからリソースディストリビューション用のURLを取得する
                        baseUrl = GetRegistry("AlterURL", baseUrl);
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public BzWebClient()
        {
            // All configuration is read once here. Later registry or policy changes are not seen
            // unless ResetServerInfo, SetServerInfo or SetHttpTimeout is called.
            InitializeParameter();
        }

        /// <summary>
        /// クライアントレジストリ、ポリシーから初期値を取得する
        /// </summary>
        private void InitializeParameter()
        {
            MethodBase method = MethodBase.GetCurrentMethod();

            // The URL is read first and then given its trailing slash, because DefaultServerURL
            // does not add it.
            DefaultServerURL();

            ComplementServerUrl();

            // Timeout is in milliseconds (default 100000, i.e. 100 s). Both buffer sizes default
            // to 8192 bytes and size the read and write chunks in the download and upload loops.
            httpTimeout = GetPolicyValue("Timeout", 100000);
            uploadBufferSize = GetPolicyValue("SendBufferSize", 8192);
            downloadBufferSize = GetPolicyValue("ReceiveBufferSize", 8192);
            // DefaultConnectionLimit is a process-wide static, so every BzWebClient constructed
            // overwrites it for all HTTP traffic in the process.
            ServicePointManager.DefaultConnectionLimit = GetPolicyValue("ConnectionLimit", 2);


            // SecurityProtocol is also process-wide. If the runtime rejects the TLS 1.1/1.2 flags
            // with NotSupportedException, only TLS 1.0 is enabled.
            try
            {
                NcLogger.Trace(method, "TLS1.1または1.2が使用可能です:[{0}]", ServicePointManager.SecurityProtocol);
                // TLS 1.1および1.2で通信できるように設定する。
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
            }
            catch (NotSupportedException ex)
            {
                // TLS 1.1および1.2が使用できない場合は、TLS 1.0で通信する。
                NcLogger.Information(method, "TLS1.2を利用するためのHotFixがインストールされていません。TLS1.0で通信します。:[{0}]", ex.Message);
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls;
            }

            // Used as a modulus in AsyncReadCallback. With 5, progress is reported only when the
            // computed percentage is exactly 5, 10, 15 and so on.
            progressNotifyInterval = GetPolicyValue("ProgressNotifyInterval", 5);

            // The defaults give one attempt with no retry; if RequestRetryCount is raised, the 500
            // ms interval separates attempts.
            requestRetryCount = GetPolicyValue("RequestRetryCount", 0);
            requestRetryInterval = GetPolicyValue("RequestRetryInterval", 500);
            changeProxyEnableFlag = GetPolicyValue("ChangeProxyEnableFlag", false);

            // Sets sevicePointMaxIdleTime, or leaves it null, from BzCommon.dll.config.
            GetMaxIdleTimeSetting();

            // クライアントレジストリからプロクシーサーバの設定値を取得する
            proxySetting.useProxy = CheckRegistry("UseProxy", 1u);
            proxySetting.useIE = CheckRegistry("UseIE", 1u);

            // A missing value yields an empty string or 0. SetProxy and GetRetryProxySetting treat
            // either as "not configured".
            proxySetting.proxyUrl = GetRegistry("ProxyURL", string.Empty);
            proxySetting.proxyPort = GetRegistry("ProxyURLPort", 0u);
            proxySetting.proxyUser = GetRegistry("ProxyUser", string.Empty);

            // These registry values are used only by GetRetryProxySetting when building a flipped
            // setting; the initial setting never enables them.
            proxySetting.ieProxySettingUrl = GetRegistry("IEProxySettingURL", string.Empty);
            proxySetting.ieProxySettingPort = GetRegistry("IEProxySettingURLPort", 0u);

            // スタートアップから実行されるモジュールの場合は、UseIEが選択された状態だとエラーになるため
            // 自身がLocalSystemで実行されており、かつIEが選択されている場合は、IEを使用しない設定とする。
            SecurityIdentifier si = new SecurityIdentifier(UserInformation.CurrentUserSid().Value);
            // Applies only when the process runs as LocalSystem, the system proxy is selected and
            // an explicit proxy URL exists. Clearing useIE makes SetProxy use the explicit URL and
            // port instead; without an explicit URL, useIE stays true.
            if (si.IsWellKnown(WellKnownSidType.LocalSystemSid) && proxySetting.useIE && !string.IsNullOrEmpty(proxySetting.proxyUrl))
            {
                proxySetting.useIE = false;
            }

            // インストール後の処理の場合は、プロキシを無視する。
            if (NcManager.IsStartupModeInstalling)
            {
                // With ignoreProxy set, SetProxy always uses the system proxy and
                // IsChangeProxyRetryEnable always returns false.
                proxySetting.ignoreProxy = true;
            }

            // The values are formatted only when debug logging is on, to avoid the cost otherwise.
            if (NcLogger.ValidDebug())
            {
                NcLogger.Debug(method, "ServerURL:{0}", baseUrl);
                NcLogger.Debug(method, "Timeout:{0}", httpTimeout);
                NcLogger.Debug(method, "ConnectionLimit:{0}", ServicePointManager.DefaultConnectionLimit);
                NcLogger.Debug(method, "SendBufferSize:{0} ReceiveBufferSize:{1}", uploadBufferSize, downloadBufferSize);
                NcLogger.Debug(method, "ProgressNotifyInterval:{0}", progressNotifyInterval);
                NcLogger.Debug(method, "UseProxy:{0} UseIE:{1}", proxySetting.useProxy, proxySetting.useIE);
                NcLogger.Debug(method, "ProxyURL:{0} ProxyURLPort:{1} ProxyUser:{2}", proxySetting.proxyUrl, proxySetting.proxyPort, proxySetting.proxyUser);
            }
        }

        /// <summary>
        /// サービスポイントのMaxIdltimeの設定値を取得する。
        /// </summary>
        private void GetMaxIdleTimeSetting()
        {
            // Reads the AppSettings key "sevicePointMaxIdleTime" from BzCommon.dll.config in the
            // program folder. A missing file or key throws and is logged as a warning. A value
            // that is not an integer logs an error. In both cases the field stays null, and
            // CreateHttpWebRequest then leaves the ServicePoint idle settings as they are.
            try
            {
                string path = NcEnvironment.MakeProgramFilePath("BzCommon.dll.config");
                var map = new System.Configuration.ExeConfigurationFileMap { ExeConfigFilename = path };
                // カスタムセクションを使用しない場合は、AppSettingsから取得する
                System.Configuration.Configuration config = System.Configuration.ConfigurationManager.OpenMappedExeConfiguration(map, System.Configuration.ConfigurationUserLevel.None);
                var naviSettings = config.AppSettings.Settings;

                // If the key is absent the indexer yields null and .Value throws, which the catch
                // below turns into a warning.
                string valueString = naviSettings["sevicePointMaxIdleTime"].Value;
                NcLogger.Trace(MethodBase.GetCurrentMethod(), "sevicePointMaxIdleTime={0}", valueString);

                int value;
                if (int.TryParse(valueString, out value))
                {
                    sevicePointMaxIdleTime = value;
                }
                else
                {
                    NcLogger.Error(MethodBase.GetCurrentMethod(), "BzCommon.dll.configのevicePointMaxIdleTimeが不正");
                }
            }
            catch (Exception ex)
            {
                NcLogger.Warning(MethodBase.GetCurrentMethod(), "BzCommon.dll.configからsevicePointMaxIdleTimeを読み込む処理でエラー：[{0}]", ex.Message);
                return;
            }
        }

        /// <summary>
        /// サーバ情報のセット（サーバURL）
        /// <param name="serverUrl">サーバURL</param>
        /// <param name="httpTimeOut">通信タイムアウト</param>
        /// </summary>
        public void SetServerInfo(string serverUrl, int httpTimeOut)
        {
            // The URL is given its trailing slash. The timeout is in seconds and stored as
            // milliseconds, e.g. 30 becomes 30000. Zero or a negative value keeps the current
            // timeout.
            baseUrl = serverUrl;
            ComplementServerUrl();
            if (httpTimeOut > 0)
            {
                httpTimeout = httpTimeOut * 1000;
            }
        }

        /// <summary>
        /// サーバ設定をレジストリの設定に設定する
        /// </summary>
        public void ResetServerInfo()
        {
            // Re-reads only the server URL from the registry; timeout and proxy settings keep
            // their current values.
            DefaultServerURL();
            ComplementServerUrl();
        }

        /// <summary>
        ///　通信タイムアウトを設定する
        /// </summary>
        /// <param name="timeout">タイムアウト値（秒）</param>
        public void SetHttpTimeout(int timeout)
        {
            // Seconds to milliseconds: 45 becomes 45000. A value of 0 or less is ignored.
            if (timeout > 0)
            {
                httpTimeout = timeout * 1000;
            }
        }

        /// <summary>
        /// KeepAlive有効フラグを設定する
        /// </summary>
        /// <param name="enabled">有効ならtrue</param>
        public static void SetKeepAliveEnabled(bool enabled)
        {
            // The field is [ThreadStatic], so this affects only requests built later on the
            // calling thread; every other thread still sees its own value, false by default.
            keepAliveEnabled = enabled;
        }

        /// <summary>
        /// KeepAlive有効フラグを取得する
        /// </summary>
        /// <returns>有効ならtrue</returns>
        public static bool IsKeepAliveEnabled()
        {
            // Returns the calling thread's flag only.
            return keepAliveEnabled;
        }

        /// <summary>
        /// サーバ認証情報をセットする（EX300認証）
        /// </summary>
        public void SetUpdateServerCredential(string id, string pass)
        {
            // Only HttpDownloadBody(path, downloadFilePath, range) attaches these credentials to
            // its request; the other request paths do not.
            serverCredential = new NetworkCredential(id, pass);
        }
        /// <summary>
        /// サーバのSSL証明書の検証コールバックを設定する（一時対応）
        /// Ｂｉｚサーバのセキュリティ強化でclientからの証明書受信が必須になったため
        /// リソースディストリビューション用通信で回避することとした。
        /// </summary>
        public void SkipSSLCertificateValidation()
        {
            // Registers the callback on ServicePointManager, so it applies to every HTTPS
            // connection in the process from now on.
            ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(OnRemoteCertificateValidationCallback);
        }

        /// <summary>
        /// サーバのSSL証明書の検証結果を返す。（一時対応）
        /// Ｂｉｚサーバのセキュリティ強化でclientのSSL証明書の送信が必須になったため
        /// リソースディストリビューション用通信で回避することとした。
        /// <param name="sender"></param>
        /// <param name="certificate"></param>
        /// <param name="chain"></param>
        /// <param name="sslPolicyErrors"></param>
        /// </summary>
        static bool OnRemoteCertificateValidationCallback(
            Object sender,
            X509Certificate certificate,
            X509Chain chain,
            SslPolicyErrors sslPolicyErrors
        )
        {
            // Accepts a certificate only when the platform reported no SSL policy errors; any name
            // mismatch, chain error or missing certificate fails the connection.
            return sslPolicyErrors == SslPolicyErrors.None;
        }





        #endregion メソッド(module)

        #region メソッド(public)

        /// <summary>
        /// サーバに要求を送信する
        /// </summary>
        /// <param name="path">URLのパスの部分</param>
        /// <param name="doc">POSTデータ</param>
        /// <param name="responseString">サーバからのレスポンスの内容</param>
        /// <returns>Webサーバとの通信結果</returns>
        public virtual BzResponse HttpPost(string path, XmlDocument doc, out string responseString)
        {
            // Runs HttpPostBody up to requestRetryCount + 1 times. With a count of 2 and an
            // interval of 500, a connection failure gives up to three attempts with two 500 ms
            // sleeps. The first result without a web error is returned at once.
            MethodBase method = MethodBase.GetCurrentMethod();

            BzResponse response = null;
            responseString = string.Empty;

            // 設定に基づいて通信エラーの場合はリトライする
            for (int i = 0; i < requestRetryCount + 1; i++)
            {
                response = HttpPostBody(path, doc, out responseString);

                if (!response.HasWebError())
                {
                    return response;
                }
                else if (IsConnectRetryEnable(response) && i < requestRetryCount)
                {
                    NcLogger.Information(method, "{0}回目のリトライを実行", i + 1);
                    Thread.Sleep(requestRetryInterval);
                    continue;
                }
                else
                {
                    break;
                }
            }

            // A 500 or 503 after the loop is returned as is, without the proxy-flipped attempt;
            // every other failure goes on to the proxy check below.
            if (response.HttpStatusCode == HttpStatusCode.InternalServerError || response.HttpStatusCode == HttpStatusCode.ServiceUnavailable)
            {
                NcLogger.Information(method, "HTTPステータスラインが、{0} であるためプロキシ設定しない", response.HttpStatusCode.ToString());
                return response;
            }
            else
            {
                NcLogger.Information(method, "HTTPステータスラインが、{0} であるためプロキシ設定後リトライする", response.HttpStatusCode.ToString());
            }

            // 設定に基づいてプロキシ設定の状態を変更する
            if (IsChangeProxyRetryEnable(response))
            {
                NcLogger.Information(method, "プロキシ設定を変更してリトライ");
                bool success = false;
                // Setting the flag before the call makes SetProxy swap in GetRetryProxySetting's
                // result for the request this call builds.
                this.tryChangeProxy = true;
                try
                {
                    // Only one flipped attempt is made, with no retry loop. Its result replaces
                    // response only when it has no web error.
                    BzResponse response2 = HttpPostBody(path, doc, out responseString);
                    if (!response2.HasWebError())
                    {
                        response = response2;
                        success = true;
                    }
                }
                finally
                {
                    // On failure, or if the call throws, the previous proxy setting is restored.
                    // On success the flipped setting stays for later calls. The flag is cleared in
                    // every case.
                    if (!success)
                    {
                        RevertProxySetting();
                    }
                    this.tryChangeProxy = false;
                }
            }
            else
            {
                NcLogger.Information(method, "プロキシ設定を変更してのリトライは無し");
            }

            return response;
        }

        /// <summary>
        /// サーバに要求を送信する。IPも取得する。
        /// </summary>
        /// <param name="path">URLのパスの部分</param>
        /// <param name="doc">POSTデータ</param>
        /// <param name="responseString">サーバからのレスポンスの内容</param>
        /// <param name="reqestIpAddres">送信したクライアント側IP（クライアント複数NIC時の確認用）</param>
        /// <returns>Webサーバとの通信結果</returns>
        public virtual BzResponse HttpPostAndGetIP(string path, XmlDocument doc, out string responseString, out string reqestIpAddres)
        {
            // Same flow as HttpPost, but each attempt also reports the client-side address the
            // request was sent from, for machines with several network interfaces.
            MethodBase method = MethodBase.GetCurrentMethod();

            BzResponse response = null;
            reqestIpAddres = string.Empty;
            responseString = string.Empty;

            // 設定に基づいて通信エラーの場合はリトライする
            for (int i = 0; i < requestRetryCount + 1; i++)
            {
                // Each attempt overwrites both out values, so the caller sees those of the last
                // attempt made in the loop.
                response = HttpPostBodyAndGetIP(path, doc, out responseString, out reqestIpAddres);

                if (!response.HasWebError())
                {
                    return response;
                }
                else if (IsConnectRetryEnable(response) && i < requestRetryCount)
                {
                    NcLogger.Information(method, "{0}回目のリトライを実行", i + 1);
                    Thread.Sleep(requestRetryInterval);
                    continue;
                }
                else
                {
                    break;
                }
            }

            // As in HttpPost, a 500 or 503 ends here without a proxy-flipped attempt.
            if (response.HttpStatusCode == HttpStatusCode.InternalServerError || response.HttpStatusCode == HttpStatusCode.ServiceUnavailable)
            {
                NcLogger.Information(method, "HTTPステータスラインが、{0} であるためプロキシ設定しない", response.HttpStatusCode.ToString());
                return response;
            }
            else
            {
                NcLogger.Information(method, "HTTPステータスラインが、{0} であるためプロキシ設定後リトライする", response.HttpStatusCode.ToString());
            }

            // 設定に基づいてプロキシ設定の状態を変更する
            if (IsChangeProxyRetryEnable(response))
            {
                NcLogger.Information(method, "プロキシ設定を変更してリトライ");
                bool success = false;
                // Drives SetProxy to swap the setting for this one attempt; the finally block
                // restores the setting on failure and always clears the flag.
                this.tryChangeProxy = true;
                try
                {
                    BzResponse response2 = HttpPostBodyAndGetIP(path, doc, out responseString, out reqestIpAddres);
                    if (!response2.HasWebError())
                    {
                        response = response2;
                        success = true;
                    }
                }
                finally
                {
                    if (!success)
                    {
                        RevertProxySetting();
                    }
                    this.tryChangeProxy = false;
                }
            }
            else
            {
                NcLogger.Information(method, "プロキシ設定を変更してのリトライは無し");
            }

            return response;
        }

        /// <summary>
        /// HTTPでPOST送信をする
        /// </summary>
        /// <param name="path">URLのパスの部分</param>
        /// <param name="doc">POSTデータ</param>
        /// <param name="responseString">サーバからのレスポンスの内容</param>
        /// <returns>Webサーバとの通信結果</returns>
        private BzResponse HttpPostBody(string path, XmlDocument doc, out string responseString)
        {
            // Builds the multipart body, sends it, and reads the reply as UTF-8 text. Only status
            // 200 sets Result true. A WebException, which GetResponse throws for connection
            // failures and for error statuses, is recorded in the BzResponse rather than thrown.
            // Other exception types reach the caller.
            MethodBase method = MethodBase.GetCurrentMethod();
            responseString = string.Empty;
            BzResponse bzResponse = new BzResponse();
            TraceXml(doc);

            // The boundary is the current tick count in lowercase hex, e.g. a tick count of 255
            // would give "ff". It changes on every call, so each request gets its own separator.
            string boundary = DateTime.Now.Ticks.ToString("x");
            string requestData = CreatePostData(doc.OuterXml, boundary, true);
            // ContentLength must be the UTF-8 byte count, not the character count, because
            // non-ASCII characters in the XML take several bytes.
            byte[] postData = Encoding.UTF8.GetBytes(requestData);
            HttpWebRequest request = CreateHttpWebRequest(path, boundary, postData.Length);

            try
            {
                using (Stream stream = request.GetRequestStream())
                {
                    stream.Write(postData, 0, postData.Length);
                }

                using (HttpWebResponse webResponse = (HttpWebResponse)request.GetResponse())
                {
                    NcLogger.Information(method, "ContentType:{0} StatusCode:{1} ContentLength:{2}",
                        webResponse.ContentType, webResponse.StatusCode, webResponse.ContentLength);
                    bzResponse.HttpStatusCode = webResponse.StatusCode;

                    if (webResponse.StatusCode == HttpStatusCode.OK)
                    {
                        // Called while the response is still open, so the connection is likely
                        // still among the active TCP connections that GetLocalIpAddress scans.
                        GetLocalIpAddress();
                        responseString = GetResponseString(webResponse);
                        bzResponse.Result = true;
                    }
                    else
                    {
                        bzResponse.Result = false;
                    }
                }
            }
            catch (WebException ex)
            {
                NcLogger.Error(ex);
                bzResponse.SetException(ex);
            }

            return bzResponse;
        }

        /// <summary>
        /// HTTPでPOST送信をする。
        /// </summary>
        /// <param name="path">URLのパスの部分</param>
        /// <param name="doc">POSTデータ</param>
        /// <param name="responseString">サーバからのレスポンスの内容</param>
        /// <param name="reqestIpAddres">送信したクライアント側IP（クライアント複数NIC時の確認用）</param>
        /// <returns>Webサーバとの通信結果</returns>
        private BzResponse HttpPostBodyAndGetIP(string path, XmlDocument doc, out string responseString, out string reqestIpAddres)
        {
            MethodBase method = MethodBase.GetCurrentMethod();
            reqestIpAddres = string.Empty;
            responseString = string.Empty;
            BzResponse bzResponse = new BzResponse();
            TraceXml(doc);

            string boundary = DateTime.Now.Ticks.ToString("x");
            string requestData = CreatePostData(doc.OuterXml, boundary, true);
            byte[] postData = Encoding.UTF8.GetBytes(requestData);

            HttpWebRequest request = CreateHttpWebRequest(path, boundary, postData.Length);

            try
            {
                using (Stream stream = request.GetRequestStream())
                {
                    stream.Write(postData, 0, postData.Length);
                    // Taken while the request stream is still open, so the client connection is
                    // established at that moment. The lookup uses the current process ID.
                    reqestIpAddres = GetIPAddressFromTCPCon.GetIpAddress(ProcessUtil.GetCurrentProsessID());
                }

                using (HttpWebResponse webResponse = (HttpWebResponse)request.GetResponse())
                {
                    NcLogger.Information(method, "ContentType:{0} StatusCode:{1} ContentLength:{2}",
                        webResponse.ContentType, webResponse.StatusCode, webResponse.ContentLength);
                    bzResponse.HttpStatusCode = webResponse.StatusCode;

                    if (webResponse.StatusCode == HttpStatusCode.OK)
                    {
                        GetLocalIpAddress();
                        responseString = GetResponseString(webResponse);
                        bzResponse.Result = true;
                    }
                    else
                    {
                        bzResponse.Result = false;
                    }
                }
            }
            catch (WebException ex)
            {
                NcLogger.Error(ex);
                bzResponse.SetException(ex);
            }

            return bzResponse;
        }

        /// <summary>
        /// HTTPで受信する
        /// </summary>
        /// <param name="path">URLのパスの部分</param>
        /// <param name="doc">POSTデータ</param>
        /// <param name="downloadFilePath">ダウンロード先完全修飾名</param>
        /// <param name="range">ファイルのサイズ（ダウンロード再開処理で使用する場合はサイズを指定する。それ以外は0を指定する。）</param>
        /// <param name="responseString">サーバからのレスポンスの内容</param>
        /// <returns>Webサーバとの通信結果</returns>
        public virtual BzResponse HttpDownload(string path, XmlDocument doc, string downloadFilePath, int range, out string responseString)
        {
            // Like HttpPost, but a checksum mismatch counts as a failure as well as a web error.
            // IsConnectRetryEnable accepts checksum errors, so a corrupt download is retried.
            // There is no 500/503 short-circuit before the proxy check here.
            MethodBase method = MethodBase.GetCurrentMethod();

            BzResponse response = null;
            responseString = string.Empty;

            // 設定に基づいて通信エラーの場合はリトライする（チェックサムエラーの場合もリトライ）
            for (int i = 0; i < requestRetryCount + 1; i++)
            {
                // With range greater than 0, each retry asks again from the same offset and
                // appends to whatever the file holds by then.
                response = HttpDownloadBody(path, doc, downloadFilePath, range, out responseString);

                if (!response.HasWebError() && !response.IsCheckSumError())
                {
                    return response;
                }
                else if (IsConnectRetryEnable(response) && i < requestRetryCount)
                {
                    NcLogger.Information(method, "{0}回目のリトライを実行", i + 1);
                    Thread.Sleep(requestRetryInterval);
                    continue;
                }
                else
                {
                    break;
                }
            }

            // 設定に基づいてプロキシ設定の状態を変更する（チェックサムエラーの場合も変更）
            if (IsChangeProxyRetryEnable(response))
            {
                NcLogger.Information(method, "プロキシ設定を変更してリトライ");
                bool success = false;
                this.tryChangeProxy = true;
                try
                {
                    BzResponse response2 = HttpDownloadBody(path, doc, downloadFilePath, range, out responseString);
                    // The flipped attempt is kept only if it has neither a web error nor a
                    // checksum mismatch.
                    if (!response2.HasWebError() && !response2.IsCheckSumError())
                    {
                        response = response2;
                        success = true;
                    }
                }
                finally
                {
                    if (!success)
                    {
                        RevertProxySetting();
                    }
                    this.tryChangeProxy = false;
                }
            }
            else
            {
                NcLogger.Information(method, "プロキシ設定を変更してのリトライは無し");
            }

            return response;
        }

        /// <summary>
        /// HTTPで受信する
        /// </summary>
        /// <param name="path">URLのパスの部分</param>
        /// <param name="doc">POSTデータ</param>
        /// <param name="downloadFilePath">ダウンロード先完全修飾名</param>
        /// <param name="range">ファイルのサイズ（ダウンロード再開処理で使用する場合はサイズを指定する。それ以外は0を指定する。）</param>
        /// <param name="responseString">サーバからのレスポンスの内容</param>
        /// <returns>Webサーバとの通信結果</returns>
        private BzResponse HttpDownloadBody(string path, XmlDocument doc, string downloadFilePath, int range, out string responseString)
        {
            // Posts the XML and stores an application/octet-stream reply in downloadFilePath; any
            // other content type is read as text into responseString. Status 200 and 206 count as
            // success.
            MethodBase method = MethodBase.GetCurrentMethod();
            responseString = string.Empty;
            BzResponse bzResponse = new BzResponse();
            TraceXml(doc);

            string boundary = DateTime.Now.Ticks.ToString("x");
            string requestData = CreatePostData(doc.OuterXml, boundary, true);
            byte[] postData = Encoding.UTF8.GetBytes(requestData);
            HttpWebRequest request = CreateHttpWebRequest(path, boundary, postData.Length);
            // AddRange(int) with a positive value sends "Range: bytes=N-", asking for everything
            // from byte N. Zero sends no Range header, so the whole file is requested.
            if (range > 0)
            {
                request.AddRange(range);
            }

            try
            {
                using (Stream stream = request.GetRequestStream())
                {
                    stream.Write(postData, 0, postData.Length);
                }

                using (HttpWebResponse webResponse = (HttpWebResponse)request.GetResponse())
                {
                    NcLogger.Information(method, "ContentType:{0} StatusCode:{1} ContentLength:{2}",
                        webResponse.ContentType, webResponse.StatusCode, webResponse.ContentLength);
                    bzResponse.HttpStatusCode = webResponse.StatusCode;

                    if (webResponse.StatusCode == HttpStatusCode.OK || webResponse.StatusCode == HttpStatusCode.PartialContent)
                    {
                        GetLocalIpAddress();
                        // The content-type match ignores case and allows parameters, e.g.
                        // "Application/Octet-Stream; x=y" still matches.
                        if (webResponse.ContentType.ToLower().IndexOf("application/octet-stream") >= 0)
                        {
                            // ダウンロードファイルを指定したファイル名で保存
                            long size = 0;
                            using (Stream input = webResponse.GetResponseStream())
                            {
                                // A 206 reply opens the existing file and seeks to its end so the
                                // new bytes are appended. A 200 reply recreates the file. For
                                // example, a 1000-byte partial file requested with range 1000 and
                                // answered with 206 grows from byte 1000 onward.
                                using (FileStream fs = new FileStream(downloadFilePath, webResponse.StatusCode == HttpStatusCode.PartialContent ? FileMode.OpenOrCreate : FileMode.Create))
                                {
                                    if (webResponse.StatusCode == HttpStatusCode.PartialContent)
                                    {
                                        // 途中から再開の場合は追記モードとする
                                        fs.Seek(0, SeekOrigin.End);
                                    }
                                    byte[] buf = new byte[this.downloadBufferSize];
                                    int len = 0;
                                    while (true)
                                    {
                                        // Reads until Read returns 0. size counts only the bytes
                                        // received in this reply, so on a resume it excludes the
                                        // part already on disk.
                                        len = input.Read(buf, 0, buf.Length);
                                        size += len;
                                        if (len == 0)
                                        {
                                            break;
                                        }
                                        fs.Write(buf, 0, len);
                                    }
                                }
                            }

                            NcLogger.Trace(method, "ダウンロードしたファイルの合計サイズ:{0}", size);
                            bzResponse.Result = true;
                            bzResponse.DownloadFileName = GetDownloadFileName(webResponse);
                            bzResponse.DownloadFileSize = size;
                            bzResponse.Downloaded = true;

                            // CheckSumの確認
                            string headerHash = webResponse.Headers.Get("X-MELRIRA-CheckSum");
                            // The hash is taken over the whole file on disk, including any earlier
                            // resumed part, and compared as an exact, case-sensitive string. If
                            // the header is absent, no comparison is made.
                            string fileHash = FileUtil.GetMD5HashString(downloadFilePath);
                            NcLogger.Trace(method, "リクエストヘッダーのハッシュ値　　　:{0}", headerHash);
                            NcLogger.Trace(method, "ダウンロードしたファイルのハッシュ値:{0}", fileHash);
                            if (headerHash != null && fileHash != headerHash)
                            {
                                NcLogger.Warning(MethodBase.GetCurrentMethod(), "Checksum mismatch: Header: {0}, File: {1}", headerHash, fileHash);
                                bzResponse.CheckSumResult = false;
                            }
                        }
                        else
                        {
                            // A non-binary reply means the server answered with text, e.g. an
                            // error document, which is returned in responseString with Result
                            // true.
                            responseString = GetResponseString(webResponse);
                            bzResponse.Result = true;
                        }
                    }
                    else
                    {
                        bzResponse.Result = false;
                    }
                }
            }
            catch (WebException ex)
            {
                NcLogger.Error(ex);
                bzResponse.SetException(ex);
            }

            return bzResponse;
        }

        /// <summary>
        /// ファイルを非同期でダウンロードする
        /// 指定したディレクトリにhttpサーバから指定したファイルを非同期でダウンロードする。
        /// 成功時true。失敗時false。戻り値が失敗時でもハンドラでのエラー処理を必要とします。
        /// </summary>
        /// <param name="path">URLのパスの部分</param>
        /// <param name="doc">POSTデータ</param>
        /// <param name="downloadFilePath">ダウンロード先完全修飾名</param>
        /// <param name="completedHandler">DownloadCompletedHandler（解放予定）</param>
        /// <param name="progressHandler">DownloadProgressHandler</param>
        /// <returns>成功時true。失敗時false。戻り値が失敗時でもハンドラでのエラー処理を必要とします。</returns>
        public virtual bool HttpDownloadAsync(string path, XmlDocument doc, string downloadFilePath, DownloadCompletedHandler completedHandler, DownloadProgressHandler progressHandler)
        {
            // Starts the request and returns true at once. The outcome arrives only through the
            // handlers, via AsyncCompleted. The download always starts from byte 0 and overwrites
            // the target file. Exceptions thrown while building or starting the request reach the
            // caller synchronously.
            MethodBase method = MethodBase.GetCurrentMethod();
            TraceXml(doc);

            string boundary = DateTime.Now.Ticks.ToString("x");
            string requestData = CreatePostData(doc.OuterXml, boundary, true);
            byte[] postData = Encoding.UTF8.GetBytes(requestData);
            HttpWebRequest request = CreateHttpWebRequest(path, boundary, postData.Length);

            // 非同期受信処理で使用するステータスオブジェクト
            AsyncDownloadState state = new AsyncDownloadState();
            // The callbacks are static, so everything they need, including this instance's timeout
            // and buffer size, travels in the state object.
            state.bzWebClient = this;
            state.request = request;
            state.postData = postData;
            state.downloadFilePath = downloadFilePath;
            state.downloadCompletedHandler = completedHandler;	// 解放予定
            state.downloadProgressHandler = progressHandler;

            // AsyncRequestCallback continues the chain once the request stream is ready.
            request.BeginGetRequestStream(new AsyncCallback(AsyncRequestCallback), state);

            return true;
        }

        /// <summary>
        /// 非同期リクエストストリーム取得のコールバックメソッド
        /// </summary>
        /// <param name="asyncResult">コールバック引数</param>
        static void AsyncRequestCallback(IAsyncResult asyncResult)
        {
            // Writes the POST body, then starts receiving the response. The wait on its handle
            // enforces httpTimeout, because HttpWebRequest.Timeout does not apply to asynchronous
            // calls. executeOnlyOnce is true, so TimeoutCallback runs at most once.
            MethodBase method = MethodBase.GetCurrentMethod();

            AsyncDownloadState state = (AsyncDownloadState)asyncResult.AsyncState;
            HttpWebRequest request = state.request;

            try
            {
                using (Stream stream = request.EndGetRequestStream(asyncResult))
                {
                    stream.Write(state.postData, 0, state.postData.Length);
                }

                NcLogger.Trace(method, "非同期でのリクエスト送信 完了");

                // タイムアウト対応
                ThreadPool.RegisterWaitForSingleObject(
                    request.BeginGetResponse(new AsyncCallback(AsyncResponseCallback), state).AsyncWaitHandle,
                    new WaitOrTimerCallback(TimeoutCallback),
                    state,
                    state.bzWebClient.httpTimeout,
                    true);
            }
            catch (Exception ex)
            {
                NcLogger.Error(ex);
                // A failure to send ends the download with abort, so the request is cancelled and
                // the completion handler receives the error.
                state.response.SetException(ex);
                AsyncCompleted(state, true);
            }
        }

        /// <summary>
        /// 非同期でのタイムアウト時のコールバック
        /// </summary>
        /// <param name="state">オブジェクト</param>
        /// <param name="timedOut">タイムアウト有無</param>
        static void TimeoutCallback(object state, bool timedOut)
        {
            // Called when the response handle is signalled (timedOut false, nothing to do) or when
            // httpTimeout elapses first. The timeout covers only the wait for the response
            // headers; the body reads that follow are not timed.
            MethodBase method = MethodBase.GetCurrentMethod();
            if (timedOut)
            {
                AsyncDownloadState s = (AsyncDownloadState)state;
                // Skips work if the download already finished by another path, so the handler is
                // not notified twice.
                if (s.completed)
                {
                    return;
                }
                NcLogger.Warning(method, "タイムアウトのため、ダウンロードをキャンセル");
                s.response.ClientSideError = BzResponse.ClientError.TIMEOUT;
                s.response.Result = false;
                // Aborting makes the pending EndGetResponse fail. AsyncResponseCallback then sees
                // completed already true and returns without touching the result.
                AsyncCompleted(s, true);
            }
        }

        /// <summary>
        /// 非同期受信処理でのレスポンス処理でコールバック
        /// </summary>
        /// <param name="asyncResult">コールバック引数</param>
        static void AsyncResponseCallback(IAsyncResult asyncResult)
        {
            // On a binary 200/206 reply, opens the target file and starts the read loop. Any other
            // reply completes the download without writing a file: a text reply counts as Result
            // true, a non-success status as false.
            MethodBase method = MethodBase.GetCurrentMethod();

            AsyncDownloadState state = (AsyncDownloadState)asyncResult.AsyncState;
            // Set when TimeoutCallback has already aborted the request, so the late callback does
            // nothing.
            if (state.completed)
            {
                return;
            }

            try
            {
                HttpWebResponse webResponse = (HttpWebResponse)(state.request.EndGetResponse(asyncResult));

                NcLogger.Information(method, "DownloadAsync ContentType:{0} StatusCode:{1} ContentLength:{2}",
                                        webResponse.ContentType, webResponse.StatusCode, webResponse.ContentLength);
                state.response.HttpStatusCode = webResponse.StatusCode;

                if (webResponse.StatusCode == HttpStatusCode.OK || webResponse.StatusCode == HttpStatusCode.PartialContent)
                {
                    if (webResponse.ContentType.ToLower().IndexOf("application/octet-stream") >= 0)
                    {
                        Stream stream = webResponse.GetResponseStream();
                        state.responseStream = stream;
                        // ContentLength is -1 when the server sends no length. The progress
                        // formula then gives a value of 0 or less, which never triggers a
                        // notification.
                        state.response.DownloadFileSize = webResponse.ContentLength;
                        state.response.DownloadFileName = GetDownloadFileName(webResponse);

                        // FileMode.Create truncates any existing file, so the asynchronous path
                        // never resumes.
                        FileStream fileStream = new FileStream(state.downloadFilePath, FileMode.Create, FileAccess.Write);
                        state.fileStream = fileStream;

                        byte[] buf = new byte[state.bzWebClient.downloadBufferSize];
                        state.buffer = buf;
                        stream.BeginRead(buf, 0, buf.Length, new AsyncCallback(AsyncReadCallback), state);
                    }
                    else
                    {
                        string responseString = GetResponseString(webResponse);
                        state.response.Result = true;
                        AsyncCompleted(state, false);
                    }
                }
                else
                {
                    state.response.Result = false;
                    AsyncCompleted(state, false);
                }
            }
            catch (Exception ex)
            {
                NcLogger.Error(ex);
                state.response.SetException(ex);
                AsyncCompleted(state, true);
            }
        }

        /// <summary>
        /// 非同期受信のコールバック
        /// </summary>
        /// <param name="asyncResult">コールバック引数</param>
        static void AsyncReadCallback(IAsyncResult asyncResult)
        {
            // Each invocation finishes one BeginRead, writes the bytes, may report progress, and
            // starts the next read. A read of 0 bytes marks the end of the stream and completes
            // the download successfully.
            MethodBase method = MethodBase.GetCurrentMethod();
            AsyncDownloadState state = (AsyncDownloadState)asyncResult.AsyncState;
            if (state.completed)
            {
                return;
            }

            try
            {
                // 受信
                Int32 size = 0;
                // Terminate closes the stream under the same lock, so a close cannot interleave
                // with EndRead or BeginRead here.
                lock (state.responseStream)
                {
                    size = state.responseStream.EndRead(asyncResult);
                }

                if (size > 0)
                {
                    // 保存
                    lock (state.fileStream)
                    {
                        state.fileStream.Write(state.buffer, 0, size);
                    }
                    state.currentSize += size;

                    // 中断判定
                    Boolean isCancel = false;

                    // ダウンロード進捗ハンドラの呼び出し
                    // DownloadCompletedHandlerは廃止予定
                    if (state.downloadProgressHandler != null && state.response.DownloadFileSize != 0)
                    {
                        // Example: DownloadFileSize 2000 and currentSize 300 give 15%. With an
                        // interval of 5 and a previous value other than 15, the handler is called.
                        // If one read jumps from 14% to 16%, 15% is never reported, because only
                        // exact multiples trigger.
                        int progress = (int)(state.currentSize * 100 / state.response.DownloadFileSize);
                        if (progress > 0 && state.progress != progress && (progress % state.bzWebClient.progressNotifyInterval) == 0)
                        {
                            state.progress = progress;
                            NcLogger.Debug(MethodBase.GetCurrentMethod(), "DownloadProgressHandler通知:{0}%", progress);
                            // The handler can set isCancel through the ref parameter to stop the
                            // download.
                            state.downloadProgressHandler(state.response.DownloadFileSize, state.currentSize, ref isCancel);
                        }
                    }

                    // A cancel aborts the request and closes the streams. The partly written file
                    // is left on disk.
                    if (isCancel == true)
                    {
                        NcLogger.Information(method, "非同期ダウンロードはキャンセルされました");
                        state.response.ClientSideError = BzResponse.ClientError.CANCELED;
                        state.response.Result = false;
                        AsyncCompleted(state, true);
                        return;
                    }
                    //受信再開
                    lock (state.responseStream)
                    {
                        // Reuses the same buffer, which is safe because the previous chunk was
                        // written to the file synchronously above.
                        state.responseStream.BeginRead(state.buffer, 0, state.buffer.Length, new AsyncCallback(AsyncReadCallback), state);
                    }
                }
                else
                {
                    // A zero-length read means the whole body has arrived, so Downloaded is set
                    // and completion runs without abort.
                    NcLogger.Information(MethodBase.GetCurrentMethod(), "非同期ダウンロードが完了");
                    state.response.Result = true;
                    state.response.Downloaded = true;
                    AsyncCompleted(state, false);
                }
            }
            catch (Exception ex)
            {
                NcLogger.Error(ex);
                state.response.SetException(ex);
                AsyncCompleted(state, true);
            }
        }

        /// <summary>
        /// 終了処理
        /// </summary>
        /// <param name="state">AsyncDownloadStateオブジェクト</param>
        /// <param name="abort">強制切断判定</param>
        static void AsyncCompleted(AsyncDownloadState state, bool abort)
        {
            // Every path funnels here. The completed flag stops a second run, e.g. an error after
            // a timeout, from aborting again or calling the handler twice.
            if (state.completed)
            {
                return;
            }
            NcLogger.Trace(MethodBase.GetCurrentMethod(), "AsyncCompleted");
            state.completed = true;

            // Abort is used only for errors, timeouts and cancels, so a normally finished response
            // is not torn down.
            if (abort)
            {
                try
                {
                    NcLogger.Trace(MethodBase.GetCurrentMethod(), "HttpWebRequest.Abort実行");
                    state.request.Abort();
                }
                catch (Exception ex)
                {
                    NcLogger.Warning(MethodBase.GetCurrentMethod(), "HttpWebRequest.Abortエラー:" + ex.Message);
                }
            }

            // 終了処理
            state.Terminate();

            // DownloadCompletedHandlerは廃止予定
            if (state.downloadCompletedHandler != null)
            {
                NcLogger.Trace(MethodBase.GetCurrentMethod(), "DownloadCompletedHandler通知");
                // The handler runs on the thread-pool or I/O thread that finished the operation,
                // after both streams have been closed.
                state.downloadCompletedHandler(state.response);
            }
        }

        /// <summary>
        /// HTTPで受信する（最初から受信）
        /// </summary>
        /// <param name="path">URLのパスの部分</param>
        /// <param name="downloadFilePath">ダウンロード先完全修飾名</param>
        /// <returns>Webサーバとの通信結果</returns>
        public virtual BzResponse HttpDownload(string path, string downloadFilePath)
        {
            // Range 0 sends no Range header, so the file is fetched whole and overwritten.
            return HttpDownload(path, downloadFilePath, 0);
        }

        /// <summary>
        /// HTTPで受信する（途中からの場合は再開し、最初からの場合は受信する）
        /// </summary>
        /// <param name="path">URLのパスの部分</param>
        /// <param name="downloadFilePath">ダウンロード先完全修飾名</param>
        /// <returns>Webサーバとの通信結果</returns>
        public virtual BzResponse HttpDownloadResume(string path, string downloadFilePath)
        {
            // Resumes from the current length of an existing file. For example, a 5000-byte
            // partial file requests "bytes=5000-".
            int range = 0;
            if (FileUtil.ExistFile(downloadFilePath))
            {
                range = (int)(new FileInfo(downloadFilePath).Length);
                NcLogger.Information(MethodBase.GetCurrentMethod(), "Range={0}からダウンロード再開", range);
            }

            // If the server answers 416 to a resume request, the partial file is deleted and the
            // download restarts from 0. A 416 when range is 0 is returned unchanged.
            BzResponse response = HttpDownload(path, downloadFilePath, range);
            // サーバから416エラーが返ってきたら最初から受信する。
            if (range != 0 && response.HttpStatusCode == HttpStatusCode.RequestedRangeNotSatisfiable)
            {
                FileUtil.DeleteFile(downloadFilePath);
                range = 0;
                NcLogger.Information(MethodBase.GetCurrentMethod(), "HttpStatusCode=416なので、0からダウンロードを実行");
                response = HttpDownload(path, downloadFilePath, 0);
            }

            return response;
        }

        /// <summary>
        /// HTTPで受信する（最初から受信 or 途中からの場合は再開し）
        /// </summary>
        /// <param name="path">URLのパスの部分</param>
        /// <param name="downloadFilePath">ダウンロード先完全修飾名</param>
        /// <param name="range">ファイルのサイズ（ダウンロード再開処理で使用する場合はサイズを指定する。それ以外は0を指定する。）</param>
        /// <returns>Webサーバとの通信結果</returns>
        public virtual BzResponse HttpDownload(string path, string downloadFilePath, int range)
        {
            // Same retry and proxy-flip pattern as the other public methods, but only web errors
            // are checked, because this download path does no checksum test.
            MethodBase method = MethodBase.GetCurrentMethod();

            BzResponse response = null;

            // 設定に基づいて通信エラーの場合はリトライする
            for (int i = 0; i < requestRetryCount + 1; i++)
            {
                response = HttpDownloadBody(path, downloadFilePath, range);
                if (!response.HasWebError())
                {
                    return response;
                }
                else if (IsConnectRetryEnable(response) && i < requestRetryCount)
                {
                    NcLogger.Information(method, "{0}回目のリトライを実行", i + 1);
                    Thread.Sleep(requestRetryInterval);
                    continue;
                }
                else
                {
                    break;
                }
            }

            // 設定に基づいてプロキシ設定の状態を変更する
            if (IsChangeProxyRetryEnable(response))
            {
                NcLogger.Information(method, "プロキシ設定を変更してリトライ");
                bool success = false;
                this.tryChangeProxy = true;
                try
                {
                    BzResponse response2 = HttpDownloadBody(path, downloadFilePath, range);
                    if (!response2.HasWebError())
                    {
                        response = response2;
                        success = true;
                    }
                }
                finally
                {
                    if (!success)
                    {
                        RevertProxySetting();
                    }
                    this.tryChangeProxy = false;
                }
            }
            else
            {
                NcLogger.Information(method, "プロキシ設定を変更してのリトライは無し");
            }

            return response;
        }

        /// <summary>
        /// HTTPで受信する
        /// </summary>
        /// <param name="path">URLのパスの部分</param>
        /// <param name="downloadFilePath">ダウンロード先完全修飾名</param>
        /// <param name="range">ファイルのサイズ（ダウンロード再開処理で使用する場合はサイズを指定する。それ以外は0を指定する。）</param>
        /// <returns>Webサーバとの通信結果</returns>
        private BzResponse HttpDownloadBody(string path, string downloadFilePath, int range)
        {
            // Sends a POST with no body to the URL, optionally with a Range header and the stored
            // server credentials, and writes every 200/206 reply to the file whatever its content
            // type. No file name or checksum is taken from the reply.
            MethodBase method = MethodBase.GetCurrentMethod();
            BzResponse bzResponse = new BzResponse();

            // サーバーから配布物を送信(HTTP POST)
            string url = CreateUrl(path);
            HttpWebRequest request = CreateHttpWebRequest(url);
            request.Method = "POST";
            // This request declares no content type or length for itself; the Accept value is the
            // only form-related header set.
            request.Accept = "application/x-www-form-urlencoded";
            request.AutomaticDecompression = DecompressionMethods.GZip;
            if (range > 0)
            {
                request.AddRange(range);
            }
            // Credentials exist only after SetUpdateServerCredential has been called; until then
            // the request goes without them.
            if (serverCredential != null)
            {//サーバ認証情報をセット（EX300認証）
                request.Credentials = serverCredential;
            }

            try
            {
                using (HttpWebResponse webResponse = (HttpWebResponse)request.GetResponse())
                {
                    NcLogger.Information(method, "ContentType:{0} StatusCode:{1} ContentLength:{2}",
                        webResponse.ContentType, webResponse.StatusCode, webResponse.ContentLength);
                    bzResponse.HttpStatusCode = webResponse.StatusCode;

                    if (webResponse.StatusCode == HttpStatusCode.OK || webResponse.StatusCode == HttpStatusCode.PartialContent)
                    {
                        GetLocalIpAddress();
                        // ダウンロードファイルをファイル名で保存
                        long size = 0;
                        using (Stream input = webResponse.GetResponseStream())
                        {
                            // As in the XML download, a 206 reply appends to the existing file and
                            // a 200 reply recreates it.
                            using (FileStream fs = new FileStream(downloadFilePath, webResponse.StatusCode == HttpStatusCode.PartialContent ? FileMode.OpenOrCreate : FileMode.Create))
                            {
                                if (webResponse.StatusCode == HttpStatusCode.PartialContent)
                                {
                                    // 途中から再開の場合は追記モードとする
                                    fs.Seek(0, SeekOrigin.End);
                                }
                                byte[] buf = new byte[this.downloadBufferSize];
                                int len = 0;
                                while (true)
                                {
                                    len = input.Read(buf, 0, buf.Length);
                                    size += len;
                                    if (len == 0)
                                    {
                                        break;
                                    }
                                    fs.Write(buf, 0, len);
                                }
                            }
                        }

                        NcLogger.Trace(method, "ダウンロードしたファイルの合計サイズ:{0}", size);
                        bzResponse.Result = true;
                        bzResponse.DownloadFileSize = size;
                        bzResponse.Downloaded = true;
                    }
                    else
                    {
                        bzResponse.Result = false;
                    }
                }
            }
            catch (WebException ex)
            {
                NcLogger.Error(ex);
                bzResponse.SetException(ex);
            }

            return bzResponse;
        }

        /// <summary>
        /// HTTPでアップロードする
        /// </summary>
        /// <param name="path">URLのパスの部分</param>
        /// <param name="doc">POSTデータ</param>
        /// <param name="fileList">アップロードファイルの一覧</param>
        /// <param name="responseString">サーバからのレスポンスの内容</param>
        /// <returns>Webサーバとの通信結果</returns>
        public virtual BzResponse HttpUpload(string path, XmlDocument doc, List<string> fileList, out string responseString)
        {
            // Retries HttpUploadBody with the same rules as HttpPost, but with no 500/503
            // short-circuit. Each attempt reopens and resends every file in full.
            MethodBase method = MethodBase.GetCurrentMethod();

            BzResponse response = null;
            responseString = string.Empty;

            // 設定に基づいて通信エラーの場合はリトライする
            for (int i = 0; i < requestRetryCount + 1; i++)
            {
                response = HttpUploadBody(path, doc, fileList, out responseString);
                if (!response.HasWebError())
                {
                    return response;
                }
                else if (IsConnectRetryEnable(response) && i < requestRetryCount)
                {
                    NcLogger.Information(method, "{0}回目のリトライを実行", i + 1);
                    Thread.Sleep(requestRetryInterval);
                    continue;
                }
                else
                {
                    break;
                }
            }

            // 設定に基づいてプロキシ設定の状態を変更する
            if (IsChangeProxyRetryEnable(response))
            {
                NcLogger.Information(method, "プロキシ設定を変更してリトライ");
                bool success = false;
                this.tryChangeProxy = true;
                try
                {
                    BzResponse response2 = HttpUploadBody(path, doc, fileList, out responseString);
                    if (!response2.HasWebError())
                    {
                        response = response2;
                        success = true;
                    }
                }
                finally
                {
                    if (!success)
                    {
                        RevertProxySetting();
                    }
                    this.tryChangeProxy = false;
                }
            }
            else
            {
                NcLogger.Information(method, "プロキシ設定を変更してのリトライは無し");
            }

            return response;
        }

        /// <summary>
        /// HTTPでアップロードする （キーファイル送信処理）
        /// </summary>
        /// <param name="path">URLのパスの部分</param>
        /// <param name="doc">POSTデータ</param>
        /// <param name="fileList">アップロードファイルの一覧</param>
        /// <param name="responseString">サーバからのレスポンスの内容</param>
        /// <returns>Webサーバとの通信結果</returns>
        private BzResponse HttpUploadBody(string path, XmlDocument doc, List<string> fileList, out string responseString)
        {
            // Streams one multipart body: the XML part, then one part per file, then the closing
            // boundary. The body is written directly to the request stream, so ContentLength is
            // calculated in advance and must equal the bytes actually written.
            MethodBase method = MethodBase.GetCurrentMethod();
            responseString = string.Empty;
            BzResponse bzResponse = new BzResponse();
            TraceXml(doc);

            string boundary = DateTime.Now.Ticks.ToString("x");
            // The closing boundary is left off here because the file parts follow the XML part; it
            // is written once at the end instead.
            string requestData = CreatePostData(doc.OuterXml, boundary, false);
            byte[] postDataXml = Encoding.UTF8.GetBytes(requestData);
            long contentSize = postDataXml.Length;

            List<byte[]> paramList = new List<byte[]>();
            // The start line is "--boundary" plus a newline. The end marker "--boundary--" has no
            // trailing newline. The newline after each file's bytes separates it from the next
            // boundary.
            byte[] startData = Encoding.UTF8.GetBytes(string.Format("--{0}{1}", boundary, Environment.NewLine));
            byte[] endData = Encoding.UTF8.GetBytes(string.Format("--{0}--", boundary));
            byte[] crlfData = Encoding.UTF8.GetBytes(Environment.NewLine);
            // A null list sends only the XML part followed by the closing boundary.
            if (fileList != null)
            {
                for (int i = 0; i < fileList.Count; i++)
                {
                    NcLogger.Trace(method, "アップロード対象ファイル:{0}", fileList[i]);
                    string fileName = System.IO.Path.GetFileName(fileList[i]);
                    StringBuilder sbFormFile = new StringBuilder();
                    // Field names are indexed formFiles[0], formFiles[1] and so on, in list order.
                    // Only the file name is sent, never the directory.
                    sbFormFile.AppendLine(string.Format("Content-Disposition: form-data; name=\"formFiles[{0}]\"; filename=\"{1}\"", i, fileName));
                    sbFormFile.AppendLine("Content-Type: application/octet-stream");
                    sbFormFile.AppendLine("Content-Transfer-Encoding: binary");
                    sbFormFile.AppendLine();
                    byte[] postParam = Encoding.UTF8.GetBytes(sbFormFile.ToString());
                    // 送信予定サイズを算定
                    contentSize += startData.Length + postParam.Length + (new FileInfo(fileList[i])).Length + crlfData.Length;

                    paramList.Add(postParam);
                }
            }
            contentSize += endData.Length;

            HttpWebRequest request = CreateHttpWebRequest(path, boundary, contentSize);
            try
            {
                using (Stream stream = request.GetRequestStream())
                {
                    stream.Write(postDataXml, 0, postDataXml.Length);
                    // The null check is repeated because the list may be null while the closing
                    // boundary must still be written.
                    for (int i = 0; fileList != null && i < fileList.Count; i++)
                    {
                        // ファイルをアップロード
                        using (FileStream file = new FileStream(fileList[i], FileMode.Open, FileAccess.Read))
                        {
                            stream.Write(startData, 0, startData.Length);
                            stream.Write(paramList[i], 0, paramList[i].Length);

                            byte[] data = new byte[this.uploadBufferSize];
                            int len = 0;
                            while (true)
                            {
                                len = file.Read(data, 0, data.Length);
                                if (len == 0)
                                {
                                    break;
                                }
                                stream.Write(data, 0, len);
                            }
                            stream.Write(crlfData, 0, crlfData.Length);
                        }
                    }
                    // 終了
                    stream.Write(endData, 0, endData.Length);
                }

                using (HttpWebResponse webResponse = (HttpWebResponse)request.GetResponse())
                {
                    NcLogger.Information(method, "ContentType:{0} StatusCode:{1} ContentLength:{2}",
                        webResponse.ContentType, webResponse.StatusCode, webResponse.ContentLength);
                    bzResponse.HttpStatusCode = webResponse.StatusCode;

                    if (webResponse.StatusCode == HttpStatusCode.OK)
                    {
                        GetLocalIpAddress();
                        responseString = GetResponseString(webResponse);
                        bzResponse.Result = true;
                    }
                    else
                    {
                        bzResponse.Result = false;
                    }
                }
            }
            catch (WebException ex)
            {
                NcLogger.Error(ex);
                bzResponse.SetException(ex);
            }
            return bzResponse;
        }

        /// <summary>
        /// ヘッダ情報を取得する
        /// </summary>
        /// <param name="path">URLのパスの部分</param>
        /// <param name="headerName">ヘッダー名</param>
        /// <param name="headerValue">取得結果</param>
        /// <returns>Webサーバとの通信結果</returns>
        public virtual BzResponse HttpGetHeaderValue(string path, string headerName, out string headerValue)
        {
            // Retries the header read with the same rules as HttpPost, minus the 500/503
            // short-circuit. headerValue ends up holding the value from the last attempt made.
            MethodBase method = MethodBase.GetCurrentMethod();

            headerValue = string.Empty;
            BzResponse response = null;

            // 設定に基づいて通信エラーの場合はリトライする
            for (int i = 0; i < requestRetryCount + 1; i++)
            {
                response = HttpGetHeaderValueBody(path, headerName, out headerValue);
                if (!response.HasWebError())
                {
                    return response;
                }
                else if (IsConnectRetryEnable(response) && i < requestRetryCount)
                {
                    NcLogger.Information(method, "{0}回目のリトライを実行", i + 1);
                    Thread.Sleep(requestRetryInterval);
                    continue;
                }
                else
                {
                    break;
                }
            }

            // 設定に基づいてプロキシ設定の状態を変更する
            if (IsChangeProxyRetryEnable(response))
            {
                NcLogger.Information(method, "プロキシ設定を変更してリトライ");
                bool success = false;
                this.tryChangeProxy = true;
                try
                {
                    BzResponse response2 = HttpGetHeaderValueBody(path, headerName, out headerValue);
                    if (!response2.HasWebError())
                    {
                        response = response2;
                        success = true;
                    }
                }
                finally
                {
                    if (!success)
                    {
                        RevertProxySetting();
                    }
                    this.tryChangeProxy = false;
                }
            }
            else
            {
                NcLogger.Information(method, "プロキシ設定を変更してのリトライは無し");
            }

            return response;
        }

        /// <summary>
        /// ヘッダ情報を取得する
        /// </summary>
        /// <param name="path">URLのパスの部分</param>
        /// <param name="headerName">ヘッダー名</param>
        /// <param name="headerValue">取得結果</param>
        /// <returns>Webサーバとの通信結果</returns>
        private BzResponse HttpGetHeaderValueBody(string path, string headerName, out string headerValue)
        {
            // Issues a plain GET and copies one response header. The body is never read.
            MethodBase method = MethodBase.GetCurrentMethod();

            headerValue = string.Empty;
            BzResponse bzResponse = new BzResponse();

            HttpWebRequest request = CreateHttpWebRequestGet(path);

            try
            {
                using (HttpWebResponse webResponse = (HttpWebResponse)request.GetResponse())
                {
                    NcLogger.Information(method, "ContentType:{0} StatusCode:{1} ContentLength:{2}",
                        webResponse.ContentType, webResponse.StatusCode, webResponse.ContentLength);
                    bzResponse.HttpStatusCode = webResponse.StatusCode;

                    if (webResponse.StatusCode == HttpStatusCode.OK)
                    {
                        GetLocalIpAddress();
                        // WebHeaderCollection returns null for an absent header, so on a 200 reply
                        // without that header headerValue is null rather than empty.
                        headerValue = webResponse.Headers[headerName];
                        bzResponse.Result = true;
                    }
                    else
                    {
                        bzResponse.Result = false;
                    }
                }
            }
            catch (WebException ex)
            {
                NcLogger.Error(ex);
                bzResponse.SetException(ex);
            }

            return bzResponse;
        }

        #endregion メソッド(public)

        #region メソッド(private)

        /// <summary>
        /// POSTデータのリクエストボディを作成する
        /// </summary>
        /// <param name="xmlData">リクエストデータ</param>
        /// <param name="boundary">バウンダリ文字列</param>
        /// <param name="endBoundary">終了バウンダリを追加する場合はtrue、追加しない場合はfalse</param>
        /// <returns>POSTデータのリクエストボディ</returns>
        private string CreatePostData(string xmlData, string boundary, bool endBoundary)
        {
            // Produces, with Environment.NewLine between lines: "--B", the Content-Disposition
            // line for the form field requestData, a blank line, the XML and its newline, then
            // "--B--" only when endBoundary is true.
            StringBuilder sbRequest = new StringBuilder();
            sbRequest.AppendLine(string.Format("--{0}", boundary));
            sbRequest.AppendLine("Content-Disposition: form-data; name=\"requestData\"");
            sbRequest.AppendLine();
            sbRequest.AppendLine(xmlData);
            if (endBoundary)
            {
                sbRequest.Append(string.Format("--{0}--", boundary));
            }
            return sbRequest.ToString();
        }

        /// <summary>
        /// HTTPリクエストを作成する
        /// </summary>
        /// <param name="path">URLのパスの部分</param>
        /// <param name="boundary">バウンダリ文字列</param>
        /// <param name="size">リクエストボディの長さ</param>
        /// <returns>HTTPリクエスト</returns>
        private HttpWebRequest CreateHttpWebRequest(string path, string boundary, long size)
        {
            // Every multipart POST goes through here. The caller passes the exact body byte count,
            // because ContentLength must be set before the request stream is opened.
            MethodBase method = MethodBase.GetCurrentMethod();

            string url = CreateUrl(path);
            HttpWebRequest request = CreateHttpWebRequest(url);
            request.Method = "POST";
            request.Accept = "application/xml";
            request.ContentType = string.Format("multipart/form-data; boundary={0}", boundary);
            request.ContentLength = size;
            // Lets the runtime decompress gzip replies transparently, so stream readers and file
            // writers see the plain bytes.
            request.AutomaticDecompression = DecompressionMethods.GZip;

            return request;
        }

        /// <summary>
        /// HTTPリクエストを作成する（GETメソッド）
        /// </summary>
        /// <param name="path">URLのパスの部分</param>
        /// <returns>HTTPリクエスト</returns>
        private HttpWebRequest CreateHttpWebRequestGet(string path)
        {
            // Accept, content type and length are left unset, which a GET without a body does not
            // need.
            string url = CreateUrl(path);
            HttpWebRequest request = CreateHttpWebRequest(url);
            request.Method = "GET";

            return request;
        }

        /// <summary>
        /// HTTPリクエストのベースを作成する
        /// </summary>
        /// <param name="url">URL</param>
        /// <returns>HTTPリクエストのベース</returns>
        private HttpWebRequest CreateHttpWebRequest(string url)
        {
            // Common setup for every request: user agent, timeout, keep-alive, proxy, then a
            // connection group unique to this process and thread.
            MethodBase method = MethodBase.GetCurrentMethod();
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.UserAgent = ServerIFUtil.CreateUserAgentString();

            // A timeout of 0 or less leaves the HttpWebRequest default in place.
            if (httpTimeout > 0)
            {
                request.Timeout = httpTimeout;
            }

            // Reads the calling thread's [ThreadStatic] copy, so keep-alive depends on the thread
            // that builds the request.
            if (BzWebClient.keepAliveEnabled)
            {
                if (sevicePointMaxIdleTime.HasValue)
                {
                    // ServicePoint objects are shared per host across the process, so these values
                    // also affect other requests to the same server.
                    request.ServicePoint.MaxIdleTime = sevicePointMaxIdleTime.Value;
                    request.ServicePoint.ConnectionLeaseTimeout = sevicePointMaxIdleTime.Value;
                }
                request.KeepAlive = true;
                NcLogger.Information(MethodBase.GetCurrentMethod(), "KeepAlive=true");
            }
            else
            {
                request.KeepAlive = false;
            }

            // SetProxy may also swap the instance's proxy setting when tryChangeProxy is set.
            SetProxy(ref request);

            // For example, process "app" on managed thread 12 gives "app-12". Threads therefore do
            // not share pooled connections, and one group can be closed alone.
            string cgn = string.Format("{0}-{1}", ProcessUtil.GetCurrentProsessName(), Thread.CurrentThread.ManagedThreadId);
            request.ConnectionGroupName = cgn;

            // 通信中であるのにMaxIdelTimeを超えた場合は、接続をクリアする。
            NcLogger.Trace(method, "IdleSince:{0} CurrentConnections:{1}", request.ServicePoint.IdleSince, request.ServicePoint.CurrentConnections);
            // Closes this thread's group when open connections have been idle past MaxIdleTime.
            // For example, IdleSince 10:00:00 with MaxIdleTime 100000 ms ends at 10:01:40, so a
            // request built at 10:02:00 closes the group first.
            if (request.ServicePoint.CurrentConnections > 0)
            {
                DateTime now = DateTime.Now;
                DateTime iddleEndTime = request.ServicePoint.IdleSince.Add(TimeSpan.FromMilliseconds(request.ServicePoint.MaxIdleTime));
                if (now > iddleEndTime)
                {
                    NcLogger.Information(method, "CloseConnectionGroupで接続を破棄する。IdleSince:{0} CurrentConnections:{1}", request.ServicePoint.IdleSince, request.ServicePoint.CurrentConnections);
                    try
                    {
                        request.ServicePoint.CloseConnectionGroup(cgn);
                        NcLogger.Trace(method, "CloseConnectionGroup実行後のCurrentConnections:{0}", request.ServicePoint.CurrentConnections);
                    }
                    catch (Exception ex)
                    {
                        NcLogger.Error(method, "CloseConnectionGroupエラー:{0}", ex.Message);
                    }
                }
            }

            return request;
        }


        /// <summary>
        /// URLを作成する
        /// </summary>
        /// <param name="path">URLのパスの部分</param>
        /// <returns>URL</returns>
        private string CreateUrl(string path)
        {
            if (path.StartsWith("/"))
            {
                return string.Format("{0}{1}", baseUrl, path.Substring(1));
            }
            else
            {
                return string.Format("{0}{1}", baseUrl, path);
            }
        }

        /// <summary>
        /// HTTPリクエストにプロキシ情報を設定する
        /// </summary>
        /// <param name="req">HTTPリクエスト</param>
        private void SetProxy(ref HttpWebRequest req)
        {
            // Picks the request proxy: ignoreProxy or the system-proxy flag uses the system proxy;
            // otherwise a registry-based URL (flipped setting only), then an explicit URL and
            // port, else no proxy. When tryChangeProxy is set, the flipped setting is installed
            // first.
            MethodBase method = MethodBase.GetCurrentMethod();

            // リトライ時にプロキシ設定を変更する場合は、リトライ時の設定を取得する
            if (tryChangeProxy)
            {
                ProxySetting retrySetting = GetRetryProxySetting();
                // The previous setting is kept so a failed flipped attempt can be undone by
                // RevertProxySetting.
                lastProxySetting = proxySetting;
                proxySetting = retrySetting;
            }

            if (proxySetting.ignoreProxy)
            {
                NcLogger.Debug(method, "proxy ignoreProxy");
                req.Proxy = WebRequest.GetSystemWebProxy();
            }
            else if (proxySetting.useProxy)
            {
                if (proxySetting.useIE)
                {
                    NcLogger.Debug(method, "proxy useIE");
                    req.Proxy = WebRequest.GetSystemWebProxy();
                }
                else
                {
                    // useRegIESetting is set true only by GetRetryProxySetting, so this branch is
                    // taken only during or after a proxy-flipped attempt.
                    if (proxySetting.useRegIESetting &&
                        !string.IsNullOrEmpty(proxySetting.ieProxySettingUrl) && proxySetting.ieProxySettingPort != 0)
                    {
                        Uri url = new Uri(string.Format("http://{0}:{1}/", proxySetting.ieProxySettingUrl, proxySetting.ieProxySettingPort));

                        NcLogger.Debug(method, "proxy url:{0}", url.ToString());
                        WebProxy proxyObj = new WebProxy(url);
                        req.Proxy = proxyObj;
                    }
                    else if (!string.IsNullOrEmpty(proxySetting.proxyUrl) && proxySetting.proxyPort != 0)
                    {
                        Uri url = new Uri(string.Format("http://{0}:{1}/", proxySetting.proxyUrl, proxySetting.proxyPort));

                        NcLogger.Debug(method, "proxy url:{0}", url.ToString());
                        WebProxy proxyObj = new WebProxy(url);

                        if (!string.IsNullOrEmpty(proxySetting.proxyUser))
                        {
                            // The password is fetched afresh for every request that uses an
                            // explicit proxy with a user name.
                            string proxyPassword = NetworkUtil.GetMyProxyPassword();

                            proxyObj.Credentials = new NetworkCredential(proxySetting.proxyUser, proxyPassword);
                        }
                        req.Proxy = proxyObj;
                    }
                    else
                    {
                        NcLogger.Trace(method, "プロキシを使用する設定だが、プロキシ不定のため、プロキシ無しとする");
                        // useProxy is on but neither URL source is complete, so the request goes
                        // direct.
                        req.Proxy = null;
                    }
                }
            }
            else
            {
                NcLogger.Debug(method, "proxy none");
                req.Proxy = null;
            }
        }

        /// <summary>
        /// リトライ時のプロキシ設定を取得する
        /// </summary>
        /// <returns>プロキシ設定</returns>
        private ProxySetting GetRetryProxySetting()
        {
            // Builds the opposite of the current choice. A proxy in use becomes no proxy. No proxy
            // becomes, in order of preference: the system proxy in an offline environment, the
            // registry-held URL and port, or the explicit URL, port and user. If none applies, the
            // result is again no proxy. ignoreProxy is always false in the result.
            MethodBase method = MethodBase.GetCurrentMethod();

            ProxySetting retrySetting = new ProxySetting();
            if (proxySetting.useProxy)
            {
                NcLogger.Information(method, "リトライ＝プロキシ無し");
                retrySetting.useProxy = false;
            }
            else
            {
                retrySetting.useProxy = true;
                // プロキシ設定前がない場合は、プロキシ設定する。（他の設定はない）
                if (NcEnvironment.IsOfflineEnvironment())
                {
                    // オフライン環境では、SystemWebProxyを設定する
                    NcLogger.Information(method, "リトライ＝SystemWebProxy");
                    retrySetting.useIE = true;
                }
                else if (!string.IsNullOrEmpty(proxySetting.ieProxySettingUrl) && proxySetting.ieProxySettingPort != 0)
                {
                    NcLogger.Information(method, "リトライ＝IE設定のプロキシ情報 proxyUrl:{0} Port:{1}", proxySetting.ieProxySettingUrl, proxySetting.ieProxySettingPort);
                    retrySetting.useRegIESetting = true;
                    retrySetting.ieProxySettingUrl = proxySetting.ieProxySettingUrl;
                    retrySetting.ieProxySettingPort = proxySetting.ieProxySettingPort;
                }
                else if (!string.IsNullOrEmpty(proxySetting.proxyUrl) && proxySetting.proxyPort != 0)
                {
                    NcLogger.Information(method, "リトライ＝プロキシ設定のプロキシURL、ポート");
                    retrySetting.proxyUrl = proxySetting.proxyUrl;
                    retrySetting.proxyPort = proxySetting.proxyPort;
                    retrySetting.proxyUser = proxySetting.proxyUser;
                }
                else
                {
                    NcLogger.Error(method, "リトライ不可");
                    retrySetting.useProxy = false;
                }
            }
            return retrySetting;
        }

        /// <summary>
        /// リトライ時の変更したプロキシ設定を取消する
        /// </summary>
        private void RevertProxySetting()
        {
            // Restores the setting saved by SetProxy and clears the saved copy, so a second revert
            // would set proxySetting to null.
            this.proxySetting = this.lastProxySetting;
            this.lastProxySetting = null;
        }

        /// <summary>
        /// 接続エラーなどが発生した場合にプロキシ設定（無し/有り）を変更してリトライ可能か判定する
        /// コールする出力結果処理が異なるので、変更する場合は注意すること。
        /// </summary>
        /// <param name="response">レスポンス</param>
        /// <returns>リトライ要求 可否</returns>
        private bool IsChangeProxyRetryEnable(BzResponse response)
        {
            // Allows one proxy-flipped attempt only when the feature is on and the proxy is not
            // ignored. When no proxy is used, outside an offline environment, at least one
            // complete URL/port pair must exist to switch to. The failure must then be one of four
            // connection-level statuses or HTTP 407.
            if (changeProxyEnableFlag && !proxySetting.ignoreProxy)
            {
                // プロキシ設定がある場合は、プロキシ設定しない（なし：プロキシ有り）でリトライする
                // プロキシ設定などがない場合でも、プロキシ設定するでリトライする
                if (!this.proxySetting.useProxy && !NcEnvironment.IsOfflineEnvironment())
                {
                    if (string.IsNullOrEmpty(this.proxySetting.ieProxySettingUrl) || this.proxySetting.ieProxySettingPort == 0)
                    {
                        if (string.IsNullOrEmpty(this.proxySetting.proxyUrl) || this.proxySetting.proxyPort == 0)
                        {
                            // プロキシ要求不可
                            return false;
                        }
                    }
                }

                // WebErrorStatus is checked for null first, since a response with only an HTTP
                // status has no transport status to cast.
                if (response.WebErrorStatus != null)
                {
                    WebExceptionStatus status = (WebExceptionStatus)response.WebErrorStatus;
                    if (status == WebExceptionStatus.ConnectFailure			// 指定されたリモート サービス ポイントへの接続を確立しようとしたか、または既存の接続に障害が発生しました。 
                        || status == WebExceptionStatus.NameResolutionFailure	            // 名前サーバ (DNS) のアドレス解決を実行できません。
                        || status == WebExceptionStatus.ProxyNameResolutionFailure	        // プロキシ名の解決に失敗しました。
                        || status == WebExceptionStatus.RequestProhibitedByProxy	        // プロキシで要求が拒否されました。
                        )
                    {
                        return true;
                    }
                }
                // 407 means the proxy demanded authentication, so switching proxy, e.g. going
                // direct, may get past it.
                if (response.HttpStatusCode == HttpStatusCode.ProxyAuthenticationRequired)   // プロキシの認証に必要 
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 接続エラーが発生した場合に接続リトライの判定をする
        /// </summary>
        /// <param name="response">レスポンス</param>
        /// <returns>リトライ要求 可否</returns>
        private bool IsConnectRetryEnable(BzResponse response)
        {
            // Covers connect, name-resolution, proxy-refusal, send and receive failures, plus HTTP
            // 503 and checksum errors. A transport timeout (WebExceptionStatus.Timeout) is not
            // listed, so a timed-out request is not retried.
            if (response.WebErrorStatus != null)
            {
                WebExceptionStatus status = (WebExceptionStatus)response.WebErrorStatus;
                if (status == WebExceptionStatus.ConnectFailure		    // 接続の確立に失敗
                    || status == WebExceptionStatus.NameResolutionFailure	// 名前解決ができない
                    || status == WebExceptionStatus.ProxyNameResolutionFailure	// プロキシ名が解決できない
                    || status == WebExceptionStatus.RequestProhibitedByProxy    // リクエストがプロキシで拒否された
                    || status == WebExceptionStatus.SendFailure             // Requestの送信中にエラー
                    || status == WebExceptionStatus.ReceiveFailure          // Responseの受信中にエラー
                    )
                {
                    return true;
                }
            }

            // HttpPost and HttpPostAndGetIP retry 503 in their loops but then return it without
            // trying a proxy change.
            if (response.HttpStatusCode == HttpStatusCode.ServiceUnavailable)
            {
                // ServiceUnavailableは、メンテナンス中など。
                return true;
            }

            if (response.IsCheckSumError())
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// HTTPレスポンスから文字列を取得する
        /// </summary>
        /// <param name="webResponse">HTTPレスポンス</param>
        /// <returns>文字列</returns>
        static string GetResponseString(HttpWebResponse webResponse)
        {
            // Reads the whole body as UTF-8 whatever charset the reply declares, and logs a masked
            // copy only when information logging is on.
            MethodBase method = MethodBase.GetCurrentMethod();
            string response = null;
            using (Stream stream = webResponse.GetResponseStream())
            {
                using (StreamReader sr = new StreamReader(stream, Encoding.UTF8))
                {
                    response = sr.ReadToEnd();
                    if (NcLogger.ValidInformation())
                    {
                        NcLogger.Information(method, "サーバのレスポンス:{0}", MaskResponseString(response));
                    }
                }
            }
            return response;
        }

        /// <summary>
        /// Masks only replies containing the marker text. It parses a separate XmlDocument copy, so
        /// the string returned by GetResponseString to callers is never altered. Parse failures are
        /// logged and the input is returned as is.
        /// </summary>
        private static string MaskResponseString(string response)
        {
            try
            {
                if (response.Contains("GET_UPDATE_MODULE_LIST"))
                {
                    // アップデートサーバのURLと認証情報をマスクする
                    using (StringReader sr = new StringReader(response))
                    {
                        XmlDocument xdoc = new XmlDocument();
                        xdoc.Load(sr);
                        MaskXmlNodeText(xdoc, "//update_server_url");
                        MaskXmlNodeText(xdoc, "//auth_id");
                        MaskXmlNodeText(xdoc, "//auth_password");
                        using (StringWriter sw = new StringWriter())
                        {
                            xdoc.Save(sw);
                            return sw.ToString();
                        }
                    }
                }
                else
                {
                    // 元の情報をそのまま返す
                    return response;
                }
            }
            catch (Exception ex)
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(), "MaskResponseStringでエラー：{0}", ex.Message);
                // 元の情報をそのまま返す
                return response;
            }
        }
        /// <summary>
        /// Only the first matching element is replaced with "XXXX"; later elements with the same
        /// name keep their text.
        /// </summary>
        private static void MaskXmlNodeText(XmlDocument xmlDocument, string xpath)
        {
            var nodes = xmlDocument.SelectNodes(xpath);
            if (nodes.Count > 0)
            {
                nodes[0].InnerText = "XXXX";
            }
        }

        /// <summary>
        /// ダウンロードファイル名を取得する
        /// </summary>
        /// <param name="webResponse">HTTPレスポンス</param>
        /// <returns>ダウンロードファイル名</returns>
        private static string GetDownloadFileName(HttpWebResponse webResponse)
        {
            // Extracts the quoted filename from Content-Disposition. For example, 'attachment;
            // filename="a.zip"' splits into "attachment" and ' filename="a.zip"'. The match at
            // index 1 leaves 'a.zip"', and trimming the quote gives "a.zip". The parameter must be
            // preceded by at least one character in its segment, as the usual space after ';' is.
            try
            {
                // HTTPレスポンスでダウンロードファイル名を受信する
                string dispo = webResponse.Headers["Content-disposition"];
                if (!string.IsNullOrEmpty(dispo))
                {
                    string[] disponench = dispo.Split(';');
                    foreach (string content in disponench)
                    {
                        int position = content.IndexOf("filename=\"");
                        if (position > 0)
                        {
                            // 10 is the length of 'filename="', so the substring starts at the
                            // first character of the name.
                            dispo = content.Substring(position + 10);
                            dispo = dispo.TrimEnd('"');
                            NcLogger.Trace(MethodBase.GetCurrentMethod(), "DownloadFileName:{0}", dispo);
                            return dispo;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                NcLogger.Error(ex);
            }
            return null;
        }

        /// <summary>
        /// サーバURLを補完する
        /// </summary>
        private void ComplementServerUrl()
        {
            // An empty or null URL is left as it is; any other URL gains exactly one trailing "/"
            // if it lacks one.
            if (!string.IsNullOrEmpty(baseUrl) && !baseUrl.EndsWith("/"))
            {
                baseUrl += "/";
            }
        }

        /// <summary>
        /// ローカルIPを取得する
        /// </summary>
        private void GetLocalIpAddress()
        {
            // Runs only when the caller asked for it and no address is cached yet. Once found, the
            // address is never refreshed unless the caller clears LocalIpAddress.
            if (!this.TryGetLocalIpAddress || !string.IsNullOrEmpty(this.LocalIpAddress))
            {
                return;
            }

            NcLogger.Information(MethodBase.GetCurrentMethod(), "接続中のローカルIPアドレスの取得を開始");

            try
            {
                // Uri.Port supplies the scheme default (80 for http, 443 for https) when the URL
                // gives no port, so the port comparison below still works.
                Uri url = new Uri(this.ServerURL);

                // DNSの情報を取得する
                IPHostEntry ipHostEntry = Dns.GetHostEntry(url.Host);

                // 全てのTPCコネクションを取得する.
                TcpConnectionInformation[] connections = IPGlobalProperties.GetIPGlobalProperties().GetActiveTcpConnections();

                foreach (TcpConnectionInformation connection in connections)
                {
                    NcLogger.Information(MethodBase.GetCurrentMethod(), "RemoteEndPoint {0}:{1}  LocalEndPoint {2}:{3}", connection.RemoteEndPoint.Address, connection.RemoteEndPoint.Port, connection.LocalEndPoint.Address, connection.LocalEndPoint.Port);
                    if (connection.RemoteEndPoint.Port == url.Port && connection.LocalEndPoint.AddressFamily == AddressFamily.InterNetwork && connection.LocalEndPoint.Address.ToString() != "127.0.0.1")
                    {
                        foreach (IPAddress addr in ipHostEntry.AddressList)
                        {
                            if (addr.AddressFamily == AddressFamily.InterNetwork && addr.ToString() == connection.RemoteEndPoint.Address.ToString())
                            {
                                this.LocalIpAddress = connection.LocalEndPoint.Address.ToString();
                                NcLogger.Information(MethodBase.GetCurrentMethod(), "接続中のローカルIPアドレスを取得:{0}", this.LocalIpAddress);
                                return;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // DNS or TCP table errors are only logged; LocalIpAddress stays empty and the
                // request result is unaffected.
                NcLogger.Error(MethodBase.GetCurrentMethod(), "GetLocalIpAddressエラー:{0}", ex.Message);
            }

            return;
        }




        /// <summary>
        /// リクエストボディのトレースを行う
        /// </summary>
        /// <param name="doc">リクエストボディ</param>
        private void TraceXml(XmlDocument doc)
        {
            // Serialises the request XML only when information logging is on; any failure is
            // swallowed so tracing cannot break a request.
            if (NcLogger.ValidInformation())
            {
                try
                {
                    using (StringWriterUTF8 sw = new StringWriterUTF8())
                    {
                        doc.Save(sw);
                        string dockString = sw.ToString();
                        NcLogger.Information(MethodBase.GetCurrentMethod(), dockString);
                    }
                }
                catch { }
            }
        }

        /// <summary>
        /// StringWriter reports UTF-16 by default, and XmlDocument.Save writes that encoding into
        /// the XML declaration; overriding Encoding makes the traced declaration say utf-8.
        /// </summary>
        internal class StringWriterUTF8 : StringWriter
        {
            public override Encoding Encoding { get { return Encoding.UTF8; } }
        }

        /// <summary>
        /// Mutable holder for one proxy choice. BzWebClient replaces the whole instance when
        /// flipping proxies instead of editing fields, so the saved previous setting stays intact.
        /// </summary>
        internal class ProxySetting
        {
            /// <summary>
            /// プロキシを使用する場合はtrue
            /// </summary>
            public bool useProxy;

            /// <summary>
            /// IEの設定を使用する場合はtrue
            /// </summary>
            public bool useIE;

            /// <summary>
            /// プロキシ設定を無視する場合はtrue
            /// </summary>
            public bool ignoreProxy;

            /// <summary>
            /// プロキシ情報をレジストリに設定されているIE設定情報で接続する場合はtrue
            /// </summary>
            public bool useRegIESetting;

            /// <summary>
            /// プロキシサーバ
            /// </summary>
            public string proxyUrl;

            /// <summary>
            /// プロキシサーバポート
            /// </summary>
            public uint proxyPort;

            /// <summary>
            /// プロキシサーバユーザ
            /// </summary>
            public string proxyUser;

            /// <summary>
            /// プロキシサーバのIE設定 サーバアドレス
            ///  </summary>
            public string ieProxySettingUrl;

            /// <summary>
            /// プロキシサーバのIE設定 ポート
            /// </summary>
            public uint ieProxySettingPort;

            /// <summary>
            /// プロキシ情報を複製する（リトライ時に同じプロキシ情報を使用する場合に使用する）
            /// </summary>
            /// <returns>プロキシ情報</returns>
            public ProxySetting Clone()
            {
                // Copies every field. All are value types or immutable strings, so the copy is
                // independent of the source.
                return new ProxySetting
                {
                    useProxy = this.useProxy,
                    useIE = this.useIE,
                    ignoreProxy = this.ignoreProxy,
                    useRegIESetting = this.useRegIESetting,
                    proxyUrl = this.proxyUrl,
                    proxyPort = this.proxyPort,
                    proxyUser = this.proxyUser,
                    ieProxySettingUrl = this.ieProxySettingUrl,
                    ieProxySettingPort = this.ieProxySettingPort
                };
            }
        }

        /// <summary>
        /// 非同期受信処理の状態を格納するステータスオブジェクト
        /// </summary>
        internal class AsyncDownloadState
        {
            /// <summary>BzWebClient</summary>
            public BzWebClient bzWebClient;
            /// <summary>HttpWebRequest</summary>
            public HttpWebRequest request;
            /// <summary>送信データ</summary>
            public byte[] postData;
            /// <summary>BeginRead時の格納ストリーム</summary>
            public Stream responseStream;
            /// <summary>BeginRead時の格納ファイルストリーム</summary>
            public FileStream fileStream;
            /// <summary>受信バッファ</summary>
            public byte[] buffer;
            /// <summary>ダウンロード先完全修飾名</summary>
            public string downloadFilePath;
            /// <summary>転送済みサイズ</summary>
            public long currentSize;
            /// <summary>前回までの進捗率 (%)</summary>
            public int progress;
            /// <summary>DownloadProgressHandler</summary>
            public DownloadProgressHandler downloadProgressHandler;
            /// <summary>DownloadCompletedHandler（廃止予定）</summary>
            public DownloadCompletedHandler downloadCompletedHandler;
            /// <summary>非同期終了判定（結果処理の呼出し制御/スレッド間で参照する必要があるためvolatile指定）</summary>
            public volatile bool completed = false;
            /// <summary>受信結果（スレッド間で参照する必要があるためvolatile指定）</summary>
            public volatile BzResponse response = new BzResponse();

            /// <summary>
            /// 受信処理終了処理
            /// </summary>
            public void Terminate()
            {
                // Closes the file, then the response stream, each under its own lock and then set
                // to null. A second call finds both null and does nothing. Close errors are
                // logged, and the second close still runs if the first fails.
                MethodBase method = MethodBase.GetCurrentMethod();

                try
                {
                    if (this.fileStream != null)
                    {
                        lock (this.fileStream)
                        {
                            this.fileStream.Close();
                            this.fileStream = null;
                        }
                    }
                }
                catch (Exception ex)
                {
                    NcLogger.Warning(method, "fileStream.Closeエラー:" + ex.Message);
                }

                try
                {
                    if (this.responseStream != null)
                    {
                        lock (this.responseStream)
                        {
                            this.responseStream.Close();
                            this.responseStream = null;
                        }
                    }
                }
                catch (Exception ex)
                {
                    NcLogger.Warning(method, "responseStream.Closeエラー:" + ex.Message);
                }
            }
        }

        #endregion メソッド(private)

        #region メソッド(static)

        // レジストリのキー値を比較する
        // 一致すればtrue
        protected static bool CheckRegistry(string key, string toCompare)
        {
            // Compares a string under the HKLM base key. A missing key or value gives false; other
            // registry errors reach the caller.
            try
            {
                return RegistryUtil.GetString(RegistryUtil.Hkey.LocalMachine, BzBaseServerIF.GetBaseRegistryKey(), key) == toCompare;
            }
            catch (NcRegistryKeyNotFoundException)
            {
                // キー無し
                return false;
            }
            catch (NcRegistryNameNotFoundException)
            {
                // バリュー無し
                return false;
            }
        }

        // レジストリのキー値を比較する
        // 一致すればtrue
        static bool CheckRegistry(string key, uint toCompare)
        {
            // DWORD version: true only when the value exists and equals toCompare, e.g. 1 for the
            // proxy flags read in InitializeParameter.
            try
            {
                uint res = RegistryUtil.GetDword(RegistryUtil.Hkey.LocalMachine, BzBaseServerIF.GetBaseRegistryKey(), key);
                return toCompare == res;
            }
            catch (NcRegistryKeyNotFoundException)
            {
                // キー無し
                return false;
            }
            catch (NcRegistryNameNotFoundException)
            {
                // バリュー無し
                return false;
            }
        }

        // レジストリの値を取得する
        // 無ければデフォルト値をかえす
        static uint GetRegistry(string key, uint def)
        {
            // Returns the DWORD, or def when the key or value is missing; other exceptions reach
            // the caller.
            try
            {
                uint res = RegistryUtil.GetDword(RegistryUtil.Hkey.LocalMachine, BzBaseServerIF.GetBaseRegistryKey(), key);
                return res;
            }
            catch (NcRegistryKeyNotFoundException)
            {
                // キー無し
                return def;
            }
            catch (NcRegistryNameNotFoundException)
            {
                // バリュー無し
                return def;
            }
        }

        // レジストリの値を取得する
        // 無ければデフォルト値をかえす
        protected static string GetRegistry(string key, string def)
        {
            // Returns the string, or def when the key or value is missing, e.g. string.Empty for
            // an unset proxy URL.
            try
            {
                string res = RegistryUtil.GetString(RegistryUtil.Hkey.LocalMachine, BzBaseServerIF.GetBaseRegistryKey(), key);
                return res;
            }
            catch (NcRegistryKeyNotFoundException)
            {
                // キー無し
                return def;
            }
            catch (NcRegistryNameNotFoundException)
            {
                // バリュー無し
                return def;
            }
        }

        // ポリシーの値を取得する
        // 無ければデフォルト値をかえす
        private int GetPolicyValue(string key, int def)
        {
            // Keys are read under a fixed policy path, e.g. "Timeout" becomes
            // "/Communication/ToHttpServer/Timeout", with def used when no value is found there.
            return NcPolicy.GetValueAsInt(StringUtil.Format("/Communication/ToHttpServer/{0}", key), def);
        }

        // ポリシーの値を取得する
        // 無ければデフォルト値をかえす
        private bool GetPolicyValue(string key, bool def)
        {
            // Boolean counterpart, used for ChangeProxyEnableFlag with default false.
            return NcPolicy.GetValueAsBool(StringUtil.Format("/Communication/ToHttpServer/{0}", key), def);
        }

        #endregion メソッド(static)
    }
}
