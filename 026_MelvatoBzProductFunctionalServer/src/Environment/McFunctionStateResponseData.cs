using System;
using System.Collections.Generic;
using Melvato.BzProduct.Common;

namespace Melvato.BzProduct.Functional.ServerInterface.Environment
{
    //-------------------------------------------------------------------------
    //--機器機能状態レスポンス用
    //-------------------------------------------------------------------------
    /// <summary>
    /// 機器機能状態レスポンスデータ
    /// </summary>
    public class McFunctionStateResponseData
    {
        /// <summary> 機能状態キー </summary>
        public string MfStatusKey { get; set; }
        /// <summary> 機器ID </summary>
        [ResponseXmlAttribute("device_id")]
        public string Mcid { get; set; }
        /// <summary> OS種別 </summary>
        public int OsKind { get; set; }
        /// <summary> 機能ID </summary>
        [ResponseXmlAttribute("fcid")]
        public long FunctionalId { get; set; }
        /// <summary> 外部ID </summary>
        public int ReferencesId { get; set; }
        /// <summary> リクエストID </summary>
        public int RequestId { get; set; }
        /// <summary> スケジューラー登録 </summary>
        public bool IsRequestScheduler { get; set; }
        /// <summary> 機能開始日時 </summary>
        public DateTime FunctionStartDate { get; set; }
        /// <summary> メッセージ </summary>
        public string StateMessage { get; set; }
        /// <summary> 状態 </summary>
        public int AggregationState { get; set; }
        /// <summary> 機能状態フラグ1 </summary>
        public int FcFlag1 { get; set; }
        /// <summary> 機能状態フラグ2 </summary>
        public int FcFlag2 { get; set; }
        /// <summary> 機能情報 </summary>
        [ResponseXmlAttribute("fc_infomation")]
        public string FcInformation { get; set; }
        /// <summary> スケジュール種別コード </summary>
        public string ScheduleKindCode { get; set; }
        /// <summary> 削除状態 </summary>
        public bool Deleted { get; set; }
        /// <summary> 削除日時 </summary>
        public DateTime DeletedDate { get; set; }
        /// <summary> 拡張情報有無 </summary>
        public string ExExistFlag { get; set; }
        /// <summary> 機能状態拡張情報配列 </summary>
        [ResponseXmlList("machine_function_state_ex_data")]
        public List<MachineFunctionStateExData> MfStateExList { get; set; }
    }
}
