/*
 * Decides whether Windows Defender should be reported as the antivirus product and, if it should,
 * fills the shared CheckResult from values under the HKLM Windows Defender registry keys.
 * WindowsDefenderCollect first asks WindowsDefenderIsCheckTarget, which may rewrite the product
 * name and security center status in checkResult. It then reads the disable flag, signature date
 * and real-time monitoring value, each through a 32-bit or a 64-bit helper pair chosen by
 * OsInformation.Is64BitOS. The outcome reaches the caller through checkResult, passed by ref, and
 * the public fields isWindowsDefender and productEnable.
 */
using System;
using System.Reflection;
using Microsoft.Win32;
using Melvato.BzProduct.Functional.SecurityCheck.Util;
using Melvato.Common;
using Melvato.Util;

namespace Melvato.BzProduct.Functional.SecurityCheck.AntiVirusSetting
{
    /// <summary>
    /// ウイルス対策ソフト設定取得機能
    /// WindowsDefender用定義
    /// </summary>
    internal class WindowsDefenderCollector
    {
        /// <summary>
        /// このクラスが対象とするか否か
        /// </summary>
        public bool isWindowsDefender;

        /// <summary>
        /// プロダクト有効化状態
        /// </summary>
        public bool productEnable = true;

        /// <summary>
        /// レジストリ定義
        /// </summary>
        private const string REG_KEY = @"SOFTWARE\Microsoft\Windows Defender";
        /// <summary>
        /// The Signature Updates subkey holds AVSignatureApplied, read as binary and parsed as a
        /// FILETIME. The Real-Time Protection subkey holds DisableRealtimeMonitoring, read as a
        /// DWORD.
        /// </summary>
        private const string REG_SIGNATURE_UPDATES_KEY = @"SOFTWARE\Microsoft\Windows Defender\Signature Updates";
        private const string REG_REAL_TIME_PROTECTION_KEY = @"SOFTWARE\Microsoft\Windows Defender\Real-Time Protection";
        private const string REG_DISABLE_ANTI_VIRUS = @"DisableAntiVirus";
        private const string REG_AV_SIGNATURE_APPLIED = @"AVSignatureApplied";
        private const string REG_DISABLE_REAL_TIME_MONITORING = @"DisableRealtimeMonitoring";

        /// <summary>
        /// ウイルス対策ソフト設定取得機能
        /// WindowsDefender用取得処理
        /// </summary>
        /// <param name="antiVirusCheck"></param>
        /// <param name="antiVirusList"></param>
        /// <param name="checkResult"></param>
        public void WindowsDefenderCollect(AntiVirusCheck antiVirusCheck, AntiVirusInfo[] antiVirusList, ref CheckResult checkResult)
        {
            // methodBase is used only to tag the trace log lines.
            var methodBase = MethodBase.GetCurrentMethod();
            NcLogger.Trace(methodBase, "WindowsDefenderCollect start");

            // This runs before any flag is checked. It can overwrite checkResult.pszProductName
            // and securityCenterStatus even when the other checks are turned off.
            var winDefenderIsCheck = this.WindowsDefenderIsCheckTarget(antiVirusCheck, antiVirusList, ref checkResult);

            // When this is false, nothing below runs. isWindowsDefender and productEnable keep
            // their earlier values, except that the target check clears isWindowsDefender when the
            // dictionary has no Microsoft entry.
            if (winDefenderIsCheck)
            {
                isWindowsDefender = true;

                // Defender is marked installed with a known version, but pszVirusSoftVersion is
                // not set here, so it keeps whatever the result already held.
                checkResult.bInstalled = true;

                checkResult.bUnknownVersion = false;

                // Both branches read the same key and value. Only the helper family differs, so a
                // change to one branch should be mirrored in the other.
                if (OsInformation.Is64BitOS())
                {
                    productEnable = !GetWindowsDefender64Disable();
                }
                else
                {
                    productEnable = !GetWindowsDefenderDisable();
                }

                // The signature date is read only when the definition-file check is requested.
                if (true == antiVirusCheck.bEnableVirusPattern)
                {
                    string strPatternDate = "";

                    if (OsInformation.Is64BitOS())
                    {
                        strPatternDate = GetWindowsDefender64Pattern();
                    }
                    else
                    {
                        strPatternDate = GetWindowsDefenderPattern();
                    }

                    // An empty string comes back when the value is missing or the read fails. In
                    // that case pszPatternDate keeps its previous content rather than being
                    // cleared.
                    if (false == string.IsNullOrEmpty(strPatternDate))
                    {
                        checkResult.pszPatternDate = strPatternDate;
                    }
                }

                // The helpers default to REALTIMESCAN_RUNNING, so a missing
                // DisableRealtimeMonitoring value is reported as running.
                if (true == antiVirusCheck.bEnableRealTime)
                {
                    if (OsInformation.Is64BitOS())
                    {
                        checkResult.realTimeScanState = GetWindowsDefender64RealTimeScan();
                    }
                    else
                    {
                        checkResult.realTimeScanState = GetWindowsDefenderRealTimeScan();
                    }
                }

                // The last-scan and scan-setting codes are not read from the registry. Both are
                // fixed to DEFINE_PATTERN_FILE whenever their flag is set.
                if (true == antiVirusCheck.bEnableLastScan)
                {
                    checkResult.scanObjectCode = (int)AntiVirusCheckResult.SCAN_OBJECT_CODE.DEFINE_PATTERN_FILE;
                }

                if(true == antiVirusCheck.bEnableScanObject)
                {
                    checkResult.scanSettingObjectCode = (int)AntiVirusCheckResult.SCAN_OBJECT_CODE.DEFINE_PATTERN_FILE;
                }
            }

            NcLogger.Trace(methodBase, "WindowsDefenderCollect end");
        }

