/*
 * Carries out Windows operating-system actions through static calls: power operations, COM
 * registration through RegSvr32, a registry check for pending file renames, starting child
 * processes, rewriting a trust-provider registry value, and switching scheduled tasks, hibernation
 * and boot settings through system console tools. A power request either runs at once through
 * OsPowerControlBody or, when a positive delay is given, on a worker thread that sleeps first. In
 * that delayed case the caller gets true before the action has run. The console-tool helpers share
 * one pattern: build a path to the tool, check that the file exists, run it through
 * ProcessUtil.RunConsoleProgram and map its exit code to a bool. Progress and errors are written
 * through NcUtilLogger, with the running method as context.
 */
using System;
using System.Reflection;
using System.Management;
using System.Windows.Forms;
using System.Security;
using System.Diagnostics;
using System.IO;

namespace Melvato.Util
{
    /// <summary>
    /// OS制御機能の提供クラス
    /// </summary>
    public static class OsControl
    {
        /// <summary>
        /// The WMI method name is used for both GetMethodParameters and InvokeMethod, so the two
        /// calls always refer to the same method.
        /// </summary>
        private const string WIN32_SHUTDOWN = "Win32Shutdown";

        /// <summary>
        /// With waitTime of zero or less, the operation runs on the calling thread and the result
        /// is its real outcome. With a positive waitTime, true only means the worker thread was
        /// started. A later failure reaches nothing but the log.
        /// </summary>
        public static bool OsPowerControl(NcPowerOperation operation, int waitTime)
        {
            if (waitTime <= 0)
            {
                return OsPowerControlBody(operation);
            }
            else
            {
                // The operation and the delay are packed into one PowerControlParam because the
                // thread body accepts a single object argument.
                ThreadUtil.RunThread("OsPowerControl", OsPowerControlThreadBody, new PowerControlParam(operation, waitTime));
                return true;
            }
        }

        private static void OsPowerControlThreadBody(object param)
        {
            MethodBase mb = MethodInfo.GetCurrentMethod();
            PowerControlParam p = (PowerControlParam)param;
            // The delay runs on the worker thread, so the caller is not blocked. The power action
            // starts only after the sleep ends.
            ThreadUtil.Sleep(p.WaitTime);
            if (!OsPowerControlBody(p.PowerOperation))
            {
                // No caller is waiting for this result, so in the delayed path a failure can only
                // be logged.
                NcUtilLogger.Error(mb, "電源操作に失敗しました。");
            }
        }

        public static bool OsPowerControl(NcPowerOperation operation)
        {
            // Same as calling the two-argument overload with a waitTime of zero or less: the
            // operation always runs synchronously.
            return OsPowerControlBody(operation);
        }

        /// <summary>
        /// Suspend and Hibernate go to Application.SetSuspendState with force set to true and
        /// disableWakeEvent set to false, so wake events stay active. Every other value goes to WMI
        /// Win32_OperatingSystem.Win32Shutdown, with the enum's numeric value as Flags. The result
        /// is true only when an instance reports ReturnValue 0.
        /// </summary>
        private static bool OsPowerControlBody(NcPowerOperation operation)
        {
            MethodBase mb = MethodInfo.GetCurrentMethod();
            NcUtilLogger.Trace(mb, "OsPowerControl() Start. execCode:{0}", operation.ToString());
            // Stays false unless a branch sets it. A value cast into the enum that has no named
            // member, such as 3, falls into the WMI branch and is sent as Flags 3.
            Boolean ret = false;
            switch (operation)
            {
                case NcPowerOperation.Suspend:
                    ret = Application.SetSuspendState(PowerState.Suspend, true, false);
                    break;
                case NcPowerOperation.Hibernate:
                    ret = Application.SetSuspendState(PowerState.Hibernate, true, false);
                    break;
                default:
                    //スコープ作成＆接続
                    ConnectionOptions conn = new ConnectionOptions();
                    // Win32Shutdown needs the shutdown privilege enabled on the connection.
                    // Without EnablePrivileges the WMI call reports a privilege error instead of
                    // acting.
                    conn.Impersonation = ImpersonationLevel.Impersonate;
                    conn.EnablePrivileges = true;
                    // The namespace path has no machine name, so the scope connects to the local
                    // computer.
                    ManagementScope scope = new ManagementScope("\\ROOT\\CIMV2",conn);
                    scope.Connect();

                    ObjectQuery query = new ObjectQuery("select * from Win32_OperatingSystem");
                    ManagementObjectSearcher objSearcher = new ManagementObjectSearcher(scope, query);

                    // Holds the ReturnValue of the instance being checked. It is only read inside
                    // the loop.
                    int consoleres = 0;

                    // Each instance the query returns gets its own Win32Shutdown call, and ret
                    // becomes true if any of them reports 0. If the query returns nothing, ret
                    // stays false.
                    foreach (ManagementObject os in objSearcher.Get())
                    {
                        //Win32Shutdownを呼び出しIN引数Flagsを詰めて実行
                        ManagementBaseObject inParams = os.GetMethodParameters(WIN32_SHUTDOWN);
                        // The enum value is the flag word. For example, ForceReboot sends Flags 6
                        // and Shutdown sends Flags 1.
                        inParams["Flags"] = (int)operation;
                        ManagementBaseObject outParams = os.InvokeMethod(WIN32_SHUTDOWN, inParams, null);
                        os.Dispose();
                        //戻り値チェック
                        if (outParams["ReturnValue"] == null)
                        {
                            NcUtilLogger.Error(mb, "InvokeMethod Win32Error. Code:{0}", "null");
                        }
                        else
                        {
                            // ReturnValue arrives as an object. Convert.ToInt32 accepts any boxed
                            // integral type, so the comparison with 0 does not depend on the exact
                            // WMI type.
                            consoleres = Convert.ToInt32(outParams["ReturnValue"]);
                            if (consoleres != 0)
                            {
                                NcUtilLogger.Error(mb, "InvokeMethod Win32Error. Code:{0}", consoleres);
                            }
                            else
                            {
                                // Only a ReturnValue of exactly 0 marks success. Any other code
                                // has already been logged as an error.
                                NcUtilLogger.Information(mb, "InvokeMethod Success. Code:{0}", consoleres);
                                ret = true;
                            }
                        }
                    }
                    objSearcher.Dispose();
                    break;
            }
            return ret;
        }

