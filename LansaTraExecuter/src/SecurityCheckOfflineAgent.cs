using System;
using System.Diagnostics;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Threading;
using Melvato.Util;

namespace Melvato.BzProduct.Functional.SecurityCheck.Offline
{
    /// <summary>
    /// オフライン診断の実行サービス(LansaTraExecuter.exe)。LansaTra(016)が管理者権限で起動し、
    /// "ipc://LansaTraAgent/SecurityCheckOfflineAgent.rem" で ISecurityCheckOffline を提供して、
    /// 頼まれたプログラム(LansaTraSupport、BzSecClient など)を起動します。QuitProgram で終了します。
    /// </summary>
    public class SecurityCheckOfflineAgent : MarshalByRefObject, ISecurityCheckOffline
    {
        private static readonly ManualResetEvent quit = new ManualResetEvent(false);

        public static void Main()
        {
            ChannelServices.RegisterChannel(new IpcServerChannel("LansaTraAgent"), false);
            RemotingServices.Marshal(new SecurityCheckOfflineAgent(), "SecurityCheckOfflineAgent.rem");
            quit.WaitOne();
            // QuitProgram の応答を返してから終了する
            Thread.Sleep(500);
        }

        public int RunProgram(string programFile, string parameter, bool wait, string workDirectory)
        {
            return RunProgram(programFile, parameter, wait, workDirectory, false);
        }

        /// <returns>終了コード(待たない場合はプロセスID)、起動できなかった場合は -1</returns>
        public int RunProgram(string programFile, string parameter, bool wait, string workDirectory, bool noWindow)
        {
            ProcessStartInfo startInfo = new ProcessStartInfo(programFile, parameter ?? string.Empty);
            startInfo.UseShellExecute = false;
            startInfo.WorkingDirectory = workDirectory;
            startInfo.CreateNoWindow = noWindow;
            return ProcessUtil.Run(startInfo, wait, null);
        }

        public void QuitProgram()
        {
            quit.Set();
        }

        // サービスは QuitProgram まで生きる
        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
