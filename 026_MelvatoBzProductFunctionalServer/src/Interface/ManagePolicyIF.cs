using System;
using System.Collections.Generic;
using Melvato.BzProduct.Functional.ServerInterface.ManagePolicy;
using Melvato.BzProduct.Common;

namespace Melvato.BzProduct.Functional.ServerInterface.Interface
{
    /// <summary>
    /// Client for the "managepolicy" server function: downloads of the managed policy, its
    /// dictionaries and the business policy, and lookups in the common and system-condition
    /// policy tables. Download methods set BzResponse.Downloaded and DownloadFileName when the
    /// server sent a file; a successful reply without a file means nothing newer was available.
    /// </summary>
    public class ManagePolicyIF : BzBaseServerIF
    {
        private const string FUNCTION_NAME = "managepolicy";

        #region 運用ポリシーファイル

        /// <summary>
        /// 運用ポリシー適用ファイルのダウンロード
        /// </summary>
        /// <param name="policyId">運用ポリシーID</param>
        /// <param name="version">運用ポリシーバージョン</param>
        /// <param name="force">true：更新の有無にかかわらず取得する</param>
        /// <param name="fileName">保存先ファイル</param>
        /// <param name="applyFlag">1：端末に適用中の運用ポリシーを取得する／0：指定したID・バージョンを取得する</param>
        /// <returns>ダウンロード結果</returns>
        public BzResponse GetManagedPolicy(long policyId, string version, bool force, string fileName, int applyFlag)
        {
            var payloadDic = new Dictionary<string, object>();
            payloadDic.Add("mng_policy_no", policyId);
            payloadDic.Add("mng_policy_version", version);
            payloadDic.Add("force_flag", force);
            payloadDic.Add("apply_flag", applyFlag);

            return Download("GET_MANAGED_POLICY", payloadDic, fileName);
        }

        /// <summary>
        /// 運用ポリシー辞書ファイルのダウンロード
        /// </summary>
        /// <param name="version">現在の辞書バージョン</param>
        /// <param name="force">true：更新の有無にかかわらず取得する</param>
        /// <param name="fileName">保存先ファイル</param>
        public BzResponse GetManagedPolicyDic(string version, bool force, string fileName)
        {
            return Download("GET_MANAGED_POLICY_DIC", CreateVersionPayload(version, force), fileName);
        }

        /// <summary>
        /// 運用ポリシーユーザ辞書ファイルのダウンロード
        /// </summary>
        /// <param name="version">現在のユーザ辞書バージョン</param>
        /// <param name="force">true：更新の有無にかかわらず取得する</param>
        /// <param name="fileName">保存先ファイル</param>
        public BzResponse GetManagedPolicyUserDic(string version, bool force, string fileName)
        {
            return Download("GET_MANAGED_POLICY_USER_DIC", CreateVersionPayload(version, force), fileName);
        }

        /// <summary>
        /// 運用ポリシー（半暗号化）のハッシュファイル（.pdx.check）のダウンロード
        /// </summary>
        /// <param name="policyId">運用ポリシーID</param>
        /// <param name="version">運用ポリシーバージョン</param>
        /// <param name="fileName">保存先ファイル</param>
        public BzResponse GetManagedPolicyPdxCheck(long policyId, string version, string fileName)
        {
            var payloadDic = new Dictionary<string, object>();
            payloadDic.Add("mng_policy_no", policyId);
            payloadDic.Add("mng_policy_version", version);

            return Download("GET_MANAGED_POLICY_PDX_CHECK", payloadDic, fileName);
        }

        #endregion

        #region 業務ポリシーファイル

        /// <summary>
        /// 業務ポリシーファイル（テナント共通）のダウンロード
        /// </summary>
        public BzResponse GetBusinessPolicyCommonFile(string version, bool force, string fileName)
        {
            return Download("GET_BUSINESS_POLICY_COMMON_FILE", CreateVersionPayload(version, force), fileName);
        }

        /// <summary>
        /// 業務ポリシーファイル（端末個別）のダウンロード
        /// </summary>
        public BzResponse GetBusinessPolicyLocalFile(string version, bool force, string fileName)
        {
            return Download("GET_BUSINESS_POLICY_LOCAL_FILE", CreateVersionPayload(version, force), fileName);
        }

        #endregion

        #region 共通ポリシー・システム運用条件

