using System;
using Melvato.BzProduct.Common;
using Melvato.BzProduct.Functional.ServerInterface.Inventory;

namespace Melvato.BzProduct.Functional.ServerInterface.Inventory
{
    /// <summary>
    /// 棚卸履歴取得API データクラス
    /// </summary>
    public class InventoryHistoryResponseData
    {
        /// <summary>
        /// 棚卸履歴情報を規定値に戻す
        /// </summary>
        public void Clear()
        {
            // Resets text fields to "-" as a shown placeholder. DeviceId instead becomes empty and
            // UploadDeviceId becomes "0".
            this.DeviceId = "";
            this.InventoryNo = 0;
            this.AssetId = "-";
            this.PcName = "-";
            this.InventoryFlag = "-";
            this.IniconfUserName = "-";
            this.SetPlaceNo = 0;
            this.SetPlaceName = "-";
            this.UseStatusCode = "-";
            this.UseStatus = "-";
            this.Note = "-";
            // DateTime.MinValue marks that no inventory date is set.
            this.InventoryDate = DateTime.MinValue;
            this.ReflectFlag = "-";
            this.ChangeFlag = "-";
            this.UploadDeviceId = "0";
            this.UseGroupNo = 0;
            this.UseGroupName = "-";
            this.UserName = "-";
            this.EmployeeNo = 0;
            this.EmployeeCode = "-";
            this.EmployeeName = "-";
        }

        /// <summary>
        /// 対象機器ID
        /// </summary>
        [ResponseXmlAttribute("device_id")]
        public string DeviceId { get; set; }

        /// <summary>
        /// 棚卸番号
        /// </summary>
        public long InventoryNo { get; set; }

        /// <summary>
        /// 資産番号
        /// </summary>
        public string AssetId { get; set; }

        /// <summary>
        /// コンピュータ名
        /// </summary>
        public string PcName { get; set; }

        /// <summary>
        /// 棚卸実行フラグ
        /// </summary>
        public string InventoryFlag { get; set; }

        /// <summary>
        /// AdminUserNameデータ
        /// </summary>
        public string IniconfUserName { get; set; }

        /// <summary>
        /// 設置場所No
        /// </summary>
        public long SetPlaceNo { get; set; }

        /// <summary>
        /// 設置場所名
        /// </summary>
        public string SetPlaceName { get; set; }

        /// <summary>
        /// 機器状態コード
        /// </summary>
        public string UseStatusCode { get; set; }

        /// <summary>
        /// 機器状態
        /// </summary>
        public string UseStatus { get; set; }

        /// <summary>
        /// 棚卸メモ内容
        /// </summary>
        public string Note { get; set; }

        /// <summary>
        /// 棚卸日付
        /// </summary>
        public DateTime InventoryDate { get; set; }

        /// <summary>
        /// コロン管理反映フラグ
        /// </summary>
        public string ReflectFlag { get; set; }

        /// <summary>
        /// 処理種別
        /// </summary>
        public string ChangeFlag { get; set; }

        /// <summary>
        /// 棚卸実行機器ID
        /// </summary>
        [ResponseXmlAttribute("upload_device_id")]
        public string UploadDeviceId { get; set; }

        /// <summary>
        /// 所属グループNo
        /// </summary>
        public long UseGroupNo { get; set; }

        /// <summary>
        /// 所属グループ名
        /// </summary>
        public string UseGroupName { get; set; }

        /// <summary>
        /// ユーザ名
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// 社員番号No
        /// </summary>
        public long EmployeeNo { get; set; }

        /// <summary>
        /// 社員番号
        /// </summary>
        public string EmployeeCode { get; set; }
  
        /// <summary>
        /// 社員名
        /// </summary>
        public string EmployeeName { get; set; }
    }
}