        /// <summary>
        /// Wndowsディフェンダー取得対象判断
        /// </summary>
        /// <param name="antiVirusCheck"></param>
        /// <param name="antiVirusList"></param>
        /// <param name="checkResult"></param>
        /// <returns></returns>
        private bool WindowsDefenderIsCheckTarget(AntiVirusCheck antiVirusCheck, AntiVirusInfo[] antiVirusList, ref CheckResult checkResult)
        {
            var methodBase = MethodBase.GetCurrentMethod();
            NcLogger.Trace(methodBase, "WindowsDefenderIsCheckTarget start");

            var winDefenderIsAgent = false;

            // Before Windows 8 the method returns false and leaves checkResult and
            // isWindowsDefender untouched.
            if (OsInformation.IsWin8AndLater())
            {
                var antiVirusName = "";
                // Only the first entry whose Publisher equals the Microsoft publisher code is
                // used. An empty list, or a matching entry with an empty name, leaves
                // antiVirusName empty.
                foreach (var info in antiVirusList)
                {
                    if ((int)AntiVirusCheckResult.ANTIVIRUS_PUBLISHER.ANTIVIRUS_PUBLISHER_MICROSOFT == info.Publisher)
                    {
                        antiVirusName = info.pszProductName;
                        break;
                    }
                }

                //パブリッシャーがMicrosoftが定義されていない場合は対象外
                if (true == string.IsNullOrEmpty(antiVirusName))
                {
                    NcLogger.Trace(methodBase, @"ポリシー辞書にWindows Defender定義なし。");
                    // This is the only place isWindowsDefender is set to false. Every other path
                    // that returns false leaves the field unchanged.
                    isWindowsDefender = false;
                }
                else
                {
                    //サポートポリシー返却
                    if (false == antiVirusCheck.bEnableLastSecurityCenter)
                    {
                        //ウイルス対策ソフトが取得できていない時はWindowsDefender設定する
                        if (false == checkResult.bInstalled)
                        {
                            // With the security center check off, Defender claims the result only
                            // when no other product was detected (bInstalled is false).
                            winDefenderIsAgent = true;
                        }
                    }
                    //最新のAction Center、Security Centerの情報値を返却
                    else
                    {
                        // With the security center check on, Defender claims the result only when
                        // the status is not already NOT_VIRUSMONITOR and the reported name is
                        // either exactly "Windows Defender" (a case-sensitive comparison) or
                        // empty. If the status is already NOT_VIRUSMONITOR, Defender never claims.
                        if ((int)AntiVirusCheckResult.ANTIVIRUS_SECURITYCENTER.SECURITYCENTER_NOT_VIRUSMONITOR != checkResult.securityCenterStatus)
                        {
                            if (0 == string.Compare(checkResult.pszProductName, "Windows Defender")
                                || true == string.IsNullOrEmpty(checkResult.pszProductName))
                            {
                                // Setting the status to NOT_VIRUSMONITOR also means a second call
                                // with the same checkResult would fail the test above and not
                                // claim again.
                                checkResult.securityCenterStatus = (int)AntiVirusCheckResult.ANTIVIRUS_SECURITYCENTER.SECURITYCENTER_NOT_VIRUSMONITOR;

                                winDefenderIsAgent = true;
                            }
                        }
                    }

                    if (true == winDefenderIsAgent)
                    {
                        // The reported name is replaced by the dictionary's product name, so later
                        // reporting uses the policy dictionary's naming.
                        checkResult.pszProductName = antiVirusName;
                    }
                }
            }

            NcLogger.Trace(methodBase, "WindowsDefenderIsCheckTarget end");

            return winDefenderIsAgent;
        }

