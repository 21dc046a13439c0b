/*
 * Reacts to account lockout entries written to a Windows event log by locking out this machine's
 * local accounts, optionally deleting or wiping data, and rebooting. It also reports the lockout
 * outcome to the notification server. LockoutDelegate parses the account and caller machine from
 * the entry text; when the caller is another machine it unlocks the account instead, and otherwise
 * it runs LockoutBody, then DeleteBody, WipeBody and a reboot as the policy flags decide.
 * LockoutBody keeps one preserved administrator usable, records what it did in the lock data file
 * under the shared lockObj reader/writer lock, and sends a security operation result. The SecEdit
 * helpers export the security policy beforehand and later reapply that backup, while the
 * policy-change check keeps the last seen on/off setting in the registry so that a change can be
 * detected between calls.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Text;
using System.Threading;
using Melvato.Common;
using Melvato.Util;
using Melvato.BzProduct.Common;
using Melvato.Util.Security;
using Melvato.BzProduct.Functional.ServerInterface;
using Melvato.BzProduct.Functional.ServerInterface.Environment;
using Melvato.BzProduct.Functional.ServerInterface.Restriction;
using Melvato.BzProduct.Functional.ServerInterface.Update;
using System.Windows.Forms;
using Melvato.BzProduct.Process.Agent;

namespace Melvato.BzProduct.Process.Agent
{
    /// <summary>
    /// 通知サーバからの受信データを管理するクラスです。
    /// </summary>
    public static partial class NotifyServerManager
    {

        /// <summary>
        /// 現在の不正利用検出機能の有効設定値を取得します。
        /// </summary>
        /// <param name="enableFunction">ポリシー設定値(ニュートラル側IFを通して設定)</param>
        /// <param name="enableChange">設定変更有無</param>
        private static void GetUnfairUseWatchSetting(ref bool enableFunction, ref bool enableChange)
        {
            // Each step has its own try block so that one failing read or write does not stop the
            // others; when the policy read throws, enableFunction keeps whatever value the caller
            // passed in.
            MethodBase cm = MethodBase.GetCurrentMethod();
            try
            {
                enableFunction = BzManagePolicy.GetPolicyValueAsBool("WinLocalLockFlag");
            }
            catch (Exception)
            {
                NcLogger.Warning(cm, cm.Name + " ポリシー：WinLocalLockFlagの値が取得できないため、ポリシーの設定値はfalseとして動作する。");
            }
            // A stored value of 1 means the function was on at the previous call; any other value,
            // or a failed read, counts as off.
            bool lastSetting = false;
            try
            {
                lastSetting = (RegistryUtil.GetDword(RegistryUtil.Hkey.LOCAL_MACHINE, NcEnvironment.AppBaseRegistryKey, "UnfairLastSetting") == 1) ? true : false;
            }
            catch (Exception)
            {
                NcLogger.Warning(cm, cm.Name + " レジストリ：UnfairLastSettingが読めないため、前回の設定値はfalseとして動作する。");
            }

            // The current setting is written before the comparison so that the next call compares
            // against this call's value; for example, stored 0 with policy true writes 1 and
            // reports a change, and a second call with the policy still true finds 1 and reports
            // none.
            try
            {
                RegistryUtil.SetDword(RegistryUtil.Hkey.LOCAL_MACHINE, NcEnvironment.AppBaseRegistryKey, "UnfairLastSetting", (uint)((enableFunction == true) ? 1 : 0));
            }
            catch (Exception ex)
            {
                NcLogger.Warning(cm, cm.Name + " レジストリ：UnfairLastSettingの更新に失敗。{0}", ex.Message);
            }

            // enableChange is only ever set to true here and never back to false, so the caller
            // must initialise it.
            if (enableFunction != lastSetting)
            {
                NcLogger.Information(cm, cm.Name + " ポリシー設定が変更された。{0} → {1}", lastSetting, enableFunction);
                enableChange = true;
            }
        }

        private static void BackupLockoutStatus()
        {
            // Exports the current security policy area to the backup INF so that
            // SetBackupLockoutStatus can reapply it later; an existing backup is deleted first so
            // the export does not start from an old file.
            try
            {
                string backup = BzEnvironment.MakeManagePath(EXPORTBK_INF);
                if (FileUtil.ExistFile(backup))
                {
                    FileUtil.DeleteFile(backup,3,1000);
                }

                System.Diagnostics.Process p = new System.Diagnostics.Process();
                p.StartInfo.FileName = Path.Combine(Environment.SystemDirectory, "SecEdit.exe");
                p.StartInfo.Arguments = "/export /cfg \"" + backup + "\" /areas SECURITYPOLICY";
                p.StartInfo.RedirectStandardOutput = true;
                p.StartInfo.UseShellExecute = false;
                p.StartInfo.CreateNoWindow = true;
                p.Start();
                // WaitForExit(10000) waits up to ten seconds and then continues without checking
                // whether SecEdit finished or succeeded; any exception in this method is only
                // logged.
                p.WaitForExit(10000);
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
            }
        }

        private static void SetBackupLockoutStatus()
        {
            // Restores the settings captured by BackupLockoutStatus; without that backup file the
            // method returns without changing anything.
            MethodBase cm = MethodBase.GetCurrentMethod();
            try
            {
                string import = BzEnvironment.MakeManagePath(LOCK_INF);
                string backup = BzEnvironment.MakeManagePath(EXPORTBK_INF);
                string sdb = BzEnvironment.MakeManagePath(@"LockData\melrira.sdb");
                if (!FileUtil.ExistFile(backup))
                {
                    NcLogger.Information(cm, cm.Name + " 設定ファイルが存在しないため、何もしない。");
                    return;
                }
                StringBuilder import_inf = new StringBuilder();
                import_inf.AppendLine("[Version]");
                import_inf.AppendLine("signature=\"$CHICAGO$\"");
                import_inf.AppendLine("[Registry Values]");
                // The {0} placeholder is filled by string.Format below, and the leading 1, is the
                // value type field of this security template registry line.
                import_inf.AppendLine("MACHINE\\Software\\Microsoft\\Windows NT\\CurrentVersion\\Winlogon\\CachedLogonsCount=1,{0}");
                if (FileUtil.ExistFile(import))
                {
                    FileUtil.DeleteFile(import, 3, 1000);
                }
                // Here 5 is written as the CachedLogonsCount value; the extra empty argument has
                // no placeholder and is ignored.
                FileUtil.CreateFile(import, string.Format(import_inf.ToString(), 5, ""), Encoding.Default);

                // The generated INF is applied first and the backup second, so any setting present
                // in the backup wins, while CachedLogonsCount stays at 5 if the backup does not
                // set it.
                System.Diagnostics.Process p = new System.Diagnostics.Process();
                p.StartInfo.FileName = Path.Combine(Environment.SystemDirectory, "SecEdit.exe");
                p.StartInfo.Arguments = "/configure /db \"" + sdb + "\" /cfg \"" + import + "\" /verbose";
                p.StartInfo.RedirectStandardOutput = true;
                p.StartInfo.UseShellExecute = false;
                p.StartInfo.CreateNoWindow = true;
                p.Start();
                p.WaitForExit(10000);

                System.Diagnostics.Process q = new System.Diagnostics.Process();
                q.StartInfo.FileName = Path.Combine(Environment.SystemDirectory, "SecEdit.exe");
                q.StartInfo.Arguments = "/configure /db \"" + sdb + "\" /cfg \"" + backup + "\" /verbose";
                q.StartInfo.RedirectStandardOutput = true;
                q.StartInfo.UseShellExecute = false;
                q.StartInfo.CreateNoWindow = true;
                q.Start();
                q.WaitForExit(10000);
                // The temporary INF, the backup and the database are kept only while debug logging
                // is active, leaving them for inspection; otherwise all three are removed, so a
                // backup can be reapplied only once.
                if (!NcLogger.ValidDebug())
                {
                    FileUtil.DeleteFile(backup,3,1000);
                    FileUtil.DeleteFile(sdb, 3, 1000);
                    FileUtil.DeleteFile(import,3,1000);
                }
            }
            catch (Exception ex)
            {
                NcLogger.Warning(ex);
            }
        }

        private static void LockoutDelegate(object sender, EntryWrittenEventArgs e)
        {
            // Only instance IDs 4740 and 644 are handled, each with its own message layout parsed
            // below; every other entry is ignored.
            MethodBase cm = MethodBase.GetCurrentMethod();
            if (e.Entry.InstanceId == 4740 || e.Entry.InstanceId == 644)
            {
                // BzSecClientが稼働している場合、「アカウントのロックアウト」発生時の処理を実施しない。
                if (ProcessUtil.IsExists("BzSecClient", StringComparison.CurrentCulture))
                {
                    // This early return sits outside the try, so the five-second pause in finally
                    // does not apply to it.
                    return;
                }

                try
                {
                    NcLogger.Trace(null, "LockoutDelegate called...");

                    bool wipeFlag = false;
                    bool deleteFlag = false;
                    bool isDeleted = false;

                    string accountName = "";
                    string machineName = "";
                    string str1 = e.Entry.Message;
                    NcLogger.Information(MethodBase.GetCurrentMethod(), "LockoutDelegate  InstanceId={0} Message={1}", e.Entry.InstanceId, e.Entry.Message);


                    // For ID 4740 the field positions depend on the UI language because the
                    // message text is localised; each branch adds the label length plus its
                    // separator to the position where the label was found.
                    if (e.Entry.InstanceId == 4740)
                    {
                        if (NcCultureInfo.CurrentCulture.TwoLetterISOLanguageName == NcCultureInfo.LANG_JA)
                        {
                            if (OsInformation.IsWindowsVista())
                            {
                                // The Vista label is one character shorter than the later one,
                                // which gives 14 here against 15 below; the machine name takes
                                // everything from that point to the end of the message.
                                int offset = str1.IndexOf("呼び出し元コンピュータ名:") + 14;
                                machineName = str1.Substring(offset);
                            }
                            else
                            {
                                int offset = str1.IndexOf("呼び出し元コンピューター名:") + 15;
                                machineName = str1.Substring(offset);
                            }
                            int start, end;
                            // LastIndexOf takes the final occurrence of the account label when it
                            // appears more than once, and the name runs up to the next CRLF after
                            // it.
                            start = str1.LastIndexOf("アカウント名:") + 9;
                            end = str1.IndexOf("\r\n", start);
                            accountName = str1.Substring(start, end - start);
                        }
                        else if (NcCultureInfo.CurrentCulture.TwoLetterISOLanguageName == NcCultureInfo.LANG_ZH)
                        {
                            if (NcCultureInfo.IsLanguageZhCnSpecified(NcCultureInfo.CurrentCulture))
                            {
                                int offset = str1.IndexOf("调用方计算机名:") + 9;
                                machineName = str1.Substring(offset);
                                int start = str1.LastIndexOf("帐户名:") + 6;
                                int end = str1.IndexOf("\r\n", start);
                                accountName = str1.Substring(start, end - start);
                            }
                            else
                            {
                                int offset = str1.IndexOf("呼叫者電腦名稱:") + 9;
                                machineName = str1.Substring(offset);
                                int start = str1.LastIndexOf("帳戶名稱:") + 7;
                                int end = str1.IndexOf("\r\n", start);
                                accountName = str1.Substring(start, end - start);
                            }
                        }
                        else
                        {
                            // "Caller Computer Name:" is 21 characters, so adding 22 starts one
                            // character after the colon and skips the separator; "Account Name:"
                            // is 13 characters, so adding 15 skips two.
                            int offset = str1.IndexOf("Caller Computer Name:") + 22;
                            machineName = str1.Substring(offset);
                            int start = str1.LastIndexOf("Account Name:") + 15;
                            int end = str1.IndexOf("\r\n", start);
                            accountName = str1.Substring(start, end - start);
                        }
                    }
                    else
                    {
                        // For ID 644 the first occurrence of each label is used, and both fields
                        // end at the next CRLF.
                        if (NcCultureInfo.CurrentCulture.TwoLetterISOLanguageName == NcCultureInfo.LANG_JA)
                        {
                            int start = str1.IndexOf("対象アカウント名:") + 10;
                            int end = str1.IndexOf("\r\n", start);
                            accountName = str1.Substring(start, end - start);
                            start = str1.IndexOf("呼び出し側コンピュータ名:") + 14;
                            end = str1.IndexOf("\r\n", start);
                            machineName = str1.Substring(start, end - start);
                        }
                        else if (NcCultureInfo.CurrentCulture.TwoLetterISOLanguageName == NcCultureInfo.LANG_ZH)
                        {
                            int start = str1.IndexOf("目標帳戶名稱:") + 8;
                            int end = str1.IndexOf("\r\n", start);
                            accountName = str1.Substring(start, end - start);
                            start = str1.IndexOf("撥號電腦名稱:") + 8;
                            end = str1.IndexOf("\r\n", start);
                            machineName = str1.Substring(start, end - start);
                        }
                        else
                        {
                            // "Target Account Name:" and "Caller Machine Name:" are both 20
                            // characters, so adding 21 starts one character after the colon.
                            int start = str1.IndexOf("Target Account Name:") + 21;
                            int end = str1.IndexOf("\r\n", start);
                            accountName = str1.Substring(start, end - start);
                            start = str1.IndexOf("Caller Machine Name:") + 21;
                            end = str1.IndexOf("\r\n", start);
                            machineName = str1.Substring(start, end - start);
                        }
                    }

                    string localMachine = Environment.MachineName;
                    NcLogger.Information(MethodBase.GetCurrentMethod(), "LockoutDelegate  TargetMachineName={0} AccountName={1} MachineName={2}", machineName, accountName, localMachine);

                    // Lockoutイベントの通知送信元がリモートコンソールの場合
                    if (!object.Equals(machineName, localMachine) == true)
                    {
                        NcLogger.Information(MethodBase.GetCurrentMethod(), "LockoutDelegate  Don't lockout because remote connection.");
                        int ret = 0;
                        string detail = "";
                        string[] unlockAccount = { accountName };
                        ret = BzEnvironment.GetWindowsOperateController().Unlock(ref detail, unlockAccount);
                        if (ret < 0)
                        {
                            NcLogger.Information(MethodBase.GetCurrentMethod(), "LockoutDelegate  Account Unlock Failed. AccountName={0} ret={1} lastError={2}", unlockAccount[0], ret, detail);
                        }
                        else
                        {
                            NcLogger.Information(MethodBase.GetCurrentMethod(), "LockoutDelegate  Account Unlock Succeeded AccountName={0} ret={1}",  unlockAccount[0], ret);
                        }
                        return;
                    }

                    string buf;
                    // A missing policy value leaves the flag false, and so does any text that
                    // Boolean.TryParse does not accept as a boolean.
                    if ((buf = BzManagePolicy.GetPolicyValue("WipeFunctionFlag", false)) != null)
                    {
                        if (!Boolean.TryParse(buf, out wipeFlag))
                        {
                            wipeFlag = false;
                        }
                        buf = null;
                    }

                    if ((buf = BzManagePolicy.GetPolicyValue("DeleteFunctionFlag", false)) != null)
                    {
                        if (!Boolean.TryParse(buf, out deleteFlag))
                        {
                            deleteFlag = false;
                        }
                        buf = null;
                    }

                    //本端末でのログイン機能の抑制を実施
                    LockoutBody(null);

                    // LockoutBody is called with null, so it builds its own report identifiers;
                    // deletion runs only when DeleteFunctionFlag is set.
                    if (deleteFlag)
                    {
                        //データ消去の実行
                        isDeleted = DeleteBody(null);
                    }
                    // With DeleteFunctionFlag off, isDeleted stays false, so WipeFunctionFlag
                    // alone is enough to reach the wipe, which is skipped in a thin-client
                    // environment.
                    if (wipeFlag && !isDeleted)
                    {
                        try
                        {
                            if (!BzEnvironment.IsThinClientEnvironment())
                            {
                                WipeBody(null);
                            }
                        }
                        catch (Exception ex)
                        {
                            // A wipe failure is only logged, so the reboot below still happens.
                            NcLogger.Error(MethodBase.GetCurrentMethod(), "LocloutDelegate() Connecting server failed. {0}", ex.Message);
                        }
                    }

                    // The reboot follows every normal outcome of the steps above; an exception
                    // thrown by LockoutBody or DeleteBody skips it and lands in the outer catch.
                    AgentManager.Reboot("LOCAL");
                }
                catch (Exception ex)
                {
                    NcLogger.Error(ex);
                }
                finally
                {
                    // Pauses five seconds after each handled entry, including after the
                    // remote-unlock return and after failures.
                    Thread.Sleep(5000);
                }
            }
        }

        /// <summary>
        /// 本端末のログイン抑制（ロックアウト）を実施し、結果を通知します。
        /// </summary>
        private static Boolean LockoutBody(McFunctionStateResponseData mfsData)
        {
            // Locks out every enabled local account except the preserved administrator named in
            // the policy and the one recorded by the previous run. It returns true only when the
            // lockout did not fail and actually had accounts to act on. A non-null mfsData marks a
            // request carrying server identifiers (publicFlag), while null comes from the local
            // event handler.
            MethodBase cm = MethodBase.GetCurrentMethod();
            NcLogger.ValidDebug(); // まず初回にチェックしておく。
            NcLogger.Trace(cm, "LockoutBody call...");
            
#region [Lock.datから関連情報を抽出]

            string lockDataPath = BzEnvironment.MakeManagePath(LOCK_DAT);
            string destPath = BzEnvironment.MakeManagePath(LOCK_CSV);

            Boolean publicFlag = (mfsData != null);
            Boolean alreadyLockOut = false;
            DateTime now = DateTime.Now;

            string policyUserName = null;
            string policyUserPassWord = null;
            string lastAdminUser = null;

            // ポリシ情報から、すでに登録されているアカウント情報を抽出
            try
            {
                // If the policy read or the decryption throws, both values stay null; the empty
                // user name then leads to the -999 branch below without locking anything.
                policyUserName = NcCoding.DecryptPolicyValue(BzManagePolicy.GetPolicyValue("WinLocalLockBaseConfig_User", false));
                policyUserPassWord = NcCoding.DecryptPolicyValue(BzManagePolicy.GetPolicyValue("WinLocalLockBaseConfig_Password", false));
            }
            catch{}

            //all user
            IWindowsOperateController winOperate = BzEnvironment.GetWindowsOperateController();
            string[] userList = winOperate.GetAllUserName();
            List<OrderedDictionary> propertyUserList = winOperate.GetUserProperties(userList);
            try
            {
                // Field 12 of the first line of Lock.dat holds the administrator recorded by the
                // previous run, so the line needs at least 13 comma-separated fields or this
                // throws before any lockout; a timeout of -1 waits indefinitely for the reader
                // lock.
                lockObj.AcquireReaderLock(-1);
                List<string> lockdat = new List<string>(ReadLockDatFile(lockDataPath)[0].Split(new string[] { "," }, StringSplitOptions.None));
                lastAdminUser = lockdat[12];
            }
            finally
            {
                lockObj.ReleaseReaderLock();
            }
            // ディセーブル以外、かつ前回登録した管理ユーザ以外のユーザ一覧を取得する
            List<string> users = new List<string>();
            // Bit value 2 in UserFlags marks a disabled account, so disabled accounts and the
            // previously recorded administrator are skipped; a name returned more than once is
            // added only once.
            propertyUserList.FindAll(delegate(OrderedDictionary x)
            {
                return ((Int32)x["UserFlags"] & 2) != 2 && x["Name"].ToString() != lastAdminUser;
            }).ForEach(delegate(OrderedDictionary x)
            {
                if (!users.Contains(x["Name"].ToString()))
                {
                    users.Add(x["Name"].ToString());
                }
            });

            foreach (string u in users)
            {
                NcLogger.Warning(cm, "Lockout intended user = " + u);
            }

            // rValue stays 0 on success, becomes -2 when Lockout reports errors, and becomes -999
            // when no preserved user is configured; any negative value is reported as a failure.
            Int32 rValue = 0;
            String resultMessage = "";
            string[] removeUserList = null;
            Boolean createUserFlag = true;
            string cachedLogonsCount = null;

#endregion

            if (!string.IsNullOrEmpty(policyUserName))
            {
                // 同一名称で管理者権限のユーザ
                Int32 ret = winOperate.AddUser(policyUserName, policyUserPassWord, true, new string[] { "Administrators" });
                if (ret < 0)
                {
                    NcLogger.Error(cm, NcMessage.GetMessage("RUA-6513"));
                }
                else
                {
                    if ((ret & 0x00000001) == 0x00000001)
                    {
                        createUserFlag = false;
                    }
                    NcLogger.Information(cm, "AddUser() Success. {0} {1}" , policyUserName, createUserFlag ? "was added." : "was changed");
                }

                // ロックアウト抑制ユーザをユーザ一覧(usersリスト)から除外し(ロックアウトしない)
                if (users.Contains(policyUserName))
                {
                    // Removing the preserved user from the list keeps it out of the lockout, so it
                    // stays usable for logging on.
                    users.Remove(policyUserName);
                }

                // Only when the machine reports a non-empty domain name is the original cached
                // logon count saved and then set to zero, which turns off logons that use cached
                // credentials.
                if (StringUtil.IsNotNull(IPGlobalProperties.GetIPGlobalProperties().DomainName))
                {
                    string msg = NcMessage.GetMessage("RUA-6501");
                    NcLogger.Warning(cm, msg);
                    // 改ざん防止のための退避。
                    try
                    {
                        try
                        {
                            string export = BzEnvironment.MakeManagePath(EXPORT_INF);
                            if (FileUtil.ExistFile(export))
                            {
                                FileUtil.DeleteFile(export,3,1000);
                            }

                            System.Diagnostics.Process p = new System.Diagnostics.Process();
                            p.StartInfo.FileName = Path.Combine(Environment.SystemDirectory, "SecEdit.exe");
                            p.StartInfo.Arguments = "/export /cfg \"" + export + "\" /areas SECURITYPOLICY";
                            p.StartInfo.RedirectStandardOutput = true;
                            p.StartInfo.UseShellExecute = false;
                            p.StartInfo.CreateNoWindow = true;
                            p.Start();
                            p.WaitForExit(10000);

                            // The exported INF is scanned for the first line that starts with the
                            // CachedLogonsCount key; the text after the key is kept as the
                            // original value, and it stays null if no such line exists or the
                            // export fails.
                            StreamReader sr = new StreamReader(export);
                            while (!sr.EndOfStream)
                            {
                                string buf = sr.ReadLine();
                                if (buf.StartsWith(INF_KEY_CACHEDLOGONSCOUNT))
                                {
                                    cachedLogonsCount = buf.Replace(INF_KEY_CACHEDLOGONSCOUNT, "");
                                    break;
                                }
                            }
                            sr.Close();
                            if (!NcLogger.ValidDebug())
                            {
                                FileUtil.DeleteFile(export,3,1000);
                            }
                        }
                        catch (Exception ex)
                        {
                            NcLogger.Error(ex);
                        }
                        NcLogger.Debug(cm, "CachedLogonsCount = " + cachedLogonsCount);
                    }
                    catch (Exception ex)
                    {
                        NcLogger.Warning(cm, ex.Message);
                    }
                    try
                    {
                        StringBuilder lock_inf = new StringBuilder();
                        lock_inf.AppendLine("[Version]");
                        lock_inf.AppendLine("signature=\"$CHICAGO$\"");
                        lock_inf.AppendLine("[Registry Values]");
                        lock_inf.AppendLine("MACHINE\\Software\\Microsoft\\Windows NT\\CurrentVersion\\Winlogon\\CachedLogonsCount=1,{0}");
                        string import = BzEnvironment.MakeManagePath(LOCK_INF);
                        string sdb = BzEnvironment.MakeManagePath(@"LockData\melrira.sdb");
                        if (FileUtil.ExistFile(import))
                        {
                            FileUtil.DeleteFile(import,3,1000);
                        }
                        // This writes "CachedLogonsCount=1,"0"" to the import file and applies it
                        // through SecEdit with a temporary database.
                        FileUtil.CreateFile(import, string.Format(lock_inf.ToString(), "\"0\"", ""), Encoding.Default);

                        System.Diagnostics.Process p = new System.Diagnostics.Process();
                        p.StartInfo.FileName = Path.Combine(Environment.SystemDirectory, "SecEdit.exe");
                        p.StartInfo.Arguments = "/configure /db \"" + sdb + "\" /cfg \"" + import + "\" /verbose";
                        p.StartInfo.RedirectStandardOutput = true;
                        p.StartInfo.UseShellExecute = false;
                        p.StartInfo.CreateNoWindow = true;
                        p.Start();
                        p.WaitForExit(10000);
                        // As with the other SecEdit runs, the temporary INF and database are kept
                        // only while debug logging is active.
                        if (!NcLogger.ValidDebug())
                        {
                            FileUtil.DeleteFile(import,3,1000);
                            FileUtil.DeleteFile(sdb, 3, 1000);
                        }
                    }
                    catch (Exception ex)
                    {
                        NcLogger.Warning(cm, ex.Message);
                    }
                }

                // ロックアウト対象ユーザをロックアウトし、ロックアウトしたユーザ一覧(usersリスト)を取得
                removeUserList = winOperate.Lockout(ref resultMessage, users.ToArray());
                // A null or empty result with no message is taken to mean that nothing needed
                // locking, which sets alreadyLockOut and skips the Lock.dat update. With a
                // message, the result is a failure, and the individual errors are separated by
                // '|'.
                if (removeUserList == null || removeUserList.Length == 0)
                {
                    if (resultMessage.Length != 0)
                    {
                        NcLogger.Error(cm, "LockoutBody() Failed.");
                        foreach (string s in resultMessage.Split('|'))
                        {
                            NcLogger.Error(cm, s);
                        }
                        rValue = -2;
                    }
                    else
                    {
                        NcLogger.Warning(cm, "Lockout() success.");
                        alreadyLockOut = true;
                        rValue = 0;
                    }
                }
                else
                {
                    NcLogger.Warning(cm, "Lockout() success. {0}" , string.Join(", ", removeUserList));
                }

                // The preserved user is unlocked after the lockout so it can still log on even if
                // it had been locked out; a failure is only logged and does not change rValue.
                if (winOperate.Unlock(ref resultMessage, new string[] { policyUserName }) < 0)
                {
                    if (resultMessage.Length != 0)
                    {
                        NcLogger.Error(cm, "UnlockBody() Failed.");
                        foreach (string s in resultMessage.Split('|'))
                        {
                            NcLogger.Error(cm, s);
                        }
                    }
                }
            }
            else
            {
                NcLogger.Error(cm, NcMessage.GetMessage("RUA-6512"));
                // Without a preserved user nothing is locked, but the status is still written and
                // reported below as a failure.
                rValue = -999;
            }

            try
            {
                // The writer lock is held across both the file update and the server report, so
                // other users of lockObj wait until the report has been sent.
                lockObj.AcquireWriterLock(-1);

                if (!alreadyLockOut)
                {
                    // Lock.dat holds two lines: the comma-separated status fields and the list of
                    // accounts locked so far; new names are merged into that list without
                    // duplicates or empty entries.
                    List<string> dateiconArray = ReadLockDatFile(lockDataPath);
                    List<string> dateiconNewArray = new List<string>(dateiconArray[0].Split(new string[] { "," }, StringSplitOptions.None));

                    List<string> removeUsers = new List<string>(dateiconArray[1].Split(new string[] { "," }, StringSplitOptions.None));
                    if (removeUsers == null)
                    {
                        removeUsers = new List<string>();
                    }

                    if (removeUserList != null && removeUserList.Length != 0)
                    {
                        foreach (string item in removeUserList)
                        {
                            if (!string.IsNullOrEmpty(item) && !removeUsers.Contains(item))
                            {
                                removeUsers.Add(item);
                            }
                        }
                    }
                    // Example: a local run ending with rValue -2 writes "2" to field 0, "2" to
                    // field 1, "0" to field 2 and the DateTime.ToBinary value of the start time to
                    // field 3.
                    dateiconNewArray[0] = rValue < 0 ? "2" : "1";
                    dateiconNewArray[1] = "2";
                    dateiconNewArray[2] = publicFlag ? "1" : "0";
                    dateiconNewArray[3] = now.ToBinary().ToString();
                    dateiconNewArray[12] = policyUserName;
                    dateiconNewArray[13] = createUserFlag ? "0" : "1";
                    // Field 14 is filled only while it is empty, so the count captured at the
                    // first lockout survives later runs; "(null)" marks a run where no count was
                    // captured. The status line therefore needs at least 15 fields.
                    if (string.IsNullOrEmpty(dateiconNewArray[14]))
                    {
                        dateiconNewArray[14] = cachedLogonsCount ?? "(null)";
                    }
                    //Lock.csvとLock.datの内容を更新
                    WriteLockDatFile(destPath, lockDataPath, new List<string>(new string[] { string.Join(",", dateiconNewArray.ToArray()), string.Join(",", removeUsers.ToArray()) }));
                }

                try
                {
                    // Locally triggered runs report with FunctionalId 5500 and ReferencesId 100,
                    // because no server request supplied identifiers.
                    if (mfsData == null)
                    {
                        NcLogger.Trace(cm, "LockoutBody() mfsData = null");
                        mfsData = new McFunctionStateResponseData();
                        mfsData.FunctionalId = 5500;
                        mfsData.ReferencesId = 100;
                    }
                    if (mfsData != null)
                    {
                        RestrictionResultRequestData rrReqData = new RestrictionResultRequestData();
                        rrReqData.Type = (int)RestrictionResultRequestData.RestrictionResultType.SECURITYOPERATIONRESULT;
                        rrReqData.Status = (int)RestrictionResultRequestData.RestrictionResultStatus.SECURITYOPERATIONSUCCESSED;
                        // "03" reports a failure and "02" a success, in both StatusString and the
                        // log entry, while Status always carries the success enumeration value.
                        rrReqData.StatusString = (rValue < 0) ? "03" : "02";
                        rrReqData.Mode = 1;
                        SecurityOperationLog sec = new SecurityOperationLog();
                        sec.FunctionalId = mfsData.FunctionalId;
                        sec.ReferencesId = mfsData.ReferencesId;
                        sec.Date = now;
                        sec.Status = (rValue < 0) ? "03" : "02";
                        sec.UserName = Environment.MachineName;
                        rrReqData.securityOperationLogList.Add(sec);
                        RestrictionUpdate(rrReqData);
                    }
                }
                catch (Exception ex)
                {
                    // A failed report is only logged and does not change the return value.
                    NcLogger.Error(ex);
                }
            }
            finally
            {
                lockObj.ReleaseWriterLock();
            }

            NcLogger.Trace(cm, "LockoutBody() ReturnCode = {0}", rValue);

            // Example: no preserved user gives -999 and false, yet Lock.dat is still written with
            // status "2"; an empty lockout with no error gives 0 but still returns false because
            // alreadyLockOut is set.
            return rValue >= 0 && !alreadyLockOut ? true : false;
        }

        /// <summary>
        /// 通知サーバにログインロックの実行結果を通知
        /// </summary>
        private static void ReportLockoutResult(McFunctionStateResponseData mfsData, Int32 ret, DateTime now)
        {
            // Builds the same security operation report as the end of LockoutBody, using a given
            // result code and time. mfsData must not be null, because its identifiers are read
            // directly. A negative ret is reported as "03" and anything else as "02".
            RestrictionResultRequestData rrReqData = new RestrictionResultRequestData();
            rrReqData.Type = (int)RestrictionResultRequestData.RestrictionResultType.SECURITYOPERATIONRESULT;
            rrReqData.Status = (int)RestrictionResultRequestData.RestrictionResultStatus.SECURITYOPERATIONSUCCESSED;
            rrReqData.StatusString = (ret < 0) ? "03" : "02";
            rrReqData.Mode = 1;
            SecurityOperationLog sec = new SecurityOperationLog();
            sec.FunctionalId = mfsData.FunctionalId;
            sec.ReferencesId = mfsData.ReferencesId;
            sec.Date = now;
            sec.Status = (ret < 0) ? "03" : "02";
            sec.UserName = Environment.MachineName;
            rrReqData.securityOperationLogList.Add(sec);
            RestrictionUpdate(rrReqData);
        }
    }
}
