/*
 * Client-side entry points that open a session to a server. Each full overload builds the
 * NcSession by module and class name and substitutes a default ToServer condition when tcc is
 * null. It then initializes the object cache and lets NcSoapControlTransferByClientSide make the
 * connection. The shorter overloads pass null for tcc or false for subServerActFlag. Failures are
 * logged when trace is on and rethrown as NcNetworkConnectionException, with a message code chosen
 * by exception type.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.ServiceModel.Channels;

using System.Reflection;
using System.Text;

using Melvato.Common;

namespace Melvato.Net
{
	/// <summary>
	/// ネットワークサーバー/クライアント機能を管理するクラス
	/// </summary>
	public class NcNetworkServiceManager :NcObject
	{
		public const string TENANT_DELETE_FLAG_REG_KEY = "TenantDeleteFlag";
		/// <summary>
		/// サーバーに対して指定のモジュール・クラスでセッションを開始する
		/// </summary>
		/// <param name="srvhost"></param>
		/// <param name="srvport"></param>
		/// <param name="sessionModule"></param>
		/// <param name="sessionClass"></param>
		/// <returns></returns>
		public static NcSession Connect(string srvhost, int srvport, string sessionModule, string sessionClass)
		{
			// The cast to NcTransferControlCondition picks the overload taking a condition; the
			// null is replaced by a default later.
			return Connect(srvhost, srvport, sessionModule, sessionClass, (NcTransferControlCondition)null);
		}
		/// <summary>
		/// サーバーに対して指定のモジュール・クラスでセッションを開始する
		/// </summary>
		/// <param name="srvhost"></param>
		/// <param name="srvport"></param>
		/// <param name="sessionModule"></param>
		/// <param name="sessionClass"></param>
		/// <param name="condition"></param>
		/// <returns></returns>
		public static NcSession Connect(string srvhost, int srvport, string sessionModule, string sessionClass, NcTransferControlCondition tcc)
		{
			// subServerActFlag defaults to false.
			return Connect(srvhost, srvport, sessionModule, sessionClass, tcc, false);
		}


		/// <summary>
		/// サーバーに対して指定のモジュール・クラスでセッションを開始する
		/// </summary>
		/// <param name="srvhost"></param>
		/// <param name="srvport"></param>
		/// <param name="sessionModule"></param>
		/// <param name="sessionClass"></param>
		/// <param name="condition"></param>
		/// <returns></returns>
		public static NcSession Connect(string srvhost, int srvport, string sessionModule, string sessionClass, NcTransferControlCondition tcc, bool subServerActFlag)
		{
			MethodBase method = MethodBase.GetCurrentMethod();

			// This call and its cast sit outside the try, so errors here reach the caller without
			// being wrapped.
			NcSession session = (NcSession)NcManager.NewInstance(sessionModule, sessionClass);
			// ClientSideのTCCはサーバーと接続するためのものなので、
			// 呼び出し元から取り消し等されないように、nullは不可。
			if (tcc == null)
			{
				tcc = NcTransferControlCondition.GetDefaultInstance(NcTransferControlCondition.BeConnectTarget.ToServer);
			}

			// オブジェクトキャッシュビューの初期化
			NcBaseObjectCacheManager.Initialize();

			try
			{
				NcSoapControlTransferByClientSide soapTransfer = new NcSoapControlTransferByClientSide(session, tcc);
				soapTransfer.ConnectServer(srvhost, srvport, subServerActFlag);
				// The session ID is known only after ConnectServer returns and is copied from the
				// transfer object.
				session.SessionID = soapTransfer.SessionID;
				return session;
			}
			catch (System.Net.Sockets.SocketException soe)
			{
				if (NcLogger.ValidTrace())
				{
					NcLogger.WriteException("セッション確立に失敗", soe);
				}
				// Socket errors become NNW-1102 with the socket message, keeping the original as
				// inner exception.
				throw new NcNetworkConnectionException(NcMessage.GetMessage("NNW-1102", soe.Message), soe);
			}
			catch (ArgumentException ae)
			{
				if (NcLogger.ValidTrace())
				{
					NcLogger.WriteException("セッション確立に失敗", ae);
				}
				// Argument errors become NNW-1147 with no inner exception, so the original
				// survives only in the trace log.
				throw new NcNetworkConnectionException(NcMessage.GetMessage("NNW-1147"));
			}
			catch (NcNetworkConnectionException ne)
			{
				if (NcLogger.ValidTrace())
				{
					NcLogger.WriteException("セッション確立に失敗", ne);
				}
				// Already the target exception type, so it is passed on unwrapped.
				throw ne;
			}
			catch (Exception ex)
			{
				if (NcLogger.ValidTrace())
				{
					NcLogger.WriteException("セッション確立に失敗", ex);
				}
				// Every other exception becomes NNW-1148 with its message and the original as
				// inner exception.
				throw new NcNetworkConnectionException(NcMessage.GetMessage("NNW-1148", ex.Message), ex);
			}
		}

		/// <summary>
		/// クライアント証明書が無い環境でサーバーに対して指定のモジュール・クラスでセッションを開始する
		/// </summary>
		/// <param name="srvhost"></param>
		/// <param name="srvport"></param>
		/// <param name="sessionModule"></param>
		/// <param name="sessionClass"></param>
		/// <returns></returns>
		public static NcSession ConnectWithoutCert(string srvhost, int srvport, string sessionModule, string sessionClass,NcTransferControlCondition tcc)
		{
			// subServerActFlag defaults to false.
			return ConnectWithoutCert(srvhost, srvport, sessionModule, sessionClass, tcc, false);
		}
		/// <summary>
		/// クライアント証明書が無い環境でサーバーに対して指定のモジュール・クラスでセッションを開始する
		/// </summary>
		/// <param name="srvhost"></param>
		/// <param name="srvport"></param>
		/// <param name="sessionModule"></param>
		/// <param name="sessionClass"></param>
		/// <returns></returns>
		public static NcSession ConnectWithoutCert(string srvhost, int srvport, string sessionModule, string sessionClass, NcTransferControlCondition tcc,bool subServerActFlag)
		{
			MethodBase method = MethodBase.GetCurrentMethod();

			NcSession session = (NcSession)NcManager.NewInstance(sessionModule, sessionClass);
			// ClientSideのTCCはサーバーと接続するためのものなので、
			// 呼び出し元から取り消し等されないように、nullは不可。
			if (tcc == null)
			{
				tcc = NcTransferControlCondition.GetDefaultInstance(NcTransferControlCondition.BeConnectTarget.ToServer);
			}

			// オブジェクトキャッシュビューの初期化
			NcBaseObjectCacheManager.Initialize();

			try
			{
				NcSoapControlTransferByClientSide soapTransfer = new NcSoapControlTransferByClientSide(session, tcc);
                // Setting this flag is the only difference from the matching Connect overload;
                // error handling and the returned session are the same.
                soapTransfer.withoutCertFlag = true;
						soapTransfer.ConnectServer(srvhost, srvport,subServerActFlag);
				session.SessionID = soapTransfer.SessionID;
				return session;
			}
			catch (System.Net.Sockets.SocketException soe)
			{
				if (NcLogger.ValidTrace())
				{
					NcLogger.WriteException("セッション確立に失敗", soe);
				}
				throw new NcNetworkConnectionException(NcMessage.GetMessage("NNW-1102", soe.Message), soe);
			}
			catch (ArgumentException ae)
			{
				if (NcLogger.ValidTrace())
				{
					NcLogger.WriteException("セッション確立に失敗", ae);
				}
				throw new NcNetworkConnectionException(NcMessage.GetMessage("NNW-1147"));
			}
			catch (NcNetworkConnectionException ne)
			{
				if (NcLogger.ValidTrace())
				{
					NcLogger.WriteException("セッション確立に失敗", ne);
				}
				throw ne;
			}
			catch (Exception ex)
			{
				if (NcLogger.ValidTrace())
				{
					NcLogger.WriteException("セッション確立に失敗", ex);
				}
				throw new NcNetworkConnectionException(NcMessage.GetMessage("NNW-1148", ex.Message), ex);
			}
		}

		#region サーバー管理用処理

		/// <summary>
		/// ロードバランスを考慮したサーバーに対して指定のモジュール・クラスでセッションを開始する
		/// </summary>
		/// <param name="serverListData">サーバーリスト</param>
		/// <param name="sessionModule"></param>
		/// <param name="sessionClass"></param>
		/// <param name="tcc">通信条件</param>
		/// <returns></returns>
		public static NcSession Connect(ref ServerListData serverListData, string sessionModule, string sessionClass, NcTransferControlCondition tcc)
		{
			// subServerActFlag defaults to false.
			return Connect(ref serverListData, sessionModule, sessionClass, tcc, false);
		}

		/// <summary>
		/// ロードバランスを考慮したサーバーに対して指定のモジュール・クラスでセッションを開始する
		/// </summary>
		/// <param name="serverListData">サーバーリスト</param>
		/// <param name="sessionModule"></param>
		/// <param name="sessionClass"></param>
		/// <param name="tcc">通信条件</param>
		/// <returns></returns>
		public static NcSession Connect(ref ServerListData serverListData, string sessionModule, string sessionClass, NcTransferControlCondition tcc, bool subServerActFlag)
		{
			MethodBase method = MethodBase.GetCurrentMethod();
			// ログ処理
			if (NcLogger.ValidTrace())
			{
				StringBuilder sb = new StringBuilder();
				// Builds a list such as "hostA:80, hostB:81" for the trace log only; it is skipped
				// when trace is off.
				foreach (ConnectionInfo item in serverListData.srvList)
				{
					if (sb.Length > 0)
					{
						sb.Append(", ");
					}
					sb.AppendFormat("{0}:{1}", item.HostName, item.PortNo);
				}
				NcLogger.Trace(method, "[NcNet] Connect({0})", sb.ToString());
			}

			NcSession session = (NcSession)NcManager.NewInstance(sessionModule, sessionClass);
			if (tcc == null)
			{
				tcc = NcTransferControlCondition.GetDefaultInstance(NcTransferControlCondition.BeConnectTarget.ToServer);
			}

			// オブジェクトキャッシュビューの初期化
			NcBaseObjectCacheManager.Initialize();

			try
			{
				NcSoapControlTransferByClientSide soapTransfer = new NcSoapControlTransferByClientSide(session, tcc);
				// The transfer object connects using the whole server list instead of a single
				// host and port.
				soapTransfer.ConnectServer(serverListData, subServerActFlag);
				// This overload stores the server list on the session and does not copy a
				// SessionID as the host and port overloads do.
				session.ServerListData = serverListData;
				return session;
			}
			catch (System.Net.Sockets.SocketException soe)
			{
				if (NcLogger.ValidTrace())
				{
					NcLogger.WriteException("セッション確立に失敗", soe);
				}
				throw new NcNetworkConnectionException(NcMessage.GetMessage("NNW-1102", soe.Message), soe);
			}
			catch (ArgumentException ae)
			{
				if (NcLogger.ValidTrace())
				{
					NcLogger.WriteException("セッション確立に失敗", ae);
				}
				throw new NcNetworkConnectionException(NcMessage.GetMessage("NNW-1147"));
			}
			catch (NcNetworkConnectionException ne)
			{
				if (NcLogger.ValidTrace())
				{
					NcLogger.WriteException("セッション確立に失敗", ne);
				}
				throw ne;
			}
			catch (NcRelayException ne)
			{
				// Relay errors pass through unwrapped and without a trace log, ahead of the
				// catch-all that would turn them into NNW-1148.
				throw ne;
			}
			catch (Exception ex)
			{
				if (NcLogger.ValidTrace())
				{
					NcLogger.WriteException("セッション確立に失敗", ex);
				}
				throw new NcNetworkConnectionException(NcMessage.GetMessage("NNW-1148", ex.Message), ex);
			}
		}
		#endregion
	}
}
