/*
 * Runs the per-logon security collection process for one user session. Main passes the arguments
 * to the inherited RunProcess, and the overrides here supply the program name, log component, run
 * mode, the /fake option, and the pre-process and process steps. The pre-process step claims a
 * named mutex, so only one instance runs per program name and mode. The process step calls
 * RestoreVdiData when needed, waits out cloning, registers the IPC server, waits for the boot
 * delay and starts the helper programs. It then keeps the process alive in a Windows Forms message
 * loop until the session ends.
 */
using System;
using System.Reflection;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Runtime.Remoting.Lifetime;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using Melvato.BzProduct.Common;
using Melvato.BzProduct.Functional.SecurityCheck.Common;
using Melvato.BzProduct.Functional.SecurityCheck.Util;
using Melvato.BzProduct.Functional.SecurityCheck.Xml.Inventry;
using Melvato.BzProduct.Process.Agent;
using Melvato.Common;
using Melvato.Gui.Dialog;
using Melvato.Net;
using Melvato.Util;

namespace Melvato.BzProduct.Functional.SecurityCheck
{
    /// <summary>
    /// セキュリティ状態収集処理
    /// </summary>
    internal class BzSecUser : BzAppProgram
    {
        /// <summary>
        /// 擬セキュリティチェックオプション
        /// </summary>
        private const string ARGUMENT_FAKEUSER = "FakeUser";

        /// <summary>
        /// 二重起動判定用Mutex
        /// </summary>
        private Mutex dualExecuteMutex = null;

        #region 処理変数

        /// <summary>
        /// Windows Forms needs a single-threaded apartment on the main thread, which is where the
        /// message loop and the tray context started at the end of ExecuteProcess run.
        /// </summary>
        [STAThread]
        private static void Main(string[] args)
        {
            var app = new BzSecUser();
            app.RunProcess(args);
        }

        /// <summary>
        /// 処理へのパラメータを取得する
        /// </summary>
        /// <returns></returns>
        protected override AppProgramParameter GetAppProgramParameter()
        {
            var param = new AppProgramParameter();
            // Offline environments run under a different program name. That name also forms the
            // mutex name in IsAlreadyRunning, so the online and offline programs guard against
            // duplicates separately.
            if (SecurityCollectManager.IsOfflineEnvironment())
            {
                param.ProgramName = "LansaTraUser";
            }
            else
            {
                param.ProgramName = "BzSecUser";
            }
            param.ProgramFunctionName = "セキュリティ情報収集";
            param.IsUsageHelp = false;
            param.SingleExecution = true; // 一度しか実行していけないプログラムの場合は、trueにする。

            return param;
        }

        /// <summary>
        /// 引数追加
        /// </summary>
        /// <param name="argSupporter"></param>
        protected override void AddArgument(ArgumentSupporter argSupporter)
        {
            base.AddArgument(argSupporter);
            // Registers the /fake switch under the key ARGUMENT_FAKEUSER; later CheckOption calls
            // look it up by that key, not by the switch text.
            argSupporter.AddParameter(ARGUMENT_FAKEUSER, "/fake");
        }

        /// <summary>
        /// ログを吐く、エラーメッセージを出すときのコンポーネント種別を取得する
        /// </summary>
        /// <returns></returns>
        protected override NcComponent GetNcComponent()
        {
            if (SecurityCollectManager.IsOfflineEnvironment())
            {
                return NcComponent.BzPresOffline;
            }
            return NcComponent.BzPresOnline;
        }

        /// <summary>
        /// アプリケーションの実行モード
        /// </summary>
        /// <returns></returns>
        protected override NbAppProgram.RunMode GetRunMode()
        {
            return NbAppProgram.RunMode.Logon;
        }

        /// <summary>
        /// エージェントとの状態遷移通知を初期化するのに利用するモード
        /// </summary>
        /// <returns></returns>
        protected override NcManager.StartupModeType GetStartupMode()
        {
            return NcManager.StartupModeType.Logon;
        }

        /// <summary>
        /// 実行前処理（ログオンanon,ログオンuser）
        /// </summary>
        protected override void ExecutePreProcess()
        {
            // When another instance already owns the mutex, the inherited DoAlreadyProgram is
            // called. Otherwise this process now holds the mutex for as long as the field keeps
            // it.
            var method = MethodBase.GetCurrentMethod();

            // 二重起動されているか
            if (IsAlreadyRunning())
            {
                // 既に動いているユーザーセキュリティ情報収集処理を閉じる
                DoAlreadyProgram();
            }
        }

