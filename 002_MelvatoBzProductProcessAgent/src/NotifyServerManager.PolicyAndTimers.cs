/*
 * Applies a management policy to the agent and carries its values into local settings. ApplyPolicy
 * first re-initializes BzManagePolicy and saves the policy ID and version to the BzConfig store.
 * Only then does it run the steps that read policy values: account-lockout handling through
 * SecEdit, the server-report and USB-check intervals, registry values for the tray icon, notices
 * and toasts, optional DTK data, and the security-check schedule. IsCanUseManagePolicy makes sure
 * the policy file, its hash and the policy dictionary are present locally, downloading them when
 * needed, before it initializes the policy. Every read or write of the lock data file happens
 * while holding the writer side of lockObj.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Security.Principal;
using System.Text;
using System.Threading;
using Melvato.BzProduct.Common;
using Melvato.BzProduct.Functional.ManagePolicy;
using Melvato.BzProduct.Process.Agent.BzConfig;
using Melvato.Common;
using Melvato.Util;
using NTAccount = System.Security.Principal.NTAccount;

namespace Melvato.BzProduct.Process.Agent
{
    public static partial class NotifyServerManager
    {
        #region 運用ポリシー適用

        /// <summary>
        /// 指定された運用ポリシーを適用する。
        /// </summary>
        /// <param name="policyId">運用ポリシーID</param>
        /// <param name="policyVersion">運用ポリシーバージョン</param>
        /// <param name="initialize">初期化時の適用か否か</param>
        public static void ApplyPolicy(long policyId, string policyVersion, bool initialize)
        {
            MethodBase nowMethod = MethodBase.GetCurrentMethod();
            NcLogger.Trace(nowMethod, "ApplyPolicy() 運用ポリシーの適用処理を開始。ポリシーID = {0}, ポリシーバージョン = {1}", policyId, policyVersion);

            // A zero ID or a null or empty version names no policy, so nothing is initialized,
            // saved or changed.
            if (policyId == 0 || string.IsNullOrEmpty(policyVersion))
            {
                NcLogger.Error(nowMethod, "ApplyPolicy() 運用ポリシーID = 0 or ポリシーバージョン = null or emptyのためエラー。");
                return;
            }

            // Every later step reads values through BzManagePolicy. They run only after the policy
            // is re-initialized and its ID and version are saved; on failure none of them runs.
            if (!UpdatePolicyInfo(policyId, policyVersion))
            {
                NcLogger.Error(nowMethod, "ApplyPolicy() ポリシーの再初期化に失敗したため、何もできない。");
                return;
            }

            // Lockout handling comes first, then the timer intervals, then the registry values and
            // the policy notice.
            PrepUnfairUseWatching();
            UpdateNotifyInterval();
            NotifyApplyManagePolicy();

            // An exception from UpdateDTKCooperationInfo is not caught in this method and would
            // skip the schedule reload below.
            if (BzEnvironment.UseFunctional("DTK"))
            {
                UpdateDTKCooperationInfo();
            }

            // セキュリティチェックのスケジュールを再読み込み
            if (AgentManager.LoadSecuritySchedule())
            {
                // A failed schedule load is only logged. When applied at initialization the next
                // run time is not written. On a later change the recomputed time goes to
                // NextSecSchedule as DateTime.ToString() text, which follows the current culture.
                if (!initialize)
                {
                    DateTime nextSchedule = AgentManager.NextSecExecuteDateTime();
                    RegistryUtil.SetString(RegistryUtil.Hkey.LocalMachine, NcEnvironment.AppBaseRegistryKey, "NextSecSchedule", nextSchedule.ToString());
                }
            }
            else
            {
                NcLogger.Error(nowMethod, "ApplyPolicy() セキュリティチェックのスケジュールを再読み込みする処理に失敗。");
            }
        }

        /// <summary>
        /// 運用ポリシーを再初期化し、ポリシー情報を保存する。
        /// </summary>
        /// <returns>成功した場合は真</returns>
        private static bool UpdatePolicyInfo(long policyId, string policyVersion)
        {
            MethodBase nowMethod = MethodBase.GetCurrentMethod();
            NcLogger.Trace(nowMethod, "UpdatePolicyInfo() 処理を開始。");

            // Both a false return and an exception from Initialize count as failure and stop
            // before the save.
            try
            {
                // This call passes false as its fourth argument, where the check in
                // IsCanUseManagePolicy passes true; the other arguments play the same roles in
                // both calls.
                if (!BzManagePolicy.Initialize(policyId, policyVersion, NcComponent.ProcessAgent, false, true))
                {
                    NcLogger.Error(nowMethod, "UpdatePolicyInfo() 運用ポリシーの初期化に失敗したため、後の処理は継続できません。");
                    return false;
                }
            }
            catch (Exception e)
            {
                NcLogger.Error(nowMethod, "UpdatePolicyInfo() ポリシーの初期化中に例外が発生。内容：{0}", e.Message);
                return false;
            }

            // The save's result becomes this method's result, so a failed write to the BzConfig
            // store also makes ApplyPolicy stop. This call is outside the try, so an exception
            // from the save propagates to the caller.
            return SaveParmExManagePolicyInfo(policyId, policyVersion);
        }

        #endregion

        #region USB利用不正対策ロック

        /// <summary>
        /// Enforces or lifts local account lockout according to the policy.
        /// GetUnfairUseWatchSetting reports whether the function is on and whether its setting
        /// changed. The method then makes sure the lock data file exists and reads the bad-count
        /// threshold. It either writes a lockout template, runs SecEdit and attaches
        /// LockoutDelegate to the event log, or restores or clears the lockout values.
        /// </summary>
        private static void PrepUnfairUseWatching()
        {
            MethodBase nowMethod = MethodBase.GetCurrentMethod();
            bool valid_debug = NcLogger.ValidDebug();

            NcLogger.Information(nowMethod, "{0} Start.", nowMethod.Name);

            bool bEnabledFunction = false;
            bool bSettingChanged = false;
            GetUnfairUseWatchSetting(ref bEnabledFunction, ref bSettingChanged);
            // Work is still needed when the function is off but its setting changed, because the
            // lockout values applied earlier must be put back.
            if (!bEnabledFunction && !bSettingChanged)
            {
                NcLogger.Information(nowMethod, "{0} 不正利用監視機能が無効 且つ 設定変更もない。", nowMethod.Name);
                return;
            }

            // In a VDI environment nothing is created, changed or subscribed.
            if (BzEnvironment.IsVdiEnvironment())
            {
                NcLogger.Information(nowMethod, "{0} 仮想環境のため 処理を終了", nowMethod.Name);
                return;
            }

            // All four paths are built under the management area; the INF and SDB files are
            // temporary inputs to SecEdit.
            string datFilePath = BzEnvironment.MakeManagePath(LOCK_DAT);
            string csvFilePath = BzEnvironment.MakeManagePath(LOCK_CSV);
            string infFilePath = BzEnvironment.MakeManagePath(LOCK_INF);
            string sdbFilePath = BzEnvironment.MakeManagePath(@"LockData\melrira.sdb");

            // Stays 0 if the policy value cannot be read, which fails the 3 to 999 check below and
            // takes the lifting branch.
            int lockoutBadCount = 0;
            // Composite-format template for a SecEdit security INF, where {0} becomes
            // LockoutDuration and {1} LockoutBadCount. For example, string.Format(template, -1, 5)
            // yields "LockoutDuration = -1" and "LockoutBadCount = 5". The template holds no other
            // braces, so string.Format can fill it.
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.AppendLine(@"[Version]");
            sb.AppendLine(@"signature=""$CHICAGO$""");
            sb.AppendLine(@"[System Access]");
            sb.AppendLine(@"LockoutDuration = {0}");
            sb.AppendLine(@"LockoutBadCount = {1}");
            sb.AppendLine(@"[Event Audit]");
            sb.AppendLine(@"AuditAccountManage = 3");

            //管理領域にLock.datがないなら生成
            if (!System.IO.Directory.Exists(System.IO.Path.GetDirectoryName(datFilePath)))
            {
                if (valid_debug)
                {
                    NcLogger.Debug(nowMethod, "[Manage] directory create.");
                }
                // The directory is created outside any try, so an IO failure here leaves this
                // method as an exception. WriteLockDatFile then gets an empty list of lines to
                // start a new lock data file.
                System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(datFilePath));
                try
                {
                    //ロックを行う
                    lockObj.AcquireWriterLock(System.Threading.Timeout.Infinite);
                    WriteLockDatFile(csvFilePath, datFilePath, new List<string>());
                }
                catch (Exception e)
                {
                    NcLogger.Error(e);
                }
                finally
                {
                    //ロックを解除する
                    lockObj.ReleaseWriterLock();
                }
            }
            else if (!System.IO.File.Exists(datFilePath))
            {
                try
                {
                    //ロックを行う
                    lockObj.AcquireWriterLock(System.Threading.Timeout.Infinite);
                    WriteLockDatFile(csvFilePath, datFilePath, new List<string>());
                }
                catch (Exception e)
                {
                    NcLogger.Error(e);
                }
                finally
                {
                    //ロックを解除する
                    lockObj.ReleaseWriterLock();
                }
            }
            else
            {
                // Only a file that already existed reaches ReportLockState; a freshly created one
                // is not reported here.
                ReportLockState("LOCAL");
            }

            try
            {
                // Read failures are only traced, leaving the threshold at 0.
                lockoutBadCount = Melvato.BzProduct.Common.BzManagePolicy.GetPolicyValueAsInt("WinLocalLockBaseConfig_Count");
            }
            catch (Exception e)
            {
                NcLogger.Trace(e);
            }
            try
            {
                // Detaching first means repeated ApplyPolicy calls never attach LockoutDelegate
                // twice. It is re-attached only on the enforcing branch, so the lifting branch
                // leaves it detached.
                entry.EntryWritten -= new EntryWrittenEventHandler(LockoutDelegate);

                IWindowsOperateController oController = BzEnvironment.GetWindowsOperateController();

                // Enforcement needs both the function on and a threshold from 3 to 999 inclusive.
                // A threshold of 5 enforces, while 0, 2 or 1000 go to the lifting branch.
                if (bEnabledFunction
                    && 3 <= lockoutBadCount && lockoutBadCount <= 999)
                {
                    // The current lockout state is backed up only when the setting changed, before
                    // SecEdit overwrites it. When the setting changes again, the lifting branch
                    // restores that backup with SetBackupLockoutStatus.
                    if (bSettingChanged)
                    {
                        BackupLockoutStatus();
                    }

                    try
                    {
                        //ロックを行う
                        lockObj.AcquireWriterLock(System.Threading.Timeout.Infinite);

                        // contents[0] is a comma-separated settings line and contents[1] a
                        // comma-separated list of user SIDs. A file with fewer than two lines
                        // throws here, and the catch below logs it, so both SecEdit and the
                        // rewrite are skipped.
                        List<OrderedDictionary> UserProperties = oController.GetUserProperties();
                        List<string> contents = ReadLockDatFile(datFilePath);
                        List<string> lineSetting = new List<string>(contents[0].Split(','));
                        List<string> userSID = new List<string>(contents[1].Split(','));
                        if (userSID == null)
                        {
                            userSID = new List<string>();
                        }
                        // The check is 15 < Count, because the code then indexes lineSetting[15],
                        // which needs at least 16 fields.
                        if (15 < lineSetting.Count)
                        {
                            if (valid_debug)
                            {
                                NcLogger.Debug(nowMethod, "[LockoutDuration] = {0}", UserProperties[0]["AutoUnlockInterval"].ToString());
                            }
                            int nInterval = 0;
                            // A parse failure leaves nInterval at 0, and an empty user list throws
                            // into the catch below.
                            int.TryParse(UserProperties[0]["AutoUnlockInterval"].ToString(), out nInterval);
                            // Field 15 keeps the unlock interval that was in force before
                            // enforcement, in minutes. It is filled only when empty, so reapplying
                            // never replaces the first saved value: an AutoUnlockInterval of 1800
                            // stores "30".
                            if (string.IsNullOrEmpty(lineSetting[15]))
                            {
                                //値がなければ保存
                                lineSetting[15] = (nInterval / 60).ToString();
                            }
                        }
                        try
                        {
                            NcLogger.Information(nowMethod, "{0} Lockout: LockoutDuration={1}, LockoutBadCount={2}.", nowMethod.Name, "-1", lockoutBadCount.ToString());
                            //ロック関連設定
                            if (FileUtil.ExistFile(infFilePath))
                            {
                                FileUtil.DeleteFile(infFilePath, 3, 1000);
                            }
                            // The INF is recreated from scratch each time, with duration -1 and
                            // the policy threshold.
                            FileUtil.CreateFile(infFilePath, string.Format(sb.ToString(), -1, lockoutBadCount), System.Text.Encoding.Default);
                            // SecEdit applies the INF through the SDB file. The wait lasts at most
                            // 10 seconds, the exit code is not read, and a process still running
                            // after that is left alone.
                            System.Diagnostics.Process proc = new System.Diagnostics.Process();
                            proc.StartInfo.FileName = System.IO.Path.Combine(Environment.SystemDirectory, "SecEdit.exe");
                            proc.StartInfo.Arguments = "/configure /db " + "\"" + sdbFilePath + "\"" + " /cfg " + "\"" + infFilePath + "\"" + " /verbose";
                            proc.StartInfo.RedirectStandardOutput = true;
                            proc.StartInfo.UseShellExecute = false;
                            proc.StartInfo.CreateNoWindow = true;
                            proc.Start();
                            proc.WaitForExit(10000);
                            // With debug logging on, the INF and SDB stay on disk; otherwise both
                            // are deleted.
                            if (!NcLogger.ValidDebug())
                            {
                                FileUtil.DeleteFile(infFilePath, 3, 1000);
                                FileUtil.DeleteFile(sdbFilePath, 3, 1000);
                            }
                        }
                        catch (Exception e)
                        {
                            NcLogger.Error(e);
                        }
                        // The file is written even when the SecEdit step threw, since that inner
                        // catch only logs. The two lines keep the same layout as when they were
                        // read, with field 15 possibly filled.
                        WriteLockDatFile(csvFilePath, datFilePath, new List<string>(new string[] { string.Join(",", lineSetting.ToArray()), string.Join(",", userSID.ToArray()) }));
                    }
                    catch (Exception e)
                    {
                        NcLogger.WriteException(e);
                    }
                    finally
                    {
                        //ロックを解除する
                        lockObj.ReleaseWriterLock();
                    }

                    if (valid_debug)
                    {
                        NcLogger.Debug(nowMethod, "{0} EntryWrittenEventHandler(LockoutDelegate)", nowMethod.Name);
                    }
                    // This runs after the writer lock is released. The log is switched to
                    // overwrite old entries as needed, and LockoutDelegate is attached with events
                    // enabled, so it is called for each new entry.
                    entry.ModifyOverflowPolicy(OverflowAction.OverwriteAsNeeded, 0);
                    entry.EntryWritten += new EntryWrittenEventHandler(LockoutDelegate);
                    entry.EnableRaisingEvents = true;
                }
                else
                {
                    //ロックアウト関連の設定を初期化
                    try
                    {
                        //ロックを行う
                        lockObj.AcquireWriterLock(System.Threading.Timeout.Infinite);
                        // A changed setting restores the values saved by BackupLockoutStatus
                        // instead of using field 15.
                        if (bSettingChanged)
                        {
                            NcLogger.Information(nowMethod, "{0} NoLock: Restore from backup.", nowMethod.Name);
                            //ロック関連設定
                            SetBackupLockoutStatus();
                        }
                        else
                        {
                            // Reached only with the function on and the threshold outside 3 to
                            // 999, because the early return already handled the off-and-unchanged
                            // case.
                            List<string> contents = ReadLockDatFile(datFilePath);
                            List<string> lineSetting = new List<string>(contents[0].Split(','));
                            // A line without field 15 holds no saved duration.
                            string savedDuration = (15 < lineSetting.Count) ? lineSetting[15] : "";
                            List<string> userSID = new List<string>(contents[1].Split(','));
                            try
                            {
                                // Stops EntryWritten delivery for the event log; LockoutDelegate
                                // was already detached above.
                                entry.EnableRaisingEvents = false;

                                if (FileUtil.ExistFile(infFilePath))
                                {
                                    FileUtil.DeleteFile(infFilePath, 3, 1000);
                                }
                                // Field 15 is filled when enforcement starts, so a non-empty value
                                // is put back first in its own SecEdit run, with an empty bad
                                // count.
                                if (!string.IsNullOrEmpty(savedDuration))
                                {
                                    NcLogger.Information(nowMethod, "{0} NoLock1: LockoutDuration={1}, LockoutBadCount={2}.", nowMethod.Name, string.IsNullOrEmpty(savedDuration) ? "30" : savedDuration, "");
                                    //restore lockoutのため保存値が存在するならロック関連設定(Lockoutdurarion)設定
                                    FileUtil.CreateFile(infFilePath, string.Format(sb.ToString(),
                                                                                    string.IsNullOrEmpty(savedDuration) ? "30" : savedDuration,
                                                                                    "")
                                                        , System.Text.Encoding.Default);

                                    System.Diagnostics.Process proc = new System.Diagnostics.Process();
                                    proc.StartInfo.FileName = System.IO.Path.Combine(Environment.SystemDirectory, "SecEdit.exe");
                                    proc.StartInfo.Arguments = "/configure /db " + "\"" + sdbFilePath + "\"" + " /cfg " + "\"" + infFilePath + "\"" + " /verbose";
                                    proc.StartInfo.RedirectStandardOutput = true;
                                    proc.StartInfo.UseShellExecute = false;
                                    proc.StartInfo.CreateNoWindow = true;
                                    proc.Start();
                                    proc.WaitForExit(10000);
                                }

                                // The second run always sets the bad count to 0, with the saved
                                // duration or "30" when none was saved. An empty field yields
                                // "LockoutDuration = 30" and "LockoutBadCount = 0".
                                NcLogger.Information(nowMethod, "{0} NoLock2: LockoutDuration={1}, LockoutBadCount={2}.", nowMethod.Name, string.IsNullOrEmpty(savedDuration) ? "30" : savedDuration, 0);
                                //ロック関連設定（LockOutを解除）
                                if (FileUtil.ExistFile(infFilePath))
                                {
                                    FileUtil.DeleteFile(infFilePath, 3, 1000);
                                }
                                FileUtil.CreateFile(infFilePath, string.Format(sb.ToString(),
                                                                                string.IsNullOrEmpty(savedDuration) ? "30" : savedDuration,
                                                                                0)
                                                   , System.Text.Encoding.Default);
                                System.Diagnostics.Process proc2 = new System.Diagnostics.Process();
                                proc2.StartInfo.FileName = System.IO.Path.Combine(Environment.SystemDirectory, "SecEdit.exe");
                                proc2.StartInfo.Arguments = "/configure /db " + "\"" + sdbFilePath + "\"" + " /cfg " + "\"" + infFilePath + "\"" + " /verbose";
                                proc2.StartInfo.RedirectStandardOutput = true;
                                proc2.StartInfo.UseShellExecute = false;
                                proc2.StartInfo.CreateNoWindow = true;
                                proc2.Start();
                                proc2.WaitForExit(10000);
                                if (!NcLogger.ValidDebug())
                                {
                                    FileUtil.DeleteFile(infFilePath, 3, 1000);
                                    FileUtil.DeleteFile(sdbFilePath, 3, 1000);
                                }
                            }
                            catch (Exception e)
                            {
                                NcLogger.Error(e);
                            }
                            // Clearing field 15 lets the next enforcement capture a fresh duration
                            // from AutoUnlockInterval.
                            if (15 < lineSetting.Count)
                            {
                                lineSetting[15] = "";
                            }
                            WriteLockDatFile(csvFilePath, datFilePath, new List<string>(new string[] { string.Join(",", lineSetting.ToArray()), string.Join(",", userSID.ToArray()) }));
                        }
                    }
                    catch (Exception e)
                    {
                        NcLogger.WriteException(e);
                    }
                    finally
                    {
                        //ロックを解除する
                        lockObj.ReleaseWriterLock();
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception escaping the branches above, including from
                // GetWindowsOperateController or the event log calls, is only logged.
                NcLogger.Error(e);
            }
        }

        #endregion


        #region タイマー管理

        /// <summary>
        /// サーバに運用ポリシーの状態を確認する間隔を再計算する。
        /// </summary>
        public static void ChangeNotifyInterval(bool usePolicyForStartWait)
        {
            // Computes the server-report interval and the timer's first due time, then hands both
            // to the private overload, which decides whether anything changes.
            MethodBase nowMethod = MethodBase.GetCurrentMethod();

            // The policy's PC_AC_ACP_SendStatusInterval is in seconds; ALERT_SERVER_DEFAULT_VALUE
            // remains when reading throws.
            int nRcvInterval = ALERT_SERVER_DEFAULT_VALUE;
            try
            {
                nRcvInterval = Melvato.BzProduct.Common.BzManagePolicy.GetPolicyValueAsInt("PC_AC_ACP_SendStatusInterval");
            }
            catch (Exception ex)
            {
                NcLogger.TraceException(ex);
            }

            int startWait = 0;
            // startWait is the first due time in milliseconds. With the policy flag it is one full
            // interval, so 900 seconds gives 900000. Otherwise it is a random value from 100 up to
            // but not including GenerateWaitTime(), seeded from the tick count. Random.Next throws
            // ArgumentOutOfRangeException if that maximum is below 100.
            if (usePolicyForStartWait)
            {
                NcLogger.Information(nowMethod, "{0}() 取得したサーバへの状態報告間隔：{1}秒、タイマー開始までの間隔：{2}秒"
                    , nowMethod.Name, nRcvInterval, nRcvInterval);

                startWait = nRcvInterval * 1000;
            }
            else
            {
                // 運用ポリシーの報告間隔の最大値より大きな値で待機する
                int nMax = GenerateWaitTime();
                // 待機時間を再作成
                startWait = new Random((int)AgentManager.GetTickCount().TotalMilliseconds).Next(100, nMax);
                NcLogger.Information(nowMethod, "{0}() 取得したサーバへの状態報告間隔：{1}秒、タイマー開始までの間隔：{2}ミリ秒"
                    , nowMethod.Name, nRcvInterval, startWait);
            }

            ChangeNotifyInterval(startWait, nRcvInterval);
        }

        /// <summary>
        /// サーバに運用ポリシーの状態を確認する間隔を再計算する。
        /// </summary>
        /// <param name="startWait">タイマー開始までの間隔</param>
        /// <param name="interval">状態報告の間隔</param>
        private static void ChangeNotifyInterval(int startWait, int interval)
        {
            MethodBase nowMethod = MethodBase.GetCurrentMethod();

            // Intervals below this configured minimum are not applied. With a minimum of 600, a
            // policy value of 300 is only logged, while 900 is saved and applied.
            int nDefWaitTime = NcPolicy.GetValueAsInt("/Agent/AgentConfig/Timer/AleartServer", ALERT_SERVER_DEFAULT_VALUE);
            NcLogger.Trace(nowMethod, "UpdateNotifyInterval() 取得したサーバへの状態報告間隔：{0}秒、デフォルト報告間隔：{1}秒", interval, nDefWaitTime);
            // UpdateLastStateInterval runs for every accepted interval, even one equal to the
            // current interval.
            if (nDefWaitTime <= interval)
            {
                // ラストステートのために保持する
                UpdateLastStateInterval(interval);

                // An interval equal to the current StateInterval leaves the timer alone, and
                // startWait is dropped. StateInterval is set before the timer changes, so it holds
                // the new value even if CheckServerTimer is null or Change fails.
                if (interval * 1000 != AgentManager.StateInterval)
                {
                    // 現在動作させているタイマーを刷新する必要がある
                    AgentManager.StateInterval = interval * 1000;
                    NcLogger.Information(nowMethod, "UpdateNotifyInterval() サーバへの状態報告間隔を{0}秒として適用。", interval);

                    try
                    {
                        if (CheckServerTimer != null)
                        {
                            // Timer.Change sets the due time and the repeat period together, both
                            // in milliseconds.
                            if (CheckServerTimer.Change(startWait, interval * 1000))
                            {
                                NcLogger.Information(nowMethod, "UpdateNotifyInterval() 現在動作しているタイマーのサーバへの状態報告間隔を変更。[{0}秒]", interval);
                            }
                            else
                            {
                                NcLogger.Error(nowMethod, "UpdateNotifyInterval() 現在動作しているタイマーのサーバへの状態報告間隔を変更する処理に失敗。");
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        NcLogger.Error(nowMethod, "UpdateNotifyInterval() サーバへの状態報告間隔を変更する処理で例外が発生。結果：{0}", e.Message);
                    }
                }
            }
            else
            {
                NcLogger.Information(nowMethod, "UpdateNotifyInterval() サーバへの状態報告間隔が60分以下もしくは、既に適用済みの値と同一のため変更しません。[{0}秒]", interval);
            }
        }



        /// <summary>
        /// サーバへの状態報告間隔とUSB利用状況チェック間隔を求める
        /// </summary>
        private static void UpdateNotifyInterval()
        {
            // The report interval is set first, then the USB check interval. Both run inside one
            // try, so an exception from the first step skips the second and leaves
            // CheckUsbInterval unchanged.
            MethodBase nowMethod = MethodBase.GetCurrentMethod();
            try
            {
                // ひとまずサーバとの通信報告間隔を計算する
                ChangeNotifyInterval(true);

                //USB利用状況チェック間隔を求める
                int nDefWaitTime = 30; //Auto用にデフォルトを30秒に設定
                // TryParse sets its out value to 0 on failure, replacing the 30 above, and the
                // range check below then falls back to 30 seconds.
                if (!int.TryParse(Melvato.BzProduct.Common.BzManagePolicyDic.GetPolicyValue("USBMonitoringLogoffInterval", "1", "Value"), out nDefWaitTime))
                {
                    NcLogger.Error(nowMethod, "UpdateNotifyInterval() 辞書に定義されているUSB検知間隔が異常値のため、初期値で動作する。");
                }

                // The accepted range is 30 to ALERT_SERVER_DEFAULT_VALUE seconds, and anything
                // outside it becomes 30000 ms. "45" gives 45000, while "10" or unparsable text
                // gives 30000.
                if (nDefWaitTime < 30 || ALERT_SERVER_DEFAULT_VALUE < nDefWaitTime)
                {
                    AgentManager.CheckUsbInterval = 30000;
                }
                else
                {
                    AgentManager.CheckUsbInterval = nDefWaitTime * 1000;
                }
                NcLogger.Trace(nowMethod, "UpdateNotifyInterval() 設定したUSB検知間隔：{0}ミリ秒", AgentManager.CheckUsbInterval);
            }
            catch (Exception e)
            {
                NcLogger.Error(nowMethod, "UpdateNotifyInterval() サーバへの状態報告間隔を変更する処理で例外が発生。内容：{0}", e.Message);
            }
        }

        /// <summary>
        /// サーバに状態送信した間隔を保存する
        /// </summary>
        /// <param name="stateInterval"></param>
        private static void UpdateLastStateInterval(int stateInterval)
        {
            try
            {
                // Stored in seconds as a DWORD under LastStateInterval; a failed write is logged
                // and not passed on.
                RegistryUtil.SetDword(RegistryUtil.Hkey.LocalMachine, NcEnvironment.AppBaseRegistryKey, "LastStateInterval", (uint)stateInterval);
                NcLogger.Information(MethodBase.GetCurrentMethod(), "UpdateLastStateInterval() 過去の接続インターバル情報を保存。値：{0}秒", stateInterval);
            }
            catch (Exception)
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(), "UpdateLastStateInterval() 過去の接続インターバル情報を保存する処理に失敗。");
            }
        }
        #endregion

        #region シグネチャファイル、日時情報定義ファイルダウンロードメソッド
        /// <summary>
        /// サーバ代理応答連携必要情報更新処理
        /// </summary>
        private static void UpdateDTKCooperationInfo()
        {
            // 各種情報を設定
            AgentManager.UpdateDTKInfo(BzEnvironment.GetMyDeviceID());                                                          // DeviceID
            // Nothing in this method catches exceptions, so a failure here propagates into
            // ApplyPolicy. MakeDTKPolicyDat runs only after the device ID and the prohibit-message
            // setting are passed to AgentManager.
            AgentManager.UpdateProhibitMessageSetting(Melvato.BzProduct.Common.BzManagePolicy.GetPolicyValueAsBool("DTK_ProhibitMessage"));  // 許可・禁止メッセージ送信

            // DTKポリシーファイル作成
            AgentManager.MakeDTKPolicyDat();
        }
        #endregion

        #region 運用ポリシー関連処理
        /// <summary>
        /// 指定された運用ポリシーが使用可能か判定する。
        /// </summary>
        /// <returns>使用可能な場合は真</returns>
        internal static bool IsCanUseManagePolicy(long policyId, string policyVersion, bool isForce)
        {
            // Overload for callers that do not need the web error details; both out values are
            // discarded.
            bool webError;
            string errorMsg = "";
            return IsCanUseManagePolicy(policyId, policyVersion, isForce, out webError, out errorMsg);
        }


        /// <summary>
        /// Decides whether a policy can be used and returns false at the first failing step. With
        /// no policy yet, it downloads the newest one; otherwise it re-downloads the named one when
        /// forced, missing or failing the hash check. It then fetches a missing dictionary,
        /// initializes the policy and announces it.
        /// </summary>
        internal static bool IsCanUseManagePolicy(long policyId, string policyVersion, bool isForce,
                                                out bool isWebError, out string errorMsg)
        {
            MethodBase nowMethod = MethodBase.GetCurrentMethod();
            NcLogger.Trace(nowMethod, "IsCanUseManagePolicy() 指定されたIDの運用ポリシーが使用可能か否かの判定を行う。" +
                                            "運用ポリシーID = {0}, 運用ポリシーバージョン = {1}, 強制適用フラグ = {2}", policyId, policyVersion, isForce);

            // retPolicyId and retPolicyVer start as the arguments and are replaced by download
            // results. This pair, not the arguments, is what gets initialized and logged at the
            // end.
            long retPolicyId = policyId;
            string retPolicyVer = policyVersion;
            isWebError = false;
            errorMsg = "";

            bool result;                    // 個々の処理結果

            // ポリシーチェック
            if (policyId == 0 || string.IsNullOrEmpty(policyVersion))
            {
                // 運用ポリシーが一度も適用されていない場合、最新の運用ポリシーをダウンロードする
                if (MPFileControl.DownloadNewManagedPolicy(out result, out retPolicyId, out retPolicyVer))
                {
                    // The outer return says whether the download could run, and result says
                    // whether the server had a policy; only both true continue.
                    if (result == true)
                    {
                        // ※BlibDataManger.PolicyIdとBlibDataManger.PolicyVersionは
                        // Downloadの中で値がセットされるが、念の為ここでも確実にセットしておく
                        BlibDataManger.PolicyId = retPolicyId;
                        BlibDataManger.PolicyVersion = retPolicyVer;

                        // 運用ポリシー情報保存
                        SaveParmExManagePolicyInfo(BlibDataManger.PolicyId, BlibDataManger.PolicyVersion);
                    }
                    else
                    {
                        // サーバーに無かった
                        NcLogger.Error(nowMethod, "IsCanUseManagePolicy() 運用ポリシーが一度も適用されていない(運用ポリシーID=0 or 運用ポリシーバージョン=空)のため、使用できません。");
                        return false;
                    }
                }
                else
                {
                    NcLogger.Error(nowMethod, "IsCanUseManagePolicy() 運用ポリシーをダウンロードできませんでした。");
                    return false;
                }
            }
            else
            {
                // isForce or a missing file forces the download; otherwise the local file's hash
                // check decides.
                bool bForceDownload = false;                // 強制ダウンロード要求

                // 強制ダウンロード要求の判定
                if (isForce)
                {
                    //強制適用の場合
                    NcLogger.Trace(nowMethod, "IsCanUseManagePolicy() 指定IDの運用ポリシーファイルを再取得する。");
                    bForceDownload = true;
                }
                else if (!MPFileControl.IsExistManagePolicyFile(policyId, policyVersion))
                {
                    // 指定運用ポリシーが存在しない場合、再取得
                    NcLogger.Warning(nowMethod, "IsCanUseManagePolicy() 指定IDの運用ポリシーファイルが存在しないため、再取得を行います。");
                    bForceDownload = true;
                }

                if (!bForceDownload)
                {
                    // ここまでに強制ダウンロードが決まっていない場合は
                    // PDXファイルのハッシュ認証をして結果がダメなら再ダウンロード
                    bForceDownload = !MPFileControl.VerifyLocalManagePolicy(policyId, policyVersion);
                    if (bForceDownload)
                    {
                        NcLogger.Warning(nowMethod, "IsCanUseManagePolicy() PDXとPDXハッシュの整合性が正しくないため、再取得を行います。");
                    }
                }

                if (bForceDownload)
                {
                    // Both a failed call and a false result stop the method.
                    if (!MPFileControl.DownloadManagedPolicy(policyId, policyVersion, true, out result, out retPolicyId, out retPolicyVer) || !result)
                    {
                        NcLogger.Error(nowMethod, "IsCanUseManagePolicy() 指定IDの運用ポリシーファイルを再取得する処理に失敗したため、何もできません。");
                        return false;
                    }


                    // BlibDataManger is updated and the pair saved only when the downloaded ID or
                    // version differs from what it holds; the result of that save is not checked.
                    if (BlibDataManger.PolicyId != retPolicyId || BlibDataManger.PolicyVersion != retPolicyVer)
                    {
                        // ※BlibDataManger.PolicyIdとBlibDataManger.PolicyVersionは
                        // Downloadの中で値がセットされるが、念の為ここでも確実にセットしておく
                        BlibDataManger.PolicyId = retPolicyId;
                        BlibDataManger.PolicyVersion = retPolicyVer;

                        // 運用ポリシー情報保存
                        SaveParmExManagePolicyInfo(BlibDataManger.PolicyId, BlibDataManger.PolicyVersion);
                    }
                }
            }

            // 運用ポリシー辞書がない場合は、再取得
            result = false;
            // result is reused here as the flag for a missing dictionary file.
            if (!MPFileControl.IsExistManagePolicyDicFile())
            {
                NcLogger.Warning(nowMethod, "IsCanUseManagePolicy() 運用ポリシー辞書ファイルが存在しないため、再取得を行います。");
                result = true;
            }

            if (result)
            {
                // Only a missing dictionary triggers this download; an existing one is used as is.
                if (MPFileControl.DownloadNewManagedPolicyDicForce(out isWebError, out errorMsg))
                {
                    NcLogger.Information(nowMethod, "IsCanUseManagePolicy() 運用ポリシー辞書ファイルを再取得する処理に成功。");
                }
                else
                {
                    NcLogger.Error(nowMethod, "IsCanUseManagePolicy() 運用ポリシー辞書ファイルを再取得する処理に失敗したため、何もできません。");

                    if (isWebError)
                    {
                        //Webエラーは例外で感知できないためここで設定しておく
                        SetNotifyServerManager(errorMsg);
                    }

                    return false;
                }
            }

            // 運用ポリシー適用チェック
            if (!BzManagePolicy.Initialize(retPolicyId, retPolicyVer, NcComponent.ProcessAgent, true, true))
            {
                NcLogger.Error(nowMethod, "IsCanUseManagePolicy() 運用ポリシーの初期化に失敗。");
                return false;
            }

            // NotifyApplyManagePolicy reports the pair held in BlibDataManger, which this method
            // does not set on the path without a download.
            NotifyApplyManagePolicy();

            NcLogger.Information(nowMethod, "IsCanUseManagePolicy() 運用ポリシーID=({0})、ポリシーバージョン=({1})のポリシーファイルは使用可能です。", retPolicyId, retPolicyVer);
            return true;
        }


        /// <summary>
        /// 運用ポリシー情報をParmEXに保存する。
        /// </summary>
        /// <returns>保存に成功した場合は真</returns>
        public static bool SaveParmExManagePolicyInfo(long policyId, string policyVersion)
        {
            MethodBase nowMethod = MethodBase.GetCurrentMethod();

            //適用ポリシーＩＤ
            var cBzConfig = ConfigManager.GetBzConfig();
            // The ID is written as the eight bytes from BitConverter, in the machine's byte order.
            // A nonzero return code from SC_SetNFWData is a failure and stops before the version
            // is written.
            int retBzConfig = cBzConfig.SC_SetNFWData(5 * 256 + 132, BitConverter.GetBytes((long)policyId));
            if (0 != retBzConfig)
            {
                NcLogger.Error(nowMethod, "SaveParmExManagePolicyInfo() 運用ポリシーIDをParmEXに保存する処理に失敗。結果：{0}", retBzConfig);
                return false;
            }

            //適用ポリシーバージョン
            string[] verTmp = policyVersion.Split('.');
            if (4 == verTmp.Length)
            {
                int form4Number = int.Parse(verTmp[3]);
                string policyVer = string.Format("{0:00}.{1:00}.{2:00}.{3}", verTmp[0], verTmp[1], verTmp[2], form4Number.ToString("D2"));
                retBzConfig = cBzConfig.SC_SetNFWData(0 * 256 + 180, Encoding.ASCII.GetBytes(policyVer));
                if (0 != retBzConfig)
                {
                    NcLogger.Error(nowMethod, "SaveParmExManagePolicyInfo() 運用ポリシーバージョンをParmEXに保存する処理に失敗。結果：{0}", retBzConfig);
                    return false;
                }
                else
                {
                    NcLogger.Information(nowMethod, "SaveParmExManagePolicyInfo() ポリシーバージョンを{0}として保存。", policyVer);
                }
            }


            return true;
        }



        /// <summary>
        /// 適用した運用ポリシーの設定を反映する。
        /// </summary>
        private static void NotifyApplyManagePolicy()
        {
            // Each step has its own try, so one failure still lets the next step run. The USB list
            // is the exception: its failure returns early and skips the wait-time and toast
            // settings.
            MethodBase nowMethod = MethodBase.GetCurrentMethod();

            NcLogger.Trace(nowMethod, "NotifyApplyManagePolicy() 処理を開始。");

            // アイコン表示ポリシー適用
            try
            {
                // ShowTrayIcon is 1 when the policy value is true and 0 otherwise; a read failure
                // skips the write.
                if (Melvato.BzProduct.Common.BzManagePolicy.GetPolicyValueAsBool("PC_AC_ACP_DisplayTrayIcon"))
                {
                    RegistryUtil.SetDword(RegistryUtil.Hkey.LocalMachine, NcEnvironment.AppBaseRegistryKey, "ShowTrayIcon", 1);
                }
                else
                {
                    RegistryUtil.SetDword(RegistryUtil.Hkey.LocalMachine, NcEnvironment.AppBaseRegistryKey, "ShowTrayIcon", 0);
                }
            }
            catch (Exception e)
            {
                NcLogger.Error(nowMethod, "NotifyApplyManagePolicy() アイコン表示設定を変更する処理で例外が発生。内容：{0}", e.Message);
            }

            try
            {
                // ポリシーバージョンを通知
                string policyInfo = BlibDataManger.PolicyId.ToString() + '#' + BlibDataManger.PolicyVersion;
                AgentInternalNoticeEvent.Send(NcNoticeMessage.NoticeLevel.Success, 30, policyInfo);
                RegistryUtil.SetString(RegistryUtil.Hkey.LocalMachine, NcEnvironment.AppBaseRegistryKey, "ManagePolicyInfo", policyInfo);
            }
            catch (Exception e)
            {
                NcLogger.Error(nowMethod, "NotifyApplyManagePolicy() 運用ポリシー適用依頼で例外が発生。内容：{0}", e.Message);
            }

            // USB接続検知除外デバイスリスト
            try
            {
                // Replaces the USB detection exclusion list with the policy's
                // SE_HD_HAD_WhiteListUsbList.
                AgentManager.SetDetectUsb(Melvato.BzProduct.Common.BzManagePolicy.GetUSBList("SE_HD_HAD_WhiteListUsbList", true));
            }
            catch (Exception e)
            {
                NcLogger.Error(nowMethod, "NotifyApplyManagePolicy() 接続検知の除外リストを取得する際に例外が発生。内容：{0}", e.Message);
                return;
            }

            // BzAgWLNotifyの待ち時間
            if (OsInformation.IsNT5Kernel())
            {
                // A value that fails int.Parse leaves waitTime at 0, which is still written.
                int waitTime = 0;
                try
                {
                    waitTime = int.Parse(Melvato.BzProduct.Common.BzManagePolicyDic.GetPolicyValue("WLNotifyWaitTime ", "1", "Value"));
                }
                catch (Exception)
                {
                    NcLogger.Error(nowMethod, "NotifyApplyManagePolicy() BzAgWLNotifyの待ち時間が数値変換できない値のため、デフォルト値で動作します。");
                }
                // The policy value is in seconds and the registry value in milliseconds, so 5
                // becomes 5000.
                try
                {
                    // ポリシーを参照すると時間として認識されてしまうので変換を挟む
                    RegistryUtil.SetDword(RegistryUtil.Hkey.LocalMachine, NcEnvironment.AppBaseRegistryKey, "WLNotifyWaitTime", (uint)waitTime * 1000);
                    NcLogger.Information(nowMethod, "NotifyApplyManagePolicy() BzAgWLNotifyの待ち時間を保存。値：{0}", waitTime);
                }
                catch (Exception e)
                {
                    NcLogger.Error(nowMethod, "NotifyApplyManagePolicy() BzAgWLNotifyの待ち時間を設定中に例外が発生。内容：{0}", e.Message);
                }
            }


            //KB2956913適用対象、トースト
            if (OsInformation.IsWindows8orWindowsServer2012orLater())
            {
                // If the toast setting cannot be read, 0 is written.
                uint setValue = 0u;
                try
                {
                    setValue = (uint)Melvato.BzProduct.Common.BzManagePolicy.GetPolicyValueAsInt("PC_AC_ACP_ToastMsgMode");
                }
                catch (Exception e)
                {
                    NcLogger.Error(nowMethod, "NotifyApplyManagePolicy() トースト通知設定を取得する処理で例外が発生。内容：{0}", e.Message);
                }
                try
                {
                    RegistryUtil.SetDword(RegistryUtil.Hkey.LocalMachine, NcEnvironment.AppBaseRegistryKey, "ToastMsgMode", setValue);
                    NcLogger.Information(nowMethod, "NotifyApplyManagePolicy() トースト通知設定を保存。値：{0}", setValue);
                }
                catch (Exception e)
                {
                    NcLogger.Error(nowMethod, "NotifyApplyManagePolicy() トースト通知設定を設定中に例外が発生。内容：{0}", e.Message);
                }
            }
        }
        #endregion

    }

}
