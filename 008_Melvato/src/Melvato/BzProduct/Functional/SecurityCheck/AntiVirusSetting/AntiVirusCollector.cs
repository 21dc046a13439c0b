/*
 * Collects the antivirus section of an inventory. AppendSecurityStatus checks the master policy
 * switch and records the module version. For a logged-on-user run it then builds a check-policy
 * object and a list of known antivirus products from the policy dictionary, and passes both to
 * UseSpSecAntiVirus. That happens either through the security-center-only path, or through a full
 * path that also loads user password data and runs the Windows built-in antivirus check, both
 * sharing one CheckResult. AntiVirusResultSet copies that result into xml.AntiVirus and reads the
 * wdCollector field set earlier by the full path, so it must run after that path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;

using Melvato.Common;
using Melvato.BzProduct.Common;
using Melvato.BzProduct.Functional.SecurityCheck.Common;
using Melvato.BzProduct.Functional.SecurityCheck.Xml.Inventry;


namespace Melvato.BzProduct.Functional.SecurityCheck.AntiVirusSetting
{
    /// <summary>
    /// アンチウィルスのセキュリティ情報採取.
    /// </summary>
    public class AntiVirusCollector : AbstractSecurityCollector, ISecurityCollector
    {
        /// <summary>
        /// Assigned only on the full path of AppendSecurityStatus and read afterwards by
        /// AntiVirusResultSet; it is not assigned on the security-center-only path, which is why
        /// AntiVirusResultSet tests that policy before touching it.
        /// </summary>
        private WindowsDefenderCollector    wdCollector;
        
        /// <summary>セキュリティ情報採取.</summary>
        /// <param name="condition">採取条件</param>
        /// <param name="xml">インベントリ</param>
        public void AppendSecurityStatus(SecurityCollectCondition condition, InventryXml xml, IRemoteSecurityCollector remoteSecurityCollector)
        {
            // The current method is passed to every log call so that each entry names the method
            // it came from.
            MethodBase method = System.Reflection.MethodBase.GetCurrentMethod();
            NcLogger.Trace(method, "AppendSecurityStatus start");

            // ポリシーが無効の場合は処理終了
            if (!BzManagePolicy.GetPolicyValueAsBool("SE_AV_ANT_CheckAntiVirus", "Valid"))
            {
                // When the master switch is off, nothing at all is written to xml.AntiVirus, not
                // even the module version below.
                NcLogger.Information(method, "AV_ANT_CheckAntiVirusは無効");
                return;
            }

            //モジュールバージョン取得
            
            xml.AntiVirus.Version = GetModuleVersion();

            // Everything after this point needs the logged-on user's context; a run under the
            // SYSTEM account stops here, so its inventory holds the module version but no check
            // result.
            if (!condition.LogonUser)
            {
                NcLogger.Trace(method, "[AntiVirus]SYSTEMアカウントでの情報収集");
                return;
            }
            NcLogger.Trace(method, "[AntiVirus]ログインアカウントでの情報収集");

            ////////////////////////////////////////////////////////////////
            // ポリシー取得
            AntiVirusCheck  antivirusPolicy;
            antivirusPolicy = new AntiVirusCheck();

            // ウイルス対策ソフトのポリシー取得
            antivirusPolicy = GetAntiVirusPolicy();

            // ウイルス対策ソフトの情報を取得
            AntiVirusInfo[] antiVirusInfoList = GetAntiVirusInfoList();

            // Only the checking and result-copying steps sit inside this try; the policy read and
            // product list above run before it, so an exception from them, such as Int32.Parse on
            // non-numeric dictionary text, is not turned into the SEC-1005 result.
            try
            {
                // 判定
                CheckResult checkResult;
                // Read with no attribute argument, unlike the master switch; when true, only the
                // security-center check runs and neither the password file nor the built-in
                // antivirus collector is used.
                if (BzManagePolicy.GetPolicyValueAsBool("SE_AV_ANT_EnableOnlySecurityCenter"))
                {
                    //_______[SecGuard対応]_______
                    UseSpSecAntiVirus.InitProcessOnlySecurityCenter(antivirusPolicy, out checkResult);
                    //_______[SecGuard対応]_______
                }
                else
                {
                //_______[SecGuard対応]_______
                SavUserForm form = new SavUserForm();
                // Filled in place through ref by CheckPasswordFileExist and then handed to
                // InitProcessAntiVirus.
                UserPassword userPassword = new UserPassword();
                //パスワード情報ファイルの存在チェック
                form.CheckPasswordFileExist(ref userPassword);
                
                
                // The array and its length are passed separately; checkResult comes back as an out
                // value and is then refined through ref by the built-in antivirus step, so these
                // two calls must stay in this order.
                UseSpSecAntiVirus.InitProcessAntiVirus(antivirusPolicy, antiVirusInfoList, antiVirusInfoList.Length, out checkResult, userPassword);
                //_______[SecGuard対応]_______             
                // Windows組込みウイルス対策
                    wdCollector = new WindowsDefenderCollector();
                    wdCollector.WindowsDefenderCollect(antivirusPolicy, antiVirusInfoList, ref checkResult);
                }

                // 結果反映
                AntiVirusResultSet(checkResult, xml.AntiVirus);
            }
            catch (Exception ex)
            {
                NcLogger.Warning(ex);

                // Reads the last Win32 error code recorded for the thread, which is only logged;
                // the inventory gets Result false and the fixed message id SEC-1005 whatever the
                // code is.
                int errorCode = Marshal.GetLastWin32Error();
                NcLogger.Error(method, "ウイルス対策ソフトの設定取得に失敗：errorcode={0}", errorCode);
                xml.AntiVirus.Result    = false;
                xml.AntiVirus.MessageId = "SEC-1005";
            }

            NcLogger.Trace(method, "AppendSecurityStatus end");
        }

        /// <summary>
        /// ウイルス対策ポリシー取得.
        /// </summary>
        /// <returns>ウイルス対策ソフト判定項目</returns>
        private AntiVirusCheck GetAntiVirusPolicy()
        {
            MethodBase method = System.Reflection.MethodBase.GetCurrentMethod();
            NcLogger.Trace(method, "GetAntiVirusPolicy start");

            AntiVirusCheck  antivirusPolicy;
            antivirusPolicy = new AntiVirusCheck();

            // If any policy read throws, the exception is only traced and the partly filled object
            // is still returned: fields read before the failure keep their values and later ones
            // keep their defaults.
            try
            {
                // パターンファイルのチェック
                antivirusPolicy.bEnableVirusPattern = BzManagePolicy.GetPolicyValueAsBool("SE_AV_ANT_VirusPattern", "Valid");
                if (!antivirusPolicy.bEnableVirusPattern)
                {
                    NcLogger.Information(method, "AV_ANT_VirusPatternは無効");
                }

                // リアルタイムスキャン設定のチェック
                antivirusPolicy.bEnableRealTime = BzManagePolicy.GetPolicyValueAsBool("SE_AV_ANT_RealTime", "Valid");
                if (!antivirusPolicy.bEnableRealTime)
                {
                    NcLogger.Information(method, "AV_ANT_RealTimeは無効");
                }

                // 最終フルスキャン日時
                antivirusPolicy.bEnableLastScan = BzManagePolicy.GetPolicyValueAsBool("SE_AV_ANT_LastScan", "Valid");
                if (!antivirusPolicy.bEnableLastScan)
                {
                    NcLogger.Information(method, "AV_ANT_LastScanは無効");
                }

                // 確認期間（制限日数）
                else
                {
                    // The day limit is read only when the last-scan check is on; otherwise
                    // lastScanLimit keeps its default value.
                    antivirusPolicy.lastScanLimit = BzManagePolicy.GetPolicyValueAsInt("SE_AV_ANT_LastScanLimit");
                }

                // スキャン対象設定
                antivirusPolicy.bEnableScanObject = BzManagePolicy.GetPolicyValueAsBool("SE_AV_ANT_ScanObject", "Valid");
                if (!antivirusPolicy.bEnableScanObject)
                {
                    NcLogger.Information(method, "AV_ANT_ScanObjectは無効");
                }

                antivirusPolicy.bEnableLastSecurityCenter = BzManagePolicy.GetPolicyValueAsBool("SE_AV_ANT_EnableLastSecurityCenter", "Valid");
                if (!antivirusPolicy.bEnableLastSecurityCenter)
                {
                    NcLogger.Information(method, "AV_ANT_EnableLastSecurityCenterは無効");
                }

                // フルスキャン実行率
                antivirusPolicy.bAllowManualScan = BzManagePolicy.GetPolicyValueAsBool("SE_AV_ANT_AllowManualScan", "Value");
                if (!antivirusPolicy.bAllowManualScan)
                {
                    NcLogger.Information(method, "AV_ANT_AllowManualScanは無効");
                }
                else
                {
                    // The percentage is read only when manual scan is allowed; otherwise
                    // comparedPercentage keeps its default value.
                    antivirusPolicy.comparedPercentage = BzManagePolicy.GetPolicyValueAsInt("SE_AV_ANT_ComparedPercentage");
                }

                // ログスキャン設定
                antivirusPolicy.bEnableLogScan = BzManagePolicy.GetPolicyValueAsBool("SE_AV_ANT_LogScan");
                if (!antivirusPolicy.bEnableLogScan)
                {
                    NcLogger.Information(method, "SE_AV_ANT_LogScanは無効");
                }
                
                NcLogger.Trace(method, "ウイルス対策ソフトポリシー取得 終了");
            }
            catch (Exception ex)
            {
                NcLogger.TraceException(ex);
            }

            NcLogger.Trace(method, "GetAntiVirusPolicy end");
            return antivirusPolicy;
        }

        /// <summary>
        /// ウイルス対策ソフト情報取得.
        /// </summary>
        /// <returns>ウイルス対策ソフト情報</returns>
        private AntiVirusInfo[] GetAntiVirusInfoList()
        {
            MethodBase method = System.Reflection.MethodBase.GetCurrentMethod();
            NcLogger.Trace(method, "GetAntiVirusInfoList start");

            // Fetches the dictionary entries for antivirus products; an entry with an empty
            // Publisher or ProductName is skipped below and yields nothing in the result.
            List<BzMPDicAntiVirusInfo>  antiVirusList = BzManagePolicyDic.GetDicAntiVirusInfo(true, 0L, null);
            List<AntiVirusInfo>         antiVirusInfos= new List<AntiVirusInfo>();

            // ウイルス対策ソフト
            foreach (BzMPDicAntiVirusInfo antiVirus in antiVirusList)
            {
                if (!String.IsNullOrEmpty(antiVirus.Publisher)
                    && !String.IsNullOrEmpty(antiVirus.ProductName))
                {
                    AntiVirusInfo   antiVirusInfo = new AntiVirusInfo();

                    // Publisher and SupportLimitDate must be numeric text; Int32.Parse throws
                    // FormatException on anything else and OverflowException beyond the int range,
                    // ending the whole list build.
                    antiVirusInfo.Publisher           = Int32.Parse(antiVirus.Publisher);
                    antiVirusInfo.pszProductName      = antiVirus.ProductName;
                    antiVirusInfo.pszDisplayName      = antiVirus.DisplayName;
                    //_______[SecGuard対応]_______
                    if (!String.IsNullOrEmpty(antiVirus.DisplayName) && 
                       !String.IsNullOrEmpty(antiVirus.ProductVersion))
                    {
                        //ApexOne用に14.0と14.5用に別々に用意する
                        if ((antiVirus.DisplayName.CompareTo("^(Trend Micro Apex One.*)$") == 0 ) && ( antiVirus.ProductVersion.CompareTo("14.0") == 0))
                        {
                            // The pattern-like strings are compared literally with CompareTo, not
                            // matched as patterns, so only an entry whose DisplayName is exactly
                            // that text and whose ProductVersion is exactly "14.0" gets here. The
                            // extra entry copies the other fields but swaps in a fixed agent
                            // display name, and it is added before the normal entry, which is
                            // still added below, so one dictionary row yields two entries.
                            AntiVirusInfo antiVirusInfo_Apex14 = new AntiVirusInfo();

                            antiVirusInfo_Apex14.Publisher = Int32.Parse(antiVirus.Publisher);
                            antiVirusInfo_Apex14.pszProductName = antiVirus.ProductName;
                            antiVirusInfo_Apex14.pszPublisherName = antiVirus.PublisherName;
                            //Agentのみをチェックする数様に細工する
                            antiVirusInfo_Apex14.pszDisplayName = "^(Trend Micro Security Agent)$";
                            antiVirusInfo_Apex14.pszDisplayVersion = antiVirus.DisplayVersion;
                            antiVirusInfo_Apex14.pszProductVersion = antiVirus.ProductVersion;
                            antiVirusInfo_Apex14.SupportLimitDate  = Int32.Parse(antiVirus.SupportLimitDate);
                            antiVirusInfo_Apex14.pszVersionUpperLimit = antiVirus.VersionUpperLimit;
                            antiVirusInfo_Apex14.pszVersionLowerLimit = antiVirus.VersionLowerLimit;
                            antiVirusInfo_Apex14.pszProductVersionFormat = antiVirus.ProductVersionFormat;
                            antiVirusInfos.Add(antiVirusInfo_Apex14);
                        }
                        else if ((antiVirus.DisplayName.CompareTo("^(ウイルスバスター Corp\\.クライアント)$") == 0) && (antiVirus.ProductVersion.CompareTo("12.0") == 0))
                        {
                            //ウイルスバスターCorp.用に取得情報の状態と実際に取れるDisplayNameを合わせるような処理に細工する
                            AntiVirusInfo antiVirusInfo_Apex12 = new AntiVirusInfo();

                            // Same duplication for a matching entry with ProductVersion "12.0";
                            // because this is an else-if, one row produces at most one extra item.
                            antiVirusInfo_Apex12.Publisher = Int32.Parse(antiVirus.Publisher);
                            antiVirusInfo_Apex12.pszProductName = antiVirus.ProductName;
                            antiVirusInfo_Apex12.pszPublisherName = antiVirus.PublisherName;
                            //Agentのみをチェックする数様に細工する
                            antiVirusInfo_Apex12.pszDisplayName = "^(Trend Micro OfficeScan Agent)$";
                            antiVirusInfo_Apex12.pszDisplayVersion = antiVirus.DisplayVersion;
                            antiVirusInfo_Apex12.pszProductVersion = antiVirus.ProductVersion;
                            antiVirusInfo_Apex12.SupportLimitDate  = Int32.Parse(antiVirus.SupportLimitDate);
                            antiVirusInfo_Apex12.pszVersionUpperLimit = antiVirus.VersionUpperLimit;
                            antiVirusInfo_Apex12.pszVersionLowerLimit = antiVirus.VersionLowerLimit;
                            antiVirusInfo_Apex12.pszProductVersionFormat = antiVirus.ProductVersionFormat;
                            antiVirusInfos.Add(antiVirusInfo_Apex12);

                        }
                    
                        //現在は使われないがウイルスバスターCorp.用に、取得情報の状態と実際に取れるDisplayNameを合わせるような処理に細工する
                        if ((antiVirus.DisplayName.CompareTo("^(ウイルスバスター Corp\\.クライアント)$") == 0) && (antiVirus.ProductVersion.CompareTo("11.0") == 0))
                        {
                            // Here the entry itself is changed instead of duplicated: for
                            // ProductVersion "11.0" its DisplayName is replaced before it is
                            // added, so the dictionary's own DisplayName is not kept for that row.
                            antiVirusInfo.pszDisplayName = "^(Trend Micro OfficeScan Agent)$";

                        }
                    }
                    //_______[SecGuard対応]_______
                    antiVirusInfo.pszPublisherName    = antiVirus.PublisherName;
                    antiVirusInfo.pszDisplayVersion   = antiVirus.DisplayVersion;
                    antiVirusInfo.pszProductVersion   = antiVirus.ProductVersion;
                    antiVirusInfo.SupportLimitDate    = Int32.Parse(antiVirus.SupportLimitDate);
                    antiVirusInfo.pszVersionUpperLimit= antiVirus.VersionUpperLimit;
                    antiVirusInfo.pszVersionLowerLimit= antiVirus.VersionLowerLimit;
                    antiVirusInfo.pszProductVersionFormat = antiVirus.ProductVersionFormat;
                    antiVirusInfos.Add(antiVirusInfo);
                }
            }
            NcLogger.Trace(method, "GetAntiVirusInfoList end");
            // Array order follows the dictionary, with each extra entry placed just before the
            // entry it was copied from.
            return antiVirusInfos.ToArray();
        }

        /// <summary>
        /// ウイルス対策ソフト判定結果反映.
        /// </summary>
        /// <param name="checkResult">ウイルス対策ソフト判定結果</param>
        /// <param name="antiVirus">ウイルス対策ソフト結果</param>
        private void AntiVirusResultSet(CheckResult checkResult, AntiVirus antiVirus)
        {
            MethodBase method = System.Reflection.MethodBase.GetCurrentMethod();
            NcLogger.Trace(method, "AntiVirusResultSet start");

            // Result is true whenever this method runs; the false value is set only by the catch
            // in AppendSecurityStatus or by AppendNotLogonError.
            antiVirus.Result            = true;
            antiVirus.Installed         = checkResult.bInstalled;
            antiVirus.ProductName       = checkResult.pszProductName;
            antiVirus.VirusSoftVersion  = checkResult.pszVirusSoftVersion;
            antiVirus.UnknownVersion    = checkResult.bUnknownVersion;

            // The policy test comes first so that, on the security-center-only path where this
            // call did not assign wdCollector, the && short-circuits before the field is read.
            if (!BzManagePolicy.GetPolicyValueAsBool("SE_AV_ANT_EnableOnlySecurityCenter") && wdCollector.isWindowsDefender)
            {
                InvWindowsDefender  windowsDefenderInfo = new InvWindowsDefender();

                windowsDefenderInfo.ProductEnable   = wdCollector.productEnable;
                antiVirus.WindowsDefender           = windowsDefenderInfo;
            }

            // When the version is unknown, pattern date, scan results and the vendor section below
            // are left unset in the inventory.
            if (!checkResult.bUnknownVersion)
            {
                antiVirus.PatternDate           = checkResult.pszPatternDate;
                antiVirus.RealTimeScanResult    = checkResult.realTimeScanState;
                antiVirus.LastScanDate          = checkResult.pszLastScanDate;
                antiVirus.ScanObjectCode        = checkResult.scanObjectCode;
                antiVirus.ScanSettingObjectCode = checkResult.scanSettingObjectCode;
                antiVirus.ScanRate              = checkResult.scanRate;

                //_______[SecGuard対応]_______
                InvSymantec symantecInfo;
                // Created whenever the version is known; it carries only whether the vendor's
                // update tool is installed.
                symantecInfo = new InvSymantec();
                symantecInfo.LiveUpdateInstalled = checkResult.bSymantecLiveUpdateInstalled;

                antiVirus.Symantec = symantecInfo;
                //_______[SecGuard対応]_______
            }

            // セキュリティセンター状態
            if (checkResult.securityCenterStatus != 0)
            {
                // A status of 0 is taken as no security-center information, and the SecurityCenter
                // element is then left unset.
                InvSecurityCenter   securityCenterInfo;
                securityCenterInfo      = new InvSecurityCenter();
                securityCenterInfo.Status   = checkResult.securityCenterStatus;
                securityCenterInfo.Pattern  = checkResult.bSecurityCenterPattern;

                antiVirus.SecurityCenter    = securityCenterInfo;
            }
            NcLogger.Trace(method, "AntiVirusResultSet end");
        }

        /// <summary>ログインユーザが判定できなかった場合のエラー反映.</summary>
        /// <param name="xml">インベントリ</param>
        public void AppendNotLogonError(InventryXml xml, string messageId)
        {
            MethodBase method = System.Reflection.MethodBase.GetCurrentMethod();
            // Builds a fresh AntiVirus object and assigns it to xml.AntiVirus, replacing any
            // section already there, including a Version set earlier; messageId is stored exactly
            // as given.
            AntiVirus antiVirus = new AntiVirus();

            //ログインユーザを判定できないためエラーを出力し終了
            antiVirus.Result        = false;
            antiVirus.MessageId     = messageId;
            xml.AntiVirus           = antiVirus;

            NcLogger.Trace(method, "AppendNotLogonError");
        }
    }
}
