/*
 * Builds requests for the server's "machine" function and returns the inherited HttpRequest's
 * BzResponse. Each public method puts its arguments either into a key/value dictionary
 * (RequestDic) or a typed request object (RequestData) on a new ServerRequestArgument. It sets the
 * command name, a ResponseDataType and the expected element type, and some methods also set
 * AssetId or search limit and offset. Shorter overloads mostly fill defaults and delegate to a
 * fuller variant. A few methods reshape the result afterwards: the single-machine lookups keep
 * only the first list element, and the asset-info-ex lookup wraps its list. The class keeps no
 * fields of its own beyond the function-name constant, so calls do not depend on each other's
 * order.
 */
using System.Collections.Generic;
using Melvato.BzProduct.Common;
using Melvato.BzProduct.Functional.ServerInterface.Machine;

namespace Melvato.BzProduct.Functional.ServerInterface.Interface
{
    /// <summary>
    /// マシンインターフェースクラス
    /// </summary>
    public class MachineIF : BzBaseServerIF
    {
        /// <summary>機能名</summary>
        private const string FUNCTION_NAME = "machine";

        /// <summary>マシン取得文字列区分</summary>
        public enum GET_MC_SIMPLE_CONDITION : int
        {
            /// <summary>
            /// Sent as 0 by GetSingleMcSimpleData(string), which places its one device id in the
            /// device_id list.
            /// </summary>
            DEVICE_ID = 0,
            /// <summary>
            /// Sent as 1 by GetSingleMcSimpleData(long), which sends an empty device_id list and
            /// relies on group_id instead.
            /// </summary>
            GROUP_ID  = 1,
            /// <summary>
            /// Sent as 2 by GetMcSimpleDataByMacAddress, which passes group id 0 and an empty
            /// device list, so only the macaddress value selects machines.
            /// </summary>
            MACADDRESS = 2
        }

        /// <summary>
        /// 管理台帳連携新規マシン取得リクエスト
        /// </summary>
        /// <param name="tenantNo">登録元テナント</param>
        /// <param name="token">初期化パスワード</param>
        /// <param name="assetId">管理台帳キー値</param>
        /// <returns>リクエスト結果</returns>
        public BzResponse GetAssetInfo(int tenantNo, string token, string assetId)
        {
            // The dictionary carries only the tenant number and token; assetId travels separately
            // on the argument's AssetId property rather than as a posted key.
            System.Collections.Generic.Dictionary<string, object> postDic = new System.Collections.Generic.Dictionary<string, object>();
            postDic.Add("tenant_no", tenantNo);
            postDic.Add("initialize_token", token);

            ServerRequestArgument sendArg = new ServerRequestArgument();
            sendArg.FunctionName = FUNCTION_NAME;
            sendArg.CommandName = "GET_ASSET_INFO";
            sendArg.RequestDic = postDic;
            // RESULT_DATA together with DataType AssetInfoResponseData asks for a single object
            // rather than a list.
            sendArg.ResponseDataType = ResponseDataType.RESULT_DATA;
            sendArg.DataType = typeof(AssetInfoResponseData);
            // AssetId is set on the argument itself, the same channel UpdMc uses for AssetIdUpd.
            sendArg.AssetId = assetId;

            return HttpRequest(sendArg);
        }

        /// <summary>
        /// 管理番号の値存在チェック
        /// </summary>
        /// <param name="assetNo">管理台帳キー値</param>
        /// <returns>管理番号の値存在チェック結果</returns>
        [System.Obsolete("削除予定", true)]
        public BzResponse IsExistAssetNo(string assetNo)
        {
            // Because the Obsolete attribute passes true, any call to this method is a compile
            // error; the body only shows the request shape it would send.
            System.Collections.Generic.Dictionary<string, object> postDic = new System.Collections.Generic.Dictionary<string, object>();
            postDic.Add("asset_no", assetNo);

            ServerRequestArgument sendArg = new ServerRequestArgument();
            sendArg.FunctionName = FUNCTION_NAME;
            sendArg.CommandName = "IS_EXIST_ASSET_NO";
            sendArg.RequestDic = postDic;
            sendArg.ResponseDataType = ResponseDataType.SUCCESS_FAIL;
            sendArg.DataType = typeof(bool);

            return HttpRequest(sendArg);
        }

        /// <summary>
        /// MC機能状態取得リクエスト
        /// </summary>
        /// <param name="fcid">機能ID</param>
        /// <param name="aggregationState">集約状態</param>
        /// <returns>MC機能状態取得結果</returns>
        public BzResponse GetMcFunctionState(long? fcid, int? aggregationState)
        {
            // Both values are nullable and are added even when null, so the server receives the
            // keys with null values rather than missing keys.
            System.Collections.Generic.Dictionary<string, object> postDic = new System.Collections.Generic.Dictionary<string, object>();
            postDic.Add("fcid", fcid);
            postDic.Add("aggregation_state", aggregationState);

            ServerRequestArgument sendArg = new ServerRequestArgument();
            sendArg.FunctionName = FUNCTION_NAME;
            sendArg.CommandName = "GET_MC_FUNCTION_STATE";
            sendArg.RequestDic = postDic;
            // All three GetMcFunctionState overloads ask for a list of McFunctionStateResponseData
            // under the same command and differ only in which keys they post.
            sendArg.ResponseDataType = ResponseDataType.RESULT_DATA_LIST;
            sendArg.DataType = typeof(Environment.McFunctionStateResponseData);

            return HttpRequest(sendArg);
        }

        /// <summary>
        /// MC機能状態取得リクエスト
        /// </summary>
        /// <param name="fcid">機能ID</param>
        /// <returns>MC機能状態取得結果</returns>
        public BzResponse GetMcFunctionState(long? fcid)
        {
            // Unlike the two-argument overload, this one omits the aggregation_state key entirely
            // instead of sending it as null.
            System.Collections.Generic.Dictionary<string, object> postDic = new System.Collections.Generic.Dictionary<string, object>();
            postDic.Add("fcid", fcid);

            ServerRequestArgument sendArg = new ServerRequestArgument();
            sendArg.FunctionName = FUNCTION_NAME;
            sendArg.CommandName = "GET_MC_FUNCTION_STATE";
            sendArg.RequestDic = postDic;
            sendArg.ResponseDataType = ResponseDataType.RESULT_DATA_LIST;
            sendArg.DataType = typeof(Environment.McFunctionStateResponseData);

            return HttpRequest(sendArg);
        }

