/*
 * Holds one target-machine entry for security diagnosis: a management code, a machine ID, an asset
 * number, four per-check flags and a valid flag, with string constants for the field keys. Unlike
 * most dictionary classes in this namespace, several key values differ from the property names.
 * Code that maps keys to properties therefore has to pair them by hand.
 */
namespace Melvato.BzProduct.Common
{
    /// <summary>
    /// セキュリティ診断モジュールプロパティ設定テーブルユーザー定義辞書 実施対象機種情報
    /// </summary>
    public class BzMPDicSecurityExecMachine
    {
        /// <summary>
        /// 管理コード
        /// </summary>
        public const string CODE = "Code";

        /// <summary>
        /// コンユータID
        /// </summary>
        public const string MCID = "McID";

        /// <summary>
        /// 資産番号
        /// </summary>
        public const string ASSETNO = "AssetNo";

        /// <summary>
        /// スクリーンセーバー診断
        /// </summary>
        public const string SCREENSAVER = "ScreenSaver";

        /// <summary>
        /// BIOSｷｭﾘﾃｨ診断
        /// </summary>
        public const string BIOS = "BIOS";

        /// <summary>
        /// HDD署名実施
        /// </summary>
        public const string HDD = "HDD";

        /// <summary>
        /// 暗号化ｿﾌﾄ用ｷｭﾘﾃｨ
        /// </summary>
        public const string ENCRYPTION = "Encryption";

        /// <summary>
        /// 有効フラグ
        /// </summary>
        public const string VALID = "Valid";

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BzMPDicSecurityExecMachine()
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BzMPDicSecurityExecMachine(int code, string mcid, string assetNo, bool ssCheck, bool biosCheck, bool hddCheck, bool encCheck, bool valid)
        {
            Code = code;
            // The mcid argument, named by the "McID" key, lands in DeviceId.
            DeviceId = mcid;
            AssetNo = assetNo;
            // The flags follow the constructor's argument order: screen saver, BIOS, HDD,
            // encryption. Swapping two arguments silently sets the wrong flag.
            ExecScreenSaverCheck = ssCheck;
            ExecBIOSCheck = biosCheck;
            ExecHDDCheck = hddCheck;
            ExecEncryptionCheck = encCheck;
            Valid = valid;
        }

        public int Code { get; set; }
        public string DeviceId { get; set; }
        public string AssetNo { get; set; }
        /// <summary>
        /// Matched by the SCREENSAVER key value "ScreenSaver", not by this property's name.
        /// </summary>
        public bool ExecScreenSaverCheck { get; set; }
        public bool ExecBIOSCheck { get; set; }
        public bool ExecHDDCheck { get; set; }
        public bool ExecEncryptionCheck { get; set; }

        /// <summary>
        /// 有効フラグ
        /// </summary>
        public bool Valid { get; set; }
    }
}
