/*
 * Decides whether the machine has a network adapter that is connected and holds a usable IP
 * address, by pairing two WMI queries: IP-enabled adapter configurations and adapter states,
 * matched on their Index values. Policy settings can skip the check entirely or list service names
 * of virtual adapters to ignore. The public entry point turns any exception into a false result
 * and logs warnings. A separate option reader picks what to do after a wireless connection is
 * judged complete, defaulting to retrying the current server.
 */
using Melvato.Util;
using System;
using System.Management;
using System.Reflection;



namespace Melvato.Common
{
    /// <summary>
    /// NIC（NetWork Interface Card）の情報を保持するクラス
    /// </summary>
    public static class NicUtil
    {
        #region メンバー

        /// <summary>
        /// Shared by every call; each Get() runs the query again, so results reflect the adapters
        /// at that moment. Only configurations with IPEnabled true are returned, so adapters
        /// without IP binding never reach the state comparison.
        /// </summary>
        static ManagementObjectSearcher mosNet = new ManagementObjectSearcher(
            "ROOT\\CIMV2",
            "SELECT * FROM Win32_NetworkAdapterConfiguration WHERE IPEnabled = True"
            );
        #endregion

        #region 接続開始前の接続中リンク有無確認メソッド



        /// <summary>
        /// Wraps the real check so that any failure, such as a WMI error or an unexpected property
        /// type, is reported as no connected NIC instead of propagating.
        /// </summary>
        public static bool HasConnectedNic()
        {
            var method = MethodBase.GetCurrentMethod();
            try
            {
                return HasConnectedNicBody();
            }
            catch (Exception ex)
            {
                NcUtilLogger.Warning(method, "NetworkInformation.HasConnectedNic - 接続確認処理にてシステム例外が発生しました。LinkDownとして処理します。");
                NcUtilLogger.Warning(method, "NetworkInformation.HasConnectedNic - 接続確認処理で発生したエラーは {0} です。", ex.Message);
                // A failed check is deliberately indistinguishable from a link-down result for the
                // caller.
                return false;
            }
        }

