/*
 * Sends ICMP pings and Wake-on-LAN magic packets, and stores or reads this application's proxy
 * settings in the registry. The many SendMagicPacket overloads fill in what the caller left out
 * and pass down toward one private sender. Missing network address and mask come from GetSubnetIP,
 * which falls back to the first row of the Windows IPv4 address table read by
 * GetIPAddressFromIPTable. The IPv4 overload then ORs the address with the inverted mask to get
 * the broadcast address and sends one UDP datagram. Most public methods catch their own
 * exceptions, log them, and return false or null.
 */
using System;
using System.IO;
using System.ComponentModel;
using System.Reflection;
using System.Diagnostics;
using System.Runtime.InteropServices;
using Microsoft.VisualBasic;
using System.Net;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using Melvato.Util;

namespace Melvato.Util
{
    public static class NetworkUtil
    {
        /// <summary>
        /// Mirrors one row of the table that GetIpAddrTable fills: five 32-bit fields and two
        /// 16-bit fields, 24 bytes in all. Marshal.SizeOf of this struct is used as the step from
        /// one row to the next. dwAddr and dwMask hold the address in network byte order.
        /// </summary>
        private struct MIB_IPADDRROW
        {
            public Int32 dwAddr;
            public Int32 dwIndex;
            public Int32 dwMask;
            public Int32 dwBCastAddr;
            public Int32 dwReasmSize;
            public short unused1;
            public short unused2;
        }
       
        /// <summary>
        /// Win32 call that fills a caller-supplied buffer with the IPv4 address table and returns 0
        /// on success. GetIPAddressFromIPTable calls it twice: first to get the size, then to fill
        /// the buffer.
        /// </summary>
        [DllImport("iphlpapi.dll", SetLastError = true)]
        public static extern int GetIpAddrTable(IntPtr pIpAddrTable,
                                        ref int pdwSize, bool bOrder);


        /// <summary>
        ///  pingを送る
        /// </summary>
        /// <param name="target">送り先を示す文字列。IPアドレスでもホスト名でもいい</param>
        /// <returns>Pingの成否</returns>
        public static bool SendPing(string target)
        {
            // 引数に問題がある場合、処理を終了する
            if (StringUtil.IsNull(target)) { throw new ArgumentNullException("TargetName"); }

            // The argument check above runs outside the try, so its exception reaches the caller
            // instead of being logged and turned into false.
            MethodBase currentMethod = MethodInfo.GetCurrentMethod();
            bool isPingSuccess = false;
            System.Net.NetworkInformation.Ping pingSender = new System.Net.NetworkInformation.Ping();

            try
            {
                NcUtilLogger.Debug(currentMethod, "[NetUtil] Ping {0}", target);
                // Blocks until a reply arrives or the default timeout expires. A host name is
                // resolved first, and failures come back as the exceptions caught below.
                PingReply reply = pingSender.Send(target);

                //NullreferenceExceptionに対処
                if (reply == null)
                {
                    NcUtilLogger.Warning(currentMethod, "[NetUtil] {0}: Ping送信に失敗 (Reply is null.)", target);
                    return false;
                }


                // Only IPStatus.Success counts. Statuses such as TimedOut or
                // DestinationHostUnreachable are logged at Trace level and give false.
                if (reply.Status == System.Net.NetworkInformation.IPStatus.Success)
                {
                    // Options can be null, so the TTL is logged as 0 in that case rather than
                    // dereferencing it.
                    NcUtilLogger.Trace(currentMethod, "[NetUtil] Reply from {0}:bytes={1} time={2}ms TTL={3}", reply.Address, reply.Buffer.Length, reply.RoundtripTime, reply.Options == null ? 0 : reply.Options.Ttl);
                    isPingSuccess = true;
                }
                else { NcUtilLogger.Trace(currentMethod, "[NetUtil] {0}: Ping送信に失敗 ({1})", target, reply.Status); }

                return isPingSuccess;
            }
            catch (NotSupportedException ex) { NcUtilLogger.Trace(currentMethod, "[NetUtil] SendPing({0}) NotSupportedException: {1}", target, ex.Message); }
            catch (PingException ex) { NcUtilLogger.Trace(currentMethod, "[NetUtil] SendPing({0}) PingException: {1}", target, ex.Message); }
            catch (SocketException ex) { NcUtilLogger.Trace(currentMethod, "[NetUtil] SendPing({0}) SocketException: {1}", target, ex.Message); }
            catch (ObjectDisposedException ex) { NcUtilLogger.Trace(currentMethod, "[NetUtil] SendPing({0}) ObjectDisposedException: {1}", target, ex.Message); }
            catch (Exception ex)
            {
                // Exceptions not listed above are logged as a warning along with the full
                // exception, and the method then falls through to return false.
                NcUtilLogger.Warning(currentMethod, "[NetUtil] SendPing({0}) {1}: {2}", target, StringUtil.GetClassName(ex), ex.Message);
                NcUtilLogger.Write(ex);
            }
            finally
            {
                // PingクラスのDisposeメソッドをから例外が発生した時のエラー処理.
                try { 
                    // A failure while disposing is swallowed, so cleanup never replaces the
                    // method's own return value or exception.
                    pingSender.Dispose(); 
                }
                catch (Exception ) 
                { 
                    
                }
            }

            // Reached only after one of the catch blocks ran.
            return false;
        }

