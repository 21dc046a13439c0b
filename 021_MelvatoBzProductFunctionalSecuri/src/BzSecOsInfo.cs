/*
 * Collects OS security inventory into a shared InventryXml object: OS version and network
 * adapters, Windows Update state, the Guest account setting, disk shares whose access lists pass
 * the checks in CheckDacl, and the welcome screen setting. getInfo is the single entry point, and
 * most of its steps are gated by a BzManagePolicy setting. The OS, Guest and share steps each
 * write their own section of xml, catch their exceptions, and record Result false with MessageId
 * SEC-1005. The share check lists disk shares over WMI, drops those without a readable security
 * setting, reads each share's DACL through GetSecurityDescriptor, and flags a share when an allow
 * ACE belongs to Everyone, Guests, a Guest account, or a trustee outside the local groups that
 * CheckUserGroup accepts. The base class holds the xml and process priority that are handed on to
 * helpers, and turns missing INI sections and keys into null.
 */
using Melvato.BzProduct.Common;
using Melvato.BzProduct.Functional.SecurityCheck.Common;
using Melvato.BzProduct.Functional.SecurityCheck.Xml.Inventry;
using Melvato.Common;
using Melvato.Util;
using Melvato.Util.IO;
using System;
using System.Collections.Generic;
using System.Management;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;

namespace Melvato.BzProduct.Functional.SecurityCheck.OsInfo
{
    /// <summary>
    /// 収集情報の基底クラス
    /// </summary>
    class BaseCollectInformation
    {
        /// <summary>
        /// Inventory document that every collector in the hierarchy fills in; subclasses write
        /// their results into its sections.
        /// </summary>
        protected InventryXml xml;
        /// <summary>
        /// CollectInformation does not read this value itself; it only passes it on to
        /// CollectWindowsUpdateInformation.
        /// </summary>
        protected int processPriority;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BaseCollectInformation(InventryXml xml, int processPriority)
        {
            this.xml = xml;
            this.processPriority = processPriority;
        }

        /// <summary>
        /// 指定したセクションを取得
        /// </summary>
        /// <param name="iniFile"></param>
        /// <param name="sectionName"></param>
        /// <returns>セクション。存在しない場合はnull。</returns>
        protected IniFileSection getRstSection(IniFile iniFile, string sectionName)
        {
            MethodBase method = MethodInfo.GetCurrentMethod();

            try
            {
                // Only KeyNotFoundException becomes null, with a trace log, so callers test for
                // null instead of catching; any other exception from the lookup propagates.
                return iniFile[sectionName];
            }
            catch (KeyNotFoundException)
            {
                NcLogger.Trace(method, "RSTファイルにセクションが存在しない：セクション名={0}", sectionName);
                return null;
            }
        }

        /// <summary>
        /// キーに対応する値を取得
        /// </summary>
        /// <param name="section"></param>
        /// <param name="key"></param>
        /// <returns>値</returns>
        protected string getRstKeyValue(IniFileSection section, string key)
        {
            MethodBase method = MethodInfo.GetCurrentMethod();

            try
            {
                // section must be non-null, because the catch handles only a missing key; that
                // case returns null and logs both the section and the key.
                return section[key].Value;
            }
            catch (KeyNotFoundException)
            {
                NcLogger.Trace(method, "RSTファイルにキーが存在しない：セクション名={0} / キー名={1}", section.SectionName, key);
                return null;
            }
        }
    }


    /// <summary>
    /// 収集情報クラス
    /// </summary>
	class CollectInformation : BaseCollectInformation
    {
        // EveryoneのSID
        private const string EVERYONE_SID = "S-1-1-0";
        // Guestsの固定RID
        private const string GUESTS_SID = "S-1-5-32-546";
        //Guestアカウントの固定SID
        private const string REGEX_GUESTS_SID = "^(S-1-5-21-)(\\d+)-(\\d+)-(\\d+)(-501)$";