        /// <summary>
        /// 接続開始前の確認メソッド
        /// </summary>
        /// <returns>
        /// [true ] : 接続するのに使用する接続中NICが存在する
        /// [false] : 存在しない or NICを取得できなかった
        /// </returns>
        private static bool HasConnectedNicBody()
        {
            var method = MethodBase.GetCurrentMethod();
            NcUtilLogger.Debug(method, "NetworkInformation.HasConnectedNicBody - リンクアップ中のNICチェック処理開始");

            // This policy flag is read before any WMI query, so when it is set the result is true
            // even on a machine with no adapters.
            if (NcPolicy.GetValueAsBool("/Communication/ToServer/NicUnderConnectionExistsEverytime"))
            {
                NcUtilLogger.Information(method, "NetworkInformation.HasConnectedNicBody - 外部設定により、チェックせずtrueを返します。");
                return true;
            }

            //--対象外を示す文字列取得
            string[] strIgnoreNicServices = NcPolicy.GetValue("/Communication/Advanced/VirtualNicServiceName").Split('|');

            // isHit marks a configuration whose ServiceName matched an ignore entry;
            // hasConnectedNic and hitIP carry the first success out of the nested loops.
            bool isHit = false;
            bool hasConnectedNic = false;
            String hitIP = null;

            //--NIC取得
            ManagementObjectSearcher mosNetState = new ManagementObjectSearcher("ROOT\\CIMV2", "SELECT * FROM Win32_NetworkAdapter");

            // Outer loop over configurations; for each one the inner loop re-runs the full adapter
            // query, so the work grows as configurations times adapters.
            foreach (ManagementObject moNet in mosNet.Get())
            {
                NcUtilLogger.Trace(method, "NetworkInformation.HasConnectedNicBody - チェック対象NIC：{0}", (string)moNet.Properties["Description"].Value);

                // Only the adapter whose Index equals the configuration's Index is examined; every
                // other adapter in the inner loop just gets the trace in the else branch.
                foreach (ManagementObject moNetState in mosNetState.Get())
                {
                    //--NIC取得は設定、状態の２SQL分に分けており、２SQLの組合わせで判断する。
                    if ((UInt32)moNet.Properties["Index"].Value == (UInt32)moNetState.Properties["Index"].Value)
                    {
                        //--仮想LAN的な「実体のないドライバ」でないかをチェックする。
                        foreach (string ignoreStr in strIgnoreNicServices)
                        {
                            // Case-insensitive match of the configuration's ServiceName against
                            // each policy entry; a policy value "A|B" yields two names, and a
                            // ServiceName of "a" matches the first.
                            if (String.Compare((string)moNet.Properties["ServiceName"].Value, ignoreStr, true) == 0)
                            {
                                NcUtilLogger.Trace(method, "NetworkInformation.HasConnectedNicBody - 「{0}」は定義された仮想NICでした", (string)moNet.Properties["Description"].Value);
                                isHit = true;
                                break;
                            }
                        }
                        // Breaking here leaves the inner adapter loop, so an ignored adapter's
                        // status and addresses are never checked; isHit is reset so the next
                        // configuration starts unmarked.
                        if (isHit)
                        {
                            isHit = false;
                            break;
                        }

                        // Only the connected state (2) leads to the address scan; every other
                        // state is logged and the adapter is not counted.
                        if ((UInt16)moNetState.Properties["NetConnectionStatus"].Value == 2)//--NetConnectionStatus2=接続しているか？
                        {
                            // Every address in the configuration is tried in order; strings that
                            // fail OsInformation.ValidStringAsIPAddress are skipped without
                            // logging.
                            foreach (string strIP in (String[])moNet.Properties["IPAddress"].Value)//--IPを洗い出し
                            {
                                if (OsInformation.ValidStringAsIPAddress(strIP))
                                {
                                    if ((Boolean)moNet.Properties["DHCPEnabled"].Value && strIP.StartsWith("169.254."))//--IP=169.254.でつかめる＝IPが得られていない。
                                    {
                                        NcUtilLogger.Trace(method, "NetworkInformation.HasConnectedNicBody - 「{0}」のIPはリンクローカルアドレスです", (string)moNet.Properties["Description"].Value);
                                        continue;
                                    }
                                    else if (strIP.CompareTo("0.0.0.0") == 0)//--IP=0.0.0.0＝リンクはしているがIPが得られていない。
                                    {
                                        NcUtilLogger.Trace(method, "NetworkInformation.HasConnectedNicBody - 「{0}」のIPは\"0.0.0.0\"であり未取得の状態と判断します", (string)moNet.Properties["Description"].Value);
                                        continue;
                                    }
                                    else//--IP=その他（普通の有効なIP）なら成功
                                    {
                                        NcUtilLogger.Trace(method, "NetworkInformation.HasConnectedNicBody - 「{0}」は接続中NICです", (string)moNet.Properties["Description"].Value);
                                        // The first acceptable address ends the search; hitIP is
                                        // only used for the closing log line.
                                        hasConnectedNic = true;
                                        hitIP = strIP;
                                        break;
                                    }
                                }
                            }
                            // Propagates the success out of the inner adapter loop; the matching
                            // break further down then leaves the configuration loop.
                            if (hasConnectedNic)
                            {
                                break;
                            }
                        }
                        else
                        {
                            NcUtilLogger.Trace(method,
                                "NetworkInformation.HasConnectedNicBody - 「{0}」はIPアドレスを持つが、「接続中」のNICでありませんでした",
                                (string)moNetState.Properties["Description"].Value
                                );

                            // Translates the raw NetConnectionStatus code into a readable enum
                            // purely for the warning; it has no effect on the result. Code 2 never
                            // reaches this switch, and any code not listed, such as 13, becomes
                            // Unknown.
                            NetworkInformation.NicStatus nicStatus;
                            switch ((UInt16)moNetState.Properties["NetConnectionStatus"].Value)
                            {
                                case 0:
                                    nicStatus = NetworkInformation.NicStatus.Disconnected;
                                    break;
                                case 1:
                                    nicStatus = NetworkInformation.NicStatus.Connecting;
                                    break;
                                case 3:
                                    nicStatus = NetworkInformation.NicStatus.Disconnecting;
                                    break;
                                case 4:
                                    nicStatus = NetworkInformation.NicStatus.HardwareNotPresent;
                                    break;
                                case 5:
                                    nicStatus = NetworkInformation.NicStatus.HardwareDisabled;
                                    break;
                                case 6:
                                    nicStatus = NetworkInformation.NicStatus.HardwareMalfunction;
                                    break;
                                case 7:
                                    nicStatus = NetworkInformation.NicStatus.MediaDisconnected;
                                    break;
                                case 8:
                                    nicStatus = NetworkInformation.NicStatus.Authenticating;
                                    break;
                                case 9:
                                    nicStatus = NetworkInformation.NicStatus.AuthenticationSucceeded;
                                    break;
                                case 10:
                                    nicStatus = NetworkInformation.NicStatus.AuthenticationFailed;
                                    break;
                                case 11:
                                    nicStatus = NetworkInformation.NicStatus.InvalidAddress;
                                    break;
                                case 12:
                                    nicStatus = NetworkInformation.NicStatus.CredentialsRequired;
                                    break;
                                default:
                                    nicStatus = NetworkInformation.NicStatus.Unknown;
                                    break;
                            }
                            NcUtilLogger.Warning(method,
                                "NetworkInformation.HasConnectedNicBody - NIC「{0}」の状態は「{1}」でした",
                                (string)moNetState.Properties["Description"].Value,
                                nicStatus
                                );
                        }
                    }
                    else
                    {
                        // Reached for every adapter whose Index differs from the current
                        // configuration, so with several adapters this trace appears many times
                        // per configuration even for real, active ones.
                        NcUtilLogger.Trace(method,
                            "NetworkInformation.HasConnectedNicBody - NIC「{0}」は無効/仮想NICでした",
                            (string)moNetState.Properties["Description"].Value
                            );
                    }
                }
                if (hasConnectedNic)
                {
                    break;
                }
            }
            // hitIP stays null whenever no connected NIC was found, so the log shows "Nothing" in
            // place of an address.
            if (String.IsNullOrEmpty(hitIP))
            {
                NcUtilLogger.Information(method, "NetworkInformation.HasConnectedNicBody - NIC (IP:Nothing) チェック処理終了.結果：{0}", hasConnectedNic);
            }
            else
            {
                NcUtilLogger.Information(method, "NetworkInformation.HasConnectedNicBody - NIC (IP:{0}) チェック処理終了.結果：{1}", hitIP, hasConnectedNic);
            }
            return hasConnectedNic;
        }