        /// <summary>
        /// WakeOn Lan用のマジックパケットを送信する
        /// </summary>
        /// <param name="macAddr">送信先のMACアドレス</param>
        /// <returns>正常に送信できたかどうか(可能であるかどうか)</returns>
        public static bool SendMagicPacket(MacAddress macAddr)
        {
            // Passing null for both address and mask makes GetSubnetIP use the first row of the
            // local IP table.
            return SendMagicPacket(macAddr, null, null);
        }

        /// <summary>
        /// WakeOn Lan用のマジックパケットを送信する
        /// </summary>
        /// <param name="macAddr">送信先のMACアドレス</param>
        /// <param name="port">送信先のポート</param>
        /// <returns>正常に送信できたかどうか(可能であるかどうか)</returns>
        public static bool SendMagicPacket(MacAddress macAddr, int port)
        {
            // Same local-table fallback as above, but sent to the caller's port.
            return  SendMagicPacket(macAddr, null, null, port);
        }

        /// <summary>
        /// WakeOn Lan用のマジックパケットを送信する
        /// </summary>
        /// <param name="macAddr">送信先のMACアドレス</param>
        /// <param name="netAddr">ネットワークアドレス</param>
        /// <param name="subnetMask">サブネットマスク</param>
        /// <returns>正常に送信できたかどうか(可能であるかどうか)</returns>
        public static bool SendMagicPacket(MacAddress macAddr, Ipv4Address netAddr, Ipv4Address subnetMask)
        {
            // Port 7 is the default used by every overload that takes no port.
            return SendMagicPacket(macAddr, netAddr, subnetMask, 7);
        }

        /// <summary>
        /// WakeOn Lan用のマジックパケットを送信する
        /// </summary>
        /// <param name="macAddr">送信先のMACアドレス</param>
        /// <param name="netAddr">ネットワークアドレス</param>
        /// <param name="subnetMask">サブネットマスク</param>
        /// <param name="port">送信ポート</param>
        /// <returns>正常に送信できたかどうか(可能であるかどうか)</returns>
        public static bool SendMagicPacket(MacAddress macAddr, Ipv4Address netAddr, Ipv4Address subnetMask,int port)
        {
            MethodBase currentMethod = MethodInfo.GetCurrentMethod();

            try
            {
                // IPアドレスサブネットの取得
                IPAddress[] addr = GetSubnetIP(netAddr, subnetMask);
                // Either element may be null when the lookup failed. The call below then throws
                // inside its own try, which logs the error and returns false.
                IPAddress broadNetAddr = addr[0];
                IPAddress broadSubnetMask = addr[1];

                byte[] tByteMacAddr = macAddr.GetbyteMacAddress();

                // pactet生成、送信
                try
                {
                    // This outer overload logs failures twice only if the inner call throws. The
                    // inner IPAddress overload normally logs and returns false itself.
                    return NetworkUtil.SendMagicPacket(tByteMacAddr, broadNetAddr, broadSubnetMask,port);
                }
                catch (Exception e)
                {
                    //ロガー出力
                    NcUtilLogger.Error(currentMethod, "引数の受け渡しに失敗しました。{0}", e.ToString());
                }
            }
            catch (Exception e)
            {
                //ロガー出力
                NcUtilLogger.Error(currentMethod, "必要な値の取得に失敗しました。{0}", e.ToString());
            }
            return false;
            
        }

