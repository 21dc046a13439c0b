using System;

using Melvato.BzProduct.Common;

namespace Melvato.BzProduct.Functional.ServerInterface.Upload {
    /// <summary>
    /// 直接メッセージ送受信の電文のデータアイテム
    /// </summary>
    public class AlertData {
        /// <summary>
        /// Every string starts out empty and every number starts at zero, so an unset field is
        /// never null. AlertDate starts at DateTime.MinValue, which stands for "no date set".
        /// </summary>
        public AlertData() {
            this.DeviceId = string.Empty;               // AG：端末識別ID
            this.McNo = 0;                              // AG：機器No
            this.GpNo = 0;                              // AG：グループNo
            this.GpName = string.Empty;                 // AG：グループ名
            this.PcName = string.Empty;                 // AG：保存パス

            // A new item defaults to STANDARD_V1 occurrence, STD send means and FORCE kind.
            this.OccurrenceType = Alert.OccurrenceType.STANDARD_V1;
            this.SendMeansFlag = Alert.SendMeans.STD;

            this.SendGpNo = 0;                          // 通知api:送信先
            this.SendUserNo = 0;                        // 通知api:送信先
            this.KindCode = Alert.Kind.FORCE;           // 通知api:通知種別
            this.AlertDate = DateTime.MinValue;         // 通知api:アラート日時

            this.AbstractMsgCode = string.Empty;        // ダイアログ:ダイアログのメッセージコード
            this.AbstractMsgDetailCode = string.Empty;  // ダイアログ:ダイアログのメッセージの詳細コード
            this.AbstractMsg = string.Empty;            // ダイアログ:ダイアログのメッセージ
            this.AttachmentFile = string.Empty;         // ダイアログ:添付ファイルのファイル名（ファイル名のみ、パスは含まない）

            // Both local flags start false and are not part of the server defaults grouped above.
            this.IsLatest = false;                      // 独自拡張：メッセージの最新フラグ
            this.AlreadyCheckPolycyFlag = false;        // 独自拡張：受信時にUserPolicy上の対象かどうかのフラグ
        }

        /// <summary>
        /// This starts out as an empty string, not null.
        /// </summary>
        public string DeviceId { get; set; }

        /// <summary>
        /// 機器管理の機器No
        /// </summary>
        public long McNo { get; set; }

        /// <summary>
        /// 機器管理のグループNo
        /// </summary>
        public long GpNo { get; set; }

        /// <summary>
        /// Agentで使用するグループ名
        /// </summary>
        public string GpName { get; set; }

        /// <summary>
        /// Agentで使用する端末の保存パス
        /// </summary>
        public string PcName { get; set; }

        /// <summary>
        /// OccurrenceType
        /// </summary>
        /// <returns></returns>
        public Alert.OccurrenceType OccurrenceType { get; set; }

        /// <summary>
        /// SendMeansFlag
        /// </summary>
        /// <returns></returns>
        public Alert.SendMeans SendMeansFlag { get; set; }

        /// <summary>
        /// 送信先の機器管理のグループ番号
        /// </summary>
        public long SendGpNo { get; set; }

        /// <summary>
        /// 送信先の機器管理のユーザ番号
        /// </summary>
        public long SendUserNo { get; set; }

        /// <summary>
        /// メッセージ種別
        /// </summary>
        public Alert.Kind KindCode { get; set; }

        /// <summary>
        /// アラートの日時
        /// </summary>
        public DateTime AlertDate { get; set; }

        /// <summary>
        /// ダイアログの概要メッセージコード
        /// </summary>
        public string AbstractMsgCode { get; set; }

        /// <summary>
        /// ダイアログの詳細メッセージコード
        /// </summary>
        public string AbstractMsgDetailCode { get; set; }

        /// <summary>
        /// ダイアログの概要メッセージ
        /// </summary>
        public string AbstractMsg { get; set; }

        /// <summary>
        /// ダイアログに紐づく直接メッセージの添付ファイル名
        /// 例）file1.txt;file2.exe;file3.xls;file4.ppt
        /// </summary>
        public string AttachmentFile { get; set; }

        /// <summary>
        /// オーバーライドで上書きされたものでないかチェックするフラグ
        /// </summary>
        public bool IsLatest { get; set; }

        /// <summary>
        /// 受信時に既にUserPolicy上、対象となっているどうかをチェックするフラグ
        /// </summary>
        public bool AlreadyCheckPolycyFlag { get; set; }
    }
}
