using Melvato.BzProduct.Common;
using Melvato.Common;
using Melvato.Net;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;

namespace Melvato.BzProduct.Process.Agent
{
    /// <summary>
    /// エージェントサービス(BzAgent.exe)。フレームワークの起動は NbServiceProgram が行い、
    /// StartProcess で設定(SKCONFIG)、NcLibc.dll、ローカル(5000)・リモート(5001)操作の受信、
    /// 管理サーバーへの定期報告タイマー、適用済の運用ポリシー、INS応答を開始します。StopProcess はその逆を行います。
    /// "BzAgent.exe -exe" でコンソールから実行します(Ctrl+C または SIGTERM で停止)。
    /// </summary>
    public class BzAgentService : NbServiceProgram
    {
        /// <summary>サービス名</summary>
        public const string SERVICE_NAME = "BzAgent";

        private NcServerProcesser serverProcesser;
        private NcCommunicationServer communicationServer;
        private InsListener insListener;
        private readonly object stopLock = new object();
        private bool started;

        public static void Main(string[] args)
        {
            BzAgentService service = new BzAgentService();
            // コンソール実行時の停止(Ctrl+C / SIGTERM)
            Console.CancelKeyPress += (sender, e) =>
            {
                e.Cancel = true;
                service.StopFromConsole();
                Environment.Exit(0);
            };
            AppDomain.CurrentDomain.ProcessExit += (sender, e) => service.StopFromConsole();
            WatchUnixSignals(service);
            service.RunProcess(args);
        }

        /// <summary>
        /// Mono では SIGTERM/SIGINT を Mono.Unix.UnixSignal で待ち、受けたら停止して終了します
        /// (コンソール実行の停止)。Mono.Posix が無い環境(Windows の .NET)では何もしません。
        /// </summary>
        private static void WatchUnixSignals(BzAgentService service)
        {
            Type signalType = Type.GetType("Mono.Unix.UnixSignal, Mono.Posix, Version=4.0.0.0, Culture=neutral, PublicKeyToken=0738eb9f132ed756");
            Type signumType = Type.GetType("Mono.Unix.Native.Signum, Mono.Posix, Version=4.0.0.0, Culture=neutral, PublicKeyToken=0738eb9f132ed756");
            if (signalType == null || signumType == null)
            {
                return;
            }
            Array signals = Array.CreateInstance(signalType, 2);
            signals.SetValue(Activator.CreateInstance(signalType, Enum.Parse(signumType, "SIGTERM")), 0);
            signals.SetValue(Activator.CreateInstance(signalType, Enum.Parse(signumType, "SIGINT")), 1);
            MethodInfo waitAny = signalType.GetMethod("WaitAny", new Type[] { signals.GetType() });
            Thread watcher = new Thread(() =>
            {
                waitAny.Invoke(null, new object[] { signals });
                service.StopFromConsole();
                Environment.Exit(0);
            });
            watcher.IsBackground = true;
            watcher.Name = "UnixSignalWatcher";
            watcher.Start();
        }

        protected override NcComponent GetNcComponent()
        {
            return NcComponent.Agent;
        }

        protected override ServiceProgramParameter GetServiceProgramParameter()
        {
            ServiceProgramParameter param = new ServiceProgramParameter();
            param.ServiceName = SERVICE_NAME;
            param.CanPauseAndContinue = false;
            return param;
        }

        /// <summary>
        /// エージェントの開始。
        /// </summary>
        protected override void StartProcess()
        {
            MethodBase mb = MethodBase.GetCurrentMethod();
            NcLogger.Information(mb, "StartProcess() エージェントを開始します。");
            lock (stopLock)
            {
                // 設定(SKCONFIG.DLL)とNcLibc.dll
                ConfigManager.InitBzConfig();
                if (!AgentManager.LoadNcLibCLibrary())
                {
                    NcLogger.Error(mb, "StartProcess() NcLibc.dll をロードできません。使用者セッションでのプロセス起動は行えません。");
                }

                // ローカル操作(5000)とリモート操作(5001)の受信
                int port = BzEnvironment.GetMyAgentPort();
                serverProcesser = new NcServerProcesser();
                communicationServer = new NcCommunicationServer(port, serverProcesser);
                serverProcesser.AddDispatcher(new AgentLocalControlModule());
                serverProcesser.AddDispatcher(new AgentRemoteControlModule());
                // 受信データは名前からクラスを作るので(NcBaseData)、ディスパッチャが受け取る
                // データクラスのアセンブリ(AgentRequest, PeriodicActivationResponse)を読み込んでおく
                NcLogger.Trace(mb, "StartProcess() 受信データのアセンブリ：{0}, {1}",
                    typeof(Melvato.BzProduct.Functional.AgentController.AgentRequest).Assembly.GetName().Name,
                    typeof(Melvato.BzProduct.Functional.ServerInterface.Auth.PeriodicActivationResponse).Assembly.GetName().Name);
                communicationServer.StartService();
                communicationServer.IsOperational = true;
                NcLogger.Information(mb, "StartProcess() ポート {0} で受信を開始しました。", port);

                AgentManager.SetRunning(true);

                // 管理サーバーへの定期報告(初回は報告間隔より長い範囲の乱数で待つ)
                NotifyServerManager.CheckServerTimer = new Timer(
                    NotifyServerManager.NotifyMachineStateInformation,
                    new List<object> { true, null },
                    Timeout.Infinite,
                    Timeout.Infinite);
                NotifyServerManager.ChangeNotifyInterval(false);

                // 適用済の運用ポリシーを適用し直す(ポリシーの報告間隔はタイマーに反映される)
                AgentManager.ApplyManagePolicyAtStart();

                // INS応答
                insListener = new InsListener();
                insListener.StartInsServer();

                started = true;
            }
            Console.WriteLine("BzAgent started. port={0}", BzEnvironment.GetMyAgentPort());
        }

        /// <summary>
        /// エージェントの停止。開始したものを逆順に止めます。
        /// </summary>
        protected override void StopProcess()
        {
            MethodBase mb = MethodBase.GetCurrentMethod();
            lock (stopLock)
            {
                if (!started)
                {
                    return;
                }
                started = false;
                NcLogger.Information(mb, "StopProcess() エージェントを停止します。");

                if (insListener != null)
                {
                    insListener.StopInsServer();
                    insListener = null;
                }

                Timer timer = NotifyServerManager.CheckServerTimer;
                NotifyServerManager.CheckServerTimer = null;
                if (timer != null)
                {
                    timer.Dispose();
                }

                AgentManager.SetRunning(false);

                if (communicationServer != null)
                {
                    communicationServer.IsOperational = false;
                    communicationServer.StopService();
                    communicationServer = null;
                }
                serverProcesser = null;

                AgentManager.FreeNcLibCLibrary();
                ConfigManager.FreeBzConfig();
            }
            Console.WriteLine("BzAgent stopped.");
        }

        /// <summary>
        /// コンソール実行時の停止。
        /// </summary>
        private void StopFromConsole()
        {
            try
            {
                StopProcess();
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex);
            }
        }
    }
}
