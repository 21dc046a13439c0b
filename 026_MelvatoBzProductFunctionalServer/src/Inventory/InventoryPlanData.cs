using System;
using Melvato.BzProduct.Common;

namespace Melvato.BzProduct.Functional.ServerInterface.Inventory
{
    /// <summary>
    /// 棚卸計画情報
    /// </summary>
    public class InventoryPlanData
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public InventoryPlanData()
        {
            // InventoryNo and the counts start at zero. The dates start at DateTime.MinValue,
            // which serves as the "no date" value.
            this.InventoryNo = 0;
            this.InventoryTitle = String.Empty;
            // Zero is none of the documented status codes (10, 50, 60, 80, 98), so an unset plan
            // can be told apart from a real status.
            this.StatusFlag = 0;
            this.InventoryStartDate = DateTime.MinValue;
            this.InventoryEndDate = DateTime.MinValue;
            this.InventoryMessage = String.Empty;
            this.ExeNameFlag = string.Empty;
            this.UseStatusFlag = String.Empty;
            this.NoteFlag = String.Empty;
            this.RepeatFlag = String.Empty;
            this.RepeatCycle = String.Empty;
            this.RepeatCycleStartDay = String.Empty;
            this.RepeatCycleEndDay = String.Empty;
            // Per the property comments, CompCount counts status 60 and NotCompCount counts status
            // 50 and 80. That means the two need not add up to AllInventoryCount.
            this.AllInventoryCount = 0;
            this.CompCount = 0;
            this.NotCompCount = 0;
            this.NewMachineAddFlag = String.Empty;
            this.OtherFlag = string.Empty;
            this.CompDeviceOperationFlag = string.Empty;
            // A new plan starts inactive.
            this.ActivePlan = false;
            this.AdminGroupFlag = string.Empty;
            this.AdminNameFlag = string.Empty;
            this.PlaceFlag = string.Empty;
            this.EmployeeCodeFlag = string.Empty;
            this.EmployeeNameFlag = string.Empty;
        }

        /// <summary>
        /// 棚卸番号
        /// </summary>
        public long InventoryNo { get; set; }

        /// <summary>
        /// 棚卸タイトル
        /// </summary>
        public string InventoryTitle { get; set; }

        /// <summary>
        /// ステータスフラグ
        /// 10：作成済み/50：依頼中/60：作業完了/80：実施中/98：作業取消し
        /// </summary>
        public int StatusFlag { get; set; }

        /// <summary>
        /// 棚卸開始日
        /// </summary>
        public DateTime InventoryStartDate { get; set; }

        /// <summary>
        /// 棚卸終了日
        /// </summary>
        public DateTime InventoryEndDate { get; set; }

        /// <summary>
        /// 棚卸メッセージ
        /// </summary>
        public string InventoryMessage { get; set; }

        /// <summary>
        /// 実行ファイル名情報取得
        /// </summary>
        public string ExeNameFlag { get; set; }

        /// <summary>
        /// 使用状態情報取得
        /// </summary>
        public string UseStatusFlag { get; set; }

        /// <summary>
        /// 棚卸消息情報取得
        /// </summary>
        public string NoteFlag { get; set; }

        /// <summary>
        /// 定期実行
        /// </summary>
        public string RepeatFlag { get; set; }

        /// <summary>
        /// 定期サイクル
        /// </summary>
        public string RepeatCycle { get; set; }

        /// <summary>
        /// 定期サイクル開始日
        /// </summary>
        public string RepeatCycleStartDay { get; set; }

        /// <summary>
        /// 定期サイクル終了日
        /// </summary>
        public string RepeatCycleEndDay { get; set; }

        /// <summary>
        /// 管理対象棚卸件数
        /// </summary>
        public int AllInventoryCount { get; set; }

        /// <summary>
        /// 棚卸完了件数
        /// ステータスフラグ:60 の件数
        /// </summary>
        public int CompCount { get; set; }

        /// <summary>
        /// 棚卸未完了件数
        /// ステータスフラグ:50,80 の件数
        /// </summary>
        public int NotCompCount { get; set; }

        /// <summary>
        /// 新規管理対象登録 A通知登録(0:なし/1：あり)
        /// </summary>
        public string NewMachineAddFlag { get; set; }

        /// <summary>
        /// その他
        /// </summary>
        public string OtherFlag { get; set; }

        /// <summary>
        /// 完了管理対象日次動作
        /// </summary>
        public string CompDeviceOperationFlag { get; set; }

        /// <summary>
        /// 計画有効無効状態(有効:true/無効:false)
        /// </summary>
        public bool ActivePlan { get; set; }

        /// <summary>
        /// 管理グループ情報取得
        /// </summary>
        public string AdminGroupFlag { get; set; }

        /// <summary>
        /// 管理者名情報取得
        /// </summary>
        public string AdminNameFlag { get; set; }

        /// <summary>
        /// 設置場所情報取得
        /// </summary>
        public string PlaceFlag { get; set; }

        /// <summary>
        /// 社員番号情報取得
        /// </summary>
        public string EmployeeCodeFlag { get; set; }

        /// <summary>
        /// 社員名情報取得
        /// </summary>
        public string EmployeeNameFlag { get; set; }
    }
}