        /// <summary>
        /// コンポーネントを有効化する。(RegSvr32で行う。)
        /// </summary>
        public static int SetCom(string comName, int waitTime)
        {
            // RegSvr32 is given the /s switch so it shows no dialogs, and the path is quoted so
            // that paths with spaces stay one argument. The return value follows ExecProcessXXXX:
            // the exit code, or -1 when waitTime is 0 or the wait times out.
            MethodBase mb = MethodInfo.GetCurrentMethod();
            NcUtilLogger.Trace(mb, "SetCom 開始");

            int consoleres = ExecProcessXXXX("RegSvr32", "/s \"" + comName + "\"", waitTime, true);
            NcUtilLogger.Trace(mb, "SetCom 終了");
            return consoleres;
        }

        /// <summary>
        /// コンポーネントを無効化する。(RegSvr32で行う。)
        /// </summary>
        public static int DeleteCom(string comName, int waitTime)
        {
            MethodBase mb = MethodInfo.GetCurrentMethod();
            NcUtilLogger.Trace(mb, "開始");

            // The /u switch unregisters the component. Quoting and wait behaviour match SetCom.
            int consoleres = ExecProcessXXXX("RegSvr32", "/s /u \"" + comName + "\"", waitTime, true);

            NcUtilLogger.Trace(mb, "終了");
            return consoleres;
        }

        /// <summary>
        /// 再起動時のファイル置換(PendingFileRenameOperations)が登録されているかを確認する。
        /// </summary>
        /// <returns>登録されている場合、true。</returns>
        public static bool IsMoveFileEx()
        {
            // Returns true when the value PendingFileRenameOperations can be read, including when
            // it reads as an empty non-null array. A missing value gives false. A missing Session
            // Manager key is logged and rethrown. Other exceptions from RegistryUtil are not
            // caught here.
            MethodBase mb = MethodInfo.GetCurrentMethod();
            NcUtilLogger.Trace(mb, "開始");

            bool isReboot = false;
            // Stays null when the name-not-found handler runs, which is what lets the later null
            // check return false.
            string[] operations = null;
            try
            {
                operations = RegistryUtil.GetMultiString(
                    RegistryUtil.Hkey.LOCAL_MACHINE,
                    @"SYSTEM\CurrentControlSet\Control\Session Manager",
                    "PendingFileRenameOperations"
                    );
            }
            catch (NcRegistryNameNotFoundException)
            {
                isReboot = false;
                NcUtilLogger.Trace(mb, "PendingFileRenameOperationsが無い isReb = {0}", isReboot);
            }
            catch (NcRegistryKeyNotFoundException)
            {
                NcUtilLogger.Error(mb, "Session Managerの取得に失敗 NcRegistryKeyNotFoundException");
                // The bare throw keeps the original stack trace. Callers must handle
                // NcRegistryKeyNotFoundException themselves.
                throw;
            }

            if (operations != null)
            {
                isReboot = true;
                NcUtilLogger.Trace(mb, "Session Manager有り(旧ロジック) isReboot = {0}", isReboot);
            }

            NcUtilLogger.Trace(mb, "終了");
            return isReboot;
        }