        /// <summary>
        /// 実行処理（ログオンanon,ログオンuser）
        /// </summary>
        protected override void ExecuteProcess()
        {
            var method = MethodBase.GetCurrentMethod();

            // 仮想環境の復元
            if (BzEnvironment.IsVdiEnvironment())
            {
                // Runs before the cloning check, and its result is not inspected, so a failed
                // restore does not stop the rest of the process.
                RestoreVdiData();
            }
            
            // クローニング起動の待ち合わせ処理
            var cloningMode = 0;
            var cloningCompleteFlag = 0;
            // The cloning status is read before the try block, so an exception from this call is
            // not caught by the handler below.
            BzEnvironment.GetCloningStatus(out cloningMode, out cloningCompleteFlag);
            try
            {
                NcLogger.Information(method, "ExecuteProcess() cloningMode[{0}] cloningCompleteFlag[{1}]", cloningMode, cloningCompleteFlag);
                // Poll interval in milliseconds for the completion loop below; it is 10000 when
                // the policy has no value.
                var waitCloningComplete = NcPolicy.GetValueAsInt("/Agent/AgentSecUser/Timer/WaitCloningComplete", 10000);
                // A parent environment whose completion flag is still 0 ends the process here,
                // before the IPC server is registered or the message loop starts.
                if (cloningMode == (int)BzEnvironment.CloningMode.Parent && cloningCompleteFlag == 0)
                {
                    // 親環境でクローニング未完了かつクローニング完了判定が「0」だったとき
                    NcLogger.Information(method, "ExecuteProcess() Cloning is not complete. Process End.");
                    NcLogger.Flush();
                    return;
                }
                else if (cloningMode == (int)BzEnvironment.CloningMode.Parent && cloningCompleteFlag == 1)
                {
                    // 親環境でクローニング完了フラグが「1」のとき
                    while (true)
                    {
                        // With the flag at 1, the loop sleeps one interval at a time and leaves
                        // only once the completion check returns false or throws; the number of
                        // rounds has no limit.
                        if (!BzEnvironment.IsCloningCompleteFlg())
                        {
                            break;
                        }
                        else
                        {
                            // クローニング完了ファイルが無くなるまで待つ
                            NcLogger.Information(method, "ExecuteProcess() クローニング完了ファイルが存在するため、エージェントの処理完了まで待機します。待機時間：{0}", waitCloningComplete);
                            Thread.Sleep(waitCloningComplete);
                        }
                    }
                }
                else
                {
                    NcLogger.Trace(method, "ExecuteProcess() Not Cloning mode.");
                }
            }
            catch (Exception exception)
            {
                NcLogger.Error(method, "ExecuteProcess() クローニング完了チェックでエラー発生しました。内容：{0}", exception.Message);
                NcLogger.WriteException(exception);
                // Any failure during the cloning check ends ExecuteProcess without registering the
                // IPC server or starting the message loop.
                return;
            }


            // 擬セキュリティチェックの指定を確認
            if (this.GetArgumentSupporter().CheckOption(BzSecUser.ARGUMENT_FAKEUSER))
            {
                // The /fake option is checked again at each use below: it selects the fake IPC
                // port name in Initialize, skips the boot wait and skips the post-process step.
                NcLogger.Information(method, "/fake 指定あり");
            }

            // リモート環境の構築
            IpcServerManager.Initialize(this.GetArgumentSupporter().CheckOption(BzSecUser.ARGUMENT_FAKEUSER));

            // セキュリティ状態収集リモートオブジェクトの初期化
            IpcServerManager.SetEnvironment();

            // 擬セキュリティチェック起動時とオフライン施行時はクロック経過を待たない
            if (!SecurityCollectManager.IsOfflineEnvironment() && !this.GetArgumentSupporter().CheckOption(BzSecUser.ARGUMENT_FAKEUSER))
            {
                // 起動後の待ち時間が経過するまで待つ
                int bootWaitTime = IpcServerManager.GetBootWaitTime();
                // Waits until NcEnvironment.TickCount reaches bootWaitTime, checking every 10
                // seconds. For example, bootWaitTime 60000 and a tick count of 35000 give three
                // sleeps, ending near 65000. A value of 0, which GetBootWaitTime returns when the
                // registry read fails, skips the wait.
                if (bootWaitTime > 0)
                {
                    while (NcEnvironment.TickCount.TotalMilliseconds < bootWaitTime)
                    {
                        Thread.Sleep(10000);
                    }
                }
            }
            else
            {
                NcLogger.Information(method, "Initialize() 起動時の待ち処理は行わない。");
            }

            // 擬セキュリティチェック起動時は処理を行えない。
            // 事後処理を実行
            if (!this.GetArgumentSupporter().CheckOption(BzSecUser.ARGUMENT_FAKEUSER))
            {
                // ExecutePostProcess starts the helper programs on another thread and returns at
                // once. The process then lowers its priority and enters the message loop while
                // those programs are launched.
                IpcServerManager.ExecutePostProcess();
            }

            // CPU使用率を下げる
            System.Diagnostics.Process.GetCurrentProcess().PriorityClass = System.Diagnostics.ProcessPriorityClass.BelowNormal;

            // NotifyIconを表示
            Application.Run(new BzSecUserContext());
        }

