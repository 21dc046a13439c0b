/*
 * Builds XML requests for a server, sends them through a BzWebClient, parses each XML reply into a
 * BzResponse, and uses reflection to map the result elements onto strings, converted values,
 * data-class objects, lists or nested hashtables. The public send methods follow one shared
 * pattern. They refuse to send once the tenant has ended, then call a common send routine. On an
 * unauthorized reply they re-authenticate (PERIODIC_ACTIVATION for agents, AUTH_APP otherwise),
 * and on a deleted-device reply they re-register; either way they then retry once. The access
 * token and tenant number are static and shared by every instance: request headers read them,
 * SaveAccessToken and SaveAppToken write them, and SaveAccessToken falls back to the agent service
 * when registry writes are denied. The client type chosen in the constructor controls header
 * contents, registry use, retry rules and the application GUID sent.
 */
using Melvato.Common;
using Melvato.Util;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Reflection;
using System.Security.Principal;
using System.Text;
using System.Xml;

/// <summary>
/// サーバにHTTPリクエストを投げるクラスです。
/// 各Business Classで具象クラスを定義して使用します。
/// </summary>
namespace Melvato.BzProduct.Common
{
    /// <summary>
    /// サーバとの通信を担当するViewAtClient側の基底クラス
    /// </summary>
    public class BzBaseServerIF
    {
        /*
         * 定数、クラス変数
         */

        /// <summary>
        /// プロトコルのバージョン
        /// </summary>
        private static string PROTCOL_VERSION = "1.0";

        /// <summary>
        /// アクティベーションキー、認証トークンの保存先、プロパティ名
        /// </summary>
        public static string REGISTRY_KEY_ACTIVATION_KEY = "ActivationKey";

        /// <summary>
        /// アクティベーションキー2（MACアドレス用）、認証トークンの保存先、プロパティ名
        /// </summary>
        public static string REGISTRY_KEY_ACTIVATION_KEY_2 = "ActivationKey2";

        /// <summary>
        /// アクティベーションキー2の文字列内でのハードウェアIDと、MACアドレスの区切り文字
        /// </summary>
        private static char ACTIVATION_KEY_SEPARATOR = ',';

        /// <summary>
        /// 認証成功した最終日時の保存先、プロパティ名（サーバからの認証処理非依存）
        /// </summary>
        private static string REGISTRY_KEY_LAST_CONNECT_DATE = "LatestConnectionDateTime";

        /// <summary>
        /// アプリケーションのGUID：AgentConsole
        /// </summary>
        private static string APP_GUID_CONSOLE = "19c1b6c5-c92b-4c33-9242-0105d7aa3e37";

        /// <summary>
        /// アプリケーションのGUID：OfflineAgent
        /// </summary>
        private static string APP_GUID_OFFLINE = "23d2a490-6755-430a-afc3-31b32ad4a6a4";

        /// <summary>
        /// アプリケーションのGUID：InetSecAgent
        /// </summary>
        private static string APP_GUID_INETSEC = "bf99a450-6834-4aa0-a9c7-f14e74b3d29d";

        /// <summary>
        /// アプリケーションのGUID：共開Agent
        /// </summary>
        private static string APP_GUID_NORNENORCOOP = "772bcf43-381f-43d3-b327-33849c254ec9";

        /*
         * クラス変数
         */

        /// <summary>
        /// 認証トークン
        /// </summary>
        private static volatile string accessToken;

        /// <summary>
        /// テナント番号
        /// </summary>
        private static int? tenantNo;

        /// <summary>
        /// PCのメーカー／モデルは非VDIなので取得できたら覚えておく
        /// </summary>
        private static string pcModel = HardInformation.GetComputerSystemInformation( HardInformation.ComputerSystem.Model );

        /*
         * インスタンス変数
         */

        /// <summary>
        /// HTTP通信を行うWebClient
        /// </summary>
        private BzWebClient webClient = new BzWebClient();

        /// <summary>
        /// クライアントのタイプ
        /// </summary>
        public CLIENT_TYPE ClientType { get; set; }

        /// <summary>
        /// HTTPサーバ一括検索の一回の上限
        /// </summary>
        public int SearchLimit { get; set; }

        /// <summary>
        /// HTTPサーバ一括検索の合計件数上限
        /// </summary>
        public int SearchStockLimit { get; set; }

        /// <summary>
        /// ローカルIPを取得するかどうか。
        /// </summary>
        public bool TryGetLocalIpAddress
        {
            // The value lives only inside webClient, so this property and LocalIpAddress just
            // forward to it; replacing the client object would lose the setting.
            get { return webClient.TryGetLocalIpAddress; }
            set { webClient.TryGetLocalIpAddress = value; }
        }

