/*
 * Base class for console programs that talk to an agent. It keeps one process-wide agent session
 * in a static property. ConnectAgent opens that session from command-line options and
 * DisconnectAgent closes it, while derived classes decide when each runs. The preprocessing hook
 * copies a $productId option into BzEnvironment.ProductId, and GetComponent hands component
 * creation to BzComponentFactory.
 */
using System.Reflection;

using Melvato.Common;
using Melvato.Net;
using Melvato.Util;

namespace Melvato.BzProduct.Common
{
    /// <summary>
    /// ロギングとプラグオプション機能のみを持ったコンソールアプリケーションの基底クラス
    /// </summary>
    public abstract class BzAppProgram : NbAppProgram
    {
        public static BzAgentSession AgentSession { get; internal set; }
        /// <summary>
        /// True only when a session exists and reports itself connected; DisconnectAgent clears the
        /// reference after disconnecting, so this turns false.
        /// </summary>
        public static bool IsAgentConnected { get { return !(AgentSession is null) && AgentSession.IsConnect; } }

        protected void ConnectAgent()
        {
            var mthdInfo = MethodBase.GetCurrentMethod();
            // With NonConnect set, nothing is opened and any existing AgentSession is left as it
            // is.
            if(argSupporter.CheckOption("NonConnect"))
            {
                NcLogger.Information(mthdInfo,"瞬快エージェントへは接続しません。");
                return;
            }
            if (argSupporter.CheckOption("AgentHost"))
            {
                var typeOfAgent = argSupporter.GetOptionValue("AgentHost");
                // The port stays 0 when AgentPort is absent; when it is present, its text goes to
                // NumberUtil.ToInt together with BzEnvironment's default agent port.
                var port = 0;
                if(argSupporter.CheckOption("AgentPort")) {
                    port = NumberUtil.ToInt(argSupporter.GetOptionValue("AgentPort"), BzEnvironment.GetDefaultAgentPort());
                }

                AgentSession = BzCommunication.ConnectAgent(typeOfAgent, port);
            }
            else
            {
                // Without AgentHost the local agent is used, and any AgentPort value is ignored.
                AgentSession = BzCommunication.ConnectLocalAgent();
            }
        }

        protected void DisconnectAgent()
        {
            // A session that already reports disconnected is returned early, so its reference
            // stays stored rather than cleared.
            if (AgentSession is null || AgentSession.IsDisconnected)
            {
                return;
            }

            try
            {
                // Errors from Disconnect are swallowed so the reference below is still cleared.
                AgentSession.Disconnect();
            }
            catch
            {
            }

            AgentSession = null;
        }

        protected T GetComponent<T>()
        {
            return BzComponentFactory.CreateInstance<T>();
        }

        protected override void ExecutePreProcessWithArgSupporter(ArgumentSupporter argSupporter)
        {
            if (argSupporter.CheckOption("$productId"))
            {
                BzEnvironment.ProductId = argSupporter.GetOptionValue("$productId");
            }
        }
    }
}
