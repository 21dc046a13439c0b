using System;
using System.Net;
using System.Net.NetworkInformation;

namespace Melvato.Util.Net
{
    /// <summary>
    /// One network adapter as NicInformation.Iterate reports it: the system's NetworkInterface plus the
    /// IPv4 address, mask and gateway and the machine-wide host/domain values filled in by the iterator.
    /// </summary>
    public class NetworkAdapter
    {
        /// <summary>Parts of adapter descriptions that mark a virtual adapter.</summary>
        private static readonly string[] VirtualDescriptions = { "virtual", "vmware", "hyper-v", "virtualbox", "vpn", "tap-", "pseudo" };

        /// <summary>Vendor prefixes (first three bytes) of virtual machine MAC addresses.</summary>
        private static readonly string[] VirtualMacPrefixes = { "000569", "000C29", "001C14", "005056", "00155D", "0003FF", "080027", "001C42", "00163E" };

        private readonly NetworkInterface nic;

        public NetworkAdapter(NetworkInterface nic)
        {
            if (nic == null)
            {
                throw new ArgumentNullException("nic");
            }
            this.nic = nic;
        }

        /// <summary>The system's interface.</summary>
        public NetworkInterface NetworkInterface { get { return nic; } }

        public string Id { get { return nic.Id; } }

        public string Name { get { return nic.Name; } }

        public string Description { get { return nic.Description; } }

        public NetworkInterfaceType NetworkInterfaceType { get { return nic.NetworkInterfaceType; } }

        public OperationalStatus OperationalStatus { get { return nic.OperationalStatus; } }

        public PhysicalAddress PhysicalAddress { get { return nic.GetPhysicalAddress(); } }

        /// <summary>IPv4 address.</summary>
        public IPAddress Address { get; set; }

        /// <summary>IPv4 subnet mask.</summary>
        public IPAddress SubnetMask { get; set; }

        /// <summary>IPv4 default gateway.</summary>
        public IPAddress GatewayAddress { get; set; }

        public string HostName { get; set; }

        public string DomainName { get; set; }

        public NetBiosNodeType NodeType { get; set; }

        /// <summary>DNS suffix of the adapter.</summary>
        public string DnsSuffix
        {
            get
            {
                try
                {
                    return nic.GetIPProperties().DnsSuffix;
                }
                catch
                {
                    return string.Empty;
                }
            }
        }

        /// <summary>Whether the IPv4 address comes from DHCP or is fixed.</summary>
        public NicInformation.ConfigurationType ConfigurationType
        {
            get
            {
                try
                {
                    IPv4InterfaceProperties p = nic.GetIPProperties().GetIPv4Properties();
                    if (p == null)
                    {
                        return NicInformation.ConfigurationType.None;
                    }
                    return p.IsDhcpEnabled ? NicInformation.ConfigurationType.Dhcp : NicInformation.ConfigurationType.Fixed;
                }
                catch
                {
                    return NicInformation.ConfigurationType.None;
                }
            }
        }

        /// <summary>
        /// True for adapters of virtual machines, VPNs and other software adapters, known by their
        /// description or by the vendor prefix of their MAC address.
        /// </summary>
        public bool IsVirtual
        {
            get
            {
                string description = (nic.Description ?? string.Empty).ToLowerInvariant();
                foreach (string part in VirtualDescriptions)
                {
                    if (description.Contains(part))
                    {
                        return true;
                    }
                }
                string mac = PhysicalAddress.ToString();
                foreach (string prefix in VirtualMacPrefixes)
                {
                    if (mac.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public IPInterfaceProperties GetIPProperties()
        {
            return nic.GetIPProperties();
        }

        public PhysicalAddress GetPhysicalAddress()
        {
            return nic.GetPhysicalAddress();
        }

        public override string ToString()
        {
            return string.Format("{0} {1} {2}", Description, Address, PhysicalAddress);
        }
    }
}