        /// <summary>
        /// MC機能状態取得リクエスト
        /// </summary>
        /// <returns>MC機能状態取得結果</returns>
        public BzResponse GetMcFunctionState()
        {
            // An empty dictionary is posted, so the command runs with neither fcid nor
            // aggregation_state present.
            System.Collections.Generic.Dictionary<string, object> postDic = new System.Collections.Generic.Dictionary<string, object>();

            ServerRequestArgument sendArg = new ServerRequestArgument();
            sendArg.FunctionName = FUNCTION_NAME;
            sendArg.CommandName = "GET_MC_FUNCTION_STATE";
            sendArg.RequestDic = postDic;
            sendArg.ResponseDataType = ResponseDataType.RESULT_DATA_LIST;
            sendArg.DataType = typeof(Environment.McFunctionStateResponseData);

            return HttpRequest(sendArg);
        }

        /// <summary>
        /// 簡易マシン情報取得リクエスト
        /// </summary>
        /// <param name="deviceIdList">デバイスID</param>
        /// <param name="grid">グループID</param>
        /// <param name="condition">取得条件</param>
        /// <param name="userToken">ユーザートークン</param>
        /// <param name="targetOsKind">取得対象OS</param>
        /// <param name="macaddress">MACアドレス（カンマ区切り）</param>
        /// <returns>簡易マシン情報取得結果</returns>
        public BzResponse GetMcSimpleData(List<string> deviceIdList, long grid, GET_MC_SIMPLE_CONDITION condition, string userToken, int? targetOsKind, string macaddress, string machineType)
        {
            // Every argument, including null targetOsKind, macaddress or machineType, is added as
            // a key, so the posted key set is the same on every call.
            System.Collections.Generic.Dictionary<string, object> postDic = new System.Collections.Generic.Dictionary<string, object>();
            // The list object itself is stored, not a copy of its contents at this point.
            postDic.Add("device_id", deviceIdList);
            postDic.Add("group_id", grid);
            // The enum is cast to its int value, so DEVICE_ID, GROUP_ID and MACADDRESS are posted
            // as 0, 1 and 2.
            postDic.Add("condition", (int)condition);
            postDic.Add("user_token", userToken);
            postDic.Add("target_os_kind", targetOsKind);
            // Per the parameter docs this is a comma-separated string, for example "AA-..,BB-..",
            // sent as one value.
            postDic.Add("macaddress", macaddress);
            // The six-argument overload and GetMcSimpleDataByMacAddress both reach this line with
            // machineType null.
            postDic.Add("machine_type", machineType);

            ServerRequestArgument sendArg = new ServerRequestArgument();
            sendArg.FunctionName = FUNCTION_NAME;
            sendArg.CommandName = "GET_MC_SIMPLE_DATA";
            sendArg.RequestDic = postDic;
            sendArg.ResponseDataType = ResponseDataType.RESULT_DATA_LIST;
            sendArg.DataType = typeof(MachineSimpleResponseData);

            return HttpRequest(sendArg);
        }

        /// <summary>
        /// 簡易マシン情報取得リクエスト
        /// </summary>
        /// <param name="deviceIdList">デバイスID</param>
        /// <param name="grid">グループID</param>
        /// <param name="condition">取得条件</param>
        /// <param name="userToken">ユーザートークン</param>
        /// <param name="targetOsKind">取得対象OS</param>
        /// <param name="macaddress">MACアドレス（カンマ区切り）</param>
        /// <returns>簡易マシン情報取得結果</returns>
        public BzResponse GetMcSimpleData(List<string> deviceIdList, long grid, GET_MC_SIMPLE_CONDITION condition, string userToken, int? targetOsKind, string macaddress)
        {
            // Ver5.2形式。MachineTypeなしは
            return GetMcSimpleData(deviceIdList, grid, condition, userToken, targetOsKind, macaddress, null);
        }

        /// <summary>
        /// 簡易マシン情報取得マックアドレス指定リクエスト
        /// </summary>
        /// <param name="macaddress">MACアドレス</param>
        /// <param name="userToken">ユーザートークン</param>
        /// <param name="targetOsKind">取得対象OS</param>
        /// <returns>簡易マシン情報取得結果</returns>
        public BzResponse GetMcSimpleDataByMacAddress(string macaddress, string userToken, int? targetOsKind)
        {
            // An empty list is passed so the device_id key is still present, while the MACADDRESS
            // condition makes the macaddress string the selector.
            List<string> deviceIdList = new List<string>();

            // Ver5.2形式。MachineTypeなしは
            return GetMcSimpleData(deviceIdList, 0, GET_MC_SIMPLE_CONDITION.MACADDRESS, userToken, targetOsKind, macaddress, null);
        }