        /// <summary>
        /// プロセスを実行する。
        /// </summary>
        /// <param name="exePass">実行するプログラム名（フルパス）</param>
        /// <param name="exeArguments">実行プログラム起動時に指定するオプション</param>
        /// <param name="waitTime">実行処理完了までの待機時間。0で待機しない。負の値で終了まで待機する。</param>
        /// <param name="isNoConsole">コンソール非表示フラグ</param>
        public static int ExecProcessXXXX(string exePass, string exeArguments, int waitTime, bool isNoConsole)
        {
            // The exit code is collected only when waiting is allowed. For example, with waitTime
            // 3000 and a child that runs 5 seconds, WaitForExit returns false, the child keeps
            // running and -1 is returned. With waitTime 0 the method returns -1 right after
            // starting the child. Exceptions from Start, such as a missing executable, propagate
            // to the caller.
            MethodBase mb = MethodInfo.GetCurrentMethod();
            NcUtilLogger.Trace(mb, "開始");

            Process process = new Process();
            // -1 is returned whenever no exit code is collected: no wait, or a timed-out wait.
            int exitCode = -1;

            if (isNoConsole)
            {
                NcUtilLogger.Trace(mb, "コンソール非表示 isNoConsole = {0}", isNoConsole);
                // CreateNoWindow only has an effect because UseShellExecute is set to false below.
                process.StartInfo.CreateNoWindow = true;
                process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
            }

            process.StartInfo.FileName = exePass;
            process.StartInfo.Arguments = exeArguments;
            // The child starts in the caller's current directory at the moment of the call, so
            // relative paths in exeArguments resolve against it.
            process.StartInfo.WorkingDirectory = Directory.GetCurrentDirectory();
            // With UseShellExecute false, FileName is started directly as an executable rather
            // than through shell file associations.
            process.StartInfo.UseShellExecute = false;
            process.StartInfo.LoadUserProfile = false;
            NcUtilLogger.Trace(mb, "プロセスの実行 開始");
            NcUtilLogger.Debug(mb, "実行プロセス \"{0} {1}\"", exePass, exeArguments);
            process.Start();

            // A positive waitTime is a bound in milliseconds. Zero skips both branches, and any
            // negative value waits with no limit.
            if (0 < waitTime)
            {
                NcUtilLogger.Trace(mb, "プロセスの終了を待つ {0}ミリ秒", waitTime);
                // WaitForExit(int) returns false on timeout. In that case exitCode is not read,
                // because reading ExitCode from a running process throws.
                if (process.WaitForExit(waitTime))
                {
                    exitCode = process.ExitCode;
                    NcUtilLogger.Trace(mb, "待機時間内にプロセス終了 exitCode = {0}", exitCode);
                    process.Close();
                    process.Dispose();
                }
            }
            else if (waitTime < 0)
            {
                NcUtilLogger.Trace(mb, "プロセスの終了を待つ {0}ミリ秒", waitTime);
                // There is no timeout here, so a child that never exits blocks the calling thread
                // indefinitely.
                process.WaitForExit();
                exitCode = process.ExitCode;
                NcUtilLogger.Trace(mb, "待機時間内にプロセス終了 exitCode = {0}", exitCode);
                process.Close();
                process.Dispose();
            }

            NcUtilLogger.Trace(mb, "終了 code:" + exitCode);
            return exitCode;
        }