        /// <summary>
        /// 終了処理（ログオンanon,ログオンuser）
        /// </summary>
        protected override void ExecuteDispose()
        {
        }

        #endregion

        #region 処理関数

        /// <summary>
        /// 二重起動されているかチェック
        /// </summary>
        /// <returns></returns>
        private bool IsAlreadyRunning()
        {
            var method = MethodBase.GetCurrentMethod();
            try
            {
                // The name is built from the program name, so it differs between online and
                // offline. The /fake suffix gives a fake run its own mutex, letting it run beside
                // a normal instance.
                var mutexName = "Mutex_MELRIRA_" + this.GetAppProgramParameter().ProgramName;
                if (this.GetArgumentSupporter().CheckOption(BzSecUser.ARGUMENT_FAKEUSER))
                {
                    mutexName += "_fake";
                }

                // The mutex is created once and kept in the field, so its handle stays open and
                // ownership lasts as long as this object.
                if (this.dualExecuteMutex == null)
                {
                    this.dualExecuteMutex = new Mutex(false, mutexName);
                }

                // A zero timeout makes the check non-blocking: success means this process now owns
                // the mutex, and failure means another process holds it.
                if (!this.dualExecuteMutex.WaitOne(0, false))
                {
                    NcLogger.Error(method, "二重起動されようとしました。");
                    return true;
                }
            }
            catch (AbandonedMutexException)
            {
                // The previous holder ended without releasing; ownership is granted to this process.
                return false;
            }
            catch (ApplicationException)
            {
                // An ApplicationException while creating or waiting on the mutex is also treated
                // as a duplicate start.
                NcLogger.Error(method, " 二重実行されようとしました。");
                return true;
            }
            return false;
        }

        /// <summary>
        /// 復元処理実行
        /// </summary>
        /// <returns>真値 = 成功、偽値 = 失敗</returns>
        private bool RestoreVdiData()
        {
            // Returns true when the agent reports a successful restore and false when it reports
            // failure. When no session could be opened or an exception occurs, it logs and still
            // returns true.
            var method = MethodBase.GetCurrentMethod();
            BzAgentSession session = null;
            try
            {
                session = this.ConnectLocalAgent();

                if (session != null)
                {
                    var control = new AgentLocalControl(session);
                    if (control.RL_RestoreVdiData())
                    {
                        NcLogger.Information(method, "RestoreVdiData() 仮想環境の復元に成功しました。");
                        return true;
                    }
                    else
                    {
                        NcLogger.Error(method, "RestoreVdiData() 仮想環境の復元に失敗しました。");
                        return false;
                    }
                }
            }
            catch (Exception e)
            {
                NcLogger.Error(e);
            }
            finally
            {
                // The session is disconnected on every path out of the try, including both early
                // returns; a disconnect error is only logged as a warning.
                try
                {
                    if (session != null)
                    {
                        session.Disconnect();
                    }
                }
                catch (Exception e)
                {
                    NcLogger.Warning(e);
                }
            }

            return true;
        }

        /// <summary>
        /// ローカルエージェントに接続
        /// </summary>
        /// <returns>エージェント接続情報</returns>
        private BzAgentSession ConnectLocalAgent()
        {
            var method = MethodBase.GetCurrentMethod();

            // Retry count and wait come from policy, defaulting to 10 attempts and 3000 ms. With
            // the defaults, an unreachable agent costs about 30 seconds of sleeps before null is
            // returned.
            var maxCount = NcPolicy.GetValueAsInt("/Virtual/Agent/ConnectLocalAgentRetryCount", 10);
            var sleepWait = NcPolicy.GetValueAsInt("/Virtual/Agent/ConnectLocalAgentWait", 3000);

            for (var i = 0; i < maxCount; i++){
                try
                {
                    //接続を試みる
                    var session = BzCommunication.ConnectLocalAgent();
                    // A session whose IsConnect is false counts as a failed attempt, the same as
                    // an exception, and the loop sleeps and tries again.
                    if (session.IsConnect)
                    {
                        //成功した際は返還
                        NcLogger.Trace(method, "エージェントへの接続に成功");
                        return session;
                    }
                    //失敗した場合は警告だけしておく
                    NcLogger.Warning(method, "エージェントへの接続に失敗：{0}回目", i + 1);
                    ThreadUtil.Sleep(sleepWait);
                }catch(Exception e){
                    //エラー時
                    ThreadUtil.Sleep(sleepWait);
                    NcLogger.Error(method, "エージェントへの接続時にエラー：{0}回目", i + 1);
                    NcLogger.Error(e);
                }
            }
            // Null after every attempt has failed; RestoreVdiData checks for it before using the
            // session.
            return null;
        }

        #endregion
    }
}
