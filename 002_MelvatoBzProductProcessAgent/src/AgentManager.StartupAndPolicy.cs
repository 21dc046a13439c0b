/*
 * Holds the start-up and policy helpers of the agent manager. The start-up helpers check which
 * licensed options are active and stop or report the ones that are not. They show messages through
 * DispMsg.exe in the active session, poll the subsystem status, periodically restart BzAgentStat,
 * and branch on installer sequence codes. For policies, GetPreviousInitPolicyData restores the
 * last applied policy ID and version into BlibDataManger.PolicyId and PolicyVersion from stored
 * data, and ApplyManagePolicyAtStart then uses them: it reapplies the policy file or starts a
 * thread to fetch it again. Server-triggered policy application runs on its own thread. It reports
 * through the shared _isApplyPolicy flag and ApplyPolicyResult instead of through its return
 * value.
 */
using System;
using System.Reflection;
using Microsoft.Win32;
using System.Threading;
using System.Diagnostics;
using System.Collections.Generic;
using Melvato.Common;
using Melvato.Net;
using Melvato.Util;
using Melvato.BzProduct.Common;
using Melvato.BzProduct.Process.Agent.BzConfig;
using Melvato.BzProduct.Functional.ManagePolicy;
using Melvato.BzProduct.Functional.ServerInterface.Interface;
using Melvato.BzProduct.Functional.ServerInterface.Environment;
using Melvato.BzProduct.Functional.ServerInterface.ManagePolicy;
using Melvato.BzProduct.Functional.SecurityCheck.Common;
using Melvato.BzProduct.Functional.SecurityCheck.Xml;
namespace Melvato.BzProduct.Process.Agent
{
    /// <summary>
    /// エージェントマネージャークラス
    /// </summary>
    public partial class AgentManager
    {
        /// <summary>
        /// 環境規定オプションのチェック
        /// </summary>
        /// <returns>結果：true 成功, false 失敗</returns>
        private static bool CheckProductOption()
        {
            // One try block covers all three option checks. An exception in any of them skips the
            // checks after it and makes the method return false. The return values of the Option*
            // calls are ignored, so a failed stop still leaves this method returning true.
            try
            {
                //RMC
                if ( false == BzEnvironment.UseFunctional("RMC")
                     && false == BzTenantOption.IsHopeOptionAvailable()
                     && false == BzEnvironment.IsExistAgentOfFamilyProduct())
                {
                    // Remote monitoring is stopped only when all three conditions are false: the
                    // RMC functional is unused, the tenant option is unavailable and no
                    // family-product agent exists. If any one of them holds, the services keep
                    // running.
                    OptionRemoteMonitoring(OptionPattern.Stop);
                }

                //OQR
                if ((false == BzEnvironment.UseFunctional("OQR")
                    && false == IsNotRecoveryMode())
                    && false == BzEnvironment.IsExistAgentOfFamilyProduct())
                {
                    // The Stop pattern of OptionQuickRecovery stops no process. It only shows a
                    // notice through DispMsg.exe. The notice appears only when OQR is unused,
                    // IsNotRecoveryMode() returns false and no family-product agent exists.
                    OptionQuickRecovery(OptionPattern.Stop);
                }
                //LAP
                var available_lap = BzEnvironment.UseFunctional("LAP");
                // LAP availability is not acted on here; it is only forwarded as an internal
                // notice with code 300. bool.ToString() makes the text "True" or "False".
                AgentInternalNoticeEvent.Send(NcNoticeMessage.NoticeLevel.Normal,
                    300, available_lap.ToString());

                return true;
            }
            catch (Exception ex)
            {
                NcLogger.Error(MethodBase.GetCurrentMethod()
                    , "CheckProductOption() 例外が発生。例外：{0}"
                    , ex.Message);
                return false;
            }
        }

        /// <summary>
        /// リモート画面オプションの制御
        /// </summary>
        /// <param name="opp">処理の種別</param>
        /// <returns>結果：true 成功, false 失敗</returns>
        private static bool OptionRemoteMonitoring(OptionPattern opp)
        {
            // ret starts false, so an unknown pattern returns false. Start returns true without
            // doing anything.
            bool ret = false;
            MethodBase mh = MethodBase.GetCurrentMethod();
            switch (opp)
            {
                case OptionPattern.Start:
                    ret = true;
                    break;
                case OptionPattern.Stop:
                    try
                    {
                        //サービス名1
                        string svc_name = NcPolicy.GetValue("/Agent/AgentConfig/Option/RemoteServerName1");
                        // The three configured service names are handled in a fixed order. A
                        // service that does not exist, or is already stopped, is skipped and
                        // counts as success. The first stop that fails returns false at once, so
                        // the services after it are not touched.
                        if (ServiceControl.IsExistService(svc_name)
                            && ServiceControl.ServiceStatus.Stopped != ServiceControl.GetServiceState2(svc_name))
                        {
                            //利用停止
                            if (false == ServiceControl.StopService(svc_name))
                            {
                                NcLogger.Error(mh, "OptionRemoteMonitoring() サービス名 = {0}の停止処理に失敗。", svc_name);
                                return ret;
                            }
                        }
                        //サービス名2
                        svc_name = NcPolicy.GetValue("/Agent/AgentConfig/Option/RemoteServerName2");
                        // Same rule as the first service. This one is reached only if the first
                        // service is absent, already stopped or stopped successfully.
                        if (ServiceControl.IsExistService(svc_name)
                            && ServiceControl.ServiceStatus.Stopped != ServiceControl.GetServiceState2(svc_name))
                        {
                            //利用停止
                            if (false == ServiceControl.StopService(svc_name))
                            {
                                NcLogger.Error(mh, "OptionRemoteMonitoring() サービス名 = {0}の停止処理に失敗。", svc_name);
                                return ret;
                            }
                        }
                        //サービス名3
                        svc_name = NcPolicy.GetValue("/Agent/AgentConfig/Option/RemoteServerName3");
                        // Third and last service. ret becomes true only after all three have
                        // passed.
                        if (ServiceControl.IsExistService(svc_name)
                            && ServiceControl.ServiceStatus.Stopped != ServiceControl.GetServiceState2(svc_name))
                        {
                            //利用停止
                            if (false == ServiceControl.StopService(svc_name))
                            {
                                NcLogger.Error(mh, "OptionRemoteMonitoring() サービス名 = {0}の停止処理に失敗。", svc_name);
                                return ret;
                            }
                        }
                        ret = true;
                    }
                    catch (Exception ex)
                    {
                        NcLogger.Error(mh
                            , "OptionRemoteMonitoring() リモート画面オプションの終了処理中に例外が発生。例外：{0}"
                            , ex.Message);
                        // Any services stopped before the exception stay stopped; they are not
                        // restarted.
                        return ret;
                    }
                    break;
                default:
                    break;
            }
            return ret;
        }

