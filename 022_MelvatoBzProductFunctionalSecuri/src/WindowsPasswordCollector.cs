/*
 * Decides whether the current Windows user has a logon password and writes the answer to
 * xml.Password.Logon as Value 0, 1 or 2. It first looks the user up in the local account database
 * or Active Directory. That lookup yields the last password change time and whether the user may
 * change the password, both kept in instance fields. If a saved diagnosis file for the user is not
 * older than that change and holds one of three known codes, the earlier answer is reused.
 * Otherwise the password is tested, either by a LogonUser attempt with a null password or by the
 * native library, depending on a policy and the cannot-change flag.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.DirectoryServices.ActiveDirectory;
using System.DirectoryServices.AccountManagement;
using System.Management;
using System.Security.Principal;
using Melvato.Common;
using Melvato.BzProduct.Functional.SecurityCheck.Common;
using Melvato.BzProduct.Functional.SecurityCheck.Xml.Inventry;
using Melvato.BzProduct.Functional.SecurityCheck.Xml.Result;
using Melvato.BzProduct.Functional.SmartOperationManager.Common;
using Melvato.BzProduct.Common;

namespace Melvato.BzProduct.Functional.SecurityCheck.Paswd
{
    using Util = global::Melvato.Util;

    public class WindowsPasswordCollector : AbstractSecurityCollector, ISecurityCollector
    {
        /// <summary>
        /// ユーザーObject プロパティ名
        /// </summary>
        private const string WIN_NT_USER = "WinNT://{0}/{1}/{2}";    // [WinNT://{machine name}/{user name}]
        /// <summary>
        /// グループObject プロパティ名
        /// </summary>
        private const string WIN_NT_GROUP = "WinNT://{0}/{1},group"; // [WinNT://{machine name}/{group name},group]
        /// <summary>
        /// ローカルコンピューターObject プロパティ名
        /// </summary>
        private const string WIN_NT_COMPUTER = "WinNT://{0},computer";

        /// <summary>
        /// Written by getUserPrincipalInfo, which has to run before AppendSecurityStatus reads
        /// either field. The class's fixed sentinel date stands for a time that could not be
        /// obtained.
        /// </summary>
        private DateTime lastPasswordSecSet;
        /// <summary>
        /// Set to true whenever the lookup fails, which sends the old method to the LogonUser test
        /// instead of the native call.
        /// </summary>
        private bool userCannotChangePassword;

        /// <summary>
        /// ログオンユーザトークンの格納先
        /// </summary>
        private IntPtr pUserToken = IntPtr.Zero;
        /// <summary>
        /// ログオンの種類
        /// </summary>
        private enum LOGON_TYPE : int
        {
            /// <summary>
            /// Values follow the Win32 LOGON32 constants. Of these and the provider values below,
            /// the class passes only LOGON32_LOGON_INTERACTIVE and LOGON32_PROVIDER_DEFAULT.
            /// </summary>
            LOGON32_LOGON_INTERACTIVE = 2,
            LOGON32_LOGON_NETWORK = 3,
            LOGON32_LOGON_BATCH = 4,
            LOGON32_LOGON_SERVICE = 5,
            LOGON32_LOGON_UNLOCK = 7,                // NT4以降
            LOGON32_LOGON_NETWORK_CLEARTEXT = 8,     // NT4以降
            LOGON32_LOGON_NEW_CREDENTIALS = 9,       // NT4以降
        }

        /// <summary>
        /// ログオン時の認証方法の指定
        /// </summary>
        private enum LOGON_PROVIDER : int
        {
            LOGON32_PROVIDER_DEFAULT = 0,
            LOGON32_PROVIDER_WINNT35,
            LOGON32_PROVIDER_WINNT40,
            LOGON32_PROVIDER_WINNT50
        }

        /// <summary>
        /// Returns true and a token when the credentials log on. SetLastError lets the reason for a
        /// false return be read with Marshal.GetLastWin32Error.
        /// </summary>
        [DllImport("advapi32.dll", SetLastError = true)]
        public static extern bool LogonUser(
            String lpszUsername,
            String lpszDomain,
            String lpszPassword,
            int dwLogonType,
            int dwLogonProvider,
            out IntPtr phToken
        );


        public void AppendSecurityStatus(SecurityCollectCondition condition,
                                         InventryXml xml,
                                         IRemoteSecurityCollector remoteSecurityCollector)
        {
            System.Reflection.MethodBase mb = System.Reflection.MethodBase.GetCurrentMethod();

            NcLogger.Trace(mb, "AppendSecurityStatus start.");

            bool policyValue = false;

            policyValue = BzManagePolicy.IsValid("SE_PW_LOG_CheckLogonPassword");
            // With the policy off, nothing is written to xml, not even Version.
            if (!policyValue)
            {
                NcLogger.Information(mb, "PW_LOG_CheckLogonPasswordは無効");
                return;
            }

            xml.Password.Version = GetModuleVersion();
            InvLogon res = new InvLogon();
            // Attached before the try so the catch and every early return leave this entry in the
            // output.
            xml.Password.Logon = res;

            try
            {
                // Both LogonUser tests pass this null password, so a failed logon is read as a
                // password being set.
                string password = null;

                string userDomainName = System.Environment.UserDomainName;
                string machineName = System.Environment.MachineName;
                string userName = System.Environment.UserName;

                // Must come first: it fills lastPasswordSecSet and userCannotChangePassword, which
                // are logged and compared below.
                getUserPrincipalInfo(userDomainName, machineName, userName);

                // ※セキュリティ診断結果ファイル読み込み実施
                DateTime emptyDate = new DateTime(1990, 1, 1);
                DateTime secResultExecTime = new DateTime(1990, 1, 1);

                string secResultCode = string.Empty;

                NcLogger.Information(System.Reflection.MethodBase.GetCurrentMethod(),
                                     String.Format("lastPasswordSecSet：{0}，userCannotChangePassword：{1}", lastPasswordSecSet, userCannotChangePassword));

                // Returns the stored result code of the SEC-6175 item, or an empty string, and
                // sets the saved diagnosis time.
                secResultCode = getSecurityResult(out secResultExecTime);

                NcLogger.Information(System.Reflection.MethodBase.GetCurrentMethod(),
                                     String.Format("前回のパスワード診断結果。secResultExecTime：{0} , secResultCode：{1}", secResultExecTime, secResultCode));

                // ①１回目診断時のセキュリティ結果が存在する場合
                // ②最終パスワード変更日時が取得できない場合
                // ③セキュリティ診断結果ファイルの診断日時＜最終パスワード変更日時 場合
                if (DateTime.Compare(lastPasswordSecSet, emptyDate) != 0 &&
                    DateTime.Compare(secResultExecTime, emptyDate) != 0 &&
                    DateTime.Compare(secResultExecTime, lastPasswordSecSet) >= 0 &&
                    !String.IsNullOrEmpty(secResultCode))
                {
                    // The codes map onto the same Value scale the live checks write: SEC-1502
                    // gives 0, SEC-1501 gives 1, and SEC-1503 gives 2. Every live path writes 1
                    // when a password is set.
                    switch (secResultCode)
                    {
                        case "SEC-1502":
                            res.Result = true;
                            res.Value = 0;
                            break;

                        case "SEC-1501":
                            res.Result = true;
                            res.Value = 1;
                            break;

                        case "SEC-1503":
                            res.Result = true;
                            res.Value = 2;
                            break;

                        default:
                            // An unknown code is not returned early; the method falls through to a
                            // live check, which overwrites Result and Value.
                            res.Result = false;
                            break;
                    }

                    if (res.Result == true)
                    {
                        NcLogger.Information(System.Reflection.MethodBase.GetCurrentMethod(),
                                             String.Format("前回セキュリティ診断結果を表示する。result.Result：{0} , result.Value：{1}", res.Result, res.Value));
                        return;
                    }
                }

                // ※ポリシー「PW_LOG_CheckLogonPasswordNewMethod」が有効か判定する
                // └ポリシーの取得に失敗した場合は、旧方式とする。
                try
                {
                    // This replaces the gate policy value read above. An exception other than
                    // NcFileOperationException goes to the outer catch and yields SEC-1005.
                    policyValue = BzManagePolicy.GetPolicyValueAsBool("SE_PW_LOG_CheckLogonPasswordNewMethod");
                }
                catch (Util.NcFileOperationException)
                {
                    NcLogger.Error(System.Reflection.MethodBase.GetCurrentMethod(), "ポリシー値の読み込み失敗 {0}", "SE_PW_LOG_CheckLogonPasswordNewMethod");
                    policyValue = false;
                }

                bool isSettedPassword = false;

                if (policyValue)
                {
                    NcLogger.Information(System.Reflection.MethodBase.GetCurrentMethod(), "新方式で診断した。userDomainName：{0}, userName：{1}", userDomainName, userName);

                    // 偽装ログオンを行う
                    NcLogger.Information(System.Reflection.MethodBase.GetCurrentMethod(), "偽装ログオンを行う。");

                    // The LogonUser result is inverted: failing to log on with the null password
                    // counts as a password being set.
                    isSettedPassword = !LogonUser(
                                        userName,
                                        userDomainName,
                                        password,
                                        (int)LOGON_TYPE.LOGON32_LOGON_INTERACTIVE,
                                        (int)LOGON_PROVIDER.LOGON32_PROVIDER_DEFAULT,
                                        out pUserToken
                                    );

                    // Read straight after LogonUser, before another call can replace the thread's
                    // last error. It only matters when the logon failed.
                    int i = Marshal.GetLastWin32Error();

                    // System.ComponentModel.Win32Exception (0x80004005): ログオン試行で、指定された使用日時に違反が発生しました
                    if (isSettedPassword && i == 1327)
                    {
                        isSettedPassword = false;
                    }

                    res.Result = true;
                    // In the new method, Value is 1 for a set password and 0 otherwise.
                    res.Value = isSettedPassword ? 1 : 0;
                    NcLogger.Information(System.Reflection.MethodBase.GetCurrentMethod(),
                                         String.Format("isSettedPassword：{0}", isSettedPassword));
                }
                else
                {
                    NcLogger.Information(System.Reflection.MethodBase.GetCurrentMethod(), "旧方式で診断した。userDomainName：{0}, userName：{1}", userDomainName, userName);

                    // Users who may change their password get the native check. All others get the
                    // LogonUser test, including any user whose lookup failed, since the flag then
                    // defaults to true.
                    if (!userCannotChangePassword)
                    {
                        // パスワードを変更する
                        NcLogger.Information(System.Reflection.MethodBase.GetCurrentMethod(), "パスワード変更を行う。");

                        UseSpSecPassword.WindowsPasswordStatus status = new UseSpSecPassword.WindowsPasswordStatus();
                        // Only status.bSet decides Value; resultCode is just traced.
                        int resultCode = UseSpSecPassword.GetWindowsPasswordStatus(ref status);
                        res.Result = true;
                        res.Value = status.bSet ? 1 : 0;
                        NcLogger.Trace(System.Reflection.MethodBase.GetCurrentMethod(), "res：{0}", resultCode);
                    }
                    else
                    {
                        // 偽装ログオンを行う
                        NcLogger.Information(System.Reflection.MethodBase.GetCurrentMethod(), "偽装ログオンを行う。");

                        isSettedPassword = !LogonUser(
                                            userName,
                                            userDomainName,
                                            password,
                                            (int)LOGON_TYPE.LOGON32_LOGON_INTERACTIVE,
                                            (int)LOGON_PROVIDER.LOGON32_PROVIDER_DEFAULT,
                                            out pUserToken
                                        );

                        // As above, the error is read at once so the 1327 test sees LogonUser's
                        // own code.
                        int i = Marshal.GetLastWin32Error();

                        // System.ComponentModel.Win32Exception (0x80004005): ログオン試行で、指定された使用日時に違反が発生しました
                        if (isSettedPassword && i == 1327)
                        {
                            isSettedPassword = false;
                        }

                        res.Result = true;
                        // Here a missing password gives 2, not 0, so the same outcome is recorded
                        // apart from the new method when the user cannot change the password.
                        res.Value = isSettedPassword ? 1 : 2;
                        NcLogger.Information(System.Reflection.MethodBase.GetCurrentMethod(),
                                             String.Format("isSettedPassword：{0}", isSettedPassword));
                    }
                }
            }
            catch (Exception exception)
            {
                // Any exception, including one from the principal lookup that was not caught there
                // or from the native DLL, ends here with SEC-1005.
                NcLogger.Error(exception);
                res.Result = false;
                res.MessageId = "SEC-1005";
            }

            NcLogger.Trace(mb, "AppendSecurityStatus end.");
        }

        /// <summary>
        /// 未ログオン時のエラー出力
        /// </summary>
        /// <param name="xml"></param>
        /// <param name="messageId"></param>
        public void AppendNotLogonError(InventryXml xml, string messageId)
        {
            // Replaces any Logon entry with a failed one carrying messageId, without writing
            // Version.
            var invLogon = new InvLogon();
            invLogon.Result = false;
            invLogon.MessageId = messageId;
            xml.Password.Logon = invLogon;
        }

        private string getSecurityResult(out DateTime secResultExecTime)
        {
            // Under SYSTEM, the process token does not belong to the signed-in user, so the active
            // user's SID is looked up instead. Otherwise the process user's own SID is used.
            WindowsIdentity id = WindowsIdentity.GetCurrent();
            string result = String.Empty;
            string sid = null;
            secResultExecTime = new DateTime(1990, 1, 1);

            if (id.IsSystem)
            {
                // ※アクティブなユーザのＳＩＤを取得する
                NcLogger.Trace(System.Reflection.MethodBase.GetCurrentMethod(), "id.IsSystem is True.");
                sid = GetActiveUserSID();
            }
            else
            {
                NcLogger.Trace(System.Reflection.MethodBase.GetCurrentMethod(), "id.IsSystem is Flase.");
                sid = id.User.Value;
            }
            NcLogger.Trace(System.Reflection.MethodBase.GetCurrentMethod(), "sid：{0}", sid);

            // ※そのユーザＳＩＤのフォルダからセキュリティ診断結果ファイルを読み込む
            string resultPath = Melvato.Common.NcEnvironment.ProgramDataDirectoryPathName + "\\Pref\\CheckResult\\" + sid;

            SecResultXml xml;
            // If the load fails, the time stays at the sentinel and the result stays empty, which
            // makes the caller skip the saved answer.
            if (this.LoadSecResultXml(resultPath, out xml))
            {
                // 診断日時を取得
                secResultExecTime = xml.Common.ExecTime;

                // result の result を更新
                foreach (SecCategoryData val in xml.CategoryList)
                {
                    // Only the first category whose id is Other is searched; the loop stops after
                    // it whether or not the item turned up.
                    if (val.id == BzSecCommonDefine.TypeCategory.Other)
                    {
                        foreach (SecItemData data in val.Item)
                        {
                            // Items without title_code are skipped; the first SEC-6175 item
                            // supplies the result.
                            if (!String.IsNullOrEmpty(data.title_code) && data.title_code.Equals("SEC-6175"))
                            {
                                result = data.resultcode;
                                break;
                            }
                        }
                        break;
                    }
                }
            }
            else
            {
                NcLogger.Error(System.Reflection.MethodBase.GetCurrentMethod(), "診断結果ファイルの読み込みに失敗しました。");
            }

            return result;
        }

        /// <summary>
        /// Looks the user up in the local account store or the computer's domain, then stores the
        /// last password change time and the cannot-change flag. If anything fails, both are left
        /// at their defaults.
        /// </summary>
        private void getUserPrincipalInfo(string userDomainName, string machineName, string userName)
        {
            PrincipalContext context = null;
            UserPrincipal users = null;
            PrincipalSearcher searcher = null;
            UserPrincipal findUser = null;

            // Defaults are set first so the not-found return and the catch both leave the sentinel
            // time and a true cannot-change flag.
            this.lastPasswordSecSet = new DateTime(1990, 1, 1);
            this.userCannotChangePassword = true;

            try
            {
                if (userDomainName.Equals(machineName))
                {
                    // ※ワークグループ環境であり、ユーザをマシンの管理しているデータベース(SDSAM)から検索する
                    context = new PrincipalContext(ContextType.Machine);
                    users = new UserPrincipal(context);
                    users.SamAccountName = userName;

                    searcher = new PrincipalSearcher(users);

                    findUser = searcher.FindOne() as UserPrincipal;
                    NcLogger.Information(System.Reflection.MethodBase.GetCurrentMethod(), "ワークグループ環境としてパスワード診断を行う。");
                }
                else
                {
                    // ※ドメイン環境であり、ユーザをADから検索する
                    String DomainName = Domain.GetComputerDomain().Name;
                    context = new PrincipalContext(ContextType.Domain, DomainName);
                    users = new UserPrincipal(context);
                    // The query-by-example filter sets both the UPN built from the computer's
                    // domain and the SAM name, so a principal must match both.
                    users.UserPrincipalName = userName + "@" + DomainName;
                    users.SamAccountName = userName;

                    searcher = new PrincipalSearcher(users);

                    findUser = searcher.FindOne() as UserPrincipal;
                    NcLogger.Information(System.Reflection.MethodBase.GetCurrentMethod(), "ドメイン環境としてパスワード診断を行う。");
                }

                // ユーザ情報オブジェクトが取得できない場合
                if (findUser == null)
                {
                    NcLogger.Warning(System.Reflection.MethodBase.GetCurrentMethod(), "ユーザーが存在しない。");
                    return;
                }

                // LastPasswordSet is nullable. A null makes this cast throw, and the catch then
                // restores the defaults.
                this.lastPasswordSecSet = (DateTime)findUser.LastPasswordSet;

                TimeSpan timeSpan = TimeZoneInfo.Local.GetUtcOffset(DateTime.Now);
                NcLogger.Trace(System.Reflection.MethodBase.GetCurrentMethod(), "lastPasswordSecSet:{0},timeSpan:{1}", lastPasswordSecSet, timeSpan.ToString());
                // Shifts the value by the current local UTC offset before it is compared with the
                // diagnosis time. Under +09:00, 00:00 becomes 09:00.
                this.lastPasswordSecSet = lastPasswordSecSet.Add(timeSpan);
                NcLogger.Information(System.Reflection.MethodBase.GetCurrentMethod(), "最終パスワード変更日時を取得する。lastPasswordSecSet:{0}", lastPasswordSecSet);

                this.userCannotChangePassword = findUser.UserCannotChangePassword;
            }
            catch (Exception)
            {
                // Any lookup failure ends here, for example when Domain.GetComputerDomain finds no
                // domain. The defaults are restored, so a live check takes the LogonUser path.
                NcLogger.Information(System.Reflection.MethodBase.GetCurrentMethod(), "ADキャッシュユーザーとしてパスワード診断を行う。");

                this.lastPasswordSecSet = new DateTime(1990, 1, 1);
                this.userCannotChangePassword = true;
            }
            finally
            {
                // Each object is disposed only if it was created, so a failure part way through
                // still releases what exists.
                if (findUser != null)
                    findUser.Dispose();
                if (users != null)
                    users.Dispose();
                if (searcher != null)
                    searcher.Dispose();
                if (context != null)
                    context.Dispose();
            }
        }


        /// <summary>
        /// Finds the SID of the active user, whose name comes back as domain\name, through a WMI
        /// query on Win32_UserAccount. It returns null when the name is empty, not in two parts,
        /// unmatched, or the query fails.
        /// </summary>
        private static string GetActiveUserSID()
        {
            //アクティブユーザ名を取得
            string activeUserName = Util.OsInformation.GetActiveUserName();
            if (string.IsNullOrEmpty(activeUserName))
            {
                NcLogger.Trace(System.Reflection.MethodBase.GetCurrentMethod(),
                    "activeUserが取得できませんでした。");
                return null;
            }

            NcLogger.Trace(System.Reflection.MethodBase.GetCurrentMethod(), "activeUser:{0}", activeUserName);
            string[] activeUserInfo = activeUserName.Split('\\');
            if (activeUserInfo.Length != 2)
            {
                NcLogger.Trace(System.Reflection.MethodBase.GetCurrentMethod(),
                    "activeUserの分割に失敗しました。", activeUserName);
                return null;
            }

            string domain = activeUserInfo[0];
            string accountName = activeUserInfo[1];

            try
            {
                // Both values go through EscapeWql because they are placed inside single-quoted
                // WQL literals.
                string query = string.Format("SELECT SID FROM Win32_UserAccount Where " +
                    "Domain='{0}' and Name='{1}'", EscapeWql(domain), EscapeWql(accountName));

                NcLogger.Trace(System.Reflection.MethodBase.GetCurrentMethod(),
                    "query:{0}", query);
                ManagementObjectSearcher mos = new ManagementObjectSearcher(query);

                // The first row's SID is returned; with no rows, null is returned.
                foreach (ManagementObject mo in mos.Get())
                {
                    return (string)mo["SID"];
                }

                return null;
            }
            catch (NotImplementedException)
            {
                // no WMI on this host: the account running this process, under whose SID the result was written
                return Melvato.Util.UserInformation.CurrentUserSid().Value;
            }
            catch (Exception exception)
            {
                NcLogger.Error(exception);
                return null;
            }
        }

        /// <summary>
        /// WQLの文字列リテラル用にエスケープする
        /// </summary>
        private static string EscapeWql(string value)
        {
            // Backslashes are doubled first so the ones added before quotes are not doubled again.
            // a'b becomes a\'b, and a\b becomes a\\b.
            return value.Replace("\\", "\\\\").Replace("'", "\\'");
        }

        /// <summary>
        /// セキュリティ診断結果ファイル読み込み（assetsフォルダ）
        /// BzSecResult.pdzがある場合はBzSecResult.pdzからBzSecResult.xmlに複合化して使用する。
        /// </summary>
        /// <returns></returns>
        private bool LoadSecResultXml(string path, out SecResultXml xml)
        {
            // Both names point into the per-user folder; the .pdz form wins when both exist.
            string resultFile = Util.FileUtil.JoinPathName(path, "BzSecResult.xml");
            string resultFileEnc = Util.FileUtil.JoinPathName(path, "BzSecResult.pdz");

            bool isPdz = false;
            // When the .pdz exists, it is decrypted to the .xml path, and isPdz records that the
            // .xml is a temporary copy.
            if (Util.FileUtil.ExistFile(resultFileEnc) == true)
            {
                //暗号化されたファイルの複合化
                Util.Security.NcCoding.DecryptOfFile(resultFileEnc, resultFile);
                isPdz = true;
            }

            // セキュリティ診断結果ファイル読み込み（assetsフォルダ）
            if (SecurityResultManager.LoadResultXMLFile(resultFile, out xml) == false)
            {
                NcLogger.Error(System.Reflection.MethodBase.GetCurrentMethod(), "診断結果XMLファイルの読み込みに失敗:{0}", resultFile);
                return false;
            }

            // The decrypted copy is deleted only after a successful load. A .xml present without a
            // .pdz is left in place.
            if (isPdz == true && Util.FileUtil.ExistFile(resultFile) == true)
            {
                Util.FileUtil.DeleteFile(resultFile);
            }

            return true;
        }
    }
}
