/*
 * Gathers facts about the local machine and its network adapters: NetBIOS, host, domain and FQDN
 * names; whether any network or loopback is up; and whether a host name refers to this machine. It
 * also maps a socket's local address to the adapter that owns it, and classifies adapter types
 * into the coarser NetworkKind values. Iterate(bool) is the single source of NetworkAdapter
 * objects: it skips loopback, tunnel and non-IPv4 adapters and, by default, adapters that are not
 * up. First, Find, FindEnableAdapter and IsNetworkAdapterAvailable all enumerate Iterate() and
 * stop at the first match. Most members swallow exceptions and return a fallback value instead.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Net;
using System.ComponentModel;
using System.Reflection;
using Melvato.Util.Net;
using Melvato.Util.Security;
namespace Melvato.Util
{
    /// <summary>
    /// ネットワークアダプタ情報クラス
    /// </summary>
    public static class NicInformation
    {
        // *********** ネットワークアダプタの種類
        #region NetworkKind enum
        public enum NetworkKind
        {
            /// <summary>
            /// The base kinds are spaced by 10. LowSpeedWAN and HighSpeedWAN are WAN subkinds at 31
            /// and 32 and carry no Description.
            /// </summary>
            [Description("不明")]
            Unknown = 0,

            [Description("有線LAN")]
            WiredLAN = 10,

            [Description("無線LAN")]
            WirelessLAN = 20,

            [Description("WAN")]
            WAN = 30,

            LowSpeedWAN = 31,

            HighSpeedWAN = 32,

            // Other spellings used by callers.
            None = Unknown,
            /// <summary>
            /// The aliases below share values with the main members. Enum.ToString on such a value
            /// may therefore return any one of the names that share it.
            /// </summary>
            Others = Unknown,
            Ethernet = WiredLAN,
            Wifi = WirelessLAN,
            Cellular = WAN,
            Vpn = WAN,
            OtherPhysical = WAN,
        }
        #endregion


        // *********** 基本情報取得
        #region NetBiosName プロパティ
        /// <summary>
        /// NetBIOS名(※コンピュータ名と同じ)を取得します
        /// </summary>
        public static string NetBiosName
        {
            get
            {
                try
                {
                    // Returns an empty string when the machine name cannot be read.
                    return Environment.MachineName;
                }
                catch
                {
                    return string.Empty;
                }
            }
        }
        #endregion

        #region HostName プロパティ
        /// <summary>
        /// ホスト名を取得します。
        /// </summary>
        public static string HostName
        {
            get
            {
                try
                {
                    // Falls back to the NetBIOS name if the IP global properties cannot be read.
                    return IPGlobalProperties.GetIPGlobalProperties().HostName;
                }
                catch
                {
                    return NetBiosName;
                }
            }
        }
        #endregion

        #region DLL Import NetJoinStatus enum
        /// <summary>
        /// Returns 0 on success. The domain name buffer is allocated by the API and must be
        /// released with NetApiBufferFree, which both domain properties do in their finally blocks.
        /// </summary>
        [DllImport("Netapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern int NetGetJoinInformation(string server, out IntPtr domain, out NetJoinStatus status);

        /// <summary>
        /// The members are numbered 0 to 3 in order, matching the status codes the API returns.
        /// </summary>
        private enum NetJoinStatus
        {
            NetSetupUnknownStatus = 0,
            NetSetupUnjoined,
            NetSetupWorkgroupName,
            NetSetupDomainName
        }


        [DllImport("Netapi32.dll")]
        private static extern int NetApiBufferFree(IntPtr buffer);
        #endregion

        #region PartOfDomain プロパティ
        /// <summary>
        /// true only when the call succeeds and reports a domain join. Workgroup, unjoined, unknown
        /// and failed calls all give false.
        /// </summary>
        public static bool PartOfDomain
        {
            get
            {
                bool retVal = false;
                IntPtr pDomain = IntPtr.Zero;
                NetJoinStatus status = NetJoinStatus.NetSetupUnknownStatus;

                try
                {
                    if (NetGetJoinInformation(null, out pDomain, out status) == 0)
                    {
                        if (status == NetJoinStatus.NetSetupDomainName)
                        {
                            retVal = true;
                        }
                    }
                }
                catch
                {
                }
                finally
                {
                    // The buffer is freed even if the status checks throw.
                    if (pDomain != IntPtr.Zero)
                    {
                        NetApiBufferFree(pDomain);
                    }
                }
                return retVal;
            }
        }
        #endregion

        #region DomainName プロパティ
        /// <summary>
        /// ドメイン名を取得します。(ドメインに参加していない場合、WORKGROUPを返します)
        /// </summary>
        public static string DomainName
        {
            get
            {
                try
                {
                    string strDomain = null;

                    IntPtr pDomain = IntPtr.Zero;
                    NetJoinStatus status = NetJoinStatus.NetSetupUnknownStatus;

                    try
                    {
                        if (NetGetJoinInformation(null, out pDomain, out status) == 0)
                        {
                            if (status == NetJoinStatus.NetSetupDomainName)
                            {
                                // The name is read only for domain joins. A workgroup name
                                // returned by the API is ignored here.
                                strDomain = Marshal.PtrToStringAuto(pDomain);
                            }
                        }
                    }
                    catch
                    { }
                    finally
                    {
                        if (pDomain != IntPtr.Zero)
                        {
                            NetApiBufferFree(pDomain);
                        }
                    }

                    // Any missing name (workgroup, unjoined or a failed call) becomes the literal
                    // "WORKGROUP".
                    return (string.IsNullOrEmpty(strDomain)) ? "WORKGROUP" : strDomain;
                }
                catch
                {
                    return string.Empty;
                }
            }
        }
        #endregion

        #region FQDN プロパティ
        /// <summary>
        /// 完全修飾ドメイン名(FQDN。ホスト名 ＋ ドメイン名)を取得します
        /// </summary>
        public static string FQDN
        {
            get
            {
                try
                {
                    // Resolves this host's own addresses, then does a reverse lookup on the first
                    // IPv4 address to get its full DNS name.
                    foreach (IPAddress a in Dns.GetHostEntry(Dns.GetHostName()).AddressList)
                    {
                        if (a.AddressFamily == AddressFamily.InterNetwork)
                        {
                            return Dns.GetHostEntry(a).HostName;
                        }
                    }
                }
                catch
                { }

                // Reached when there is no IPv4 address or DNS fails.
                return NetBiosName;
            }
        }
        #endregion


        // *********** 基本情報取得(※ネットワークへの接続状態はPingでチェックしてください)
        #region IsNetworkAvailable メソッド
        /// <summary>
        /// ネットワークアダプタ及び接続が存在するかどうかを判定します
        /// (※ループバック・トンネルアダプタを含みます)
        /// </summary>
        public static bool IsNetworkAvailable()
        {
            // Net Framework 2.0 SP2 ではloopbackでもTrue扱いとなっています
            return NetworkInterface.GetIsNetworkAvailable();
        }
        #endregion

        #region IsNetworkAdapterAvailable メソッド
        /// <summary>
        /// ネットワークアダプタ及び接続が存在するかどうかを判定します
        /// (※ループバック・トンネルアダプタを除きます)
        /// </summary>
        public static bool IsNetworkAdapterAvailable()
        {
            // This cheap check runs first because it also counts loopback and tunnel adapters. A
            // false result means no adapter can qualify below.
            if (!NetworkInterface.GetIsNetworkAvailable())
            {
                return false;
            }

            // Iterate() has already dropped adapters that are down, loopback, tunnel, or lacking
            // IPv4. This predicate additionally rejects adapters whose IsVirtual is set.
            var adapter = NicInformation.Find(delegate(NetworkAdapter nic) { return !nic.IsVirtual; });
            return adapter != null;
        }
        #endregion

        #region IsLoopbackAvailable メソッド
        //==================================================
        /// <summary>
        /// ループバックアダプタがあるかどうかをチェックします
        /// </summary>
        public  static bool IsLoopbackAvailable()
        {
            try
            {
                // Only a loopback interface whose status is Up counts.
                foreach (NetworkInterface n in NetworkInterface.GetAllNetworkInterfaces())
                {
                    if (n.NetworkInterfaceType == NetworkInterfaceType.Loopback
                        && n.OperationalStatus == OperationalStatus.Up)
                    {
                        return true;
                    }
                }
            }
            catch
            { }

            return false;
        }
        #endregion
        
        #region IsLocal メソッド
        public static bool IsLocal(string host)
        {
            if (string.IsNullOrEmpty(host))
                return false;

            if ("127.0.0.1".Equals(host))
                return true;

            if ("localhost".Equals(host, StringComparison.OrdinalIgnoreCase))
                return true;

            try
            {
                // A case-insensitive match on the machine name avoids a DNS round trip.
                if (host.Equals(Environment.MachineName, StringComparison.OrdinalIgnoreCase))
                    return true;
            }
            catch
            { }

            try
            {
                // An IP literal comes back as itself without a lookup. A name that does not
                // resolve throws, which the catch turns into false.
                IPAddress[] hostAddr = Dns.GetHostAddresses(host);
                IPAddress[] localAddr = Dns.GetHostAddresses(Dns.GetHostName());

                foreach (IPAddress addr in hostAddr)
                {
                    // Any loopback address counts as local even if it is not among this host's own
                    // addresses.
                    if (IPAddress.IsLoopback(addr))
                        return true;

                    foreach (IPAddress local in localAddr)
                    {
                        // Otherwise the host is local only if one of its addresses equals one of
                        // this machine's resolved addresses.
                        if (addr.Equals(local))
                            return true;
                    }
                }
            }
            catch
            { }

            return false;
        }
        #endregion

        #region ConfigurationType enum
        /// <summary>
        /// IP設定モード
        /// </summary>
        public enum ConfigurationType
        {
            /// <summary>
            /// 不明
            /// </summary>
            [Description("不明")]
            None = 0,

            /// <summary>
            /// 固定IP基準
            /// </summary>
            [Description("固定IP基準")]
            Fixed = 1,

            /// <summary>
            /// DHCP基準
            /// </summary>
            [Description("DHCP基準")]
            Dhcp = 2,
        }
        #endregion


        // *********** ネットワークアダプタ情報
        #region GetNetworkInterfaceType メソッド
        /// <summary>
        /// 接続しているネットワークアダプタの種類を取得します
        /// </summary>
        public static NetworkInterfaceType GetNetworkInterfaceType(Socket s)
        {
            if (s == null)
            {
                return NetworkInterfaceType.Unknown;
            }

            // Unknown also covers sockets whose local address matches no adapter, such as unbound
            // sockets or sockets bound to a wildcard address.
            NetworkInterface nic = GetNetworkInterface(s);
            if (nic == null)
            {
                return NetworkInterfaceType.Unknown;
            }

            return nic.NetworkInterfaceType;
        }
        #endregion

        #region GetNetworkKind メソッド
        /// <summary>
        /// 接続しているネットワークの種類を取得します
        /// </summary>
        /// <param name="s">通信に使用しているソケット</param>
        public static NetworkKind GetNetworkKind(Socket s)
        {
            if (s == null)
            {
                return NetworkKind.Unknown;
            }

            // Combines the socket-to-adapter lookup with the type mapping below.
            return NetworkInterfaceToNetworkKind(GetNetworkInterfaceType(s));
        }

        /// <summary>
        /// 指定したネットワークアダプタの種類がどんなネットワークの種類か判定します
        /// </summary>
        /// <param name="type">ネットワークアダプタの種類</param>
        public static NetworkKind NetworkInterfaceToNetworkKind(NetworkInterfaceType type)
        {
            switch (type)
            {
                case NetworkInterfaceType.Ethernet:
                case NetworkInterfaceType.TokenRing:
                case NetworkInterfaceType.Fddi:
                // Loopback and Tunnel are counted as wired LAN here, even though Iterate skips
                // both kinds of adapter.
                case NetworkInterfaceType.Loopback:
                case NetworkInterfaceType.Ethernet3Megabit:
                case NetworkInterfaceType.FastEthernetT:
                case NetworkInterfaceType.FastEthernetFx:
                case NetworkInterfaceType.GigabitEthernet:
                case NetworkInterfaceType.Tunnel:
                case NetworkInterfaceType.HighPerformanceSerialBus:
                    return NetworkKind.WiredLAN;

                case NetworkInterfaceType.Wireless80211:
                    return NetworkKind.WirelessLAN;

                case NetworkInterfaceType.AsymmetricDsl:
                case NetworkInterfaceType.RateAdaptDsl:
                case NetworkInterfaceType.SymmetricDsl:
                case NetworkInterfaceType.VeryHighSpeedDsl:
                case NetworkInterfaceType.MultiRateSymmetricDsl:
                    return NetworkKind.HighSpeedWAN;

                case NetworkInterfaceType.Ppp:
                case NetworkInterfaceType.Slip:
                case NetworkInterfaceType.Atm:
                    return NetworkKind.WAN;

                case NetworkInterfaceType.BasicIsdn:
                case NetworkInterfaceType.PrimaryIsdn:
                case NetworkInterfaceType.GenericModem:
                case NetworkInterfaceType.Isdn:
                    return NetworkKind.LowSpeedWAN;

                case NetworkInterfaceType.Unknown:
                // Types not listed, such as Wman or Wwanpp, map to Unknown.
                default:
                    return NetworkKind.Unknown;
            }
        }
        #endregion

        #region GetMacString メソッド
        /// <summary>
        /// 接続しているネットワークアダプタのMACアドレスを取得します
        /// </summary>
        public static string GetMacString(Socket s)
        {
            if (s == null)
            {
                return null;
            }

            NetworkInterface nic = GetNetworkInterface(s);
            if (nic == null)
            {
                return null;
            }

            // Gives null when the socket's adapter cannot be found.
            return GetMacString(nic.GetPhysicalAddress());
        }

        public static string GetMacString(NetworkInterface nic)
        {
            if (nic != null)
            {
                return GetMacString(nic.GetPhysicalAddress());
            }

            return null;
        }

        public static string GetMacString(System.Net.NetworkInformation.PhysicalAddress pa)
        {
            if (pa == null)
            {
                return null;
            }

            byte[] bytes = pa.GetAddressBytes();
            // Addresses shorter than 6 bytes, such as the empty address some virtual adapters
            // report, give null. Longer addresses are cut to their first six bytes.
            if (bytes == null || bytes.Length < 6)
            {
                return null;
            }

            System.Text.StringBuilder sb = new System.Text.StringBuilder(32);
            // Produces upper-case, colon-separated text such as "00:1A:2B:3C:4D:5E", a form
            // NetworkUtil.CastByte can parse back.
            sb.AppendFormat("{0:X2}:{1:X2}:{2:X2}:{3:X2}:{4:X2}:{5:X2}",
                    bytes[0], bytes[1], bytes[2], bytes[3], bytes[4], bytes[5]);
            return sb.ToString();
        }
        #endregion

        #region GetNetworkInterface メソッド
        /// <summary>
        /// 指定したSocketが使用しているネットワークアダプタの情報を取得します
        /// </summary>
        /// <param name="s">通信に使用しているソケット</param>
        public static NetworkInterface GetNetworkInterface(Socket s)
        {
            if (s != null)
            {
                try
                {
                    // An unbound socket has no LocalEndPoint, so this throws and the method
                    // returns null.
                    IPAddress localIP = ((IPEndPoint)s.LocalEndPoint).Address;

                    foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
                    {
                        IPInterfaceProperties adapterProperties = nic.GetIPProperties();
                        if (adapterProperties != null)
                        {
                            foreach (UnicastIPAddressInformation ip in adapterProperties.UnicastAddresses)
                            {
                                // The first adapter that lists the socket's exact local address as
                                // one of its unicast addresses is returned.
                                if (localIP.Equals(ip.Address))
                                {
                                    return nic;
                                }
                            }
                        }
                    }
                }
                catch
                { }
            }

            return null;
        }
        #endregion


        // *********** ネットワークアダプタセッション作成
        #region First メソッド
        public static NetworkAdapter First()
        {
            // Takes the first adapter from Iterate() and stops enumerating. Gives null when no
            // adapter qualifies.
            NetworkAdapter ret = null;
            foreach (NetworkAdapter adapter in NicInformation.Iterate())
            {
                ret = adapter;
                break;
            }
            return ret;
        }
        #endregion

        #region Find メソッド
        public static NetworkAdapter Find(Predicate<NetworkAdapter> match)
        {
            NetworkAdapter nis = null;

            foreach (NetworkAdapter nic in NicInformation.Iterate())
            {
                // Enumeration stops at the first match. A null match throws as soon as any adapter
                // is produced.
                if (match(nic))
                {
                    nis = nic;
                    break;
                }
            }

            return nis;
        }
        #endregion

        #region FindEnableAdapter メソッド
        /// <summary>
        /// 有効なアダプタを検索して返します。
        /// </summary>
        /// <returns>有効なアダプタ</returns>
        public static NetworkAdapter FindEnableAdapter(Boolean isContainVirtual)
        {
            NetworkAdapter result = null;
            foreach (NetworkAdapter nic in NicInformation.Iterate())
            {
                // When virtual adapters are excluded, each skipped one is logged at Information
                // level.
                if (!isContainVirtual && nic.IsVirtual )
                {
                    NcUtilLogger.Information(MethodInfo.GetCurrentMethod(), "対象のアダプタが仮想、もしくは仮想アダプタを対象としない設定のため次のアダプタを検索。スキップしたアダプタ：{0}", nic.Description);
                }
                else if(CheckMacAddress(nic.PhysicalAddress.ToString()))
                {
                    result = nic;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// MACアドレスが規定値以内かどうかをチェックします。
        /// </summary>
        /// <returns>規定値以内チェック結果</returns>
        private static Boolean CheckMacAddress(String macAddress)
        {
            MethodBase currentMethod = MethodInfo.GetCurrentMethod();
            // Each rejection is logged as a warning and returns false.
            if (string.IsNullOrEmpty(macAddress)) { NcUtilLogger.Warning(currentMethod, "CheckMacAddress() macAddress is null or empty."); return false; }
            NcUtilLogger.Information(currentMethod, "CheckMacAddress() macAddress:{0}", macAddress);

            // Only colons are removed. For example, "00:1A:2B:3C:4D:5E" becomes "001A2B3C4D5E" and
            // passes, while "00-1A-2B-3C-4D-5E" fails on its first '-'.
            string workMacAddress = macAddress.Replace(":", "");
            foreach (var c in workMacAddress)
            {
                // The hex check runs before the length check, so a bad character is reported even
                // when the length is also wrong.
                if (!Uri.IsHexDigit(c)) { NcUtilLogger.Warning(currentMethod, "CheckMacAddress() char is no hexdigit. char:{0}", c); return false; }
            }

            // Exactly 12 hex digits, which is six bytes, are required.
            if (workMacAddress.Length != 12){ NcUtilLogger.Warning(currentMethod, "CheckMacAddress() macAddress length is not 12 chara."); return false; }
           
            return true;
        }
        #endregion

        #region Iterate メソッド
        public static IEnumerable<NetworkAdapter> Iterate(Predicate<NetworkAdapter> match)
        {
            // Filters the default sequence lazily. Adapters that are down are never passed to
            // match.
            foreach (NetworkAdapter nic in Iterate())
            {
                if (match(nic))
                {
                    yield return nic;
                }
            }
            yield break;
        }
        #endregion

        #region Iterate メソッド
        public static IEnumerable<NetworkAdapter> Iterate()
        {
            // The default enumeration yields only adapters that are Up.
            return Iterate(false);
        } 
        #endregion

        #region Iterate メソッド
        /// <summary>
        /// This is an iterator, so nothing runs until it is enumerated, and each enumeration
        /// queries the system again. includeLinkup true also yields adapters that are not Up.
        /// </summary>
        public static IEnumerable<NetworkAdapter> Iterate(bool includeLinkup)
        {
            // With no network available the sequence is empty.
            if(NetworkInterface.GetIsNetworkAvailable())
            {
                string hostName = string.Empty;
                string domainName = string.Empty;
                NetBiosNodeType nodeType = NetBiosNodeType.Unknown;

                NetworkInterface[] nics = null;

                try
                {
                    // Read once and copied into every adapter. If this throws, host and domain
                    // stay empty and the node type stays Unknown. The WORKGROUP substitution is
                    // skipped in that case because it sits inside the same try.
                    var ipProps = IPGlobalProperties.GetIPGlobalProperties();
                    hostName = ipProps.HostName;
                    domainName = ipProps.DomainName;
                    nodeType = ipProps.NodeType;

                    if(string.IsNullOrEmpty(domainName))
                    {
                        domainName = "WORKGROUP";
                    }
                }
                catch
                { }

                try
                {
                    nics = NetworkInterface.GetAllNetworkInterfaces();
                }
                catch
                {
                    // If the adapter list cannot be read, the sequence is empty.
                    nics = null;
                }

                if(nics != null )
                {
                    foreach ( NetworkInterface n in nics )
                    {
                        if (!includeLinkup && n.OperationalStatus != OperationalStatus.Up)
                        {
                            continue;
                        }
                        //if loopback or tunnel then continue
                        else if(n.NetworkInterfaceType == NetworkInterfaceType.Loopback ||
                                n.NetworkInterfaceType == NetworkInterfaceType.Tunnel)
                        {
                            // Loopback and tunnel adapters are skipped whatever includeLinkup
                            // says.
                            continue;
                        }

                        NetworkAdapter nis = new NetworkAdapter(n)
                                    {
                                        HostName = hostName,
                                        DomainName = domainName,
                                        NodeType = nodeType
                                    };

                        // Adapters without IPv4 support are never yielded.
                        if(n.Supports(NetworkInterfaceComponent.IPv4))
                        {
                            var properties = n.GetIPProperties();

                            //------------------デフォルトゲートウェイの内容はNULLで出力されている場合があるため。暫定的に、初期値を入力。
                            if (properties.GatewayAddresses.Count == 0)
                            {
                                // With no gateways the address is set to 0.0.0.0. With only
                                // non-IPv4 gateways, GatewayAddress is not assigned at all.
                                IPAddress GatewayIPadd = new IPAddress(0);
                                nis.GatewayAddress = GatewayIPadd;
                            }
                            else
                            {
                                foreach (var ip in properties.GatewayAddresses)
                                {
                                    if (ip.Address.AddressFamily == AddressFamily.InterNetwork)
                                    {
                                        // Only the first IPv4 gateway is kept.
                                        nis.GatewayAddress = ip.Address;
                                        break;
                                    }
                                }
                            }
                            if ( n.GetIPProperties().UnicastAddresses.Count == 0 )
                            {
                                // With no unicast addresses both Address and SubnetMask become
                                // 0.0.0.0. With only non-IPv4 addresses neither is assigned.
                                IPAddress SubnetMask = new IPAddress(0);
                                IPAddress ipaddr = new IPAddress(0);
                                nis.Address = ipaddr;
                                nis.SubnetMask = SubnetMask;
                            }
                            else {
                                foreach (var ip in n.GetIPProperties().UnicastAddresses)
                                {
                                    if (ip.Address.AddressFamily == AddressFamily.InterNetwork)
                                    {
                                        nis.Address = ip.Address;
                                        // Address and mask are taken from the same IPv4 entry, so
                                        // they always belong together.
                                        nis.SubnetMask = ip.IPv4Mask;
                                        break;
                                    }
                                }

                            }

                            yield return nis;
                        }
                    }
                }
            }


        }
        #endregion

    }
}