        /// <summary>
        /// 簡易マシン情報取得リクエスト
        /// </summary>
        /// <param name="grid">グループID</param>
        /// <param name="userToken">ユーザートークン</param>
        /// <returns>簡易マシン情報取得結果</returns>
        public BzResponse GetSingleMcSimpleData(long grid, string userToken)
        {
            // Builds the GET_MC_SIMPLE_DATA request by hand instead of calling GetMcSimpleData, so
            // no machine_type key is posted here.
            System.Collections.Generic.Dictionary<string, object> postDic = new System.Collections.Generic.Dictionary<string, object>();
            List<string> deviceIdList = new List<string>();
            postDic.Add("device_id", deviceIdList);
            postDic.Add("group_id", grid);
            postDic.Add("condition", (int)GET_MC_SIMPLE_CONDITION.GROUP_ID);
            postDic.Add("user_token", userToken);
            // target_os_kind is fixed to null and macaddress to an empty string, so only group_id
            // and user_token vary between calls.
            postDic.Add("target_os_kind", null);
            postDic.Add("macaddress", "");

            ServerRequestArgument sendArg = new ServerRequestArgument();
            sendArg.FunctionName = FUNCTION_NAME;
            sendArg.CommandName = "GET_MC_SIMPLE_DATA";
            sendArg.RequestDic = postDic;
            sendArg.ResponseDataType = ResponseDataType.RESULT_DATA_LIST;
            sendArg.DataType = typeof(MachineSimpleResponseData);

            // The server answers with a list, and the block below turns that list into a single
            // object or null before returning.
            BzResponse response = HttpRequest(sendArg);

            // レスポンスに1件のデータを含む場合、返却情報を1件分のみのレスポンスに成形
            if (response.HasData() == true)
            {
                // The cast relies on RESULT_DATA_LIST with DataType MachineSimpleResponseData
                // yielding a List of that type; any other runtime type would throw
                // InvalidCastException here.
                List<MachineSimpleResponseData> responseDataList = (List<MachineSimpleResponseData>)response.ResultData;
                if (responseDataList.Count > 0)
                {
                    // Only the first element is kept; with three matches, entries [1] and [2] are
                    // discarded and callers see one MachineSimpleResponseData.
                    response.ResultData = responseDataList[0];
                }
                else
                {
                    // An empty list becomes null, so callers can test ResultData for null instead
                    // of checking a count.
                    response.ResultData = null;
                }
            }

            return response;
        }

        /// <summary>
        /// 簡易マシン情報取得デバイスID指定リクエスト
        /// </summary>
        /// <param name="deviceId">デバイスID</param>
        /// <returns>簡易マシン情報取得デバイスID指定</returns>
        public BzResponse GetSingleMcSimpleData(string deviceId)
        {
            // Same single-result shaping as the group-id overload, but selection is by one device
            // id, and the macaddress key is not added.
            System.Collections.Generic.Dictionary<string, object> postDic = new System.Collections.Generic.Dictionary<string, object>();
            List<string> deviceIdList = new List<string>();
            deviceIdList.Add(deviceId);
            postDic.Add("device_id", deviceIdList);
            // group_id 0 and an empty user_token are posted as fillers, since the DEVICE_ID
            // condition selects by the device_id list.
            postDic.Add("group_id", 0);
            postDic.Add("condition", (int)GET_MC_SIMPLE_CONDITION.DEVICE_ID);
            postDic.Add("user_token", "");
            postDic.Add("target_os_kind", null);

            ServerRequestArgument sendArg = new ServerRequestArgument();
            sendArg.FunctionName = FUNCTION_NAME;
            sendArg.CommandName = "GET_MC_SIMPLE_DATA";
            sendArg.RequestDic = postDic;
            sendArg.ResponseDataType = ResponseDataType.RESULT_DATA_LIST;
            sendArg.DataType = typeof(MachineSimpleResponseData);

            // After this call ResultData is still the raw list until the HasData branch below
            // replaces it.
            BzResponse response = HttpRequest(sendArg);

            // レスポンスに1件のデータを含む場合、返却情報を1件分のみのレスポンスに成形
            if (response.HasData() == true)
            {
                // Same cast assumption as the group-id overload: the list type must match DataType
                // set above.
                List<MachineSimpleResponseData> responseDataList = (List<MachineSimpleResponseData>)response.ResultData;
                if (responseDataList.Count > 0)
                {
                    // If the device id matched more than one row, only the first survives.
                    response.ResultData = responseDataList[0];
                }
                else
                {
                    // A successful response with zero rows leaves ResultData null rather than an
                    // empty list.
                    response.ResultData = null;
                }
            }

            return response;
        }

        /// <summary>
        /// デバイスID取得リクエスト
        /// </summary>
        /// <param name="request">リクエスト情報</param>
        /// <returns>デバイスID取得結果</returns>
        public BzResponse GetDeviceid(GetDeviceIdRequest request)
        {
            // The caller's request object is sent whole as RequestData; no dictionary is built.
            ServerRequestArgument sendArg = new ServerRequestArgument();
            sendArg.FunctionName = FUNCTION_NAME;
            sendArg.CommandName = "GET_DEVICEID";
            sendArg.RequestData = request;
            // SUCCESS_FAIL_LIST with DataType string requests a list of device id strings.
            sendArg.ResponseDataType = ResponseDataType.SUCCESS_FAIL_LIST;
            sendArg.DataType = typeof(string);

            return HttpRequest(sendArg);
        }

        /// <summary>
        /// デバイスID取得リクエスト(資産番号指定)
        /// </summary>
        /// <param name="assetIdList">資産番号</param>
        /// <returns>デバイスID取得結果(資産番号指定)</returns>
        public BzResponse GetDeviceidByAssetId(List<string> assetIdList)
        {
            // Wraps a plain list of asset ids in a GetDeviceIdRequest so the lookup reuses
            // GetDeviceid.
            GetDeviceIdRequest request = new GetDeviceIdRequest();

            // Only Condition and AssetIdList are set; any other property on the request keeps the
            // value the constructor gives it.
            request.Condition = GetDeviceIdRequest.SERACH_CONDITION.ASSETID;
            request.AssetIdList = assetIdList;

            return GetDeviceid(request);
        }

        /// <summary>
        /// マシン詳細情報取得リクエスト
        /// </summary>
        /// <param name="mcid">デバイスID</param>
        /// <returns>マシン詳細情報取得結果</returns>
        public BzResponse GetMcDetailData(string mcid, string macaddress, string registrant)
        {
            // All three keys are always added; the one-argument overload posts macaddress and
            // registrant as null.
            System.Collections.Generic.Dictionary<string, object> postDic = new System.Collections.Generic.Dictionary<string, object>();
            postDic.Add("target_device_id", mcid);
            postDic.Add("target_macaddress", macaddress);
            postDic.Add("registrant", registrant);

            ServerRequestArgument sendArg = new ServerRequestArgument();
            sendArg.FunctionName = FUNCTION_NAME;
            sendArg.CommandName = "GET_MC_DETAIL_DATA";
            sendArg.RequestDic = postDic;
            // RESULT_DATA with McDetailData requests a single detail object.
            sendArg.ResponseDataType = ResponseDataType.RESULT_DATA;
            sendArg.DataType = typeof(McDetailData);

            return HttpRequest(sendArg);
        }

