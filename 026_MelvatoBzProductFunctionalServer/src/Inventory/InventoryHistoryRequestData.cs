using System;
using Melvato.BzProduct.Common;
using Melvato.BzProduct.Functional.ServerInterface.Inventory;

namespace Melvato.BzProduct.Functional.ServerInterface.Inventory
{
    /// <summary>
    /// 棚卸履歴登録 データクラス
    /// </summary>
    public class InventoryHistoryRequestData
    {
        /// <summary>
        /// 棚卸履歴情報を規定値に戻す
        /// </summary>
        public void Clear()
        {
            // TargetDeviceId, UseGroupName and UserName become empty, while most other text
            // becomes "-". UploadDeviceId becomes "0".
            this.TargetDeviceId = "";
            this.InventoryNo = 0;
            this.ComputerName = "-";
            // Only some members are reset. McAdminUserNo, InventoryExeNo, SetPlaceId, Status and
            // UseGroupNo keep their previous values after a clear.
            this.InventoryFlg = 0;
            this.InventoryExeName = "-";
            this.SetPlace = "-";
            this.UseStatus = "-";
            this.UseStatusCode = "-";
            this.InventoryNote = "-";
            // DateTime.MinValue marks that no inventory date is set.
            this.InventoryDate = DateTime.MinValue;
            this.UploadDeviceId = "0";
            this.AssetId = "-";
            this.UseGroupName = "";
            this.UserName = "";
            this.EmployeeNo = 0;
            this.EmployeeCode = "-";
            this.EmployeeName = "-";
        }

        /// <summary>
        /// 対象機器ID
        /// </summary>
        [RequestXmlAttribute("target_device_id")]
        public string TargetDeviceId { get; set; }

        /// <summary>
        /// 棚卸番号
        /// </summary>
        public long InventoryNo { get; set; }

        /// <summary>
        /// コンピュータ名
        /// </summary>
        public string ComputerName { get; set; }

        /// <summary>
        /// 棚卸フラグ
        /// </summary>
        public int InventoryFlg { get; set; }

        /// <summary>
        /// 持主
        /// </summary>
        public long McAdminUserNo { get; set; }
       
        /// <summary>
        /// 棚卸実行者
        /// </summary>
        public string InventoryExeName { get; set; }

        /// <summary>
        /// 棚卸実行者No
        /// </summary>
        public long InventoryExeNo { get; set; }

        /// <summary>
        /// 設置場所
        /// </summary>
        public long? SetPlaceId { get; set; }

        /// <summary>
        /// 設置場所名
        /// </summary>
        public string SetPlace { get; set; }

        /// <summary>
        /// 機器状態
        /// </summary>
        public string UseStatus { get; set; }

        /// <summary>
        /// 機器状態コード
        /// </summary>
        public string UseStatusCode { get; set; }

        /// <summary>
        /// 棚卸メモ内容
        /// </summary>
        public string InventoryNote { get; set; }

        /// <summary>
        /// 棚卸日付
        /// </summary>
        public DateTime InventoryDate { get; set; }

        /// <summary>
        /// 棚卸実行機器ID
        /// </summary>
        [RequestXmlAttribute("upload_device_id")]
        public string UploadDeviceId { get; set; }

        /// <summary>
        /// ステータスコード
        /// </summary>
        public int? Status { get; set; }

        /// <summary>
        /// 資産番号
        /// </summary>
        public string AssetId { get; set; }

        /// <summary>
        /// 所属グループNo
        /// </summary>
        public long? UseGroupNo { get; set; }

        /// <summary>
        /// グループ名
        /// </summary>
        public string UseGroupName { get; set; }

        /// <summary>
        /// ユーザー名
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// 社員番号
        /// </summary>
        public long EmployeeNo { get; set; }

        /// <summary>
        /// 社員番号文字列
        /// </summary>
        public string EmployeeCode { get; set; }

        /// <summary>
        /// 社員名
        /// </summary>
        public string EmployeeName { get; set; }
    }
}