        /// <summary>
        /// 環境規定オプションの制御
        /// </summary>
        /// <param name="opp">処理の種別</param>
        /// <returns>結果：true 成功, false 失敗</returns>
        private static bool OptionQuickRecovery(OptionPattern opp)
        {
            // As in OptionRemoteMonitoring, Start only reports success and any other pattern
            // returns false.
            bool ret = false;

            switch (opp)
            {
                case OptionPattern.Start:
                    ret = true;
                    break;
                case OptionPattern.Stop:
                    int size = 0;
                    // The title and message come from the message resources for the current
                    // culture. The message is wrapped in quotes so that spaces in it stay part of
                    // one DispMsg argument.
                    string args = string.Format(" /TITLE {0} /MSG \"{1}\" /ICON EXCLAMATION /BTNOK",
                           NcMessage.GetMessage(NcCultureInfo.CurrentCulture, "RUA-0558"),
                           NcMessage.GetMessage(NcCultureInfo.CurrentCulture, "RUA-0557"));
                    // size receives the out value of CreateProcessAtActiveSession. It is logged
                    // only on failure, as the result code. Unlike the other start-up helpers, this
                    // method has no try block, so an exception here reaches the caller.
                    if (true == CreateProcessAtActiveSession(NcEnvironment.MakeProgramFilePath("DispMsg.exe"), args, true, out size))
                    {
                        NcLogger.Information(MethodBase.GetCurrentMethod(),
                           "OptionQuickRecovery() 環境規定オプションの利用停止メッセージの通知に成功。");
                        ret = true;
                    }
                    else
                    {
                        NcLogger.Error(MethodBase.GetCurrentMethod(),
                           "OptionQuickRecovery() 環境規定オプションの利用停止メッセージの通知に失敗。結果：{0}", size);
                    }
                    break;
                default:
                    break;
            }

            return ret;
        }
        
        /// <summary>
        /// オプション機能の利用有無
        /// </summary>
        /// <param name="option">オプション名</param>
        /// <returns>結果：true 利用有, false 未使用</returns>
        public static bool IsEnableOption(BlibDataManger.OptionName option)
        {
            // mh is used only by the error log in the default branch.
            MethodBase mh = MethodBase.GetCurrentMethod();

            // Each known option maps to one functional code passed to BzEnvironment.UseFunctional.
            // Any other enum value is logged as an error and reported as not in use, never as an
            // exception.
            switch (option)
            {
                // リモート画面オプション
                case BlibDataManger.OptionName.RemoteMonitoring:
                    return BzEnvironment.UseFunctional("RMC");
                // 環境規定オプション
                case BlibDataManger.OptionName.OsQuickRecovery:
                    return BzEnvironment.UseFunctional("OQR");
                // LAPLINK
                case BlibDataManger.OptionName.LapLink:
                    return BzEnvironment.UseFunctional("LAP");
                // INSS手動
                case BlibDataManger.OptionName.Inssc:
                    return BzEnvironment.UseFunctional("INSSC");
                // USB媒体登録オプション
                case BlibDataManger.OptionName.UsbReg:
                    return BzEnvironment.UseFunctional("USBREG");
                // その他
                default:
                    NcLogger.Error(mh,
                        "IsEnableOption() 存在しないオプション = 「{0}」が指定されました。",
                        option);
                    return false;
            }
        }

        /// <summary>
        /// カウントダウンメッセージ
        /// </summary>
        /// <param name="time">秒</param>
        /// <returns>メッセージ表示プロセスの実行結果</returns>
        internal static int CountDownMessage(int time)
        {
            // The caller gets whatever CreateProcessAtActiveSession wrote to size, both on success
            // and on failure. size stays 0 if the call throws before writing to it, and the
            // exception is only logged.
            MethodBase mh = MethodBase.GetCurrentMethod();
            NcLogger.Debug(mh, "CountDownMessage() 処理を開始。");
            string dispmsg_path = NcEnvironment.MakeProgramFilePath("DispMsg.exe");
            string title = NcMessage.GetMessage("RUA-1400");
            string msg = NcMessage.GetMessage("RUA-1401");
            // time is inserted after /COUNTDOWN unchanged; for example, time = 60 gives
            // "/COUNTDOWN 60". The message ID and the /S switch are fixed.
            string args = string.Format("/TITLE {0} /MSG {1} /ICON EXCLAMATION /ASK /COUNTDOWN {2} /CDMSGID SCL20102 /S", title, msg, time);
            int size = 0;
            try
            {
                // スケジュールモードのメッセージ表示
                if (CreateProcessAtActiveSession(dispmsg_path, args, true, out size))
                {
                    NcLogger.Information(mh, "CountDownMessage() CreateProcessAtActiveSessionに成功。結果：{0}", size);
                }
                else
                {
                    // A failure to launch is logged at Information level, not Error. The caller
                    // must judge the outcome from the returned size.
                    NcLogger.Information(mh, "CountDownMessage() CreateProcessAtActiveSessionに失敗。結果：{0}", size);
                }
            }
            catch (Exception ex)
            {
                NcLogger.Error(mh, "CountDownMessage() 処理の実行中に例外が発生。内容：{0}", ex.Message);
            }
            return size;
        }