        /// <summary>
        /// 共通ポリシーの取得。ResultData は List&lt;CommonPolicyResponse&gt;（要求項目の順）。
        /// </summary>
        public BzResponse GetCommonPolicy(CommonPolicyRequest request)
        {
            var arg = new ServerRequestArgument();
            arg.FunctionName = FUNCTION_NAME;
            arg.CommandName = "GET_COMMON_POLICY";
            arg.RequestData = request;
            arg.ResponseDataType = ResponseDataType.CLASS_DATA_ARRAY;
            arg.DataType = typeof(CommonPolicyResponse);

            return HttpRequest(arg);
        }

        /// <summary>
        /// 共通ポリシー1項目の Value1 を取得する。ResultData は string（項目が無ければ null）。
        /// </summary>
        /// <param name="fixKey">固定キー</param>
        /// <param name="varKey1">可変キー1</param>
        public BzResponse GetCommonPolicyValue1(string fixKey, string varKey1)
        {
            var request = new CommonPolicyRequest();
            request.ItemList.Add(new CommonPolicyRequestItem(fixKey, varKey1));

            BzResponse response = GetCommonPolicy(request);
            if (response.HasData())
            {
                var list = (List<CommonPolicyResponse>)response.ResultData;
                // The list holds one entry per requested item; an empty list gives null.
                response.ResultData = (list.Count > 0 && list[0] != null) ? list[0].Value1 : null;
            }
            return response;
        }

        /// <summary>
        /// システム共通ポリシー（SYS_SEC_OfflineOverwriteCheck：オフライン結果の上書き確認）の取得。
        /// ResultData は bool。
        /// </summary>
        public BzResponse GetCommonPolicySecOffline()
        {
            var arg = new ServerRequestArgument();
            arg.FunctionName = FUNCTION_NAME;
            arg.CommandName = "GET_COMMON_POLICY_SEC_OFFLINE";
            arg.RequestDic = new Dictionary<string, object>();
            arg.ResponseDataType = ResponseDataType.SUCCESS_FAIL;
            arg.DataType = typeof(bool);

            return HttpRequest(arg);
        }

        /// <summary>
        /// 棚卸の共通ポリシー（催促通知の条件）の取得。ResultData は InventoryCondition。
        /// </summary>
        public BzResponse GetCommonPolicyInventry()
        {
            var arg = new ServerRequestArgument();
            arg.FunctionName = FUNCTION_NAME;
            arg.CommandName = "GET_COMMON_POLICY_INVENTRY";
            arg.RequestDic = new Dictionary<string, object>();
            arg.ResponseDataType = ResponseDataType.RESULT_DATA;
            arg.DataType = typeof(InventoryCondition);

            return HttpRequest(arg);
        }

        /// <summary>
        /// システム運用条件の取得。ResultData は List&lt;SystemConditionResponse&gt;（要求項目の順）。
        /// </summary>
        public BzResponse GetSystemConditionPolicy(SystemConditionRequest request)
        {
            var arg = new ServerRequestArgument();
            arg.FunctionName = FUNCTION_NAME;
            arg.CommandName = "GET_SYSTEM_CONDITION_POLICY";
            arg.RequestData = request;
            arg.ResponseDataType = ResponseDataType.CLASS_DATA_ARRAY;
            arg.DataType = typeof(SystemConditionResponse);

            return HttpRequest(arg);
        }

        #endregion

        /// <summary>
        /// Version and force flag, the payload of the dictionary and business-policy downloads. A
        /// null version is sent as an empty string.
        /// </summary>
        private static Dictionary<string, object> CreateVersionPayload(string version, bool force)
        {
            var payloadDic = new Dictionary<string, object>();
            payloadDic.Add("version", version ?? string.Empty);
            payloadDic.Add("force_flag", force);
            return payloadDic;
        }

        /// <summary>
        /// Sends one download command; the reply file is written to fileName.
        /// </summary>
        private BzResponse Download(string commandName, Dictionary<string, object> payloadDic, string fileName)
        {
            var arg = new ServerRequestArgument();
            arg.FunctionName = FUNCTION_NAME;
            arg.CommandName = commandName;
            arg.RequestDic = payloadDic;
            arg.ResponseDataType = ResponseDataType.NONE;

            return HttpDownload(arg, fileName);
        }
    }
}
