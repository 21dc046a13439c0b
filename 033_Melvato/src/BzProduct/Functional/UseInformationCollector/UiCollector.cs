/*
 * Runs as a short-lived program that collects use information from the local machine and writes it
 * to CSV files. Main passes the arguments to the inherited RunProcess, which drives the overrides
 * here. ExecutePreProcess checks the offline option and initializes the policy dictionary.
 * ExecuteProcess gets the agent controller through the shared UiCollectorSupporter session and
 * calls CollectData. ExecuteDispose terminates the policy dictionary and closes the session.
 * CollectData picks the collectors from the -e, -i, -u and -s options and stores each collector's
 * status in programExitCode; outside the offline environment and without /noservice it also
 * contacts the agent.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Windows.Forms;

using Melvato.BzProduct.Common;
using Melvato.BzProduct.Process.Agent;
using Melvato.BzProduct.Functional.ServerInterface.Upload;
using Melvato.Common;
using Melvato.Util;

namespace Melvato.BzProduct.Functional.UseInformationCollector
{
    /// <summary>
    /// インベントリ収集プログラム (UiCollector.exe)
    /// </summary>
    public class UiCollector : BzAppProgram
    {
        /// <summary>
        /// オフライン環境の場合に指定するの引合の文字列
        /// </summary>
        private const string ARGUMENT_OFFLINE = "offline";

        /// <summary>
        /// 処理結果コード(プロセスの戻り値)
        /// </summary>
        internal enum AGENT_RESULT_CODE
        {
            /// <summary>
            /// 成功
            /// </summary>
            SUCCESS = 0,
        };

        /// <summary>
        /// メインメソッド
        /// </summary>
        /// <param name="args">コマンドラインパラメータ</param>
        [STAThread]
        public static void Main(string[] args)
        {
            // RunProcess is inherited and calls the overrides below, so all work happens inside
            // this call.
            var formUiCollector = new UiCollector();
            formUiCollector.RunProcess(args);
        }

        /// <summary>
        /// プログラムパメータを返す
        /// </summary>
        /// <returns></returns>
        protected override AppProgramParameter GetAppProgramParameter()
        {
            var programParam = new AppProgramParameter();
            programParam.ProgramName = "UiCollector";
            programParam.ProgramFunctionName = "利用情報収集エージェントプログラム";
            programParam.IsUsageHelp = false;    // おそらく使われないため。
            return programParam;
        }

        /// <summary>
        /// パラメータエラーの場合に処理を中止するか
        /// </summary>
        /// <returns>中止する場合はtrue、中止しない場合はfalse</returns>
        protected override bool IsBreakProgramParameterError()
        {
            // Returning false lets the run go on after an argument error, so an unknown or
            // malformed option does not stop collection.
            return false;   // 何が指定されても最終的に違う引数で起動するため。
        }

        /// <summary>
        /// 実行モードを返す
        /// </summary>
        /// <returns></returns>
        protected override NbAppProgram.RunMode GetRunMode()
        {
            return RunMode.IMMEDIATE_EXEC;
        }

        /// <summary>
        /// 独自の引数定義を追加する。
        /// </summary>
        /// <param name="argSupporter">引数サポータ</param>
        protected override void AddArgument(ArgumentSupporter argSupporter)
        {
            // Keeps the base class's argument definitions and adds these. The names given to
            // AddParameter are the keys later passed to CheckOption, so renaming one here means
            // renaming every matching CheckOption call.
            base.AddArgument(argSupporter);
            argSupporter.AddParameter("EventOnly", "-e");
            argSupporter.AddParameter("InventyOnly", "-i");
            argSupporter.AddParameter("UserInformationOnly", "-u");
            argSupporter.AddParameter("SoftwareOnly", "-s");
            // Unlike the others, /offline takes a value: the output path that GetOptionValue
            // returns in ExecutePreProcess and CollectData.
            argSupporter.AddParameterWithValue(ARGUMENT_OFFLINE, "/offline");
            argSupporter.AddParameter("NoService", "/noservice");

            argSupporter.AddHelpText("EventOnly", "イベント情報だけを収集する");
            argSupporter.AddHelpText("InventyOnly", "インベントリ情報だけを収集する");
            argSupporter.AddHelpText("UserInformationOnly", "ログオンユーザーの情報だけを収集する");
            argSupporter.AddHelpText("SoftwareOnly", "ソフトウェア情報だけを収集する");
            argSupporter.AddHelpText(ARGUMENT_OFFLINE, "オフライン版から呼び出す場合に出力先パスと合わせて指定する");
            argSupporter.AddHelpText("noservice", "サービスに接続せず、処理を行う。");
            argSupporter.BeginHelpMessage = "インベントリを収集するプログラムです。";
            argSupporter.EndHelpMessage = "\nこのプログラムを個別に実行する必要はありません。\n" +
                                            "基本的には瞬快エージェントから実行されます。";
        }

        /// <summary>
        /// このプログラムが属するコンポーネントを返す
        /// </summary>
        /// <returns>ncLogクラスのncConst定数から返す</returns>
        protected override NcComponent GetNcComponent()
        {
            return NcComponent.BZ_DMZ;
        }

        /// <summary>
        /// アプリケーションの終了処理
        /// </summary>
        protected override void ExecuteDispose()
        {
            // Terminate runs before the NoService check, so the policy dictionary is released on
            // every path, including NoService runs.
            BzManagePolicyDic.Terminate();

            // With /noservice no session was opened. Calling GetInstance would instead create one
            // and attach it, which connects when the machine is online, so the method returns
            // here.
            if (base.argSupporter.CheckOption("NoService") == true)
            {
                return;
            }
            // このアプリケーションのセッションを終了する。
            UiCollectorSupporter.GetInstance().Dispose();
        }

        /// <summary>
        /// アプリケーション全体の前処理
        /// </summary>
        protected override void ExecutePreProcess()
        {
            // Base pre-processing runs first. Both checks below throw NcInvalidArgumentException,
            // which leaves this method before the policy dictionary is initialized.
            base.ExecutePreProcess();
            if (this.argSupporter.CheckOption(ARGUMENT_OFFLINE) == true)
            {
                // /offline is rejected on a machine that is not in the offline environment, even
                // when its path exists.
                if (!UiCollectorSupporter.IsOfflineEnvironment())
                {
                    throw new NcInvalidArgumentException(string.Format("オプション {0} を指定できるのはオフライン環境のみです", ARGUMENT_OFFLINE));
                }
                // The value given with /offline must pass FileUtil.Exists. For example, "/offline
                // D:\out" fails here unless D:\out exists.
                if (FileUtil.Exists(this.argSupporter.GetOptionValue(ARGUMENT_OFFLINE)) == false)
                {
                    throw new NcInvalidArgumentException(NcMessage.GetMessage("SEC-6266"));
                }
            }
            BzManagePolicyDic.Initialize(NcComponent.BZ_DMZ, false);
        }

        /// <summary>
        /// アプリケーションのメイン処理
        /// </summary>
        protected override void ExecuteProcess()
        {
            // tStart feeds the elapsed-time figure logged at the end of the method.
            DateTime tStart = DateTime.Now;
            MethodBase method = MethodBase.GetCurrentMethod();
            NcLogger.Information(method, "利用情報収集機能 開始");

            try
            {
                // 統合エージェントの制御インスタンスを取得する。
                AgentLocalControl controller = null;
                // The agent is contacted only online and without /noservice. Otherwise controller
                // stays null and reaches CollectData as null, where the ParamEx update and event
                // collection are guarded by this same condition.
                if (!UiCollectorSupporter.IsOfflineEnvironment() && !this.argSupporter.CheckOption("NoService"))
                {
                    UiCollectorSupporter supporter = UiCollectorSupporter.GetInstance();
                    // If the session could not be attached, the run logs the supporter's error
                    // text and returns without collecting anything; programExitCode is not changed
                    // here.
                    if (!supporter.IsActive)
                    {
                        NcLogger.Error(method, "エージェントのセッション取得に失敗しました。詳細【{0}】", supporter.ErrorMessage);
                        return;
                    }
                    controller = supporter.AgentController;
                }

                // uploadFlag is fixed to true here, so CollectData stores 1 in the ParamEx flag
                // and goes on to collect.
                bool uploadFlag = true;

                CollectData(uploadFlag, controller);

                // Same condition as above, so controller is non-null here. The event lock is
                // released once CollectData returns normally, whether or not collection succeeded.
                if (!UiCollectorSupporter.IsOfflineEnvironment() && !this.argSupporter.CheckOption("NoService"))
                {
                    controller.RL_EventUnLock();
                }
            }
            catch (Exception ex)
            {
                // Any exception from collection is logged and swallowed. The unlock above is then
                // skipped, but the closing log line below still runs.
                NcLogger.WriteException(ex);
            }

            // Elapsed milliseconds are scaled to seconds with three decimals and digit grouping.
            // For example, 2500 ms is logged as 2.500 and 1234567 ms as 1,234.567.
            NcLogger.Information(method, "利用情報収集機能 終了 (処理時間 {0}秒)", new object[] { ((DateTime.Now - tStart).TotalMilliseconds * 0.001).ToString("#,##0.000") });
        }

        /// <summary>
        /// 利用情報収集処理
        /// </summary>
        /// <param name="uploadFlag"></param>
        /// <param name="controller"></param>
        private void CollectData(Boolean uploadFlag, AgentLocalControl controller)
        {
            MethodBase method = MethodBase.GetCurrentMethod();

            NcLogger.Trace(method, "利用情報収集処理 開始 アップロードフラグ:{0}", uploadFlag);

            // flag mirrors uploadFlag as a byte (true gives 1, false gives 0) for the ParamEx
            // setting below.
            Byte flag;
            if (uploadFlag)
            {
                NcLogger.Trace(method, "UploadFlag => {0}", uploadFlag);
                flag = 1;
            }
            else
            {
                NcLogger.Trace(method, "UploadFlag => {0}", uploadFlag);
                flag = 0;
            }
            int result;
            // Stores the flag in the agent's ParamEx. A failure is only logged and collection
            // continues.
            if (!UiCollectorSupporter.IsOfflineEnvironment() && !this.argSupporter.CheckOption("NoService"))
            {
                result = controller.RL_SetParmEx(AgentLocalControlModule.PARAMEX_ACT_SETTOBYTE.ACT_ERRFLG, flag);
                if (result != (int)AgentLocalControlModule.AGENT_RESULT_CODE.SUCCESS)
                {
                    NcLogger.Warning(method, "ParamExへの利用情報収集実行フラグの保存に失敗しました。");
                }
            }
            // When upload is off, pending agent events are cleared (online and with service only)
            // and nothing is collected; programExitCode keeps its earlier value.
            if (!uploadFlag)
            {
                if (!UiCollectorSupporter.IsOfflineEnvironment() && !this.argSupporter.CheckOption("NoService"))
                {
                    result = controller.RL_ClearEvent();
                    NcLogger.Trace(method, "Execute controller.RL_ClearEvent: {0}", result);
                    if (result != (int)AgentLocalControlModule.AGENT_RESULT_CODE.SUCCESS)
                    {
                        NcLogger.Warning(method, "ParamExのイベント情報クリアに失敗しました。");
                    }
                }
                // アップロード設定ではない場合は強制終了
                NcLogger.Information(method, "利用情報を収集しない設定のため、処理を終了します。");
                return;
            }

            // An empty device ID stops the run before any list is built or file is written, and
            // programExitCode keeps its earlier value.
            string MCID = BzEnvironment.GetMyDeviceID();
            if (MCID == "")
            {
                // 未承認状態は、環境が取得できないため、収集しない
                NcLogger.Information(MethodBase.GetCurrentMethod(), "未承認状態(MCID=0)のため、収集を中止します。");
                return;
            }

            // 対象収集データのリストを作成する
            List<UiEvtInfoData> arrayEvtInfoList = new List<UiEvtInfoData>();
            // Each collector fills only its own list and writes its own file from it.
            List<UiEnvInfoData> arrayEnvInfoList = new List<UiEnvInfoData>();
            List<UiSoftInfoData> arraySoftInfoList = new List<UiSoftInfoData>();
            List<UiRegistryInfoData> arrayRegistryInfoList = new List<UiRegistryInfoData>();

            string offlineOutputPath = null;
            // offlineOutputPath stays null unless /offline was given. The writers then fall back
            // to their default directory under ProgramData.
            if (this.argSupporter.CheckOption(ARGUMENT_OFFLINE) == true)
            {
                // オフラインの場合は出力先パスを保存しておく
                offlineOutputPath = this.argSupporter.GetOptionValue(ARGUMENT_OFFLINE);
            }
            NcLogger.Information(method, "offlinePath={0}", offlineOutputPath);

            // イベント情報収集処理（オフライン環境の場合はスキップ）
            if (this.argSupporter.CheckOption("EventOnly") == true)
            {
                // The -only options are checked in this order, so when several are given only the
                // first one counts: EventOnly, then InventyOnly, UserInformationOnly and
                // SoftwareOnly. With none of them, the else branch runs the default set.
                this.programExitCode = CollectEventInfo(controller, arrayEvtInfoList, this.argSupporter.CheckOption("NoService"));
                // The collectors return 1 on failure. A nonzero status ends CollectData at once,
                // leaving that value in programExitCode.
                if (this.programExitCode != (int)AGENT_RESULT_CODE.SUCCESS)
                {
                    return;
                }
            }
            else if (this.argSupporter.CheckOption("InventyOnly") == true)
            {
                this.programExitCode = CollectInventoryInfo(arrayEnvInfoList, offlineOutputPath);
                if (this.programExitCode != (int)AGENT_RESULT_CODE.SUCCESS)
                {
                    return;
                }
            }
            else if (this.argSupporter.CheckOption("UserInformationOnly") == true)
            {
                // User inventory runs only through -u; the default branch below does not collect
                // it.
                this.programExitCode = CollectUserInventoryInfo(controller, arrayEnvInfoList);
                if (this.programExitCode != (int)AGENT_RESULT_CODE.SUCCESS)
                {
                    return;
                }
            }
            else if (this.argSupporter.CheckOption("SoftwareOnly") == true)
            {
                this.programExitCode = CollectSoftwareInfo(arraySoftInfoList, offlineOutputPath);
                if (this.programExitCode != (int)AGENT_RESULT_CODE.SUCCESS)
                {
                    return;
                }
            }
            else
            {
                // Default run: events, inventory, software, then registry. Each step ends the
                // sequence on a nonzero status; for example, a failed inventory write skips
                // software and registry.
                this.programExitCode = CollectEventInfo(controller, arrayEvtInfoList, this.argSupporter.CheckOption("NoService"));
                if (this.programExitCode != (int)AGENT_RESULT_CODE.SUCCESS)
                {
                    return;
                }
                this.programExitCode = CollectInventoryInfo(arrayEnvInfoList, offlineOutputPath);
                if (this.programExitCode != (int)AGENT_RESULT_CODE.SUCCESS)
                {
                    return;
                }
                this.programExitCode = CollectSoftwareInfo(arraySoftInfoList, offlineOutputPath);
                if (this.programExitCode != (int)AGENT_RESULT_CODE.SUCCESS)
                {
                    return;
                }
                // The registry status is not checked here, and the assignment at the end of the
                // method sets programExitCode to SUCCESS afterwards.
                this.programExitCode = CollectRegistryInfo(arrayRegistryInfoList, offlineOutputPath);
            }

            # region リソース解放処理

            // TrimExcess after Clear releases each list's internal array once the collectors have
            // written their files.
            arrayEvtInfoList.Clear();
            arrayEvtInfoList.TrimExcess();
            arrayEvtInfoList = null;

            arrayEnvInfoList.Clear();
            arrayEnvInfoList.TrimExcess();
            arrayEnvInfoList = null;

            arraySoftInfoList.Clear();
            arraySoftInfoList.TrimExcess();
            arraySoftInfoList = null;

            # endregion

            NcLogger.Trace(method, "利用情報収集処理 終了");

            // Reached only when no branch returned early, so every completed run ends with status
            // 0.
            this.programExitCode = (int)AGENT_RESULT_CODE.SUCCESS;
        }

        /// <summary>
        /// イベント情報収集処理
        /// </summary>
        /// <param name="controller"></param>
        private static int CollectEventInfo(AgentLocalControl controller, List<UiEvtInfoData> arrayEvtInfoList, bool isNoService)
        {
            MethodBase method = MethodBase.GetCurrentMethod();

            // Offline and /noservice runs have a null controller, so this check must come before
            // any controller call. It reports success so the default sequence goes on to
            // inventory.
            if (UiCollectorSupporter.IsOfflineEnvironment() || isNoService)
            {
                NcLogger.Information(method, "オフライン環境、または、サービス利用しないためイベント情報収集しません");
                return (int)AGENT_RESULT_CODE.SUCCESS;
            }
            // The lock is taken before reading events. If it fails, the method returns 1 without
            // unlocking.
            int result = controller.RL_EventLock();

            NcLogger.Trace(method, "RL_EventLock() retun:{0}", result);
            if (result != (int)AgentLocalControlModule.AGENT_RESULT_CODE.SUCCESS)
            {
                NcLogger.Warning(method, "イベント情報のロックに失敗しました。");
                return 1;
            }
            // CollectEvents returns false both on agent errors and when there are no events. In
            // either case no file is written and events are not cleared, but the lock is still
            // released and the method can still return SUCCESS.
            bool retCollect = UiEvtCollector.CollectEvents(controller, arrayEvtInfoList);

            NcLogger.Information(method, "イベント情報の収集実行 CollectEvents={0}",  retCollect);
            if (retCollect == true)
            {
                // Agent-side events are cleared only after the CSV is written, so a failed write
                // keeps them for the next run. The clear result is only traced.
                if (UiEvtCollector.WriteFileEventInfoData(arrayEvtInfoList, controller) == true)
                {
                    // クライアントのイベント情報クリア
                    int retResult = controller.RL_ClearEvent();
                    NcLogger.Trace(MethodBase.GetCurrentMethod(), "クライアントのイベント情報クリア:{0}", retResult);
                }

            }
            // An unlock failure turns an otherwise successful collection into status 1.
            result = controller.RL_EventUnLock();
            NcLogger.Trace(method, "RL_EventUnLock() retun:{0}", result);
            if (result != (int)AgentLocalControlModule.AGENT_RESULT_CODE.SUCCESS)
            {
                NcLogger.Warning(method, "イベント情報のロック解除に失敗しました。");
                return 1;
            }
            return (int)AGENT_RESULT_CODE.SUCCESS;            
        }

        /// <summary>
        /// インベントリ情報収集
        /// </summary>
        /// <param name="arrayEnvInfoList"></param>
        /// <param name="offlineOutputPath"></param>
        /// <returns></returns>
        private static int CollectInventoryInfo(List<UiEnvInfoData> arrayEnvInfoList, string offlineOutputPath)
        {
            MethodBase method = MethodBase.GetCurrentMethod();
            // The list is filled first and then written. The status depends only on the write,
            // because CollectEnvironments returns nothing.
            UiEnvCollector.CollectEnvironments(arrayEnvInfoList);
            NcLogger.Information(method, "インベントリ情報の収集実行 CollectEnvironments");
            if (!UiEnvCollector.WriteFileEnvInfoData(arrayEnvInfoList, offlineOutputPath))
            {
                return 1;
            }
            return (int)AGENT_RESULT_CODE.SUCCESS;            
        }

        /// <summary>
        /// ログオンユーザーのインベントリ情報収集
        /// </summary>
        /// <param name="arrayEnvInfoList"></param>
        /// <returns></returns>
        private static int CollectUserInventoryInfo(AgentLocalControl controller, List<UiEnvInfoData> arrayEnvInfoList)
        {
            MethodBase method = MethodBase.GetCurrentMethod();
            // Skipped with success in the offline environment.
            if (UiCollectorSupporter.IsOfflineEnvironment())
            {
                NcLogger.Information(method, "オフライン環境のためログオンユーザーのインベントリ情報収集しません");
                return (int)AGENT_RESULT_CODE.SUCCESS;
            }
            UiEnvCollector.CollectUserEnvironments(arrayEnvInfoList, controller);
            NcLogger.Information(method, "ログオンユーザーのインベントリ情報の収集実行 CollectUserEnvironments");
            // Writes with a null path, so the file always goes to the default inventory directory.
            // It uses the same device-and-SID file name as CollectInventoryInfo's output, and the
            // writer deletes an existing file first, so whichever runs later replaces the other's
            // file.
            if (!UiEnvCollector.WriteFileEnvInfoData(arrayEnvInfoList, null))
            {
                return 1;
            }
            return (int)AGENT_RESULT_CODE.SUCCESS;            
        }

        /// <summary>
        /// ソフトウェア情報収集
        /// </summary>
        /// <param name="arraySoftInfoList"></param>
        /// <returns></returns>
        private static int CollectSoftwareInfo(List<UiSoftInfoData> arraySoftInfoList, string offlineOutputPath)
        {
            MethodBase method = MethodBase.GetCurrentMethod();

            // Same fill-then-write pattern. The status reflects only whether the software CSV
            // could be written.
            UiSoftCollector.CollectSoftwareInfo(arraySoftInfoList);
            NcLogger.Information(method, "ソフトウェア情報の収集実行 CollectSoftwares");
            if (!UiSoftCollector.WriteFileSoftInfoData(arraySoftInfoList, offlineOutputPath))
            {
                return 1;
            }
            return (int)AGENT_RESULT_CODE.SUCCESS;
        }

        /// <summary>
        /// レジストリ情報収集
        /// </summary>
        /// <param name="arrayRegistryInfoList"></param>
        /// <returns></returns>
        private static int CollectRegistryInfo(List<UiRegistryInfoData> arrayRegistryInfoList, string offlineOutputPath)
        {
            MethodBase method = MethodBase.GetCurrentMethod();

            // Same fill-then-write pattern as the other collectors. A write failure gives 1.
            UiRegistryCollector.CollectRegistryInfo(arrayRegistryInfoList);
            NcLogger.Information(method, "レジストリ情報の収集実行 CollectRegistryInfo");
            if (!UiRegistryCollector.WriteFileRegistryInfoData(arrayRegistryInfoList, offlineOutputPath))
            {
                return 1;
            }
            return (int)AGENT_RESULT_CODE.SUCCESS;
        }
    }
}