        /// <summary>
        /// サブシステムステータスの確認
        /// </summary>
        /// <param name="status">状態</param>
        /// <returns>結果：0 成功, 0以外 失敗</returns>
        public static int ChkSkStatus(ref int status)
        {
            // ret starts at 0. If the policy retry count is 0 or negative, the loop never runs,
            // SC_CheckSubSystemStatus is not called and the method returns 0 with status
            // unchanged.
            MethodBase mh = MethodBase.GetCurrentMethod();
            int ret = 0;
            NcLogger.Debug(mh, "ChkSkStatus() 処理を開始。");
            try
            {
                // ステータスの取得
                UseBzConfig BzConfig = ConfigManager.GetBzConfig();
                // The retry count comes from policy and defaults to 10.
                int RETRY_COUNT = NcPolicy.GetValueAsInt("/Agent/AgentConfig/Retry/CheckStatus", 10);
                int count = 0;
                // The loop stops on the first 0 result. Each failure, including the last one, is
                // followed by a 500 ms sleep. With the default of 10 and every attempt failing,
                // the method waits about 5 seconds and returns the last non-zero code. count in
                // the log is the number of failed attempts before success, for example 0 when the
                // first call succeeds.
                for (; count < RETRY_COUNT; count++)
                {
                    ret = BzConfig.SC_CheckSubSystemStatus(ref status);
                    if (ret == 0)
                    {
                        break;
                    }
                    NcLogger.Trace(mh, "ChkSkStatus() サブシステムの状態を取得する処理に失敗。結果：{0}", ret);
                    Thread.Sleep(500);
                }
                NcLogger.Information(mh, "ChkSkStatus() 結果：{0}、状態：{1}、リトライ回数：{2}", ret, status, count);
            }
            catch (Exception e)
            {
                // On an exception, ret keeps the last code SC_CheckSubSystemStatus returned, or 0
                // if it was never called.
                NcLogger.Error(mh, "ChkSkStatus() 処理の実行中に例外が発生。内容：{0}", e.Message);
            }
            return ret;
        }
        #region ゴミ掃除
        /// <summary>
        /// ゴミ掃除
        /// </summary>
        /// <returns>結果：true 成功, false 失敗</returns>
        public static bool CleanupTrash()
        {
            // Runs the periodic cleanup by restarting BzAgentStat once the time since the stored
            // boot time reaches the retention period in days.
            MethodBase mh = MethodBase.GetCurrentMethod();
            UseBzConfig BzConfig = ConfigManager.GetBzConfig();
            try
            {
                // 実行判定
                int TTL_FOR_LAST_BOOT = NcPolicy.GetValueAsInt("/Agent/AgentConfig/Process/RetentionPeriod", 7);
                // The retention period defaults to 7 from policy. Any value outside 1 to 99 is
                // replaced by 30; for example, 0 or 150 both become 30.
                if (TTL_FOR_LAST_BOOT <= 0 || TTL_FOR_LAST_BOOT >= 100)
                {
                    TTL_FOR_LAST_BOOT = 30;
                }
                // Example: BootTime 8.5 days ago and a TTL of 7 give TotalDays 8.5, which is at
                // least 7, so the restart branch runs. At 6.9 days nothing happens.
                TimeSpan elapse = DateTime.Now - BlibDataManger.BootTime;
                NcLogger.Trace(mh, "CleanupTrash() メモリ上の起動時間={0}、現在の時刻から計算したspan={1}、ポリシーで定義されたspan={2}"
                    , BlibDataManger.BootTime, elapse.TotalDays, TTL_FOR_LAST_BOOT);
                // BzAgentStat向け->SKAlive
                IniConfigFile.WriteValue(
                    NcEnvironment.ProgramDataDirectoryPathName + "\\Pref\\skaapi.ini",
                    "LOG", "DAYS",
                    TTL_FOR_LAST_BOOT.ToString());
                // 実行
                if (elapse.TotalDays >= TTL_FOR_LAST_BOOT)
                {
                    NcLogger.Information(mh, "CleanupTrash() ゴミ掃除のタイミングなので、BzAgentStatを再起動する。");

                    // BzAgentStatの再起動
                    var BzAgentStatPath = NcEnvironment.MakeProgramFilePath("BzAgentStat.exe");
                    // A running BzAgentStat is matched by its full path, ignoring case, and
                    // terminated with the arguments true and 10 as passed. The restart below runs
                    // whether or not termination succeeded.
                    if (ProcessUtil.IsExists(BzAgentStatPath, StringComparison.OrdinalIgnoreCase))
                    {
                        if (ProcessUtil.Terminate(BzAgentStatPath, StringComparison.OrdinalIgnoreCase, true, 10))
                        {
                            NcLogger.Information(mh, "CleanupTrash() BzAgentStatの停止に成功");
                        }
                        else
                        {
                            NcLogger.Error(mh, "CleanupTrash() BzAgentStatの停止に失敗。");
                        }
                    }

                    // A new BzAgentStat starts with empty arguments. SaveBootTime(DateTime.Now)
                    // then resets the reference time, so the next restart comes only after another
                    // full retention period.
                    ProcessUtil.RunWindowProgram(NcEnvironment.MakeProgramFilePath("BzAgentStat.exe"), "", false);

                    // 最後の起動時刻を更新し保存する
                    SaveBootTime(DateTime.Now);
                }
                else
                {
                    NcLogger.Trace(mh, "CleanupTrash() ゴミ掃除を行うタイミングではないので、何もしない。");
                }
                return true;
            }
            catch (Exception e)
            {
                NcLogger.Error(mh, "CleanupTrash() 処理の実行中に例外が発生。内容：{0}", e.Message);
                // Any exception, including one from the INI write, returns false. A restart that
                // already happened is not undone.
                return false;
            }
        }
        #endregion