        /// <summary>
        /// ローカルIPアドレス。省略時は、設定ファイルの値を利用。
        /// </summary>
        public string LocalIpAddress
        {
            // Forwarded to webClient as well; whatever the client does with an unset value is
            // outside this class.
            get { return webClient.LocalIpAddress; }
            set { webClient.LocalIpAddress = value; }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BzBaseServerIF()
        {
            // The checks run in a fixed order and the first match wins. An offline environment
            // outranks every component flag, and AGENT is the fallback when no flag is set. For
            // example, an offline environment that also runs the console component becomes
            // OFFLINE_AGENT, not CONSOLE.
            if ( NcEnvironment.IsOfflineEnvironment() )
            {
                // Offline
                ClientType = CLIENT_TYPE.OFFLINE_AGENT;
            }
            else if ( NcManager.IsRunINetSecAgentComponent )
            {
                //InetSecAgent
                ClientType = CLIENT_TYPE.INETSEC_AGENT;
            }
            else if ( NcManager.IsRunSkCoopAgentComponent )
            {
                // 共開Agent
                ClientType = CLIENT_TYPE.NORNENOR_COOP_AGENT;
            }
            else if ( NcManager.IsRunConsoleComponent )
            {
                // Console
                ClientType = CLIENT_TYPE.CONSOLE;
            }
            else
            {
                // Agent
                ClientType = CLIENT_TYPE.AGENT;
            }

            // Paging sizes for HttpRequestForDataList come from policy, defaulting to 500 rows per
            // request and an offset ceiling of 100000.
            SearchLimit = NcPolicy.GetValueAsInt( "/Communication/ToHttpServer/SearchLimit", 500 );
            SearchStockLimit = NcPolicy.GetValueAsInt( "/Communication/ToHttpServer/SearchStockLimit", 100000 );
        }

        /// <summary>
        /// サーバ情報を設定する
        /// </summary>
        /// <param name="serverUrl">サーバURL</param>
        /// <param name="httpTimeout">HTTPのタイムアウト値</param>
        public void SetServerInfo( string serverUrl, int httpTimeout )
        {
            // Only the web client keeps server URL and timeout, so every later request from this
            // instance goes to this server.
            webClient.SetServerInfo( serverUrl, httpTimeout );
        }

        /// <summary>
        /// サーバ情報をデフォルトに戻す
        /// </summary>
        public void ResetServerInfo()
        {
            // Undoes SetServerInfo and SetBaseUrl on this instance's client.
            webClient.ResetServerInfo();
        }

        /// <summary>
        /// HTTP通信のタイムアウト値を再設定する
        /// </summary>
        /// <param name="timeout">HTTP通信のタイムアウト値</param>
        public void SetHttpTimeout( int timeout )
        {
            // Changes only the timeout, leaving the server URL set earlier in place.
            webClient.SetHttpTimeout( timeout );
        }

        /// <summary>
        /// キープアライブの仕様を設定する
        /// </summary>
        /// <param name="enabled">仕様</param>
        public static void SetKeepAliveEnabled( bool enabled )
        {
            // Goes through a static call on BzWebClient, so the setting is not tied to this
            // instance's client; ResetConnection turns keep-alive off this way and does not turn
            // it back on.
            BzWebClient.SetKeepAliveEnabled( enabled );
        }

        /// <summary>
        /// キープアライブの仕様が有効かどうか
        /// </summary>
        /// <returns></returns>
        public static bool IsKeepAliveEnabled()
        {
            // Reports the same static setting that SetKeepAliveEnabled changes.
            return BzWebClient.IsKeepAliveEnabled();
        }

        // WebClientを取得するメソッド
        /// <summary>
        /// WebClientのインスタンスを返す
        /// </summary>
        /// <returns>WebClientのインスタンス</returns>
        public BzWebClient GetWebClient()
        {
            // Returns the very client this instance sends through, so settings the caller changes
            // on it apply to later requests here.
            return webClient;
        }

        /*
         * メソッド
         */

        #region HTTPリクエスト...HttpRequest

        /// <summary>
        /// サーバ情報のリクエスト
        /// </summary>
        /// <param name="argument">リクエストに必要な情報</param>
        /// <returns>サーバからの応答情報</returns>
        public BzResponse HttpRequest( ServerRequestArgument argument )
        {
            // The public entry permits one re-authentication retry. PeriodicActivation and AppAuth
            // call the private overload with false, so an unauthorized reply to an authentication
            // request cannot start another authentication.
            return HttpRequest( argument, true );
        }

        /// <summary>
        /// サーバ情報のリクエストして、再ログインしないバージョン
        /// </summary>
        /// <param name="argument">リクエストに必要な情報</param>
        /// <param name="allowRetry">再ログインしない場合はfalse</param>
        /// <returns>サーバからの応答情報</returns>
        private BzResponse HttpRequest( ServerRequestArgument argument, bool allowRetry )
        {

            // Kept only to tag the log lines written by this method.
            MethodBase callee = MethodBase.GetCurrentMethod();

            #region テナント終了ならサーバ通信しない

            // Checked before any XML is built. The returned response has Result false and
            // TenantEnd true, and nothing is sent over the network.
            if ( BzEnvironment.IsTenantEnd() )
            {
                NcLogger.Information( callee, "テナントの契約が終了しているため、処理を中断" );
                return CreateTenantEndResponse();
            }

            #endregion

            // responseXml stays null unless the server returned a non-empty body; doRetry is set
            // only by a successful re-authentication or re-registration.
            XmlDocument responseXml = null;
            bool doRetry = false;
            // A null upload list makes HttpRequestByXml do a plain POST.
            BzResponse response = HttpRequestByXml( argument, null, out responseXml );
            // Only a successful reply is mapped into ResultData. A mapping failure marks the
            // response failed instead of throwing.
            if ( response.IsSuccess() )
            {
                MappingResponseData( argument.ResponseDataType, argument.DataType, ref response, ref responseXml );
            }
            else if ( response.IsUnauthorizedError() && IsRetryEnable() && allowRetry )
            {
                if ( PeriodicActivation() )
                {
                    // Set only when authentication succeeded; a failed authentication returns the
                    // original unauthorized response.
                    doRetry = true;
                }
            }
            else if ( response.IsDeviceDeleted() && allowRetry )
            {
                // note : 端末削除に対する再登録処理
                if ( Reactivation() )
                {
                    // Set only when re-registration reports success.
                    doRetry = true;
                }
            }

            // 接続エラーの場合はリトライしない
            // 認証に成功したらリトライしてみる
            if ( doRetry )
            {
                NcLogger.Information( callee, "認証or再登録後のリトライ開始" );
                // The request XML is rebuilt from the same argument, so the header carries the
                // token stored during re-authentication rather than the one that was rejected.
                response = HttpRequestByXml( argument, null, out responseXml );

                if ( response.IsSuccess() )
                {
                    // Mapping here uses the retried response's XML, replacing the failed first
                    // reply entirely.
                    MappingResponseData( argument.ResponseDataType, argument.DataType, ref response, ref responseXml );
                }
            }

            // Callers inspect IsSuccess and TenantEnd on this object; network and parse exceptions
            // arrive recorded inside it, not thrown.
            return response;
        }

        /// <summary>
        /// サーバ情報のリクエスト
        /// </summary>
        /// <param name="argument">リクエストに必要な情報</param>
        /// <param name="reqestIpAddres"></param>
        /// <returns>サーバからの応答情報</returns>
        public BzResponse HttpRequestAndGetIP( ServerRequestArgument argument, out string reqestIpAddres )
        {
            // The out value must be assigned before the call; the overload reassigns it from the
            // actual send.
            reqestIpAddres = string.Empty;

            // Same retry behaviour as HttpRequest, but the IP reported by the web client is also
            // passed back.
            return HttpRequestAndGetIP( argument, true, out reqestIpAddres );
        }

        /// <summary>
        /// サーバ情報のリクエストして、再ログインしないバージョン
        /// </summary>
        /// <param name="argument">リクエストに必要な情報</param>
        /// <param name="allowRetry">再ログインしない場合はfalse</param>
        /// <param name="reqestIpAddres">IP</param>
        /// <returns>サーバからの応答情報</returns>
        private BzResponse HttpRequestAndGetIP( ServerRequestArgument argument, bool allowRetry, out string reqestIpAddres )
        {
            // Stays empty when the tenant has ended, because no request is made.
            reqestIpAddres = string.Empty;
            // Used only for log lines.
            MethodBase callee = MethodBase.GetCurrentMethod();

            #region テナント終了ならサーバ通信しない

            // Same tenant-end short cut as HttpRequest, returning before any IP is obtained.
            if ( BzEnvironment.IsTenantEnd() )
            {
                NcLogger.Information( callee, "テナントの契約が終了しているため、処理を中断" );
                return CreateTenantEndResponse();
            }

            #endregion

            XmlDocument responseXml = null;
            bool doRetry = false;
            // The IP comes from HttpPostAndGetIP inside the shared routine; an upload would leave
            // it empty, but this path never uploads.
            BzResponse response = HttpRequestByXmlAndGetIP( argument, null, out responseXml, out reqestIpAddres );
            if ( response.IsSuccess() )
            {
                // On success the result is mapped exactly as in HttpRequest.
                MappingResponseData( argument.ResponseDataType, argument.DataType, ref response, ref responseXml );
            }
            else if ( response.IsUnauthorizedError() && IsRetryEnable() && allowRetry )
            {
                // Same re-authentication rule as HttpRequest.
                if ( PeriodicActivation() )
                {
                    doRetry = true;
                }
            }
            else if ( response.IsDeviceDeleted() && allowRetry )
            {
                // note : 端末削除に対する再登録処理
                if ( Reactivation() )
                {
                    // Set only when re-registration succeeds.
                    doRetry = true;
                }
            }

            // 接続エラーの場合はリトライしない
            // 認証に成功したらリトライしてみる
            if ( doRetry )
            {
                // The second attempt happens at most once.
                NcLogger.Information( callee, "認証or再登録後のリトライ開始" );
                // The retry overwrites reqestIpAddres, so the caller sees the IP of the last
                // attempt, not the rejected one.
                response = HttpRequestByXmlAndGetIP( argument, null, out responseXml, out reqestIpAddres );

                if ( response.IsSuccess() )
                {
                    // Only the retried reply is mapped.
                    MappingResponseData( argument.ResponseDataType, argument.DataType, ref response, ref responseXml );
                }
            }

            // Errors are recorded inside the response rather than thrown.
            return response;
        }

        #endregion

        /// <summary>
        /// サーバ情報のリクエスト(検索結果は上限を考慮して一括検索して、件数・OFFSETは切り捨てたパラメータを戻す）
        /// </summary>
        /// <param name="argument">リクエストに必要な情報</param>
        /// <returns>サーバからの応答情報</returns>
        public BzResponse HttpRequestForDataList( ref ServerRequestArgument argument )
        {
            // Used for the trace and warning lines of the paging loop.
            MethodBase callee = MethodBase.GetCurrentMethod();

            #region パラメータの設定

            // Paging fields are written onto the caller's argument, and the caller still sees them
            // after the call, including the final SearchOffset.
            argument.UseSearchLimitOffset = true;
            argument.SearchLimit = SearchLimit;
            argument.SearchOffset = 0;

            #endregion

            // The first page's response is what gets returned. Later pages are added into its
            // ResultData list, because responseList is that same list object.
            BzResponse firstResponse = null;
            IList responseList = null;

            // Ends only through one of the breaks below: error, no data, a short page, or the
            // offset ceiling.
            while ( true )
            {
                // Each page goes through HttpRequest, so any page can trigger its own single
                // re-authentication retry.
                BzResponse tmpResponse = HttpRequest( argument );

                if ( firstResponse == null )
                {
                    // A failure on the first page is returned as is, with no data collected.
                    firstResponse = tmpResponse;
                }

                // When a later page fails, the loop stops but the returned first response keeps
                // its success status and the rows gathered so far.
                if ( !tmpResponse.IsSuccess() )
                {
                    NcLogger.Trace( callee, "エラーのため、次の検索はしない" );
                    break;
                }

                // HasData reports whether the page produced anything usable; without it the loop
                // ends.
                if ( !tmpResponse.HasData() )
                {
                    NcLogger.Trace( callee, "データがnullのため、次の検索はしない" );
                    break;
                }

                // For list response types ResultData must be an IList; other types fail at the
                // cast.
                if ( responseList == null )
                {
                    // The first page's list becomes the accumulator, so later pages are appended
                    // into it.
                    responseList = (IList)tmpResponse.ResultData;
                }
                else
                {
                    // Later pages are copied item by item into the first page's list.
                    foreach ( object responseData in (IList)tmpResponse.ResultData )
                    {
                        responseList.Add( responseData );
                    }
                }

                // A page shorter than the limit means the server has no more rows. With limit 500,
                // a page of 320 rows stops here. A full page of exactly 500 leads to another
                // request, which then stops at the no-data or short-page check.
                if ( ( (IList)tmpResponse.ResultData ).Count < argument.SearchLimit )
                {
                    NcLogger.Trace( callee, "上限件数以下のため、次の検索はしない" );
                    break;
                }

                // Offsets advance by the page size and the loop stops once the next offset exceeds
                // SearchStockLimit. With 500 and 100000, the request at offset 100000 is still
                // sent, the next offset 100500 stops the loop, and at most 201 pages are fetched.
                argument.SearchOffset = argument.SearchOffset + argument.SearchLimit;
                if ( argument.SearchOffset > SearchStockLimit )
                {
                    NcLogger.Warning( callee, "件数が制限値[{0}]を超えたので検索を中断", SearchStockLimit );
                    break;
                }

                // Logs the offset of the next page before the loop repeats.
                NcLogger.Trace( callee, "SearchOffset=[{0}]で次の検索を実行", argument.SearchOffset );
            }

            // Holds the first page's status and messages, with ResultData containing rows from
            // every successful page.
            return firstResponse;
        }

        /// <summary>
        /// baseurlだけ差し替える
        /// </summary>
        /// <param name="requrl">差し替え後のurl</param>
        public void SetBaseUrl( string requrl )
        {
            // serverurl書き換え
            // HTTP Timeoutダミー
            webClient.SetServerInfo( requrl, 0 );
        }

        #region HTTP Upload

        /// <summary>
        /// HTTP Upload
        /// </summary>
        /// <param name="argument">リクエストに必要な情報</param>
        /// <param name="uploadFileList">アップロードするファイルの一覧</param>
        /// <returns>サーバからの応答情報</returns>
        public BzResponse HttpUpload( ServerRequestArgument argument, List<string> uploadFileList )
        {
            // Used only for log lines.
            MethodBase callee = MethodBase.GetCurrentMethod();

            #region テナント終了ならサーバ通信しない

            // Same tenant-end short cut as HttpRequest; no files are read or sent.
            if ( BzEnvironment.IsTenantEnd() )
            {
                NcLogger.Information( callee, "テナントの契約が終了しているため、処理を中断" );
                return CreateTenantEndResponse();
            }

            #endregion

            // responseXml remains null when the server returns no body.
            XmlDocument responseXml = null;
            bool doRetry = false;
            // A non-null, non-empty file list makes the shared routine upload; an empty list falls
            // back to a plain POST.
            BzResponse response = HttpRequestByXml( argument, uploadFileList, out responseXml );
            if ( response.IsSuccess() )
            {
                // Successful replies are mapped the same way as in HttpRequest.
                MappingResponseData( argument.ResponseDataType, argument.DataType, ref response, ref responseXml );
            }
            else if ( response.IsUnauthorizedError() && IsRetryEnable() )
            {
                if ( PeriodicActivation() )
                {
                    // Set only when authentication succeeds.
                    doRetry = true;
                }
            }
            else if ( response.IsDeviceDeleted() )
            {
                // note : 端末削除に対する再登録処理
                if ( Reactivation() )
                {
                    // Set only when re-registration succeeds.
                    doRetry = true;
                }
            }

            // 接続エラーの場合はリトライしない
            // 認証に成功したらリトライしてみる
            if ( doRetry )
            {
                // The retry happens at most once.
                NcLogger.Information( callee, "認証or再登録後のリトライ開始" );
                // The retry sends every file again from the same list.
                response = HttpRequestByXml( argument, uploadFileList, out responseXml );

                if ( response.IsSuccess() )
                {
                    // Only the retried reply is mapped.
                    MappingResponseData( argument.ResponseDataType, argument.DataType, ref response, ref responseXml );
                }
            }

            // Errors are recorded inside the response rather than thrown.
            return response;
        }
        #endregion

        #region HTTP Download

        /// <summary>
        /// HTTTP Download
        /// </summary>
        /// <param name="argument">リクエストに必要な情報</param>
        /// <param name="downloadFileName">ダウンロードするファイル名</param>
        /// <returns>サーバからの応答情報</returns>
        public BzResponse HttpDownload( ServerRequestArgument argument, string downloadFileName )
        {
            // Used only for log lines.
            MethodBase callee = MethodBase.GetCurrentMethod();

            #region テナント終了ならサーバ通信しない

            // Same tenant-end short cut as the other request methods.
            if ( BzEnvironment.IsTenantEnd() )
            {
                NcLogger.Information( callee, "テナントの契約が終了しているため、処理を中断" );
                return CreateTenantEndResponse();
            }

            #endregion

            // Set only after successful re-authentication or re-registration.
            bool doRetry = false;

            // The request XML is built outside the try, so an exception while building it reaches
            // the caller instead of being recorded in the response.
            XmlDocument requestXml = CreateRequestXml( argument );
            // Replaced by the web client's response once the download call returns.
            BzResponse response = new BzResponse();

            // Receives the XML reply body when the web client returns one.
            string responseXmlString = null;
            try
            {
                // argument.Range is handed to the web client as the resume position, with 0
                // meaning the whole file.
                response = webClient.HttpDownload( argument.FunctionName, requestXml, downloadFileName, argument.Range, out responseXmlString );

                // When a reply body is present, it is parsed only for status, detail code,
                // messages and server date. Downloads never fill ResultData.
                if ( !string.IsNullOrEmpty( responseXmlString ) )
                {
                    // ParseResponseXML throws on a missing or non-numeric status_code; the catch
                    // below records that in the response.
                    ParseResponseXML( responseXmlString, ref response );
                }

                // Same re-authentication rule as HttpUpload, checked directly on the parsed reply.
                if ( response.IsUnauthorizedError() && IsRetryEnable() )
                {
                    if ( PeriodicActivation() )
                    {
                        // Set only when authentication succeeds.
                        doRetry = true;
                    }
                }
                else if ( response.IsDeviceDeleted() )
                {
                    // note : 端末削除に対する再登録処理
                    if ( Reactivation() )
                    {
                        // Set only when re-registration succeeds.
                        doRetry = true;
                    }
                }

                // 接続エラーの場合はリトライしない
                // 認証に成功したらリトライしてみる
                if ( doRetry )
                {
                    // The retry happens at most once.
                    NcLogger.Information( callee, "認証or再登録後のリトライ開始" );

                    // The XML is rebuilt so the header carries the newly stored token; Range is
                    // unchanged from the first attempt.
                    requestXml = CreateRequestXml( argument );
                    // The retry downloads to the same file name with the same Range.
                    response = webClient.HttpDownload( argument.FunctionName, requestXml, downloadFileName, argument.Range, out responseXmlString );

                    if ( !string.IsNullOrEmpty( responseXmlString ) )
                    {
                        // Parsing again updates status and messages for the retried download.
                        ParseResponseXML( responseXmlString, ref response );
                    }
                }
            }
            catch ( Exception ex )
            {
                // Network, XML and status-code exceptions end up here and are recorded in the
                // response rather than thrown.
                NcLogger.Error( ex );
                // The caller learns of the failure only through the response.
                response.SetException( ex );
            }

            // Errors are recorded inside the response rather than thrown.
            return response;
        }

        /// <summary>
        /// HTTP Download 再開を試みる（Rangeを指定してHttpDownloadを呼ぶだけのメソッド）
        /// </summary>
        /// <param name="argument">リクエストに必要な情報</param>
        /// <param name="downloadFileName">ダウンロードするファイル名</param>
        /// <returns>サーバからの応答情報</returns>
        public BzResponse HttpDownloadResume( ServerRequestArgument argument, string downloadFileName )
        {
            // Rangeを指定するかどうかの判定
            if ( FileUtil.ExistFile( downloadFileName ) )
            {
                // A partial file's length becomes the resume position; a 3000000-byte partial file
                // resumes at Range=3000000. The length is cast to int. When the file is absent,
                // Range keeps whatever value the caller set.
                argument.Range = (int)( new FileInfo( downloadFileName ).Length );

                // Logs the resume position.
                NcLogger.Information( MethodBase.GetCurrentMethod(), "Range={0}からダウンロード再開", argument.Range );
            }

            // Goes through HttpDownload, so tenant-end handling and the single re-authentication
            // retry apply.
            BzResponse response = HttpDownload( argument, downloadFileName );

            // ダウンロード再開時は416が返るケースがある Range=でサイズ合わないときに416が返る
            if ( argument.Range != 0 && response.HttpStatusCode == HttpStatusCode.RequestedRangeNotSatisfiable )
            {
                // A 416 after a resume means the stored part does not match the server's file, so
                // it is deleted and the whole file is fetched again. This fallback runs only once.
                FileUtil.DeleteFile( downloadFileName );

                // Reset on the caller's argument too, so a later call starts from 0 unless a
                // partial file exists again.
                argument.Range = 0;

                // Logs the restart from the beginning.
                NcLogger.Information( MethodBase.GetCurrentMethod(), "HttpStatusCode=416なので、0からダウンロードを実行" );
                // Same download call, now with Range 0.
                response = HttpDownload( argument, downloadFileName );
            }

            // Result of the last download attempt.
            return response;
        }

        /// <summary>
        /// HTTP Download Async
        /// </summary>
        /// <param name="argument">リクエストに必要な情報</param>
        /// <param name="downloadFileName">ダウンロードファイル名</param>
        /// <param name="completedHandler">ダウンロード完了後のコールバックメソッド</param>
        /// <param name="progressHandler">ダウンロード進捗中の進捗率などを通知するコールバックメソッド</param>
        /// <returns>通信に成功したらtrue。失敗したらfalse。</returns>
        public bool HttpDownloadAsync( ServerRequestArgument argument, string downloadFileName,
            DownloadCompletedHandler completedHandler, DownloadProgressHandler progressHandler )
        {
            // The request XML is built before the tenant check, but nothing is sent when the
            // tenant has ended.
            XmlDocument requestXml = CreateRequestXml( argument );

            #region テナント終了ならサーバ通信しない

            // The async path reports tenant end only as false; completedHandler is not called.
            if ( BzEnvironment.IsTenantEnd() )
            {
                // Logs that the download was not started.
                NcLogger.Information( MethodBase.GetCurrentMethod(), "テナントの契約が終了しているため、処理を中断" );
                // Signals that no download was started.
                return false;
            }

            #endregion

            try
            {
                // Returns the web client's answer to starting the download; completion and
                // progress arrive through the handlers. There is no re-authentication retry on
                // this path.
                return webClient.HttpDownloadAsync( argument.FunctionName, requestXml, downloadFileName, completedHandler, progressHandler );
            }
            catch ( Exception ex )
            {
                // Logs exceptions from starting the download.
                NcLogger.Error( ex );
                // Returns false when starting the download throws.
                return false;
            }
        }

        #endregion

        /// <summary>
        /// サーバ情報をリクエストして、応答をXML文字列のまま取得する。応答はエラーチェックしない。HTTPリクエストの共通処理。
        /// </summary>
        /// <param name="argument">リクエストに必要な情報</param>
        /// <param name="uploadFileList">アップロードするファイルのパスリスト</param>
        /// <param name="responseXml">応答XML文字列</param>
        /// <returns>HTTPレスポンス情報</returns>
        public BzResponse HttpRequestByXml( ServerRequestArgument argument, List<string> uploadFileList, out XmlDocument responseXml )
        {
            // Stays null when the server returns no body or the call throws.
            responseXml = null;

            // The request XML is built per call, so header values such as the token and date are
            // current.
            XmlDocument requestXml = CreateRequestXml( argument );

            // If the web call throws, this empty response receives the exception below.
            BzResponse response = new BzResponse();

            // Receives the reply body when the web client returns one.
            string responseXmlString = null;

            try
            {
                // Uploads only with at least one file; otherwise a plain POST.
                if ( uploadFileList != null && uploadFileList.Count > 0 )
                {
                    // Sends the request XML together with the listed files.
                    response = webClient.HttpUpload( argument.FunctionName, requestXml, uploadFileList, out responseXmlString );
                }
                else
                {
                    // Sends the request XML as a plain POST.
                    response = webClient.HttpPost( argument.FunctionName, requestXml, out responseXmlString );
                }

                // An empty body skips parsing and leaves responseXml null.
                if ( !string.IsNullOrEmpty( responseXmlString ) )
                {
                    // Parsing stores status code, detail code, messages and server date into the
                    // response. It throws BzServerException when status_code is missing or not an
                    // integer.
                    responseXml = ParseResponseXML( responseXmlString, ref response );

                    // Server-reported errors are only logged here; retry decisions belong to the
                    // callers.
                    if ( response.IsError() )
                    {
                        // Logs which command the server rejected.
                        NcLogger.Error( MethodBase.GetCurrentMethod(), "コマンド＝{0}でエラー", response.CommandName );
                    }
                }
            }
            catch ( Exception ex )
            {
                // Logs network, XML and status-code exceptions.
                NcLogger.Error( ex );
                // Records the exception on the response instead of throwing it.
                response.SetException( ex );
            }

            // Errors are recorded inside the response rather than thrown.
            return response;
        }

        /// <summary>
        /// サーバ情報をリクエストして、応答をXML文字列のまま取得する。応答はエラーチェックしない。HTTPリクエストの共通処理。
        /// </summary>
        /// <param name="argument">リクエストに必要な情報</param>
        /// <param name="uploadFileList">アップロードするファイルのパスリスト</param>
        /// <param name="responseXml">応答XML文字列</param>
        /// <param name="reqestIpAddres">IP</param>
        /// <returns>HTTPレスポンス情報</returns>
        public BzResponse HttpRequestByXmlAndGetIP( ServerRequestArgument argument, List<string> uploadFileList, out XmlDocument responseXml, out string reqestIpAddres )
        {
            // Both out values start empty.
            responseXml = null;
            // Stays empty on the upload path and when the call throws.
            reqestIpAddres = string.Empty;

            // The request XML is built per call.
            XmlDocument requestXml = CreateRequestXml( argument );

            // Receives the exception if the web call throws.
            BzResponse response = new BzResponse();

            // Receives the reply body when the web client returns one.
            string responseXmlString = null;

            try
            {
                // Uploads only with at least one file.
                if ( uploadFileList != null && uploadFileList.Count > 0 )
                {
                    // The upload call reports no IP, so reqestIpAddres stays empty on this path.
                    response = webClient.HttpUpload(
                        argument.FunctionName, requestXml, uploadFileList, out responseXmlString );
                }
                else
                {
                    // Only this POST variant fills reqestIpAddres.
                    response = webClient.HttpPostAndGetIP(
                        argument.FunctionName, requestXml, out responseXmlString, out reqestIpAddres );
                }

                // An empty body skips parsing.
                if ( !string.IsNullOrEmpty( responseXmlString ) )
                {
                    // Throws BzServerException on a missing or invalid status_code.
                    responseXml = ParseResponseXML( responseXmlString, ref response );

                    // Server-reported errors are only logged here.
                    if ( response.IsError() )
                    {
                        // Logs which command the server rejected.
                        NcLogger.Error( MethodBase.GetCurrentMethod(), "コマンド＝{0}でエラー", response.CommandName );
                    }
                }
            }
            catch ( Exception ex )
            {
                // Logs network, XML and status-code exceptions.
                NcLogger.Error( ex );
                // Records the exception on the response instead of throwing it.
                response.SetException( ex );
            }

            // Errors are recorded inside the response rather than thrown.
            return response;
        }

        #region 応答XMLからオブジェクトを作成、オブジェクトにセットして応答情報クラスにセット

        /// <summary>
        /// 応答XMLからオブジェクトを作成してセットする（応答情報クラスまで）
        /// </summary>
        /// <param name="responseDataType">応答XMLの要素のintemのタイプ</param>
        /// <param name="dataType">応答XMLの要素のitemオブジェクト型</param>
        /// <param name="response">応答情報クラス</param>
        /// <param name="responseXml">応答XML</param>
        protected virtual void MappingResponseData( ResponseDataType responseDataType, Type dataType, ref BzResponse response, ref XmlDocument responseXml )
        {
            // The method is virtual, so a subclass may replace the mapping.
            try
            {
                // Does the actual mapping into response.ResultData.
                MappingResponseDataBody( responseDataType, dataType, ref response, ref responseXml );
            }
            catch ( Exception ex )
            {
                // Logs a conversion or reflection failure.
                NcLogger.Error( ex );

                // A conversion or reflection failure during mapping marks the response as a
                // client-side error after receipt, so callers see IsSuccess fail instead of an
                // exception.
                response.ClientSideError = BzResponse.ClientError.AFTER_RECEIVE;
                // Forces the response to count as failed.
                response.Result = false;
            }
        }

        /// <summary>
        /// 応答XMLからオブジェクトを作成してセットする（応答情報クラスまで）Body部
        /// </summary>
        /// <param name="responseDataType">応答XMLの要素のintemのタイプ</param>
        /// <param name="dataType">応答XMLの要素のitemオブジェクト型</param>
        /// <param name="response">応答情報クラス</param>
        /// <param name="responseXml">応答XML</param>
        private void MappingResponseDataBody( ResponseDataType responseDataType, Type dataType, ref BzResponse response, ref XmlDocument responseXml )
        {
            // Used only for log lines.
            MethodBase callee = MethodBase.GetCurrentMethod();

            // NONE leaves ResultData exactly as the web client and parser left it.
            if ( responseDataType == ResponseDataType.NONE )
            {
                // nullのまま返却
                return;
            }

            // The empty container is created first so list and hashtable cases can add into it.
            // STRING gets null here, so ResultData stays unset until a text element is found.
            object resultData = CreateResponseDataInstance( responseDataType, dataType );

            if ( resultData != null )
            {
                // ResultData and resultData now refer to the same object for class, list and
                // hashtable types, so filling one fills the other.
                response.ResultData = resultData;
            }

            // ParseResponseXML already required result/cmn/status_code, so the result node exists
            // on any reply that got this far. Its element children are the data items.
            IEnumerator enumerator = responseXml.SelectSingleNode( "/responseData/rs_body/result" ).ChildNodes.GetEnumerator();

            // For scalar types, mapping stops after the first data element.
            bool endManual = false;

            // Walks the children of the result node in document order.
            while ( enumerator.MoveNext() )
            {
                // Each child is examined as an XmlNode; only elements other than cmn and
                // command_name count as data.
                XmlNode node = (XmlNode)enumerator.Current;

                // body直下のcmn以外のEleementのみ対象（command_nameは除く）
                if ( node.NodeType == XmlNodeType.Element && node.Name != "cmn" && node.Name != "command_name" )
                {
                    // InnerText joins all descendant text, so a nested element yields its text
                    // without tags.
                    string text = node.InnerText;

                    switch ( responseDataType )
                    {
                        // STRING returns the first data element's text unchanged.
                        case ResponseDataType.STRING:
                            // Replaces ResultData with that text.
                            response.ResultData = text;
                            // Ends the walk after this element.
                            endManual = true;
                            // Leaves the switch; endManual then ends the loop.
                            break;
                        // GENERIC converts the first data element's text to dataType, for example
                        // "42" with int gives 42.
                        case ResponseDataType.GENERIC:
                            // Conversion is attempted only when the text is not null.
                            if ( text != null )
                            {
                                // Any conversion failure is caught only to be logged.
                                try
                                {
                                    // Replaces ResultData with the converted value.
                                    response.ResultData = ChangeType( text, dataType );
                                }
                                catch ( Exception )
                                {
                                    // Logs the text and the target type.
                                    NcLogger.Error( callee, "データ[{0}]を指定された型[{1}]に変換できません：{0}", text, dataType );
                                    // Rethrown so MappingResponseData marks the response failed.
                                    throw;
                                }
                            }
                            // GENERIC uses only the first data element.
                            endManual = true;
                            // Leaves the switch; endManual then ends the loop.
                            break;
                        // GENERIC_LIST converts every data element and appends it in document
                        // order.
                        case ResponseDataType.GENERIC_LIST:
                            // Stays null when the text is null, so a null item would be added.
                            object genericValue = null;
                            // Conversion is attempted only when the text is not null.
                            if ( text != null )
                            {
                                // Any conversion failure is caught only to be logged.
                                try
                                {
                                    // Uses the same enum-aware conversion as GENERIC.
                                    genericValue = ChangeType( text, dataType );
                                }
                                catch ( Exception )
                                {
                                    // Logs the text and the target type.
                                    NcLogger.Error( callee, "データ[{0}]を指定された型[{1}]に変換できません：{0}", text, dataType );
                                    // Rethrown so MappingResponseData marks the response failed.
                                    throw;
                                }
                            }
                            ( (IList)response.ResultData ).Add( genericValue );
                            // Leaves the switch and moves on to the next element.
                            break;
                        // DATA_CLASS maps every data element onto the single instance that is
                        // already in ResultData, so sibling elements fill different properties of
                        // one object.
                        case ResponseDataType.DATA_CLASS:
                            // Elements are mapped only when their text is not null.
                            if ( text != null )
                            {
                                // Recurses through nested elements before setting leaf values.
                                SetPropertyAsRecursive( node, dataType, ref resultData );
                            }
                            // Leaves the switch and moves on to the next element.
                            break;
                        // DATA_CLASS_LIST turns each data element into a new instance, mapping
                        // that element's child elements onto it. Two item elements, each with a
                        // name child, give a list of two objects.
                        case ResponseDataType.DATA_CLASS_LIST:
                            // dataType needs a parameterless constructor here.
                            object instance = Activator.CreateInstance( dataType );
                            // Walks the children of this one item element.
                            IEnumerator childEnumerator = node.GetEnumerator();
                            // Each child element fills one property of the new instance.
                            while ( childEnumerator.MoveNext() )
                            {
                                // Only element children are mapped.
                                XmlNode childNode = (XmlNode)childEnumerator.Current;

                                // Skips text, whitespace and comment nodes.
                                if ( childNode.NodeType == XmlNodeType.Element )
                                {
                                    // Recurses when the child has its own child elements.
                                    SetPropertyAsRecursive( childNode, dataType, ref instance );
                                }
                            }

                            ( (IList)response.ResultData ).Add( instance );
                            // Leaves the switch and moves on to the next element.
                            break;
                        // HASHTABLE stores each data element under its name. A repeated name
                        // replaces the earlier value rather than collecting both.
                        case ResponseDataType.HASHTABLE:
                            // The hashtable created by CreateResponseDataInstance.
                            Hashtable resultTable = (Hashtable)response.ResultData;
                            // Recurses into nested elements, creating nested hashtables.
                            AppendToHashtable( resultTable, node );
                            // Leaves the switch and moves on to the next element.
                            break;
                    }

                    // Only STRING and GENERIC set this flag.
                    if ( endManual )
                    {
                        // Ends the walk after the first scalar value.
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// XMLをオブジェクトに変換して、オブジェクトにセットする（再帰的に呼ばれる）
        /// </summary>
        /// <param name="node">XMLのノード</param>
        /// <param name="dataType">応答XMLの要素のitemオブジェクト型</param>
        /// <param name="resultData">XMLを変換したオブジェクト</param>
        private void SetPropertyAsRecursive( XmlNode node, Type dataType, ref object resultData )
        {
            // Used only for log lines.
            MethodBase callee = MethodBase.GetCurrentMethod();

            // An element with child elements stands for a nested object; a leaf element is a
            // single value handled by SetProperty.
            if ( HasChildElement( node ) )
            {
                // The target property is matched by attribute name, then exact name, then
                // snake-to-Pascal name.
                PropertyInfo info = GetMappingPropertyInfo( node, dataType );

                // An unknown nested element is skipped with a warning, together with all of its
                // children.
                if ( info == null )
                {
                    // Logs the element that has no matching property.
                    NcLogger.Warning( callee, "要素[{0}]に該当するプロパティが存在しません", node.Name );

                    // Leaves this branch without mapping any of its children.
                    return;
                }

                // The property's declared type decides what is created below.
                Type infoType = info.PropertyType;
                // An existing value is reused, so repeated elements with the same name add into
                // one nested object or list. If the value is null, one is created with the type's
                // parameterless constructor.
                object infoInstance = info.GetValue( resultData, null );
                // A nested object or list is created only when the property is still empty.
                if ( infoInstance == null )
                {
                    // Requires a parameterless constructor on the property's type.
                    infoInstance = Activator.CreateInstance( infoType );
                    // The new object is stored on the parent before it is filled.
                    info.SetValue( resultData, infoInstance, null );
                }

                // Remains null unless the property is a ResponseXmlList list.
                object instance = null;
                // Remains null unless the property is a ResponseXmlList list.
                Type instanceType = null;

                // For a ResponseXmlList property, the property type must be a generic list. Each
                // occurrence of the element appends a new item, and the element's children fill
                // that item. Two entry elements therefore give two items.
                if ( IsXmlListAttributeProperty( info ) )
                {
                    // The list's first generic argument is the item type.
                    instanceType = infoType.GetGenericArguments()[ 0 ];
                    // Requires a parameterless constructor on the item type.
                    instance = Activator.CreateInstance( infoType.GetGenericArguments()[ 0 ] );
                    ( (IList)infoInstance ).Add( instance );
                }

                // Walks the children of the nested element.
                IEnumerator enumerator = node.GetEnumerator();
                // Each child element is mapped in document order.
                while ( enumerator.MoveNext() )
                {
                    // Only element children with text are mapped.
                    XmlNode childNode = (XmlNode)enumerator.Current;

                    // Child elements whose text is empty are skipped entirely, so their properties
                    // keep default values.
                    if ( childNode.NodeType == XmlNodeType.Element && !string.IsNullOrEmpty( childNode.InnerText ) )
                    {
                        // Children go into the new list item when there is one.
                        if ( instance != null )
                        {
                            // Item properties are mapped against the item type.
                            SetPropertyAsRecursive( childNode, instanceType, ref instance );
                        }
                        else
                        {
                            // Otherwise children fill the nested object itself, mapped against the
                            // property's type.
                            SetPropertyAsRecursive( childNode, infoType, ref infoInstance );
                        }
                    }
                }
            }
            else
            {
                // Leaf elements are converted and assigned by SetProperty.
                SetProperty( node, dataType, ref resultData );
            }
        }

        /// <summary>
        /// XMLをオブジェクトに変換して、オブジェクトにセットする
        /// </summary>
        /// <param name="node">XMLのノード</param>
        /// <param name="dataType">応答XMLの要素のitemオブジェクト型</param>
        /// <param name="resultData">応答情報クラス</param>
        private void SetProperty( XmlNode node, Type dataType, ref object resultData )
        {
            // Used only for log lines.
            MethodBase callee = MethodBase.GetCurrentMethod();

            // Empty text leaves the target property at its current value.
            if ( string.IsNullOrEmpty( node.InnerText ) )
            {
                // nullだったらスキップ（nullが返ってくる属性が多いので、ログはDEBUGレベルで良い）
                NcLogger.Debug( callee, "要素[{0}]はnullなので、スキップ", node.Name );
                // Leaves without touching the target.
                return;
            }

            // A dictionary target stores the element name with its raw text, without type
            // conversion.
            if ( dataType.GetInterface( typeof( IDictionary ).Name ) != null )
            {
                // A dictionary target is created only if the caller passed none.
                if ( resultData == null )
                {
                    // Requires a parameterless constructor; the new dictionary is returned through
                    // resultData.
                    resultData = Activator.CreateInstance( dataType );
                }

                // Failures are caught only to be logged.
                try
                {
                    ( (IDictionary)resultData ).Add( node.Name, node.InnerText );
                }
                catch ( Exception )
                {
                    // If the add throws, for example on a duplicate key in a Dictionary, the
                    // failure is logged and rethrown.
                    NcLogger.Error( callee, "要素[{0}]のデータ[{1}]をDictionaryに追加できませんでした", node.Name, node.InnerText );
                    // Rethrown so MappingResponseData marks the response failed.
                    throw;
                }
            }
            else
            {
                // Uses the same three-step name matching as nested elements.
                PropertyInfo info = GetMappingPropertyInfo( node, dataType );

                // Elements with no matching property are skipped with a warning.
                if ( info != null )
                {
                    // The property's declared type decides between list append and single
                    // assignment.
                    Type infoType = info.PropertyType;

                    // A generic list property collects each element of this name as one converted
                    // item, in document order.
                    if ( infoType.GetInterface( typeof( IList ).Name ) != null &&
                        infoType.IsGenericType )
                    {
                        // List<>型
                        object instance = info.GetValue( resultData, null );

                        // インスタンスの生成
                        if ( instance == null )
                        {
                            // Requires a parameterless constructor on the list type.
                            instance = Activator.CreateInstance( infoType );
                            // The new list is stored on the target before items are added.
                            info.SetValue( resultData, instance, null );
                        }

                        // ジェネリクス引数は一つのみ想定
                        Type genericArg = infoType.GetGenericArguments()[ 0 ];

                        // Failures are caught only to be logged.
                        try
                        {
                            ( (IList)instance ).Add( ChangeType( node.InnerText, genericArg ) );
                        }
                        catch ( Exception )
                        {
                            // Logs the element and its text before rethrowing.
                            NcLogger.Error( callee, "要素[{0}]のデータ[{1}]をリストに追加できませんでした", node.Name, node.InnerText );
                            // Rethrown so MappingResponseData marks the response failed.
                            throw;
                        }
                    }
                    else
                    {
                        // 単体オブジェクト
                        try
                        {
                            // Single values are converted to the exact property type. A conversion
                            // failure is logged and rethrown, so MappingResponseData marks the
                            // response failed.
                            info.SetValue( resultData, ChangeType( node.InnerText, info.PropertyType ), null );
                        }
                        catch ( Exception )
                        {
                            // Logs the element and its text before rethrowing.
                            NcLogger.Error( callee, "要素[{0}]のデータ[{1}]をプロパティにセットできませんでした", node.Name, node.InnerText );
                            // Rethrown to MappingResponseData.
                            throw;
                        }
                    }
                }
                else
                {
                    // Logs an element that has no matching property; mapping continues with the
                    // next element.
                    NcLogger.Warning( callee, "要素[{0}]に該当するプロパティが存在しません", node.Name );
                }
            }
        }

        /// <summary>
        /// 応答XMLの文字列の値を、対象のプロパティの型に自動で変換するメソッド
        /// Enumをサポートしている
        /// </summary>
        /// <param name="text"></param>
        /// <param name="propertyType"></param>
        /// <returns></returns>
        private object ChangeType( string text, Type propertyType )
        {
            // Requests send enums as integers (see AppendElementAsObject), and responses are read
            // back with Enum.Parse ignoring case, which accepts either a member name or a numeric
            // string.
            if ( propertyType.IsEnum )
            {
                // ignoreCase is true, so the member name may arrive in any case.
                return Enum.Parse( propertyType, text, true );
            }
            else
            {
                // Non-enum targets go through Convert.ChangeType with the current culture, so
                // "true" gives true for bool and "42" gives 42 for int.
                return Convert.ChangeType( text, propertyType );
            }
        }
        #endregion
        #region 変数情報クラスからを辞書型に変換

        /// <summary>
        /// 変数情報クラスから辞書型に変換
        /// </summary>
        /// <param name="request">応答情報クラス</param>
        /// <returns>辞書型に変換した情報</returns>
        public Dictionary<string, object> ConvertPropertyToDictionary( object request )
        {
            // Keys follow the same naming as request XML: the RequestXml attribute name if
            // present, otherwise the snake-case form of the property name.
            Dictionary<string, object> ret = new Dictionary<string, object>();

            // Only public properties are read.
            PropertyInfo[] infos = request.GetType().GetProperties();

            foreach ( PropertyInfo info in infos )
            {
                // Properties whose value is null are left out of the dictionary.
                if ( info.GetValue( request, null ) != null )
                {
                    // Filled from the attribute or the converted property name.
                    string name = null;

                    // Looks only for a RequestXml attribute declared directly on the property.
                    object[] attributes = info.GetCustomAttributes( typeof( RequestXmlAttribute ), false );

                    if ( attributes.Length > 0 )
                    {
                        // Only the first RequestXml attribute is used.
                        name = ( (RequestXmlAttribute)attributes[ 0 ] ).Name;
                    }
                    else
                    {
                        // Same snake-case conversion as AppendElementAsRecursive uses for
                        // unattributed properties.
                        name = ServerIFUtil.ConvertPascalToSnake( info.Name );
                    }

                    // Dictionary.Add throws when two properties resolve to the same name. The
                    // value is read a second time here.
                    ret.Add( name, info.GetValue( request, null ) );
                }
            }

            // Returns the non-null properties keyed by their request names.
            return ret;
        }

        #endregion

        /// <summary>
        /// ResponseDataType, dataTypeからオブジェクトのインスタンスを作成する
        /// </summary>
        /// <param name="responseDataType">応答XMLの要素のintemのタイプ</param>
        /// <param name="dataType">応答XMLの要素のitemオブジェクト型</param>
        /// <returns>ResponseDataType, Typeに合わせてインスタンスを作成したオブジェクト</returns>
        private object CreateResponseDataInstance( ResponseDataType responseDataType, Type dataType )
        {
            // Creates the empty container that MappingResponseDataBody fills.
            switch ( responseDataType )
            {
                // GENERIC gets a default instance, which the first data element then replaces.
                case ResponseDataType.GENERIC:
                    // String has no parameterless constructor, so Activator cannot create it; an
                    // empty string stands in as the default.
                    if ( dataType == typeof( String ) )
                    {
                        // The default for a string target.
                        return String.Empty;
                    }
                    else
                    {
                        // A default instance of dataType.
                        return Activator.CreateInstance( dataType );
                    }
                // GENERIC_LIST gets a new List of dataType.
                case ResponseDataType.GENERIC_LIST:
                    // Builds List<dataType> at run time, so items of that type can be added
                    // through IList.
                    return Activator.CreateInstance( typeof( List<> ).MakeGenericType( new Type[] { dataType } ) );
                // DATA_CLASS gets the one instance every data element fills.
                case ResponseDataType.DATA_CLASS:
                    // Requires a parameterless constructor on dataType.
                    return Activator.CreateInstance( dataType );
                // DATA_CLASS_LIST gets an empty List of dataType.
                case ResponseDataType.DATA_CLASS_LIST:
                    // Same run-time List<dataType> as GENERIC_LIST; it is filled with new
                    // instances.
                    return Activator.CreateInstance( typeof( List<> ).MakeGenericType( new Type[] { dataType } ) );
                // HASHTABLE gets an empty Hashtable.
                case ResponseDataType.HASHTABLE:
                    // Filled with element names and texts by AppendToHashtable.
                    return new Hashtable();
            }

            // note : 該当する列挙子が存在しないので、NULLを返す（Stringは省略）
            return null;
        }

        /// <summary>
        /// 応答XMLの項目名を応答オブジェクトのプロパティ名に合わせます。
        /// </summary>
        /// <param name="node">マッピングを合わせる対象のXMLのノード</param>
        /// <param name="dataType">応答XMLの要素のitemオブジェクト型</param>
        /// <returns>ノード名に対応するPropertyInfoクラスインスタンス</returns>
        private PropertyInfo GetMappingPropertyInfo( XmlNode node, Type dataType )
        {
            // Lookup order: explicit attribute name, exact property name, then snake-to-Pascal
            // conversion. A node asset_id with no matching attribute or exact property falls
            // through to the converted name.
            PropertyInfo info = GetXmlAttributeProperty( node, dataType );
            // Attribute lookup found nothing.
            if ( info == null )
            {
                // Exact-name lookup is case-sensitive.
                info = dataType.GetProperty( node.Name );
                // No property with the exact element name.
                if ( info == null )
                {
                    // Last chance: the snake-to-Pascal form of the element name.
                    info = dataType.GetProperty( ServerIFUtil.ConvertSnakeToPascal( node.Name ) );
                }
            }
            // Null means no property matched.
            return info;
        }

        /// <summary>
        /// ResponseXml属性およびResponseXmlList属性を元に、ノードからPropertyInfoを取得。
        /// </summary>
        /// <param name="node">マッピングを合わせる対象のXMLのノード</param>
        /// <param name="dataType">応答XMLの要素のitemオブジェクト型</param>
        /// <returns>該当するPropertyInfo</returns>
        private PropertyInfo GetXmlAttributeProperty( XmlNode node, Type dataType )
        {
            // Returns the first property, in reflection order, that carries a ResponseXml or
            // ResponseXmlList attribute naming this element.
            PropertyInfo[] infos = dataType.GetProperties();
            foreach ( PropertyInfo info in infos )
            {
                // Each property's ResponseXml attributes are checked before its ResponseXmlList
                // attributes.
                object[] attribs = info.GetCustomAttributes( typeof( ResponseXmlAttribute ), false );
                foreach ( ResponseXmlAttribute attrib in attribs )
                {
                    // The attribute name must match the element name exactly.
                    if ( attrib.Name == node.Name )
                    {
                        // Returns on the first match.
                        return info;
                    }
                }

                // Then the list attributes on the same property.
                attribs = info.GetCustomAttributes( typeof( ResponseXmlListAttribute ), false );
                foreach ( ResponseXmlListAttribute attrib in attribs )
                {
                    // Exact match on the element name.
                    if ( attrib.Name == node.Name )
                    {
                        // Returns on the first match.
                        return info;
                    }
                }
            }
            // No attribute names this element.
            return null;
        }

        /// <summary>
        /// True for any property carrying a ResponseXmlList attribute, whatever its name;
        /// SetPropertyAsRecursive then treats the property as a list that gets one new item per
        /// element.
        /// </summary>
        private bool IsXmlListAttributeProperty( PropertyInfo info )
        {
            // Looks only for attributes declared directly on the property.
            object[] attribs = info.GetCustomAttributes( typeof( ResponseXmlListAttribute ), false );

            // Any count above zero counts.
            return attribs.Length > 0;
        }

        /// <summary>
        /// サーバからの応答のXMLを解析して応答情報クラスに情報をセットする
        /// </summary>
        /// <param name="xmlData">サーバからの応答XML</param>
        /// <param name="response">応答情報クラス</param>
        /// <returns>サーバからの応答XML</returns>
        private XmlDocument ParseResponseXML( string xmlData, ref BzResponse response )
        {
            // Used only for log lines.
            MethodBase callee = MethodBase.GetCurrentMethod();

            // The parsed reply is returned so callers can map its result section.
            XmlDocument ret = new XmlDocument();
            // With no resolver, external DTDs and entities in the server's XML are not fetched
            // while loading. LoadXml throws on malformed XML, which the calling methods record in
            // the response.
            ret.XmlResolver = null;

            // XMLを読み込み
            ret.LoadXml( xmlData );

            //-----------------------
            // rs_header
            //-----------------------
            string serverDate = GetNodeInnerText( ret, "/responseData/rs_header/date" );
            // Read only for the trace line.
            string locale = GetNodeInnerText( ret, "/responseData/rs_header/locale" );
            // Read only for the trace line.
            string version = GetNodeInnerText( ret, "/responseData/rs_header/version" );

            // Logs the header values as received.
            NcLogger.Trace( callee, "Response XML date:{0} locale:{1} version:{2}", serverDate, locale, version );

            // The server date is stored only when present; otherwise ServerDateTime is left
            // unchanged.
            if ( !string.IsNullOrEmpty( serverDate ) )
            {
                // Converted with the same helper that formats request dates.
                response.ServerDateTime = ServerIFUtil.ConvertStringToDateTime( serverDate );
            }

            //-----------------------
            // rs_body
            //-----------------------
            // コマンド名
            response.CommandName = GetNodeInnerText( ret, "/responseData/rs_body/result/command_name" );

            // ステータスコード
            string statusCode = GetNodeInnerText( ret, "/responseData/rs_body/result/cmn/status_code" );
            // A reply without status_code is rejected as malformed by throwing BzServerException,
            // which the callers catch and record.
            if ( string.IsNullOrEmpty( statusCode ) )
            {
                // Logs the missing status code before throwing.
                NcLogger.Error( callee, "status_codeがありません" );
                // Caught by the calling send method and recorded in the response.
                throw new BzServerException( "status_code is null" );
            }
            else if ( !int.TryParse( statusCode, out int statusCodeInt ) )
            {
                // Logs the non-numeric status code before throwing.
                NcLogger.Error( callee, "status_code({0})が不正", statusCode );
                // Caught by the calling send method and recorded in the response.
                throw new BzServerException( "invalid status_code" );
            }
            else
            {
                // The numeric code is stored whatever its value.
                response.StatusCode = statusCodeInt;
                // Any code other than 200 forces Result false; for example 401 is stored with
                // Result false. A 200 does not set Result to true here, so it keeps the value from
                // the web client.
                if ( response.StatusCode != 200 )
                {
                    // Marks the response failed for any non-200 code.
                    response.Result = false;
                }
            }

            // 詳細ステータスコード
            string detailStatusCode = GetNodeInnerText( ret, "/responseData/rs_body/result/cmn/detail_status_code" );
            // detail_status_code is optional, but when present it must be an integer or the reply
            // is rejected.
            if ( !string.IsNullOrEmpty( detailStatusCode ) )
            {
                if ( !int.TryParse( detailStatusCode, out int detailStatusCodeInt ) )
                {
                    // Logs the non-numeric detail code before throwing.
                    NcLogger.Error( callee, "detail_status_code({0})が不正", detailStatusCode );
                    // Caught by the calling send method and recorded in the response.
                    throw new BzServerException( "invalid detail_status_code" );
                }
                else
                {
                    // Stored only when present and numeric.
                    response.DetailStatusCode = detailStatusCodeInt;
                }
            }

            // メッセージ
            foreach ( XmlNode node in ret.SelectNodes( "/responseData/rs_body/result/cmn/message" ) )
            {
                // Non-empty messages are added in document order; empty ones are dropped.
                if ( !string.IsNullOrEmpty( node.InnerText ) )
                {
                    response.MessageList.Add( node.InnerText );
                }
            }

            // Logs the status code, detail code and messages of every parsed reply.
            NcLogger.Information( callee, "Response XML status_code:{0} detail_status_code:{1} message:{2}",
                statusCode, detailStatusCode, response.GetMessages() );

            // Returned for MappingResponseData, which reads the result section.
            return ret;
        }

        /// <summary>
        /// ハッシュテーブルにXMLの値を追加する（再帰的）
        /// </summary>
        /// <param name="hashTable">結果のハッシュテーブル</param>
        /// <param name="node">エレメントのノード</param>
        private void AppendToHashtable( Hashtable hashTable, XmlNode node )
        {
            // An element with element children becomes a nested Hashtable stored under its name.
            // For example, a user element with id 1 and name a gives table["user"] = {id:"1",
            // name:"a"}.
            if ( HasChildElement( node ) )
            {
                // The nested table is stored under this element's name.
                Hashtable map = new Hashtable();
                // Indexer assignment replaces any earlier entry with the same name.
                hashTable[ node.Name ] = map;

                // Walks the element's children.
                IEnumerator enumerator = node.ChildNodes.GetEnumerator();
                while ( enumerator.MoveNext() )
                {
                    // Each child is stored or recursed into.
                    XmlNode child = (XmlNode)enumerator.Current;

                    // A child with its own element children recurses into a further nested table.
                    if ( HasChildElement( child ) )
                    {
                        // Fills the nested table for that child.
                        AppendToHashtable( map, child );
                    }
                    else if ( node.NodeType == XmlNodeType.Element )
                    {
                        // A leaf child stores its text under its own name, replacing an earlier
                        // sibling of the same name.
                        map[ child.Name ] = child.InnerText;
                    }
                }
            }
            else
            {
                // Leaf elements store their text directly.
                if ( node.NodeType == XmlNodeType.Element )
                {
                    // Replaces any earlier entry with the same name.
                    hashTable[ node.Name ] = node.InnerText;
                }
            }
        }

        /// <summary>
        /// ノード配下にエレメントの子があるかどうかをチェックする
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        private bool HasChildElement( XmlNode node )
        {
            // Text-only or empty elements return false, which sends them to the leaf-value paths.
            IEnumerator enumerator = node.GetEnumerator();

            // Checks each child node in turn.
            while ( enumerator.MoveNext() )
            {
                // Cast to XmlNode so its type can be checked.
                XmlNode childNode = (XmlNode)enumerator.Current;

                // Any element child is enough.
                if ( childNode.NodeType == XmlNodeType.Element )
                {
                    // Stops at the first element child.
                    return true;
                }
            }

            // No element children were found.
            return false;
        }

        /// <summary>
        /// XMLのInnerTextを取得する
        /// </summary>
        /// <param name="doc">XMLオブジェクト</param>
        /// <param name="xpath">XPathキー</param>
        /// <returns>XPathキーに対応する値</returns>
        private string GetNodeInnerText( XmlDocument doc, string xpath )
        {
            // Returns null when the node is absent, which callers treat differently from an empty
            // string.
            XmlNode selectNode = doc.SelectSingleNode( xpath );
            // The XPath matched nothing.
            if ( selectNode == null )
            {
                // Null marks an absent node.
                return null;
            }
            else
            {
                // Present nodes return their text, possibly empty.
                return selectNode.InnerText;
            }
        }

        /// <summary>
        /// リクエスト用のXMLを組み立てる
        /// </summary>
        /// <param name="argument">リクエストに必要な情報</param>
        /// <returns>リクエスト用のXMLオブジェクト</returns>
        private XmlDocument CreateRequestXml( ServerRequestArgument argument )
        {
            // The request document is agentRequest holding rq_header followed by rq_body, and the
            // header is built first.
            XmlDocument ret = new XmlDocument();
            // Declares XML 1.0, UTF-8, standalone.
            XmlDeclaration declaration = ret.CreateXmlDeclaration( "1.0", "UTF-8", "yes" );
            ret.AppendChild( declaration );

            // Root element of every request.
            XmlElement root = ret.CreateElement( "agentRequest" );
            ret.AppendChild( root );

            // The header must come before the body.
            CreateRequestHeader( ret, root );
            // Adds the command and its data.
            CreateRequestBody( ret, root, argument );
            return ret;
        }

        /// <summary>
        /// XMLのrq_header要素を作る
        /// </summary>
        /// <param name="doc">XMLオブジェクト</param>
        /// <param name="root">XMLのルート要素</param>
        /// <returns>XMLのrq_header要素</returns>
        private XmlElement CreateRequestHeader( XmlDocument doc, XmlElement root )
        {
            // Created even when the values appended below are empty.
            XmlElement header = AppendElement( doc, root, "rq_header" );

            //① 認証トークンを取得してヘッダに出力する

            if ( ClientType != CLIENT_TYPE.OFFLINE_AGENT && ClientType != CLIENT_TYPE.CONSOLE )
            {
                try
                {
                    // Agent-type clients reread the token from the registry on every request,
                    // replacing the static value; if the read throws, the previous static value is
                    // used. Offline and console clients use only the in-memory token set by
                    // SaveAccessToken or SaveAppToken.
                    accessToken = RegistryUtil.GetString(
                        RegistryUtil.Hkey.HKLM, GetBaseRegistryKey(), "AccessToken" );
                }
                catch ( Exception )
                {
                    //認証トークン情報をインストールしてなければブランクで良しとする。
                }
            }

            // A null or empty token still produces an empty access_token element.
            AppendElement( doc, header, "access_token", accessToken );
            // The request time is taken from the local clock.
            AppendElement( doc, header, "date", ServerIFUtil.ConvertDateTimeToString( DateTime.Now ) );
            // Locale string supplied by ServerIFUtil.
            AppendElement( doc, header, "locale", ServerIFUtil.GetLocaleString() );
            // Protocol version from the class constant.
            AppendElement( doc, header, "version", PROTCOL_VERSION );
            // Returned for the caller's use; the header is already attached to the root.
            return header;
        }

        /// <summary>
        /// XMLのrq_body要素を作る
        /// </summary>
        /// <param name="doc">XMLオブジェクト</param>
        /// <param name="root">XMLのルート要素</param>
        /// <param name="argument">リクエストに必要な情報</param>
        /// <returns>XMLのrq_body要素</returns>
        private XmlElement CreateRequestBody( XmlDocument doc, XmlElement root, ServerRequestArgument argument )
        {
            // The body holds command_name, then data, whose first child is cmn and whose later
            // children are the request fields.
            XmlElement body = AppendElement( doc, root, "rq_body" );

            // The command the server should run.
            AppendElement( doc, body, "command_name", argument.CommandName );
            // Holds cmn and the request fields.
            XmlElement data = AppendElement( doc, body, "data" );
            // cmn is added before the request fields, so it is always the first child of data.
            AppendRequestBodyCmn( doc, data, argument );

            // RequestData takes precedence over RequestDic; when both are null, data holds only
            // cmn.
            if ( argument.RequestData != null )
            {
                // 変数情報クラスからxmlに変換
                AppendElementAsRecursive( doc, data, argument.RequestData );
            }
            else if ( argument.RequestDic != null )
            {
                // 辞書型からxmlに変換
                IEnumerator entryEnumerator = argument.RequestDic.Keys.GetEnumerator();
                // Each dictionary entry becomes one or more elements.
                while ( entryEnumerator.MoveNext() )
                {
                    // Keys must be strings; each one becomes an element name.
                    string key = (string)entryEnumerator.Current;
                    // The value for this key.
                    object value = argument.RequestDic[ key ];

                    // An IList value expands into repeated elements with the same key; a
                    // mac_address list of two gives two mac_address elements.
                    if ( value is IList )
                    {
                        // Walks the list items.
                        IEnumerator valueEnumerator = ( (IList)value ).GetEnumerator();
                        while ( valueEnumerator.MoveNext() )
                        {
                            // Each list item becomes its own element.
                            AppendElementAsObject( doc, data, key, valueEnumerator.Current );
                        }
                    }
                    else
                    {
                        // A single value becomes one element.
                        AppendElementAsObject( doc, data, key, value );
                    }
                }
            }

            // Returned for the caller's use; the body is already attached to the root.
            return body;
        }

        /// <summary>
        /// 変数情報クラスをXMLに変換するメソッド(再帰的に呼ばれる）
        /// </summary>
        /// <param name="doc">XMLオブジェクト</param>
        /// <param name="parent">親の要素</param>
        /// <param name="data">応答情報クラス</param>
        private void AppendElementAsRecursive( XmlDocument doc, XmlElement parent, object data )
        {
            MethodBase.GetCurrentMethod();

            // Public properties are written in reflection order, and null values produce no
            // element at all.
            PropertyInfo[] infos = data.GetType().GetProperties();

            // Each property becomes zero or more elements.
            foreach ( PropertyInfo info in infos )
            {
                // PropertyInfoから値を取得
                object instance = info.GetValue( data, null );

                // Null properties are skipped.
                if ( instance != null )
                {
                    // Filled from the attribute or the converted property name.
                    string name = null;

                    // カスタム属性を取得
                    object[] attributes = info.GetCustomAttributes( typeof( RequestXmlAttribute ), false );

                    // An attributed property uses the attribute's name.
                    if ( attributes.Length > 0 )
                    {
                        // Only the first RequestXml attribute counts.
                        RequestXmlAttribute attr = (RequestXmlAttribute)attributes[ 0 ];
                        // Element name taken from the attribute.
                        name = attr.Name;

                        // HasChild marks a nested object: each list item, or the single object,
                        // becomes its own element whose properties are written recursively as
                        // child elements.
                        if ( attr.HasChild )
                        {
                            // A list of nested objects.
                            if ( instance is IList )
                            {
                                // IListの場合
                                IEnumerator enumerator = ( (IList)instance ).GetEnumerator();

                                // Each list item gets its own element.
                                while ( enumerator.MoveNext() )
                                {
                                    // One element per item.
                                    XmlElement child = AppendElement( doc, parent, name );
                                    // Item properties become child elements.
                                    AppendElementAsRecursive( doc, child, enumerator.Current );
                                }
                            }
                            else
                            {
                                // IListではない場合
                                XmlElement child = AppendElement( doc, parent, name );
                                // The single object's properties become child elements.
                                AppendElementAsRecursive( doc, child, instance );
                            }
                        }
                        else
                        {
                            // IListの場合
                            if ( instance is IList )
                            {
                                // Without HasChild, list items are written as repeated text
                                // elements.
                                IEnumerator enumerator = ( (IList)instance ).GetEnumerator();

                                // Each item becomes one element.
                                while ( enumerator.MoveNext() )
                                {
                                    // Each item is written as text.
                                    AppendElementAsObject( doc, parent, name, enumerator.Current );
                                }
                            }
                            // IListではない場合
                            else
                            {
                                // A single value is written as one text element.
                                AppendElementAsObject( doc, parent, name, instance );
                            }
                        }
                    }
                    else
                    {
                        // Without an attribute, the property name is turned into snake case and
                        // the value is written as text.
                        name = ServerIFUtil.ConvertPascalToSnake( info.Name );

                        // IListの場合
                        if ( instance is IList )
                        {
                            // List items are written as repeated elements.
                            IEnumerator enumerator = ( (IList)instance ).GetEnumerator();

                            // Each item becomes one element.
                            while ( enumerator.MoveNext() )
                            {
                                // Each item is written as text.
                                AppendElementAsObject( doc, parent, name, enumerator.Current );
                            }
                        }
                        // IListではない場合
                        else
                        {
                            // A single value is written as one text element.
                            AppendElementAsObject( doc, parent, name, instance );
                        }
                    }
                }
            }
        }

        /// <summary>
        /// XMLにpropertyを要素として追加するメソッド
        /// </summary>
        /// <param name="doc">XMLオブジェクト</param>
        /// <param name="parent">親の要素</param>
        /// <param name="name">要素名</param>
        /// <param name="value">要素内の値</param>
        private void AppendElementAsObject( XmlDocument doc, XmlElement parent, string name, object value )
        {
            // Null values add nothing.
            if ( value != null )
            {
                // Stays null when a DateTime.MinValue is skipped.
                XmlElement element = null;
                // DateTime.MinValue is treated as "not set" and omitted; other dates are formatted
                // by ServerIFUtil.
                if ( value.GetType() == typeof( DateTime ) )
                {
                    // DateTimeはMinValueの場合、転送対象から除外する
                    if ( (DateTime)value != DateTime.MinValue )
                    {
                        // Element created only for a real date.
                        element = doc.CreateElement( name );
                        // Date formatted by ServerIFUtil.
                        element.InnerText = ServerIFUtil.ConvertDateTimeToString( (DateTime)value );
                    }
                }
                else
                {
                    // Every non-date value gets an element.
                    element = doc.CreateElement( name );
                    // Default text is the value's ToString.
                    string textContent = value.ToString();
                    // Boolean.ToString gives "True" or "False", so it is lowered to "true" or
                    // "false".
                    if ( value.GetType() == typeof( Boolean ) )
                    {
                        // Lowercased before sending.
                        textContent = textContent.ToLower();
                    }
                    else if ( value.GetType().IsEnum )
                    {
                        // Enums are sent as their integer value, so a member defined as 2 is sent
                        // as "2". ChangeType reads either form back.
                        textContent = ( (int)value ).ToString();
                    }
                    // Stored as the element's text.
                    element.InnerText = textContent;
                }
                // Skipped only for DateTime.MinValue.
                if ( element != null )
                {
                    // Appended after any earlier siblings.
                    parent.AppendChild( element );
                }
            }
        }

        /// <summary>
        /// cmnエレメントを組み立てる
        /// </summary>
        /// <param name="doc">XMLオブジェクト</param>
        /// <param name="body">body要素</param>
        /// <param name="argument">リクエストに必要な情報</param>
        /// <returns>cmn要素</returns>
        private XmlElement AppendRequestBodyCmn( XmlDocument doc, XmlElement body, ServerRequestArgument argument )
        {
            // cmn is always created, even when none of the optional identifiers below apply.
            XmlElement cmnNode = AppendElement( doc, body, "cmn" );

            // An agent that is not in installing mode sends asset_id and device_id. An installing
            // agent sends neither these nor app_guid. Non-agent clients send app_guid.
            if ( !NcManager.IsStartupModeInstalling &&
                ClientType == CLIENT_TYPE.AGENT )
            {
                // An asset id on the argument overrides the stored one.
                if ( !string.IsNullOrEmpty( argument.AssetId ) )
                {
                    // 管理番号が存在する場合は存在する値を使う
                    AppendElement( doc, cmnNode, "asset_id", argument.AssetId );
                }
                else if ( !Environment.Is64BitProcess )
                {
                    // A 32-bit process asks BzEnvironment, while a 64-bit process reads AssetNo
                    // directly under the Wow6432Node path from GetBaseRegistryKey.
                    AppendElement( doc, cmnNode, "asset_id", BzEnvironment.GetMyAssetNo() );
                }
                else
                {

                    // 64-bit path: AssetNo read from the registry under GetBaseRegistryKey.
                    AppendElement( doc,
                                   cmnNode,
                                   "asset_id",
                                   RegistryUtil.GetString( RegistryUtil.Hkey.HKLM,
                                                           GetBaseRegistryKey(),
                                                           "AssetNo" ) );
                }

                // device_id follows the same 32-bit and 64-bit split as asset_id.
                if ( !Environment.Is64BitProcess )
                {
                    // 32-bit path: device id from BzEnvironment.
                    AppendElement( doc, cmnNode, "device_id", BzEnvironment.GetMyDeviceID() );
                }
                else
                {
                    // 64-bit path: DeviceID read from the registry under GetBaseRegistryKey.
                    AppendElement( doc,
                                   cmnNode,
                                   "device_id",
                                   RegistryUtil.GetString( RegistryUtil.Hkey.HKLM,
                                                           GetBaseRegistryKey(),
                                                           "DeviceID" ) );
                }
            }
            else if ( ClientType != CLIENT_TYPE.AGENT )
            {
                // GetAppGuid throws for AGENT, but this branch excludes AGENT.
                AppendElement( doc, cmnNode, "app_guid", GetAppGuid() );
            }

            // A tenant number set by SaveAppToken takes priority over the stored one.
            if ( tenantNo.HasValue )
            {
                // Sent as its decimal text.
                AppendElement( doc, cmnNode, "tenant_no", tenantNo.Value.ToString() );
            }
            else
            {
                // A missing value is "not registered" in either view, as GetMyTenantNo answers.
                int rTenantNo = !Environment.Is64BitProcess
                    ? BzEnvironment.GetMyTenantNo()
                    : !RegistryUtil.Exists( RegistryUtil.Hkey.HKLM, GetBaseRegistryKey(), "TenantNo" ) ? int.MinValue
                    : (int)RegistryUtil.GetDword( RegistryUtil.Hkey.HKLM,
                                                  GetBaseRegistryKey(),
                                                  "TenantNo" );

                // Only a positive tenant number is sent, so the int.MinValue marker, zero and
                // negative values leave tenant_no out.
                if ( rTenantNo > 0 )
                {
                    // Sent as its decimal text.
                    AppendElement( doc, cmnNode, "tenant_no", rTenantNo.ToString() );
                }
            }

            // os_kind is sent as the constant "0".
            AppendElement( doc, cmnNode, "os_kind", "0" );
            // OS version fields come from OsInformation.
            OsClassification osClassification = OsInformation.GetOsClassification();
            // Five numbers in the form "a.b.c SPd.e"; values 10, 0, 0, 0, 0 give "10.0.0 SP0.0".
            string osVersion = string.Format( "{0}.{1}.{2} SP{3}.{4}",
                                              osClassification.MajorVersion,
                                              osClassification.MinorVersion,
                                              osClassification.SuitePersonal,
                                              osClassification.ServicePackMajorVersion,
                                              osClassification.ServicePackMinorVersion );
            // Sent with every request.
            AppendElement( doc, cmnNode, "os_version", osVersion );

            // PCのメーカー／モデルを設定
            AppendElement( doc, cmnNode, "model", pcModel );

            if ( argument.UseSearchLimitOffset )
            {
                // Paging is sent only when the limit is positive and the offset is not negative;
                // otherwise both are omitted and an error is logged.
                if ( argument.SearchLimit > 0 && argument.SearchOffset >= 0 )
                {
                    // Page size as decimal text.
                    AppendElement( doc, cmnNode, "limit", argument.SearchLimit.ToString() );
                    // Starting row as decimal text.
                    AppendElement( doc, cmnNode, "offset", argument.SearchOffset.ToString() );
                }
                else
                {
                    // Logs the paging values that were rejected.
                    NcLogger.Error( MethodBase.GetCurrentMethod(), "SearchLimit[0] or SearchOffset[1] が不正：{0}", argument.SearchLimit, argument.SearchOffset );
                }
            }

            // Returned for the caller's use; cmn is already attached to data.
            return cmnNode;
        }

        /// <summary>
        /// XML要素を追加
        /// </summary>
        /// <param name="doc">XMLオブジェクト</param>
        /// <param name="parent">親の要素</param>
        /// <param name="name">要素名</param>
        /// <param name="value">要素内の値</param>
        /// <returns>作成した要素</returns>
        private XmlElement AppendElement( XmlDocument doc, XmlElement parent, string name, string value )
        {
            // The element is appended even when the value is empty, producing an empty element
            // such as access_token with no text.
            XmlElement retEl = doc.CreateElement( name );
            // Empty or null values leave the element without text.
            if ( !string.IsNullOrEmpty( value ) )
            {
                // Text set only for non-empty values.
                retEl.InnerText = value;
            }
            // Appended after any earlier siblings.
            parent.AppendChild( retEl );
            // Returned so callers can nest further elements under it.
            return retEl;
        }

        /// <summary>
        /// Creates an empty container element such as rq_header, rq_body or data.
        /// </summary>
        private XmlElement AppendElement( XmlDocument doc, XmlElement parent, string name )
        {
            // Delegates with a null value, giving an empty element.
            return AppendElement( doc, parent, name, null );
        }

        /// <summary>
        /// 認証トークンをレジストリに保存
        /// </summary>
        /// <param name="token">認証トークン</param>
        /// <param name="hddSerialNo">HDDシリアル</param>
        /// <param name="macAddressList">MACアドレス</param>
        public void SaveAccessToken( string token, string hddSerialNo, List<string> macAddressList )
        {
            // The last-connection time is written in a pattern with a full year, slash-separated
            // date and 24-hour time.
            string dateFormatPattern = NcCultureInfo.GetDateTimeFormat(
                NcCultureInfo.DatePattern.YEAR_FULL_LEN_SEP_BY_SLASH,
                NcCultureInfo.TimePattern.TIME_24H_FORMAT_SEPARATED_BY_COLON );
            // Uses the local clock.
            string dateRetDateTime = DateTime.Now.ToString( dateFormatPattern );

            // 2検知アクティベーション用はList化
            List<string> activationKeys = new List<string>() { hddSerialNo };
            // The stored key is the HDD serial followed by the MAC addresses, joined by commas;
            // "SER1" with ["AA","BB"] gives "SER1,AA,BB". PeriodicActivation splits it the same
            // way. macAddressList must not be null.
            activationKeys.AddRange( macAddressList );
            // Joined with the ',' separator constant.
            string activationKey = StringUtil.JoinString( activationKeys.ToArray(), ACTIVATION_KEY_SEPARATOR.ToString() );

            try
            {
                // Writes token, ActivationKey2 and the last-connect time, then removes the old
                // ActivationKey.
                RegistryUtil.SetString( RegistryUtil.Hkey.HKLM, GetBaseRegistryKey(), "AccessToken", token );
                // The combined key goes under ActivationKey2.
                RegistryUtil.SetString( RegistryUtil.Hkey.HKLM, GetBaseRegistryKey(), REGISTRY_KEY_ACTIVATION_KEY_2, activationKey );
                // The local time formatted above.
                RegistryUtil.SetString( RegistryUtil.Hkey.HKLM, GetBaseRegistryKey(), REGISTRY_KEY_LAST_CONNECT_DATE, dateRetDateTime );

                // 2の付いていない方は削除する
                if ( RegistryUtil.GetRegistryValueKind( RegistryUtil.Hkey.HKLM, GetBaseRegistryKey(), REGISTRY_KEY_ACTIVATION_KEY )
                    .Equals( RegistryUtil.ValueKind.REG_DWORD ) == false )
                {
                    // A REG_DWORD ActivationKey is kept; any other kind is deleted, so
                    // PeriodicActivation reads ActivationKey2.
                    RegistryUtil.DeleteReg( RegistryUtil.Hkey.HKLM, GetBaseRegistryKey(), REGISTRY_KEY_ACTIVATION_KEY );
                }

                // Logged only after all writes succeed.
                NcLogger.Trace( MethodBase.GetCurrentMethod(), "認証トークン、アクティベーションキーをレジストリに保存" );
            }
            catch ( UnauthorizedAccessException )
            {
                // When direct registry writes are denied, the same values are written through the
                // agent service; the session is disconnected in the finally block.
                try
                {
                    // Combines the results of the service writes.
                    bool bResult = false;

                    // The agent service connection used for the writes.
                    IAgentLocalControl agentLocalControl = BzEnvironment.GetAgentLocalControl();

                    // Disconnected in the finally block below.
                    BzAgentSession session = agentLocalControl.GetSession();
                    try
                    {
                        // The token written by the service.
                        bResult = agentLocalControl.RL_SetRegStringData( RegistryUtil.Hkey.HKLM, GetBaseRegistryKey(), "AccessToken", token );
                        // All three writes are attempted; the result is true only if every one
                        // succeeded.
                        bResult &= agentLocalControl.RL_SetRegStringData( RegistryUtil.Hkey.HKLM, GetBaseRegistryKey(), REGISTRY_KEY_ACTIVATION_KEY_2, activationKey );
                        // The last-connect time written by the service.
                        bResult &= agentLocalControl.RL_SetRegStringData( RegistryUtil.Hkey.HKLM, GetBaseRegistryKey(), REGISTRY_KEY_LAST_CONNECT_DATE, dateRetDateTime );

                        // 2の付いていない方は削除する
                        if ( RegistryUtil.GetRegistryValueKind( RegistryUtil.Hkey.HKLM, GetBaseRegistryKey(), REGISTRY_KEY_ACTIVATION_KEY )
                            .Equals( RegistryUtil.ValueKind.REG_DWORD ) == false )
                        {
                            // The service deletes the old key under the same REG_DWORD rule.
                            agentLocalControl.RL_DeleteReg( RegistryUtil.Hkey.HKLM, GetBaseRegistryKey(), REGISTRY_KEY_ACTIVATION_KEY );
                        }
                    }
                    finally
                    {
                        // Runs even when a service call throws.
                        session.Disconnect();
                    }

                    // Logs the combined result of the service writes.
                    NcLogger.Trace( MethodBase.GetCurrentMethod(), "認証トークン、アクティベーションキーをレジストリに保存（サービスに依頼）結果={0}", bResult );
                }
                catch ( Exception ex )
                {
                    // Failures are only logged; the method returns nothing, so callers cannot tell
                    // whether saving worked.
                    NcLogger.Error( MethodBase.GetCurrentMethod(), "認証トークン、アクティベーションキーをレジストリに保存できませんでした：{0}", ex.Message );
                }
            }
            catch ( Exception ex )
            {
                // Other registry exceptions are logged and swallowed.
                NcLogger.Error( ex );
            }
        }

        /// <summary>
        /// 認証トークンをレジストリに保存
        /// </summary>
        /// <param name="token">認証トークン</param>
        public bool SaveAccessToken( string token )
        {
            // The in-memory token is replaced first. For agent types, CreateRequestHeader rereads
            // the registry on each request and replaces this value when that read succeeds.
            accessToken = token;

            // Offline and console clients keep the token in memory only and report success.
            if ( ClientType == CLIENT_TYPE.OFFLINE_AGENT || ClientType == CLIENT_TYPE.CONSOLE )
            {
                // Nothing is written to the registry for these types.
                return true;
            }

            try
            {
                // Agent types persist the token under GetBaseRegistryKey.
                RegistryUtil.SetString( RegistryUtil.Hkey.HKLM, GetBaseRegistryKey(), "AccessToken", accessToken );

                // Logs the successful write.
                NcLogger.Trace( MethodBase.GetCurrentMethod(), "認証トークンをレジストリに保存" );
                // True only when the direct write succeeded.
                return true;
            }
            catch ( UnauthorizedAccessException )
            {
                // Denied direct writes fall back to the agent service.
                try
                {
                    // Holds the service's result.
                    bool bResult = false;
                    // The agent service connection used for the write.
                    IAgentLocalControl agentLocalControl = BzEnvironment.GetAgentLocalControl();

                    // Disconnected in the finally block below.
                    BzAgentSession session = agentLocalControl.GetSession();
                    try
                    {
                        // The service's result becomes the method's result.
                        bResult = agentLocalControl.RL_SetRegStringData( RegistryUtil.Hkey.HKLM, GetBaseRegistryKey(), "AccessToken", accessToken );
                    }
                    finally
                    {
                        // Runs even when the service call throws.
                        session.Disconnect();
                    }

                    // Logs the service's result.
                    NcLogger.Trace( MethodBase.GetCurrentMethod(), "認証トークンをレジストリに保存（サービスに依頼）結果={0}", bResult );
                    // Reports whether the service wrote the token.
                    return bResult;
                }
                catch ( Exception ex )
                {
                    // Logs a failure of the service fallback.
                    NcLogger.Error( MethodBase.GetCurrentMethod(), "認証トークンをレジストリに保存できませんでした：{0}", ex.Message );
                }
            }
            catch ( Exception ex )
            {
                // Logs other failures of the direct write.
                NcLogger.Error( MethodBase.GetCurrentMethod(), "認証トークンをレジストリに保存できませんでした：{0}", ex.Message );
            }

            // Reached only when the direct write and its service fallback failed with exceptions.
            return false;
        }

        /// <summary>
        /// アプリケーショントークンと試行テナント番号をセットする
        /// </summary>
        /// <param name="appToken">アプリケーショントークン</param>
        /// <param name="appTenantNo">テナント番号</param>
        public void SaveAppToken( string appToken, int appTenantNo )
        {
            // Kept in memory only and shared by every instance. The token is used in headers where
            // no registry reread happens, and tenant_no is then sent on every request in place of
            // the stored value.
            accessToken = appToken;
            // tenantNo takes priority in AppendRequestBodyCmn from now on.
            tenantNo = appTenantNo;
        }

        /// <summary>
        /// リトライ可能な環境かどうかを返す
        /// </summary>
        /// <returns>リトライ可能な場合はtrue</returns>
        private bool IsRetryEnable()
        {
            // Non-agent clients may always retry. Agents may not while installing or while no
            // device ID is stored.
            if ( ClientType == CLIENT_TYPE.AGENT )
            {
                // A 64-bit process reads DeviceID from the registry directly.
                if ( Environment.Is64BitProcess )
                {
                    // No retry while installing or without a stored device id.
                    if ( NcManager.IsStartupModeInstalling ||
                        string.IsNullOrEmpty( RegistryUtil.GetString( RegistryUtil.Hkey.HKLM, GetBaseRegistryKey(), "DeviceID" ) ) )
                    {
                        // Retry refused.
                        return false;
                    }
                }
                else
                {
                    // A 32-bit process asks BzEnvironment for the device id.
                    if ( NcManager.IsStartupModeInstalling || string.IsNullOrEmpty( BzEnvironment.GetMyDeviceID() ) )
                    {
                        // Retry refused.
                        return false;
                    }
                }

                // When ActivationKey has kind REG_DWORD, retry is allowed only if ActivationKey2
                // does not also have that kind. Any other kind of ActivationKey allows retry.
                if ( RegistryUtil.GetRegistryValueKind( RegistryUtil.Hkey.HKLM, GetBaseRegistryKey(), REGISTRY_KEY_ACTIVATION_KEY )
                    .Equals( RegistryUtil.ValueKind.REG_DWORD ) )
                {
                    // True unless ActivationKey2 is also REG_DWORD.
                    return !RegistryUtil.GetRegistryValueKind( RegistryUtil.Hkey.HKLM, GetBaseRegistryKey(), REGISTRY_KEY_ACTIVATION_KEY_2 )
                        .Equals( RegistryUtil.ValueKind.REG_DWORD );
                }
                else
                {
                    // Any other kind of ActivationKey allows retry.
                    return true;
                }
            }
            else
            {
                // Every non-agent client may retry.
                return true;
            }
        }

        /// <summary>
        /// 認証する
        /// </summary>
        /// <returns>認証に成功した場合はtrue</returns>
        private bool PeriodicActivation()
        {
            // Non-agent clients authenticate with AUTH_APP instead.
            if ( ClientType != CLIENT_TYPE.AGENT )
            {
                // エージェント以外はアプリ認証
                return AppAuth();
            }

            // Logs the start of agent re-authentication.
            NcLogger.Information( MethodBase.GetCurrentMethod(), "認証のため、PERIODIC_ACTIVATIONを実行" );

            try
            {
                // True only when the ActivationKey2 value contains at least one comma.
                bool second = false;
                // The raw string read from the registry.
                string activationKey;
                // The first comma-separated field of ActivationKey2.
                string hardwareId = string.Empty;
                // The fields after the first.
                List<string> macAddressList = new List<string>();
                // Sent as the activation_key list.
                List<string> activationKeys = new List<string>();

                // ActivationKey2 is used unless its kind is REG_DWORD, in which case the older
                // ActivationKey is read instead.
                if ( RegistryUtil.GetRegistryValueKind( RegistryUtil.Hkey.HKLM, GetBaseRegistryKey(), REGISTRY_KEY_ACTIVATION_KEY_2 )
                    .Equals( RegistryUtil.ValueKind.REG_DWORD ) == false )
                {
                    // 2検知用の値を取得
                    activationKey = RegistryUtil.GetString( RegistryUtil.Hkey.HKLM, GetBaseRegistryKey(), REGISTRY_KEY_ACTIVATION_KEY_2 );

                    // アクティベーションキー2
                    activationKeys.AddRange( activationKey.Split( new char[] { ACTIVATION_KEY_SEPARATOR } ) );
                    // A value without a comma yields one field, so second stays false and only
                    // activation_key is sent. For "SER1,AA,BB", hardwareId is "SER1", the MACs are
                    // ["AA","BB"] and activation_key carries all three.
                    if ( activationKeys.Count > 1 )
                    {
                        // ハードID
                        hardwareId = activationKeys[ 0 ];

                        // MACアドレスリスト
                        macAddressList = activationKeys.GetRange( 1, activationKeys.Count - 1 );

                        // 1弾用
                        if ( string.IsNullOrEmpty( hardwareId ) )
                        {
                            // An empty first field, as in ",AA,BB", leaves only the MAC addresses
                            // as activation keys.
                            activationKeys = macAddressList;
                        }

                        // Adds hdd_serial_no and mac_address to the request below.
                        second = true;
                    }
                }
                else
                {
                    // 1弾用の値を取得
                    activationKey = RegistryUtil.GetString( RegistryUtil.Hkey.HKLM, GetBaseRegistryKey(), REGISTRY_KEY_ACTIVATION_KEY );

                    // アクティベーションキーをList化
                    activationKeys.AddRange( activationKey.Split( new char[] { ACTIVATION_KEY_SEPARATOR } ) );
                }

                // 仮想環境 = 1, 実環境 = 0
                string macType = "0";
                // machine_type is "1" in a VDI environment and "0" otherwise.
                if ( BzEnvironment.IsVdiEnvironment() )
                {
                    // 仮想環境
                    macType = "1";
                }

                // Request fields by name.
                Dictionary<string, object> parameter = new Dictionary<string, object>();
                // The list value is written as repeated activation_key elements by
                // CreateRequestBody.
                parameter.Add( "activation_key", activationKeys );
                if ( second )
                {
                    // Sent only when the key contained a separator.
                    parameter.Add( "hdd_serial_no", hardwareId );
                    // Also a list, so it becomes repeated mac_address elements.
                    parameter.Add( "mac_address", macAddressList );
                }
                // "0" or "1" as set above.
                parameter.Add( "machine_type", macType );

                // The authentication request.
                ServerRequestArgument argument = new ServerRequestArgument();
                // Sent to the auth function.
                argument.FunctionName = "auth";
                // The agent re-authentication command.
                argument.CommandName = "PERIODIC_ACTIVATION";
                // Sent as a dictionary, not a data class.
                argument.RequestDic = parameter;
                // The reply is read as a hashtable of element names.
                argument.ResponseDataType = ResponseDataType.HASHTABLE;

                // allowRetry is false, so an unauthorized reply here does not start another
                // authentication.
                BzResponse response = HttpRequest( argument, false );

                // A token is stored only from a successful reply that carried data.
                if ( response.IsSuccess() && response.HasData() )
                {
                    // Keys are the reply's element names.
                    Hashtable data = (Hashtable)response.ResultData;

                    // The access_token element's text becomes the new token through
                    // SaveAccessToken.
                    SaveAccessToken( (string)data[ "access_token" ] );
                }

                // Reports the request's success even if storing the token failed or no token came
                // back.
                return response.IsSuccess();
            }
            catch ( Exception ex )
            {
                // Logs that the command failed.
                NcLogger.Error( MethodBase.GetCurrentMethod(), "PERIODIC_ACTIVATIONエラー" );
                // Logs the exception itself.
                NcLogger.Error( ex );
                // Any exception counts as failed authentication, so the caller does not retry.
                return false;
            }
        }

        /// <summary>
        /// アプリケーション認証
        /// </summary>
        /// <returns>認証に成功した場合はtrue</returns>
        private bool AppAuth()
        {
            // Logs the start of application authentication.
            NcLogger.Information( MethodBase.GetCurrentMethod(), "認証のため、AUTH_APPを実行" );

            try
            {
                // Request fields by name.
                Dictionary<string, object> parameter = new Dictionary<string, object>();

                // GUID and issue date come from application properties; A1 and A2 are read from
                // the registry.
                parameter.Add( "guid", NcProperty.GetProperty( "GUID" ) );
                // The issue date property.
                parameter.Add( "issue_date", NcProperty.GetProperty( "ISSUEDATE" ) );
                // A1 read under GetBaseRegistryKey.
                parameter.Add( "a1", RegistryUtil.GetString( RegistryUtil.Hkey.HKLM, GetBaseRegistryKey(), "A1" ) );
                // A2 read under GetBaseRegistryKey.
                parameter.Add( "a2", RegistryUtil.GetString( RegistryUtil.Hkey.HKLM, GetBaseRegistryKey(), "A2" ) );

                // The authentication request.
                ServerRequestArgument argument = new ServerRequestArgument();
                // Sent to the auth function.
                argument.FunctionName = "auth";
                // The application authentication command.
                argument.CommandName = "AUTH_APP";
                // Sent as a dictionary, not a data class.
                argument.RequestDic = parameter;
                // The reply is read as a hashtable of element names.
                argument.ResponseDataType = ResponseDataType.HASHTABLE;

                // No nested re-authentication is allowed.
                BzResponse response = HttpRequest( argument, false );
                // A token is stored only from a successful reply that carried data.
                if ( response.IsSuccess() && response.HasData() )
                {
                    // Keys are the reply's element names.
                    Hashtable data = (Hashtable)response.ResultData;
                    // The token comes from app_token, not access_token; for offline and console
                    // clients it is kept only in memory.
                    SaveAccessToken( (string)data[ "app_token" ] );
                }

                // Reports the request's success even if no token came back.
                return response.IsSuccess();
            }
            catch ( Exception ex )
            {
                // Logs that the command failed.
                NcLogger.Error( MethodBase.GetCurrentMethod(), "AUTH_APPエラー" );
                // Logs the exception itself.
                NcLogger.Error( ex );
                // Any exception counts as failed authentication.
                return false;
            }
        }

        /// <summary>
        /// 再登録を行う
        /// </summary>
        /// <returns>成功時はtrue</returns>
        private bool Reactivation()
        {
            // Without a registered helper, re-registration is not attempted and the request is not
            // retried.
            IAuthIFHelper helper = BzEnvironment.GetAuthIFHelper();
            if ( helper == null )
            {
                // Reported as failed re-registration.
                return false;
            }

            // Set only when the process is not SYSTEM; released in finally.
            IAgentLocalControl agentLocalControl = null;

            try
            {
                // A process not running as SYSTEM hands the helper an agent-service connection,
                // which is disconnected in the finally block.
                if ( !WindowsIdentity.GetCurrent().IsSystem )
                {
                    // サービス以外から実行された場合は、サービス経由で処理する
                    NcLogger.Information( MethodBase.GetCurrentMethod(), "サービスでないため、IAgentLocalControlを取得" );
                    // Connection to the agent service.
                    agentLocalControl = BzEnvironment.GetAgentLocalControl();
                    // The helper performs its work through this connection.
                    helper.SetAgentLocalControl( agentLocalControl );
                }

                // The helper's result decides whether the caller retries.
                return helper.Reactivation();
            }
            catch ( Exception ex )
            {
                // Logs the exception.
                NcLogger.Error( ex );
                // Any exception counts as failed re-registration.
                return false;
            }
            finally
            {
                // Only a connection opened above is disconnected.
                if ( agentLocalControl != null )
                {
                    // A failure to disconnect is logged, not thrown.
                    try
                    {
                        // Closes the agent-service connection.
                        agentLocalControl.Disconnect();
                    }
                    catch ( Exception ex )
                    {
                        // Logs the disconnect failure.
                        NcLogger.Error( MethodBase.GetCurrentMethod(), "AgentLocalControl.Disconnect エラー:{0}", ex.Message );
                    }
                }
            }
        }

        /// <summary>
        /// テナント終了エラーのレスポンスを作る
        /// </summary>
        /// <returns>テナント終了エラーのレスポンス</returns>
        private BzResponse CreateTenantEndResponse()
        {
            // Callers recognise the tenant-end case from TenantEnd, with Result false.
            return new BzResponse()
            {
                Result = false,
                TenantEnd = true
            };
        }

        #region GetServerDate

        /// <summary>
        /// サーバ日付取得
        /// </summary>
        /// <returns>サーバからの応答情報</returns>
        public BzResponse GetServerDate()
        {
            // Receives the exception if the header request throws.
            BzResponse returnResponse = new BzResponse();
            // Receives the server date header when present.
            string headerServerDate = null;

            try
            {
                // Asks the web client for the serverDate header of the version function. There is
                // no tenant-end check and no re-authentication retry here.
                returnResponse = webClient.HttpGetHeaderValue( "version", "serverDate", out headerServerDate );
            }
            catch ( Exception ex )
            {
                // Logs the exception.
                NcLogger.Error( ex );
                // Records the exception on the response instead of throwing it.
                returnResponse.SetException( ex );
            }

            // The date is parsed only from a successful response with a non-empty header.
            if ( returnResponse.IsSuccess() && !string.IsNullOrEmpty( headerServerDate ) )
            {
                // Uses the same parser as reply headers.
                returnResponse.ServerDateTime = ServerIFUtil.ConvertStringToDateTime( headerServerDate );
            }

            // Errors are recorded inside the response rather than thrown.
            return returnResponse;
        }
        #endregion

        #region キープアライブ状態をリセットする

        /// <summary>
        /// サーバーと正しく接続している状態（キープアライブ状態）に戻す
        /// </summary>
        /// <returns></returns>
        public bool ResetConnection()
        {
            try
            {
                // A RESET command to the general function, with no request fields and no result
                // mapping.
                ServerRequestArgument parameter = new ServerRequestArgument();
                // Sent to the general function.
                parameter.FunctionName = "general";
                // The RESET command.
                parameter.CommandName = "RESET";
                // An empty dictionary, so data holds only cmn.
                parameter.RequestDic = new Dictionary<string, object>();
                // Nothing is mapped from the reply.
                parameter.ResponseDataType = ResponseDataType.NONE;

                // キープアライブを無効にした状態で実行
                SetKeepAliveEnabled( false );

                // Keep-alive stays disabled after this call for every client, because the switch
                // is static and is not turned back on. Tenant-end and retry rules of HttpRequest
                // apply.
                BzResponse response = HttpRequest( parameter );

                // Success is logged only.
                if ( response.IsSuccess() )
                {
                    // Logs the successful reset.
                    NcLogger.Information( MethodBase.GetCurrentMethod(), "ResetConnection() 成功" );
                }

                // True only when the RESET reply succeeded.
                return response.IsSuccess();
            }
            catch ( Exception ex )
            {
                // Logs the exception.
                NcLogger.Error( ex );
                // Any exception counts as a failed reset.
                return false;
            }
        }

        /// <summary>
        /// IPを取得するようにしたResetConnection
        /// </summary>
        /// <param name="reqestIpAddres"></param>
        /// <returns></returns>
        public bool ResetConnectionAndGetIP( out string reqestIpAddres )
        {
            // Stays empty when the request throws or the tenant has ended.
            reqestIpAddres = string.Empty;
            try
            {
                // Same RESET request as ResetConnection.
                ServerRequestArgument parameter = new ServerRequestArgument();
                // Sent to the general function.
                parameter.FunctionName = "general";
                // The RESET command.
                parameter.CommandName = "RESET";
                // An empty dictionary, so data holds only cmn.
                parameter.RequestDic = new Dictionary<string, object>();
                // Nothing is mapped from the reply.
                parameter.ResponseDataType = ResponseDataType.NONE;

                // Unlike ResetConnection, this leaves the keep-alive setting unchanged and returns
                // the IP from the last attempt.
                BzResponse response = HttpRequestAndGetIP( parameter, out reqestIpAddres );

                // Success is logged only.
                if ( response.IsSuccess() )
                {
                    // Logs the successful reset.
                    NcLogger.Information( MethodBase.GetCurrentMethod(), "ResetConnectionAndGetIP 成功" );
                }

                // True only when the RESET reply succeeded.
                return response.IsSuccess();
            }
            catch ( Exception ex )
            {
                // Logs the exception.
                NcLogger.Error( ex );
                // Any exception counts as a failed reset.
                return false;
            }
        }
        #endregion

        /// <summary>
        /// 基準となるレジストリキーを取得する
        /// </summary>
        /// <returns>レジストリキー</returns>
        public static string GetBaseRegistryKey()
        {
            // Filled by one of the two branches below.
            string regKey = null;

            // A 32-bit process uses the base key as given. A 64-bit process inserts Wow6432Node
            // after SOFTWARE, so both read the same 32-bit view. For example "SOFTWARE\X" becomes
            // "SOFTWARE\Wow6432Node\X". Replace is case-sensitive and affects every occurrence.
            if ( !Environment.Is64BitProcess )
            {
                // 32ビット版の場合は WOW3264 ノードを抜く
                regKey = NcEnvironment.AppBaseRegistryKey;
            }
            else
            {
                // 64ビット版の場合は WOW3264 ノードを付ける
                regKey = NcEnvironment.AppBaseRegistryKey.Replace( "SOFTWARE", @"SOFTWARE\Wow6432Node" );
            }

            // Shared by every registry read and write in the class.
            return regKey;
        }

        /// <summary>
        /// アプリケーションのGUIDを取得する
        /// </summary>
        /// <returns></returns>
        public string GetAppGuid()
        {
            // Each non-agent client type maps to its own GUID constant; AGENT has none and throws,
            // and AppendRequestBodyCmn calls this only for non-agent types.
            if ( ClientType == CLIENT_TYPE.OFFLINE_AGENT )
            {
                // GUID for the offline agent.
                return APP_GUID_OFFLINE;
            }
            else if ( ClientType == CLIENT_TYPE.INETSEC_AGENT )
            {
                // GUID for InetSecAgent.
                return APP_GUID_INETSEC;
            }
            else if ( ClientType == CLIENT_TYPE.NORNENOR_COOP_AGENT )
            {
                // GUID for the cooperative agent.
                return APP_GUID_NORNENORCOOP;
            }
            else if ( ClientType == CLIENT_TYPE.CONSOLE )
            {
                // GUID for the console.
                return APP_GUID_CONSOLE;
            }
            else
            {
                // Reached for AGENT, which has no application GUID.
                throw new ApplicationException();
            }
        }

        /// <summary>
        /// クライアントのタイプ
        /// </summary>
        public enum CLIENT_TYPE : int
        {
            /// <summary>
            /// Chosen once in the constructor; AGENT is the fallback when no component flag
            /// matches.
            /// </summary>
            AGENT = 0,
            OFFLINE_AGENT = 1,
            INETSEC_AGENT = 2,
            NORNENOR_COOP_AGENT = 3,
            CONSOLE = 4,
        }

        /// <summary>
        /// 応答XMLの要素のitemのタイプ
        /// </summary>
        public enum ResponseDataType : int
        {
            /// <summary>
            /// MappingResponseDataBody leaves ResultData untouched for NONE.
            /// </summary>
            NONE = 0,
            /// <summary>
            /// One converted value.
            /// </summary>
            GENERIC = 1,
            /// <summary>
            /// Raw text of the first data element.
            /// </summary>
            STRING = 2,
            /// <summary>
            /// A list of converted values.
            /// </summary>
            GENERIC_LIST = 3,
            /// <summary>
            /// One object filled from all data elements.
            /// </summary>
            DATA_CLASS = 4,
            /// <summary>
            /// One new object per data element.
            /// </summary>
            DATA_CLASS_LIST = 5,
            /// <summary>
            /// Nested hashtables keyed by element name.
            /// </summary>
            HASHTABLE = 6,
            // Names the server-interface classes (026) use for the same kinds.
            NONE_DATA = NONE,
            /// <summary>
            /// Aliases share the underlying value, so the switch statements treat them as their
            /// target; for example Json is handled exactly as DATA_CLASS_LIST and BINARY_DATA as
            /// DATA_CLASS. ToString on such a value may print any name that shares it.
            /// </summary>
            SINGLE_OBJECT = DATA_CLASS,
            RESULT_DATA = DATA_CLASS,
            RESPONSE_DATA_CLASS = DATA_CLASS,
            CLASS_DATA = DATA_CLASS,
            JsonList = DATA_CLASS,
            BINARY_DATA = DATA_CLASS,
            ARRAY_OBJECT = DATA_CLASS_LIST,
            RESULT_DATA_LIST = DATA_CLASS_LIST,
            CLASS_DATA_ARRAY = DATA_CLASS_LIST,
            RESPONSE_DATA_CLASS_LIST = DATA_CLASS_LIST,
            Json = DATA_CLASS_LIST,
            SUCCESS_FAIL = GENERIC,
            VALUE_TYPE = GENERIC,
            NUMBER_DATA = GENERIC,
            SUCCESS_FAIL_LIST = GENERIC_LIST,
            ARRAY_STRING = GENERIC_LIST,
            NUMBER_DATA_ARRAY = GENERIC_LIST,
        }
    }
}