        #endregion

        #region 接続処理判定編
        /// <summary>
        /// 無線LAN接続完了と判定した際の動作タイプ
        /// </summary>
        public enum WirelessJudgmentMode
        {
            /// <summary>
            /// 次のサーバへ再接続
            /// </summary>
            NextServer = 0,
            /// <summary>
            /// 同じサーバへ再接続
            /// </summary>
            RetryCurrentServer = 1,
        }

        /// <summary>
        /// 無線LAN接続した際の動作を示すオプション取得
        /// </summary>
        /// <returns></returns>
        public static WirelessJudgmentMode GetWirelessJudgmentModeOption()
        {
            var method = MethodBase.GetCurrentMethod();
            // A missing or empty setting falls back to RetryCurrentServer.
            string strOption = NcPolicy.GetValue("/Communication/Advanced/WirelessSuccessJudgment");
            if (string.IsNullOrEmpty(strOption))
            {
                strOption = "RetryCurrentServer";
            }

            // Only the text "NextServer", in any letter case, selects NextServer; any other value,
            // such as "Next" or a typo, silently yields RetryCurrentServer.
            if (string.Compare("NextServer", strOption, true) == 0)
            {
                return WirelessJudgmentMode.NextServer;
            }

            return WirelessJudgmentMode.RetryCurrentServer;
        }
        #endregion
    }



}