        /// <summary>
        /// プロセスを指定ユーザにて実行する。
        /// </summary>
        /// <param name="exePass">実行するプログラム名（フルパス）</param>
        /// <param name="exeArguments">実行プログラム起動時に指定するオプション</param>
        /// <param name="waitTime">実行処理完了までの待機時間。0で待機しない。負の値で終了まで待機する。</param>
        /// <param name="user">ユーザ</param>
        /// <param name="password">パスワード</param>
        /// <param name="domain">ドメイン</param>
        /// <exception cref="System.ArgumentNullException">user,password,domainのいずれかにnullが指定された</exception>
        /// <exception cref="System.ArgumentException">user,password,domainのいずれかに空文字列が指定された</exception>
        [Obsolete("ProcessUtil を使用してください。将来的に廃止します。")]
        public static int ExecProcessAsUserXXXXX(string exePass, string exeArguments, int waitTime, string user, SecureString password, string domain)
        {
            // Wait behaviour and the -1 result are the same as in ExecProcessXXXX. Credentials are
            // checked in two passes: nulls first, then empty values. Each bad field is logged
            // before a single exception is thrown.
            MethodBase mb = MethodInfo.GetCurrentMethod();
            NcUtilLogger.Trace(mb, "開始");

            // The null pass must come first, because the Length checks below would throw
            // NullReferenceException on a null argument.
            if (user == null || password == null || domain == null)
            {
                if (user == null)
                {
                    NcUtilLogger.Error(mb, "ユーザ名にnullを指定");
                }
                if (password == null)
                {
                    NcUtilLogger.Error(mb, "パスワードにnullを指定");
                }
                if (domain == null)
                {
                    NcUtilLogger.Error(mb, "ドメインにnullを指定");
                }
                // Every null field has been logged by now, so the log shows all of them, even
                // though the exception text does not say which one.
                throw new ArgumentNullException("User name, password or domain is null");
            }

            // Only reached when all three are non-null. password.Length counts the characters held
            // in the SecureString.
            if (user.Length == 0 || password.Length == 0 || domain.Length == 0)
            {
                if (user.Length == 0)
                {
                    NcUtilLogger.Error(mb, "ユーザ名に空文字列を指定");
                }
                if (password.Length == 0)
                {
                    NcUtilLogger.Error(mb, "パスワードに空文字列を指定");
                }
                if (domain.Length == 0)
                {
                    NcUtilLogger.Error(mb, "ドメインに空文字列を指定");
                }
                throw new ArgumentException("User name, password or domain is empty");
            }

            Process process = new Process();
            int exitCode = -1;

            process.StartInfo.FileName = exePass;
            process.StartInfo.Arguments = exeArguments;
            process.StartInfo.WorkingDirectory = Directory.GetCurrentDirectory();
            process.StartInfo.UseShellExecute = false;
            // UserName, Password and Domain require UseShellExecute to be false, otherwise
            // Process.Start throws InvalidOperationException.
            process.StartInfo.UserName = user;
            process.StartInfo.Password = password;
            process.StartInfo.Domain = domain;
            process.StartInfo.UseShellExecute = false;
            process.StartInfo.LoadUserProfile = false;
            NcUtilLogger.Trace(mb, "プロセスの実行 開始");
            NcUtilLogger.Debug(mb, "実行プロセス \"{0} {1}\"", exePass, exeArguments);
            // User and domain are logged, but the password is not.
            NcUtilLogger.Debug(mb, "実行ユーザ   \"user:{0} domain:{1}\"", user, domain);
            process.Start();

            // Same three-way split on waitTime as in ExecProcessXXXX.
            if (0 < waitTime)
            {
                NcUtilLogger.Trace(mb, "プロセスの終了を待つ {0}ミリ秒", waitTime);
                if (process.WaitForExit(waitTime))
                {
                    exitCode = process.ExitCode;
                    NcUtilLogger.Trace(mb, "待機時間内にプロセス終了 exitCode = {0}", exitCode);
                    process.Close();
                    process.Dispose();
                }
            }
            else if (waitTime < 0)
            {
                NcUtilLogger.Trace(mb, "プロセスの終了を待つ {0}ミリ秒", waitTime);
                process.WaitForExit();
                exitCode = process.ExitCode;
                NcUtilLogger.Trace(mb, "待機時間内にプロセス終了 exitCode = {0}", exitCode);
                process.Close();
                process.Dispose();
            }

            NcUtilLogger.Trace(mb, "終了 code:" + exitCode);
            return exitCode;
        }

        /// <summary>
        /// The accepted values for the string argument of CancelCRL. They are matched by name
        /// without regard to case.
        /// </summary>
        public enum SettingCRL
        {
            None,
            Set,
            UnSet
        };