        // WMI のファイル権限
        private const int WRITE = 1180095;   // ファイル作成・書き込み権限
        /// <summary>
        /// WRITE and UPDATE are used only together, as bit masks in CheckDacl: an ACE whose mask
        /// has no bit outside both of them is passed over.
        /// </summary>
        private const int UPDATE = 1245631;  // 変更権限
        /// <summary>
        /// Compared with the AceType of each DACL entry; ACE types other than these two are
        /// ignored.
        /// </summary>
        private const int ACCESS_ALLOWED_ACE_TYPE = 0;	// ACCESS
        private const int ACCESS_DENIED_ACE_TYPE = 1;	// ACCESS_DENIED

        // リモート管理機能の情報収集クラス
        private IRemoteSecurityCollector remoteSecurityCollector;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CollectInformation(InventryXml xml, int processPriority, IRemoteSecurityCollector remoteSecCollector, bool isExecUser)
            : base(xml, processPriority)
        {
            // Used only by CollectWindowsUpdateInformation.Execute in getInfo.
            remoteSecurityCollector = remoteSecCollector;
            // When true, getInfo only prepares the Windows Update proxy INI file and returns,
            // skipping every other collection step.
            execUser = isExecUser;
        }

        // OS情報を収集するか
        private bool execUser;

        /// <summary>
        /// クライアント情報取得
        /// </summary>
        public void getInfo()
        {
            MethodBase method = MethodInfo.GetCurrentMethod();

            /// 実行ユーザー権限の情報取得項目をここにすべて抜く
            if (execUser)
            {
                // In the exec-user run the proxy INI file is created when either the WSUS check
                // mode policy is valid or automatic change is enabled; the method then returns
                // without running the other steps.
                if (BzManagePolicy.IsValid("SE_OS_WSU_WsusCheckMode") || BzManagePolicy.GetPolicyValueAsBool("SE_OS_WSU_EnableAutoChange"))
                {
                    CollectWindowsUpdateInformation collectWindowsUpdateInformation =
                        new CollectWindowsUpdateInformation(xml, processPriority);
                    collectWindowsUpdateInformation.CreateSpSecProxyIniFile(true);
                }
                return;
            }

            //OSの情報収集を行うかの認証方針を取得
            if (BzManagePolicy.IsValid("SE_OS_OSI_CheckOSInfo"))
            {
                // Fills xml.OSInfo; a failure is recorded there and does not stop the later steps.
                collectOsInfo();
            }
            else
            {
                NcLogger.Information(method, "SE_OS_OSI_CheckOSInfoは無効");
            }

            //WindowsUdateの情報収集を行うかの認証方針を取得
            if (BzManagePolicy.IsValid("SE_OS_WSU_CheckWsus"))
            {
                CollectWindowsUpdateInformation cwui = new CollectWindowsUpdateInformation(xml, processPriority);
                // The remote collector given to the constructor feeds this step.
                cwui.Execute(remoteSecurityCollector);
            }
            else
            {
                NcLogger.Information(method, "SE_OS_WSU_CheckWsusは無効");
            }


            //ゲストアカウントの情報収集を行うかの認証方針を取得
            if (BzManagePolicy.IsValid("SE_OS_OSS_CheckGuestAccount") == true)
            {
                //Windows10以降かを判定
                if (OsInformation.IsWindows10orLater() == false)
                {
                    // On Windows 10 and later this step is skipped, so this method does not set
                    // xml.OsSetting.GuestAccount.
                    collectGuestAccountInfo();
                }
                else
                {
                    NcLogger.Information(method, "Windows10以降であるため、ゲストアカウント収集を行わない");
                }

            }
            else
            {
                NcLogger.Information(method, "SE_OS_GAC_CheckGuestAcountは無効");
            }

            //ファイル共有の情報収集を行うかの認証方針を取得
            if (BzManagePolicy.IsValid("SE_OS_OSS_CheckShareFolder") == true)
            {
                // Writes xml.OsSetting.ShareFolder; errors raised inside it, including those from
                // the DACL group check, end as Result false instead of escaping here.
                collectShareFolderInfo();
            }
            else
            {
                NcLogger.Information(method, "SE_OS_SHF_CheckShareFolderは無効");
            }

            //ウェルカム画面の設定を収集
            WelcomeScreenCollector wsc = new WelcomeScreenCollector();
            // The welcome screen setting is collected on every non-exec-user run, with no policy
            // check.
            wsc.CollectSetting(xml);
        }