        /// <summary>
        /// マシン詳細情報取得リクエスト
        /// </summary>
        /// <param name="mcid">デバイスID</param>
        /// <returns>マシン詳細情報取得結果</returns>
        public BzResponse GetMcDetailData(string mcid)
        {
            // Delegates with null macaddress and registrant, keeping a single request-building
            // path.
            return GetMcDetailData(mcid, null, null);
        }

        /// <summary>
        /// マシン削除リクエスト
        /// </summary>
        /// <param name="mcid">デバイスID</param>
        /// <returns>マシン削除結果</returns>
        public BzResponse DelMcInfo(string mcid)
        {
            // Passing nulls means both optional keys are skipped in the full overload, so only
            // target_device_id is posted.
            return DelMcInfo(mcid, null, null);
        }

        /// <summary>
        /// マシン削除リクエスト
        /// </summary>
        /// <param name="mcid">デバイスID</param>
        /// <param name="vdiGuid">VDIID</param>
        /// <param name="pcName">PC名（ホスト名）</param>
        /// <returns>マシン削除結果</returns>
        public BzResponse DelMcInfo(string mcid, string vdiGuid, string pcName)
        {
            // Builds the same DEL_MC_INFO command as the list overload but with optional VDI and
            // PC-name keys.
            System.Collections.Generic.Dictionary<string, object> postDic = new System.Collections.Generic.Dictionary<string, object>();
            // The single id is wrapped in a one-element list so target_device_id has the same list
            // shape as in DelMcInfo(List<string>).
            List<string> targetDeviceIdList = new List<string>();
            targetDeviceIdList.Add(mcid);
            postDic.Add("target_device_id", targetDeviceIdList);

            // vdi_guid is added only when non-empty; null and "" both leave the key out, unlike
            // methods here that post null values.
            if (string.IsNullOrEmpty(vdiGuid) == false)
            {
                postDic.Add("vdi_guid", vdiGuid);
            }
            // pc_name follows the same rule, so each of the two optional keys is present or absent
            // independently.
            if (string.IsNullOrEmpty(pcName) == false)
            {
                postDic.Add("pc_name", pcName);
            }

            ServerRequestArgument sendArg = new ServerRequestArgument();
            sendArg.FunctionName = FUNCTION_NAME;
            sendArg.CommandName = "DEL_MC_INFO";
            sendArg.RequestDic = postDic;
            sendArg.ResponseDataType = ResponseDataType.SUCCESS_FAIL;
            // SUCCESS_FAIL with DataType int requests an integer result, matching the list
            // overload and DelAssetInfoExData.
            sendArg.DataType = typeof(int);

            return HttpRequest(sendArg);
        }

        /// <summary>
        /// マシン削除リクエスト
        /// </summary>
        /// <param name="mcidList">デバイスID</param>
        /// <returns>マシン削除結果</returns>
        public BzResponse DelMcInfo(List<string> mcidList)
        {
            // The caller's list is posted as is; an empty list is sent unchanged with no local
            // check.
            System.Collections.Generic.Dictionary<string, object> postDic = new System.Collections.Generic.Dictionary<string, object>();
            postDic.Add("target_device_id", mcidList);

            ServerRequestArgument sendArg = new ServerRequestArgument();
            sendArg.FunctionName = FUNCTION_NAME;
            sendArg.CommandName = "DEL_MC_INFO";
            sendArg.RequestDic = postDic;
            sendArg.ResponseDataType = ResponseDataType.SUCCESS_FAIL;
            sendArg.DataType = typeof(int);

            return HttpRequest(sendArg);
        }

        /// <summary>
        /// マシン更新リクエスト
        /// </summary>
        /// <param name="requestData">リクエスト情報</param>
        /// <returns>マシン更新結果</returns>
        public BzResponse UpdMc(MachineRequestData requestData)
        {
            // The request object goes as RequestData, and its AssetIdUpd is also copied to AssetId
            // below.
            ServerRequestArgument sendArg = new ServerRequestArgument();
            sendArg.FunctionName = FUNCTION_NAME;
            sendArg.CommandName = "UPD_MC";
            sendArg.RequestData = requestData;
            sendArg.ResponseDataType = ResponseDataType.RESULT_DATA;
            sendArg.DataType = typeof(MachineResponseData);
            // requestData is dereferenced here, so a null argument throws NullReferenceException
            // before any request is sent.
            sendArg.AssetId = requestData.AssetIdUpd;

            return HttpRequest(sendArg);
        }

        /// <summary>
        /// 追加情報更新リクエスト
        /// </summary>
        /// <param name="requestData">リクエスト情報</param>
        /// <returns>追加情報更新結果</returns>
        public BzResponse UpdInfo(McInfoRequestData requestData)
        {
            // The posted keys come from the inherited ConvertPropertyToDictionary applied to
            // requestData, not from a hand-built list as elsewhere.
            System.Collections.Generic.Dictionary<string, object> postDic = ConvertPropertyToDictionary(requestData);

            ServerRequestArgument sendArg = new ServerRequestArgument();
            sendArg.FunctionName = FUNCTION_NAME;
            sendArg.CommandName = "UPD_INFO";
            sendArg.RequestDic = postDic;
            // ResponseDataType.NONE with no DataType set means no result type is requested; the
            // BzResponse is returned for its status.
            sendArg.ResponseDataType = ResponseDataType.NONE;

            return HttpRequest(sendArg);
        }

