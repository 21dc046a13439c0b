namespace Melvato.BzProduct.Common
{
    /// <summary>
    /// BIOSアップデートモジュールプロパティ設定テーブルユーザー定義辞書OS情報 Win10ビルド番号情報
    /// </summary>
    public class BzMPDicOSInfoWin10BuildNo
    {
        /// <summary>
        /// ビルド番号
        /// </summary>
        public const string BUILD_NO = "BuildNo";

        /// <summary>
        /// サポート期限日(CB)
        /// </summary>
        public const string SUPPORT_LIMIT_DATE_CB = "SupportLimitDateCB";

        /// <summary>
        /// サポート期限日(CBB)
        /// </summary>
        public const string SUPPORT_LIMIT_DATE_CBB = "SupportLimitDateCBB";

        /// <summary>
        /// 対象エディション
        /// </summary>
        public const string EDITION_MMS = "EditionMMS";

        /// <summary>
        /// Windows10の検知用ビルド番号
        /// </summary>
        public const string DISPLAY_BUILD_NO = "DisplayBuildNo";

        /// <summary>
        /// OSのバージョン
        /// </summary>
        public const string OSVERSION = "OsVersion";

        /// <summary>
        /// ディスプレイバージョン
        /// </summary>
        public const string DISPLAY_VERSION = "DisplayVersion";

        /// <summary>
        /// OSコード
        /// </summary>
        public const string OSCODE = "OsCode";

        /// <summary>
        /// WaaSフラグ
        /// </summary>
        public const string WAASENABLE = "WaasEnable";

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BzMPDicOSInfoWin10BuildNo()
        {

        }

        /// <summary>
        /// ビルド番号
        /// </summary>
        public string BuildNo { get; set; }

        /// <summary>
        /// サポート期限日(CB)
        /// </summary>
        public string SupportLimitDateCB { get; set; }

        /// <summary>
        /// サポート期限日(CBB)
        /// </summary>
        public string SupportLimitDateCBB { get; set; }

        /// <summary>
        /// 対象エディション
        /// </summary>
        public string EditionMMS { get; set; }

        /// <summary>
        /// Windows10の検知用ビルド番号
        /// </summary>
        public string DisplayBuildNo { get; set; }

        /// <summary>
        /// OSのバージョン
        /// </summary>
        public string OsVersion { get; set; }

        /// <summary>
        /// ディスプレイバージョン
        /// </summary>
        public string DisplayVersion { get; set; }

        /// <summary>
        /// OSコード
        /// </summary>
        public string OsCode { get; set; }

        /// <summary>
        /// WaaSフラグ
        /// </summary>
        public bool WaasEnable { get; set; }

    }
}