        /// <summary>
        /// Fixes up the argument, then returns without changes on version 6 and later, on version
        /// 5.1 with service pack 3 or later, and on version 5.2 with service pack 1 or later.
        /// Otherwise Set and UnSet switch the State value between two fixed numbers, in the
        /// LocalSystem hive and the current user's hive separately. Any exception is logged as a
        /// warning and swallowed, so the caller never sees a failure.
        /// </summary>
        public static void CancelCRL(string setting)
        {
            MethodBase mb = MethodInfo.GetCurrentMethod();
            try
            {
                NcUtilLogger.Information(mb, "CRL設定変更処理開始");
                // Matching ignores case, so "set" or "SET" select Set. Null or any unknown text
                // such as "foo" is turned into None, which changes nothing.
                if (setting == null 
                  || (string.Compare(setting, SettingCRL.None.ToString(), true) != 0
                      && string.Compare(setting, SettingCRL.Set.ToString(), true) != 0
                      && string.Compare(setting, SettingCRL.UnSet.ToString(), true) != 0))
                {
                    setting = SettingCRL.None.ToString();
                }

                if (Environment.OSVersion.Version.Major >= 6)
                {
                    NcUtilLogger.Information(mb, "CRLのタイムアウト設定が効くOSのため何も行わず終了します");
                    return;
                }

                OsClassification oscl  = OsInformation.GetOsClassification();
                // The minor version is only examined when the major version is below 6. For
                // example, 5.1 with service pack 3 returns early, while 5.1 with service pack 2
                // goes on to the registry step. Any minor version other than 1 or 2 always goes
                // on.
                switch (Environment.OSVersion.Version.Minor)
                {
                    case 1:
                        if (oscl.ServicePackMajorVersion >= 3)
                        {
                            NcUtilLogger.Information(mb, "CRLのタイムアウト設定が効くService Packのため何も行わず終了します");
                            return;
                        }
                        break;
                    case 2:
                        if (oscl.ServicePackMajorVersion >= 1)
                        {
                            NcUtilLogger.Information(mb, "CRLのタイムアウト設定が効くService Packのため何も行わず終了します");
                            return;
                        }
                        break;
                    default:
                        break;
                }

                // After the normalisation above, exactly one of the three branches matches.
                if (string.Compare(setting, SettingCRL.None.ToString(), true) == 0)
                {
                    NcUtilLogger.Information(mb, "NONEが指定されたため何も行わず終了します");
                    return;
                }
                else if (string.Compare(setting, SettingCRL.Set.ToString(), true) == 0)
                {
                    NcUtilLogger.Information(mb, "SETが指定されたためCRLダウンロード、チェックを無効化する処理を開始します");

                    // S-1-5-18 under HKEY_USERS is the LocalSystem account's hive. Both values are
                    // read before either is written, so a read failure in either hive leaves both
                    // unchanged and jumps to the catch.
                    uint stateValueSystem = RegistryUtil.GetDword(
                         RegistryUtil.Hkey.USERS,
                         @"S-1-5-18\Software\Microsoft\Windows\CurrentVersion\WinTrust\Trust Providers\Software Publishing",
                         "State"
                         );

                    uint stateValueLogon = RegistryUtil.GetDword(
                         RegistryUtil.Hkey.CURRENT_USER,
                         @"Software\Microsoft\Windows\CurrentVersion\WinTrust\Trust Providers\Software Publishing",
                         "State"
                         );

                   
                    // Only an exact match with 0x00023C00 is rewritten. Any other value is left as
                    // it is and just logged. Each hive is decided on its own, so one may change
                    // while the other does not.
                    if (stateValueSystem == 0x00023C00)
                    {
                        RegistryUtil.SetDword(
                            RegistryUtil.Hkey.USERS,
                            @"S-1-5-18\Software\Microsoft\Windows\CurrentVersion\WinTrust\Trust Providers\Software Publishing",
                            "State",
                            0x00023E00
                            );
                        NcUtilLogger.Information(mb, "サービスプログラムのCRLダウンロード、チェックを無効化しました");
                    }
                    else
                    {
                        NcUtilLogger.Information(mb, "サービスプログラムのCRLダウンロード、チェックのレジストリ値がデフォルトではない（{0}）ため何も行いません", stateValueSystem);
                    }

                    // The current-user hive here is that of the account running this process,
                    // which need not be the interactive user.
                    if (stateValueLogon == 0x00023C00)
                    {
                        RegistryUtil.SetDword(
                            RegistryUtil.Hkey.CURRENT_USER,
                            @"Software\Microsoft\Windows\CurrentVersion\WinTrust\Trust Providers\Software Publishing",
                            "State",
                            0x00023E00
                            );
                        NcUtilLogger.Information(mb, "ログオンユーザのCRLダウンロード、チェックを無効化しました");
                    }
                    else
                    {
                        NcUtilLogger.Information(mb, "ログオンユーザのCRLダウンロード、チェックのレジストリ値がデフォルトではない（{0}）ため何も行いません", stateValueLogon);
                    }
                }
                else if (string.Compare(setting, SettingCRL.UnSet.ToString(), true) == 0)
                {
                    NcUtilLogger.Information(mb, "UnSETが指定されたためCRLダウンロード、チェックをリセットする処理を開始します");

                    // UnSet mirrors Set: only the value Set writes is turned back into the value
                    // Set looks for.
                    uint stateValueSystem = RegistryUtil.GetDword(
                         RegistryUtil.Hkey.USERS,
                         @"S-1-5-18\Software\Microsoft\Windows\CurrentVersion\WinTrust\Trust Providers\Software Publishing",
                         "State"
                         );

                    uint stateValueLogon = RegistryUtil.GetDword(
                         RegistryUtil.Hkey.CURRENT_USER,
                         @"Software\Microsoft\Windows\CurrentVersion\WinTrust\Trust Providers\Software Publishing",
                         "State"
                         );

                    // Set followed by UnSet restores each hive that started at 0x00023C00. A hive
                    // that held any other value is touched by neither.
                    if (stateValueSystem == 0x00023E00)
                    {
                        RegistryUtil.SetDword(
                            RegistryUtil.Hkey.USERS,
                            @"S-1-5-18\Software\Microsoft\Windows\CurrentVersion\WinTrust\Trust Providers\Software Publishing",
                            "State",
                            0x00023C00
                            );
                        NcUtilLogger.Information(mb, "サービスプログラムのCRLダウンロード、チェックをデフォルト値にしました");
                    }
                    else
                    {
                        NcUtilLogger.Information(mb, "サービスプログラムのCRLダウンロード、チェックのレジストリ値が無効化状態ではない（{0}）ため何も行いません", stateValueSystem);
                    }

                    if (stateValueLogon == 0x00023E00)
                    {
                        RegistryUtil.SetDword(
                            RegistryUtil.Hkey.CURRENT_USER,
                            @"Software\Microsoft\Windows\CurrentVersion\WinTrust\Trust Providers\Software Publishing",
                            "State",
                            0x00023C00
                            );
                        NcUtilLogger.Information(mb, "ログオンユーザのCRLダウンロード、チェックをデフォルト値にしました");
                    }
                    else
                    {
                        NcUtilLogger.Information(mb, "ログオンユーザのCRLダウンロード、チェックのレジストリ値が無効化状態ではないため（{0}）何も行いません", stateValueLogon);
                    }
                }
                // Reached only when no early return happened and no exception was thrown.
                NcUtilLogger.Information(mb, "CRL設定変更処理終了");
            }
            catch (Exception )
            {
                // Every exception ends here, including a failed write to the second hive after the
                // first was already changed. Such a partial change stays in place.
                NcUtilLogger.Warning(mb, "CRL設定変更処理中に例外が発生しましたが、無視します");
            }
        }