        #region "OS情報の収集"
        /// <summary>
        /// OS情報の収集
        /// </summary>
        private void collectOsInfo()
        {
            MethodBase method = MethodInfo.GetCurrentMethod();

            try
            {
                // OS情報
                xml.OSInfo = new Xml.Inventry.OSInfo();
                // OSInfo is created before the helpers run, so the catch below can mark it as
                // failed when a later step throws.
                xml.OSInfo.Version = Util.getDllVersion();

                // collectInstalledOsInfo runs first, so a failure in collectNetworkInfo still
                // leaves the OS version fields filled.
                collectInstalledOsInfo();
                // ネットワーク情報
                collectNetworkInfo();

                xml.OSInfo.Result = true;
            }
            catch (Exception ex)
            {
                // The same OSInfo object keeps the fields set before the failure; only Result and
                // MessageId mark it failed.
                xml.OSInfo.Result = false;
                // SEC-1005 is the message ID used by each failure path in this class.
                xml.OSInfo.MessageId = "SEC-1005";
                NcLogger.Error(ex);
            }
        }

        /// <summary>
        /// 基本情報とサービスパック情報を収集
        /// </summary>
        private void collectInstalledOsInfo()
        {
            // The version, edition and architecture fields come from one OsClassification snapshot
            // plus BzEnvironment and OsInformation lookups, and each field is then logged at
            // information level.
            var osClf = OsInformation.GetOsClassification();

            xml.OSInfo.MajorVersion = osClf.MajorVersion;
            xml.OSInfo.MinorVersion = osClf.MinorVersion;
            xml.OSInfo.SuitePersonal = osClf.SuitePersonal;
            xml.OSInfo.ServicePackMajorVersion = osClf.ServicePackMajorVersion;
            xml.OSInfo.ServicePackMinorVersion = osClf.ServicePackMinorVersion;
            xml.OSInfo.BuildNo = osClf.BuildNo;
            xml.OSInfo.EditionMMS = BzEnvironment.GetCheckFormatOsCode();
            xml.OSInfo.Is64BitOS = OsInformation.Is64BitOS();
            xml.OSInfo.ProductNameVersion = BzEnvironment.GetProductNameVersion(osClf);

            NcLogger.Information(MethodInfo.GetCurrentMethod(), "OsInfo:MajorVersion:{0}", xml.OSInfo.MajorVersion);
            NcLogger.Information(MethodInfo.GetCurrentMethod(), "OsInfo:MinorVersion:{0}", xml.OSInfo.MinorVersion);
            NcLogger.Information(MethodInfo.GetCurrentMethod(), "OsInfo:SuitePersonal:{0}", xml.OSInfo.SuitePersonal);
            NcLogger.Information(MethodInfo.GetCurrentMethod(), "OsInfo:ServicePackMajorVersion:{0}", xml.OSInfo.ServicePackMajorVersion);
            NcLogger.Information(MethodInfo.GetCurrentMethod(), "OsInfo:ServicePackMinorVersion:{0}", xml.OSInfo.ServicePackMinorVersion);
            NcLogger.Information(MethodInfo.GetCurrentMethod(), "OsInfo:BuildNo:{0}", xml.OSInfo.BuildNo);
            NcLogger.Information(MethodInfo.GetCurrentMethod(), "OsInfo:EditionMMS:{0}", xml.OSInfo.EditionMMS);
            NcLogger.Information(MethodInfo.GetCurrentMethod(), "OsInfo:Is64BitOS:{0}", xml.OSInfo.Is64BitOS);
            NcLogger.Information(MethodInfo.GetCurrentMethod(), "OsInfo:ProductNameVersion:{0}", xml.OSInfo.ProductNameVersion);

        }