        ///<summary>
        /// IPアドレスとサブネットマスクからネットワーク上の
        /// ブロードキャストアドレスを求める
        ///</summary>
        /// <param name="netAddr">ネットワークアドレス</param>
        /// <param name="subnetMask">サブネットマスク</param>
        public static IPAddress[] GetSubnetIP(Ipv4Address netAddr, Ipv4Address subnetMask)
        {
            // Works out the address and mask to use for a broadcast. Each null argument is
            // replaced separately by row 0 of the local IP table. For example, a given address
            // with a null mask yields that address paired with the local mask.
            MethodBase currentMethod = MethodInfo.GetCurrentMethod();

            IPAddress broadNetAddr = null;
            IPAddress broadSubnetMask = null;
            
            try
            {
                // The table is read even when both arguments are supplied. If that read throws,
                // the catch below leaves both results null.
                string[] ipFind = GetIPAddressFromIPTable();
                if (netAddr == null && subnetMask == null)
                {
                    broadNetAddr = IPAddress.Parse(ipFind[0]);
                    broadSubnetMask = IPAddress.Parse(ipFind[1]);
                }
                

                // A caller-supplied value always wins over the table value.
                if (netAddr == null)
                {
                    broadNetAddr = IPAddress.Parse(ipFind[0]);
                }
                else
                {
                    broadNetAddr = netAddr.GetAddress();
                }


                //======================================以下サブネットマスク========================

                if (subnetMask == null)
                {
                    broadSubnetMask = IPAddress.Parse(ipFind[1]);
                }
                else
                {
                    broadSubnetMask = subnetMask.GetAddress();
                }
                

            }
            catch (Exception e)
            {
               //ロガー出力
                NcUtilLogger.Error(currentMethod, "必要な値の取得に失敗しました。{0}", e.ToString());
            }

            // Always a two-element array of {address, mask}. An element is null when it could not
            // be determined.
            return new IPAddress[]{ broadNetAddr, broadSubnetMask };
        }


        /// <summary>
        /// WakeOn Lan用のマジックパケットを送信する
        /// </summary>
        /// <param name="macAddr">送信先機器のMACアドレス</param>
        /// <param name="netAddr">送信先のIPアドレス</param>
        /// <param name="subnetMask">送信先のサブネットマスク</param>
        /// <returns>正常に送信できたかどうか(可能であるかどうか)</returns>
        public static bool SendMagicPacket(string macAddr, string netAddr, string subnetMask)
        {
            MethodBase currentMethod = MethodInfo.GetCurrentMethod();

            try
            {
                //byteに変換
                //ネットアドレスとサブネットマスクからブロードキャストアドレスを求める
                //pactet生成、送信
                return NetworkUtil.SendMagicPacket(NetworkUtil.CastByte(macAddr), IPAddress.Parse(netAddr), IPAddress.Parse(subnetMask));
            }
            catch (Exception e)
            {
                //ロガー出力
                NcUtilLogger.Error(currentMethod, "引数の受け渡しに失敗しました。{0}", e.ToString());
            }

            return false;
        }

        /// <summary>
        /// MACアドレスから送信用の値に変換する
        /// </summary>
        /// <param name="macAddr">返還するMACアドレス(例：""00-11-22-33-44-55"")</param>
        /// <returns>変換されたバイト配列</returns>
        public static byte[] CastByte(string macAddr)
        {
            MethodBase currentMethod = MethodInfo.GetCurrentMethod();
            // The result is always exactly 6 bytes, whatever the input.
            byte[] tByteMacAddr = new byte[6];

            try
            {
                int i = 0;
                // Accepts ':' or '-' separators, so both "00-11-22-33-44-55" and the GetMacString
                // form "00:11:22:33:44:55" give {0x00,0x11,0x22,0x33,0x44,0x55}. A seventh part
                // causes an index exception, and a non-hex part causes a format exception. Both
                // are logged, and the bytes filled so far are kept while the rest stay 0.
                foreach (string hexValue in macAddr.Split(new Char[] { ':', '-' }))
                {
                    // The parse yields an Int32 and the cast keeps only the low byte, so "1FF"
                    // becomes 0xFF.
                    tByteMacAddr[i] = (byte)Convert.ToInt32(hexValue, 16);
                    i++;
                }
            }
            catch (Exception e)
            {
                //ロガー出力
                NcUtilLogger.Error(currentMethod, "バイト型への変換に失敗しました。{0}", e.ToString());
            }
            return tByteMacAddr;
        }

