/*
 * Wraps the server's "environment" function for inventory, device state and usage-log records.
 * Each method fills a ServerRequestArgument with that function name, its own command, a payload
 * and the expected response shape, then returns the inherited HttpRequest result unchanged.
 * Payloads take one of three forms: dictionaries built from literal keys, dictionaries produced
 * from a request object by ConvertPropertyToDictionary, or a typed object in RequestData. Response
 * shapes range from none, through a single value or object, to arrays of strings or objects, each
 * paired with the type the result is read as. No state is kept between calls.
 */
using Melvato.BzProduct.Common;
using Melvato.BzProduct.Functional.ServerInterface.Environment;
using System;
using System.Collections.Generic;

namespace Melvato.BzProduct.Functional.ServerInterface.Interface
{
    /// <summary>
    /// インベントリ情報（Win）連携API実行クラス
    /// </summary>
    public class EnvironmentIF : BzBaseServerIF
    {
        /// <summary>
        /// サーバ機能名
        /// </summary>
        const string FUNCTION_NAME = "environment";

        /// <summary>
        /// DISTINCT取得対象カラム
        /// </summary>
        public enum DISTINCT_COLUMN_TYPE
        {
            /// <summary>OS製品名</summary>
            OS_NAME = 1,
            /// <summary>ウイルス対策種類</summary>
            VIRUS_SOFT_NAME = 2,
            /// <summary>ウイルス対策パターンファイルバージョン</summary>
            VIRUS_PATTERN = 3,
        }

        /// <summary>
        /// 機器状態情報更新
        /// </summary>
        /// <param name="requestData"></param>
        public BzResponse UpdMcFunctionState(FunctionStateRequestData requestData)
        {
            // The payload is whatever the inherited ConvertPropertyToDictionary yields for
            // requestData; no keys are added or removed here.
            Dictionary<String, Object> reqDic = base.ConvertPropertyToDictionary(requestData);

            ServerRequestArgument ServerRequestArgument = new ServerRequestArgument();
            ServerRequestArgument.FunctionName = FUNCTION_NAME;
            ServerRequestArgument.CommandName = "UPD_MC_FUNCTION_STATE";
            ServerRequestArgument.RequestDic = reqDic;
            // NONE_DATA: no result object is expected, so DataType is left unset.
            ServerRequestArgument.ResponseDataType = BzBaseServerIF.ResponseDataType.NONE_DATA;
            return HttpRequest(ServerRequestArgument);
        }

        /// <summary>
        /// 機器状態情報削除
        /// </summary>
        /// <param name="funcId">機能状態ID</param>
        /// <param name="refId">参照情報ID</param>
        public BzResponse DelMcFunctionState(long? funcId, int? refId)
        {
            // Both IDs are nullable and are added even when null, so the dictionary holds both
            // keys with null values rather than omitting them.
            Dictionary<String, Object> reqDic = new Dictionary<String, Object>();
            reqDic.Add("functional_id", funcId);
            reqDic.Add("references_id", refId);

            ServerRequestArgument ServerRequestArgument = new ServerRequestArgument();
            ServerRequestArgument.FunctionName = FUNCTION_NAME;
            ServerRequestArgument.CommandName = "DEL_MC_FUNCTION_STATE";
            ServerRequestArgument.RequestDic = reqDic;
            ServerRequestArgument.ResponseDataType = BzBaseServerIF.ResponseDataType.NONE_DATA;
            return HttpRequest(ServerRequestArgument);
        }

        /// <summary>
        /// OS状態情報更新
        /// </summary>
        /// <param name="requestData"></param>
        public BzResponse UpdOsState(OsStateRequestData requestData)
        {
            // Same pattern as UpdMcFunctionState, with OsStateRequestData as the source of the
            // payload.
            Dictionary<String, Object> reqDic = base.ConvertPropertyToDictionary(requestData);

            ServerRequestArgument ServerRequestArgument = new ServerRequestArgument();
            ServerRequestArgument.FunctionName = FUNCTION_NAME;
            ServerRequestArgument.CommandName = "UPD_OS_STATE";
            ServerRequestArgument.RequestDic = reqDic;
            ServerRequestArgument.ResponseDataType = BzBaseServerIF.ResponseDataType.NONE_DATA;
            return HttpRequest(ServerRequestArgument);
        }