        /// <summary>
        /// クイックアップデート更新確認
        /// </summary>
        /// <returns></returns>
        public static bool IsExecutingQup()
        {
            // true is returned in two cases: when SC_GetQupUpdateProgramApplyFlag returns a
            // non-zero code, and when the flag is 1 or 2. Every other flag value gives false, and
            // so does an exception.
            byte QupUpdate = 0;
            MethodBase mh = MethodBase.GetCurrentMethod();
            NcLogger.Trace(mh, "IsExecutingQup() 処理を開始。");
            UseBzConfig BzConfig = ConfigManager.GetBzConfig();

            // BzConfigを用いる。
            try
            {
                int result = BzConfig.SC_GetQupUpdateProgramApplyFlag(ref QupUpdate);
                if (result != 0)
                {
                    NcLogger.Error(mh, "IsExecutingQup() クイックアップデートの適用フラグを取得する処理に失敗。結果：{0}", result);
                    return true;
                }
                // クイックアップデートのプログラム適用中の時は停止させない。
                // となると、機能を停止させるために機能をStop、機能をStart、機能をStopする流れに修正しなければならない。
                // モジュールを停止させるのは、1度のみなので現状はこのままでいく。
                else if (QupUpdate == 1
                    || QupUpdate == 2)
                {
                    // クイックアップデート「適用中」「適用済み」
                    return true;
                }
                else
                {
                    // クイックアップデート「以外」
                    return false;
                }
            }
            catch (Exception ex)
            {
                NcLogger.Error(mh, "IsExecutingQup() 処理の実行中に例外が発生。内容；{0}", ex.Message);
                return false;
            }
        }

        /// <summary>
        /// インストール中のWUシーケンスレジスト取得処理
        /// </summary>
        /// <param name="seq">レジスト値返し</param>
        /// <param name="seqEx">派遣情報</param>
        /// <returns>結果：0 成功、XX 失敗(エラーコード)</returns>
        public static int GetWUSequence(ref byte seq, ref byte seqEx)
        {
            // Thin pass-through. The return code and both ref values come directly from
            // SC_GetWUSequence.
            return ConfigManager.GetBzConfig().SC_GetWUSequence(ref seq, ref seqEx);
        }

        /// <summary>
        /// インストールステータスの情報を元に処理の分岐
        /// </summary>
        /// <param name="status">状態</param>
        /// <returns>振り分け結果</returns>
        public static BlibDataManger.ExecReturn ExecuteInstallerAtStart(int status)
        {
            // result starts as Fail. Each case sets it only on success, so any failed step and any
            // unknown status return Fail.
            MethodBase mh = MethodBase.GetCurrentMethod();
            NcLogger.Information(mh, "ExecuteInstallerAtStart() 処理を開始。状態：{0}", status);
            int size = 0;
            BlibDataManger.ExecReturn result = BlibDataManger.ExecReturn.Fail;
            UseBzConfig BzConfig = ConfigManager.GetBzConfig();
            switch (status)
            {
                // For status 81, the client environment is read, RepairType is restored from
                // PrevRepairType, Mode is set to 0 and the environment is written back. Only then
                // is the install sequence reset to 0. A failed read returns Fail at once, before
                // anything is written.
                case 81:
                    // レベルアップ中の環境設定、ParmExクリア
                    BzClientData wkClientData = new BzClientData();
                    size = BzConfig.SC_GetClientEnv_Direct(wkClientData);
                    if (size != 0)
                    {
                        NcLogger.Error(mh, "ExecuteInstallerAtStart() クライアント情報の取得に失敗。結果：{0}", size);
                        return BlibDataManger.ExecReturn.Fail;
                    }
                    wkClientData.Information.RepairType = wkClientData.Information.PrevRepairType;
                    wkClientData.Information.Mode = 0;
                    size = BzConfig.SC_SetClientEnv_Direct(wkClientData);
                    // The write counts as done when it returns 0 or -997. Any other code skips the
                    // sequence reset and leaves result as Fail. SuccessNeedReboot is returned only
                    // when the sequence reset also returns 0.
                    if (size == 0 || size == -997)
                    {
                        size = BzConfig.SC_SetInstSequence((byte)0);
                        if (size == 0)
                        {
                            NcLogger.Information(mh, "ExecuteInstallerAtStart() レベルアップ中の環境設定、ParmExクリアに成功したため再起動します。");
                            //OSを再起動する
                            result = BlibDataManger.ExecReturn.SuccessNeedReboot;
                        }
                        else
                        {
                            NcLogger.Error(mh, "ExecuteInstallerAtStart() レベルアップ中のParmExクリアに失敗。結果：{0}", size);
                        }
                    }
                    else
                    {
                        NcLogger.Error(mh, "ExecuteInstallerAtStart() レベルアップ中の環境設定の変更に失敗。結果：{0}", size);
                    }
                    break;
                case 82:
                    // アンインストール直接処理
                    size = BzConfig.SC_ClientUninstall();
                    if (size == 0)
                    {
                        NcLogger.Information(mh, "ExecuteInstallerAtStart() アンインストール処理の依頼に成功。");
                        result = BlibDataManger.ExecReturn.Success;
                    }
                    else
                    {
                        NcLogger.Error(mh, "ExecuteInstallerAtStart() アンインストール処理の依頼に失敗。結果：{0}", size);
                    }
                    break;
                case 83:
                    // アンインストール要求未実行エラーの場合のみオプションかのアンインストール直接実行
                    if (CreateProcessAtActiveSession(NcEnvironment.MakeProgramFilePath(NcMessage.GetMessage("RUA-0800")), NcMessage.GetMessage("RUA-0900"), false, out size))
                    {
                        NcLogger.Information(mh, "ExecuteInstallerAtStart() 環境規定オプションのアンインストール処理依頼に成功。");
                        result = BlibDataManger.ExecReturn.Success;
                    }
                    else
                    {
                        NcLogger.Error(mh, "ExecuteInstallerAtStart() 環境規定オプションのアンインストール処理依頼に失敗。結果：{0}", size);
                    }
                    break;
                case 84:
                    // アンインストール失敗エラーの場合のみオプションかのアンインストール直接実行
                    string args = string.Format("{0} {1}", NcMessage.GetMessage("RUA-0900"), NcMessage.GetMessage("RUA-0901"));
                    if (CreateProcessAtActiveSession(NcEnvironment.MakeProgramFilePath(NcMessage.GetMessage("RUA-0800")), args, false, out size))
                    {
                        NcLogger.Information(mh, "ExecuteInstallerAtStart() 環境規定オプションのアンインストール処理依頼に成功。");
                        result = BlibDataManger.ExecReturn.Success;
                    }
                    else
                    {
                        NcLogger.Error(mh, "ExecuteInstallerAtStart() 環境規定オプションのアンインストール処理依頼に失敗。結果：{0}", size);
                    }
                    break;
                case 85:
                    // アンインストール対象外エラーの場合のみオプションかのアンインストール直接実行
                    string args2 = string.Format("{0} {1}", NcMessage.GetMessage("RUA-0900"), NcMessage.GetMessage("RUA-0902"));
                    // For 85, the second argument is RUA-0902 instead. The third argument false is
                    // passed as in 83 and 84.
                    if (CreateProcessAtActiveSession(NcEnvironment.MakeProgramFilePath(NcMessage.GetMessage("RUA-0800")), args2, false, out size))
                    {
                        NcLogger.Information(mh, "ExecuteInstallerAtStart() 環境規定オプションのアンインストール処理依頼に成功。");
                        result = BlibDataManger.ExecReturn.Success;
                    }
                    else
                    {
                        NcLogger.Error(mh, "ExecuteInstallerAtStart() 環境規定オプションのアンインストール処理依頼に失敗。結果：{0}", size);
                    }
                    break;
                default:
                    // エラー
                    NcLogger.Error(mh, "ExecuteInstallerAtStart() 不明なシーケンスコードが指定されました。コード：{0}", status);
                    break;
            }
            return result;
        }

