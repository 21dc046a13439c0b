using Melvato.BzProduct.Common;

namespace Melvato.BzProduct.Functional.ServerInterface.Machine
{
    //-------------------------------------------------------------------------
    //--Nic情報登録リクエスト用
    //-------------------------------------------------------------------------
    /// <summary>
    /// Nic情報登録リクエストデータ
    /// </summary>
    public class NicInfoDataRequestData
    {
        /// <summary>
        /// NIC番号
        /// </summary>
        public int? NicNo { set; get; }
        /// <summary>
        /// 優先フラグ
        /// </summary>
        public string PriorityFlag { set; get; }
        /// <summary>
        /// ネットワーク種別
        /// </summary>
        public string NetworkType { set; get; }
        /// <summary>
        /// MACアドレス
        /// </summary>
        public string MacAddress { set; get; }
        /// <summary>
        /// ネットワーク名
        /// </summary>
        public string NetworkName { set; get; }
        /// <summary>
        /// IP(v4)アドレス
        /// </summary>
        public string Ipv4Address { set; get; }
        /// <summary>
        /// IP(v6)アドレス
        /// </summary>
        public string Ipv6Address { set; get; }
        /// <summary>
        /// サブネットマスク
        /// </summary>
        public string SubnetMask { set; get; }
        /// <summary>
        /// デフォルトゲートウェイ
        /// </summary>
        public string Gateway { set; get; }
        /// <summary>
        /// DNSサーバー(優先)
        /// </summary>
        public string PreferredDns { set; get; }
        /// <summary>
        /// DNSサーバー(代替)
        /// </summary>
        public string AlternateDns { set; get; }
        /// <summary>
        /// DNSサフィックス
        /// </summary>
        public string DnsSuffix { set; get; }
        /// <summary>
        /// IPアドレス自動設定
        /// </summary>
        [RequestXmlAttribute("ip_dhcp_flag")]
        public string IpDhcpFlg { set; get; }
        /// <summary>
        /// DNSアドレス自動設定
        /// </summary>
        [RequestXmlAttribute("dns_dhcp_flag")]
        public string DnsDhcpFlg { set; get; }

        /// <summary>
        /// 強制解除猶予時間
        /// </summary>
        public int? ForwardLimit { set; get; }
        /// <summary>
        /// WiFiプロファイル
        /// </summary>
        public string WlanProfile { set; get; }

        /// <summary>
        /// WirelessSSID
        /// </summary>
        public string WlanSsid { set; get; }

        /// <summary>
        /// 設定フラグ
        /// </summary>
        public string SettingFlag { set; get; }
    }


}