        /// <summary>
        /// 機器状態情報取得
        /// </summary>
        public BzResponse GetMcState()
        {
            // An empty dictionary, not null, is passed as the payload because this command takes
            // no inputs.
            Dictionary<String, Object> reqDic = new Dictionary<String, Object>();
            ServerRequestArgument ServerRequestArgument = new ServerRequestArgument();
            ServerRequestArgument.FunctionName = FUNCTION_NAME;
            ServerRequestArgument.CommandName = "GET_MC_STATE";
            ServerRequestArgument.RequestDic = reqDic;
            ServerRequestArgument.ResponseDataType = BzBaseServerIF.ResponseDataType.SINGLE_OBJECT;
            ServerRequestArgument.DataType = typeof(McStateResponseData);
            return HttpRequest(ServerRequestArgument);
        }


        /// <summary>
        /// PC入換ツール絞込
        /// </summary>
        public BzResponse GetSoftSearchInfoList()
        {
            // As in GetMcState the payload is empty, but the result is read as an array of
            // SoftSearchInfoResponseData.
            Dictionary<String, Object> reqDic = new Dictionary<String, Object>();
            ServerRequestArgument ServerRequestArgument = new ServerRequestArgument();
            ServerRequestArgument.FunctionName = FUNCTION_NAME;
            ServerRequestArgument.CommandName = "GET_SOFT_SEARCH_INFO_LIST";
            ServerRequestArgument.RequestDic = reqDic;
            ServerRequestArgument.ResponseDataType = BzBaseServerIF.ResponseDataType.ARRAY_OBJECT;
            ServerRequestArgument.DataType = typeof(SoftSearchInfoResponseData);
            return HttpRequest(ServerRequestArgument);
        }

        /// <summary>
        /// ソフトウェアライセンス情報
        /// 指定したライセンス状態区分に一致している情報を取得
        /// </summary>
        /// <param name="licStatus">ソフトウェアライセンス状態リスト</param>
        public BzResponse GetSoftLicenceStatus(List<McSoftLicenseStatusData.LicenseStatus> licStatus)
        {
            Dictionary<String, Object> reqDic = new Dictionary<String, Object>();
            // The whole status list goes in under one key; an empty list is still added rather
            // than skipped.
            reqDic.Add("lic_status", licStatus);
            ServerRequestArgument ServerRequestArgument = new ServerRequestArgument();
            ServerRequestArgument.FunctionName = FUNCTION_NAME;
            ServerRequestArgument.CommandName = "GET_SOFT_LICENCE_STATUS";
            ServerRequestArgument.RequestDic = reqDic;
            ServerRequestArgument.ResponseDataType = BzBaseServerIF.ResponseDataType.SINGLE_OBJECT;
            ServerRequestArgument.DataType = typeof(SoftLicenceStatusResponseData);
            return HttpRequest(ServerRequestArgument);
        }

        /// <summary>
        /// ソフトウェアライセンス情報更新
        /// </summary>
        /// <param name="request">更新REQUEST情報</param>
        public BzResponse UpdSoftLicenceStatus(UpdSoftLicenceStatusRequest request)
        {
            ServerRequestArgument ServerRequestArgument = new ServerRequestArgument();
            ServerRequestArgument.FunctionName = FUNCTION_NAME;
            ServerRequestArgument.CommandName = "UPD_SOFT_LICENCE_STATUS";
            // The typed request goes in RequestData with no dictionary, as in InsUseInfo and
            // UpdUseInfo.
            ServerRequestArgument.RequestData = request;
            ServerRequestArgument.ResponseDataType = BzBaseServerIF.ResponseDataType.NONE_DATA;
            return HttpRequest(ServerRequestArgument);
        }

