/*
 * Carries one device's state as a response: scalar OS, agent, aggregation, view-mode and startup
 * codes, plus a list of key/value status items and a list of per-function states. The Response XML
 * attributes bind the device id and both lists to their element names. GetStateInfoAsInt reads one
 * status item by key as a number, and Describe writes the whole object to the trace log; both
 * tolerate either list being null.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Melvato.BzProduct.Common;
using Melvato.Common;
using Melvato.Util;

namespace Melvato.BzProduct.Functional.ServerInterface.Environment
{
    //-------------------------------------------------------------------------
    //--機器状態管理レスポンス用
    //-------------------------------------------------------------------------
    /// <summary>
    /// 機器状態管理レスポンスデータ
    /// </summary>
    public class McStateResponseData
    {
        /// <summary>
        /// Both lists start empty so a new instance can be filled or queried at once; the setters
        /// are public and may later assign null, which is why the readers below still check.
        /// </summary>
        public McStateResponseData()
        {
            //--- 初期化
            McStatusDic = new List<McStatusData>();
            MfStatusDic = new List<McFunctionStateResponseData>();
        }

        /// <summary> 機器ID </summary>
        [ResponseXmlAttribute("device_id")]
        public string Mcid { get; set; }
        /// <summary> OS状態 </summary>
        public int OsState { get; set; }
        /// <summary> エージェント状態 </summary>
        public int AgentStatus { get; set; }
        /// <summary> 集約状態コード </summary>
        public int AggregationState { get; set; }
        /// <summary> 集約状態 </summary>
        public string AggregationComment { get; set; }
        /// <summary> 表示モード </summary>
        public int ViewMode { get; set; }
        /// <summary> 起動状態 </summary>
        public int OsStartup { get; set; }

        /// <summary> 状態項目配列 </summary>
        [ResponseXmlList("mc_status_dic")]
        public List<McStatusData> McStatusDic { get; set; }

        /// <summary> 機能状態配列 </summary>
        [ResponseXmlList("mf_status_dic")]
        public List<McFunctionStateResponseData> MfStatusDic { get; set; }

        /// <summary>
        /// 状態項目を数値で取得する
        /// </summary>
        public int GetStateInfoAsInt(string itemName, int defValue)
        {
            // A null list is handled the same as a missing key and yields defValue.
            if (McStatusDic != null)
            {
                // Scans in list order and returns on the first key match, so with duplicate keys
                // only the earliest entry counts; the string == compare is ordinal and
                // case-sensitive.
                foreach (McStatusData status in McStatusDic)
                {
                    if (status.McStatusKey == itemName)
                    {
                        // Both the raw string value and defValue go to NumberUtil.ToInt, so the
                        // handling of a non-numeric value is decided there, not here.
                        return NumberUtil.ToInt(status.McStatusValue, defValue);
                    }
                }
            }
            return defValue;
        }

        /// <summary>
        /// 内容をトレース出力する
        /// </summary>
        public void Describe()
        {
            // Returns before the method lookup and all formatting when tracing is off, so the dump
            // costs nothing in normal runs.
            if (!NcLogger.ValidTrace())
            {
                return;
            }

            MethodBase method = MethodBase.GetCurrentMethod();
            NcLogger.Trace(method, "---<機器状態管理オブジェクト>-----------------------------------------------------");
            NcLogger.Trace(method, "  OS状態,起動状態 = {0}, {1}, {2}", OsState, OsStartup, AgentStatus);
            NcLogger.Trace(method, "  集約状態コード = {0}", AggregationState);
            NcLogger.Trace(method, "  集約状態       = {0}", AggregationComment);

            NcLogger.Trace(method, "   [状態項目]");
            // Null and empty lists print the same placeholder line.
            if (McStatusDic == null || McStatusDic.Count <= 0)
            {
                NcLogger.Trace(method, "      Noting");
            }
            else
            {
                foreach (McStatusData status in McStatusDic)
                {
                    NcLogger.Trace(method, "      {0} = {1}", status.McStatusKey, status.McStatusValue);
                }
            }

            NcLogger.Trace(method, "   [機能状態]");
            if (MfStatusDic == null || MfStatusDic.Count <= 0)
            {
                NcLogger.Trace(method, "      Noting");
            }
            else
            {
                // Each function state prints as a multi-line block with only some of its fields;
                // MfStatusKey, Mcid, OsKind and the extension list are not written.
                foreach (McFunctionStateResponseData function in MfStatusDic)
                {
                    NcLogger.Trace(method, "      機能ID,外部ID      = {0}, {1}", function.FunctionalId, function.ReferencesId);
                    NcLogger.Trace(method, "      リクエストID       = {0}", function.RequestId);
                    NcLogger.Trace(method, "      スケジューラー登録 = {0}", function.IsRequestScheduler);
                    NcLogger.Trace(method, "      機能開始日時       = {0}", function.FunctionStartDate);
                    NcLogger.Trace(method, "      状態               = {0}", function.AggregationState);
                    NcLogger.Trace(method, "      フラグ1, フラグ2   = {0}, {1}", function.FcFlag1, function.FcFlag2);
                    NcLogger.Trace(method, "      情報               = {0}", function.FcInformation);
                    NcLogger.Trace(method, "      メッセージ         = {0}", function.StateMessage);
                    NcLogger.Trace(method, "      削除状態           = {0}, {1}", function.Deleted, function.DeletedDate);
                }
            }
            NcLogger.Debug(method, "---");
        }
    }
}
