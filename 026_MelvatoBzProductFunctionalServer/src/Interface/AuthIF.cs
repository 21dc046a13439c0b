/*
 * Wraps the server's "auth" function. Each public method packs its inputs into a
 * ServerRequestArgument with this function name, a command name, a payload and the expected
 * response shape. It then returns the result of the inherited HttpRequest unchanged, or of
 * HttpDownloadAsync for the installer download. Payloads are either a key/value dictionary in
 * RequestDic or a typed object in RequestData, and an asset ID, when used, goes on the argument's
 * AssetId rather than into the payload. Only PeriodicActivation acts on the response here: after a
 * successful reply with data it passes the returned access token to the inherited SaveAccessToken.
 */
using Melvato.BzProduct.Common;
using Melvato.BzProduct.Functional.ServerInterface.Auth;
using Melvato.Common;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Melvato.BzProduct.Functional.ServerInterface.Interface
{
    /// <summary>
    /// 端末認証APIクラス
    /// </summary>
    public class AuthIF : BzBaseServerIF
    {
        /// <summary>
        /// アセット設定存在フラグ
        /// </summary>
        public enum AssetIdExistFlag
        {
            /// <summary>登録なし</summary>
            NOT_EXIST = 1,
            /// <summary>登録済み同一アクティベーションキー</summary>
            EXIST_SAME_ACTIVATION_KEY = 2,
            /// <summary>登録済みその他</summary>
            EXIST_OTHER = 3
        }
        /// <summary>
        /// サーバ関数名
        /// </summary>
        const string FUNCTION_NAME = "auth";

        /// <summary>
        /// 端末情報認証リクエストを行います
        /// </summary>
        /// <param name="guid">端末GUID</param>
        /// <param name="issueDate">発行日</param>
        /// <param name="a1">A1情報</param>
        /// <param name="a2">A2情報</param>
        /// <returns></returns>
        public BzResponse AuthDevice(String guid, String issueDate, String a1, String a2)
        {
            // The four values go in as given, including null or empty strings; no argument is
            // checked on this side.
            Dictionary<String, Object> reqDic = new Dictionary<String, Object>();
            reqDic.Add("guid", guid);
            reqDic.Add("issue_date", issueDate);
            reqDic.Add("a1", a1);
            reqDic.Add("a2", a2);

            ServerRequestArgument ServerRequestArgument = new ServerRequestArgument();
            ServerRequestArgument.FunctionName = FUNCTION_NAME;
            ServerRequestArgument.CommandName = "AUTH_DEVICE";
            ServerRequestArgument.RequestDic = reqDic;
            // SINGLE_OBJECT is paired with DataType to name the one object type the response
            // should carry; callers read ResultData as that type, as PeriodicActivation does for
            // its own.
            ServerRequestArgument.ResponseDataType = BzBaseServerIF.ResponseDataType.SINGLE_OBJECT;
            ServerRequestArgument.DataType = typeof(AuthDeviceResponseData);

            // The HttpRequest result is returned as is; success is not checked here, so the caller
            // must inspect it.
            return HttpRequest(ServerRequestArgument);
        }
        /// <summary>
        /// アプリケーション情報認証リクエストを行います
        /// </summary>
        /// <param name="guid">端末GUID</param>
        /// <param name="issueDate">発行日</param>
        /// <param name="a1">A1情報</param>
        /// <param name="a2">A2情報</param>
        public BzResponse AuthApp(String guid, String issueDate, String a1, String a2)
        {
            // The payload is built exactly as in AuthDevice; only the command name and the
            // response type differ, so a key added to one builder is not picked up by the other.
            Dictionary<String, Object> reqDic = new Dictionary<String, Object>();
            reqDic.Add("guid", guid);
            reqDic.Add("issue_date", issueDate);
            reqDic.Add("a1", a1);
            reqDic.Add("a2", a2);

            ServerRequestArgument ServerRequestArgument = new ServerRequestArgument();
            ServerRequestArgument.FunctionName = FUNCTION_NAME;
            ServerRequestArgument.CommandName = "AUTH_APP";
            ServerRequestArgument.RequestDic = reqDic;
            ServerRequestArgument.ResponseDataType = BzBaseServerIF.ResponseDataType.SINGLE_OBJECT;
            ServerRequestArgument.DataType = typeof(AuthAppResponse);
            return HttpRequest(ServerRequestArgument);
        }
        /// <summary>
        /// 端末初期化情報を転送します。
        /// </summary>
        /// <param name="tenantNo">テナント番号</param>
        /// <param name="initializeToken">イニシャライズトークン</param>
        /// <param name="assetId">アセットID</param>
        /// <param name="guid">端末GUID</param>
        /// <param name="date">工場出荷登録日</param>
        /// <returns>
        /// </returns>
        public BzResponse GetAgentInitConfig(int tenantNo, string initializeToken, string assetId, string guid, DateTime? date)
        {
            // The asset ID is not a payload key here; it is set on the argument's AssetId further
            // down.
            Dictionary<String, Object> reqDic = new Dictionary<string, object>();
            reqDic.Add("tenant_no", tenantNo);
            reqDic.Add("initialize_token", initializeToken);
            reqDic.Add("guid", guid);
            // regist_date is sent only when the caller has a date; with null the key is left out
            // rather than added with a null value.
            if (date.HasValue)
            {
                reqDic.Add("regist_date", date.Value);
            }
            ServerRequestArgument ServerRequestArgument = new ServerRequestArgument();
            ServerRequestArgument.FunctionName = FUNCTION_NAME;
            ServerRequestArgument.CommandName = "GET_AGENT_INIT_CONFIG";
            ServerRequestArgument.RequestDic = reqDic;
            ServerRequestArgument.ResponseDataType = BzBaseServerIF.ResponseDataType.SINGLE_OBJECT;
            ServerRequestArgument.DataType = typeof(AgentInitConfigData);
            // AssetId is assigned unconditionally, so a null or empty assetId is passed through as
            // is, unlike DelAgentInitConfig and IsInitActivation, which set it only when
            // non-empty.
            ServerRequestArgument.AssetId = assetId;

            return HttpRequest(ServerRequestArgument);
        }

        /// <summary>
        /// 端末初期化情報を更新します。
        /// </summary>
        /// <param name="requestData">リクエストデータ</param>
        /// <returns>
        /// </returns>
        public BzResponse UpdAgentInitConfig(AgentInitConfigRequestData requestData)
        {
            // The payload is whatever the inherited ConvertPropertyToDictionary yields for
            // requestData; no keys are added or removed here.
            Dictionary<String, Object> reqDic = base.ConvertPropertyToDictionary(requestData);
            ServerRequestArgument ServerRequestArgument = new ServerRequestArgument();
            ServerRequestArgument.FunctionName = FUNCTION_NAME;
            ServerRequestArgument.CommandName = "UPD_AGENT_INIT_CONFIG";
            ServerRequestArgument.RequestDic = reqDic;
            ServerRequestArgument.ResponseDataType = BzBaseServerIF.ResponseDataType.SINGLE_OBJECT;
            ServerRequestArgument.DataType = typeof(AgentInitConfigResponseData);

            return HttpRequest(ServerRequestArgument);
        }

        /// <summary>
        /// 端末初期化情報を削除します。
        /// </summary>
        /// <param name="tenantNo">テナント番号</param>
        /// <param name="date">工場出荷登録日</param>
        /// <param name="guid">端末GUID</param>
        /// <param name="assetId">アセットID</param>
        /// <returns>
        /// </returns>
        public BzResponse DelAgentInitConfig(int tenantNo, DateTime date, string guid, string assetId)
        {
            // date is non-nullable in this method, so regist_date is always sent, unlike
            // GetAgentInitConfig where it is optional.
            Dictionary<String, Object> reqDic = new Dictionary<string, object>();
            reqDic.Add("tenant_no", tenantNo);
            reqDic.Add("regist_date", date);
            reqDic.Add("guid", guid);
            ServerRequestArgument ServerRequestArgument = new ServerRequestArgument();
            ServerRequestArgument.FunctionName = FUNCTION_NAME;
            ServerRequestArgument.CommandName = "DEL_AGENT_INIT_CONFIG";
            ServerRequestArgument.RequestDic = reqDic;
            // NONE_DATA leaves DataType unset, since no result object is expected back.
            ServerRequestArgument.ResponseDataType = BzBaseServerIF.ResponseDataType.NONE_DATA;
            // アセットIDがセットされている場合のみ設定
            if (!String.IsNullOrEmpty(assetId))
            {
                ServerRequestArgument.AssetId = assetId;
            }
            return HttpRequest(ServerRequestArgument);
        }

        /// <summary>
        /// 端末初期化情報受入判定を行います。
        /// </summary>
        /// <param name="reqData">リクエストデータ</param>
        /// <returns>
        /// </returns>
        public BzResponse IsAgentInitConfigAccepted(AgentInitConfigAcceptedRequestData reqData)
        {
            ServerRequestArgument ServerRequestArgument = new ServerRequestArgument();
            ServerRequestArgument.FunctionName = FUNCTION_NAME;
            ServerRequestArgument.CommandName = "IS_AGENT_INIT_CONFIG_ACCEPTED";
            // The typed request goes in RequestData and no RequestDic is built, so the whole
            // object is handed to HttpRequest as it stands.
            ServerRequestArgument.RequestData = reqData;
            ServerRequestArgument.ResponseDataType = BzBaseServerIF.ResponseDataType.SINGLE_OBJECT;
            ServerRequestArgument.DataType = typeof(AgentInitConfigAcceptedResponseData);

            return HttpRequest(ServerRequestArgument);
        }

        /// <summary>
        /// 区分値マスタリストを取得
        /// </summary>
        /// <param name="cdNo">区分値No／指定されている場合はテナント番号と初期化トークンは無視されます</param>
        /// <param name="showFlag">マスタ表示フラグ</param>
        /// <param name="tenantNo">テナント番号／ログイン済みの場合は必須</param>
        /// <param name="initializeToken">初期化トークン／ログイン済みの場合は必須</param>
        /// <returns></returns>
        public BzResponse GetCodeMst(int cdNo, bool showFlag, int? tenantNo, string initializeToken)
        { 
            
            // Tenant and token keys are added only when all three hold: tenantNo has a value, it
            // is zero or more, and initializeToken is not null. For example, (3, "tok") sends
            // tenant_no, initialize_token, cd_no and show_flag, while (-1, null) or (3, null)
            // sends only cd_no and show_flag.
            Dictionary<String, Object> reqDic = new Dictionary<String, Object>();
            if (tenantNo != null && tenantNo >= 0 && initializeToken != null)
            {
                reqDic.Add("tenant_no", tenantNo);
                reqDic.Add("initialize_token", initializeToken);
            }
            reqDic.Add("cd_no", cdNo);
            reqDic.Add("show_flag", showFlag);

            ServerRequestArgument ServerRequestArgument = new ServerRequestArgument();
            ServerRequestArgument.FunctionName = FUNCTION_NAME;
            ServerRequestArgument.CommandName = "GET_CODE_MST";
            ServerRequestArgument.RequestDic = reqDic;
            // ARRAY_OBJECT: a list of CodeMstResponseData elements is expected rather than a
            // single object.
            ServerRequestArgument.ResponseDataType = BzBaseServerIF.ResponseDataType.ARRAY_OBJECT;
            ServerRequestArgument.DataType = typeof(CodeMstResponseData);

            return HttpRequest(ServerRequestArgument);
        }

        /// <summary>
        /// 区分値マスタリストを取得
        /// </summary>
        /// <param name="cdNo">区分値No／指定されている場合はテナント番号と初期化トークンは無視されます</param>
        /// <param name="showFlag">マスタ表示フラグ</param>
        /// <returns></returns>
        public BzResponse GetCodeMst(int cdNo, bool showFlag)
        {
            // -1 fails the tenantNo >= 0 test, so this overload never sends tenant or token keys.
            return this.GetCodeMst(cdNo, showFlag, -1, null);
        }

        /// <summary>
        /// ユーザー認証リクエストを行います
        /// </summary>
        /// <param name="userId">ユーザーID</param>
        /// <param name="password">パスワード</param>
        public BzResponse AuthUser(string userId, string password)
        {
            // The user ID and password are placed in the payload exactly as given.
            Dictionary<String, Object> reqDic = new Dictionary<String, Object>();
            reqDic.Add("user_id", userId);
            reqDic.Add("password", password);
            ServerRequestArgument ServerRequestArgument = new ServerRequestArgument();
            ServerRequestArgument.FunctionName = FUNCTION_NAME;
            ServerRequestArgument.CommandName = "AUTH_USER";
            ServerRequestArgument.RequestDic = reqDic;
            ServerRequestArgument.ResponseDataType = BzBaseServerIF.ResponseDataType.SINGLE_OBJECT;
            ServerRequestArgument.DataType = typeof(AuthUserResponseData);

            return HttpRequest(ServerRequestArgument);
        }

        /// <summary>
        /// 端末初期化インストーラのダウンロード
        /// </summary>
        /// <param name="downloadRequest">ダウンロード要求情報</param>
        /// <param name="fileName">出力ファイル名</param>
        /// <param name="dlCompleteHandler">ダウンロード完了ハンドラ</param>
        /// <param name="dlProgressHandler">ダウンロード進捗ハンドラ</param>
        /// <returns></returns>
        public Boolean GetInitialAgentDownload(InstallerDownloadRequest downloadRequest, string fileName
                , DownloadCompletedHandler dlCompleteHandler, DownloadProgressHandler dlProgressHandler)
        {
            // Unlike the other calls this returns a Boolean from HttpDownloadAsync, not a
            // BzResponse. No response shape is set; the output file name and both handlers are
            // passed straight through.
            ServerRequestArgument ServerRequestArgument = new ServerRequestArgument();
            ServerRequestArgument.FunctionName = FUNCTION_NAME;
            ServerRequestArgument.CommandName = "GET_INITIAL_AGENT_DOWNLOAD";
            ServerRequestArgument.RequestData = downloadRequest;
            return HttpDownloadAsync(ServerRequestArgument, fileName, dlCompleteHandler, dlProgressHandler);
        }

        /// <summary>
        /// 各端末から発行された初期化用アクティベーショントークンの利用有無と初期化インストーラダウンロードURLを取得する
        /// </summary>
        /// <param name="tenantNo">テナント番号</param>
        /// <param name="initializeToken">イニシャライズトークン</param>
        /// <returns>結果</returns>
        public BzResponse IsInitActivationToken(int tenantNo, string initializeToken)
        {
            // Only the tenant number and token are sent; no asset ID or hardware identifiers take
            // part in this check.
            Dictionary<String, Object> reqDic = new Dictionary<String, Object>();
            reqDic.Add("tenant_no", tenantNo);
            reqDic.Add("initialize_token", initializeToken);

            ServerRequestArgument ServerRequestArgument = new ServerRequestArgument();

            ServerRequestArgument.FunctionName = FUNCTION_NAME;
            ServerRequestArgument.CommandName = "IS_INIT_ACTIVATION_TOKEN";
            ServerRequestArgument.RequestDic = reqDic;
            ServerRequestArgument.ResponseDataType = BzBaseServerIF.ResponseDataType.SINGLE_OBJECT;
            ServerRequestArgument.DataType = typeof(InitActivationTokenResponse);

            return HttpRequest(ServerRequestArgument);
        }

        /// <summary>
        /// アセットIDの登録状況を確認する
        /// </summary>
        /// <param name="tenantNo">テナント番号</param>
        /// <param name="initializeToken">イニシャライズトークン</param>
        /// <param name="assetId">アセットID</param>
        /// <param name="hddSerialNo">HDDシリアル番号</param>
        /// <param name="macAddress">MACアドレスリスト</param>
        /// <returns>結果</returns>
        public BzResponse IsInitActivation(int tenantNo, string initializeToken, string assetId, string hddSerialNo, List<string> macAddress)
        {
            // hdd_serial_no is sent even when null, and mac_address holds the caller's list
            // object; assetId is not a payload key but goes on the argument below, and only when
            // non-empty.
            Dictionary<String, Object> reqDic = new Dictionary<string, object>();
            reqDic.Add("tenant_no", tenantNo);
            reqDic.Add("initialize_token", initializeToken);
            reqDic.Add("hdd_serial_no", hddSerialNo);
            reqDic.Add("mac_address", macAddress);

            ServerRequestArgument ServerRequestArgument = new ServerRequestArgument();

            ServerRequestArgument.FunctionName = FUNCTION_NAME;
            ServerRequestArgument.CommandName = "IS_INIT_ACTIVATION";
            ServerRequestArgument.RequestDic = reqDic;
            // VALUE_TYPE with typeof(int): the result is a bare number, not an object.
            ServerRequestArgument.ResponseDataType = BzBaseServerIF.ResponseDataType.VALUE_TYPE;
            ServerRequestArgument.DataType = typeof(int);// Enumが使えないので

            // アセットIDがセットされている場合のみ設定
            if (!String.IsNullOrEmpty(assetId))
            {
                ServerRequestArgument.AssetId = assetId;
            }

            return HttpRequest(ServerRequestArgument);
        }

        /// <summary>
        /// 動作状況通知でのアクティベーション処理
        /// </summary>
        /// <param name="hddSerialNo">HDDシリアル番号</param>
        /// <param name="macAddressList">MACアドレスリスト</param>
        /// <param name="machineType">フォーマットタイプ</param>
        /// <returns></returns>
        public BzResponse PeriodicActivation(string hddSerialNo, List<string> macAddressList, string machineType)
        {
            // activation_key is the HDD serial, when present, followed by every MAC address in
            // list order. For example, serial "S1" with MACs ["M1","M2"] gives ["S1","M1","M2"],
            // while a null or empty serial gives ["M1","M2"] and logs a warning instead of
            // failing.
            List<String> activation_key = new List<string>();
            // HDDシリアル番号
            if (string.IsNullOrEmpty(hddSerialNo))
            {
                // 起動している場合は、引数にHDDシリアル番号が必須ではないので、WARNチェックする
                NcLogger.Warning(MethodBase.GetCurrentMethod(), "アクティベーションキー（HDDシリアル番号）が空");
            }
            else
            {
                activation_key.Add(hddSerialNo);
            }
            // MACアドレス
            foreach (var macAddress in macAddressList)
            {
                // macAddressList must not be null: enumerating it here throws before any request
                // is made.
                activation_key.Add(macAddress);
            }

            Dictionary<String, Object> reqDic = new Dictionary<string, object>();
            reqDic.Add("activation_key", activation_key);//アクティベーションキー
            // hdd_serial_no and mac_address are also sent separately in their raw form, so a
            // missing serial still appears under hdd_serial_no even though it was left out of
            // activation_key.
            reqDic.Add("hdd_serial_no", hddSerialNo);
            reqDic.Add("mac_address", macAddressList);//MACアドレスはリスト
            reqDic.Add("machine_type", machineType);
            ServerRequestArgument ServerRequestArgument = new ServerRequestArgument();
            ServerRequestArgument.FunctionName = FUNCTION_NAME;
            ServerRequestArgument.CommandName = "PERIODIC_ACTIVATION";
            ServerRequestArgument.RequestDic = reqDic;
            ServerRequestArgument.ResponseDataType = BzBaseServerIF.ResponseDataType.SINGLE_OBJECT;
            ServerRequestArgument.DataType = typeof(PeriodicActivationResponse);

            var httpReq = HttpRequest(ServerRequestArgument);

            // The token is saved only when the call succeeded and carried data; on failure or an
            // empty result nothing is stored, and the response is still returned.
            if (httpReq.IsSuccess() && httpReq.HasData())
            {
                // This cast holds because DataType was set to PeriodicActivationResponse above;
                // changing DataType without this cast would make it fail at run time.
                var res = (PeriodicActivationResponse)httpReq.ResultData;

                //アクセストークンをキー値で管理するため、ここで保存する
                SaveAccessToken(res.AccessToken, hddSerialNo, macAddressList);
            }

            return httpReq;
        }
    }
}
