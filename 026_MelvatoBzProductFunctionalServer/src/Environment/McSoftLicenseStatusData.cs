using System;
using Melvato.BzProduct.Common;

namespace Melvato.BzProduct.Functional.ServerInterface.Environment
{
    //-------------------------------------------------------------------------
    //--ソフトウェアライセンスステータスデータ
    //-------------------------------------------------------------------------
    public class McSoftLicenseStatusData
    {
        /// <summary>
        /// ライセンス状態
        /// </summary>
        public enum LicenseStatus
    {
        /// <summary>
        /// Inventory情報なし
        /// </summary>
        NoInventory = 0,
        /// <summary>
        /// 配布待ち
        /// </summary>
        WaitApply = 1,
        /// <summary>
        /// 配布
        /// </summary>
        Apply = 2,
        /// <summary>
        /// 配布拒否
        /// </summary>
        Deny = 3,
        /// <summary>
        /// 入力ミス
        /// </summary>
        WrongInput = 4
    };

        /// <summary>
        /// 更新タイプ
        /// </summary>
        public enum UpdateType
    {
        /// <summary>
        /// 通常の更新
        /// </summary>
        None = 0,
        /// <summary>
        /// Windowsサーバーでの更新
        /// </summary>
        WindowsServer = 1,
        /// <summary>
        /// コンソールでの更新
        /// </summary>
        CsConsole = 2,
        /// <summary>
        /// Windowsエージェントでの更新
        /// </summary>
        WindowsAgent = 3
    };


        /// <summary>
        /// 機器ID
        /// </summary>
        public string DeviceId { get; set; }

        /// <summary>
        /// ソフト名
        /// </summary>
        public string SoftName { get; set; }
        /// <summary>
        /// ライセンス状態(LicenseStatus)
        /// </summary>
        public int LicStatus { get; set; }
        /// <summary>
        /// ライセンスキー
        /// </summary>
        public string LicenseKey { get; set; }
        /// <summary>
        /// 製品コード情報
        /// </summary>
        public string ConfKey { get; set; }
        /// <summary>
        /// 備考欄
        /// </summary>
        public string LicNote { get; set; }

        /// <summary>
        /// 削除フラグ
        /// </summary>
	    public int DelFlag { set; get; }

        /// <summary>
        /// 購入番号
        /// </summary>
        public int PurNo { get; set; }

        /// <summary>
        /// グループ番号
        /// </summary>
        public int GpNo { get; set; }

        /// <summary>
        /// 明細着目番号
        /// </summary>
        public int DetailNo { get; set; }

        /// <summary>
        /// 機器ソフトウェアライセンス状態、更新タイプ
        /// </summary>
        public int UpdType { get; set; }

        /// <summary>
        /// 最終更新日
        /// </summary>
        public DateTime LastUpdate { get; set; }

        /// <summary>
        /// 指定ライセンス不正
        /// </summary>
        public string WrongFlag { get; set; }
    }
}
