/*
 * Reads network adapter facts on Windows through WMI queries and the .NET DNS resolver: adapter
 * indexes, IPv4 addresses, MAC addresses, subnet masks, gateways, DHCP and DNS settings, and the
 * connection state of wireless adapters. Three shared searchers query
 * Win32_NetworkAdapterConfiguration (IP-enabled rows only, or all rows) and Win32_NetworkAdapter,
 * and each public method re-runs a query and picks the row whose Index matches. That adapter Index
 * links the methods: the index getters feed the per-index getters, and HasNic chains GetIPAdress,
 * GetNetworkAdapterIndex and GetNetworkAdapterIPAdress. Address results are cut down to IPv4 by
 * treating any string containing ':' as IPv6. Most getters return null, -1 or a default rather
 * than an error when nothing matches.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Management;
using System.Net;
using System.Net.Sockets;
using System.Reflection;

namespace Melvato.Util {
    /// <summary>
    /// ネットワーク情報取得クラス
    /// </summary>
    public static class NetworkInformation {
        /// <summary>
        ///  DNSの種類を表わす列挙型を定義します。
        /// </summary>
        public enum DnsType { 
            /// <summary>
            /// 優先DNS
            /// </summary>
            Priority,
            /// <summary>
            /// 代替DNS
            /// </summary>
            Substitute,
        }

        /// <summary>
        /// IPアドレスの割当 の方式を表す列挙型を定義します。
        /// </summary>
        public enum IPAddressConfigurationType {
            /// <summary>
            /// 割当なし
            /// </summary>
            None,
            /// <summary>
            /// 静的IP
            /// </summary>
            Fixed,
            /// <summary>
            /// DHCP
            /// </summary>
            Dhcp
        };
        
        /// <summary>
        /// Network Interface Cardの状態を表す列挙型を定義します。
        /// </summary>
        public enum NicStatus {
              /// <summary>
              /// Members 0 to 12 line up with the NetConnectionStatus codes that
              /// GetWirelessNicStatus maps case by case, with Disconnected as code 0 and
              /// CredentialsRequired as code 12. Unknown is the value for any other code. The
              /// switch there names each member explicitly, so the mapping does not depend on the
              /// members' numeric values.
              /// </summary>
              Disconnected,                 // 切断 ケーブル接続されていない等
              Connecting,                   // 接続中
              Connected,                    // 接続
              Disconnecting,                // 切断中
              HardwareNotPresent,           // ハードウェアがない
              HardwareDisabled,             // ハードウェアが無効
              HardwareMalfunction,          // ハードウェアが正しく動作していない
              MediaDisconnected,            // メディアが切断されている
              Authenticating,               // 認証中
              AuthenticationSucceeded,
              AuthenticationFailed,
              InvalidAddress,               // アドレスが無効
              CredentialsRequired,          // 資格情報が必要
              Unknown                       // 不明
        };

        // 静的クラス変数の定義
        // Wqlクエリのプロパティーは、IPAddress, DefaultIPGateway, Description, WINSPrimaryServer, WINSSecondaryServer,
        // MACAddress, IPSubnet, ServiceName, IPEnabled, DHCPServer, DHCPEnabled, Index, GatewayCostMetric,
        // Caption, DatabasePath, DeadGWDetectEnabled, DefaultTTL, DNSDomain, DNSDomainSuffixSearchOrder, DNSEnabledForWINSResolution,
        // DNSServerSearchOrder, DomainDNSRegistrationEnabled, ForwardBufferMemory, FullDNSRegistrationEnabled, GatewayCostMetric, 
        // IGMPLevel, IPConnectionMetric, IPFilterSecurityEnabled, IPPortSecurityEnabled, IPSecPermitIPProtocols, IPSecPermitTCPPorts,
        // IPSecPermitUDPPorts, IPUseZeroBroadcast, IPXAddress, IPXEnabled, IPXFrameType, IPXMediaType, IPXNetworkNumber,
        // IPXVirtualNetNumber, KeepAliveTime, LeaseExpires, LeaseObtained, MTU, NumForwardPackets, PMTUBHDetectEnabled, PMTUDiscoveryEnabled,
        // SettingID, TcpMaxDataRetransmissions, TcpNumConnections, TcpUseRFC1122UrgentPointer, TcpWindowSize, TcpipNetbiosOptions

        // ネットワーク検索オブジェクト
        // 使用可能かつ、有効なネットワークを取得する
        /// <summary>
        /// ネットワーク検索オブジェクト - 使用可能かつ、有効なネットワークを取得する
        /// </summary>
        private static ManagementObjectSearcher mosNet =
            new ManagementObjectSearcher("ROOT\\CIMV2", "SELECT * FROM Win32_NetworkAdapterConfiguration " + 
                                                        "WHERE IPEnabled = True");

        /// <summary>
        /// ネットワーク検索オブジェクト - 全てのネットワークを取得する
        /// </summary>
        private static ManagementObjectSearcher mosNetAll =
            new ManagementObjectSearcher("ROOT\\CIMV2", "SELECT * FROM Win32_NetworkAdapterConfiguration");


        /// <summary>
        ///  PhisicalNetworkAdapterの情報を取得する
        /// </summary>
        private static ManagementObjectSearcher mosPhysicaslNetAdp =
            new ManagementObjectSearcher("ROOT\\CIMV2", "SELECT AdapterTypeid,Index,MACAddress from Win32_NetworkAdapter "
                                                               + "where (AdapterTypeid = 0 or  AdapterTypeid = 9  or  AdapterTypeid =  10) ");

        /// <summary>
        /// 実NICのアダプター番号(Index)をすべて取得します。
        /// </summary>
        /// <returns>実NICのアダプターのインデックス</returns>
        public static uint[] GetNetworkAdapterAllIndex()

        {

            // The MethodBase of the running method is captured once and passed to every
            // NcUtilLogger call, so each log entry carries the method that wrote it. The same
            // pattern repeats in every method below.
            MethodBase Method; // call by debug log.
            Method = MethodBase.GetCurrentMethod();
            NcUtilLogger.Debug(Method, "NetworkInformation.GetNetworkAdapterAllIndex - 開始");

            // Two WMI queries run here. One lists physical adapters, limited to three
            // AdapterTypeId values, and the other lists IP-enabled configurations. Both classes
            // expose the same Index, and that Index joins the two lists below.
            ManagementObjectCollection order = mosPhysicaslNetAdp.Get();
            ManagementObjectCollection netNic = mosNet.Get();

            // The result is sized to the physical-adapter count, and Num is the next free slot.
            // Each physical adapter is written in the first pass or the second pass, never both,
            // so at most order.Count slots fill. A slot whose Index read fails keeps the default
            // 0.
            uint[] Index = new uint[order.Count];  //返却用
            ushort Num = 0;

            // 取得できるネットワークアダプタの存在確認を行います。
            if (Index.Length == 0)
            {
                // No physical adapter matched, so the empty array is returned before the
                // IP-enabled list is read.
                NcUtilLogger.Trace( Method, "NetworkInformation.GetNetworkAdapterAllIndex - ネットワークアダプタが検出されませんでした。");
                return Index;
            }

            // 親クラスを取り出しておく
            List<uint> netBase = new List<uint>();
            // Collect the Index of every IP-enabled configuration. A row whose Index cannot be
            // cast to uint is logged and left out of the set, so that adapter is then placed in
            // the second pass.
            foreach (ManagementObject curNet in netNic)
            {
                try
                {
                    netBase.Add((uint)curNet.Properties["Index"].Value);
                }
                catch (System.Exception)
                {
                    NcUtilLogger.WarningL5(Method, "NetworkInformation.GetNetworkAdapterAllIndex - 有効なnicのネットワークアダプタのインデックス番号が取得できませんでした。");
                }
            }

            // INDEXで取得できた物理アダプタのIndexを取得する
            foreach (ManagementObject queryObj in order)
            {
                try
                {
                    // The first pass moves physical adapters that are also IP-enabled to the
                    // front, in WMI order. Example: physical indexes 1, 7 and 12 with the
                    // IP-enabled set {7} give [7, 1, 12] once both passes are done.
                    uint currentIndex = (uint)queryObj.Properties["Index"].Value;

                    // 親オブジェクトに存在する値である場合のみ詰める
                    if (netBase.Exists(targetIndex => targetIndex == currentIndex))
                    {
                        Index[Num] = (uint)queryObj.Properties["Index"].Value;
                        Num++;
                    }
                }
                catch (System.Exception)
                {
                    NcUtilLogger.WarningL5(Method, "NetworkInformation.GetNetworkAdapterAllIndex - ネットワークアダプタのインデックス番号が取得できませんでした。");
                }
            }
            // The second pass walks the same collection again and appends the physical adapters
            // that are not IP-enabled, keeping their WMI order. It uses the opposite test on the
            // same set, so every readable row is written exactly once.
            foreach (ManagementObject queryObj in order)
            {
                try
                {
                    uint currentIndex = (uint)queryObj.Properties["Index"].Value;

                    // 追加対象外の値である場合のみ詰める
                    if (!netBase.Exists(targetIndex => targetIndex == currentIndex))
                    {
                        Index[Num] = (uint)queryObj.Properties["Index"].Value;
                        Num++;
                    }
                }
                catch (System.Exception)
                {
                    NcUtilLogger.WarningL5(Method, "NetworkInformation.GetNetworkAdapterAllIndex - ネットワークアダプタのインデックス番号が取得できませんでした。");
                }
            }
            
            NcUtilLogger.Debug(Method, "NetworkInformation.GetNetworkAdapterAllIndex - 終了");
            // The array always has one slot per physical adapter row. Callers get the IP-enabled
            // adapters first and any unfilled slots as trailing zeros.
            return Index;

        }

        /// <summary>
        ///  チャネル番号(Index)を全て取得します。
        /// </summary>
        /// <returns>インデックスの配列を返します。取得できなかった場合、0 を返します。返却する配列は、NICの状態にかかわらず存在するNICのインデックス情報です。</returns>
        public static uint[] GetNetworkAdapterIndex()

        {

            MethodBase Method; // call by debug log.
            Method = MethodBase.GetCurrentMethod();
            NcUtilLogger.Debug(Method, "NetworkInformation.GetNetworkAdapterIndex - 開始");


            // The IP-enabled searcher is used, so the array holds the Index of each configuration
            // that WMI reports with IPEnabled true.
            ManagementObjectCollection order = mosNet.Get();

            // Slots follow WMI order. Num advances only after a successful read, so a failed row
            // is skipped and later rows move up. Example: with three rows where the second read
            // fails, the result is [a, c, 0].
            uint[] Index = new uint[order.Count];
            ushort Num = 0;

            // 取得できるネットワークアダプタの存在確認を行います。
            if (Index.Length == 0)
            {
                NcUtilLogger.Trace( Method, "NetworkInformation.GetNetworkAdapterIndex - 有効なネットワークアダプタが検出されませんでした。");
                return Index;
            }

            foreach (ManagementObject queryObj in order)
            {
                try
                {
                    Index[Num] = (uint)queryObj.Properties["Index"].Value;
                }
                catch (System.Exception)
                {
                    NcUtilLogger.WarningL5(Method, "NetworkInformation.GetNetworkAdapterIndex - ネットワークアダプタのインデックス番号が取得できませんでした。");
                    // continue skips the Num++ below, so a failed row leaves no gap in the middle
                    // of the array, only a 0 at the end.
                    continue;
                }
                Num++;
            }
            NcUtilLogger.Debug(Method, "NetworkInformation.GetNetworkAdapterIndex - 終了");

            return Index;
        }

        // -----------------------------------------------------------------------------

        /// <summary>
        /// 指定したIPが使用されているネットワークアダプタのIndexを取得する
        /// </summary>
        /// <param name="targetIp">取得したいIP</param>
        /// <returns>ネットワークアダプタのインデックス（未検出の場合は、-1を返却。）</returns>
        public static int GetNetworkAdapterIndexOfIP(string targetIp)
        {
            MethodBase Method; // call by debug log.
            Method = MethodBase.GetCurrentMethod();
            NcUtilLogger.Debug( Method, "NetworkInformation.GetNetworkAdapterIndexOfIP({0})", targetIp);

            // One query lists the IP-enabled adapters. For each of them GetNetworkAdapterIPAdress
            // runs a query of its own, so the cost grows with the number of adapters.
            ManagementObjectCollection order = mosNet.Get();
            if (0 == order.Count)
            {
                NcUtilLogger.Error(Method, "GetNetworkAdapterIndexOfIP() WMIから取得した情報が存在しない。");
                return -1;
            }

            foreach (ManagementObject queryObj in order)
            {
                // There is no try around this cast, so a row whose Index is not a uint throws out
                // of this method instead of being skipped.
                uint index = (uint)queryObj.Properties["Index"].Value;

                string[] ipAdresses = GetNetworkAdapterIPAdress(index);
                if (null == ipAdresses)
                {
                    continue;
                }

                foreach (string i in ipAdresses)
                {
                    if(0 == i.CompareTo(targetIp))
                    {
                        NcUtilLogger.Trace(Method, "GetNetworkAdapterIndexOfIP() IP:{0} - index:{1} 一致するindexを見つけたため、終了。",
                                                    targetIp, index);
                        return (int)index;
                    }
                }
            }
            // Reaching this point means no IP-enabled adapter carries the address. -1 is the
            // not-found value that callers test for.
            NcUtilLogger.Error(Method, "GetNetworkAdapterIndexOfIP() IP:{0}に該当するindexが見つかりません。", targetIp);
            return -1;
        }

        /// <summary>
        /// 実NICのアダプター番号(Index)を取得します。
        /// </summary>
        /// <returns>インデックス（未検出の場合は、-1を返却。）</returns>
        public static long GetFirstNetworkAdapterIndex()

        {

            MethodBase Method; // call by debug log.
            Method = MethodBase.GetCurrentMethod();
            NcUtilLogger.Debug( Method, "NetworkInformation.GetFirstNetworkAdapterIndex - 開始");

            // The configuration list is fetched first. GetIPAdress() is then called twice, once
            // for the null test and once for the loop, and each call does its own host-name
            // lookup.
            ManagementObjectCollection order = mosNet.Get();
            // Index is long, so -1 can mark not found while any uint Index still fits.
            long Index = -1;
            string FirstIp = null;

            // 先頭のIP取得
            if (GetIPAdress() == null)
            {
                // GetIPAdress() drops a lone loopback address, so a host whose only IPv4 address
                // is 127.x also ends here with -1.
                NcUtilLogger.Warning(Method, "NetworkInformation.GetFirstNetworkAdapterIndex - IPアドレスが検出されませんでした。");

                NcUtilLogger.Trace(Method, "NetworkInformation.GetFirstNetworkAdapterIndex - 終了: -1");
                return -1;
            }

            // IPv4でかつ、先頭のものを取得する
            foreach (string Ip in GetIPAdress())
            {
                // A string without ':' is taken as IPv4. The first such address in resolver order
                // becomes the address to look for among the adapters.
                if (Ip.IndexOf(':') == -1)
                {
                    NcUtilLogger.Trace( Method, "NetworkInformation.GetFirstNetworkAdapterIndex - 先頭のIPは{0}です。", Ip);
                    FirstIp = Ip;
                    break;
                }
            }

            if (FirstIp == null)
            {
                NcUtilLogger.Warning(Method, "NetworkInformation.GetFirstNetworkAdapterIndex - IPv4が検出されませんでした。" );

                NcUtilLogger.Trace( Method, "NetworkInformation.GetFirstNetworkAdapterIndex - 終了: -1");
                return -1;
            }

            // 先頭IPに該当するインデックスを取得
            foreach (ManagementObject queryObj in order)
            {
                // The full IPAddress array of each IP-enabled adapter, IPv4 and IPv6 alike, is
                // searched for an exact match with the chosen address.
                string[] CurrentIp = (string[])(queryObj.Properties["IPAddress"].Value);
                // The loops have no break, so when several adapters hold the address, the adapter
                // visited last sets Index.
                for (int j = 0; j < CurrentIp.Length; j++)
                {
                    if (FirstIp.Equals(CurrentIp[j]))
                    {
                        NcUtilLogger.Trace(Method, "NetworkInformation.GetFirstNetworkAdapterIndex - 先頭のIPと一致するIPを持つNICを検出しました。");
                        Index = (uint)queryObj.Properties["Index"].Value;
                    }
                }
            }

            NcUtilLogger.Debug(Method, "NetworkInformation.GetFirstNetworkAdapterIndex - 終了:{0}", Index);
            return Index;
        }

        /// <summary>
        /// 指定したｲﾝﾃﾞｯｸｽﾅﾝﾊﾞｰのネットワークアダプター上のIP配列(全て)を取得します。
        /// </summary>
        /// <param name="index">IPアドレスを取得したいアダプタのインデックス</param>
        /// <returns>IPアドレスの配列</returns>
        public static string[] GetNetworkAdapterIPAdress(uint index)
        {

            MethodBase Method; // call by debug log.
            Method = MethodBase.GetCurrentMethod();
            NcUtilLogger.Debug(Method, "NetworkInformation.GetNetworkAdapterIPAdress - 開始");
            // ネットワークアダプタのIP情報を取得するために、検索オブジェクトを使用するため、Wqlクエリで取得を行います。
            ManagementObjectCollection order = mosNet.Get();


            // IPAdress stays null unless a configuration with the requested Index is found and its
            // IPAddress reads as string[]. ActualIPv4Num first counts the IPv4 entries and later
            // serves as the write position.
            string[] IPAdress = null;
            int ActualIPv4Num = 0;
            bool isBreak = false;

            //複数ネットワークアダプタを使用している場合を考慮し、全てのネットワーク情報を列挙して、指定のIndexを持つアダプタの ＩＰアドレスを格納する
            foreach (ManagementObject queryObj in order)
            {
                // isBreak is reset on each pass. It only marks a matching Index and does not end
                // the loop, so the addresses of the last matching row are kept.
                isBreak = false;
                try
                {
                    // A row whose Index cannot be cast to uint is logged and skipped, and the
                    // search goes on.
                    isBreak = ((uint)queryObj.Properties["Index"].Value == index);
                }
                catch (System.Exception)
                {
                    NcUtilLogger.WarningL5(Method, "NetworkInformation.GetNetworkAdapterIPAdress - ネットワークアダプタのIndexが取得できませんでした。");
                    continue;
                }

                if (isBreak)
                {
                    NcUtilLogger.Trace( Method, "NetworkInformation.GetNetworkAdapterIPAdress - インデックスに対応するネットワークアダプタを検出しました。:{0}", index);

                    try
                    {
                        IPAdress = (string[])(queryObj.Properties["IPAddress"].Value);
                    }
                    catch (System.Exception)
                    {
                        NcUtilLogger.WarningL5(Method, "NetworkInformation.GetNetworkAdapterIPAdress - ネットワークアダプタのIPAddressが取得できませんでした。:{0}", index);
                    }
                    
                }
            }
            // 該当するインデックスを検出できなかった場合のために、nullでチェックします。
            // ManagementObjectクラスのアイテムを参照するためにはLength等での存在確認を行わなければならない儀礼的チェック
            if (IPAdress == null)
            {
                // A null result here covers two cases: no IP-enabled adapter has this Index, or
                // the IPAddress read on the matching row failed.
                NcUtilLogger.Warning(Method, "NetworkInformation.GetNetworkAdapterIPAdress - IPアドレスが取得できませんでした。");

                NcUtilLogger.Trace(Method, "NetworkInformation.GetNetworkAdapterIPAdress - 終了");
                return null;
            }
            // IPアドレス0.0.0.0を検出した時点で情報がないと判断し、nullを返却する。
            if (IPAdress[0].Equals("0.0.0.0"))
            {
                NcUtilLogger.Warning(Method, "NetworkInformation.GetNetworkAdapterIPAdress - IPアドレス0.0.0.0を検出したので、nullで更新します。");
                return null;
            }

            // 取得したIPアドレスからIPv4アドレスの存在数を確認する
            for (int j = 0; j < IPAdress.Length; j++)
            {
                if (IPAdress[j].ToString().IndexOf(':') == -1)
                {
                    ActualIPv4Num++;
                }
            }
            if (ActualIPv4Num == 0)
            {
                NcUtilLogger.Warning(Method, "NetworkInformation.GetNetworkAdapterIPAdress - IPv4を検出出来ませんでした。");

                NcUtilLogger.Trace(Method, "NetworkInformation.GetNetworkAdapterIPAdress - 終了");
                return null;
            }

            NcUtilLogger.Trace(Method, "NetworkInformation.GetNetworkAdapterIPAdress - IPv4を検出:{0}", ActualIPv4Num);

            // 実際に存在したIPv4アドレスを返却用の配列に追加する
            string[] ReturnValue = new string[ActualIPv4Num];
            ActualIPv4Num = 0;
            for (int i = 0; i < IPAdress.Length; i++)
            {
                if (IPAdress[i].ToString().IndexOf(':') == -1) // IPv6は非対応につきスルーする。
                {
                    NcUtilLogger.Trace(Method, "NetworkInformation.GetNetworkAdapterIPAdress - IPv4 ⇒{0}", IPAdress[i].ToString());
                    ReturnValue[ActualIPv4Num] = IPAdress[i];
                    ActualIPv4Num++;
                }
            }

            NcUtilLogger.Debug(Method, "NetworkInformation.GetNetworkAdapterIPAdress - 終了");
            return ReturnValue;

        }


        /// <summary>
        /// 指定したインデックスのネットワークアダプター上のMACアドレスを取得します。
        /// </summary>
        /// <param name="index">MACアドレスを取得したいアダプタのインデックス</param>
        /// <returns>MACアドレス</returns>
        public static string GetMACAdress(uint index)
        {
            MethodBase Method; // call by debug log.
            Method = MethodBase.GetCurrentMethod();

            NcUtilLogger.Debug(Method, "NetworkInformation.GetMACAdress - 開始");


            // ネットワークアダプタのIP情報を取得するために、検索オブジェクトを使用するため、Wqlクエリで取得を行います。
            ManagementObjectCollection order = mosNet.Get();


            // mosNet limits the search to IP-enabled adapters, so an adapter without IP gives null
            // here, and GetMACAdressFromAllNic covers the others. There is no break, so the last
            // row with this Index sets the result.
            string MACAdress = null;
            bool isBreak = false;

            //複数ネットワークアダプタを使用している場合を考慮し、全てのネットワーク情報を列挙して、オブジェクトのプロパティに指定のIndexを持つ物を探す。
            foreach (ManagementObject queryObj in order)
            {
                isBreak = false;
                try
                {
                    isBreak = ((uint)queryObj.Properties["Index"].Value == index );
                }
                catch (System.Exception)
                {
                    NcUtilLogger.WarningL5(Method, "NetworkInformation.GetMACAdress - ネットワークアダプタのIndexが取得できませんでした。");
                    continue;
                }

                if (isBreak)
                {
                    NcUtilLogger.Trace( Method, "NetworkInformation.GetMACAdress - インデックスに対応するネットワークアダプタを検出しました。:{0}", index);

                    try
                    {
                        // MACAddress is read as a single string. A failed read is logged and
                        // leaves the earlier value in place, which is null if no earlier row
                        // matched.
                        MACAdress = (string)(queryObj.Properties["MACAddress"].Value);
                    }
                    catch (System.Exception)
                    {
                        NcUtilLogger.WarningL5(Method, "NetworkInformation.GetMACAdress - ネットワークアダプタのMACAddressが取得できませんでした。:{0}", index);
                    }
                }
            }

            NcUtilLogger.Debug(Method, "NetworkInformation.GetMACAdress - 終了:{0}", MACAdress);
            return MACAdress;
        }
        /// <summary>
        /// 指定したインデックスのネットワークアダプター上のMACアドレスを取得します。(有効なIPを持つアダプタのみ既存の処理で取得可。稼働してないネットワークも含め全て取得可能なものを追加することにしました)
        /// </summary>
        /// <param name="index">MACアドレスを取得したいアダプタのインデックス</param>
        /// <returns>指定されたIndexのMACアドレス（取得できない場合はnullが返却される）</returns>
        public static string GetMACAdressFromAllNic(uint index)
        {
            MethodBase Method; // call by debug log.
            Method = MethodBase.GetCurrentMethod();

            NcUtilLogger.Debug(Method, "NetworkInformation.GetMACAdressFromAllNic - 開始");


            // ネットワークアダプタのIP情報を取得するために、検索オブジェクトを使用するため、Wqlクエリで取得を行います。
            ManagementObjectCollection order = mosNetAll.Get();


            // Every configuration is searched, IP-enabled or not, and the loop stops at the first
            // row with this Index. Index and MACAddress are cast without a try, so a row with an
            // unexpected value type throws to the caller. A matching row with no MAC gives null.
            string MACAdress = null;

            //複数ネットワークアダプタを使用している場合を考慮し、全てのネットワーク情報を列挙して、オブジェクトのプロパティに指定のIndexを持つ物を探す。
            foreach (ManagementObject queryObj in order)
            {
                if ((uint)queryObj.Properties["Index"].Value == index )
                {
                    NcUtilLogger.Trace( Method, "NetworkInformation.GetMACAdressFromAllNic - インデックスに対応するネットワークアダプタを検出しました。:{0}", index);
                    MACAdress = (string)(queryObj.Properties["MACAddress"].Value);
                    break;
                }
            }

            NcUtilLogger.Debug(Method, "NetworkInformation.GetMACAdressFromAllNic - 終了:{0}", MACAdress);
            return MACAdress;
        }
        /// <summary>
        /// 指定したインデックスのネットワークアダプタ上のMACアドレスを取得します。(有効なNICからの取得を目的とした実装で、本メソッド使用の際は事前にHasNicの判定を行って下さい)
        /// </summary>
        /// <param name="indexArray">MACアドレスを取得したいインデックスの配列。</param>
        /// <param name="maxLength">取得するMACアドレスの数の上限。</param>
        /// <returns>指定されたIndexのMACアドレスが格納されたStringのリスト。
        ///          空や重複するMACアドレスは含まない。
        ///          指定されたインデックスの数、または上限数に対応するMACが取得できた時点で処理を抜ける。
        /// </returns>
        public static List<string> GetMACAdressFromAllNics(List<uint> indexArray, int maxLength)
        {
            MethodBase Method; // call by debug log.
            Method = MethodBase.GetCurrentMethod();

            NcUtilLogger.Debug(Method, "NetworkInformation.GetMACAdressFromAllNics - 開始");

            // ネットワークアダプタのIP情報を取得するために、検索オブジェクトを使用するため、Wqlクエリで取得を行います。
            ManagementObjectCollection order = mosNetAll.Get();

            // MACAdress is shared across iterations. wMACAdresses keeps distinct, non-empty MACs
            // in the order WMI returns the rows, not in the order of indexArray.
            string MACAdress = null;
            List<string> wMACAdresses = new List<string>();

            //複数ネットワークアダプタを使用している場合を考慮し、全てのネットワーク情報を列挙して、オブジェクトのプロパティに指定のIndexを持つ物を探す。
            foreach (ManagementObject queryObj in order)
            {
                uint targetIndex;

                try
                {
                    // A row whose Index cannot be read is logged and skipped. Exists below is only
                    // reached for rows with a readable Index, so a null indexArray fails only once
                    // such a row is seen.
                    targetIndex = (uint)queryObj.Properties["Index"].Value;
                }
                catch (System.Exception)
                {
                    NcUtilLogger.WarningL5(Method, "NetworkInformation.GetMACAdressFromAllNics - ネットワークアダプタのIndexが取得できませんでした。");
                    continue;
                }
                
                // 配列に指定された番号（カードインデックス）と一致する物が見つかったらifの中に入る
                if ( indexArray.Exists(element => element == targetIndex) )
                {
                    try
                    {
                        MACAdress = (string)(queryObj.Properties["MACAddress"].Value);
                    }
                    catch (System.Exception)
                    {
                        NcUtilLogger.WarningL5(Method, "NetworkInformation.GetMACAdressFromAllNics - ネットワークアダプタのMACAddressが取得できませんでした。:index={0}", targetIndex);
                        continue;
                    }

                    // Null or empty MACs and MACs already collected are dropped, so two indexes
                    // that share one MAC add a single entry.
                    if (!string.IsNullOrEmpty(MACAdress) && !wMACAdresses.Contains(MACAdress))
                    {
                        wMACAdresses.Add(MACAdress);

                        NcUtilLogger.Trace(Method, "NetworkInformation.GetMACAdressFromAllNic - インデックスに対応するネットワークアダプタを検出しました。:index={0}, MACアドレス={1}",
                                                    targetIndex, MACAdress);

                        // The loop stops once it holds one MAC per requested index, or when
                        // maxLength is reached; maxLength 0 means no cap. Example: indexArray {1,
                        // 3, 7} with maxLength 2 stops after the second distinct MAC. If
                        // indexArray repeats an index, or some index has no MAC, this test never
                        // fires and the loop runs to the end.
                        if (indexArray.Count == wMACAdresses.Count || (maxLength != 0 && wMACAdresses.Count == maxLength))
                        {
                            NcUtilLogger.Trace(Method, "NetworkInformation.GetMACAdressFromAllNic - 指定されたインデックスの数に対応するMACが取得できたのでbreak。:indexArray.Count={0}, maxLength = {1}",
                                                        indexArray.Count, maxLength);
                            break;
                        }
                    }
                }
            }
            // When nothing matched, an empty list is returned, never null.
            return wMACAdresses;
        }

        /// <summary>
        /// 指定されたインデックスのネットワークアダプタに対応するサブネットマスクを取得します。
        /// </summary>
        /// <param name="index">アダプタに対応するサブネットマスクを取得したいアダプタのインデックス</param>
        /// <returns>指定されたインデックスのネットワークアダプタに対応するサブネットマスク</returns>
        public static string[] GetSubnetMask(uint index)
        {
            MethodBase Method; // call by debug log.
            Method = MethodBase.GetCurrentMethod();

            NcUtilLogger.Debug(Method, "NetworkInformation.GetSubnetMask - 開始");


            // ネットワークアダプタのIP情報を取得するために、検索オブジェクトを使用するため、Wqlクエリで取得を行います。
            ManagementObjectCollection order = mosNet.Get();


            // SubnetMask takes the IPSubnet array of the last IP-enabled row with this Index. The
            // Index cast has no guard, so a row whose Index has an unexpected type throws.
            string[] SubnetMask = null;
            int ipv4num = 0;
            //複数ネットワークアダプタを使用している場合を考慮し、全てのネットワーク情報を列挙して、オブジェクトのプロパティに指定のIndexを持つ物を探す。
            foreach (ManagementObject queryObj in order)
            {
                if ((uint)queryObj.Properties["Index"].Value == index)
                {
                    NcUtilLogger.Trace(Method, "NetworkInformation.GetSubnetMask - インデックスに対応するネットワークアダプタを検出しました。:{0}", index);
                    // IPセットは配列で定義されているため、Ipv6も含めている。v4のみでよいならソースのアクセスを変更する
                    SubnetMask = (string[])(queryObj.Properties["IPSubnet"].Value);
                }
            }

            //サブネットマスクが取得できなかったらnullを返す
            if (SubnetMask == null)
            {
                NcUtilLogger.Warning(Method, "NetworkInformation.GetSubnetMask - サブネットマスクを検出できませんでした。");

                NcUtilLogger.Trace(Method, "NetworkInformation.GetSubnetMask - 終了");
                return null;
            }


            //IPV4を足していく
            for (int j = 0; j < SubnetMask.Length; j++)
            {
                if (0 <= SubnetMask[j].ToString().IndexOf('.'))
                {
                    ipv4num++;
                }
            }

            if (ipv4num == 0)
            {
                NcUtilLogger.Warning(Method, "NetworkInformation.GetSubnetMask - IPv4を検出できませんでした。" );

                NcUtilLogger.Trace(Method, "NetworkInformation.GetSubnetMask - 終了");
                return null;
            }

            NcUtilLogger.Trace( Method, "NetworkInformation.GetSubnetMask - IPv4を検出:{0}", ipv4num);


            //テンポラリのサブネットマスク配列を作る
            string[] TempSubnetMask = new string[ipv4num];
            ipv4num = 0;
            //IPV4を配列に入れる
            for (int i = 0; i < SubnetMask.Length; i++)
            {
                if (0 <= SubnetMask[i].ToString().IndexOf('.')) // IPv6は非対応につきスルーする。
                {
                    NcUtilLogger.Trace(Method, "NetworkInformation.GetSubnetMask - IPv4 ⇒{0}", SubnetMask[i].ToString());
                    TempSubnetMask[ipv4num] = SubnetMask[i];
                    ipv4num++;
                }
            }

            NcUtilLogger.Debug(Method, "NetworkInformation.GetSubnetMask - 終了");
            //テンポラリの配列を返す
            return TempSubnetMask;
        }

        /// <summary>
        /// 指定されたインデックスのネットワークアダプタに対応するデフォルトゲートウェイを取得します(GetでIPv6を含むデフォルトゲートウェイを取得しIPv4で返却する)。
        /// </summary>
        /// <param name="index">ゲートウェイアドレスを取得したいアダプタのインデックス</param>
        /// <returns>指定されたインデックスのネットワークアダプタに対応するデフォルトゲートウェイ</returns>
        public static string[] GetDefaultGateWay(uint index)
        {
            MethodBase Method; // call by debug log.
            Method = MethodBase.GetCurrentMethod();
            NcUtilLogger.Debug(Method, "NetworkInformation.GetDefaultGateWay - 開始");

            // ネットワークアダプタのIP情報を取得するために、検索オブジェクトを使用するため、Wqlクエリで取得を行います。
            ManagementObjectCollection order = mosNet.Get();


            // GateWay takes DefaultIPGateway from the last matching IP-enabled row. If that value
            // is null, or no row matches, the method returns null below.
            string[] GateWay = null;
            int IPv4Length = 0;
            //複数ネットワークアダプタを使用している場合を考慮し、全てのネットワーク情報を列挙して、オブジェクトのプロパティに指定のIndexを持つ物を探す。
            foreach (ManagementObject queryObj in order)
            {
                if ((uint)queryObj.Properties["Index"].Value == index)
                {
                    NcUtilLogger.Trace( Method, "NetworkInformation.GetDefaultGateWay - インデックスに対応するネットワークアダプタを検出しました。:{0}", index);
                    GateWay = (string[])(queryObj.Properties["DefaultIPGateway"].Value);
                }
            }

            //デフォルトゲートウェイが取得できなかったらnullを返します
            if (GateWay == null)
            {
                NcUtilLogger.Warning(Method, "NetworkInformation.GetDefaultGateWay - デフォルトゲートウェイを取得できませんでした。");

                NcUtilLogger.Trace(Method, "NetworkInformation.GetDefaultGateWay - 終了");
                return null;
            }

            //IPV4を足していく
            for (int j = 0; j < GateWay.Length; j++)
            {
                if (GateWay[j].ToString().IndexOf(':') == -1) // IPv6をチェック
                {
                    IPv4Length++;
                }
            }
            if (IPv4Length == 0)
            {
                NcUtilLogger.Warning(Method, "NetworkInformation.GetDefaultGateWay - IPv4を検出できませんでした。" );

                NcUtilLogger.Trace(Method, "NetworkInformation.GetDefaultGateWay - 終了");
                return null;
            }

            NcUtilLogger.Trace( Method, "NetworkInformation.GetDefaultGateWay - IPv4を検出:{0}", IPv4Length);


            //テンポラリのデフォルトゲートウェイ配列を作る
            string[] TempGateWay = new string[IPv4Length];

            IPv4Length = 0;
            //IPV4を配列に入れる
            for (int i = 0; i < GateWay.Length; i++)
            {
                if (GateWay[i].ToString().IndexOf(':') == -1) // IPv6は非対応につきスルーする。
                {
                    NcUtilLogger.Trace(Method, "NetworkInformation.GetDefaultGateWay - IPv4 ⇒ " + GateWay[i].ToString());
                    TempGateWay[IPv4Length] = GateWay[i];
                    IPv4Length++;
                }
            }

            //IPv4のみの配列で書き換える
            GateWay = TempGateWay;

            NcUtilLogger.Debug(Method, "NetworkInformation.GetDefaultGateWay - 終了");

            //取ったデフォルトゲートウェイを返します。
            return GateWay;
        }

        // ----------------------------------------------------------------
        /// <summary>
        /// 指定したインデックスのネットワークアダプタ名を取得します。
        /// </summary>
        /// <param name="index">アダプタ名を取得したいアダプタのインデックス</param>
        /// <returns>アダプタ名</returns>
        public static string GetNetworkAdapterName(uint index)

        {

            MethodBase Method; // call by debug log.
            Method = MethodBase.GetCurrentMethod();
            NcUtilLogger.Debug(Method, "NetworkInformation.GetNetworkAdapterName - 開始");


            // ネットワークアダプタのIP情報を取得するために、検索オブジェクトを使用するため、Wqlクエリで取得を行います。
            ManagementObjectCollection order = mosNet.Get();


            // The Description of the last IP-enabled row with this Index is returned. null means
            // there was no such row or no description. The Index cast is unguarded and throws on
            // an unexpected type.
            string name = null;

            //複数ネットワークアダプタを使用している場合を考慮し、全てのネットワーク情報を列挙して、オブジェクトのプロパティに指定のIndexを持つ物を探す。
            foreach (ManagementObject queryObj in order)
            {
                if ((uint)queryObj.Properties["Index"].Value == index)
                {
                    NcUtilLogger.Trace(Method, "NetworkInformation.GetNetworkAdapterName - インデックスに対応するネットワークアダプタを検出しました。:{0}", index);
                    name = (string)(queryObj.Properties["Description"].Value);
                }
            }

            NcUtilLogger.Debug(Method, "NetworkInformation.GetNetworkAdapterName - 終了");

            return name;
        }
        // ----------------------------------------------------------------

        /// <summary>
        /// 指定したインデックスのネットワークアダプタに対応するDHCPサーバのIPアドレスを取得します。
        /// </summary>
        /// <param name="index">DHCPサーバアドレスを取得したいアダプタのインデックス</param>
        /// <returns>指定されたインデックスのネットワークアダプタに対応するDHCPサーバのIPアドレス</returns>
        public static string GetDHCPServerIP(uint index)
        {
            MethodBase Method; // call by debug log.
            Method = MethodBase.GetCurrentMethod();

            NcUtilLogger.Debug(Method, "NetworkInformation.GetDHCPServerIP - 開始");


            // ネットワークアダプタのIP情報を取得するために、検索オブジェクトを使用するため、Wqlクエリで取得を行います。
            ManagementObjectCollection order = mosNet.Get();


            // DHCPServer is a single string. It stays null when no IP-enabled row has this Index
            // or when WMI reports no DHCP server for the adapter.
            string DHCP_IP_Adress = null;

            //複数ネットワークアダプタを使用している場合を考慮し、全てのネットワーク情報を列挙して、オブジェクトのプロパティに指定のIndexを持つ物を探す。
            foreach (ManagementObject queryObj in order)
            {
                // queryObj["Index"] reads the same property as the Properties["Index"].Value used
                // elsewhere, and it is cast without a guard.
                if ((uint)queryObj["Index"] == index)
                {
                    NcUtilLogger.Trace(Method, "NetworkInformation.GetDHCPServerIP - インデックスに対応するネットワークアダプタを検出しました。:{0}", index);
                    DHCP_IP_Adress = (string)(queryObj.Properties["DHCPServer"].Value);
                }
            }

            if (DHCP_IP_Adress == null)
            {
                NcUtilLogger.Warning( Method, "NetworkInformation.GetDHCPServerIP - DHCPサーバのIPアドレスを取得できませんでした。" );
                NcUtilLogger.Trace(Method, "NetworkInformation.GetDHCPServerIP - 終了:null");
                return null;
            }

            // An address containing ':' counts as IPv6 and is dropped, so only IPv4 DHCP server
            // addresses are returned.
            if (DHCP_IP_Adress.ToString().IndexOf(':') != -1)
            {
                NcUtilLogger.Warning(Method, "NetworkInformation.GetDHCPServerIP - DHCPサーバのIPアドレスはIPv6なので取得しません。:{0}", DHCP_IP_Adress);
                NcUtilLogger.Trace(Method, "NetworkInformation.GetDHCPServerIP - 終了:null");
                return null;
            }

            NcUtilLogger.Debug(Method, "NetworkInformation.GetDHCPServerIP - 終了:{0}", DHCP_IP_Adress);


            return DHCP_IP_Adress;
        }


        /// <summary>
        /// 指定したインデックスのネットワークアダプタに対応するIP配布方式を取得します。
        /// </summary>
        /// <param name="index">IPアドレス配布方式を取得したいアダプタのインデックス</param>
        /// <returns>IPアドレス配布方式（DHCPまたはFixed）</returns>
        public static IPAddressConfigurationType GetIPAddressConfigurationType(uint index)
        {
            MethodBase Method; // call by debug log.
            Method = MethodBase.GetCurrentMethod();
            NcUtilLogger.Debug(Method, "NetworkInformation.GetIPAddressType - 開始");


            // Indexに指定されたネットワークカードの情報をWqlを用いて、検索オブジェクトに格納する。
            ManagementObjectCollection order = mosNet.Get();

            // Indexから一意なネットワークアダプタを選択し、IP配布方式を取得する。
            foreach (ManagementObject queryObj in order)
            {
                // The first IP-enabled row with this Index decides the result. Returning from
                // inside the loop means later rows are never read.
                if ((uint)queryObj["Index"] == index)
                {
                    NcUtilLogger.Trace(Method, "NetworkInformation.GetIPAddressType - インデックスに対応するネットワークアダプタを検出しました。:{0}", index);
                    // DHCPEnabled maps three ways: null gives None, true gives Dhcp and false
                    // gives Fixed.
                    object dhcpValue = queryObj.Properties["DHCPEnabled"].Value;

                    if (null == dhcpValue)
                    {
                        return IPAddressConfigurationType.None;
                    }

                    if ((bool)dhcpValue) 
                    {
                        return IPAddressConfigurationType.Dhcp;
                    }
                    return IPAddressConfigurationType.Fixed;
                }
            }

            NcUtilLogger.Debug(Method, "NetworkInformation.GetIPAddressType(不明)");
            // This result also covers an adapter that exists but has IP disabled, because only
            // IP-enabled rows are searched. None therefore does not tell a missing adapter apart
            // from a null DHCPEnabled.
            return IPAddressConfigurationType.None;
        }


        /// <summary>
        /// 指定したインデックスのネットワークアダプタに対応するDNSドメインを取得します。
        /// </summary>
        /// <param name="index">DNSドメインを取得したいNicのインデックス</param>
        /// <returns>指定されたインデックスのネットワークアダプタに対応するDNSドメイン</returns>
        public static string GetDnsDomain(uint index)
        {
            MethodBase Method; // call by debug log.
            Method = MethodBase.GetCurrentMethod();
            NcUtilLogger.Debug(Method, "NetworkInformation.GetDnsDomain - 開始");


            // Indexに指定されたネットワークカードの情報をWqlを用いて、検索オブジェクトに格納する。
            ManagementObjectCollection order = mosNet.Get();

            // Indexから一意なネットワークアダプタを選択し、DNSドメインを取得する。
            foreach (ManagementObject queryObj in order)
            {
                // The first IP-enabled row with this Index decides the result.
                if ((uint)queryObj["Index"] == index)
                {
                    NcUtilLogger.Trace(Method, "NetworkInformation.GetIPAddressType - インデックスに対応するネットワークアダプタを検出しました。:{0}", index);
                    object domain = queryObj.Properties["DNSDomain"].Value;

                    if (null == domain)
                    {
                        // A null DNSDomain and a missing adapter both give string.Empty, never
                        // null, so callers cannot tell the two cases apart from the result.
                        return string.Empty;
                    }

                    return (string)domain;
                }
            }

            NcUtilLogger.Debug(Method, "NetworkInformation.GetDnsDomain(不明)");
            return string.Empty;

        }

        /// <summary>
        /// 指定したインデックスのネットワークアダプタに対応する、DNSサーバのIPアドレスを取得します。
        /// </summary>
        /// <param name="index">DNSサーバアドレスを取得したいアダプタのインデックス</param>
        /// <param name="type">取得するDNSの種類を優先／代替で指定</param>
        /// <returns>指定されたインデックスのネットワークアダプタに対応するDNSサーバのIPアドレス</returns>
        public static string GetDNSAddress(uint index, DnsType type)
        {
            string dnsAdress = null;
            MethodBase Method; // call by debug log.
            Method = MethodBase.GetCurrentMethod();

            NcUtilLogger.Debug(Method, "NetworkInformation.GetDNSAddress - 開始");
            // Under DHCP only the preferred server is offered, so a request for the substitute
            // returns null before the address list is queried. This check runs its own WMI query
            // through GetIPAddressConfigurationType.
            if (GetIPAddressConfigurationType(index) == IPAddressConfigurationType.Dhcp && type == DnsType.Substitute)
            {
                NcUtilLogger.Information(Method, "NetworkInformation.GetDNSAddress - DHCP環境で代替DNSアドレスは取得できません。");
                return dnsAdress;
            }
            // ネットワークアダプタのIP情報を取得するために、検索オブジェクトを使用するため、Wqlクエリで取得を行います。
            ManagementObjectCollection order = mosNet.Get();

            // 複数ネットワークアダプタを使用している場合を考慮し、全てのネットワーク情報を列挙して、オブジェクトのプロパティに指定のIndexを持つ物を探す。
            foreach (ManagementObject queryObj in order)
            {
                if ((uint)queryObj["Index"] == index)
                {
                    string[] dnsServers = (string[])queryObj.Properties["DNSServerSearchOrder"].Value;
                    if (dnsServers != null && 0 <= (int)type && (int)type < dnsServers.Length)
                    {
                        dnsAdress = dnsServers[(int)type];
                    }
                    // The loop breaks after the first matching row, whether or not an address was
                    // found.
                    break;
                }
            }

            return dnsAdress;
        }

        /// <summary>
        /// このホストに割り当てられたIPアドレスを文字列の配列で返却します。ループバックアドレスは返却しない
        /// </summary>
        /// <returns>成功した場合は、IPアドレスの配列を返却する。存在しない場合や、IPアドレスの取得に失敗した場合は、nullを返却.
        /// </returns>
        public static string[] GetIPAdress()
        {
            // This overload always drops a lone loopback address, so a host whose only IPv4
            // address is 127.x gets null.
            return GetIPAdress(true);
        }

        /// <summary>
        /// このホストに割り当てられたIPアドレスを文字列の配列で返却します。
        /// </summary>
        /// <param name="isIgnoreLoopbackIP"> true : ループバックアドレスしか存在しない場合はnullを返却する。false : ループバックアドレスも返却する(自端末を示すlocalhostを返却する)</param>
        /// <returns>成功した場合は、IPアドレスの配列を返却する。存在しない場合や、IPアドレスの取得に失敗した場合は、nullを返却.
        /// </returns>
        public static string[] GetIPAdress(bool isIgnoreLoopbackIP)
        {
            MethodBase Method; // call by debug log.
            Method = MethodBase.GetCurrentMethod();

            NcUtilLogger.Information(Method, "★NetworkInformation.GetIPAdress - 開始");

            string HostName = null;
            try
            {
                // The local host name is the starting point. Its addresses come from the .NET
                // resolver, not from WMI, so this list can differ from the adapter rows the other
                // methods read.
                HostName = Dns.GetHostName();
            }
            catch (SocketException e)
            {
                // DNSにPing不可な文字列が設定されていた場合に発生
                NcUtilLogger.Error(Method, "NetworkInformation.GetIPAdress - ホスト名を解決することができませんでした。");
                NcUtilLogger.Write(e);
                return null;
            }

            if (HostName == null)
            {
                NcUtilLogger.Warning(Method, "NetworkInformation.GetIPAdress - ホスト名が取得できませんでした。");
                return null;
            }

            NcUtilLogger.Information(Method, "★NetworkInformation.GetIPAdress - ホスト名:{0}", HostName);

            IPAddress[] Ips = null;

            try
            {
                // Any exception from resolving the host name, not only SocketException, is logged
                // and turned into null.
                Ips = Dns.GetHostAddresses(HostName);
            }
            catch (Exception e)
            {
                NcUtilLogger.Error(Method, "NetworkInformation.GetIPAdress - ホスト名からIDアドレスを取得できませんでした。ホスト名:{0}", HostName);
                NcUtilLogger.Write(e);
                return null;
            }


            string[] IPAdress = null;
            ushort ActualIPv4Num = 0;

            // Every failure path returns null rather than an empty array, so a non-null result
            // always has at least one element.
            if (Ips.Length == 0)
            {
                NcUtilLogger.Warning(Method, "NetworkInformation.GetIPAdress - IPが取得できませんでした。");

                NcUtilLogger.Trace( Method, "NetworkInformation.GetIPAdress - 終了:null");
                return null;
            }

            // 接続できるIPv4があるかどうかの確認。
            foreach (IPAddress i in Ips)
            {
                // IPAddress.ToString() of an IPv6 address contains ':', so a string without ':' is
                // IPv4. The addresses are counted first and then copied into an exactly sized
                // array.
                if (i.ToString().IndexOf(':') == -1)  // IPv6チェック。
                {
                    ActualIPv4Num++;
                }
            }

            if (ActualIPv4Num == 0)
            {
                NcUtilLogger.Warning(Method, "NetworkInformation.GetIPAdress - IPv4を検出できませんでした。");

                NcUtilLogger.Trace( Method, "NetworkInformation.GetIPAdress - 終了:null");
                return null;
            }

            NcUtilLogger.Trace( Method, "NetworkInformation.GetIPAdress - IPv4を検出:{0}", ActualIPv4Num);

            // 接続できるIPv4がある場合は、検索してIPアドレス配列に格納する
            IPAdress = new string[ActualIPv4Num];
            ActualIPv4Num = 0;

            foreach (IPAddress i in Ips)
            {
                if (i.ToString().IndexOf(':') == -1)  // IPv6チェック。
                {
                    NcUtilLogger.Trace(Method, "NetworkInformation.GetIPAdress - IPv4 ⇒{0}", i.ToString());
                    IPAdress[ActualIPv4Num] = i.ToString();
                    ActualIPv4Num++;
                }
            }

            // ucn通信等において、ループバックアドレスしか存在しない(＝ネットワークが物理的に存在しないときの判定)場合にnullを返す
            if (isIgnoreLoopbackIP && IPAdress.Length == 1 && IPAdress[0].IndexOf("127.") == 0)
            {
                NcUtilLogger.Trace(Method, "NetworkInformation.GetIPAdress - 自端末を示すIPを検出したのでnullを返します。 ⇒{0}", IPAdress[0]);
                IPAdress = null;
            }


            NcUtilLogger.Debug(Method, "NetworkInformation.GetIPAdress - 終了");
            return IPAdress;
        }

        /// <summary>
        /// 無線LAN対応NICで指定されたものの状態を取得する。(ndisprot.sysのドライバでしか配布サーバのNIC状態が分からない為、この形になりました)
        /// </summary>
        /// <returns>指定された無線LAN対応NIC状態 検出できなかった場合は（Melvato.Util.NetworkInformation.NicStatus.HardwareNotPresent）返却</returns>
        public static NicStatus GetWirelessNicStatus()
        {
            MethodBase Method;
            Method = MethodBase.GetCurrentMethod();
            NcUtilLogger.Debug(Method, "NetworkInformation.GetWirelessNicStatus - 開始");

            // The status starts as HardwareNotPresent. That is also the result when no wireless
            // configuration is listed or when WMI raises ManagementException. Other exception
            // types pass to the caller.
            NicStatus enNicStatus = NicStatus.HardwareNotPresent;

            try
            {
                // Wireless adapters are listed from the ROOT\WMI namespace, and the catch below
                // handles any ManagementException from building or running these queries.
                ManagementObjectSearcher moSearcherAdapterList =
                    new ManagementObjectSearcher("ROOT\\WMI", "SELECT * FROM MSNdis_80211_Configuration");
                NcUtilLogger.Debug(Method, "NetworkInformation.GetWirelessNicStatus - 指定したWMIサービスとクエリでサーチャー生成（無線NIC取得用）完了");

                // WMIサービスから搭載されている全無線NICを取得
                ManagementObjectCollection moAdapterConfig = moSearcherAdapterList.Get();
                NcUtilLogger.Debug(Method, "NetworkInformation.GetWirelessNicStatus - 搭載されている全無線NIC取得完了");

                // 複数ネットワークアダプタを使用している場合を考慮し、全てのネットワーク情報を列挙して、オブジェクトプロパティに
                // 指定のネットワークカード名を持つ物を探し、対応するネットワークカードの状態を取得する。
                foreach (ManagementObject moAdapterConfigElement in moAdapterConfig)
                {
                    NcUtilLogger.Debug(Method, "NetworkInformation.GetWirelessNicStatus - 搭載されている全無線NIC分ループの先頭通過");

                    // The InstanceName of each wireless configuration is used to find the matching
                    // Win32_NetworkAdapter by Name. In the escaping below, backslashes are doubled
                    // before quotes get their backslash; the other order would double that added
                    // backslash too. Example: O'Net becomes O\'Net.
                    string strNicNmae = (string)moAdapterConfigElement.Properties["InstanceName"].Value;
                    NcUtilLogger.Debug(Method, "NetworkInformation.GetWirelessNicStatus - 無線NICの名前の取得：{0}", strNicNmae);

                    // WQLの文字列リテラルとして扱うため、エスケープする
                    string escapedNicName = (strNicNmae ?? string.Empty).Replace("\\", "\\\\").Replace("'", "\\'");

                    // WMIサービスからネットワークカードの状態を取得
                    ManagementObjectSearcher moSeracherNicStatus =
                         new ManagementObjectSearcher("ROOT\\CIMV2",
                                                      "SELECT * FROM Win32_NetworkAdapter WHERE NAME = '" + escapedNicName + "'");
                    NcUtilLogger.Debug(Method, "NetworkInformation.GetWirelessNicStatus - 指定したWMIサービスとクエリでサーチャー生成（NIC状態取得用）完了");

                    // A new searcher runs for each wireless adapter, and each returned row goes
                    // through the switch below.
                    ManagementObjectCollection moStatus = moSeracherNicStatus.Get();
                    NcUtilLogger.Debug(Method, "NetworkInformation.GetWirelessNicStatus - NICの状態取得完了");

                    foreach (ManagementObject moStatusElement in moStatus)
                    {
                        NcUtilLogger.Debug(Method, "NetworkInformation.GetWirelessNicStatus - NICの状態分ループの先頭通過");

                        // NetConnectionStatus is unboxed as UInt16 and then mapped code by code
                        // onto NicStatus.
                        UInt16 u16NicStatus = (UInt16)moStatusElement.Properties["NetConnectionStatus"].Value;

                        // Each row overwrites enNicStatus, so with several wireless adapters the
                        // row WMI returns last decides the result.
                        switch (u16NicStatus)
                        {
                            // 切断 ケーブル接続されていない等 or 電源ON/OFFできる無線AP接続してない
                            case 0:
                                NcUtilLogger.Information(Method, "NetworkInformation.GetWirelessNicStatus - NIC状態：切断");
                                enNicStatus = NicStatus.Disconnected;
                                break;
                            // 接続中
                            case 1:
                                NcUtilLogger.Information(Method, "NetworkInformation.GetWirelessNicStatus - NIC状態：接続中");
                                enNicStatus = NicStatus.Connecting;
                                break;
                            // 接続
                            case 2:
                                NcUtilLogger.Information(Method, "NetworkInformation.GetWirelessNicStatus - NIC状態：接続");
                                enNicStatus = NicStatus.Connected;
                                break;
                            // 切断中
                            case 3:
                                NcUtilLogger.Information(Method, "NetworkInformation.GetWirelessNicStatus - NIC状態：切断中");
                                enNicStatus = NicStatus.Disconnecting;
                                break;
                            // ハードウェアがない
                            case 4:
                                NcUtilLogger.Information(Method, "NetworkInformation.GetWirelessNicStatus - NIC状態：ハードウェアがない");
                                enNicStatus = NicStatus.HardwareNotPresent;
                                break;
                            // ハードウェアが無効
                            case 5:
                                NcUtilLogger.Information(Method, "NetworkInformation.GetWirelessNicStatus - NIC状態：ハードウェアが無効");
                                enNicStatus = NicStatus.HardwareDisabled;
                                break;
                            // ハードウェアが正しく動作していない
                            case 6:
                                NcUtilLogger.Information(Method, "NetworkInformation.GetWirelessNicStatus - NIC状態：ハードウェアが正しく動作していない");
                                enNicStatus = NicStatus.HardwareMalfunction;
                                break;
                            // メディアが切断されている
                            case 7:
                                NcUtilLogger.Information(Method, "NetworkInformation.GetWirelessNicStatus - NIC状態：メディアが切断されている");
                                enNicStatus = NicStatus.MediaDisconnected;
                                break;
                            // 認証中
                            case 8:
                                NcUtilLogger.Information(Method, "NetworkInformation.GetWirelessNicStatus - NIC状態：認証中");
                                enNicStatus = NicStatus.Authenticating;
                                break;
                            // 認証成功
                            case 9:
                                NcUtilLogger.Information(Method, "NetworkInformation.GetWirelessNicStatus - NIC状態：認証成功");
                                enNicStatus = NicStatus.AuthenticationSucceeded;
                                break;
                            // 認証失敗
                            case 10:
                                NcUtilLogger.Information(Method, "NetworkInformation.GetWirelessNicStatus - NIC状態：認証失敗");
                                enNicStatus = NicStatus.AuthenticationFailed;
                                break;
                            // アドレスが無効
                            case 11:
                                NcUtilLogger.Information(Method, "NetworkInformation.GetWirelessNicStatus - NIC状態：アドレスが無効");
                                enNicStatus = NicStatus.InvalidAddress;
                                break;
                            // 資格情報が必要
                            case 12:
                                NcUtilLogger.Information(Method, "NetworkInformation.GetWirelessNicStatus - NIC状態：資格情報が必要");
                                enNicStatus = NicStatus.CredentialsRequired;
                                break;
                            // 不明
                            default:
                                NcUtilLogger.Information(Method, "NetworkInformation.GetWirelessNicStatus - NIC状態：不明");
                                enNicStatus = NicStatus.Unknown;
                                // Codes above 12 map to Unknown.
                                break;
                        }
                    }
                }
            }
            catch (ManagementException)
            {
                NcUtilLogger.Information(Method, "NetworkInformation.GetWirelessNicStatus - ManagementExceptionキャッチにより、NIC状態：ハードウェアがないをセット");
                enNicStatus = NicStatus.HardwareNotPresent;
            }

            NcUtilLogger.Debug(Method, "NetworkInformation.GetWirelessNicStatus - 終了");
            return enNicStatus;
        }

        /// <summary>
        /// 有線NICが存在するかどうかを確認する
        /// </summary>
        /// <param name="isIgnoreLoopbackAddress">自端末を示すloopbackアドレスを対象外とするかをを指定する。</param>
        /// <returns>存在する場合は真、存在しない場合は偽</returns>
        public static bool HasNic(bool isIgnoreLoopbackAddress)
        {
            MethodBase method = MethodBase.GetCurrentMethod();

            try
            {
                // Any exception from the body, such as a bad policy value or a WMI failure, is
                // logged and turned into false, so callers never see an exception from this check.
                return HasNicBody(isIgnoreLoopbackAddress);
            }
            catch (Exception e)
            {
                NcUtilLogger.Error(method, "HasNic() NICの存在確認を行う処理でシステム例外が発生しました。NICが存在しない状態として処理します。");
                NcUtilLogger.Error(method, "HasNic() NICの存在確認処理で発生したエラーは{0}です。", e.Message);
                return false;
            }
        }

        /// <summary>
        /// NIC存在確認本体
        /// </summary>
        /// <param name="isIgnoreLoopbackAddress">自端末を示すloopbackアドレスを対象外とするかをを指定する。</param>
        /// <returns>NIC有効時はtrue 無効時はfalse</returns>
        private static bool HasNicBody(bool isIgnoreLoopbackAddress)
        {
            MethodBase method = MethodBase.GetCurrentMethod();

            NcUtilLogger.Debug(method, "HasNicBody() 処理を開始。");

            // The policy value must parse as a boolean, and true skips every other check.
            // bool.Parse throws on any other text, and HasNic then turns that into false.
            if (bool.Parse(NcUtilPolicy.GetValue("/Communication/Advanced/IgnoreHasNic")))
            {
                NcUtilLogger.Information(method, "HasNicBody() NICは常に有効なものとして処理を継続する。");
                return true;
            }
            
            string ipv4 = null;

            // The .NET resolver is the first source. WMI is used only as a fallback when the
            // resolver gives nothing usable.
            string[] ipAdresses = GetIPAdress(isIgnoreLoopbackAddress);
           
            bool usePHCPAdapter = false;

            // .Net APIで取得したIPをチェックし、localhostのみ（使用できると言えない）時はWMIから取得する
            if (ipAdresses == null)
            {
                NcUtilLogger.Trace(method, "HasNicBody() .Netで取得したIPアドレス配列がnullのため、WMIからの取得を行います。");
                usePHCPAdapter = true;
            }
            else if (ipAdresses.Length <= 1)
            {
                if (0 == ipAdresses[0].CompareTo("127.0.0.1"))
                {
                    if (isIgnoreLoopbackAddress)
                    {

                        NcUtilLogger.Trace(method, "HasNicBody() .Netで取得したIPアドレス配列が1つ且つ、ループバックアドレスのみのため、WMIからの取得を行います。");
                        usePHCPAdapter = true;
                    }
                    else
                    {
                        NcUtilLogger.Trace(method, "HasNicBody() .Netで取得したIPアドレス配列が1つ且つ、ループバックアドレスのみだが、ループバックアドレスも対象とするフラグが有効のため処理を継続します。");

                    }

                }
                
            }
            else
            {
                NcUtilLogger.Trace(method, "HasNicBody() .Netで取得したIPアドレス配列で処理を継続します。");
            }

            if (usePHCPAdapter)
            {
                uint[] indexArrray = GetNetworkAdapterIndex();

                // WMIから取得したindexからIPを取得できるか確認する
                if (indexArrray.Length == 0)
                {
                    NcUtilLogger.Error(method, "HasNicBody() NICのIndex情報が存在しません。");
                    return false;
                }
                List<string> tempIP = new List<string>();
               

                foreach (uint i in indexArrray)
                {
                    string[] curIp = GetNetworkAdapterIPAdress(i);

                    if (curIp != null)
                    {
                        foreach (string s in curIp) 
                        {
                            tempIP.Add(s);
                        }
                    }
                }

                if (tempIP.Count == 0)
                {
                    NcUtilLogger.Error(method, "HasNicBody() 該当するインデックスに関するIPアドレスが存在しません。");
                    return false;
                }

                // The addresses from WMI replace the resolver result for the final test.
                ipAdresses = tempIP.ToArray();
            }


            // ipv4を取得できるか確認する
            foreach (string i in ipAdresses)
            {
                // The first address without ':' is enough to report a NIC. If only IPv6 addresses
                // are present, the method returns false.
                if (i.IndexOf(':') == -1)
                {
                    NcUtilLogger.Trace(method, "HasNicBody() IPv4と判定されたため、対象とする。IP = {0}", i);
                    ipv4 = i;
                    break;
                }
            }

            if (ipv4 == null)
            {
                NcUtilLogger.Warning(method, "HasNicBody() 対象となるIPアドレスが見つからなかったため、エラーとして処理します。");
                return false;
            }

            return true;
        }
    }
}
