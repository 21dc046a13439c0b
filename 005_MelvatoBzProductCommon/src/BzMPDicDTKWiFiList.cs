namespace Melvato.BzProduct.Common {
    /// <summary>
    /// 許可Wi-Fiテーブル格納クラス
    /// 禁止デバイス設定に格納してしまうと、編集グリッドの書式　英数字含む１２桁服に影響が出るので切り分けます
    /// </summary>
    public class BzMPDicDTKWiFiList {
        /// <summary>ポリシー情報キー名称</summary>
        public const string Key_WiFiName = "szWiFiName";
        /// <summary>ポリシー情報キー名称</summary>
        public const string Key_WiFiAccessPointBSSID = "szWiFiAccessPointBSSID";
        /// <summary>ポリシー情報キー名称</summary>
        public const string Key_WiFiDNSServerIP = "szWiFiDNSServerIP";

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BzMPDicDTKWiFiList() {
            // Starts from empty strings rather than null. No format check is made on the BSSID or
            // DNS server IP values, here or in the setters.
            this.WiFiName = string.Empty;                   // WiFi名称
            this.WiFiAccessPointBSSID = string.Empty;       // WiFi-BSSID
            this.WiFiDNSServerIP = string.Empty;            // DNSサーバーIP
        }

        /// <summary>
        /// コンストラクタ
        /// 全て指定する
        /// </summary>
        public BzMPDicDTKWiFiList(
                            string name,
                            string accessPointBSSID,
                            string dnsServerIP
                           ) {
            // Arguments are stored as given: a null stays null and no trimming or validation is
            // applied.
            this.WiFiName = name;                       // WiFi名称
            this.WiFiAccessPointBSSID = accessPointBSSID;   // WiFi-BSSID
            this.WiFiDNSServerIP = dnsServerIP;         // DNSサーバーIP
        }

        /// <summary>
        /// デストラクタ
        /// </summary>
        ~BzMPDicDTKWiFiList() {
            // 特になし
		}

        // クラス変数

        /// <summary>
        /// WiFi名称登録
        /// </summary>
        public string WiFiName { get; set; }

        /// <summary>
        /// WiFi-BSSID登録
        /// </summary>
        public string WiFiAccessPointBSSID { get; set; }

        /// <summary>
        /// DNSサーバーIP登録
        /// </summary>
        public string WiFiDNSServerIP { get; set; }
    }
}
