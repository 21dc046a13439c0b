/*
 * Describes one network interface of a machine: the machine ID and Nicid alongside addressing,
 * DNS, DHCP and wireless settings, all as plain settable properties.
 */
using Melvato.BzProduct.Common;
using System;

namespace Melvato.BzProduct.Functional.ServerInterface.Machine
{
    public class NicInfoData
    {
        [ResponseXml("device_id")]
        public String Mcid { get; set; }
        public int Nicid { get; set; }
        /// <summary>
        /// PriorityFlg, IpDhcpFlg, DnsDhcpFlg and SettingFlg are strings, not bools, so any value a
        /// caller sets passes through this class unchecked.
        /// </summary>
        public String PriorityFlg { get; set; }
        public String NetworkType { get; set; }
        public String Macaddress { get; set; }
        public String NetworkName { get; set; }
        public String Ipv4Address { get; set; }
        public String Ipv6Address { get; set; }
        public String Subnetmask { get; set; }
        public String Gateway { get; set; }
        public String PreferredDns { get; set; }
        public String AlternateDns { get; set; }
        public String DnsSuffix { get; set; }
        public String IpDhcpFlg { get; set; }
        public String DnsDhcpFlg { get; set; }
        /// <summary>
        /// The int fields Nicid and ForwardLimit read 0 when unset.
        /// </summary>
        public int ForwardLimit { get; set; }
        public String WlanProfile { get; set; }
        public String WlanSsid { get; set; }
        public String WlanPassword { get; set; }
        public String WlanSecurityType { get; set; }
        public String SettingFlg { get; set; }
        public String OperationalStatus { get; set; }
    }
}
