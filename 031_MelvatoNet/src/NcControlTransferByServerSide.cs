/*
 * Serves one accepted client connection on the server side. Setup sizes the socket buffers and
 * binds a sender and a receiver to the socket and session ID. StartTransferProcessing sends a
 * header carrying the session ID and arms an asynchronous receive. Each completed receive enters
 * ReceiveProcessCB, which deserializes an NcRequest, runs it through the server's processer in
 * DoRequest, sends the reply and arms the next receive, so a new request is read only after the
 * current one is answered. Server events registered by StartSendNotification are pushed to the
 * client over the same sender, and senderLock keeps those pushes apart from replies and file
 * sends. Dispose releases notification, socket, sender and receiver in that order, with each step
 * allowed to fail on its own.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using Melvato.Common;
using Melvato.Util;

namespace Melvato.Net
{
    /// <summary>
    /// クライアントからの接続がなされた際、このサーバとの接続のために生成されるNcNetworkClientSessionクラスのインスタンスを表すクラス。
    /// </summary>
    internal class NcControlTransferByServerSide : NcObject, IDisposable
    {
        /// <summary>
        /// クライアントのソケット。
        /// </summary>
        private Socket clientSocket;

        /// <summary>
        /// データ送信処理クラス。
        /// </summary>
        internal NcNetDataSender ndSender;
        /// <summary>
        /// データ受信処理クラス。
        /// </summary>
        internal NcNetDataReceiver ndReceiver;

        /// <summary>
        /// Owning server: used for the IsOperational check, for its Processer in DoRequest, and for
        /// StopReceiver when this session must end. Dispose sets it to null.
        /// </summary>
        private NcCommunicationServer ncServer;

        /// <summary>
        /// Session ID given by the server. It is sent to the client in the first header and is
        /// stamped on every notification header.
        /// </summary>
        private long sessionID;

        /// <summary>
        /// Request being processed. ReceiveProcessCBBody sets it and DoRequest clears it in a
        /// finally block, so it is non-null only while a request is in flight.
        /// </summary>
        private NcRequest currentRequest;

        /// <summary>
        /// Request number for pushed notices. EventHandlerCB post-increments it, so the first
        /// notice goes out as 0, the next as 1, and so on.
        /// </summary>
        private long sendNoticeMessageCount;

        /// <summary>
        /// Set once StartSendNotification has registered EventHandlerCB. EndSendNotification
        /// removes the handler only when this is true, so calling it before registration does
        /// nothing.
        /// </summary>
        private bool addEventFlag;

        /// <summary>
        /// 単一制御モード時の排他制御用オブジェクト
        /// </summary>
        protected volatile object syncSingleControlModeCtrl;

        /// <summary>
        /// Header shared by the session-start header and the file sends. The four-argument
        /// CreateProtocolHeader replaces it on each use, and it is Reset after each send.
        /// </summary>
        private NcProtocolHeader syncNcProtocolHeader;

        /// <summary>
        /// Client information used for logging and for the per-client counters.
        /// StartTransferProcessing and the receive callbacks dereference
        /// ConnectedPartner.ClientInfo, so it must be assigned before StartTransferProcessing is
        /// called.
        /// </summary>
        private NcConnectedPartner connectedPartner;

        /// <summary>
        /// 処理中の要求があるかどうか
        /// </summary>
        public bool HasRequest
        {
            get
            {
                // True from the assignment in ReceiveProcessCBBody until the finally block in
                // DoRequest clears the field.
                return currentRequest != null;
            }
        }

        /// <summary>
        /// 送信処理の排他制御用オブジェクト
        /// </summary>
        private object senderLock = new object();

        /// <summary>
        /// このサーバクラインとの通信セッションを生成、処理します。
        /// </summary>
        /// <param name="s">クライアントのソケット</param>
        /// <param name="ncs">通信サーバ</param>
        /// <param name="sid">セッションID</param>
        public NcControlTransferByServerSide(Socket s, NcCommunicationServer ncs, long sid)
        {
            // The constructor only delegates to Setup. Setup is public, so an existing instance
            // can also be rebound to another socket, server and session ID.
            Setup(s, ncs, sid);
        }

        /// <summary>
        /// ソケットを再設定します。
        /// </summary>
        /// <param name="s">クライアントのソケット</param>
        public void Setup(Socket s, NcCommunicationServer ncs, long sid)
        {
            this.clientSocket = s;

            // The same condition object is passed to both the sender and the receiver, so their
            // buffer sizes and the timeout read by GetSendTimeout all come from it.
            NcTransferControlCondition ntCondition = new NcTransferControlCondition(NcTransferControlCondition.BeConnectTarget.ToServer);
            clientSocket.SendBufferSize = ntCondition.SendSocketBufferSize;
            // .NET Framework 4.0.30319 において
            // TcpClientの継承クラスでReceiveBufferSizeを設定できない問題の対応で、
            // Socketのプロパティも、呼び出しを修正。
            clientSocket.SetSocketOption(System.Net.Sockets.SocketOptionLevel.Socket, System.Net.Sockets.SocketOptionName.ReceiveBuffer, ntCondition.RecvSocketBufferSize);
            clientSocket.ReceiveBufferSize = ntCondition.RecvSocketBufferSize;

            // Sender and receiver share the one socket. Both work in Server mode and carry this
            // session's ID.
            ndSender = new NcNetDataSender(this.clientSocket, ntCondition, NcNetDataTransModeCode.Server, sid);
            ndReceiver = new NcNetDataReceiver(this.clientSocket, ntCondition, NcNetDataTransModeCode.Server, sid);

            this.ncServer = ncs;

            this.sessionID = sid;
        }

        /// <summary>
        /// Until this is called, syncSingleControlModeCtrl is null and EnterSync/ExitSync do
        /// nothing, so receive callbacks run unlocked. The object belongs to this instance, so it
        /// serializes callbacks of this session only. Calling this between an EnterSync and its
        /// ExitSync would make them use different objects, so it belongs before
        /// StartTransferProcessing.
        /// </summary>
        public void SetEnableSingleControlMode()
        {
            syncSingleControlModeCtrl = new object();
        }

        public NcConnectedPartner ConnectedPartner
        {
            get
            {
                return connectedPartner;
            }
            set
            {
                connectedPartner = value;
            }
        }

        /// <summary>
        /// データ受信スレッドと、処理スレッドを開始し、
        /// データの送受信を処理を開始する。
        /// </summary>
        public void StartTransferProcessing()
        {
            // The first header is request number 0, Protocol/NewSessionID, status 0, and carries
            // this session's ID.
            MethodBase mb = MethodBase.GetCurrentMethod();
            NetUtil.NcTrace(mb, this, "NcNetworkClientSession.StartTransferProcessing()");

            syncNcProtocolHeader = CreateProtocolHeader(0, BaseProcessCode.Protocol, BaseOrderCode.NewSessionID, 0);
            this.syncNcProtocolHeader.SessionID = sessionID;
            //接続は受けるが、サーバが正しく受信できない状態であることを知らせる
            if (!ncServer.IsOperational)
            {
                this.syncNcProtocolHeader.Version = 0;
            }
            // A null payload sends the header on its own.
            ndSender.SendData(this.syncNcProtocolHeader, null);

            NcLogger.Trace(mb, "@Connected by {0}", ConnectedPartner.ClientInfo.ToClientInfoString());
            // The shared header is cleared once it has been sent. Its next user rebuilds it
            // through CreateProtocolHeader.
            this.syncNcProtocolHeader.Reset();

            long rip = 0;
            try
            {
                rip = connectedPartner.ClientInfo.SessionID;
            }
            catch (Exception)
            {
            }

            // Arms the first receive. From here on, every completed receive lands in
            // ReceiveProcessCB.
            WaitingBeginReceivingData();
        }

        /// <summary>
        /// Answers the connection with the same NewSessionID header, but with MaxConFlag set to 1
        /// and no session ID assigned. It then passes the connected partner for disposal and still
        /// arms a receive.
        /// </summary>
        public void TransferFailConfMaxConnection()
        {
            MethodBase mb = MethodBase.GetCurrentMethod();
            NetUtil.NcTrace(mb, this, "NcNetworkClientSession.TransferFailConfMaxConnection()");

            this.syncNcProtocolHeader = CreateProtocolHeader(0, BaseProcessCode.Protocol, BaseOrderCode.NewSessionID, 0);
            this.syncNcProtocolHeader.MaxConFlag = 1;
            ndSender.SendData(this.syncNcProtocolHeader, null);

            NcLogger.Trace(mb, "@Connected by {0}", ConnectedPartner.ClientInfo.ToClientInfoString());
            this.syncNcProtocolHeader.Reset();

            long rip = 0;
            try
            {
                rip = connectedPartner.ClientInfo.SessionID;
            }
            catch (Exception)
            {
            }

			// NcManager.RunThread is given ConnectedPartnerDispose with the partner as its
			// argument. The log line above reads ConnectedPartner.ClientInfo before this point.
			NcManager.RunThread("CommunicationServerManager", ConnectedPartnerDispose, connectedPartner);

            WaitingBeginReceivingData();
        }

		private void ConnectedPartnerDispose(object args)
		{
			// The argument must be an NcConnectedPartner. For any other value the 'as' cast yields
			// null and the Dispose call throws NullReferenceException.
			var cp = args as NcConnectedPartner;
			cp.Dispose();
		}

		public void WaitingBeginReceivingData()
        {
            // After Dispose, ndReceiver is null, so re-arming becomes a no-op.
            if (ndReceiver == null)
            {
                return;
            }

            // The instance itself is passed as the callback state, which is why the callbacks cast
            // their argument back to NcControlTransferByServerSide.
            ndReceiver.ReceiveDataAsync(new CompletedRecivedData(ReceiveProcessCB), this);
        }
        
        public void WaitingBeginReceivingFile(TransFileData tfdt)
        {
            if (ndReceiver == null)
            {
                return;
            }

			// Completion goes to ReceiveFileDataCB. That callback only counts bytes and then arms
			// an ordinary request receive.
			ndReceiver.ReceiveFileAsync(new CompletedRecivedData(ReceiveFileDataCB), this, tfdt);
		}

        public void WaitingBeginReceivingFileList(NcTransferFileList fileList, TransFileData nftData)
        {
            if (ndReceiver == null)
            {
                return;
            }

			// The list variant uses the same completion callback as the single-file receive.
			ndReceiver.ReceiveFilesAsync(new CompletedRecivedData(ReceiveFileDataCB), this, fileList, nftData);
		}

        /// <summary>
        /// このサーバが保持する資源などを解放する。
        /// </summary>
        public void Dispose()
        {
            MethodBase mb = MethodBase.GetCurrentMethod();
            NcLogger.Debug(null, "NcControlTransferByServerSide Dispose");
            try
            {
                // The event handler is removed first, so no server event is pushed onto a socket
                // that is being closed. Failures are logged and do not stop the later steps.
                this.EndSendNotification();
            }
            catch (Exception ex)
            {
                NcLogger.TraceException(ex);
            }

            try
            {
                if (clientSocket != null)
                {
                    try
                    {
                        // Shutdown throws when the socket is already disconnected. The exception
                        // is swallowed so that the buffers are still shrunk and Close still runs.
                        clientSocket.Shutdown(SocketShutdown.Both);
                    }
                    catch (Exception)
                    {
                    }

                    try
                    {
                        clientSocket.SendBufferSize = 0;
                        clientSocket.SetSocketOption(System.Net.Sockets.SocketOptionLevel.Socket, System.Net.Sockets.SocketOptionName.ReceiveBuffer, 0);
                        clientSocket.ReceiveBufferSize = 0;
                        clientSocket.SetSocketOption(System.Net.Sockets.SocketOptionLevel.Socket, System.Net.Sockets.SocketOptionName.SendBuffer, 0);
                        clientSocket.Close();
                    }
                    catch (Exception)
                    {
                    }

                    // A null socket makes a repeated Dispose skip this block.
                    clientSocket = null;
                }
            }
            catch (Exception ex)
            {
                NcLogger.TraceException(ex);
            }
			try
			{
				if (ndSender != null)
				{
					ndSender.Dispose();
					// A null sender and receiver make later Waiting* calls return early.
					// EventHandlerCB then throws NcNetworkDisconnectedException.
					ndSender = null;
				}
			}
			catch (Exception ex)
			{
				NcLogger.TraceException(ex);
			}
			try
			{
                if (ndReceiver != null)
                {
                    ndReceiver.Dispose();
                    ndReceiver = null;
                }
			}
			catch (Exception ex)
			{
				NcLogger.TraceException(ex);
			}

            try
            {
                ncServer = null;
                sessionID = 0;
                currentRequest = null;
                sendNoticeMessageCount = 0;
                // With the monitor object null, later EnterSync/ExitSync calls return at once.
                syncSingleControlModeCtrl = null;
                addEventFlag = false;
                if (syncNcProtocolHeader != null)
                {
                    syncNcProtocolHeader.Reset();
                    syncNcProtocolHeader = null;
                }

                if (ConnectedPartner != null && ConnectedPartner.ClientInfo != null)
                {
                    // Only the partner's ClientInfo is cleared. The ConnectedPartner reference
                    // itself is kept.
                    ConnectedPartner.ClientInfo.Clear();
                }
            }
            catch (Exception ex)
            {
                NcLogger.Warning(mb, "[NcNet] クローズ処理でエラーが発生：{0} {1}", StringUtil.GetClassName(ex), ex.Message);
                NcLogger.WriteException(ex);
            }
        }

        /// <summary>
        /// ネットワークデータを受け取った際のコールバックメソッド。内容を処理する。
        /// </summary>
        /// <param name="args">自分自身のインスタンス</param>
        private void ReceiveProcessCB(object args)
        {
            // EnterSync and ExitSync bracket the whole body with finally, so the monitor is
            // released even if the body throws. Locking happens only in single control mode.
            EnterSync();
            try
            {
                ReceiveProcessCBBody(args);
            }
            finally
            {
                ExitSync();
            }
        }

        /// <summary>
        /// ネットワークデータを受け取った際のコールバックメソッド。内容を処理する。
        /// </summary>
        /// <param name="args">自分自身のインスタンス</param>
        private void ReceiveProcessCBBody(object args)
        {
            NetUtil.NcTrace(null, this, "■クライアントからのデータ受信処理開始");

            // args is the instance passed by WaitingBeginReceivingData, so nsd is this session.
            NcControlTransferByServerSide nsd = (NcControlTransferByServerSide)args;
            // 受信未完了なら、受信データの再受信が必要であることを通知する
            if (nsd.ndReceiver.State != NcNetDataTransferState.Received)
            {
                // Disconnection and other receive states both end the session through
                // StopReceiver. A disconnect is traced, while any other state is logged as warning
                // and error. No receive is re-armed in either case.
                if (nsd.ndReceiver.State == NcNetDataTransferState.Disconnected)
                {
                    NcLogger.Trace(null, "ReceiveProcessCBBody sessionId={0}のセッションを切断", sessionID);
                    nsd.ncServer.StopReceiver(sessionID);
                    return;
                }
                NcLogger.Warning(MethodBase.GetCurrentMethod(), "[NcNet] 受信エラー {0}", nsd.ndReceiver.State);
                NcLogger.Error(null, "ReceiveProcessCBBody 受信エラー sessionId={0}のセッションを切断", sessionID);
                nsd.ncServer.StopReceiver(sessionID);
                return;
            }
            //ぷろとこるへっだー
            NcProtocolHeader npHeader = nsd.ndReceiver.GetNcProrocolHeader();
            NcUtilLogger.Trace(null, "ReceiveProcessCBBody start npHeader.ProcessCode={0}, npHeader.OrderCode={1}, npHeader.TotalDataSize={2} sessionId={3}", npHeader.ProcessCode, npHeader.OrderCode, npHeader.TotalDataSize, nsd.ndReceiver.ReceiveState.SessionId);

            NcRequest request = null;
            try
            {
                // 受信したオブジェクト=要求(NcRequest)を取得する
                request = NcRequest.Deserialization(nsd.ndReceiver.GetReceivedDataBuffer(), 0);
            }
            catch (NcNetworkProtocolException nnpex)
            {
                NcLogger.Error(null, "NcRequest.Deserializationが失敗 sessionId={0}", nsd.ndReceiver.ReceiveState.SessionId);
                // On a protocol exception the client receives an error response built with the
                // received header, receiving is re-armed, and the last access time is touched, so
                // the session stays open. Exception types other than NcNetworkProtocolException
                // leave the callback.
                nsd.SendResponse(npHeader, new NcResponse(nnpex));
                nsd.WaitingBeginReceivingData();
                nsd.ConnectedPartner.ClientInfo.TickLastAccessTime();
                return;
            }

            // The received header is attached to the request, and the received size is counted
            // before processing starts.
            request.ProtocolHeader = npHeader;
            nsd.currentRequest = request;
            nsd.ConnectedPartner.ClientInfo.SetLastRunProcess(npHeader.ProcessCode, npHeader.OrderCode);
            nsd.ConnectedPartner.ClientInfo.AddQuantityReceiveTransferDataSize(npHeader.TotalDataSize);
            NcUtilLogger.Trace(null, "ReceiveProcessCBBody request.ProcessCode={0}, request.OrderCode={1}", request.ProcessCode, request.OrderCode);

            // DoRequest sends the reply and re-arms receiving itself. When it returns null it does
            // neither, and the session is ended here through StopReceiver.
            NcResponse response = nsd.DoRequest(npHeader, request);
            if (response == null)
            {
                nsd.ncServer.StopReceiver(sessionID);
                // ここで応答は、ない。
            }
            else
            {
                nsd.ConnectedPartner.ClientInfo.TickLastAccessTime();
                // SendDataSize was filled in by SendResponse from the reply header's
                // TotalDataSize.
                nsd.ConnectedPartner.ClientInfo.AddQuantitySendTransferDataSize(response.SendDataSize);
            }

            long sessionid = 0;
            try
            {
                // Only the final log line uses this value. If reading it fails, the log shows 0.
                sessionid = nsd.ndReceiver.ReceiveState.SessionId;
            }
            catch (Exception)
            {
            }

            NcUtilLogger.Trace(null, "【ReceiveProcessCBBody】終了：プロセスコード = {0}、命令コード = {1}, SessionId={2}", request.ProcessCode, request.OrderCode, sessionid);
        }

        /// <summary>
        /// ネットワークファイルデータを受け取った際のコールバックメソッド。内容を処理する。
        /// </summary>
        /// <param name="args">自分自身のインスタンス</param>
        private void ReceiveFileDataCB(object args)
        {
            // Unlike ReceiveProcessCB, this callback does not go through EnterSync/ExitSync. When
            // the receive is incomplete it only traces and returns without re-arming.
            MethodBase mb = MethodBase.GetCurrentMethod();
            NetUtil.NcTrace(mb, this, "◆クライアントからのファイルデータ受信処理開始");

            NcControlTransferByServerSide nsd = (NcControlTransferByServerSide)args;

            // 受信未完了なら、受信データの再受信が必要であることを通知する
            if (nsd.ndReceiver.State != NcNetDataTransferState.Received)
            {
                NetUtil.NcTrace(mb, this, "受信エラー");
                return;
            }

            NcProtocolHeader npHeader = nsd.ndReceiver.GetNcProrocolHeader();
            // A null header skips the byte count but still re-arms the request receive.
            if (npHeader != null)
            {
                nsd.ConnectedPartner.ClientInfo.AddQuantityReceiveTransferDataSize(npHeader.TotalDataSize);
            }

            // 受信待てステートに戻しておく
            nsd.WaitingBeginReceivingData();
        }

        /// <summary>
        /// 指定プロトコルヘッダをコピー作成する
        /// </summary>
        /// <param name="reqno">プロトコルのリクエスト番号を表す整数値</param>
        /// <param name="prcode">プロトコルのプロセスコードを表す整数値</param>
        /// <param name="order">プロトコルのオーダーコードを表す整数値</param>
        /// <param name="sc">プロトコルのステータスコードを表す整数値</param>
        private NcProtocolHeader CreateProtocolHeader(long reqno, BaseProcessCode prcode, BaseOrderCode order, int sc)
        {
            // Replaces the shared syncNcProtocolHeader with a freshly created header and returns
            // it, so whoever calls this owns the shared field until its Reset.
            syncNcProtocolHeader = new NcProtocolHeader();
            syncNcProtocolHeader = NcProtocolHeader.Create(reqno, (int)prcode, (int)order, sc, syncNcProtocolHeader);
            return syncNcProtocolHeader;
        }

        /// <summary>
        /// プロトコルヘッダを作成する
        /// </summary>
        /// <param name="reqno">プロトコルのリクエスト番号を表す整数値</param>
        /// <param name="prcode">プロトコルのプロセスコードを表す整数値</param>
        /// <param name="order">プロトコルのオーダーコードを表す整数値</param>
        /// <param name="sc">プロトコルのステータスコードを表す整数値</param>
        private NcProtocolHeader CreateProtocolHeader(long reqno, BaseProcessCode prcode, BaseOrderCode order, int sc, NcProtocolHeader ph)
        {
            // Fills the given header instead and leaves the shared field untouched. EventHandlerCB
            // uses this to build notice headers without disturbing syncNcProtocolHeader.
            ph = NcProtocolHeader.Create(reqno, (int)prcode, (int)order, sc, ph);
            return ph;
        }

        /// <summary>
        /// 指定応答に返答用のリクエスト番号を付与したプロトコルヘッダを作成して返す
        /// </summary>
        /// <param name="recvPrtlHeader">処理依頼を受信したときのプロトコルヘッダ</param>
        /// <param name="response">処理応答</param>
        /// <returns>返信用に作成したプロトコルヘッダ</returns>
        private NcProtocolHeader CreateReplyProtocolHeader(NcProtocolHeader recvPrtlHeader, NcResponse response, long responceDataLength)
        {
            // After Create, the process and order codes are overwritten with the received ones, so
            // the reply always carries the request's codes whatever Create put there.
            NcProtocolHeader replyPrtlHeader = NcProtocolHeader.Create(response, responceDataLength, recvPrtlHeader);

            // 受信したレスポンスのプロセスコード、命令コードを設定する
            replyPrtlHeader.ProcessCode = recvPrtlHeader.ProcessCode;
            replyPrtlHeader.OrderCode = recvPrtlHeader.OrderCode;

            return replyPrtlHeader;
        }

        /// <summary>
        /// 指定処理依頼をサーバのプロセッサで処理して応答する
        /// </summary>
        /// <param name="recvHeader">処理依頼を受信したときのプロトコルヘッダ</param>
        /// <param name="request">クライアントからの処理依頼</param>
        private NcResponse DoRequest(NcProtocolHeader recvHeader, NcRequest request)
        {
            NetUtil.NcDebug(MethodBase.GetCurrentMethod(), this, "処理開始：ProcCD={0}, OrderCD={1} serialNum={2} SessionId={3}",
            recvHeader.ProcessCode, recvHeader.OrderCode, 0, ConnectedPartner.ClientInfo != null ? ConnectedPartner.ClientInfo.SessionID : 0);

            // Cleared in finally even when the processer throws, so HasRequest does not stay true
            // after a failure.
            currentRequest = request;

            NcResponse response;
            try
            {
                if (NcManager.IsRunServerComponent)
                {
                    // ローカル化リソース操作用にスレッドにクライアントのロケールを設定する
                    NcCultureInfo.SetRequestedLCID(recvHeader.LCID);
                }

                response = ncServer.Processer.Request(ConnectedPartner, request);
            }
            finally
            {
                if (NcManager.IsRunServerComponent)
                {
                    // スレッドからクライアントのロケール設定を削除する
                    NcCultureInfo.ClearRequestedLCID();
                }

                currentRequest = null;
            }

            //response == null のときは応答なしで返答済み
            if (response == null)
            {
                return null;
            }

            // If the processer has not replied (state None), the reply is sent here, which sets
            // the state to Replied. Receiving is then re-armed unless the state is
            // RepliedAndWaitingBeginReceiving. SendSuccessResponse and SendErrorResponse set that
            // state after re-arming on their own, so a receive is never armed twice.
            if (response.ResponseState == NcResponse.ResponseStateType.None)
            {
                SendResponse(recvHeader, response);
            }
            if (response.ResponseState != NcResponse.ResponseStateType.RepliedAndWaitingBeginReceiving)
            {
                WaitingBeginReceivingData();
            }

            return response;
        }

        /// <summary>
        /// サーバイベントを送信を開始する
        /// </summary>
        public void StartSendNotification()
        {
            NcLogger.Debug(null, "NcControlTransferByServerSide.StartSendNotification start sessionID={0}", sessionID);
            // EventHandlerCB is registered with NcEventManager under NeAllEvent.Handle.
            // addEventFlag records the registration for EndSendNotification.
            NcEventManager.AddEvent(NeAllEvent.Handle, EventHandlerCB);
            this.addEventFlag = true;
            NcLogger.Debug(null, "NcControlTransferByServerSide.StartSendNotification end sessionID={0}", sessionID);
        }

        /// <summary>
        /// サーバイベントの送信を終了する
        /// </summary>
        public void EndSendNotification()
        {
            NcLogger.Debug(null, "EndSendNotification start");
            try
            {
                // Exceptions are logged and not rethrown, because Dispose calls this first and
                // must go on to close the socket.
                if (addEventFlag)
                {
                    NcEventManager.RemoveEventHandler(EventHandlerCB);
                }
            }
            catch (Exception ex)
            {
                NcLogger.TraceException(ex);
            }
            NcLogger.Debug(null, "EndSendNotification end");
        }

        /// <summary>
        /// イベントハンドラのコールバック。
        /// </summary>
        /// <param name="args">NcEventArgs</param>
        private void EventHandlerCB(NcEventArgs args)
        {
            MethodBase mb = MethodBase.GetCurrentMethod();
            NcLogger.Debug(null, "EventHandlerCB start");

            // After Dispose, ndReceiver is null. The handler then throws
            // NcNetworkDisconnectedException back to its caller instead of sending.
            if (ndReceiver == null)
            {
                NcLogger.Trace(null, "ndReceiver is null sessionId={0}", sessionID);
                throw new NcNetworkDisconnectedException(NcMessage.GetMessage("NNW-1104"));
            }

			// Only NeNoticeEvent and NeInternalNoticeEvent are forwarded to the client. Every
			// other event is ignored.
			if (!(args.SendEvent is NeNoticeEvent) && !(args.SendEvent is NeInternalNoticeEvent))
			{
				NcLogger.Trace(null, "転送するイベントでない");
				return;
			}

			NcProtocolHeader npHeader = new NcProtocolHeader();
			// Each notice gets a fresh header numbered from the counter: the first is 0, the
			// second is 1.
			npHeader = this.CreateProtocolHeader(this.sendNoticeMessageCount++, BaseProcessCode.Protocol, BaseOrderCode.SendNoticeMessage, 0, npHeader);
			npHeader.SessionID = this.sessionID;

			NcResponse response;
			// args.Data is cast to NcNoticeMessage, which throws InvalidCastException for any
			// other payload.
			response = new NcResponse(new NcNoticeMessageData(args.SendEvent, (NcNoticeMessage)args.Data));
			try
			{
				SendResponse(npHeader, response);
			}
			catch (NcNetworkDisconnectedException)
			{
				NcLogger.Warning(mb, "[NcNet] 相手が切断していたためイベント通知に失敗。切断処理をします。");
				this.EndSendNotification();
			}
			this.ConnectedPartner.ClientInfo.SetLastRunProcess(npHeader.ProcessCode, npHeader.OrderCode);
			this.ConnectedPartner.ClientInfo.TickLastAccessTime();
			this.ConnectedPartner.ClientInfo.AddQuantitySendTransferDataSize(response.SendDataSize);

			npHeader.Reset();
			NcLogger.Trace(null, "EventHandlerCB end");
		}

        /// <summary>
        /// 排他制御を開始する
        /// </summary>
        private void EnterSync()
        {
            // In normal mode the field is null and no lock is taken.
            if (syncSingleControlModeCtrl == null)
            {
                return;
            }
            Monitor.Enter(syncSingleControlModeCtrl);
        }

        /// <summary>
        /// 排他制御を終了する
        /// </summary>
        private void ExitSync()
        {
            if (syncSingleControlModeCtrl == null)
            {
                return;
            }
            // Monitor.Exit throws SynchronizationLockException when the current thread does not
            // hold the object, for example if the field was replaced after EnterSync. The
            // exception is logged and not rethrown, so it cannot mask an exception from the
            // callback body.
            try
            {
                Monitor.Exit(syncSingleControlModeCtrl);
            }
            catch (Exception ex)
            {
                NcLogger.Warning(MethodBase.GetCurrentMethod(), "[NcNet] ExitSync(): {0}: {1}", StringUtil.GetClassName(ex), ex.Message);
                NcLogger.WriteException(ex);
            }
        }

        /// <summary>
        /// 処理が正しく終了したことを応答し、
        /// 自身をファイル送信受信待ち受け状態にして返す
        /// </summary>
        /// <param name="recvHeader">処理依頼を受信したときのプロトコルヘッダ</param>
        /// <param name="mno">メッセージ番号</param>
        /// <param name="args">メッセージ引数</param>
        /// <returns>処理応答</returns>
        private NcResponse SendSuccessResponse(NcProtocolHeader recvHeader, string mno, params object[] args)
        {
            // After sending and re-arming, the state is overwritten from Replied to
            // RepliedAndWaitingBeginReceiving, which tells DoRequest not to re-arm again.
            NcResponse ret = new NcResponse(true, NcMessage.GetMessage(mno, args));
            SendResponse(recvHeader, ret);
            WaitingBeginReceivingData();
            ret.ResponseState = NcResponse.ResponseStateType.RepliedAndWaitingBeginReceiving;
            return ret;
        }

        /// <summary>
        /// 処理がエラー終了したことを応答し、
        /// 自身をファイル送信受信待ち受け状態にして返す
        /// </summary>
        /// <param name="recvHeader">処理依頼を受信したときのプロトコルヘッダ</param>
        /// <param name="mno">メッセージ番号</param>
        /// <param name="args">メッセージ引数</param>
        /// <returns>処理応答</returns>
        private NcResponse SendErrorResponse(NcProtocolHeader recvHeader, string mno, params object[] args)
        {
            NcResponse ret = new NcResponse(false, NcMessage.GetMessage(mno, args));
            SendResponse(recvHeader, ret);
            WaitingBeginReceivingData();
            ret.ResponseState = NcResponse.ResponseStateType.RepliedAndWaitingBeginReceiving;
            return ret;
        }

        /// <summary>
        /// 処理依頼に対する処理応答を要求元に返信する
        /// </summary>
        /// <param name="recvHeader">処理依頼を受信したときのプロトコルヘッダ</param>
        /// <param name="response">処理応答</param>
        public void SendResponse(NcProtocolHeader recvHeader, NcResponse response)
        {
            // Replies, pushed notices and file sends all take senderLock, so they never use
            // ndSender at the same time.
            lock (senderLock)
            {
                // 処理応答の内容を送信用データ領域のバイト配列にシリアライズする
                byte[] responseData = response.Serialization();

                // 受信した処理依頼プロトコルヘッダから処理応答プロトコルヘッダを順次設定して通知用プロトコルヘッダを生成する
                NcProtocolHeader replyPrtlHeader = CreateReplyProtocolHeader(recvHeader, response, responseData.Length);

                // データ送信処理に送信バイト配列とともに送信依頼をする
                ndSender.SendData(replyPrtlHeader, responseData);
                // TotalDataSize is copied out before Reset and feeds the send counters.
                response.SendDataSize = replyPrtlHeader.TotalDataSize;

                // Replied tells DoRequest that no further send is needed.
                response.ResponseState = NcResponse.ResponseStateType.Replied;

                replyPrtlHeader.Reset();
            }
        }

        /// <summary>
        /// 指定クラインへ指定ファイルのファイル名・ファイルサイズ・ファイルデータを送信する
        /// </summary>
        /// <param name="recvHeader">処理依頼を受信したときのプロトコルヘッダ</param>
        /// <param name="targetSendFileName">送信対象のファイル名</param>
        public long SendFileData(NcProtocolHeader recvHeader, string targetSendFileName)
        {
            lock (senderLock)
            {
                // The file header carries the request number of the received header, with
                // FileTransfer/StartGetFile as its codes.
                syncNcProtocolHeader = CreateProtocolHeader(recvHeader.RequestNo, BaseProcessCode.FileTransfer, BaseOrderCode.StartGetFile, 0);

                // 対象ファイル名のファイルサイズを要求応答プロトコルヘッダの送信データサイズに設定する
                syncNcProtocolHeader.DataSize = FileUtil.GetFileSize(targetSendFileName);

                ndSender.SendFile(syncNcProtocolHeader, targetSendFileName);

                // The total size is read before Reset and returned to the caller.
                long l = syncNcProtocolHeader.TotalDataSize;
                syncNcProtocolHeader.Reset();
                return l;
            }
        }

        /// <summary>
        /// Same flow as SendFileData. The DataSize is the totalFileSize supplied by the caller, not
        /// a size computed here.
        /// </summary>
        public long SendFileListData(NcProtocolHeader recvHeader, List<TransFileData> transferFileList, long totalFileSize)
        {
            NcLogger.Trace(MethodBase.GetCurrentMethod(), "SendFileListData start");

            lock (senderLock)
            {
                syncNcProtocolHeader = CreateProtocolHeader(recvHeader.RequestNo, BaseProcessCode.FileTransfer, BaseOrderCode.StartGetFile, 0);
                syncNcProtocolHeader.DataSize = totalFileSize; // ファイルリスト全体のサイズを設定
                ndSender.SendFiles(syncNcProtocolHeader, transferFileList, totalFileSize);

                long l = syncNcProtocolHeader.TotalDataSize;
                syncNcProtocolHeader.Reset();

                NcLogger.Trace(MethodBase.GetCurrentMethod(), "SendFileListData end");
                return l;
            }
        }

        /// <summary>
        /// リストに指定されたファイルをファイルリストサイズ分のバッファへコピーする
        /// </summary>
        /// <param name="transFileDataList">送信対象データとなるファイルを格納したリスト</param>
        /// <param name="fileSize">リストに格納された合計ファイルサイズ</param>
        /// <returns>ファイルの読み込みが成功したらtrue、失敗したらfalse</returns>
        public bool ReadFileToBuffer(List<TransFileData> transFileDataList, long fileSize)
        {
            // Starts the read, then blocks on fileDataReadEvent for at most GetSendTimeout
            // milliseconds. With the default of 120000 the wait lasts two minutes. The result is
            // false on timeout or when the read recorded an exception.
            ndSender.ReadFileToBuffer(transFileDataList, fileSize, 0, null);
            // 成功失敗に関わらずイベントが発動しない可能性を考え、設定したタイムアウト値を指定する。
            if (!ndSender.sendState.fileDataReadEvent.WaitOne(GetSendTimeout(), false))
            {
                return false;
            }
            if (ndSender.sendState.readFileException != null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// データが足らない分のファイルを指定されたファイルを使用して補填する
        /// </summary>
        /// <param name="transFileData">送信対象データとなるファイル</param>
        /// <returns>ファイルの読み込みが成功したらtrue、失敗したらfalse</returns>
        public bool ReadFileToBuffer(TransFileData transFileData)
        {
            ndSender.ReadFileToBuffer(transFileData.RemoteFile, transFileData.FileSize);
            // Like the list overload, this one reports failure when the event does not fire within
            // the timeout or when the read raised an exception.
            if (!ndSender.sendState.fileDataReadEvent.WaitOne(GetSendTimeout(), false))
            {
                return false;
            }
            return ndSender.sendState.readFileException == null;
        }

        /// <summary>
        /// クライアント・セッションに対してのソケットタイムアウトミリ秒を取得
        /// </summary>
        /// <returns>ソケットタイムアウトミリ秒</returns>
        private int GetSendTimeout()
        {
            // Every link in the chain is checked, so after Dispose, or before a send state exists,
            // the policy value is used instead, with 120000 ms as the default.
            if (ndSender != null && ndSender.sendState != null && ndSender.sendState.ntCondition != null)
            {
                return ndSender.sendState.ntCondition.SendTimeout;
            }
            // 値を取得できない場合デフォルト値を返す
            return NcPolicy.GetValueAsInt("/Communication/ToAgent/SendTimeout", 120000);
        }
    }
}