        /// <summary>
        /// ネットワーク情報の収集
        /// </summary>
        private void collectNetworkInfo()
        {
            // An adapter whose IP array comes back null is dropped, so a MAC address is read only
            // for adapters that report addresses.
            uint[] indexArray = NetworkInformation.GetNetworkAdapterIndex();

            List<InvNetworkAdapter> networkAdapterList = new List<InvNetworkAdapter>();

            foreach (uint setIndex in indexArray)
            {
                InvNetworkAdapter networkAdapter = new InvNetworkAdapter();
                string[] ipArray = NetworkInformation.GetNetworkAdapterIPAdress(setIndex);

                if (ipArray != null)
                {
                    List<string> ipList = new List<string>();
                    ipList.AddRange(ipArray);
                    // The array is copied into a new list owned by this adapter entry.
                    networkAdapter.ipaddress = ipList;

                    ipList = new List<string>();

                    networkAdapter.macaddress = NetworkInformation.GetMACAdress(setIndex);
                    networkAdapterList.Add(networkAdapter);
                }
            }

            // NetworkAdapter is assigned only when at least one adapter qualified; with none, the
            // property keeps whatever the new OSInfo gave it.
            if (networkAdapterList.Count > 0)
            {
                xml.OSInfo.NetworkAdapter = networkAdapterList;
            }
        }

        /// <summary>
        /// ゲストアカウント情報の収集
        /// </summary>
        private void collectGuestAccountInfo()
        {
            MethodBase method = MethodInfo.GetCurrentMethod();
            try
            {
                GuestAccountResult xmlResult = new GuestAccountResult();
                // The result object is attached before the native call, so the catch can mark this
                // same object as failed.
                xml.OsSetting.GuestAccount = xmlResult;
                // バージョン
                xml.OsSetting.Version = Util.getDllVersion();

                CheckGuestAccountResult result;
                // Guestアカウントの設定取得
                UseSpSecOsSetting.InitProcessGuestAccount(out result);
                xml.OsSetting.GuestAccount.CheckResult = result.bGuestAccount;
                xml.OsSetting.GuestAccount.AccountName = result.pszAccountName;
                xml.OsSetting.GuestAccount.Result = true;
            }
            catch (Exception e)
            {
                NcLogger.Warning(e);
                // The last Win32 error code is logged next to the exception.
                int errorCode = Marshal.GetLastWin32Error();
                NcLogger.Error(method, "Guestアカウントの設定取得に失敗：errorcode={0}", errorCode);
                xml.OsSetting.GuestAccount.Result = false;
                xml.OsSetting.GuestAccount.MessageId = "SEC-1005";
            }
        }

        /// <summary>
        /// ファイル共有の設定情報を取得し、XMLオブジェクトに設定する
        /// </summary>
        private void collectShareFolderInfo()
        {
            MethodBase method = MethodInfo.GetCurrentMethod();
            try
            {
                ShareFolderResult xmlResult = new ShareFolderResult();
                // Attached before the scan so the catch can mark this same object as failed.
                xml.OsSetting.ShareFolder = xmlResult;
                // バージョン
                xml.OsSetting.Version = Util.getDllVersion();

                // 共有フォルダの設定取得
                List<ShereFolderSetting> shareFolderSettingList = new List<ShereFolderSetting>();
                // CheckResult is true once any share's descriptor was read, not only when a share
                // was flagged; the flagged shares go into the list.
                xml.OsSetting.ShareFolder.CheckResult = GetShareFolderSetting(ref shareFolderSettingList);
                xml.OsSetting.ShareFolder.ShareFolderSetting = shareFolderSettingList;

                xml.OsSetting.ShareFolder.Result = true;
            }
            catch (Exception e)
            {
                // Only a warning is logged here, unlike the Guest path, which also logs an error
                // with the Win32 code.
                NcLogger.Warning(e);
                xml.OsSetting.ShareFolder.Result = false;
                xml.OsSetting.ShareFolder.MessageId = "SEC-1005";
            }
        }