        /// <summary>
        /// Windowsディフェンダー--プロダクト無効化
        /// </summary>
        /// <returns></returns>
        private bool GetWindowsDefenderDisable()
        {
            //Windows Defenderレジストリ有り
            if (RegistryUtilEx.HasKeyAndName(RegistryUtil.Hkey.LocalMachine
                       , WindowsDefenderCollector.REG_KEY, WindowsDefenderCollector.REG_DISABLE_ANTI_VIRUS))
            {
                // Only a value of exactly 1 counts as disabled; any other value falls through to
                // false.
                var regValue = RegistryUtil.GetDword(RegistryUtil.Hkey.LocalMachine
                , WindowsDefenderCollector.REG_KEY, WindowsDefenderCollector.REG_DISABLE_ANTI_VIRUS);

                //プロダクト無効化状態なら、チェック結果を無効で返却
                if (1 == regValue)
                {
                    // true means disabled; the caller negates it into productEnable.
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Windowsディフェンダー--プロダクト無効化---64bit用
        /// </summary>
        /// <returns></returns>
        private bool GetWindowsDefender64Disable()
        {
            // The same LocalMachine root is used for both the existence test and the read.
            var reg = Registry.LocalMachine;
            //Windows Defenderレジストリ有り
            if (true == this.HasRegistry64KeyAndName(reg,
                WindowsDefenderCollector.REG_KEY, WindowsDefenderCollector.REG_DISABLE_ANTI_VIRUS))
            {
                // The same rule applies as in the 32-bit path: only 1 counts as disabled.
                var regValue = Registry64Util.GetDword(reg, WindowsDefenderCollector.REG_KEY, WindowsDefenderCollector.REG_DISABLE_ANTI_VIRUS);

                //プロダクト無効化状態なら、チェック結果を無効で返却
                if (1 == regValue)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Windowsディフェンダー--パターン更新日
        /// </summary>
        /// <returns></returns>
        private string GetWindowsDefenderPattern()
        {
            var methodBase = MethodBase.GetCurrentMethod();

            //パターン定義を取得
            if (RegistryUtilEx.HasKeyAndName(RegistryUtil.Hkey.LocalMachine
                       , WindowsDefenderCollector.REG_SIGNATURE_UPDATES_KEY, WindowsDefenderCollector.REG_AV_SIGNATURE_APPLIED))
            {
                try
                {
                    var bAVVersionInfo = RegistryUtil.GetBinary(RegistryUtil.Hkey.LocalMachine
                        , WindowsDefenderCollector.REG_SIGNATURE_UPDATES_KEY, WindowsDefenderCollector.REG_AV_SIGNATURE_APPLIED);

                    // The first eight bytes are taken as a FILETIME tick count. FromFileTime
                    // converts it to local time, and the result is formatted as an eight-digit
                    // year, month and day string. A null array or one shorter than eight bytes
                    // throws, which the catch below handles.
                    var updateDate = DateTime.FromFileTime((long)BitConverter.ToUInt64(bAVVersionInfo, 0));
                    return updateDate.ToString("yyyyMMdd");
                }
                catch (Exception e)
                {
                    // The exception is logged and swallowed, so the method falls through and
                    // returns "", leaving the caller's pattern date unchanged.
                    NcLogger.WriteException(e);
                    NcLogger.Trace(methodBase, "パターン定義の取得失敗");
                }
            }

            return "";
        }

        /// <summary>
        /// Windowsディフェンダー--パターン更新日---64bit用
        /// </summary>
        /// <returns></returns>
        private string GetWindowsDefender64Pattern()
        {
            var methodBase = MethodBase.GetCurrentMethod();
            // reg and Registry.LocalMachine refer to the same root, so the existence test and the
            // read look at the same key.
            var reg = Registry.LocalMachine;

            //パターン定義を取得
            if (true == this.HasRegistry64KeyAndName(Registry.LocalMachine,
                WindowsDefenderCollector.REG_SIGNATURE_UPDATES_KEY, WindowsDefenderCollector.REG_AV_SIGNATURE_APPLIED))
            {
                try
                {
                    var bAVVersionInfo =
                        Registry64Util.GetBinary(reg, WindowsDefenderCollector.REG_SIGNATURE_UPDATES_KEY, WindowsDefenderCollector.REG_AV_SIGNATURE_APPLIED);

                    // This uses the same FILETIME parsing and formatting as the 32-bit path. A
                    // short or null byte array ends in the catch.
                    var updateDate = DateTime.FromFileTime((long)BitConverter.ToUInt64(bAVVersionInfo, 0));
                    return updateDate.ToString("yyyyMMdd");
                }
                catch (Exception e)
                {
                    NcLogger.WriteException(e);
                    NcLogger.Trace(methodBase, "パターン定義の取得失敗");
                }
            }

            return "";
        }

        /// <summary>
        /// Windowsディフェンダー--リアルタイムスキャン状態
        /// </summary>
        /// <returns></returns>
        private int GetWindowsDefenderRealTimeScan()
        {
            var methodBase = MethodBase.GetCurrentMethod();
            // The default of RUNNING applies when the key or value is absent.
            int realTimeScanState = (int)AntiVirusCheckResult.ANTIVIRUS_REALTIMESCAN.REALTIMESCAN_RUNNING;

            if (RegistryUtilEx.HasKeyAndName(RegistryUtil.Hkey.LocalMachine
                       , WindowsDefenderCollector.REG_REAL_TIME_PROTECTION_KEY, WindowsDefenderCollector.REG_DISABLE_REAL_TIME_MONITORING))
            {
                var regValue = RegistryUtil.GetDword(RegistryUtil.Hkey.LocalMachine
            , WindowsDefenderCollector.REG_REAL_TIME_PROTECTION_KEY, WindowsDefenderCollector.REG_DISABLE_REAL_TIME_MONITORING);

                // Only the DISABLE code switches the state to disabled; every other stored value
                // is reported as running.
                if ((int)AntiVirusCheckResult.SGUIDRV_REG_DISABLE_REALTIME.DISABLE == regValue)
                {
                    realTimeScanState = (int)AntiVirusCheckResult.ANTIVIRUS_REALTIMESCAN.REALTIMESCAN_DISABLE;
                }
            }

            return realTimeScanState;
        }

        /// <summary>
        /// Windowsディフェンダー--リアルタイムスキャン状態---64bit用
        /// </summary>
        /// <returns></returns>
        private int GetWindowsDefender64RealTimeScan()
        {
            var methodBase = MethodBase.GetCurrentMethod();
            // This mirrors the 32-bit version, with RUNNING as the default when nothing is found.
            int realTimeScanState = (int)AntiVirusCheckResult.ANTIVIRUS_REALTIMESCAN.REALTIMESCAN_RUNNING;
            var reg = Registry.LocalMachine;

            if (true == this.HasRegistry64KeyAndName(reg,
                WindowsDefenderCollector.REG_REAL_TIME_PROTECTION_KEY, WindowsDefenderCollector.REG_DISABLE_REAL_TIME_MONITORING))
            {
                var regValue = Registry64Util.GetDword(reg,
                    WindowsDefenderCollector.REG_REAL_TIME_PROTECTION_KEY, WindowsDefenderCollector.REG_DISABLE_REAL_TIME_MONITORING);

                if ((int)AntiVirusCheckResult.SGUIDRV_REG_DISABLE_REALTIME.DISABLE == regValue)
                {
                    realTimeScanState = (int)AntiVirusCheckResult.ANTIVIRUS_REALTIMESCAN.REALTIMESCAN_DISABLE;
                }
            }

            return realTimeScanState;
        }

        /// <summary>
        /// 64ビット版レジストリツールと同等
        /// 指定したレジストリキーに引数のエントリがあるか確認
        /// </summary>
        /// <returns>存在する場合はTRUE</returns>
        private bool HasRegistry64KeyAndName(RegistryKey regkey, string key, string name)
        {

            // A value counts as present when Registry64Util reports any value kind other than
            // Unknown. The same helper serves all three 64-bit lookups.
            return !Registry64Util.GetRegistryValueKind(regkey, key, name).Equals(Registry64Util.ValueKind.Unknown);
        }
    }
}