        /// <summary>
        /// 適用済の運用ポリシーの起動時適用処理
        /// </summary>
        /// <returns>結果：true 成功, false 失敗</returns>
        public static bool ApplyManagePolicyAtStart()
        {
            // The intervals are set before the stored policy data is read. Placing them later
            // would undo the value that GetLatestStateInterval may load from the registry.
            // 10800000 ms is 3 hours and 30000 ms is 30 seconds.
            StateInterval = 10800000;
            CheckUsbInterval = 30000;
            MethodBase mh = MethodBase.GetCurrentMethod();

            // 過去の運用ポリシーの設定データを取得
            if (false == GetPreviousInitPolicyData())
            {
                // 未取得の場合、終了する。
                return false;
            }
            // 機能と運用ポリシーの紐づけファイルが存在しない場合、取得をやり直す
            if (false == MPFileControl.IsExistManagePolicyFile(BlibDataManger.PolicyId, BlibDataManger.PolicyVersion))
            {
                // When the policy file for the restored ID and version is missing, a background
                // thread fetches it again and the method returns true without waiting. Otherwise
                // the policy is applied directly on this thread with the extra argument true.
                NcManager.RunThread(
                    "ReacquisitionManagePolicyThread"
                    , new ThreadStart(ReacquisitionManagePolicyThread));
            }
            else
            {
                // 運用ポリシー.xmlの適用
                NotifyServerManager.ApplyPolicy(BlibDataManger.PolicyId, BlibDataManger.PolicyVersion, true);
            }
            return true;
        }