        /// <summary>
        /// WakeOn Lan用のマジックパケットを送信する
        /// </summary>
        /// <param name="macAddr">送信先機器のMACアドレス</param>
        /// <param name="netAddr">送信先のIPアドレス</param>
        /// <param name="subnetMask">送信先のサブネットマスク</param>
        /// <returns>正常に送信できたかどうか(可能であるかどうか)</returns>
        public static bool SendMagicPacket(Byte[] macAddr, string netAddr, string subnetMask)
        {
            MethodBase currentMethod = MethodInfo.GetCurrentMethod();

            try
            {
                //ネットアドレスとサブネットマスクからブロードキャストアドレスを求める
                //pactet生成、送信
                return NetworkUtil.SendMagicPacket(macAddr, IPAddress.Parse(netAddr), IPAddress.Parse(subnetMask));
            }
            catch (Exception e)
            {
                //ロガー出力
                NcUtilLogger.Error(currentMethod, "引数の受け渡しに失敗しました。{0}", e.ToString());
            }

            return false;
        }

        /// <summary>
        /// WakeOn Lan用のマジックパケットを送信する
        /// </summary>
        /// <param name="macAddr">送信先のMACアドレス</param>
        /// <param name="netAddr">送信先のIPアドレス</param>
        /// <param name="subnetMask">送信先のサブネットマスク</param>
        /// <returns>正常に送信できたかどうか(可能であるかどうか)</returns>
        public static bool SendMagicPacket(Byte[] macAddr, IPAddress netAddr, IPAddress subnetMask)
        {
            // Uses the same default port 7 as the MacAddress overloads.
            return SendMagicPacket(macAddr, netAddr, subnetMask, 7);
        }

        /// <summary>
        /// WakeOn Lan用のマジックパケットを送信する
        /// </summary>
        /// <param name="macAddr">送信先のMACアドレス</param>
        /// <param name="netAddr">送信先のIPアドレス</param>
        /// <param name="subnetMask">送信先のサブネットマスク</param>
        /// <param name="port">マジックパケットを送信ポート</param>
        /// <returns>正常に送信できたかどうか(可能であるかどうか)</returns>
        public static bool SendMagicPacket(Byte[] macAddr, IPAddress netAddr, IPAddress subnetMask, int port)
        {
            MethodBase currentMethod = MethodInfo.GetCurrentMethod();
            try
            {
                // BitConverter reads the four octets as they are stored. On little-endian hosts
                // the first octet lands in the low byte, which is the same order IPAddress(long)
                // uses when building the result.
                UInt32 ip = BitConverter.ToUInt32(netAddr.GetAddressBytes(), 0);
                UInt32 mask = BitConverter.ToUInt32(subnetMask.GetAddressBytes() , 0);
                UInt32 broad = ip | mask ^ UInt32.MaxValue ;

                //ブロードキャストアドレスを求める
                return NetworkUtil.SendMagicPacket(new IPAddress(broad), macAddr, port);
            }
            catch (Exception e)
            {
                NcUtilLogger.Error(currentMethod, "引数の受け渡しに失敗しました。{0}", e.ToString());
            }

            return false;
        }
        
        /// <summary>
        /// WakeOn Lan用のマジックパケットを送信する
        /// </summary>
        /// <param name="broad">送信先のブロードキャストアドレス</param>
        /// <param name="macAddr">送信先のMACアドレス</param>
        /// <param name="port">マジックパケットを送信ポート</param>
        /// <returns>正常に送信できたかどうか(可能であるかどうか)</returns>
        private static bool SendMagicPacket(string broad, Byte[] macAddr, int port)
        {

            // Parses the broadcast address text and hands it to the IPAddress overload below.
            MethodBase currentMethod = MethodInfo.GetCurrentMethod();
            try
            {
                return NetworkUtil.SendMagicPacket(IPAddress.Parse(broad), macAddr, port);
            }
            catch (Exception e)
            {
                NcUtilLogger.Error(currentMethod, "引数の受け渡しに失敗しました。{0}", e.ToString());
            }

            return false;
        }

