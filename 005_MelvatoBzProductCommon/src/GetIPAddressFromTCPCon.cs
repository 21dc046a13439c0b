using Melvato.Common;
using Melvato.Util;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Melvato.BzProduct.Common
{
    /// <summary>
    /// ポート利用状態を取得する
    /// </summary>
    internal static class GetIPAddressFromTCPCon
    {
        /// <summary>
        /// Members are passed to the native call by position, so their order must not change;
        /// TCP_TABLE_OWNER_PID_ALL is the sixth member and so has the value 5.
        /// </summary>
        private enum TCP_TABLE_CLASS
        {
            TCP_TABLE_BASIC_LISTENER,
            TCP_TABLE_BASIC_CONNECTIONS,
            TCP_TABLE_BASIC_ALL,
            TCP_TABLE_OWNER_PID_LISTENER,
            TCP_TABLE_OWNER_PID_CONNECTIONS,
            TCP_TABLE_OWNER_PID_ALL,
            TCP_TABLE_OWNER_MODULE_LISTENER,
            TCP_TABLE_OWNER_MODULE_CONNECTIONS,
            TCP_TABLE_OWNER_MODULE_ALL
        }

        /// <summary>
        /// Marshalled directly from native memory, so the field order and the 4-byte int size must
        /// match the native row: six fields, 24 bytes per row, a size the row walk relies on.
        /// </summary>
        public struct MIB_TCPROW_OWNER_PID
        {
            //状態
            public int State;
            //ローカルIPアドレス
            public int LocalAddr;
            //ローカルIPポート
            public int LocalPort;
            //RemoteIPアドレス
            public int RemoteAddr;
            //RemoteIPポート
            public int RemotePort;
            //プロセスID
            public int OwningPid;
        }

        /// <summary>
        /// Returns 0 on success; when the buffer is missing or too small, it writes the required
        /// size into pdwSize instead of filling the table.
        /// </summary>
        [DllImport("iphlpapi.dll")]
        private static extern int GetExtendedTcpTable(IntPtr pTcpTable, ref int pdwSize, bool bOrder, uint ulAf, TCP_TABLE_CLASS TableClass, int Reserved);

        /// <summary>
        /// Indexed directly by a row's State value, so the blank entry at 0 keeps 1 as CLOSED, 5 as
        /// ESTABLISHED and 12 as DELETE_TCB.
        /// </summary>
        public static string[] StateStrings = { 
            "",
            "CLOSED", 
            "LISTENING",
            "SYN_SENT",
            "SYN_RCVD",
            "ESTABLISHED", 
            "FIN_WAIT1",
            "FIN_WAIT2", 
            "CLOSE_WAIT",
            "CLOSING",
            "LAST_ACK",
            "TIME_WAIT",
            "DELETE_TCB"
        };

        /// <summary>
        /// PIDからIPv4アドレスを取得する
        /// </summary>
        /// <param name="pid">プロセスID</param>
        /// <returns>IPv4アドレス</returns>
        public static string GetIpAddress(int pid)
        {
            // Stays empty unless a single consistent address is found, so every failure path
            // returns an empty string.
            string ret = "";
            NcLogger.Information(System.Reflection.MethodInfo.GetCurrentMethod(), "GetIpAddress call from PID {0}", pid.ToString());
            int bufferSize = 0;
            uint TCPTableOwnerPidAll = (uint)TCP_TABLE_CLASS.TCP_TABLE_OWNER_PID_ALL;
            uint AF_INET = 2;    // IP_v4
            List<string> list = new List<string>();
            // ネイティブ コードのメモリを割り当てる
            IntPtr tcpTableRecordsPtr = IntPtr.Zero;

            try
            {
                // Sizing call: its return value is ignored, and only the size written into
                // bufferSize is used to allocate the buffer.
                GetExtendedTcpTable(IntPtr.Zero, ref bufferSize, true, AF_INET, (TCP_TABLE_CLASS)TCPTableOwnerPidAll, 0);
                tcpTableRecordsPtr = Marshal.AllocCoTaskMem(bufferSize);
                // Any nonzero result, for example when the table grew after the sizing call, skips
                // parsing, so the list stays empty and the method returns an empty string.
                if (GetExtendedTcpTable(tcpTableRecordsPtr, ref bufferSize, true, AF_INET, (TCP_TABLE_CLASS)TCPTableOwnerPidAll, 0) == 0)
                {
                    // tcpRecordCount
                    int tcpRecordCount = Marshal.ReadInt32(tcpTableRecordsPtr);

                    // 捕捉したポートのリスト
                    IntPtr tcpTableRecordPtr = new IntPtr(tcpTableRecordsPtr.ToInt64() + 4);
                    // The buffer starts with a 4-byte row count, and the rows follow it back to
                    // back, which is why reading starts at offset 4.
                    for (int i = 0; i < tcpRecordCount; i++)
                    {
                        // Copies one row out of native memory; any change to the copy does not
                        // touch the buffer.
                        MIB_TCPROW_OWNER_PID tcpRow = (MIB_TCPROW_OWNER_PID)Marshal.PtrToStructure(tcpTableRecordPtr, typeof(MIB_TCPROW_OWNER_PID));
                        if (tcpRow.RemoteAddr == 0)
                        {
                            //RemotePortは信頼できないので0にする(なぜかnetwork byte orderに変換しない)
                            tcpRow.RemotePort = 0;
                        }
                        // Advances by the managed struct size (24 bytes) to the next row before
                        // filtering, so rows that are skipped still move the pointer on.
                        tcpTableRecordPtr = new IntPtr(tcpTableRecordPtr.ToInt64() + Marshal.SizeOf(typeof(MIB_TCPROW_OWNER_PID)));

                        // エージェントが利用しているローカルIPアドレス(ループバック・未指定以外)なら格納
                        if (tcpRow.OwningPid == pid && (!ipstr(tcpRow.LocalAddr).Equals("127.0.0.1")) && (!ipstr(tcpRow.LocalAddr).Equals("0.0.0.0")))
                        {
                            // StateStrings[5]→接続状態ESTABLISHED
                            // StateStrings[6]→接続状態FIN_WAIT1
                            // StateStrings[7]→接続状態FIN_WAIT2
                            if( 
                                (StateStrings[tcpRow.State].CompareTo(StateStrings[5]) == 0) ||
                                (StateStrings[tcpRow.State].CompareTo(StateStrings[6]) == 0) ||
                                (StateStrings[tcpRow.State].CompareTo(StateStrings[7]) == 0)
                              )
                            {
                                // The same address can be added many times, once per matching
                                // connection; duplicates are harmless because only equality is
                                // checked afterwards.
                                list.Add(ipstr(tcpRow.LocalAddr));
                            }
                        }
                    }
                }

                // BzAgentが利用しているIPアドレスが見つかったら
                if (list.Count > 0)
                {
                    // 利用IPアドレスに1つ目に見つかった要素を代入
                    string t = list[0];
                    // Every entry must equal the first. Two matching rows with the same address
                    // return that address, while two different addresses log a warning and return
                    // empty, because the process is not tied to one address.
                    foreach (string l in list)
                    {
                        if (t.CompareTo(l) != 0)
                        {
                            NcLogger.Warning(System.Reflection.MethodInfo.GetCurrentMethod(), "BzAgent(PID {0})が利用しているIPv4アドレスが複数存在。", pid);
                            t = "";
                            break;
                        }
                    }

                    // Reached only when no exception occurred; a thrown exception leaves ret
                    // empty.
                    ret = t;
                }
            }
            catch (Exception ex)
            {
                // Exceptions are swallowed after logging, so callers see only an empty result.
                NcLogger.WriteException(ex);
            }
            finally
            {
                // 割り当てたメモリを解放する
                if (tcpTableRecordsPtr != IntPtr.Zero)
                {
                    // Freed in finally so the native buffer is released even when parsing throws.
                    Marshal.FreeCoTaskMem(tcpTableRecordsPtr);
                }
            }

            // 取得したIPアドレスが空の場合、要素なしログを出力
            if (string.IsNullOrEmpty(ret))
            {
                NcLogger.Warning(System.Reflection.MethodInfo.GetCurrentMethod(), "GetIpAddress return. return : Empty");
            }
            else
            {
                NcLogger.Information(System.Reflection.MethodInfo.GetCurrentMethod(), "GetIpAddress return. return : {0}", ret);
            }

            return ret;
        }

        /// <summary>
        /// IPアドレス整形
        /// </summary>
        /// <param name="addr">IPアドレス(int)</param>
        /// <returns>IPアドレス(String)</returns>
        private static string ipstr(int addr)
        {
            // The row stores the address in network byte order, so on a little-endian machine
            // bytes[0] is the first octet and the dotted text comes out in normal order.
            byte[] bytes = System.BitConverter.GetBytes(addr);
            return string.Format("{0}.{1}.{2}.{3}", bytes[0], bytes[1], bytes[2], bytes[3]);
        }
    }
}