        /// <summary>
        /// ParmExから適用済の運用ポリシー情報を先に取得
        /// </summary>
        /// <returns>
        /// true：ParmExから情報取得できた場合
        /// false：ParmExから情報取得できなかった場合
        /// </returns>
        public static bool GetPreviousInitPolicyDataOld()
        {
            // Older layout: the policy ID is 4 bytes read from item 87 and converted in the
            // machine's byte order. A zero ID means no policy was applied, and the method returns
            // false without touching PolicyVersion.
            MethodBase mh = MethodBase.GetCurrentMethod();
            // 運用ポリシーIDの取得
            byte[] wkPolicyId = new byte[4]; // 運用ポリシーID
            UseBzConfig BzConfig = ConfigManager.GetBzConfig();

            // 前回の運用ポリシーIDを取得
            int ret = BzConfig.SC_GetNFWData(87, out wkPolicyId, 4);
            if (ret != 0)
            {
                NcLogger.Error(mh, "GetPreviousInitPolicyDataOld() ParmExから適用済みの運用ポリシーIDを取得する処理に失敗。結果：{0}", ret);
                return false;
            }
            uint tempPolicyId = BitConverter.ToUInt32(wkPolicyId, 0);
            if (tempPolicyId == 0)
            {
                NcLogger.Information(mh, "GetPreviousInitPolicyDataOld() ParmExから適用済みの運用ポリシーIDが存在しないため、終了。");
                return false;
            }
            else
            {
                BlibDataManger.PolicyId = (int)tempPolicyId;
            }

            // 運用ポリシーバージョンの取得
            wkPolicyId = new byte[24]; // 運用ポリシーバージョン
            // The version is read as 24 bytes from item 180. This is the same item the newer
            // method reads.
            ret = BzConfig.SC_GetNFWData(180, out wkPolicyId, 24);
            if (ret != 0)
            {
                NcLogger.Error(mh, "GetPreviousInitPolicyDataOld() ParmExから適用済みの運用ポリシーバージョンを取得する処理に失敗。結果：{0}", ret);
                return false;
            }
            // The text length is the position of the first zero byte; for example, bytes
            // "1.2.3.0045" followed by a zero give length 10.
            int length = 0;
            for (int i = 0; i < wkPolicyId.Length; i++)
            {
                if (wkPolicyId[i] == 0)
                {
                    length = i;
                    break;
                }
            }

            string[] parts = System.Text.Encoding.ASCII.GetString(wkPolicyId, 0, length).Split(".".ToCharArray());
            BlibDataManger.PolicyVersion = string.Format("{0}.{1}.{2}.{3}", parts[0], parts[1], parts[2], parts[3].TrimStart("0".ToCharArray()));
            NcLogger.Information(mh, "GetPreviousInitPolicyDataOld() ポリシーID = {0}, ポリシーバージョン = {1}", BlibDataManger.PolicyId, BlibDataManger.PolicyVersion);
            return true;
        }
        public static bool GetPreviousInitPolicyData()
        {
            // Newer layout: the policy ID is 8 bytes read from item 1412. It must be called before
            // ApplyManagePolicyAtStart uses PolicyId and PolicyVersion, because it is the method
            // that fills them.
            MethodBase mh = MethodBase.GetCurrentMethod();
            // 運用ポリシーIDの取得
            byte[] wkPolicyId = new byte[8]; // 運用ポリシーID
            UseBzConfig BzConfig = ConfigManager.GetBzConfig();

            // 前回の運用ポリシーIDを取得
            int ret = BzConfig.SC_GetNFWData(1412, out wkPolicyId, 8);
            // If item 1412 cannot be read, the 4-byte layout is tried, but only when
            // GetMyMachineID() is positive. That fallback's own result decides between true and
            // false.
            if (ret != 0)
            {
                //これまで使ってきたint型の運用ポリシーでの動作しかしてなかった時は、
                //↑uint64の取得でエラーがかえってくるのでこれをチェック。
                //エラーだったらint型のポリシーを取得する。
                if (BzEnvironment.GetMyMachineID() > 0 && GetPreviousInitPolicyDataOld())
                {
                    return true;
                }
                NcLogger.Error(mh, "GetPreviousInitPolicyData() ParmExから適用済みの運用ポリシーIDを取得する処理に失敗。結果：{0}", ret);
                return false;
            }
            // A zero 8-byte ID also falls back to the 4-byte layout under the same machine ID
            // rule. If that fails too, the last connection interval is loaded from the registry
            // before false is returned.
            ulong tempPolicyId = BitConverter.ToUInt64(wkPolicyId, 0);
            if (tempPolicyId == 0)
            {
                if (BzEnvironment.GetMyMachineID() > 0 &&
                    GetPreviousInitPolicyDataOld())
                {
                    return true;
                }
                //過去情報として接続間隔を取得する
                GetLatestStateInterval();

                NcLogger.Information(mh, "GetPreviousInitPolicyData() ParmExから適用済みの運用ポリシーIDが存在しないため、終了。");
                return false;
            }
            // The unsigned 8-byte ID is cast to long before it is stored.
            BlibDataManger.PolicyId = (long)tempPolicyId;

            // 運用ポリシーバージョンの取得
            wkPolicyId = new byte[24]; // 運用ポリシーバージョン
            ret = BzConfig.SC_GetNFWData(180, out wkPolicyId, 24);
            if (ret != 0)
            {
                NcLogger.Error(mh, "GetPreviousInitPolicyData() ParmExから適用済みの運用ポリシーバージョンを取得する処理に失敗。結果：{0}", ret);
                return false;
            }
            int length = 0;
            for (int i = 0; i < wkPolicyId.Length; i++)
            {
                if (wkPolicyId[i] == 0)
                {
                    length = i;
                    break;
                }
            }

            string[] parts = System.Text.Encoding.ASCII.GetString(wkPolicyId, 0, length).Split(".".ToCharArray());
            // int.Parse normalises the fourth part; for example, "0045" becomes "45" and "0000"
            // becomes "0". A fourth part that is not numeric throws, and this method does not
            // catch the exception.
            BlibDataManger.PolicyVersion = string.Format("{0}.{1}.{2}.{3}", parts[0], parts[1], parts[2], int.Parse(parts[3]).ToString());
            NcLogger.Information(mh, "GetPreviousInitPolicyData() ポリシーID = {0}, ポリシーバージョン = {1}", BlibDataManger.PolicyId, BlibDataManger.PolicyVersion);
            return true;
        }

        /// <summary>
        /// レジストリから接続間隔を取得し、StateIntervalのフィールドを更新する
        /// </summary>
        private static void GetLatestStateInterval()
        {
            try
            {
                // The registry DWORD is treated as seconds and converted to milliseconds; for
                // example, 600 gives 600000 ms. If the read throws, StateInterval keeps its
                // current value, which at start-up is the 10800000 set by
                // ApplyManagePolicyAtStart.
                StateInterval = (int)RegistryUtil.GetDword(
                    RegistryUtil.Hkey.HKLM,
                    NcEnvironment.AppBaseRegistryKey,
                    "LastStateInterval") * 1000;

                NcLogger.Information(MethodBase.GetCurrentMethod(),
                    "GetLatestStateInterval() 過去の接続インターバル情報が存在するため、その値({0}ms)で動作します。", StateInterval);
            }
            catch (Exception)
            {
                NcLogger.Information(MethodBase.GetCurrentMethod(),
                    "GetLatestStateInterval() 過去の接続インターバル情報が存在しないため、製品規定値({0}ms)で動作します。", StateInterval);
            }
        }