        /// <summary>
        /// WakeOn Lan用のマジックパケットを送信する
        /// </summary>
        /// <param name="broad">送信先のブロードキャストアドレス</param>
        /// <param name="macAddr">送信先のMACアドレス</param>
        /// <param name="port">マジックパケットを送信ポート</param>
        /// <returns>正常に送信できたかどうか(可能であるかどうか)</returns>
        private static bool SendMagicPacket(IPAddress broad, Byte[] macAddr, int port)
        {

            MethodBase currentMethod = MethodInfo.GetCurrentMethod();
            try
            {
                //MACアドレス6バイト分の値を255にする
                Byte[] packet = null;
                // Builds the magic packet: six 0xFF bytes, then the MAC repeated 16 times. A
                // 6-byte MAC gives 6 + 16*6 = 102 bytes. The MAC length is not checked, so it is
                // repeated exactly as given.
                using (MemoryStream mst = new MemoryStream())
                {
                    //MagicPacketを作成
                    for (int i = 0; i < 6; i++) mst.WriteByte((byte)0xff);
                    for (int i = 0; i < 16; i++) mst.Write(macAddr, 0, macAddr.Length);
                    packet = mst.ToArray();
                }

                UdpClient dst = new UdpClient();
                // Without broadcast enabled, sending to a broadcast address fails with a
                // SocketException.
                dst.EnableBroadcast = true;
                // true means only that the datagram was handed to the socket. Nothing here
                // confirms that the target woke up.
                dst.Send(packet, packet.Length, new IPEndPoint(broad, port));

                //指定ロガーのログ出力レベルに出力レベルが「Debug」以下が含まれていれば
                if (NcUtilLogger.Valid(LogKind.Debug))
                {
                    // Checking the log level first avoids building the hex strings when Debug
                    // output is off.
                    NcUtilLogger.Debug(currentMethod, "SendMagicPacket: {0} {1}", ByteUtil.ToHexString(broad.GetAddressBytes()), ByteUtil.ToHexString(macAddr));
                }

                return true;
            }
            catch (Exception e)
            {
                NcUtilLogger.Error(currentMethod, "マジックパケットの送信に失敗しました。{0}", e.ToString());
            }

            return false;
        }

        /// <summary>
        /// Int32の値をIPADDRESSに変換
        /// </summary>
        /// <returns>変換された文字列</returns>
        private static String IPToString(Int32 ipaddr)
        {
            return ((ipaddr >> 24) & 0xFF) + "." +
                ((ipaddr >> 16) & 0xFF) + "." +
                ((ipaddr >> 8) & 0xFF) + "." +
                (ipaddr & 0xFF);

        }

        /// <summary>
        /// IPアドレスの取得
        /// </summary>
        /// <returns>取得したIPアドレス、サブネットマスク</returns>
        public static string[] GetIPAddressFromIPTable()
        {
            // Returns {address, mask} as dotted strings for row 0 of the IPv4 address table. It
            // returns null when the table has no rows, and throws Win32Exception when the fill
            // call fails.
            MethodBase currentMethod = MethodInfo.GetCurrentMethod();
            IntPtr pIpAddrTable = IntPtr.Zero;

            int dwSize = 0;
            // With a null buffer and a size of 0, the call only writes the required buffer size
            // into dwSize. Its return code is not checked.
            int result = GetIpAddrTable(IntPtr.Zero, ref dwSize, false);
            pIpAddrTable = Marshal.AllocHGlobal(dwSize);
            result = GetIpAddrTable(pIpAddrTable, ref dwSize, false);
            // Any non-zero code becomes a Win32Exception that propagates to the caller;
            // GetSubnetIP catches it.
            if (result != 0)
            {
                throw new System.ComponentModel.Win32Exception(result);
            }
            int rowSize = Marshal.SizeOf(typeof(MIB_IPADDRROW));
            int i = 0;
            // The buffer starts with a 32-bit row count, and the rows follow at offset 4.
            int cntIPRow = Marshal.ReadInt32(pIpAddrTable);
            IntPtr currentAddr = new IntPtr(pIpAddrTable.ToInt64() + 4);
            String[] allIPAddrs = new String[cntIPRow];
            String[] allIPSubnets = new String[cntIPRow];
            for (i = 0; i < cntIPRow; i++)
            {
                MIB_IPADDRROW ipRow = (MIB_IPADDRROW)Marshal.PtrToStructure(currentAddr,
                                                                typeof(MIB_IPADDRROW));
                // Converts to host order first so that IPToString's shifts take the first octet
                // from the top byte.
                allIPAddrs[i] = IPToString(IPAddress.NetworkToHostOrder(ipRow.dwAddr));
                allIPSubnets[i] = IPToString(IPAddress.NetworkToHostOrder(ipRow.dwMask));
                currentAddr = new IntPtr(currentAddr.ToInt64() + rowSize);
            }

            if (pIpAddrTable != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(pIpAddrTable);
            }

            try
            {
                //0番目の値をプライベートIPとして返す
                String addAll;
                // Only row 0 is returned, in the order GetIpAddrTable produced with bOrder false.
                // An empty table makes this index throw, and the catch below turns that into null.
                addAll = allIPAddrs[0];
                return new String[] {addAll, allIPSubnets[0] };
            }
            catch (Exception e)
            {
                //ロガー出力
                NcUtilLogger.Error(currentMethod, "IPアドレス、サブネットマスクの取得に失敗しました。{0}", e.ToString());
                return null;
            }
            
        }

