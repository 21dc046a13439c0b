/*
 * Adds agent-connection options on top of the agent-aware base. It registers -sv (AgentHost, takes
 * a value), -sp (AgentPort, takes a value) and -noc (NonConnect), each with help text. The static
 * constructor stores the Japanese and English help messages once. The preprocessing hook opens the
 * agent session through ConnectAgent and the dispose hook closes it through DisconnectAgent. The
 * instance properties read and replace the single static session, so every instance sees the same
 * one.
 */
using Melvato.Common;
using Melvato.Net;
using Melvato.Util;

namespace Melvato.BzProduct.Common
{
    /// <summary>
    /// ロギング、ロギングオプション定義とプラグインオプション機能を備えたコンソールアプリケーションの基底クラス
    /// </summary>
    public abstract class BzAppProgramWithAgent : BzAppProgram
    {
        /// <summary>
        /// Runs once before the type is first used, so these messages exist when AddArgument looks
        /// them up.
        /// </summary>
        static BzAppProgramWithAgent()
        {
            NcFixedMessage.AddMessage("BzAppProgramWithAgent-Host", "接続するエージェントのホスト名（接続先名）を指定する。", "Specify the agent's host name (connecting location name) to connect to. ");
            NcFixedMessage.AddMessage("BzAppProgramWithAgent-Port", "接続するエージェントのポート番号を指定する。", "Specify the agent's port number.");
            NcFixedMessage.AddMessage("BzAppProgramWithAgent-NonConnect", "このオプションを指定した場合はエージェントに接続しません。", "If this option is specified, it will not be connected to the agent. ");
        }

        protected override void ExecutePreProcess()
        {
            this.ConnectAgent();
        }

        protected override void ExecuteDispose()
        {
            this.DisconnectAgent();
        }

        protected override void AddArgument(ArgumentSupporter argSupporter)
        {
            // Base options are registered first. The option names below must match the names
            // ConnectAgent checks.
            base.AddArgument(argSupporter);
            argSupporter.AddParameterWithValue("AgentHost", "-sv");
            argSupporter.AddParameterWithValue("AgentPort", "-sp");
            argSupporter.AddParameter("NonConnect", "-noc");
            argSupporter.AddHelpText("AgentHost", NcFixedMessage.GetMessage("BzAppProgramWithAgent-Host"));
            argSupporter.AddHelpText("AgentPort", NcFixedMessage.GetMessage("BzAppProgramWithAgent-Port"));
            argSupporter.AddHelpText("NonConnect", NcFixedMessage.GetMessage("BzAppProgramWithAgent-NonConnect"));
        }

        public bool IsConnected
        {
            get { return BzAppProgram.IsAgentConnected; }
        }

        public BzAgentSession Session
        {
            // Setting this replaces the static session shared with BzAppProgram without
            // disconnecting the previous one.
            set { BzAppProgram.AgentSession = value; }
            get { return BzAppProgram.AgentSession; }
        }
    }
}