        /// <summary>
        /// 運用ポリシー適用スレッド中判定フラグ,true なら実行中
        /// </summary>
        static bool _isApplyPolicy { get; set; }
        /// <summary>
        /// This holder is shared by the distribution-policy thread. Each run clears it, Message is
        /// set when the server returns an error text, and ResultCode is written in
        /// ApplyDistributionPolicy's finally block.
        /// </summary>
        private static AgentLocalControlResult ApplyPolicyResult { get; set; } = new AgentLocalControlResult();

        /// <summary>
        /// 運用ポリシー更新情報の配信スレッド
        /// </summary>
        /// <returns></returns>
        public static NcResponse ApplyDistributionPolicyThread()
        {
            // The flag is set and the result cleared before the thread starts, so a caller sees
            // the run as in progress at once. The response returned is always success with code 0.
            // The real outcome goes only to ApplyPolicyResult.
            _isApplyPolicy = true;
            ApplyPolicyResult.Clear();
            NcManager.RunThread(
                "ApplyDistributionPolicyThread"
                , new ThreadStart(ApplyDistributionPolicyThreadBody));

            return new NcResponse(true, 0);
        }

        /// <summary>
        /// 運用ポリシー更新情報の配信の自立
        /// </summary>
        private static void ApplyDistributionPolicyThreadBody()
        {
            // Exceptions from ApplyDistributionPolicy are logged here. This lets the flag below
            // still be reset.
            try
            {
                ApplyDistributionPolicy();
            }
            catch (Exception e)
            {
                NcLogger.WriteException("ApplyDistributionPolicyThreadBodyでエラー", e);
            }
            // The flag goes back to false after every run, whether it succeeded, failed or threw.
            _isApplyPolicy = false;
        }

        /// <summary>
        /// 汎用項目設定情報の取得と適用処理
        /// </summary>
        /// <returns>失敗時はエラーの応答、成功時はnull</returns>
        private static NcResponse ApplyUniversalDiagnosisXml(ref int nRet)
        {
            // The bool result of CreateUniversalDiagnosisXml is not used. Only a non-null response
            // that reports a web error becomes a failure response. Missing data or a failed save
            // still returns null, which the caller treats as success.
            MethodBase mh = MethodBase.GetCurrentMethod();

            // 1.汎用項目設定情報取得
            BzResponse response;
            CreateUniversalDiagnosisXml(out response);
            if (response != null && response.IsWebError())
            {
                NcLogger.Error(mh, "ApplyUniversalDiagnosisXml() 汎用項目設定情報の取得に失敗");

                // リモートの場合だけ、サーバーのエラーメッセージを通知センターに表示する。
                string nErrorMessage = ServerIFUtil.GetErrorMessage(response, NcCultureInfo.CurrentCulture);
                // A non-empty server message sets nRet to -600 and is stored for display. Without
                // one, nRet becomes -1000. On the null path, nRet keeps the caller's value.
                if (!string.IsNullOrEmpty(nErrorMessage))
                {
                    nRet = -600;
                    ApplyPolicyResult.Message = nErrorMessage;
                }
                else
                {
                    nRet = -1000;
                }
                return new NcResponse(false, nRet);
            }
            return null;
        }

        /// <summary>
        /// 更新配信機能から呼び出される運用ポリシーの適用処理
        /// </summary>
        /// <returns>適用結果の応答</returns>
        public static NcResponse ApplyDistributionPolicy()
        {
            MethodBase mh = MethodBase.GetCurrentMethod();
            NcLogger.Trace(mh, "ApplyDistributionPolicy() 処理を開始。");
            int nRet = 0;
            try
            {
                // 1.機能一覧情報の取得
                #region 機能一覧情報の取得
                MachineIF sMachineIF = new MachineIF();
                // The function-state query must succeed before anything else happens. A web error
                // maps to -600 or -1000 by the same rule as ApplyUniversalDiagnosisXml, and no
                // policy is applied.
                BzResponse response = sMachineIF.GetMcFunctionState();
                if (response.IsWebError())
                {
                    NcLogger.Error(mh, "ApplyDistributionPolicy() 機能状態の取得に失敗。結果：{0}、エラー内容：{1}", response.StatusCode, response.GetMessage(""));

                    // リモートの場合だけ、サーバーのエラーメッセージを通知センターに表示する。
                    string nErrorMessage = ServerIFUtil.GetErrorMessage(response, NcCultureInfo.CurrentCulture);
                    if (!string.IsNullOrEmpty(nErrorMessage))
                    {
                        nRet = -600;
                        ApplyPolicyResult.Message = nErrorMessage;
                    }
                    else
                    {
                        nRet = -1000;
                    }
                    // エラー発生時はApplyDistributionPolicy自体が失敗している
                    return new NcResponse(false, nRet);
                }
                // The managed policy dictionary is refreshed before the entries are scanned. This
                // means the policy file step below runs against the latest dictionary.
                MPFileControl.DownloadManagedPolicyDicIfUpdated();
                #endregion
                // 2.運用ポリシーの適用処理
                List<McFunctionStateResponseData> wkFunctionList = (List<McFunctionStateResponseData>)response.ResultData;
                // Only the first entry with AggregationState 10, FunctionalId 1800 and
                // ReferencesId 10 is acted on. Its result returns at once, so any later matching
                // entries are ignored.
                foreach (McFunctionStateResponseData wkData in wkFunctionList)
                {
                    if (wkData.AggregationState == 10
                        && wkData.FunctionalId == 1800L
                        && wkData.ReferencesId == 10)
                    {
                        // 運用ポリシーファイルの適用処理を呼ぶ
                        #region 運用ポリシーファイルの適用
                        if (NotifyServerManager.ApplyPolicyFileKicker(wkData))
                        {
                            // After a successful policy file application, the universal diagnosis
                            // settings are fetched. A web error there replaces the success
                            // response with a failure and overwrites nRet.
                            nRet = 0;
                            NcLogger.Information(mh, "ApplyDistributionPolicy() 運用ポリシーの適用に成功。");
                            var nRetData = ApplyUniversalDiagnosisXml(ref nRet);
                            if(nRetData!=null)
                            {
                                return nRetData;
                            }
                            return new NcResponse(true, nRet);
                        }
                        else
                        {
                            // When the policy file application fails, the method returns -602 and
                            // skips the universal diagnosis settings.
                            nRet = -602;
                            NcLogger.Error(mh, "ApplyDistributionPolicy() 運用ポリシーの適用に失敗。");
                            return new NcResponse(false, nRet);
                        }
                        #endregion
                    }
                }
                // 適用指示が無い場合、適用未指示を返す
                nRet = -450;
                // With no matching entry, the universal diagnosis settings are still fetched. If
                // that step does not fail, the response is success with code -450.
                NcLogger.Information(mh, "ApplyDistributionPolicy() 運用ポリシーの割り当て指示が存在しない。");
                {
                    var nRetData = ApplyUniversalDiagnosisXml(ref nRet);
                    if (nRetData != null)
                    {
                        return nRetData;
                    }
                    return new NcResponse(true, nRet);
                }
            }
            finally
            {
                // The finally block records whatever nRet holds on every exit. If an exception
                // escapes before nRet is set, it records 0, and the exception still reaches
                // ApplyDistributionPolicyThreadBody.
                ApplyPolicyResult.ResultCode = nRet;
            }
        }