        /// <summary>
        /// 共有フォルダの設定情報を取得する
        /// </summary>
        /// <param name="list">共有フォルダ設定のリスト</param>
        /// <returns></returns>
        private bool GetShareFolderSetting(ref List<ShereFolderSetting> list)
        {
            MethodBase method = MethodInfo.GetCurrentMethod();
            NcLogger.Information(method, "共有フォルダ収集開始");

            bool ret = false;

            ShereFolderSetting shareFolder;
            // ワークグループのローカルユーザを収集するという要求定義のため、IsDomainメソッドを
            // 見ず、ローカルグループだけ取得する
            List<string> localGroupList = new List<string>();
            // Type='0' limits win32_share to disk drive shares, leaving out printer, device, IPC
            // and administrative shares.
            ManagementScope scope = new ManagementScope(@"\\.\ROOT\cimv2");
            ObjectQuery query = new ObjectQuery("SELECT * FROM win32_share WHERE Type='0'");

            using (var query1 = new ManagementObjectSearcher(scope, query))
            {
                //ローカルグループ取得
                GetLocalGroup(out localGroupList);

                foreach (ManagementObject obj in query1.Get())
                {
                    try
                    {
                        // ファイルセキュリティ情報が取得できない共有フォルダはスキップ
                        if (CheckSecurity(obj["Name"].ToString()) == false)
                        {
                            NcLogger.Information(method, "共有「{0}」はセキュリティを持たないため、無視する。", obj["Name"].ToString());
                            continue;
                        }
                    }
                    catch (Exception)
                    {
                        NcLogger.Warning(method, "共有フォルダ情報：Nameを取得できませんでした");
                        continue;
                    }

                    // GetDescriptor throws ManagementException on a nonzero WMI return code; this
                    // loop does not catch it, so the whole scan ends.
                    ManagementBaseObject descriptor = GetDescriptor(obj["Name"].ToString());
                    // A null descriptor means the Descriptor property could not be read; the share
                    // is then passed over without changing ret.
                    if (descriptor != null)
                    {
                        NcLogger.Trace(method, "LocalFolderName [{0}]", obj["Path"]);
                        // DACL is cast to an array of ACE objects; it may be null, and CheckDacl
                        // handles that case.
                        ManagementBaseObject[] dacls = (ManagementBaseObject[])descriptor["DACL"];
                        string setName = "";

                        shareFolder = new ShereFolderSetting();
                        // ret becomes true for any share whose descriptor was read, whether or not
                        // the share is added below.
                        ret = true;
                        // setName receives the trustee that caused the match, domain-qualified
                        // when a domain is present, and it is stored as UserName.
                        if (CheckDacl(dacls, localGroupList, out setName))
                        {
                            shareFolder.ShareName = (string)obj["Name"];
                            shareFolder.FolderName = (string)obj["Path"];
                            shareFolder.UserName = setName;
                            NcLogger.Information(method,"bad acl.[{0}][{1}][{2}]", shareFolder.ShareName, shareFolder.FolderName, shareFolder.UserName);
                            list.Add(shareFolder);
                        }
                    }
                }
            }
            NcLogger.Information(method, "共有フォルダ収集終了");
            return ret;
        }