        /// <summary>
        /// ディスクデフラグに関わるタスクスケジュールの有効・無効を設定する。
        /// </summary>
        /// <param name="flag">タスクを有効にする場合、true。</param>
        /// <returns>成功した場合、true。</returns>
        public static bool SetDefragSchedule(bool flag)
        {
            // This task path has no spaces, so it is passed unquoted.
            return SetTaskSchedule(flag, @"\Microsoft\Windows\Defrag\ScheduledDefrag");
        }

        /// <summary>
        /// 診断ポリシーに関わるタスクスケジュールの有効・無効を設定する。
        /// </summary>
        /// <param name="flag">タスクを有効にする場合、true。</param>
        /// <returns>成功した場合、true。</returns>
        public static bool SetDiagnosisSchedule(bool flag)
        {
            return SetTaskSchedule(flag, @"\Microsoft\Windows\Diagnosis\Scheduled");
        }

        /// <summary>
        /// Officeの自動更新に関わるタスクスケジュールの有効・無効を設定する。
        /// </summary>
        /// <param name="flag">タスクを有効にする場合、true。</param>
        /// <returns>成功した場合、true。</returns>
        public static bool SetOfficeAutomaticUpdates(bool flag)
        {
            // This path contains spaces, so it is wrapped in literal double quotes. Without them
            // schtasks would receive the name as several arguments.
            return SetTaskSchedule(flag, "\"\\Microsoft\\Office\\Office Automatic Updates\"");
        }

        /// <summary>
        /// Runs schtasks /change /tn &lt;path&gt; with /enable or /disable. taskschedulespath is
        /// inserted as is, so callers must quote paths that contain spaces. Only exit code 0 gives
        /// true, and a missing schtasks.exe throws NcOsCommandNotFoundException.
        /// </summary>
        public static bool SetTaskSchedule(bool flag, string taskschedulespath)
        {
            MethodBase mb = MethodInfo.GetCurrentMethod();
            // The tool is looked up in the system folder that Environment reports, not through
            // PATH, so a schtasks.exe elsewhere on PATH is never used.
            string commandpath = FileUtil.JoinPathName(Environment.GetFolderPath(Environment.SpecialFolder.System), @"schtasks.exe");
            if (!File.Exists(commandpath))
            {
                NcUtilLogger.Error(mb, "{0}が存在しない", commandpath);
                throw new NcOsCommandNotFoundException(@"schtasks.exeが存在しません。");
            }

            string arguments = null;
            if (flag)
            {
                arguments = String.Format(@"/change /tn {0} /enable", taskschedulespath);
            }
            else
            {
                arguments = String.Format(@"/change /tn {0} /disable", taskschedulespath);
            }
            int returncode = 0;
            returncode = ProcessUtil.RunConsoleProgram(commandpath, arguments);            

            if (0 == returncode)
            {
                NcUtilLogger.Information(mb, "SetTaskSchedule is successed. RetrunCode:{0}", returncode);
                return true;
            }
            else
            {
                NcUtilLogger.Error(mb, "SetTaskSchedule is failed. ReturnCode:{0}", returncode);
                return false;
            }
        }
        //SchTasks.exeは検索結果なしがあるので、WaitTimeは要らないとした。
        public static Boolean CheckTsakSchedule(string taskschedulespath)
        {
            // Unlike SetTaskSchedule, a missing schtasks.exe gives false instead of throwing. Exit
            // code 0 gives true, and 1 gives false with a warning that the task does not exist.
            // Any other code is logged as an error but still gives true. So false only means "task
            // not found or tool missing".
            MethodBase mb = MethodInfo.GetCurrentMethod();
            string commandpath = FileUtil.JoinPathName(Environment.GetFolderPath(Environment.SpecialFolder.System), @"schtasks.exe");
            if (!File.Exists(commandpath))
            {
                NcUtilLogger.Error(mb, "CheckTsakSchedule(). {0}が存在しない", commandpath);
                return false;
            }

            // Uses the same quoting rule as SetTaskSchedule: a path with spaces must arrive
            // already quoted.
            string arguments = String.Format(@"/Query /TN {0}", taskschedulespath);
            int returncode = 0;
            returncode = ProcessUtil.RunConsoleProgram(commandpath, arguments);
            if (0 == returncode)
            {
                NcUtilLogger.Information(mb, "Check {0} is successed. RetrunCode:{1}", taskschedulespath, returncode);
                return true;
            }
            else if (1 == returncode)
            {
                NcUtilLogger.Warning(mb, "Check {0} is failed. Not Exsist TaskSchedule.", taskschedulespath);
                return false;        
            }
            else
            {
                NcUtilLogger.Error(mb, "CheckTsakSchedule is failed. ReturnCode:{0}", returncode);
                // For example, exit code 5 lands here and the method returns true, not false.
                return true;
            }
            
        }

