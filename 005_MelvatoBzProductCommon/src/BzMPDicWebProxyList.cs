/*
 * Holds one proxy setting record: the ProxyTypeKind enum lists the proxy modes, the string
 * constants give the item name under which each setting is stored, and the properties carry the
 * values. A constant and a property cannot share a name in one class, so the key constants Code,
 * Valid and Visible pair with the upper-case properties CODE, VALID and VISIBLE. This is the
 * reverse of the casing in the other master classes. Addresses, ports and the configuration script
 * URL are all strings, and ProxyType is a plain int that holds a ProxyTypeKind value as a number.
 */
namespace Melvato.BzProduct.Common
{
    /// <summary>
    /// プロキシ設定マスタを取り扱うクラス
    /// </summary>
    public class BzMPDicWebProxyList
    {
        /// <summary>
        /// プロキシ種別
        /// </summary>
        public enum ProxyTypeKind
        {
            /// <summary>プロキシ設定を使用しない</summary>
            NoProxy    = 0,
            /// <summary>手動設定プロキシ</summary>
            Manual     = 1,
            /// <summary>構成スクリプトURL</summary>
            AutoConfig = 2,
            /// <summary>設定を自動で検出</summary>
            Automatic  = 4,
        }

        /// <summary>コード</summary>
        public const string Code              = @"Code";
        /// <summary>項目名：プロキシ種別</summary>
        public const string Key_ProxyType           = @"szProxyType";
        /// <summary>項目名：HTTPアドレス</summary>
        public const string Key_ProxyHttpAddress    = @"szProxyHttpAddress";
        /// <summary>項目名：HTTPポート番号</summary>
        public const string Key_ProxyHttpPort       = @"szProxyHttpPort";
        /// <summary>項目名：HTTPSアドレス</summary>
        public const string Key_ProxyHttpsAddress   = @"szProxyHttpsAddress";
        /// <summary>項目名：HTTPSポート番号</summary>
        public const string Key_ProxyHttpsPort      = @"szProxyHttpsPort";
        /// <summary>項目名：すべてのプロトコルにこのプロキシサーバーを使用する</summary>
        public const string Key_ProxySharedHttp     = @"szProxyShareHttp";
        /// <summary>項目名：FTPアドレス</summary>
        public const string Key_ProxyFtpAddress     = @"szProxyFtpAddress";
        /// <summary>項目名：FTPポート番号</summary>
        public const string Key_ProxyFtpPort        = @"szProxyFtpPort";
        /// <summary>項目名：SOCKSアドレス</summary>
        public const string Key_ProxySocksAddress   = @"szProxySocksAddress";
        /// <summary>項目名：SOCKSポート番号</summary>
        public const string Key_ProxySocksPort      = @"szProxySocksPort";
        /// <summary>項目名：構成スクリプトのURL</summary>
        public const string Key_ProxyAutoConfirUrl  = @"szProxyAutoConfirUrl";
        /// <summary>フィールド名：有効[bool型]</summary>
        public const string Valid             = @"Valid";
        /// <summary>フィールド名：画面表示[bool型]</summary>
        public const string Visible           = @"Visible";

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BzMPDicWebProxyList()
        {
            // Each string setting below starts as an empty string rather than null.
            CODE                 = 0;
            // 0 equals (int)ProxyTypeKind.NoProxy, so a new record has the no-proxy mode. Other
            // modes are stored by casting, and (int)ProxyTypeKind.Automatic gives 4, not 3,
            // because the enum has no member with value 3.
            ProxyType            = 0;
            ProxyHttpAddress     = string.Empty;
            // Port numbers are kept as text, so an empty string here is the unset state and not
            // port 0.
            ProxyHttpPort        = string.Empty;
            ProxyHttpsAddress    = string.Empty;
            ProxyHttpsPort       = string.Empty;
            // The shared-server flag is the one non-string setting apart from ProxyType, and it
            // starts off.
            ProxySharedHttp      = false;
            ProxyFtpAddress      = string.Empty;
            ProxyFtpPort         = string.Empty;
            ProxySocksAddress    = string.Empty;
            ProxySocksPort       = string.Empty;
            // Holds the URL used with ProxyTypeKind.AutoConfig. It starts empty, like the address
            // and port fields.
            ProxyAutoConfirUrl   = string.Empty;
            // Unlike the OS version master, whose parameterless constructor leaves both flags
            // false, this record starts with VALID and VISIBLE true.
            VALID                = true;
            VISIBLE              = true;
        }

        /// <summary>
        /// デストラクタ
        /// </summary>
        ~BzMPDicWebProxyList()
        {
        }

        /// <summary>
        /// コード
        /// </summary>
        public int    CODE { get; set; }

        /// <summary>
        /// プロキシ種別
        /// </summary>
        public int ProxyType { get; set; }

        /// <summary>
        /// HTTPアドレス
        /// </summary>
        public string ProxyHttpAddress { get; set; }

        /// <summary>
        /// HTTPポート番号
        /// </summary>
        public string ProxyHttpPort { get; set; }

        /// <summary>
        /// HTTPSアドレス
        /// </summary>
        public string ProxyHttpsAddress { get; set; }

        /// <summary>
        /// HTTPSポート番号
        /// </summary>
        public string ProxyHttpsPort { get; set; }

        /// <summary>
        /// すべてのプロトコルにこのプロキシサーバーを使用する
        /// </summary>
        public bool ProxySharedHttp { get; set; }

        /// <summary>
        /// FTPアドレス
        /// </summary>
        public string ProxyFtpAddress { get; set; }

        /// <summary>
        /// FTPポート番号
        /// </summary>
        public string ProxyFtpPort { get; set; }

        /// <summary>
        /// SOCKSアドレス
        /// </summary>
        public string ProxySocksAddress { get; set; }

        /// <summary>
        /// SOCKSポート番号
        /// </summary>
        public string ProxySocksPort { get; set; }

        /// <summary>
        /// 構成スクリプトのURL
        /// </summary>
        public string ProxyAutoConfirUrl { get; set; }

        /// <summary>
        /// 有効
        /// </summary>
        public bool   VALID { get; set; }

        /// <summary>
        /// 画面表示
        /// </summary>
        public bool   VISIBLE { get; set; }
    }
}
