/*
 * Describes one network interface, sent as a child entry of the nic_info list in
 * AgentInitConfigAcceptedRequestData. The address fields are plain strings with no format check
 * here. The DHCP flag is a nullable int, so an unknown state can be left null and kept apart from
 * an explicit 0.
 */
using Melvato.BzProduct.Common;

namespace Melvato.BzProduct.Functional.ServerInterface.Auth
{
    public class NicInfoRequestData
    {
        #region リクエスト情報

        /// <summary>
        /// ネットワークの種類
        /// </summary>
        [RequestXmlAttribute("network_type")]
        public string NetworkType { get; set; }

        /// <summary>
        /// MAC Address
        /// </summary>
        [RequestXmlAttribute("mac_address")]
        public string MacAddress { get; set; }

        /// <summary>
        /// IPv4アドレス
        /// </summary>
        [RequestXmlAttribute("ipv4_address")]
        public string Ipv4Address { get; set; }

        /// <summary>
        /// サブネットマスク
        /// </summary>
        [RequestXmlAttribute("subnet_mask")]
        public string SubnetMask { get; set; }

        /// <summary>
        /// ゲートウェイ
        /// </summary>
        [RequestXmlAttribute("gateway")]
        public string Gateway { get; set; }

        /// <summary>
        /// DHCPフラグ
        /// </summary>
        [RequestXmlAttribute("ip_dhcp_flag")]
        public int? IpDhcpFlag { get; set; }

        #endregion
    }
}