        /// <summary>
        /// powercfg.exeを用いて、休止状態の有効・無効を設定する。
        /// </summary>
        /// <param name="flag">休止状態を有効にする場合、true。</param>
        /// <returns>成功した場合、true。</returns>
        public static bool SetPowerConfig(bool flag)
        {
            // Runs powercfg -h on or -h off to turn hibernation on or off. Only exit code 0 gives
            // true, and a missing powercfg.exe throws NcOsCommandNotFoundException.
            MethodBase mb = MethodInfo.GetCurrentMethod();
            string commandpath = FileUtil.JoinPathName(Environment.GetFolderPath(Environment.SpecialFolder.System), @"powercfg.exe");
            if (!File.Exists(commandpath))
            {
                NcUtilLogger.Error(mb, "{0}が存在しない", commandpath);
                throw new NcOsCommandNotFoundException(@"powercfg.exeが存在しません。");
            }

            string arguments = null;
            if (flag)
            {
                arguments = "-h on";
            }
            else
            {
                arguments = "-h off";
            }
            int returncode = 0;
            returncode = ProcessUtil.RunConsoleProgram(commandpath, arguments);

            if (0 == returncode)
            {
                NcUtilLogger.Information(mb, "SetPowerConfig is successed. ReturnCode:{0}", returncode);
                return true;
            }
            else
            {
                NcUtilLogger.Error(mb, "SetPowerConfig is failed. ReturnCode:{0}", returncode);
                return false;
            }
        }

        /// <summary>
        /// 回復要請を通知する回復環境(RE)の有効・無効化を設定する。
        /// </summary>
        /// <param name="flag">回復環境を有効にする場合、true。</param>
        /// <returns>成功した場合、true。</returns>
        public static bool SetRecoveryEnabled(bool flag)
        {
            // On a 32-bit OS the tool comes from the system folder, and on a 64-bit OS from
            // Windows\Sysnative on the system drive. A true flag sets recoveryenabled to YES on
            // the current boot entry, and false deletes that value. Exit code 0 or 1 gives true,
            // with 1 logged as a warning. Any other code gives false.
            MethodBase mb = MethodInfo.GetCurrentMethod();
            // Left empty only until one of the two branches below assigns the real path.
            string commandpath = "";

            // ******
            // 32bitアプリケーション上で64bit版のバイナリを実行するとWOW64でリダイレクトされてしまうため問題が発生する。
            // 64bitのバイナリを取得する場合はsysnativeに直接アクセスすることで64bit版のバイナリと取得できるため、
            // このバグを回避するためsystem32フォルダーの参照を\\Windows\\Sysnative\\に差し替える（\\Windows\\System32\\ではなく）。

            if (!OsInformation.Is64BitOS())
            {
                commandpath = FileUtil.JoinPathName(Environment.GetFolderPath(Environment.SpecialFolder.System), @"bcdedit.exe");
            }
            else
            {
                commandpath = FileUtil.JoinPathName(DiskInformation.GetSystemDriveLetter(), @"Windows\Sysnative", @"bcdedit.exe");
            }

            if (!File.Exists(commandpath))
            {
                NcUtilLogger.Error(mb, "{0}が存在しない", commandpath);
                throw new NcOsCommandNotFoundException(@"bcdedit.exeが存在しません。");
            }

            string arguments = null;
            if (flag)
            {
                // String.Format still processes braces when there are no arguments, so {{current}}
                // becomes the literal {current}, the bcdedit identifier for the running boot
                // entry. A plain string would pass the doubled braces through.
                arguments = String.Format(@"/set {{current}} recoveryenabled YES");
            }
            else
            {
                // Deleting the value, instead of setting it to NO, leaves the entry at bcdedit's
                // default for recoveryenabled.
                arguments = String.Format(@"/deletevalue {{current}} recoveryenabled");
            }
            int returncode = 0;
            returncode = ProcessUtil.RunConsoleProgram(commandpath, arguments);

            if (0 == returncode)
            {
                NcUtilLogger.Information(mb, "SetRecoveryEnabled is successed. RetrunCode:{0}", returncode);
                return true;
            }
            else if (1 == returncode)
            {
                // Exit code 1 is not treated as an error: the method reports success and only a
                // warning is logged.
                NcUtilLogger.Warning(mb, "SetRecoveryEnabled is Nothing. ReturnCode:{0}", returncode);
                return true;                
            }
            else
            {
                NcUtilLogger.Error(mb, "SetRecoveryEnabled is failed. ReturnCode:{0}", returncode);
                return false;
            }
        }


