using System;
using Melvato.BzProduct.Common;

namespace Melvato.BzProduct.Functional.ServerInterface.Security
{
    /// <summary>
    /// セキュリティ判定結果取得 レスポンスデータクラス
    /// </summary>
    public class SecurityResultInfoResponseData
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SecurityResultInfoResponseData()
        {
            // Every string starts as null and LastUpdateDate starts as DateTime.MinValue.
            // ResultFlag and PolicyNo keep their default of zero.
            this.DeviceId = null;
            this.SId = null;
            this.UserName = null;
            this.LastUpdateDate = DateTime.MinValue;
            this.PolicyVersion = null;
            this.Comment = null;
            // default(string) is null, so OfflineFlag starts unset like the other strings.
            this.OfflineFlag = default(string);
        }
        
        /// <summary>
        /// 機器ID
        /// </summary>
        public string DeviceId { get; set; }

        /// <summary>
        /// SID
        /// </summary>
        public string SId { get; set; }

        /// <summary>
        /// ユーザー名
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// 最終更新日時
        /// </summary>
        public DateTime LastUpdateDate { get; set; }

        /// <summary>
        /// 判定フラグ
        /// </summary>
        public int ResultFlag { get; set; }

        /// <summary>
        /// ポリシー番号
        /// </summary>
        public long PolicyNo { get; set; }

        /// <summary>
        /// ポリシーバージョン
        /// </summary>
        public string PolicyVersion { get; set; }

        /// <summary>
        /// コメント
        /// </summary>
        public string Comment { get; set; }

        /// <summary>
        /// オフライン状態
        /// </summary>
        public string OfflineFlag { get; set; }
    }
}