        /// <summary>
        /// マシン収集ステータス更新リクエスト
        /// </summary>
        /// <param name="status">ステータス</param>
        /// <returns>マシン収集ステータス更新結果</returns>
        public BzResponse UpdSetting(int status)
        {
            // Same shape as UpdProperty; only the command name UPD_SETTING differs.
            System.Collections.Generic.Dictionary<string, object> postDic = new System.Collections.Generic.Dictionary<string, object>();
            postDic.Add("status", status);

            ServerRequestArgument sendArg = new ServerRequestArgument();
            sendArg.FunctionName = FUNCTION_NAME;
            sendArg.CommandName = "UPD_SETTING";
            sendArg.RequestDic = postDic;
            sendArg.ResponseDataType = ResponseDataType.NONE;

            return HttpRequest(sendArg);
        }

        /// <summary>
        /// マシン取得ステータス更新リクエスト
        /// </summary>
        /// <param name="status">ステータス</param>
        /// <returns>マシン取得ステータス更新結果</returns>
        public BzResponse UpdProperty(int status)
        {
            // Same single status key as UpdSetting, but sent under UPD_PROPERTY.
            System.Collections.Generic.Dictionary<string, object> postDic = new System.Collections.Generic.Dictionary<string, object>();
            postDic.Add("status", status);

            ServerRequestArgument sendArg = new ServerRequestArgument();
            sendArg.FunctionName = FUNCTION_NAME;
            sendArg.CommandName = "UPD_PROPERTY";
            sendArg.RequestDic = postDic;
            sendArg.ResponseDataType = ResponseDataType.NONE;

            return HttpRequest(sendArg);
        }

        /// <summary>
        /// 資産基本情報追加情報取得リクエスト
        /// </summary>
        /// <param name="assetNo">資産番号</param>
        /// <param name="info_ex_flag">資産基本情報追加フラグ</param>
        /// <param name="assetKey">資産キー</param>
        /// <returns>資産基本情報取得結果</returns>
        public BzResponse GetAssetInfoExData(long assetNo, string info_ex_flag, string assetKey)
        {
            // info_ex_flag and asset_key are always added, so the one-argument overload posts them
            // as null values.
            System.Collections.Generic.Dictionary<string, object> postDic = new System.Collections.Generic.Dictionary<string, object>();
            postDic.Add("asset_no", assetNo);
            postDic.Add("info_ex_flag", info_ex_flag);
            postDic.Add("asset_key", assetKey);

            ServerRequestArgument sendArg = new ServerRequestArgument();
            sendArg.FunctionName = FUNCTION_NAME;
            sendArg.CommandName = "GET_ASSET_INFO_EX_DATA";
            sendArg.RequestDic = postDic;
            // A list is requested, and the branch below replaces it with an AssetInfoExDataList
            // wrapper.
            sendArg.ResponseDataType = ResponseDataType.RESULT_DATA_LIST;
            sendArg.DataType = typeof(AssetInfoExData);

            BzResponse response = HttpRequest(sendArg);

            // Only successful responses with data are reshaped; otherwise the response is returned
            // as the server produced it.
            if (response.HasData())
            {
                // Cast relies on RESULT_DATA_LIST with DataType AssetInfoExData producing a List
                // of that type.
                List<AssetInfoExData> responseDataList = (List<AssetInfoExData>)response.ResultData;

                // Unlike GetSingleMcSimpleData, an empty list is kept and wrapped rather than
                // turned into null.
                AssetInfoExDataList assetInfoExDataList = new AssetInfoExDataList();
                assetInfoExDataList.assetInfoExList = responseDataList;
                response.ResultData = assetInfoExDataList;
            }

            return response;
        }

        ///<summary>
		///資産基本情報追加情報取得リクエスト
		///</summary>
		///<param name="assetNo">資産番号</param>
		///<returns>資産基本情報取得結果</returns>
        public BzResponse GetAssetInfoExData(long assetNo)
        {
            // Delegates with both optional values null, so the result is also wrapped in
            // AssetInfoExDataList.
            return GetAssetInfoExData(assetNo, null, null);
        }

        /// <summary>
        /// 資産基本情報追加登録リクエスト
        /// </summary>
        /// <param name="request">リクエスト情報</param>
        /// <returns>資産基本情報登録結果</returns>
        public BzResponse InsAssetInfoExData(AssetInfoExData request)
        {
            // Sends the AssetInfoExData object whole; UpdAssetInfoExData differs only in command
            // name.
            ServerRequestArgument sendArg = new ServerRequestArgument();
            sendArg.FunctionName = FUNCTION_NAME;
            sendArg.CommandName = "INS_ASSET_INFO_EX_DATA";
            sendArg.RequestData = request;
            sendArg.ResponseDataType = ResponseDataType.NONE;

            return HttpRequest(sendArg);
        }

        /// <summary>
        /// 資産基本情報追加更新リクエスト
        /// </summary>
        /// <param name="request">リクエスト情報</param>
        /// <returns>資産基本情報更新結果</returns>
        public BzResponse UpdAssetInfoExData(AssetInfoExData request)
        {
            // Same payload as InsAssetInfoExData, sent under UPD_ASSET_INFO_EX_DATA.
            ServerRequestArgument sendArg = new ServerRequestArgument();
            sendArg.FunctionName = FUNCTION_NAME;
            sendArg.CommandName = "UPD_ASSET_INFO_EX_DATA";
            sendArg.RequestData = request;
            sendArg.ResponseDataType = ResponseDataType.NONE;

            return HttpRequest(sendArg);
        }

        /// <summary>
        /// 資産基本情報追加削除リクエスト（資産キー指定なし：asset_key は null で送信）
        /// </summary>
        /// <param name="assetNo">資産番号</param>
        /// <returns>資産基本情報削除結果</returns>
        public BzResponse DelAssetInfoExData(long assetNo)
        {
            return DelAssetInfoExData(assetNo, null);
        }

