/*
 * Authenticates a connection to an agent, console or server component by picking the credential
 * dictionary that matches the role this process runs in, then sends component information once
 * authentication succeeds. A rejected authentication closes the session and raises
 * BzSessionException.
 */
using System.Reflection;
using Melvato.Common;
using Melvato.Net;

namespace Melvato.BzProduct.Common
{
	/// <summary>
	/// エージェント／コンソールセッションクラス
	/// </summary>
	/// <remarks>
	/// エージェント／コンソールとの通信をおこなうセッションクラスです。
	/// </remarks>
	public class BzAgentSession : NcSession
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public BzAgentSession()
		{
		}

		/// <summary>
		/// 認証
		/// </summary>
		public override void Certification ()
		{
			MethodBase thisMethod = MethodInfo.GetCurrentMethod ();

			NcLogger.Trace(thisMethod, "BzAgentSession Certification start");

			// エージェント、エージェント・アドオンコンポーネント か
			//   コンソール・コンポーネントに接続する場合
			// サーバー・アドオンの場合

			NcResponse response = null;
            // The roles are checked in the order agent, console, server, so a process flagged with
            // more than one role takes the first branch that matches.
            if (NcManager.IsRunAgentComponent)
            {
                NcLogger.Trace(thisMethod, "BzAgentSession NcManager.IsRunAgentComponent");

                // A process that is both agent and main program does not authenticate at all; it
                // gets a ready-made error response, which leads to the disconnect and exception
                // below.
                if (NcManager.IsRunMainProgramComponent)
                {
                    NcLogger.Trace(thisMethod, "BzAgentSession NcManager.IsRunMainProgramComponent");
                    response = new NcResponse(false, NcMessage.GetMessage("BZP-1049"));

                }
                else
                {
                    response = Certification(BzCommunication.GetCertificationInfoOfAgent());
                }
            }
            else if ( NcManager.IsRunConsoleComponent )
            {
                response = Certification(BzCommunication.GetCertificationInfoOfConsole());
            } else if ( NcManager.IsRunServerComponent )
            {
                response = Certification(BzCommunication.GetCertificationInfo());
            }

            NcLogger.Trace(thisMethod, "BzAgentSession NcManager2 ");

			if (response.IsError ())
			{
				// The session is disconnected before the throw so a rejected session is not left
				// open.
				Disconnect ();
				throw new BzSessionException (NcMessage.GetMessage ("BZP-6000"));
			}

			// コンポーネント情報を送信する
			SendCommunicationInfo ("-", 0);
		}

        /// <summary>
        /// 認証に使用する情報を取得する
        /// </summary>
        /// <returns></returns>
        public override System.Collections.Generic.Dictionary<string, string> GetCertification()
        {            
            return BzCommunication.GetCertificationInfoOfAgent();
        }
	}
}