        /// <summary>
        /// インベントリ情報最終取得日時更新
        /// </summary>
        public BzResponse UpdInventryLastTime(DateTime collectTime)
        {
            Dictionary<String, Object> reqDic = new Dictionary<String, Object>();
            // collectTime is a non-nullable DateTime, so collect_time is always present.
            reqDic.Add("collect_time", collectTime);
            ServerRequestArgument ServerRequestArgument = new ServerRequestArgument();
            ServerRequestArgument.FunctionName = FUNCTION_NAME;
            ServerRequestArgument.CommandName = "UPD_INVENTRY_LAST_TIME";
            ServerRequestArgument.RequestDic = reqDic;
            ServerRequestArgument.ResponseDataType = BzBaseServerIF.ResponseDataType.NONE_DATA;
            return HttpRequest(ServerRequestArgument);
        }

        /// <summary>
        /// 重複値取得
        /// </summary>
        /// <param name="columnType">対象カラム</param>
        /// <param name="args">条件の値</param>
        public BzResponse GetDistinctColumn(DISTINCT_COLUMN_TYPE columnType, String args)
        {
            Dictionary<String, Object> reqDic = new Dictionary<String, Object>();
            // The enum is sent as its number (OS_NAME 1, VIRUS_SOFT_NAME 2, VIRUS_PATTERN 3), so
            // renumbering the enum changes the request.
            reqDic.Add("column_type", (int)columnType);
            // args is added only when it is neither null nor empty; otherwise the key is left out.
            // For example, GetDistinctColumn(VIRUS_PATTERN) yields only column_type 3 and os_kind
            // 0.
            if (!String.IsNullOrEmpty(args))
            {
                reqDic.Add("args", args);
            }
            // os_kind is fixed at 0 for every call from this method; no parameter changes it.
            reqDic.Add("os_kind", 0);

            ServerRequestArgument ServerRequestArgument = new ServerRequestArgument();
            ServerRequestArgument.FunctionName = FUNCTION_NAME;
            ServerRequestArgument.CommandName = "GET_DISTINCT_COLUMN";
            ServerRequestArgument.RequestDic = reqDic;
            // ARRAY_STRING with DataType String: the result is read as a list of strings.
            ServerRequestArgument.ResponseDataType = BzBaseServerIF.ResponseDataType.ARRAY_STRING;
            ServerRequestArgument.DataType = typeof(String);
            return HttpRequest(ServerRequestArgument);
        }
        /// <summary>
        /// 重複値取得
        /// </summary>
        /// <param name="columnType">対象カラム</param>
        public BzResponse GetDistinctColumn(DISTINCT_COLUMN_TYPE columnType)
        {
            // Passing null means args fails the IsNullOrEmpty check and is left out of the
            // payload.
            return GetDistinctColumn(columnType, null);
        }

    /// <summary>
    /// インベントリ情報取得
    /// </summary>
    /// <param name="deviceId">デバイスID</param>
    /// <param name="envType">環境情報区分</param>
    public BzResponse GetInventryList(String deviceId, String envType)
        {
            // Both values are added as given, including null.
            Dictionary<String, Object> reqDic = new Dictionary<string, object>();
            reqDic.Add("devicd_id", deviceId);
            reqDic.Add("env_type", envType);
            ServerRequestArgument ServerRequestArgument = new ServerRequestArgument();
            ServerRequestArgument.FunctionName = FUNCTION_NAME;
            ServerRequestArgument.CommandName = "GET_INVENTRY_LIST";
            ServerRequestArgument.RequestDic = reqDic;
            ServerRequestArgument.ResponseDataType = BzBaseServerIF.ResponseDataType.ARRAY_OBJECT;
            ServerRequestArgument.DataType = typeof(InventryResponse);
            return HttpRequest(ServerRequestArgument);
        }

        /// <summary>
        /// 端末イベント取得
        /// </summary>
        /// <param name="deviceId">デバイスID</param>
        public BzResponse GetEventList(String deviceId)
        {
            Dictionary<String, Object> reqDic = new Dictionary<string, object>();
            reqDic.Add("devicd_id", deviceId);
            ServerRequestArgument ServerRequestArgument = new ServerRequestArgument();
            ServerRequestArgument.FunctionName = FUNCTION_NAME;
            ServerRequestArgument.CommandName = "GET_EVENT_LIST";
            ServerRequestArgument.RequestDic = reqDic;
            // The payload holds only the device ID, and the result is read as an array of
            // EventResponse.
            ServerRequestArgument.ResponseDataType = BzBaseServerIF.ResponseDataType.ARRAY_OBJECT;
            ServerRequestArgument.DataType = typeof(EventResponse);
            return HttpRequest(ServerRequestArgument);
        }