        /// <summary>
        /// 資産基本情報追加削除リクエスト
		/// </summary>
		/// <param name="assetNo">資産番号</param>
		/// <param name="assetKey">資産キー</param>
        /// <returns>資産基本情報削除結果</returns>
        public BzResponse DelAssetInfoExData(long assetNo, string assetKey)
        {
            // Both keys are always added, so the one-argument overload still posts asset_key, with
            // a null value.
            System.Collections.Generic.Dictionary<string, object> postDic = new System.Collections.Generic.Dictionary<string, object>();
            postDic.Add("asset_no", assetNo);
            postDic.Add("asset_key", assetKey);

            ServerRequestArgument sendArg = new ServerRequestArgument();
            sendArg.FunctionName = FUNCTION_NAME;
            sendArg.CommandName = "DEL_ASSET_INFO_EX_DATA";
            sendArg.RequestDic = postDic;
            sendArg.ResponseDataType = ResponseDataType.SUCCESS_FAIL;
            // SUCCESS_FAIL with DataType int requests an integer result, as DelMcInfo does.
            sendArg.DataType = typeof(int);

            return HttpRequest(sendArg);
        }

        /// <summary>
        /// 重複Macアドレスデバイスあり台数取得リクエスト
        /// </summary>
        /// <returns>重複Macアドレスデバイスあり台数取得結果</returns>
        public BzResponse GetDeviceidWithDuplicateMacaddress()
        {
            // Neither RequestDic nor RequestData is set, unlike the other parameterless methods
            // that post an empty dictionary.
            ServerRequestArgument sendArg = new ServerRequestArgument();
            sendArg.FunctionName = FUNCTION_NAME;
            sendArg.CommandName = "GET_DEVICEID_WITH_DUPLICATE_MACADDRESS";
            // Requests a list of device id strings, not the count the doc summary names.
            sendArg.ResponseDataType = ResponseDataType.SUCCESS_FAIL_LIST;
            sendArg.DataType = typeof(string);

            return HttpRequest(sendArg);
        }

        /// <summary>
        /// マシン情報登録（認証なし）リクエスト
        /// </summary>
        /// <param name="requestData">リクエスト情報</param>
        /// <returns>請求ナンバー 認証なしでマシン情報登録する</returns>
        public BzResponse AddMcWithoutAuth(AddMcWithoutAuthRequestData requestData)
        {
            // The request object is sent as RequestData; the result is requested as a string.
            ServerRequestArgument sendArg = new ServerRequestArgument();
            sendArg.FunctionName = FUNCTION_NAME;
            sendArg.CommandName = "ADD_MC_WITHOUT_AUTH";
            sendArg.RequestData = requestData;
            sendArg.ResponseDataType = ResponseDataType.SUCCESS_FAIL;
            // UpdMcWithoutAuth uses the same SUCCESS_FAIL and string pairing for its result.
            sendArg.DataType = typeof(string);

            return HttpRequest(sendArg);
        }

        /// <summary>
        /// マシン情報更新（認証なし）リクエスト
        /// </summary>
        /// <param name="requestData">申請情報リクエストデータ</param>
        /// <returns>マシン情報更新結果 認証なしでマシン情報更新、冗長レコード更新</returns>
        public BzResponse UpdMcWithoutAuth(UpdMcWithoutAuthRequestData requestData)
        {
            // Same shape as AddMcWithoutAuth, but sent under UPD_MC_WITHOUT_AUTH.
            ServerRequestArgument sendArg = new ServerRequestArgument();
            sendArg.FunctionName = FUNCTION_NAME;
            sendArg.CommandName = "UPD_MC_WITHOUT_AUTH";
            sendArg.RequestData = requestData;
            sendArg.ResponseDataType = ResponseDataType.SUCCESS_FAIL;
            sendArg.DataType = typeof(string);

            return HttpRequest(sendArg);
        }

        /// <summary>
        /// 簡易マシン情報検索リクエスト
        /// </summary>
        /// <param name="assetId">資産番号</param>
        /// <param name="pcName">PC名</param>
        /// <param name="mcUsedUserName">使用ユーザー</param>
        /// <param name="employeeCode">社員コード</param>
        /// <param name="employeeName">氏名</param>
        /// <param name="countMode">件数のみ取得モード（true:件数取得のみ）</param>
        /// <param name="userToken">ユーザートークン</param>
        /// <param name="targetOsKind">取得対象OS</param>
        /// <returns>簡易マシン情報検索結果</returns>
        public BzResponse SearchMcSimpleData(string assetId, string pcName, string mcUsedUserName, string employeeCode, string employeeName, bool countMode, string userToken, int? targetOsKind, string machineType)
        {
            // The five text filters pass through FormatLike, so "PC01" is posted as "*PC01*",
            // while null or "" stay as they are.
            System.Collections.Generic.Dictionary<string, object> postDic = new System.Collections.Generic.Dictionary<string, object>();
            // The other SearchMcSimpleData overload, which takes a SearchMcSimpleRequest, does not
            // apply FormatLike; its values are sent as given.
            postDic.Add("asset_id", FormatLike(assetId));
            postDic.Add("pc_name", FormatLike(pcName));
            postDic.Add("mc_used_user_name", FormatLike(mcUsedUserName));
            postDic.Add("employee_code", FormatLike(employeeCode));
            postDic.Add("employee_name", FormatLike(employeeName));
            // countMode is posted as a bool; the response type below stays
            // SearchMcSimpleResponseData either way.
            postDic.Add("count_mode", countMode);
            postDic.Add("user_token", userToken);
            postDic.Add("target_os_kind", targetOsKind);
            postDic.Add("machine_type", machineType);

            ServerRequestArgument sendArg = new ServerRequestArgument();
            sendArg.FunctionName = FUNCTION_NAME;
            sendArg.CommandName = "SEARCH_MC_SIMPLE_DATA";
            sendArg.RequestDic = postDic;
            sendArg.ResponseDataType = ResponseDataType.RESULT_DATA;
            sendArg.DataType = typeof(SearchMcSimpleResponseData);

            return HttpRequest(sendArg);
        }