        /// <summary>
        /// ブートマネージャーの自動復旧ウィンドウの有効・無効化を設定する。
        /// </summary>
        /// <param name="flag">自動復旧の失敗を無視する場合、false（自動復旧ウィンドウの表示を抑制する）</param>
        /// <returns>成功した場合、true。</returns>
        public static bool SetAutoRecoveryEnabled(bool flag)
        {
            // The flag works the other way round from its name's plain sense for the setting: true
            // deletes bootstatuspolicy from the current entry, and false sets it to
            // ignoreallfailures. Tool path, the missing-file exception and the exit-code mapping
            // (0 or 1 give true, others false) match SetRecoveryEnabled.
            MethodBase mb = MethodInfo.GetCurrentMethod();
            string commandpath = "";

            // ******
            // 32bitアプリケーション上で64bit版のバイナリを実行するとWOW64でリダイレクトされてしまうため問題が発生する。
            // 64bitのバイナリを取得する場合はsysnativeに直接アクセスすることで64bit版のバイナリと取得できるため、
            // このバグを回避するためsystem32フォルダーの参照を\\Windows\\Sysnative\\に差し替える（\\Windows\\System32\\ではなく）。

            if (!OsInformation.Is64BitOS())
            {
                commandpath = FileUtil.JoinPathName(Environment.GetFolderPath(Environment.SpecialFolder.System), @"bcdedit.exe");
            }
            else
            {
                commandpath = FileUtil.JoinPathName(DiskInformation.GetSystemDriveLetter(), @"Windows\Sysnative", @"bcdedit.exe");
            }

            if (!File.Exists(commandpath))
            {
                NcUtilLogger.Error(mb, "{0}が存在しない", commandpath);
                throw new NcOsCommandNotFoundException(@"bcdedit.exeが存在しません。");
            }

            string arguments = null;
            if (flag)
            {
                arguments = String.Format(@"/deletevalue {{current}} bootstatuspolicy");
            }
            else
            {
                // As in SetRecoveryEnabled, String.Format turns {{current}} into {current}.
                arguments = String.Format(@"/set {{current}} bootstatuspolicy ignoreallfailures");
            }
            int returncode = 0;
            returncode = ProcessUtil.RunConsoleProgram(commandpath, arguments);

            if (0 == returncode)
            {
                NcUtilLogger.Information(mb, "SetAutoRecoveryEnabled is successed. RetrunCode:{0}", returncode);
                return true;
            }
            else if (1 == returncode)
            {
                NcUtilLogger.Warning(mb, "SetAutoRecoveryEnabled is Nothing. ReturnCode:{0}", returncode);
                return true;
            }
            else
            {
                NcUtilLogger.Error(mb, "SetAutoRecoveryEnabled is failed. ReturnCode:{0}", returncode);
                return false;
            }
        }

        /// <summary>電源制御動作</summary>
        public enum NcPowerOperation:uint
        {
            /// <summary>ログオフ</summary>
            LogOff = 0x00000000,
            /// <summary>シャットダウン</summary>
            Shutdown = 0x00000001,
            /// <summary>再起動</summary>
            Reboot = 0x00000002,
            /// <summary>強制ログオフ</summary>
            ForceLogOff = 0x00000004,
            /// <summary>強制シャットダウン</summary>
            ForceShutdown = 0x00000005,
            /// <summary>強制再起動</summary>
            ForceReboot = 0x00000006,
            /// <summary>Suspend</summary>
            Suspend = 16,
            /// <summary>Hibernate</summary>
            Hibernate = 17,

            // Other spellings used by callers.
            Logoff = LogOff,
            /// <summary>
            /// Aliases share numbers with their targets, so ToString on value 2 may print any of
            /// Reboot, PowerReboot or NC_OS_REBOOT. The name in the trace at the start of
            /// OsPowerControlBody is therefore not fixed. The numbers are passed to Win32Shutdown
            /// as Flags, except for Suspend (16) and Hibernate (17), which the switch handles
            /// before WMI is reached.
            /// </summary>
            PowerReboot = Reboot,
            NC_OS_REBOOT = Reboot,
        };

        /// <summary>
        /// Carries the operation and delay into OsPowerControlThreadBody, which receives it as an
        /// object and casts it back.
        /// </summary>
        private class PowerControlParam
        {
            public PowerControlParam(NcPowerOperation po, int wtime)
            {
                this.PowerOperation = po;
                this.WaitTime = wtime;
            }
            public NcPowerOperation PowerOperation { get; set; }
            public int WaitTime { get; set; }
        }
    }
}