        /// <summary>
        /// このアプリケーションに保存されたプロキシパスワードを取得
        /// </summary>
        public static string GetMyProxyPassword()
        {
            // Reads the binary value written by SetProxyInfo, decodes it as UTF-16 text, and
            // passes it to NcCoding.DecryptOfStringAes128. A missing or zero-length value gives
            // null. A registry error is logged and also gives null.
            String passwd = null;
            try
            {
                byte[] res = RegistryUtil.GetBinary(RegistryUtil.Hkey.LOCAL_MACHINE, NcUtilEnvironment.GetAppRegistry(), "ProxyPassword");
                if (null == res || 0 == res.Length) return null;

                passwd = System.Text.Encoding.Unicode.GetString(res);
            }
            catch (Exception e)
            {
                //ロガー出力
                NcUtilLogger.Error(MethodInfo.GetCurrentMethod(), "GetMyProxyPassword() レジストリからプロキシ情報を取得する処理において例外が発生。例外：{0}", e.Message);
            }
            if (null == passwd) return null;
            return Melvato.Util.Security.NcCoding.DecryptOfStringAes128(passwd);
        }

        /// <summary>
        /// このアプリケーション独自のプロキシ設定を保存
        /// </summary>
        public static bool SetProxyInfo(bool isUseProxy, string proxyHost, int proxyPort, string userName, string userPassword)
        {
            // Stores the UseIE flag as 0.
            return SetProxyInfo(isUseProxy, false, proxyHost, proxyPort, userName, userPassword);
        }
        public static bool SetProxyInfo(bool isUseProxy,bool isIE, string proxyHost, int proxyPort, string userName, string userPassword)
        {
            // Writes the six proxy values under the application's key in HKEY_LOCAL_MACHINE.
            // Booleans are stored as DWORD 1 or 0, and null or empty strings are stored as empty
            // strings. If any write throws, the result is false and the values already written
            // stay in place.
            Boolean result = false;
            try
            {
                byte[] nullBytes = new byte[0];
                string regPath = NcUtilEnvironment.GetAppRegistry();
                RegistryUtil.SetDword(RegistryUtil.Hkey.LOCAL_MACHINE, regPath, "UseProxy", (uint)(isUseProxy ? 1 : 0));
                RegistryUtil.SetDword(RegistryUtil.Hkey.LOCAL_MACHINE, regPath, "UseIE", (uint)(isIE ? 1 : 0));
                RegistryUtil.SetString(RegistryUtil.Hkey.LOCAL_MACHINE, regPath, "ProxyURL", (string.IsNullOrEmpty(proxyHost) ? string.Empty : proxyHost));
                // The int is cast to uint, so a negative port such as -1 is stored as 4294967295.
                RegistryUtil.SetDword(RegistryUtil.Hkey.LOCAL_MACHINE, regPath, "ProxyURLPort", (uint)proxyPort);
                RegistryUtil.SetString(RegistryUtil.Hkey.LOCAL_MACHINE, regPath, "ProxyUser", (string.IsNullOrEmpty(userName) ? string.Empty : userName));
                // The password is encrypted, and the resulting string is stored as UTF-16 bytes,
                // which is the inverse of GetMyProxyPassword. An empty password is stored as a
                // zero-length value, which GetMyProxyPassword reads back as null.
                RegistryUtil.SetBinary(RegistryUtil.Hkey.LOCAL_MACHINE, regPath, "ProxyPassword", (string.IsNullOrEmpty(userPassword) ? nullBytes : System.Text.Encoding.Unicode.GetBytes(Melvato.Util.Security.NcCoding.EncryptOfStringAes128(userPassword))));
                result = true;
            }
            catch (Exception e)
            {
                //ロガー出力
                NcUtilLogger.Error(MethodInfo.GetCurrentMethod(), "SetProxyInfo() プロキシ情報の設定に失敗。結果：{0}", e.ToString());
            }
            return result;

        }
        

    }   //-- class
}