        /// <summary>
        /// ソフトウェア情報一覧取得
        /// </summary>
        /// <param name="deviceId">デバイスID</param>
        public BzResponse GetSoftList(String deviceId)
        {
            Dictionary<String, Object> reqDic = new Dictionary<string, object>();
            reqDic.Add("devicd_id", deviceId);
            ServerRequestArgument ServerRequestArgument = new ServerRequestArgument();
            ServerRequestArgument.FunctionName = FUNCTION_NAME;
            ServerRequestArgument.CommandName = "GET_SOFT_LIST";
            ServerRequestArgument.RequestDic = reqDic;
            ServerRequestArgument.ResponseDataType = BzBaseServerIF.ResponseDataType.ARRAY_OBJECT;
            ServerRequestArgument.DataType = typeof(SoftwareResponse);
            return HttpRequest(ServerRequestArgument);
        }

        /// <summary>
        /// レジストリ設定情報一覧取得
        /// </summary>
        /// <param name="deviceId">デバイスID</param>
        /// <param name="osCode">OS種類情報区分</param>
        public BzResponse GetRegistryRuleList(String deviceId, int osCode)
        {
            // osCode is a plain int, so os_code is always present alongside the device ID.
            Dictionary<String, Object> reqDic = new Dictionary<string, object>();
            reqDic.Add("devicd_id", deviceId);
            reqDic.Add("os_code", osCode);
            ServerRequestArgument ServerRequestArgument = new ServerRequestArgument();
            ServerRequestArgument.FunctionName = FUNCTION_NAME;
            ServerRequestArgument.CommandName = "GET_REGISTRY_RULE_LIST";
            ServerRequestArgument.RequestDic = reqDic;
            ServerRequestArgument.ResponseDataType = BzBaseServerIF.ResponseDataType.ARRAY_OBJECT;
            ServerRequestArgument.DataType = typeof(RegSearchInfoResponseData);
            return HttpRequest(ServerRequestArgument);
        }


        /// <summary>
        /// 利用実績情報取得（利用実績情報件数）
        /// </summary>
        public BzResponse GetCooperatedUseLogCount()
        {
            // There are no inputs, so the payload is empty; VALUE_TYPE with typeof(long) means a
            // single long count is expected back.
            Dictionary<String, Object> reqDic = new Dictionary<String, Object>();
            ServerRequestArgument ServerRequestArgument = new ServerRequestArgument();
            ServerRequestArgument.FunctionName = FUNCTION_NAME;
            ServerRequestArgument.CommandName = "GET_COOPERATED_USE_LOG_COUNT";
            ServerRequestArgument.RequestDic = reqDic;
            ServerRequestArgument.ResponseDataType = BzBaseServerIF.ResponseDataType.VALUE_TYPE;
            ServerRequestArgument.DataType = typeof(long);
            return HttpRequest(ServerRequestArgument);
        }