        /// <summary>
        /// ACLをチェックする
        /// </summary>
        /// <param name="aces">ACLのACEテーブルのリスト</param>
        /// <param name="name">取得したACEテーブル中のユーザ名</param>
        /// <returns></returns>
        private bool CheckDacl(ManagementBaseObject[] aces, List<string> groupList, out string name)
        {
            MethodBase method = MethodInfo.GetCurrentMethod();
            Boolean result = false;

            // allowedSidList collects the SIDs of deny ACEs; an allow ACE for a SID already in it
            // is ignored, so a deny hides only the allows that come after it in the array.
            List<string> allowedSidList = new List<string>();
            name = "";
            // A share with no DACL returns false with an empty name, so it is never flagged.
            if (aces == null)
            {
                NcLogger.Information(method, "acesがnullオブジェクトのため、無視する。");
                return result;
            }

            foreach (ManagementBaseObject ace in aces)
            {
                if (ace["AccessMask"] != null)
                {
                    UInt32 accessMask = (UInt32)ace["AccessMask"];
                    // For example, a mask whose set bits all lie in both WRITE and UPDATE is
                    // logged and skipped, while a mask with any bit outside either constant goes
                    // on to the trustee checks.
                    if (((WRITE & accessMask) == accessMask) && ((UPDATE & accessMask) == accessMask))
                    {
                        NcLogger.Trace(method, "ファイル作成・書き込み権限なし");
                    }
                    else if (ace["Trustee"] != null)
                    {
                        ManagementBaseObject trustee = (ManagementBaseObject)ace["Trustee"];
                        if (trustee["SIDString"] != null)
                        {
                            // SIDString
                            string sidString = (string)trustee["SIDString"];
                            if (ace["AceType"] != null)
                            {
                                UInt32 aceType = (UInt32)ace["AceType"];
                                if (ACCESS_DENIED_ACE_TYPE == aceType)
                                {
                                    allowedSidList.Add(sidString);
                                }
                                else if ((ACCESS_ALLOWED_ACE_TYPE == aceType)
                                    && (!allowedSidList.Contains(sidString)))
                                {
                                    NcLogger.Trace(method, "SID={0}", sidString);
                                    // Name
                                    if (trustee["Name"] != null)
                                    {
                                        // name is overwritten for every allow ACE examined, so on
                                        // a false return it may hold the last trustee seen; the
                                        // caller reads it only when true is returned.
                                        name = (string)trustee["Name"];

                                        // SIDがEveryone（S-1-1-0）・Guestsローカルグループ（S-1-5-32-546）、Guestアカウント（RID:501）の場合は、その時点で後続処理を行わない
                                        if (CheckEveryoneOrGuest(sidString))
                                        {
                                            result = true;
                                            break;
                                        }

                                        // A trustee whose name is a local group, other than the
                                        // Everyone and Guest cases above, gets no further check;
                                        // any other name is checked for its group membership.
                                        if (groupList.Contains((string)trustee["Name"]) == false)
                                        {
                                            // ドメイン名を設定
                                            string domainName = (string)trustee["Domain"];
                                            if (!string.IsNullOrEmpty(domainName))
                                            {
                                                name = String.Format(@"{0}\{1}", domainName, name);
                                                NcLogger.Trace(method, "DomainName {0}", name);
                                            }

                                            // ユーザの所属グループが合致するかチェック
                                            try
                                            {
                                                int isOk = 0;

                                                UseSpSecOsSetting.CheckUserGroup(name, out isOk);

                                                // CheckUserGroup reports a match through isOk == 1;
                                                // any other value moves on to the next ACE.
                                                if (1 == isOk)
                                                {
                                                    result = true;
                                                    break;
                                                }
                                            }
                                            catch (Exception e)
                                            {
                                                NcLogger.Warning(e);
                                                int errorCode = Marshal.GetLastWin32Error();

                                                // The failure is rethrown as ManagementException,
                                                // which GetShareFolderSetting does not catch, so
                                                // collectShareFolderInfo records the whole share
                                                // check as failed.
                                                throw new ManagementException(String.Format("ユーザの所属するグループの取得に失敗：errorcode={0}", errorCode));
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

            }
            return result;
        }

        /// <summary>
        /// ローカルグループを取得
        /// </summary>
        /// <param name="groupList"></param>
        private static void GetLocalGroup(out List<string> groupList)
        {
            MethodBase method = MethodInfo.GetCurrentMethod();
            groupList = new List<string>();

            ManagementScope scope = new ManagementScope(@"\\.\ROOT\cimv2");
            // LocalAccount=TRUE keeps only the groups defined on this machine; CheckDacl compares
            // these names with trustee names through List.Contains, which is exact and
            // case-sensitive.
            ObjectQuery query = new ObjectQuery("SELECT * FROM Win32_Group WHERE LocalAccount=TRUE");

            using (var query1 = new ManagementObjectSearcher(scope, query))
            {
                foreach (ManagementObject obj in query1.Get())
                {
                    groupList.Add((string)obj["Name"]);
                }
            }
            return;
        }
        
        /// <summary>
        /// Everyone or GUESTのSIDの場合、trueを返す
        /// </summary>
        /// <param name="sid"></param>
        /// <returns></returns>
        private static bool CheckEveryoneOrGuest(string sid)
        {
            bool ret = false;

            // For example, S-1-5-21-11-22-33-501 matches the Guest pattern, while
            // S-1-5-21-11-22-33-5010 does not because of the end anchor. IgnoreCase also accepts a
            // lowercase prefix, whereas the Everyone and Guests comparisons below are exact.
            Regex regGuests = new Regex(REGEX_GUESTS_SID, RegexOptions.IgnoreCase);

            if (regGuests.IsMatch(sid))
            {
                ret = true;
            }
            else if (EVERYONE_SID == sid || GUESTS_SID == sid)
            {
                ret = true;
            }

            return ret;
        }

        /// <summary>
        /// 指定した共有フォルダのファイルセキュリティ情報を取得できるかを確認する
        /// </summary>
        /// <param name="shareName">取得したいファイルセキュリティ情報を持つ共有フォルダの名前</param>
        /// <returns>取得できた場合はtrue、それ以外（取得できなかった）場合はfalse</returns>
        private static bool CheckSecurity(string shareName)
        {
            // Every call enumerates all Win32_LogicalShareSecuritySetting instances and returns
            // true at the first one whose Name equals shareName exactly; an instance whose Name
            // cannot be read is logged and skipped.
            ManagementScope scope = new ManagementScope(@"\\.\ROOT\cimv2");
            ObjectQuery query = new ObjectQuery("SELECT * FROM Win32_LogicalShareSecuritySetting");

            using (var query1 = new ManagementObjectSearcher(scope, query))
            {
                foreach (ManagementObject obj in query1.Get())
                {
                    try
                    {
                        if (shareName == obj["Name"].ToString())
                        {
                            return true;
                        }
                    }
                    catch (Exception)
                    {
                        NcLogger.Warning(MethodInfo.GetCurrentMethod(), "ファイルセキュリティ情報：Nameを取得できませんでした");
                    }
                }
            }

            // No match, or no instances at all, gives false.
            return false;
        }

        /// <summary>
        /// 共有フォルダの権限情報を取得
        /// </summary>
        /// <param name="shareName"></param>
        /// <returns></returns>
        private static ManagementBaseObject GetDescriptor(string shareName)
        {
            // Backslashes and single quotes are escaped for the quoted key in the WMI object path,
            // and a null name becomes an empty key; for example, a share named it's becomes it\'s.
            string escapedShareName = (shareName ?? "").Replace("\\", "\\\\").Replace("'", "\\'");
            ManagementObject result
                = new ManagementObject(String.Format(@"\root\cimv2:Win32_LogicalShareSecuritySetting.Name='{0}'", escapedShareName));
            ManagementBaseObject outParams
                = result.InvokeMethod("GetSecurityDescriptor", null, null);

            uint returnValue;
            try
            {
                returnValue = (uint)outParams.Properties["ReturnValue"].Value;
            }
            catch (Exception)
            {
                NcLogger.Warning(MethodInfo.GetCurrentMethod(), "共有フォルダ情報：「{0}」のSecurityDescriptor取得WMIのReturnValueを取得できませんでした", shareName);
                // An unreadable ReturnValue is treated as success, so the Descriptor read below is
                // still tried.
                returnValue = 0;
            }

            if (returnValue != 0)
            {
                // Any nonzero code is thrown and propagates out of GetShareFolderSetting.
                throw new ManagementException(String.Format("Error code : {0}.", returnValue));
            }

            try
            {
                return (ManagementBaseObject)outParams.Properties["Descriptor"].Value;
            }
            catch (Exception)
            {
                NcLogger.Warning(MethodInfo.GetCurrentMethod(), "共有フォルダ情報：「{0}」のSecurityDescriptorを取得できませんでした", shareName);
                // Null tells the caller to skip this share.
                return null;
            }
        }

        #endregion "OS情報の収集"
    }
}
