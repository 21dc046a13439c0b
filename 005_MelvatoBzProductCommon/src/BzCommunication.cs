/*
 * Opens sessions to the local agent or to a remote agent, and builds the key/value credentials
 * that sessions present during authentication. Every ConnectAgent overload ends up in the
 * four-argument one. That overload adjusts the default transfer conditions, connects through
 * NcNetworkServiceManager and passes the session to an optional watch list. The list is created on
 * first use together with a monitor whose Monitoring call prunes sessions reported as
 * disconnected; both adding and pruning lock the list object. The credential builders differ only
 * in which keys they add after the shared Ax entry.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Melvato.Common;
using Melvato.Common.Monitor;
using Melvato.Net;

namespace Melvato.BzProduct.Common
{
	/// <summary>
	/// 通信処理クラス
	/// </summary>
	public static class BzCommunication
	{
		#region ローカルAgentと通信する情報
			/// <summary>
			/// ４．ローカルAgentに接続
			/// </summary>
			/// <returns>コネクション </returns>
			/// <remarks>
			/// 他から、ローカルAgentセッションを取りたい時は、NcNetworkServiceManager.GetNcSession(ltval)で取ってください。
			/// </remarks>
			public static BzAgentSession ConnectLocalAgent()
			{
				// Only a process running the agent component may reach its own agent over
				// loopback; any other caller is reported as a fatal bug.
				if (!NcManager.IsRunAgentComponent)
				{
					BugException.ThrowFatalBugException(MethodBase.GetCurrentMethod(), NcMessage.GetMessage ("BZP-1007"));
				}
				return ConnectAgent("127.0.0.1", BzEnvironment.GetMyAgentPort());
			}

			/// <summary>
			/// 3-2.該当マシン(クラウド)Agentへ接続
			/// </summary>
			/// <param name="srvhost">hostname </param>
			/// <param name="srvport">port </param>
			/// <returns>コネクション </returns>
			/// <remarks>
			/// 他から、クラウドAgentセッションを取りたい時は、NcNetworkServiceManager.GetNcSession(ltval)で取ってください。
			/// </remarks>
			public static BzAgentSession ConnectAgent(string srvhost, int srvport)
			{
				// A zero timeout in the chained overloads means the default from
				// NcTransferControlCondition is kept.
				return ConnectAgent(srvhost, srvport, 0);
			}

			/// <summary>
			/// 3-2.該当マシン(クラウド)Agentへ接続
			/// </summary>
			/// <param name="srvhost">hostname</param>
			/// <param name="srvport">port</param>
			/// <param name="connectTimeout">接続timeout</param>
			/// <returns>コネクション</returns>
			public static BzAgentSession ConnectAgent(string srvhost, int srvport, int connectTimeout)
			{
				return ConnectAgent(srvhost, srvport, connectTimeout, 0);
			}

		/// <summary>
		/// 3-2.該当マシン(クラウド)Agentへ接続
		/// </summary>
		/// <param name="srvhost">hostname</param>
		/// <param name="srvport">port</param>
		/// <param name="connectTimeout">接続timeout</param>
		/// <param name="srTimeout">送受信timeout</param>
		/// <returns>コネクション</returns>
		public static BzAgentSession ConnectAgent(string srvhost, int srvport, int connectTimeout, int srTimeout)
			{
				try
				{
					NcTransferControlCondition transCon =
						NcTransferControlCondition.GetDefaultInstance(NcTransferControlCondition.BeConnectTarget.Server);

					// Only positive values override the defaults, so 0 or a negative value keeps
					// the default. srTimeout sets both directions: 5000 gives RecvTimeout =
					// SendTimeout = 5000.
					if (connectTimeout > 0)
					{
						transCon.ConnectTimeout = connectTimeout;
					}
					if (srTimeout > 0)
					{
						transCon.RecvTimeout = srTimeout;
						transCon.SendTimeout = srTimeout;
					}

					// The connect call is given this session class's assembly and type name, and
					// its result is cast to BzAgentSession; a different session type would raise
					// InvalidCastException here.
					BzAgentSession session=(BzAgentSession)NcNetworkServiceManager.Connect ( srvhost,
						srvport,
						"BzCommon.dll",
						"Melvato.BzProduct.Common.BzAgentSession",
						transCon
					);

					AddConnectedSession ( session );

					return session;
				}
				catch (NcNetworkConnectionException ncnce)
				{
					throw new BzSessionException(NcMessage.GetMessage("BZP-6006", ncnce.Message)
						, ncnce);
				}
			}
		#endregion

		//--------------------------------

		#region 接続セッションの監視
			static List<NcSession> connectedSessionList;

			static private void AddConnectedSession(NcSession session)
			{
				// Registration is skipped entirely while _isConnectionManaged is false, so in that
				// case no list or monitor is ever created.
				if (!_isConnectionManaged)
				{
					return;
				}

				MethodBase thisMethod = MethodInfo.GetCurrentMethod();

				// The list and its single monitor are created together on the first registration,
				// so the monitor is added once per list.
				if (connectedSessionList == null)
				{
					connectedSessionList = new List<NcSession> ();
					NcMonitorManager.AddMonitor ( new ConnectedSessionMonitor () );
				}

				lock (connectedSessionList)
				{
					NcLogger.Trace(thisMethod, "[BzCom] セッション({0})を管理対象として監視開始", session.ToString() );
					connectedSessionList.Add (session);
				}
			}

			private class ConnectedSessionMonitor : NcAbstractMonitor
			{
				public override void Monitoring()
				{
					BzCommunication.CheckConnectedSession();
				}
			}

			static private void CheckConnectedSession()
			{
				MethodBase thisMethod = MethodInfo.GetCurrentMethod();

				if (connectedSessionList == null)
				{
					return;
				}

				lock (connectedSessionList)
				{
					connectedSessionList.RemoveAll(PredicateSessionOfDisconnected);
				}
			}

			/// <summary>
			/// Returns true for sessions to drop: those reporting IsDisconnected, and those whose
			/// check throws, which are logged as a warning and removed rather than checked again.
			/// </summary>
			static private bool PredicateSessionOfDisconnected(NcSession session)
			{
				MethodBase thisMethod = MethodInfo.GetCurrentMethod();

				try
				{
					if (session.IsDisconnected)
					{
						NcLogger.Trace(thisMethod, "[BzCom] セッション({0})を監視対象から解除", session.ToString() );
						return true;
					}
					else
					{
						NcLogger.Trace(thisMethod, "[BzCom] セッション({0})を監視中", session.ToString() );
						return false;
					}
				}
				catch (Exception e)
				{
					NcLogger.Trace(thisMethod, "[BzCom] セッション({0})は監視中にエラーが発生したので管理対象から解除", session.ToString() );
					NcLogger.Warning(thisMethod, "[BzCom] セッション({0})：監視中にエラーが発生：{1} {2}", session.ToString(), e.GetType().ToString(), e.Message ) ;
					return true;
				}
			}


			static bool _isConnectionManaged = false;
		#endregion

		//--------------------------------

		/// <summary>
		/// エージェントとの通信情報
		/// </summary>
		/// <returns>エージェント通信情報 </returns>
		/// <remarks>
		/// 認証情報
		/// 　Ax="FromAgent" ： 認証に通過する場合必要
		/// </remarks>
		internal static Dictionary<string, string> GetCertificationInfoOfAgent ()
		{
			// Agent credentials carry only the Ax entry, with no product or machine details.
			Dictionary<string, string> ret = new Dictionary<string, string> ();
			ret.Add("Ax", "FromAgent");
			return ret;
		}

			/// <summary>
			/// コンソールとの通信情報
			/// </summary>
			/// <returns>コンソール通信情報 </returns>
			/// <remarks>
			/// 認証情報
			/// 　Ax="FromConsoleComponent"：認証に通過する場合必要（エージェントからチェックされる）
			/// </remarks>
			internal static Dictionary<string, string> GetCertificationInfoOfConsole()
			{
				// Console credentials add product ID, grade, the three version parts and the local
				// machine name to Ax, seven keys in all.
				Dictionary<string, string> ret = new Dictionary<string, string> ();

				BzProductInfo prd = BzEnvironment.GetMyBzProductInfo ();

				ret.Add("Ax", "FromConsoleComponent");
				ret.Add("ProductID", prd.ProductID.ToString() );
				ret.Add("GradeID", prd.GradeID.ToString() );
				ret.Add("Version", prd.Version.Version.ToString() );
				ret.Add("Level", prd.Version.Level.ToString() );
				ret.Add("Minor", prd.Version.Minor.ToString() );
				ret.Add("MachineName", BzEnvironment.GetMyMachineName ());
				return ret;
			}

			/// <summary>
			/// その他との通信情報（クラウド同士、エージェントとエージェント・アドオン）
			/// </summary>
			/// <returns>クラウド通信情報 </returns>
			/// <remarks>
			/// 認証情報
			/// 　Ax="FromOtherComponent"：認証に通過する場合必要（エージェントからチェックされる）
			/// </remarks>
			internal static Dictionary<string, string> GetCertificationInfo()
			{
				// Same product keys as the console variant but without MachineName, giving six
				// entries.
				Dictionary<string, string> ret = new Dictionary<string, string> ();

				BzProductInfo prd = BzEnvironment.GetMyBzProductInfo ();

				ret.Add("Ax", "FromOtherComponent");
				ret.Add("ProductID", prd.ProductID.ToString() );
				ret.Add("GradeID", prd.GradeID.ToString() );
				ret.Add("Version", prd.Version.Version.ToString() );
				ret.Add("Level", prd.Version.Level.ToString() );
				ret.Add("Minor", prd.Version.Minor.ToString() );
				return ret;
			}
	}
}
