/*
 * Runs a TCP listening server. The constructor reads policy settings and registers packet
 * dispatchers with the server processor. StartService binds on all IPv4 addresses and starts an
 * asynchronous accept loop in which each handled accept arms the next one. Each accepted socket
 * goes to a worker that checks the connection limit, wraps the socket in an NcConnectedPartner
 * with a session ID from NcCommunicationServerManager, and stores it in clientDic along with a
 * per-partner lock object. The sweep and counting methods walk the manager's shared session-ID
 * dictionary under its lock and act only on IDs also present in clientDic, while StopService
 * raises stopFlag first so pending callbacks stop re-arming.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.IO;
using System.Threading;
using Melvato.Common;
using Melvato.Util;
using Melvato.Common.Core;

namespace Melvato.Net
{
	/// <summary>
	/// データ通信サーバクラス
	/// </summary>
	public class NcCommunicationServer : NcObject
	{
		/// <summary>
		/// 同時接続可能な最大セッション接続数
		/// </summary>
		private int maxConnection = 0;

		/// <summary>
		/// 受信で使用するポート番号
		/// </summary>
		private int portNo = 0;

		/// <summary>
		/// サーバ用のソケット
		/// </summary>
		private Socket srvSocket;

		/// <summary>
		/// サーバ処理クラス
		/// </summary>
		private NcServerProcesser nsProcesser = null;

		/// <summary>
		/// 転送制御スレッド条件クラスインスタンス
		/// </summary>
		private NcTransferControlCondition ntCondition = null;

		/// <summary>
		/// 単一接続モードかどうか
		/// </summary>
		protected bool isSingleControlMode;

		/// <summary>
		/// サーバが稼働中かどうか
		/// </summary>
		protected volatile bool isRunning;

		/// <summary>
		/// AcceptCBでThreadPoolを使用するかどうか
		/// </summary>
		private bool isTreadPoolModeUseAcceptCB;

		/// <summary>
		/// サーバの受信機能が有効かどうか
		/// </summary>
		private volatile bool isOperational;

		/// <summary>
		/// Accept受付停止フラグ
		/// </summary>
		private bool stopFlag;

		/// <summary>
		/// サーバイベントを登録するかどうか
		/// </summary>
		public bool EvnetAddFlag
		{
			// Set only once, in the constructor, from /Server/RegistServerEvent; every notice
			// event this class sends is wrapped in a check of this flag.
			get { return evnetAddFlag; }
		}

		/// <summary>
		/// サーバイベントを登録するかどうか
		/// </summary>
		private bool evnetAddFlag = true;

        #region CommunicationServerManagerからCommunicationServerの詳細情報を取得するためのメソッド群


        /// <summary>
        /// 新規接続の際は、NcConnectedPartnerインスタンスを生成し、管理テーブルに登録する
        /// 切断の際は該当のNcConnectedPartnerインスタンスを管理テーブルから削除する
        /// </summary>
        private Dictionary<Int64, NcConnectedPartner> clientDic = new Dictionary<Int64, NcConnectedPartner>();

		/// <summary>
		/// clientDic操作時同期化用オブジェクト
		/// </summary>
		private object clientListLockObj = new object();

		/// <summary>
		/// clientDic.ValueのNcConnectedPartnerインスタンスごとの排他用オブジェクト
		/// </summary>
		private Dictionary<NcConnectedPartner, object> clientLockObjDic = new Dictionary<NcConnectedPartner, object>();
        #endregion

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="port">通信を受け付けるポート番号</param>
        /// <param name="nsp">通信サーバのプロセス内部処理クラス</param>
        public NcCommunicationServer(int port, NcServerProcesser nsp)
		{
			MethodBase cm = MethodBase.GetCurrentMethod();

			//コンフィグから接続可能な同時接続数を取得する。
			maxConnection = NcPolicy.GetValueAsInt("/Communication/Advanced/MaxConnection", 0);
			
			//指定されたポート番号を解析
			portNo = port;
			
			//サーバ実行プロセスにパケット受信(Command)を登録する。
			nsProcesser = nsp;

			// Each dispatcher is given this server instance. The file-transfer dispatcher is added
			// separately below with AddDispatcherToFirst so that it sits ahead of these four.
			nsProcesser.AddDispatcher(new NpdProtocolBase(this));
			nsProcesser.AddDispatcher(new NpdProcessControl(this));
			nsProcesser.AddDispatcher(new NpdCommunicationBase(this));
			nsProcesser.AddDispatcher(new NpdFileControl(this));

			//ファイル転送Dispatcherを先頭に登録する(特定の製品IDでは実行時間を計測しない)
			string productid = NcProperty.GetProperty("Product.ID");
			// Only the Product.ID values "130", "131" and "132" set this to true; any other value
			// leaves it false. Equals is called on productid, so the property must not return null
			// here.
			bool doNotCountExecTime = false;
			if (productid.Equals("130") || productid.Equals("131") || productid.Equals("132")) {
				doNotCountExecTime = true;
			}
			nsProcesser.AddDispatcherToFirst(new NpdFileTransferControl(this, doNotCountExecTime));

			//接続してきたクライアントを認証するメソッドを初期化。
			AuthenticationConnectedPartnerMethod = null;

			//自分自身をServerProccesserへ登録
			nsProcesser.CommunicationServer = this;

			//遠隔操作は初期状態では無効にする
			IsRemoteOperationOfProcessControl = false;
			IsRemoteOperationOfFileControl = false;

            // Receiving starts disabled. Setting IsOperational to true later is a false-to-true
            // change, so it also sends the "enabled" notice.
            isOperational = false;

			// Defaults to true when the policy key is absent, so notice events are sent unless the
			// policy turns them off.
			evnetAddFlag = NcPolicy.GetValueAsBool("/Server/RegistServerEvent", true);
			// キャッシュマネージャの初期化
			NcBaseObjectCacheManager.Initialize();

			// デフォルトは、サーバにデータ・ファイルを送信する転送条件設定
			ntCondition = new NcTransferControlCondition(NcTransferControlCondition.BeConnectTarget.ToServer);

			//AcceptCBコールバックで処理で使用するスレッドのモードを設定する。
			if (NcPolicy.GetValueAsBool("/Server/AcceptCB_TreadPoolMode", false))
			{
				//スレッドモード固定値として使用する
				NcLogger.Information(cm, "ThreadMode(Accept)=ThreadPool");
				// The policy setting is checked first and overrides the OS check. Either true
				// branch makes StartReceiver queue work on the ThreadPool instead of calling
				// NcManager.RunThread.
				isTreadPoolModeUseAcceptCB = true;
			} else if (Environment.OSVersion.Version.Major <= 5)
			{
				//OSがWinXP以下の場合は、自動的にThreadPoolモードを使用するので注意！
				//通常スレッドモードの非同期Acceptでごく稀に複数スレッドのAcceptが発生してしまうため、OS判別により自動で切り替える
				NcLogger.Information(cm, "ThreadMode(Accept)=ThreadPool");
				// An OS major version of 5 or lower also selects thread-pool mode, even though the
				// policy default is false.
				isTreadPoolModeUseAcceptCB = true;
			} else
			{
				//通常のスレッドモードを使用する
				NcLogger.Information(cm, "ThreadMode(Accept)=Thread");
			}
		}

		/// <summary>
		/// AcceptCB排他用オブジェクト
		/// </summary>
		private Object _lockAccept = new object();

        /// <summary>
        /// 単一接続モードを有効にする
        /// 新たにクライアントが接続しようとしてきた際に接続を拒否する
        /// </summary>
        public void SetEnableSingleControlMode()
		{
			// Nothing in this class clears the flag. It reaches each NcConnectedPartner through
			// its constructor, so only partners created after this call receive true.
			isSingleControlMode = true;
		}


		/// <summary>
		/// NetCrawlerのサーバ機能を開始する処理
		/// </summary>
		public void StartService()
		{
			MethodBase cm = MethodBase.GetCurrentMethod();
			// Declared outside the try block so the SocketException handler can log the address
			// and port when binding fails.
			IPEndPoint ipep = null;
			try
			{
				// 分割した一つのブロックの最大サイズを変更して送受信する
				int maxContBuffer = NcPolicy.GetValueAsInt("/Communication/Advanced/MaxFileTransContBuffer", 1);
				int maxBufferNum = NcPolicy.GetValueAsInt("/Communication/Advanced/MaxFileTransBufferPoolNum", 100);
				// The transfer buffer pool is configured before the socket exists. The defaults
				// are 1 and 100 when the policy keys are missing.
				NcByteDataManager.Setup(maxContBuffer, maxBufferNum);

				NcLogger.Debug(cm, "[NcNet] サーバ機能 サーバソケットを初期化 {0},{1},{2},{3},{4}", AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp, IPAddress.Any, portNo);
				// IPv4 TCP only. IPAddress.Any below binds every local IPv4 interface on portNo.
				srvSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
				// Socketクローズ時にSend/Receiveバッファにのこったデータがあっても、即破棄する
				LingerOption ling = new LingerOption(false, 1);
				// LingerOption(false, 1) and DontLinger both turn lingering off, so Close does not
				// wait for unsent data. The 1-second time has no effect while lingering is
				// disabled.
				srvSocket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.Linger, ling);
				srvSocket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.DontLinger, true);
				// ソケットバインドで使う接続先ポート番号がTIME_WAIT状態でも、ソケットアドレスを再利用する。
				srvSocket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);

				//受付元のポートをバインドさせる
				ipep = new IPEndPoint(IPAddress.Any, portNo);
				NcLogger.Trace(cm, "[NcNet] サーバ機能 サーバソケットをバインド {0},{1}", ipep, 32);
				// A bind failure raises SocketException, which the first catch logs with the
				// endpoint and rethrows as NcNetworkFatalException.
				srvSocket.Bind(ipep);

				//クライアント、コンソール用受け付けソケットを登録する。
				NcLogger.Trace(cm, "[NcNet] サーバ機能  サーバ管理へ登録を開始します。NcCommunicationServerManager.StartCommunicationServerManager");
				// Registration with the manager happens before Listen and BeginAccept, so the
				// server is registered before any client can be accepted.
				NcCommunicationServerManager.StartCommunicationServerManager(this);

				//ソケットを受付待ちの状態に設定する
				srvSocket.Listen(NcPolicy.GetValueAsInt("/Communication/Advanced/ReceiveBackLog", 64));

				// LocalEndPoint gives the actual bound endpoint. If portNo is 0, the OS picks the
				// port and that port is logged here.
				IPEndPoint localEp = (IPEndPoint)srvSocket.LocalEndPoint;
				NcLogger.Trace(cm, "[NcNet] サーバ機能  {0}:{1} で受信待ちを開始します。", localEp.Address.ToString(), localEp.Port);

				//コネクション待ちを開始する。
				isRunning = true;
				// isRunning must already be true, because BeginAccept returns without accepting
				// while it is false.
				BeginAccept();
			}
			catch (SocketException e)
			{
				NcLogger.WriteException("サーバ機能 初期化に失敗しました。", e);
				if (ipep != null)
				{
					NcLogger.Error((MethodBase)null, "ソケットの初期化情報:{0}({1})のソケットの初期化が失敗", ipep.Address, ipep.Port);
				}
				// Both handlers wrap the cause in NcNetworkFatalException with message NNW-1122,
				// so callers see one exception type whether the failure came from the socket, the
				// buffer setup or the manager.
				throw new NcNetworkFatalException(NcMessage.GetMessage("NNW-1122"), e);
			}
			catch (Exception e)
			{
				NcLogger.WriteException("サーバ機能 初期化に失敗しました。", e);
				throw new NcNetworkFatalException(NcMessage.GetMessage("NNW-1122"), e);
			}
		}

		/// <summary>
		/// サーバを停止します
		/// </summary>
		public void StopService()
		{
			// The order matters. stopFlag is raised first so that any BeginAccept or AcceptCB
			// running now returns early instead of re-arming. Then partners are stopped, the
			// manager registration is removed, and the listening socket is closed last.
			MethodBase cm = MethodBase.GetCurrentMethod();

			//停止処理を開始
			NcLogger.Trace(cm, "[NcNet] サーバ機構：停止を実行します。");

			//Accept受付停止
			stopFlag = true;

			if (evnetAddFlag)
			{
				NetUtil.SendNoticeEvent(NcNoticeMessage.NoticeLevel.Information, 2009, NcMessage.GetMessage("NNW-1139"));
			}
			//続行中の処理があるかもしれないので、1秒待つ。
			ThreadUtil.Sleep(1000);

			//接続中のクライアントの転送処理を停止する。
			CloseAllClient();

			//クライアント、コンソール用受け付けソケットを登録を解除する。
			NcCommunicationServerManager.StopCommunicationServerManager(this);

			//ソケットをクローズ
			try
			{
				int timeout = 5;
				// Socket.Close(int) takes its timeout in seconds.
				srvSocket.Close(timeout);
				NcLogger.Information(cm, "[NcNet] サーバ機構：停止しました。");
			}
			catch (Exception e)
			{
				NcLogger.WriteException("サーバソケットのクローズ処理中にエラーが発生", e);
			}
			// srvSocket is set to null even when Close threw. BeginAccept, AcceptCB and the
			// information-string methods check for null before using it.
			srvSocket = null;
			// Cleared last. With srvSocket null, ToInformationString picks NNW-4068 or NNW-4069
			// based on this flag.
			isRunning = false;
		}

		/// <summary>
		/// クライアント受信待ち開始
		/// </summary>
		private void BeginAccept()
		{
			// stopFlag is only ever set to true in this class, so after StopService this instance
			// never accepts again.
			if (stopFlag)
			{
				return;
			}
			MethodBase cm = MethodBase.GetCurrentMethod();
			// This block only checks state and logs. The empty catch keeps a logging failure from
			// preventing the accept attempt below.
			try
			{
				if (srvSocket == null)
				{
					NcLogger.Warning(cm, "[NcNet] サーバ機能 Accept()を中断します。");
					return;
				}

				if (!isRunning)
				{
					NcLogger.Warning(cm, "[NcNet] サーバ機能 Accept()を実行できません。");
					return;
				}
				NcUtilLogger.Trace(cm, "[NcNet] サーバ機能 非同期 Accept() を開始");
			}
			catch (Exception)
			{
			}

			//ソケットのAccept受付
			try
			{
				// The listening socket is passed as the state object, and AcceptCB reads it back
				// from AsyncState for EndAccept. If the accept completes synchronously, AcceptCB
				// runs on this same thread.
				srvSocket.BeginAccept(new AsyncCallback(AcceptCB), srvSocket);
			}
			catch (Exception e)
			{
				// During shutdown, failures such as calls on an already closed socket are ignored.
				// Otherwise the failure is logged, the log is flushed, and a fatal exception is
				// thrown to whoever called BeginAccept, which may be AcceptCB.
				if (!stopFlag)
				{
					NcLogger.WriteException("サーバ機能：受信待ちに失敗しました。", e);
					NcLogger.Flush();
					throw new NcNetworkFatalException(NcMessage.GetMessage("NNW-1122"), e);
				}
			}
		}

		/// <summary>
		/// ソケット受信待ち完了コールバック
		/// </summary>
		/// <param name="ar">データソース</param>
		private void AcceptCB(IAsyncResult ar)
		{
			// Checked before taking _lockAccept so that a callback completing after StopService
			// does no work and does not re-arm.
			if (stopFlag)
			{
				return;
			}

			// The lock processes accepts one at a time, and BeginAccept is re-armed while the lock
			// is still held. A synchronous completion re-enters this method on the same thread,
			// and Monitor locks are reentrant, so it does not block itself.
			lock (_lockAccept)
			{
				MethodBase cm = MethodBase.GetCurrentMethod();
				// Every early return in this block skips the BeginAccept call at the end, so the
				// accept loop stops there.
				if (srvSocket == null)
				{
					NcLogger.Information(cm, "[NcNet] サーバ機能 AcceptCB()が実行できない状態のため中断します。");
					return;
				}

				if (srvSocket == null)
				{
					NcLogger.Warning(cm, "[NcNet] サーバ機能 AcceptCB()を中断します。");
					return;
				}

				if (!isRunning)
				{
					NcLogger.Warning(cm, "[NcNet] サーバ機能 AcceptCB()を実行できません。");
					return;
				}

				Socket ListenSocket = (Socket)ar.AsyncState;
				try
				{
					// EndAccept returns the newly connected client socket. If the listening socket
					// has been closed it throws, and the exception falls to the catch blocks
					// below.
					Socket socket = ListenSocket.EndAccept(ar);
					NetUtil.NcTrace(cm, this, "クライアント接続要求: {0}:{1} => {2}:{3}",
						IPAddress.Parse(((IPEndPoint)socket.RemoteEndPoint).Address.ToString()),
						((IPEndPoint)socket.RemoteEndPoint).Port.ToString(),
						IPAddress.Parse(((IPEndPoint)socket.LocalEndPoint).Address.ToString()),
						((IPEndPoint)socket.LocalEndPoint).Port.ToString()
					);

					// Socketクローズ時にSend/Receiveバッファにのこったデータがあっても、即破棄する
					LingerOption ling = new LingerOption(false, 1);
					// The client socket gets the same no-linger settings as the listening socket.
					// NoDelay disables Nagle batching, so small packets are sent at once.
					socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.Linger, ling);
					socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.DontLinger, true);
					// 送信を遅延させない
					socket.NoDelay = true;
					// From here the connection-limit check and partner setup are handed to
					// StartReceiver, which chooses thread-pool or thread mode.
					StartReceiver(socket);
				}
				catch (SocketException se)
				{
					NcLogger.Error(cm, "[NcNet] セッション確立でソケットエラーが発生({0})：{1} {2}",
						se.SocketErrorCode, StringUtil.GetClassName(se), se.Message);
				}
				catch (Exception e)
				{
					NcLogger.Error(cm, "[NcNet] セッション確立でエラーが発生：{0} {1}",
						StringUtil.GetClassName(e), e.Message);
					if (NcLogger.ValidDebug())
					{
						NcLogger.WriteException(e);
					}
				}
				// Re-armed after both success and failure, so a single bad connection does not end
				// the accept loop.
				BeginAccept();
			}
		}

		/// <summary>
		/// 情報文字列
		/// </summary>
		/// <returns>情報文字列</returns>
		public string ToInformationString()
		{
			// With no socket (never started, or stopped), only the configured port and a message
			// chosen by isRunning are reported.
			if (srvSocket == null)
			{
				return StringUtil.Format("ServerPort={0} {1}",
					portNo,
					(isRunning) ? NcMessage.GetMessage("NNW-4068") : NcMessage.GetMessage("NNW-4069"));
			}

			IPEndPoint ep = (IPEndPoint)srvSocket.LocalEndPoint;
			// While running, the bracket shows the agent count followed by all connected sessions.
			// For example, 3 agents among 5 connected sessions gives "[3/5]".
			if (isRunning)
			{
				return StringUtil.Format("{0}:{1} {2} [{3}/{4}]",
					ep.Address.ToString(), ep.Port, NcMessage.GetMessage("NNW-4070"), GetActiveAgentCount(), GetActiveAllSessionCount());
			}
			return StringUtil.Format("{0}:{1} {2}",
				ep.Address.ToString(), ep.Port, NcMessage.GetMessage("NNW-4071"));
		}

		/// <summary>
		/// 最小情報文字列
		/// </summary>
		/// <returns>最小情報文字列</returns>
		public string ToInformationMiniString()
		{
			if (srvSocket == null)
			{
				return StringUtil.Format("Port={0}", portNo);
			}

			IPEndPoint ep = (IPEndPoint)srvSocket.LocalEndPoint;
			return StringUtil.Format("{0}:{1}", ep.Address.ToString(), ep.Port);
		}

		/// <summary>
		/// サーバが稼働可能かどうか
		/// </summary>
		public bool IsOperational
		{
			get { return isOperational; }
			// Notices are sent only on transitions. False to true sends event 2003 at Information
			// level, true to false sends event 2004 at Warning level, and setting the same value
			// again only logs.
			set
			{
				MethodBase cm = MethodBase.GetCurrentMethod();
				NcLogger.Trace(cm, "IsOperational get call");
				if (!isOperational && value)
				{
					if (evnetAddFlag)
					{
						NetUtil.SendNoticeEvent(NcNoticeMessage.NoticeLevel.Information, 2003, NcMessage.GetMessage("NNW-1140"));
					}
					NcLogger.Information(cm, "サーバ機構の受信機能が「有効」になりました。");
				}
				else if (isOperational && !value)
				{
					if (evnetAddFlag)
					{
						NetUtil.SendNoticeEvent(NcNoticeMessage.NoticeLevel.Warning, 2004, NcMessage.GetMessage("NNW-1141"));
					}
					NcLogger.Information(cm, "サーバ機構の受信機能が「無効」になりました。");
				}
				else
				{
					NcLogger.Information(cm, "サーバ機構の受信機能が変更「{0}」されました。", value);
				}
				// Assigned after the checks, because the checks compare the incoming value against
				// the old one.
				isOperational = value;
			}
		}
		/// <summary>
		/// コンソール、エージェントからサーバにファイル処理の制御操作での遠隔操作を行うかどうか
		/// </summary>
		public bool IsRemoteOperationOfFileControl { get; set; }

		/// <summary>
		/// コンソール、エージェントからサーバにプロセス制御操作での遠隔操作を行うかどうか
		/// </summary>
		public bool IsRemoteOperationOfProcessControl { get; set; }

		/// <summary>
		/// サーバ実行プロセスを取得する用のメソッド
		/// </summary>
		public NcServerProcesser Processer
		{
			get { return nsProcesser; }
		}

		/// <summary>
		/// 転送制御条件クラスインスタンスを取得する用のメソッド
		/// </summary>
		public NcTransferControlCondition TransferControlCondition
		{
			get { return ntCondition; }
			// Replacing the condition affects later users. The constructor's default targets
			// ToServer.
			set	{ ntCondition = value; }
		}

		/// <summary>
		/// スレッドモード　Thread/ThreadPool の切り替え
		/// </summary>
		/// <param name="socketObj"></param>
		private void StartReceiver(object socketObj)
		{
			// The mode is fixed in the constructor. Both paths pass the accepted Socket as the
			// single argument to StartReceiverThread.
			if (isTreadPoolModeUseAcceptCB)
			{
				ThreadPool.QueueUserWorkItem(new WaitCallback(StartReceiverThread), socketObj);
			} else
			{
				NcManager.RunThread("StartReceiverThread", new ParameterizedThreadStart(StartReceiverThread), socketObj);
			}
		}

		/// <summary>
		/// サーバの最大接続数を超過しているか判定するメソッド
		/// </summary>
		/// <returns>最大接続数を超過していない場合は正常応答、超過している場合はエラー応答</returns>
		private NcResponse ConfirmMaxConnection()
		{
			// The count comes from NcCommunicationServerManager, not from this instance's
			// clientDic.
			int connectCount = NcCommunicationServerManager.GetAllSessionCount();
			// A maxConnection of 0 means no limit. With maxConnection 10, a count of 10 passes
			// with payload "false", while a count of 11 returns an error response with payload
			// "true". A negative setting rejects every connection, because a non-negative count is
			// never at or below it.
			if (maxConnection == 0)
			{
				//0の場合は接続数制限なし
				return new NcResponse(true, 0, new NcStringData(Boolean.FalseString.ToLower()));
			} else if (maxConnection >= connectCount)
			{
				//最大接続数以内の場合：true
				return new NcResponse(true, 0, new NcStringData(Boolean.FalseString.ToLower()));
			}
			else
			{
				//最大接続数を超過している場合：false
				return new NcResponse(false, 0, new NcStringData(Boolean.TrueString.ToLower()));
			}
		}

		/// <summary>
		/// クライアントへのデータ送受信処理の実行を開始するメソッド
		/// </summary>
		/// <param name="socketObj">接続してきたクライアントのSocketオブジェクト</param>
		private void StartReceiverThread(object socketObj)
		{
			// StartReceiver always passes an accepted Socket, so the as-cast is not expected to
			// give null.
			Socket socket = socketObj as Socket;

			NcResponse isMaxConnection = ConfirmMaxConnection();

			// Over the limit, a partner with session ID 0 is built only to send the error
			// response. It is never added to clientDic.
			if (isMaxConnection.IsError())
			{
				NcLogger.Warning((MethodBase)null, "接続数が最大に達したため、クライアントへのデータ送受信処理の実行を開始する処理が実施できませんでした。");
				NcConnectedPartner errNcp = new NcConnectedPartner(socket, this, 0, isSingleControlMode);
				errNcp.TransferFailConfMaxConnection(isMaxConnection);
			} else
			{
				try
				{
					Int64 newSessionIdInt64 = NcCommunicationServerManager.NewSessionID();
					NcConnectedPartner ncp = new NcConnectedPartner(socket, this, newSessionIdInt64, isSingleControlMode);

					NcLogger.Trace((MethodBase)null, "NcConnectedpartner Create!! SessionId={0} Socket={1} ncp={2}", newSessionIdInt64, socket.Handle, ncp.ToString());

					// Transfer processing starts before the partner is added to clientDic. Until
					// the add below, GetPartner and the sweeps cannot find this session.
					ncp.StartTransferProcessing();

					object partnerLockObj;
					lock (clientListLockObj)
					{
						// A duplicate session ID makes Dictionary.Add throw ArgumentException,
						// which is handled by the general catch below.
						clientDic.Add(newSessionIdInt64, ncp);
					}
					// The lock object is taken from the pool outside clientListLockObj. Between
					// the two adds, the partner is in clientDic without a lock object, and the
					// sweeps skip partners that have none.
					partnerLockObj = NcObjectPoolManager.PopObject();
					lock (clientListLockObj)
					{
						clientLockObjDic.Add(ncp, partnerLockObj);
					}
					
					if (evnetAddFlag)
					{
						// Sent as an internal notice with event 2001 and the partner's connection
						// string, and only after both dictionaries hold the partner.
						NetUtil.SendInternalNoticeEvent(NcNoticeMessage.NoticeLevel.Information, 2001, NcMessage.GetMessage("NNW-1096", ncp.ClientInfo.ToConnectionString()));
					}
				}
				catch (SocketException se)
				{
					// Failures are logged and the worker ends. Nothing is rethrown to the accept
					// loop.
					NcLogger.Error((MethodBase)null, "[NcNet] セッション確立でソケットエラーが発生({0})：{1} {2}",
					se.SocketErrorCode, StringUtil.GetClassName(se), se.Message);
				}
				catch (Exception e)
				{
					NcLogger.WriteException(e);
					NcLogger.Error((MethodBase)null, "[NcNet] セッション確立でエラーが発生：{0} {1}",
						StringUtil.GetClassName(e), e.Message);
					if (NcLogger.ValidDebug())
					{
						NcLogger.WriteException(e);
					}
				}
			}
		}

		/// <summary>
		/// クライアントに接続時に認証コードを発行するデリゲート通信用変数
		/// </summary>
		public AuthenticationConnectedPartner AuthenticationConnectedPartnerMethod { get; set; }

		/// <summary>
		/// クライアントとの通信を停止する処理
		/// </summary>
		/// <param name="sessionID">セッションID</param>
		public void StopReceiver(Int64 sessionID)
		{
			MethodBase cm = MethodBase.GetCurrentMethod();

			//通信クラスを停止
			NcConnectedPartner ncp = GetPartner(sessionID);
			if (ncp == null)
			{
				//すでに切断しているので、それ以上の処理は行わない
				NcLogger.Warning(cm, "[NcNet] 切断処理を依頼されたが該当のクライアントが存在しない。(SessionID={0})", sessionID);
				return;
			}
			NcLogger.Trace(cm, "[NcNet] クライアント({0})との受信を停止", ncp.ClientInfo.ToClientInfoString());

			try
			{
				// If any link in this chain is null, the method returns here and skips
				// ReleseDisconnectedClientBySessionId, so the session stays in both dictionaries.
				if (ncp.nctServerSide == null || ncp.nctServerSide.ndReceiver == null || ncp.nctServerSide.ndReceiver.ReceiveState == null)
				{
					return;
				}
				if (ncp.nctServerSide.ndReceiver.ReceiveState.recvStoredBuffer != null)
				{
					// The stored receive buffer is disposed and set to null before the server-side
					// transfer object is disposed.
					ncp.nctServerSide.ndReceiver.ReceiveState.recvStoredBuffer.Dispose();
					ncp.nctServerSide.ndReceiver.ReceiveState.recvStoredBuffer = null;
				}
				ncp.nctServerSide.Dispose();
				// If Dispose throws, the empty catch skips this state change, but the session is
				// still removed below.
				ncp.ClientInfo.State = NcConnectedPartnerInfo.ConnectionState.Disconnected;
			}
			catch (Exception)
			{
			}

			//クライアントの管理情報から、切断したクライアントを排除する
			ReleseDisconnectedClientBySessionId(sessionID);
		}

		/// <summary>
		/// すべてのクライアントを閉じる
		/// </summary>
		public void CloseAllClient()
		{
			// clientListLockObj is held while StopTransferProcessing runs on each partner. Entries
			// remain in clientDic, because removal happens in the sweep and per-session methods.
			// An exception from one partner is swallowed so the rest are still stopped.
			lock (clientListLockObj)
			{
				if (clientDic != null)
				{
					foreach (NcConnectedPartner ncp in clientDic.Values)
					{
						try
						{
							if (ncp != null)
							{
								ncp.StopTransferProcessing();
							}
						}
						catch { }
					}
				}
			}
		}

		/// <summary>
		/// 切断された通信クライアントを排除する
		/// </summary>
		public void ReleseDisconnectedClient()
		{
			NcLogger.Trace((MethodBase)null, "[NcNet] ReleseDisconnectedClient start");

			//まず初めに切れているクライアントを見つける
			Dictionary<long, NcConnectedPartner> closedNCPDic = new Dictionary<long, NcConnectedPartner>();
			// Sweeps iterate the manager's SessionIdDic under its lock and look up clientDic
			// under clientListLockObj. The manager's dictionary may hold session IDs from other
			// servers, so only keys also present in clientDic are handled.
			lock (NcCommunicationServerManager.SessionIdDicLockObj)
			{
				foreach (long key in NcCommunicationServerManager.SessionIdDic.Keys)
				{
					NcConnectedPartner ncp = null;
					object partnerLockObj = null;
					// clientListLockObj is held only for the two lookups and released before the
					// partner lock is taken. The lock order is manager lock, then list lock, then
					// partner lock.
					lock (clientListLockObj)
					{
						if (clientDic.TryGetValue(key, out ncp) && ncp != null)
						{
							clientLockObjDic.TryGetValue(ncp, out partnerLockObj);
						}
					}
					if (ncp != null)
					{
						try
						{
							if (partnerLockObj != null)
							{
								lock (partnerLockObj)
								{
									// Only partners already marked Disconnected, for example by
									// StopReceiver or ReleseInvalidClient, are collected.
									// Connected partners are left alone.
									if (ncp.ClientInfo != null && ncp.ClientInfo.State == NcConnectedPartnerInfo.ConnectionState.Disconnected)
									{
										NcLogger.Trace((MethodBase)null, "[NcNet] ReleseDisconnectedClient SessionId={0}", ncp.ClientInfo.SessionID);
										try
										{
											// Errors from stopping or clearing are swallowed, so
											// the partner is still queued for removal.
											ncp.StopTransferProcessing();
											ncp.Clear();
										}
										catch { }
										if (!closedNCPDic.ContainsKey(key))
										{
											closedNCPDic.Add(key, ncp);
										}
									}
								}
							}
						}
						catch
						{
						}
					}
				}
			}

			//切断されたクライアントを管理情報から除去する
			if (closedNCPDic.Count > 0)
			{
				// Each removal takes clientListLockObj on its own. Dictionary.Remove on a missing
				// key returns false rather than throwing.
				foreach (KeyValuePair<Int64, NcConnectedPartner> item in closedNCPDic)
				{
					lock (clientListLockObj)
					{
						try
						{
							clientDic.Remove(item.Key);
						}
						catch (Exception) { }
						try
						{
							if (item.Value != null)
							{
								clientLockObjDic.Remove(item.Value);
							}
						}
						catch (Exception) { }
					}
				}

				// The manager's dictionary is changed only after the scan, because removing
				// entries while enumerating its keys above would break the foreach.
				lock (NcCommunicationServerManager.SessionIdDicLockObj)
				{
					foreach (Int64 key in closedNCPDic.Keys)
					{
						if (NcCommunicationServerManager.SessionIdDic.ContainsKey(key))
						{
							NcCommunicationServerManager.SessionIdDic.Remove(key);
						}
					}
				}
			}
			NcLogger.Trace((MethodBase)null, "[NcNet] ReleseDisconnectedClient 接続オブジェクトの除去件数={0} 全接続オブジェクトの件数={1}", closedNCPDic.Count, clientDic.Count);

			closedNCPDic.Clear();

			NcLogger.Trace((MethodBase)null, "[NcNet] ReleseDisconnectedClient end");
		}

		/// <summary>
		/// 指定されたセッションIDに基づいて、切断された通信クライアントを排除する
		/// </summary>
		/// <param name="sessionId">セッションID</param>
		public void ReleseDisconnectedClientBySessionId(long sessionId)
		{
			// Unlike the sweeps, this method takes clientListLockObj and then the manager lock one
			// after the other, never nested.
			NetUtil.NcTrace(null, this, "[NcNet] ReleseDisconnectedClientBySessionId start sessionId={0}", sessionId);

			lock (clientListLockObj)
			{
				if (clientDic.ContainsKey(sessionId) == true)
				{
					NcLogger.Information((MethodBase)null, "[NcNet] sessionId={0}に対応するコネクションが切断されているので、対応するサーバリソースを解放します。", sessionId);

					//切断されたクライアントを管理情報から除去する
					NcConnectedPartner closedNCP = clientDic[sessionId];
					clientDic.Remove(sessionId);
					if (clientLockObjDic.ContainsKey(closedNCP))
					{
						clientLockObjDic.Remove(closedNCP);
					}

					// The partner is disposed while the list lock is held, and its ClientInfo is
					// set to null, so any code still holding the reference sees null info.
					closedNCP.Dispose();
					closedNCP.ClientInfo = null;
					closedNCP = null;
				}
			}

			lock (NcCommunicationServerManager.SessionIdDicLockObj)
			{
				try
				{
					// This removal runs even when clientDic had no entry, so a manager entry left
					// over from this server is still cleared.
					NcCommunicationServerManager.SessionIdDic.Remove(sessionId);
				} catch (Exception)
				{
					NetUtil.NcTrace(null, this, "[NcNet] NcCommunicationServerManager.SessionIdDic remove faile. sessionId={0}", sessionId);
				}
			}
			NetUtil.NcTrace(null, this, "[NcNet] ReleseDisconnectedClient end");
		}

		/// <summary>
		/// 使用できないクライアントを解放する処理
		/// </summary>
		public void ReleseInvalidClient()
		{
			//強制切断時間(分) 0以下は強制切断しない
			float forcedDisconnectTime_Connector = NcPolicy.GetValueAsInt("/Server/ClientForcedDisconnectTime", 15);
			// The values are minutes, read as ints and held as floats. A value of 0 or less
			// disables forced disconnection for that class. The defaults are 15 for connectors, 5
			// for agents and 3 for unknown clients.
			float forcedDisconnectTime_Agent = NcPolicy.GetValueAsInt("/Server/ClientForcedDisconnectTimeOfAgent", 5);
			float forcedDisconnectTime_Unknown = NcPolicy.GetValueAsInt("/Server/ClientForcedDisconnectTimeOfUnknown", 3);

			// Two-phase pass. The first loop records timed-out main sessions and collects every
			// non-main partner, and the second loop marks the sub-sessions of those main sessions.
			List<long> timeoutSessions = new List<long>();
			List<NcConnectedPartner> closedSessions = new List<NcConnectedPartner>();
			lock (NcCommunicationServerManager.SessionIdDicLockObj)
			{
				foreach (long key in NcCommunicationServerManager.SessionIdDic.Keys)
				{
					if (clientDic.ContainsKey(key))
					{
						try
						{
							NcConnectedPartner ncp = clientDic[key];
							if (clientLockObjDic.ContainsKey(ncp))
							{
								// The per-partner lock is held while the state is read and
								// changed. A partner without a lock object, such as one in the
								// middle of registration, is skipped.
								lock (clientLockObjDic[ncp])
								{
									// Only Connected main sessions are checked for timeout.
									if (ncp.ClientInfo != null && ncp.ClientInfo.IsMainSession() && ncp.ClientInfo.State == NcConnectedPartnerInfo.ConnectionState.Connected)
									{
										//クライアント分類ごとに強制切断時間を決める。
										float forcedTime = -1.0f;
										if (ncp.ClientInfo.Classification == NcConnectedPartnerClassification.Agent)
										{
											forcedTime = forcedDisconnectTime_Agent;
										}
										else if (
											ncp.ClientInfo.Classification == NcConnectedPartnerClassification.Console ||
											ncp.ClientInfo.Classification == NcConnectedPartnerClassification.Server ||
											ncp.ClientInfo.Classification == NcConnectedPartnerClassification.ServerManager ||
											ncp.ClientInfo.Classification == NcConnectedPartnerClassification.ChildServer ||
											ncp.ClientInfo.Classification == NcConnectedPartnerClassification.Tool
										)
										{
											forcedTime = forcedDisconnectTime_Connector;
										}
										else //Classification.Unknown
										{
											forcedTime = forcedDisconnectTime_Unknown;
										}

										if (forcedTime > 0.0f)
										{
											NcConnectedPartnerInfo connectedPartnerInfo = ncp.ClientInfo;

											// For example, an Agent with the default of 5 whose
											// last access was 6.2 minutes ago qualifies, because
											// 6.2 > 5.
											if (connectedPartnerInfo.GetElapsedTimeFromLastAccessTime().TotalMinutes > forcedTime)
											{
												// A partner whose ControlTransfer is null, or that
												// has a pending request, is not disconnected and is
												// only traced.
												if (ncp.ControlTransfer != null && ncp.ControlTransfer.HasRequest == false)
												{    // リクエストの受付によるロックが外れている場合に切断
													NcLogger.Information(MethodBase.GetCurrentMethod(), "ReleseInvalidClient() Disconnected (SID={0})", key);
													// This only changes the state. The actual stop and
													// removal happen in a later ReleseDisconnectedClient
													// sweep.
													connectedPartnerInfo.State = NcConnectedPartnerInfo.ConnectionState.Disconnected;

													//メインのセッションIDを記憶しておく。で、
													//二つ目のループで、対応するサブのセッションIDを持つクライアント情報をすべて切断する。
													timeoutSessions.Add(connectedPartnerInfo.SessionID);
												}
												else
												{
													NcLogger.Trace(MethodBase.GetCurrentMethod(), "ReleseInvalidClient() HasRequest (SID={0})", key);
												}
											}
										}
									}
									else if (ncp.ClientInfo == null)
									{
										NcLogger.Warning((MethodBase)null, "ReleseInvalidClinet() ClientInfo is null. (SID={0})", key);
									}
									else if (ncp.ClientInfo.IsMainSession() == false)
									{
										// Every non-main partner is collected regardless of its
										// state. Matching to timed-out main sessions happens in
										// the second loop.
										closedSessions.Add(ncp);
									}
								}
							}
						}
						catch (KeyNotFoundException)
						{
						}
					}
				}
			}

			//一つ目のループで切断と判定してコネクションのタイムアウト判定のフラグを立てたので、
			//タイムアウトしたコネクションのサブのコネクションもすべて切断状態にする
			foreach (long sessionId in timeoutSessions)
			{
				try
				{
					// Sub-sessions are matched on MainSessionID equal to the timed-out main ID.
					foreach (NcConnectedPartner closedNcp in closedSessions.FindAll(
						delegate(NcConnectedPartner target)
						{
							// If a collected partner's ClientInfo has since become null, the
							// exception is swallowed, and the rest of the sub-sessions for that
							// main ID are left unchanged.
							return target.ClientInfo.MainSessionID == sessionId;
						})
					)
					{
						// If the partner was removed from clientLockObjDic in the meantime, this
						// lookup throws, and the catch moves on to the next main ID.
						lock (clientLockObjDic[closedNcp])
						{
							closedNcp.ClientInfo.State = NcConnectedPartnerInfo.ConnectionState.Disconnected;
						}
					}
				}
				catch (Exception) { }
			}
		}

		/// <summary>
		/// 指定されたメインのセッションIDを持っているクライアントの有無を返すメソッド
		/// </summary>
		/// <param name="sid">セッションID</param>
		/// <returns></returns>
		private bool HasClientOfMainSessionID(long sid)
		{
			// Returns true only when the entry stored under sid is a non-main partner whose
			// MainSessionID equals sid itself. For example, key 7 holding a sub-session with
			// MainSessionID 7 returns true, while a main session or a null entry returns false.
			try
			{
				if (clientDic.ContainsKey(sid))
				{
					NcConnectedPartner closedNcp = clientDic[sid];
					if (closedNcp == null || closedNcp.ClientInfo == null)
					{
						return false;
					}
					else if (closedNcp.ClientInfo.IsMainSession())
					{
						return false;
					}
					else if (closedNcp.ClientInfo.MainSessionID == sid)
					{
						return true;
					}
				}
			}
			catch (Exception) { }
			return false;
		}

		/// <summary>
		/// 指定されたセッションIDを持っているクライアントのNcConnectedPartnerインスタンスを返すメソッド
		/// </summary>
		/// <param name="sessionID">セッションID</param>
		/// <returns>指定されたセッションIDを持っているクライアントのNcConnectedPartnerインスタンス</returns>
		public NcConnectedPartner GetPartner(long sessionID)
		{
			try
			{
				// Reads clientDic without taking clientListLockObj.
				if (clientDic.ContainsKey(sessionID))
				{
					return clientDic[sessionID];
				}
			}
			catch (Exception exc)
			{
				NcLogger.WriteException(exc);
				throw exc;
			}
			NcLogger.Error((MethodBase)null, "sessionID={0}に対応するNcConnectedPartnerが存在しません", sessionID);
			return null;
		}

		/// <summary>
		/// 接続しているクライアントの情報を出力する
		/// </summary>
		public void TraceConnectedPartnerInfo()
		{
			try
			{
				// Iterates without a lock. Exceptions, such as the collection being changed during
				// iteration, are swallowed, so the output may be partial.
				foreach (NcConnectedPartner clientValu in clientDic.Values)
				{
					if (clientValu.ClientInfo != null)
					{
						clientValu.ClientInfo.Describe();
					}
				}
			}
			catch (Exception) { }
		}

		/// <summary>
		/// 接続しているクライアントの情報リストを返すメソッド
		/// </summary>
		/// <returns>接続しているクライアント情報リスト</returns>
		public List<NcConnectedPartnerInfo> GetConnectedPartnerInfoList()
		{
			// A new list is built under the lock, but it holds the live ClientInfo objects, not
			// copies.
			lock (clientListLockObj)
			{
				List<NcConnectedPartnerInfo> connectedPartnerInfoList = new List<NcConnectedPartnerInfo>();
				foreach (NcConnectedPartner clientValu in clientDic.Values)
				{
					if (clientValu.ClientInfo != null)
					{
						connectedPartnerInfoList.Add(clientValu.ClientInfo);
					}
				}
				return connectedPartnerInfoList;
			}
		}

		/// <summary>
		/// 切断された通信クライアントの選別判定を実施するメソッド
		/// </summary>
		/// <param name="ncp">NcConnectedPartnerインスタンス</param>
		/// <returns>切断が確認された場合「True」、接続している場合「False」</returns>
		private bool EqualsClosedClient(NcConnectedPartner ncp)
		{
			// Only the Closed state counts, so Disconnected returns false. The partner is disposed
			// as a side effect before true is returned.
			if (ncp.ClientInfo.State == NcConnectedPartnerInfo.ConnectionState.Closed)
			{
				if (ncp.ClientInfo != null) NcLogger.Trace(MethodBase.GetCurrentMethod(), "[NcNet] {0} のオブジェクトを解放", ncp.ClientInfo.ToClientInfoString());
				else NcLogger.Trace(MethodBase.GetCurrentMethod(), "[NcNet] オブジェクトを解放", ncp.ClientInfo.ToClientInfoString());
				ncp.Dispose();
				return true;
			}
			return false;
		}

		/// <summary>
		/// 通信に利用しているポート数を確認して、すべてのセッション数を返す
		/// </summary>
		/// <returns>利用されているポート数(全セッション数)の合計</returns>
		public int GetAllSessionCount()
		{
			// Counts every entry in this server's clientDic, including sub-sessions and
			// disconnected entries not yet swept, read without a lock.
			return clientDic.Count;
		}

		/// <summary>
		/// 接続しているクライアントの接続数(本セッションのみを数え上げて)を返すメソッド
		/// </summary>
		/// <returns></returns>
		public int GetActiveSessionCount()
		{
			int count = 0;
			lock (NcCommunicationServerManager.SessionIdDicLockObj)
			{
				// Iterates the manager's session IDs and counts only those also in clientDic that
				// are Connected main sessions.
				foreach (long key in NcCommunicationServerManager.SessionIdDic.Keys)
				{
					if (clientDic.ContainsKey(key))
					{
						try
						{
							NcConnectedPartner ncp = clientDic[key];
							if (ncp.ClientInfo == null || ncp.ClientInfo.State != NcConnectedPartnerInfo.ConnectionState.Connected)
							{
								continue;
							}
							else
							{
								if (ncp.ClientInfo.IsMainSession())
								{
									count++;
								}
							}
						}
						catch (KeyNotFoundException) { }
					}
				}
			}
			return count;
		}

		/// <summary>
		/// 接続しているクライアントの接続数(接続数をすべて数えあげて)を返すメソッド
		/// </summary>
		/// <returns></returns>
		public int GetActiveAllSessionCount()
		{
			// Same filter as GetActiveSessionCount, but sub-sessions are counted too.
			int count = 0;
			lock (NcCommunicationServerManager.SessionIdDicLockObj)
			{
				foreach (long key in NcCommunicationServerManager.SessionIdDic.Keys)
				{
					if (clientDic.ContainsKey(key))
					{
						try
						{
							NcConnectedPartner ncp = clientDic[key];
							if (ncp.ClientInfo == null || ncp.ClientInfo.State != NcConnectedPartnerInfo.ConnectionState.Connected)
							{
								continue;
							}
							else
							{
								count++;
							}
						}
						catch (KeyNotFoundException) { }
					}
				}
			}
			return count;
		}

		/// <summary>
		/// 接続しているコンソールの数を返すメソッド
		/// </summary>
		/// <returns></returns>
		public int GetActiveConsoleCount()
		{
			int count = 0;
			lock (NcCommunicationServerManager.SessionIdDicLockObj)
			{
				foreach (long key in NcCommunicationServerManager.SessionIdDic.Keys)
				{
					if (clientDic.ContainsKey(key))
					{
						try
						{
							NcConnectedPartner ncp = clientDic[key];
							if (ncp.ClientInfo.State != NcConnectedPartnerInfo.ConnectionState.Connected)
							{
								continue;
							}
							else
							{
								if (ncp.ClientInfo.Classification == NcConnectedPartnerClassification.Console)
								{
									count++;
								}
							}
						}
						catch (KeyNotFoundException) { }
					}
				}
			}

			return count;
		}

		/// <summary>
		/// 接続しているエージェントの数を返すメソッド
		/// </summary>
		/// <returns></returns>
		public int GetActiveAgentCount()
		{
			int count = 0;
			lock (NcCommunicationServerManager.SessionIdDicLockObj)
			{
				foreach (long key in NcCommunicationServerManager.SessionIdDic.Keys)
				{
					if (clientDic.ContainsKey(key))
					{
						try
						{
							NcConnectedPartner ncp = clientDic[key];
							if (ncp.ClientInfo == null || ncp.ClientInfo.State != NcConnectedPartnerInfo.ConnectionState.Connected)
							{
								continue;
							}
							else
							{
								if (ncp.ClientInfo.Classification == NcConnectedPartnerClassification.Agent)
								{
									count++;
								}
							}
						}
						catch (KeyNotFoundException) { }
					}
				}
			}

			return count;
		}

		/// <summary>
		/// 接続しているServer、子Serverの数を取得する
		/// </summary>
		/// <returns></returns>
		public int GetActiveServerCount()
		{
			int count = 0;
			lock (NcCommunicationServerManager.SessionIdDicLockObj)
			{
				foreach (long key in NcCommunicationServerManager.SessionIdDic.Keys)
				{
					if (clientDic.ContainsKey(key))
					{
						try
						{
							NcConnectedPartner ncp = clientDic[key];
							if (ncp.ClientInfo == null || ncp.ClientInfo.State != NcConnectedPartnerInfo.ConnectionState.Connected)
							{
								continue;
							}
							else
							{
								// Both Server and ChildServer classifications count. ServerManager
								// does not.
								if (ncp.ClientInfo.Classification == NcConnectedPartnerClassification.Server ||
									ncp.ClientInfo.Classification == NcConnectedPartnerClassification.ChildServer)
								{
									count++;
								}
							}
						}
						catch (KeyNotFoundException) { }
					}
				}
			}

			return count;
		}

		/// <summary>
		/// 指定したクライアント分類での接続数を最後に返却する。
		/// </summary>
		/// <param name="allcnt">すべてのクライアント分類の接続数</param>
		/// <param name="acnt">エージェントクライアントの接続数</param>
		/// <param name="ccnt">コンソールクライアントの接続数</param>
		/// <param name="scnt">サーバ制御クライアントの接続数</param>
		/// <param name="smcnt">サーバ管理クライアントの接続数</param>
		/// <param name="tcnt">様々な操作ツールクライアントの接続数</param>
		/// <param name="ucnt">クライアント分類を特定(Agent/Console/Server/ServerManager/Tool)しない接続数</param>
		/// <returns>メインセッションの接続数</returns>
		public int GetActiveSessionCountDetail(out int allcnt, out int acnt, out int ccnt, out int scnt, out int smcnt, out int tcnt, out int ucnt)
		{
			// For example, two Connected partners, one a main Console session and one a non-main
			// Console session, give a return value of 1 with allcnt 2 and ccnt 2. A classification
			// outside the ones tested below is counted only in allcnt.
			int count = 0; //メインセッションの件数
			allcnt = 0; //全クライアント数
			acnt = 0; //エージェントクライアント数
			ccnt = 0; //コンソールクライアント数
			scnt = 0; //サーバクライアント数
			smcnt = 0; //サーバ管理ツールクライアント数
			tcnt = 0; //操作ツールクライアント数
			ucnt = 0; //判別不能のクライアント数
			lock (NcCommunicationServerManager.SessionIdDicLockObj)
			{
				foreach (long key in NcCommunicationServerManager.SessionIdDic.Keys)
				{
					if (clientDic.ContainsKey(key))
					{
						try
						{
							NcConnectedPartner ncp = clientDic[key];
							if (ncp.ClientInfo == null || ncp.ClientInfo.State != NcConnectedPartnerInfo.ConnectionState.Connected)
							{
								continue;
							}
							else
							{
								if (ncp.ClientInfo.IsMainSession())
								{
									count++;
								}
								if (ncp.ClientInfo.Classification == NcConnectedPartnerClassification.Server ||
									ncp.ClientInfo.Classification == NcConnectedPartnerClassification.ChildServer)
								{
									scnt++;
								}
								if (ncp.ClientInfo.Classification == NcConnectedPartnerClassification.Agent)
								{
									acnt++;
								}
								if (ncp.ClientInfo.Classification == NcConnectedPartnerClassification.Console)
								{
									ccnt++;
								}
								if (ncp.ClientInfo.Classification == NcConnectedPartnerClassification.ServerManager)
								{
									smcnt++;
								}
								if (ncp.ClientInfo.Classification == NcConnectedPartnerClassification.Tool)
								{
									tcnt++;
								}
								if (ncp.ClientInfo.Classification == NcConnectedPartnerClassification.Unknown)
								{
									ucnt++;
								}
								allcnt++;
							}
						}
						catch (KeyNotFoundException) { }
					}
				}
			}
			return count;
		}

		/// <summary>
		/// サーバの負荷状況等の状態を取得する
		/// </summary>
		/// <returns>サーバ負荷状況を示すオブジェクト</returns>
		public NcDoubleDictionaryData GetLoadStatus()
		{
			// CpuUsage and ConnectedLoad are always 0. Each count method takes the manager lock
			// separately, so the three counts come from separate snapshots.
			NcDoubleDictionaryData ddds = new NcDoubleDictionaryData();
			//CPU使用率(常に0)
			ddds.Add("CpuUsage", 0.0d);
			//接続負荷(常に0)
			ddds.Add("ConnectedLoad", 0.0d);
			//バイト数で返す
			ddds.Add("WorkingMemory", NcEnvironment.GetCurrentWorkingMemorySize());
			//接続しているコンソール数を返す
			ddds.Add("ConnectedConsoleCount", GetActiveConsoleCount());
			//接続しているServer、子Serverの数を返す
			ddds.Add("ConnectedServerCount", GetActiveServerCount());
			//接続しているエージェント数を返す
			ddds.Add("ConnectedAgentCount", GetActiveAgentCount());
			return ddds;
		}

		/// <summary>
		/// クライアントからのリモート起動結果を格納するオブジェクトの格納キューのメモリクリーンアップ
		/// </summary>
		public void CleanupQueue()
		{
			MethodBase cm = MethodBase.GetCurrentMethod();
			NcLogger.Trace(cm, "CleanupQueue()を開始します。");

			//セッションごとのQueueの参照を取得する
			Dictionary<string, List<string>> dic = NcCommunicationServerManager.QueueDictioary;

			//ガーベージコレクション判定のため、現在時刻を取得
			DateTime now = DateTime.Now;

			//タイムアウト判定時間取得
			int outTime = 0;
			// The timeout is in hours. A missing or non-numeric policy value falls back to 12.
			if (!int.TryParse(NcPolicy.GetValue("/Server/QueueConfig/Timeout"), out outTime))
			{
				outTime = 12; //コンフィグにない場合は12時間
			}

			//各セッションごとのQueueから対応するセッションが消滅したオブジェクトはGCする。
			foreach (List<string> list in dic.Values)
			{
				//古い順にあるので、消滅対象のセッションをあつめる
				List<long> keys = new List<long>();
				// keys and rmList are filled together, so index i pairs a session ID with its
				// queue string.
				List<string> rmList = new List<string>();
				lock (list)
				{
					foreach (string queue in list)
					{
						try
						{
							// Each queue string is expected to start with "<sessionId>-", so
							// "42-abc" gives 42. A string with no "-" or a non-numeric prefix
							// throws, is skipped, and is never removed.
							long key = long.Parse(queue.Substring(0, queue.IndexOf("-")));
							keys.Add(key);
							rmList.Add(queue);
						}
						catch (Exception) { }
					}
				}

				for (int i = 0; i < keys.Count; i++) //古い順にチェック
				{
					long key = keys[i];

					NcConnectedPartner ncp = null;
					//指定されたセッションIDに対応するクライアント情報クラスのインスタンスを返す。
					lock (clientListLockObj)
					{
						if (clientDic.ContainsKey(key))
						{
							ncp = clientDic[key];
						}
					}
					//該当のセッションがある場合は、タイムアウトの時間判定
					if (ncp != null)
					{
						// The timeout runs from connection start, not from last access. For
						// example, a connection started at 08:00 with outTime 12 has its queues
						// removed at or after 20:00.
						if (now.CompareTo(ncp.ClientInfo.GetConnectionStartTime().AddHours(outTime)) >= 0)
						{
							NcLogger.Debug(cm, "SessionID={0}のセッションにが作成したキューがタイムアウトになったため削除されました。", key);
							lock (list)
							{
								// List.Remove removes the first matching string, so a duplicated
								// queue string is removed once per matching index.
								list.Remove(rmList[i]);
							}
						}
					}
					else //該当のセッションがない場合は削除
					{
						NcLogger.Debug(cm, "SessionID={0}のセッションにが作成したキューはセッションが削除されたため削除されました。", key);
						lock (list)
						{
							list.Remove(rmList[i]);
						}
					}
				}
			}

			NcLogger.Trace(cm, "CleanupQueue()が終了しました。");
		}
	}
}