        /// <summary>
        /// 運用ポリシー再取得処理
        /// </summary>
        private static void ReacquisitionManagePolicyThread()
        {
            // Runs on its own thread, started by ApplyManagePolicyAtStart when the policy file is
            // missing. The policy is applied only if IsCanUseManagePolicy confirms that the stored
            // ID and version can be used. Unlike the start-up path, it calls ApplyPolicy without
            // the third argument.
            try
            {
                // 再取得する手段がない場合、運用ポリシー適用せずに即時終了する
                if (NotifyServerManager.IsCanUseManagePolicy(BlibDataManger.PolicyId, BlibDataManger.PolicyVersion, true))
                {
                    NotifyServerManager.ApplyPolicy(BlibDataManger.PolicyId, BlibDataManger.PolicyVersion);
                }
                else
                {
                    NcLogger.Error(MethodBase.GetCurrentMethod(),
                        "ReacquisitionManagePolicyThread() 運用ポリシーを再適用する処理に失敗。");
                }
            }
            catch (Exception ex)
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(), "ReacquisitionManagePolicyThread() 処理の実行中に例外が発生。内容：{0}", ex.Message);
            }
        }
        #region 汎用項目設定ファイル作成処理
        /// <summary>
        /// 汎用項目設定ファイル作成処理
        /// </summary>
        /// <param name="response">サーバーからの応答</param>
        /// <returns>true: 成功 false:失敗</returns>
        public static bool CreateUniversalDiagnosisXml(out BzResponse response)
        {
            MethodBase mh = MethodBase.GetCurrentMethod();
            try
            {
                //リクエストパラメータをセットする
                CommonPolicyRequest sRequest = new CommonPolicyRequest();

                //設定値で初期化
                for (int i = 1; i <= 10; i++)
                {
                    // The request always asks for ten items, with item numbers "1" to "10" and the
                    // same first two values on each.
                    sRequest.ItemList.Add(new CommonPolicyRequestItem(
                                "10030",
                                "2",
                                i.ToString()));
                }

                // 2.サーバー通信
                ManagePolicyIF cManagePolicyIF = new ManagePolicyIF();
                // response is assigned before any result check. The caller can therefore inspect
                // it even when this method returns false.
                response = cManagePolicyIF.GetCommonPolicy(sRequest);
                if (response.IsSuccess() && response.HasData())
                {
                    List<CommonPolicyResponse> wkList = (List<CommonPolicyResponse>)response.ResultData;
                    // An empty list returns false and leaves the existing XML file untouched.
                    if (wkList.Count == 0)
                    {
                        NcLogger.Warning(mh, "汎用項目の設定データが存在しない");
                        return false;
                    }
                    // 汎用診断項目設定XMLオブジェクト作成
                    BzAgUniversalDiagnosisXml cItem = new BzAgUniversalDiagnosisXml();

                    // The first ten list positions are read. A null entry is skipped, but Index
                    // still follows the list position. For example, if the third entry is null,
                    // the saved indexes are 1, 2, 4 and so on up to 10.
                    for (int i = 0; i < 10; i++)
                    {
                        BzAgUniversalDiagnosisXmlItem item = new BzAgUniversalDiagnosisXmlItem();
                        // Only Value1 of each entry is used, as the item title.
                        if (wkList[i] != null)
                        {
                            item.Title = wkList[i].Value1;
                            item.Index = i + 1;
                            cItem.ItemList.Add(item);
                        }
                    }

                    // 汎用項目設定XMLファイルを上書き
                    return UniversalDiagnosisXmlManager.SaveFile(cItem);
                }
                else
                {
                    // A response that is not successful, or has no data, returns false without
                    // writing the file.
                    return false;
                }
            }
            catch (Exception e)
            {
                NcLogger.WriteException("汎用診断項目設定情報ファイルの作成に失敗", e);
                // On an exception, a new BzResponse replaces the response so that the out
                // parameter is always assigned, and the method reports false.
                response = new BzResponse();
                return false;
            }
        }
        #endregion
    }
}