        /// <summary>
        /// 最新の利用実績情報取得（利用実績情報の起動日時が一番大きい情報取得）　
        /// </summary>
        /// <param name="deviceId">デバイスID</param>
        public BzResponse GetUseLogMaxStartDate(String deviceId)
        {
            Dictionary<String, Object> reqDic = new Dictionary<String, Object>();
            reqDic.Add("device_id", deviceId);

            ServerRequestArgument ServerRequestArgument = new ServerRequestArgument();
            ServerRequestArgument.FunctionName = FUNCTION_NAME;
            ServerRequestArgument.CommandName = "GET_USE_LOG_MAX_START_DATE";
            ServerRequestArgument.RequestDic = reqDic;
            // The latest start date comes back as a single String value, not a DateTime, so any
            // parsing falls to the caller.
            ServerRequestArgument.ResponseDataType = BzBaseServerIF.ResponseDataType.VALUE_TYPE;
            ServerRequestArgument.DataType = typeof(String);
            return HttpRequest(ServerRequestArgument);
        }
        /// <summary>
        /// 端末終了日未更新の利用実績情報取得
        /// </summary>
        /// <param name="deviceId">デバイスID</param>
        /// <returns></returns>
        public BzResponse GetUseLogNoEndDate(String deviceId)
        {
            Dictionary<String, Object> reqDic = new Dictionary<String, Object>();
            reqDic.Add("device_id", deviceId);

            ServerRequestArgument ServerRequestArgument = new ServerRequestArgument();
            ServerRequestArgument.FunctionName = FUNCTION_NAME;
            ServerRequestArgument.CommandName = "GET_USE_LOG_NO_END_DATE";
            ServerRequestArgument.RequestDic = reqDic;
            // Unlike the two date lookups, this returns an array of UseLogInfoData rather than a
            // single value.
            ServerRequestArgument.ResponseDataType = BzBaseServerIF.ResponseDataType.ARRAY_OBJECT;
            ServerRequestArgument.DataType = typeof(UseLogInfoData);
            return HttpRequest(ServerRequestArgument);


        }

        /// <summary>
        /// イベント情報最終起動時間取得
        /// </summary>
        /// <param name="deviceId">デバイスID</param>
        public BzResponse GetMaxEventDate(String deviceId)
        {
            Dictionary<String, Object> reqDic = new Dictionary<String, Object>();
            reqDic.Add("device_id", deviceId);

            ServerRequestArgument ServerRequestArgument = new ServerRequestArgument();
            ServerRequestArgument.FunctionName = FUNCTION_NAME;
            ServerRequestArgument.CommandName = "GET_MAX_EVENT_DATE";
            ServerRequestArgument.RequestDic = reqDic;
            ServerRequestArgument.ResponseDataType = BzBaseServerIF.ResponseDataType.VALUE_TYPE;
            // Same shape as GetUseLogMaxStartDate: one String value keyed by device_id.
            ServerRequestArgument.DataType = typeof(String);
            return HttpRequest(ServerRequestArgument);
        }

        /// <summary>
        /// 操作ログ情報送信
        /// </summary>
        /// <param name="useLogInfoDataList">操作ログ情報型のリスト</param>
        public BzResponse InsUseInfo(List<UseLogInfoData> useLogInfoDataList)
        {
            // The list is wrapped in InsUseInfoRequestData and sent as RequestData rather than as
            // dictionary keys.
            InsUseInfoRequestData reqData = new InsUseInfoRequestData();
            reqData.UseLogList = useLogInfoDataList;
            ServerRequestArgument ServerRequestArgument = new ServerRequestArgument();
            ServerRequestArgument.FunctionName = FUNCTION_NAME;
            ServerRequestArgument.CommandName = "INS_USE_INFO";
            ServerRequestArgument.RequestData = reqData;
            ServerRequestArgument.ResponseDataType = BzBaseServerIF.ResponseDataType.NONE_DATA;
            return HttpRequest(ServerRequestArgument);
        }

        /// <summary>
        /// 操作ログ情報更新
        /// </summary>
        /// <param name="useLogInfoDataList">操作ログ情報型のリスト</param>
        public BzResponse UpdUseInfo(List<UseLogInfoData> useLogInfoDataList)
        {
            // Same wrapping as InsUseInfo; the two differ only in wrapper type and command name.
            UpdUseInfoRequestData reqData = new UpdUseInfoRequestData();
            reqData.UseLogList = useLogInfoDataList;
            ServerRequestArgument ServerRequestArgument = new ServerRequestArgument();
            ServerRequestArgument.FunctionName = FUNCTION_NAME;
            ServerRequestArgument.CommandName = "UPD_USE_INFO";
            ServerRequestArgument.RequestData = reqData;
            ServerRequestArgument.ResponseDataType = BzBaseServerIF.ResponseDataType.NONE_DATA;
            return HttpRequest(ServerRequestArgument);
        }
    }
}
