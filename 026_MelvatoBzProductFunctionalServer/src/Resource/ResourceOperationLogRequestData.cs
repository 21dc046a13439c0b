/*
 * Builds two outgoing records for resources: one operation-log entry with a list of extra values,
 * each either text or a number, and an update request holding a list of per-resource status items.
 * Both list properties start as empty lists, so callers can add items right away. The key on each
 * list property names its element when the request is written.
 */
using System;
using System.Collections.Generic;
using Melvato.BzProduct.Common;

namespace Melvato.BzProduct.Functional.ServerInterface.Resource
{
    /// <summary>
    /// リソース情報操作ログ送信用データクラス
    /// </summary>
    public class ResourceOperationLogRequestData
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ResourceOperationLogRequestData()
        {
            // Numbers start at zero and strings at empty. Date is not set, so it keeps
            // default(DateTime), which equals DateTime.MinValue.
            this.FunctionalId = 0;
            this.ReferencesId = 0;
            this.Status = String.Empty;
            this.UserName = String.Empty;
            this.ResId = 0;
            // Each instance gets its own new empty list, so two requests never share extra-info
            // entries.
            this.ExInfoList = new List<SoftwareDistributionLogEx>();
        }
                
        /// <summary>
        /// 機能ID
        /// </summary>
        public int FunctionalId { get; set; }
        
        /// <summary>
        /// 判定 ReferencesId
        /// </summary>
        public int ReferencesId { get; set; }

        /// <summary>
        /// 送信日時
        /// </summary>
        public DateTime Date { get; set; }

        /// <summary>
        /// 結果CODE
        /// </summary>
        public string Status { get; set; }  

        /// <summary>
        /// ユーザ名
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// リソースID
        /// </summary>
        public int ResId { get; set; }

        /// <summary>
        /// 操作ログ情報ディクショナリ
        /// </summary>        
        [RequestXmlAttribute("ex_info_list", HasChild = true)]
        public List<SoftwareDistributionLogEx> ExInfoList { get; set; }
    }

    /// <summary>
    /// One extra-info value, either text or a number; NumValue is nullable, so an absent number
    /// stays null instead of 0.
    /// </summary>
    public class SoftwareDistributionLogEx
    {
        /// <summary>
        /// 文字列
        /// </summary>
        public String StringValue { get; set; }

        /// <summary>
        /// 数値
        /// </summary>
        public Nullable<Int32> NumValue { get; set; }
    }

    /// <summary>
    /// リソース実行要求ログ送信用データクラス
    /// </summary>
    public class ResourceUpdateRequestData
    {
        public ResourceUpdateRequestData()
        {
            this.ItemList = new List<ResourceUpdateRequestDataItem>();
        }
        
        /// <summary>
        /// 操作ログ情報ディクショナリ
        /// </summary>
        [RequestXmlAttribute("res_update_list", HasChild = true)]
        public List<ResourceUpdateRequestDataItem> ItemList { get; set; }
    }

    public class ResourceUpdateRequestDataItem
    {
        public ResourceUpdateRequestDataItem()
        {}

        /// <summary>
        /// Leaves DetailStatus at 0. No constructor sets Version or HopeVersion, so they stay null
        /// unless assigned.
        /// </summary>
        public ResourceUpdateRequestDataItem(string resType, string resId, int status)
        {
            this.ResType = resType;
            this.ResId = resId;
            this.Status = status;
        }

        public ResourceUpdateRequestDataItem(string resType, string resId, int status, int detailStatus)
        {
            this.ResType = resType;
            this.ResId = resId;
            this.Status = status;
            this.DetailStatus = detailStatus;
        }

        public String ResType { get; set; }
        /// <summary>
        /// ResId is a string here, unlike the int ResId of the operation-log record.
        /// </summary>
        public String ResId { get; set; }
        public int Status { get; set; }
        public String Version { get; set; }
        public String HopeVersion { get; set; }
        public int DetailStatus { get; set; }
    }

}