        /// <summary>
        /// 簡易マシン情報検索リクエスト
        /// </summary>
        /// <param name="assetId">資産番号</param>
        /// <param name="pcName">PC名</param>
        /// <param name="mcUsedUserName">使用ユーザー</param>
        /// <param name="employeeCode">社員コード</param>
        /// <param name="employeeName">氏名</param>
        /// <param name="countMode">件数のみ取得モード（true:件数取得のみ）</param>
        /// <param name="userToken">ユーザートークン</param>
        /// <param name="targetOsKind">取得対象OS</param>
        /// <returns>簡易マシン情報検索結果</returns>
        public BzResponse SearchMcSimpleData(string assetId, string pcName, string mcUsedUserName, string employeeCode, string employeeName, bool countMode, string userToken, int? targetOsKind)
        {
            // Ver5.2形式。MachineTypeなしは
            return SearchMcSimpleData(assetId, pcName, mcUsedUserName, employeeCode, employeeName, countMode, userToken, targetOsKind, null);
        }

        /// <summary>
        /// 入力文字列を検索条件形式にフォーマットする
        /// </summary>
        /// <param name="word">入力文字列</param>
        /// <returns>フォーマット後の文字列</returns>
        public string FormatLike(string word)
        {
            // Null and empty input are returned unchanged, so a blank filter never becomes "**".
            if (string.IsNullOrEmpty(word) == true)
            {
                return word;
            }

            // Wraps the word in asterisks on both sides: "ab" becomes "*ab*"; any asterisks
            // already in word are not escaped.
            return string.Format("*{0}*", word);
        }

        /// <summary>
        /// 簡易マシン情報検索リクエスト
        /// </summary>
        /// <param name="request">リクエスト情報</param>
        /// <returns>簡易マシン情報検索結果</returns>
        public BzResponse SearchMcSimpleData(SearchMcSimpleRequest request)
        {
            // This overload sends the request object as is and reads paging from it, without the
            // FormatLike wrapping done by the field-by-field overload.
            ServerRequestArgument sendArg = new ServerRequestArgument();
            sendArg.FunctionName = FUNCTION_NAME;
            sendArg.CommandName = "SEARCH_MC_SIMPLE_DATA";
            sendArg.RequestData = request;
            sendArg.ResponseDataType = ResponseDataType.RESULT_DATA;
            sendArg.DataType = typeof(SearchMcSimpleResponseData);

            //取得件数の設定(省略可能)
            if (request.SearchLimit.HasValue)
            {
                // With SearchLimit 50 and no offset, only SearchLimit is set, SearchOffset is left
                // untouched, and UseSearchLimitOffset still becomes true.
                sendArg.SearchLimit = request.SearchLimit.Value;
                // UseSearchLimitOffset is set when either value is present, so one value alone
                // turns on limit/offset handling.
                sendArg.UseSearchLimitOffset = true;
            }

            //オフセットの設定(省略可能)
            if (request.SearchOffset.HasValue)
            {
                // If both are null, neither value is set and UseSearchLimitOffset is never set to
                // true here.
                sendArg.SearchOffset = request.SearchOffset.Value;
                sendArg.UseSearchLimitOffset = true;
            }

            return HttpRequest(sendArg);
        }

        /// <summary>
        /// マシン基本情報取得
        /// </summary>
        /// <param name="deviceIdList">デバイスID配列</param>
        /// <param name="offset">検索結果出力オフセット(オプション)</param>
        /// <param name="limit">検索結果出力件数(オプション)</param>
        /// <returns>マシン基本情報取得結果</returns>
        public BzResponse GetMcEssentialData(List<string> deviceIdList, int? offset, int? limit)
        {
            // os_kind is always BzDefine.OsKind.ALL, so callers cannot narrow by OS through this
            // method.
            System.Collections.Generic.Dictionary<string, object> postDic = new System.Collections.Generic.Dictionary<string, object>();
            postDic.Add("device_id", deviceIdList);
            postDic.Add("os_kind", BzDefine.OsKind.ALL);

            ServerRequestArgument sendArg = new ServerRequestArgument();
            sendArg.FunctionName = FUNCTION_NAME;
            sendArg.CommandName = "GET_MC_ESSENTIAL_DATA";
            sendArg.RequestDic = postDic;
            sendArg.ResponseDataType = ResponseDataType.RESULT_DATA;
            sendArg.DataType = typeof(McEssentialResponseData);

            //取得件数の設定(省略可能)
            if (limit.HasValue)
            {
                // Same paging rule as the SearchMcSimpleRequest overload, taken from the plain
                // nullable arguments.
                sendArg.SearchLimit = limit.Value;
                sendArg.UseSearchLimitOffset = true;
            }

            //オフセットの設定(省略可能)
            if (offset.HasValue)
            {
                // With offset 100 and limit null, only SearchOffset is set while
                // UseSearchLimitOffset still turns on.
                sendArg.SearchOffset = offset.Value;
                sendArg.UseSearchLimitOffset = true;
            }

            return HttpRequest(sendArg);
        }

        /// <summary>
        /// マシン基本情報取得
        /// </summary>
        /// <param name="deviceIdList">デバイスID配列</param>
        /// <returns>マシン基本情報取得結果</returns>
        public BzResponse GetMcEssentialData(List<string> deviceIdList)
        {
            // Passing null for both values leaves every paging property untouched.
            return GetMcEssentialData(deviceIdList, null, null);
        }

        /// <summary>
        /// 資産番号件数取得リクエスト
        /// </summary>
        /// <param name="assetId">資産番号</param>
        /// <returns>資産番号件数リクエスト結果</returns>
        public BzResponse GetAssetIdCount(string assetId)
        {
            // SUCCESS_FAIL with DataType int requests the count as an integer.
            System.Collections.Generic.Dictionary<string, object> postDic = new System.Collections.Generic.Dictionary<string, object>();
            postDic.Add("asset_id", assetId);

            ServerRequestArgument sendArg = new ServerRequestArgument();
            sendArg.FunctionName = FUNCTION_NAME;
            sendArg.CommandName = "GET_ASSET_ID_COUNT";
            sendArg.RequestDic = postDic;

            sendArg.ResponseDataType = ResponseDataType.SUCCESS_FAIL;
            sendArg.DataType = typeof(int);

            return HttpRequest(sendArg);
        }

        /// <summary>
        /// マシン情報引継ぎ(未登録ユーザー可)
        /// </summary>
        /// <param name="srcMcid">発信元マシンデバイスID</param>
        /// <returns>成功失敗</returns>
        public BzResponse GetMachineInfoImp(List<int> srcMcid)
        {
            // The ids are posted as a List<int> under src_mcid, and a list of
            // MachineInfoImpResponseData is requested.
            System.Collections.Generic.Dictionary<string, object> postDic = new System.Collections.Generic.Dictionary<string, object>();
            postDic.Add("src_mcid", srcMcid);

            ServerRequestArgument sendArg = new ServerRequestArgument();
            sendArg.FunctionName = FUNCTION_NAME;
            sendArg.CommandName = "GET_MACHINE_INFO_IMP";
            sendArg.RequestDic = postDic;
            sendArg.ResponseDataType = ResponseDataType.RESULT_DATA_LIST;
            sendArg.DataType = typeof(MachineInfoImpResponseData);

            return HttpRequest(sendArg);
        }

        /// <summary>資産番号更新理由</summary>
        public enum UPD_ASSET_ID_REASON : int
        {
            /// <summary>PC名変更対応PGにより資産番号を変更した</summary>
            PC_NAME_CHANGED = 1,

            /// <summary>DTPからの通知エリアよりマシン名の通知を受けた</summary>
            DTP_MACHINE_NAME_CHANGED = 2,
            
            /// <summary>プリセット管理番号から資産番号を再取得した</summary>
            PERSET_MANAGENUM_CHANGED = 3,

            /// <summary>その他</summary>
            OTHER = 9,

            /// <summary>資産番号をコンピュータ名に連動させた（PC_NAME_CHANGED の別名）</summary>
            ComputerNameLinked = PC_NAME_CHANGED
        }

        /// <summary>
        /// 資産番号更新リクエスト
        /// </summary>
        /// <param name="assetId">資産番号</param>
        /// <param name="reason">更新理由</param>
        /// <returns>BzResponse</returns>
        public BzResponse UpdAssetId(string assetId, UPD_ASSET_ID_REASON reason)
        {
            // Posts the new asset id together with why it changed.
            System.Collections.Generic.Dictionary<string, object> postDic = new System.Collections.Generic.Dictionary<string, object>();
            postDic.Add("asset_id", assetId);
            // The enum value is stored directly, not cast to int as condition is in
            // GetMcSimpleData. ComputerNameLinked and PC_NAME_CHANGED share value 1, so a
            // value-based encoding cannot tell them apart.
            postDic.Add("reason", reason);

            ServerRequestArgument sendArg = new ServerRequestArgument();
            sendArg.FunctionName = FUNCTION_NAME;
            sendArg.CommandName = "UPD_ASSET_ID";
            sendArg.RequestDic = postDic;
            sendArg.ResponseDataType = ResponseDataType.NONE;

            return HttpRequest(sendArg);
        }

        /// <summary>
        /// 指定VDIIDと指定端末名の端末の資産番号リクエスト
        /// </summary>
        /// <param name="vdiGuid">VDIID</param>
        /// <param name="pcName">端末名</param>
        /// <returns>資産番号List</returns>
        public BzResponse GetAssetIdListOnSameVdi(string vdiGuid, string pcName)
        {
            // Both values are always added, null included.
            System.Collections.Generic.Dictionary<string, object> postDic = new System.Collections.Generic.Dictionary<string, object>();
            postDic.Add("vdi_guid", vdiGuid);
            postDic.Add("pc_name", pcName);

            ServerRequestArgument sendArg = new ServerRequestArgument();
            sendArg.FunctionName = FUNCTION_NAME;
            sendArg.CommandName = "GET_ASSET_ID_LIST_ON_SAME_VDI";
            sendArg.RequestDic = postDic;
            // Requests a list of asset id strings for terminals matching the VDI id and terminal
            // name.
            sendArg.ResponseDataType = ResponseDataType.SUCCESS_FAIL_LIST;
            sendArg.DataType = typeof(string);

            return HttpRequest(sendArg);
        }

        /// <summary>
        /// Windows更新制御設定．
        /// </summary>
        /// <returns></returns>
        public BzResponse GetWinUpdCtrlSetting()
        {
            // An empty dictionary is posted; the setting is requested as a single
            // WinUpdCtrlSettingResponseData.
            System.Collections.Generic.Dictionary<string, object> postDic = new System.Collections.Generic.Dictionary<string, object>();

            ServerRequestArgument sendArg = new ServerRequestArgument();
            sendArg.FunctionName = FUNCTION_NAME;
            sendArg.CommandName = "GET_DEVICE_WINDOWSUPDATE_CONTROL_SETTING";
            sendArg.RequestDic = postDic;
            sendArg.ResponseDataType = ResponseDataType.RESULT_DATA;
            sendArg.DataType = typeof(WinUpdCtrlSettingResponseData);

            return HttpRequest(sendArg);
        }

        /// <summary>
        /// TKCクライアントかどうか
        /// </summary>
        /// <returns></returns>
        public BzResponse IsSELROTECClient()
        {
            // An empty dictionary is posted and a bool result is requested.
            System.Collections.Generic.Dictionary<string, object> postDic = new System.Collections.Generic.Dictionary<string, object>();

            ServerRequestArgument sendArg = new ServerRequestArgument();
            sendArg.FunctionName = FUNCTION_NAME;
            sendArg.CommandName = "IS_SELROTEC_CLIENT";
            sendArg.RequestDic = postDic;
            sendArg.ResponseDataType = ResponseDataType.SUCCESS_FAIL;
            // Like IsExistAssetNo, this pairs SUCCESS_FAIL with bool, while other SUCCESS_FAIL
            // methods here use int or string.
            sendArg.DataType = typeof(bool);

            return HttpRequest(sendArg);
        }
    }
}
