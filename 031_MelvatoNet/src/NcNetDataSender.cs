/*
 * Sends a protocol header plus either an in-memory byte array or file contents over a socket, and
 * blocks the calling thread until the asynchronous send chain reports an end state. Each public
 * send method first loads the shared NcSyncSendState. It then starts the send through BeginSend,
 * waits on the state, and calls ConfirmSend, which turns any end state other than Sended into an
 * exception or a logged warning, depending on client or server mode. SendDataCB runs after each
 * partial socket send: it adds the bytes written and starts another send until the total is
 * reached, then records the final state that releases the waiting caller. Once Dispose has nulled
 * the state, every public method returns without sending.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Reflection;

using Melvato.Common;

namespace Melvato.Net
{
    /// <summary>
    /// NcIovViewer および streamiovtmr用のデータ送信処理
    /// <para>
    /// ・状況表示を目的としているのでシーケンス処理は行わない
    /// ・送信中も待機中は他のスレッドに制御を戻す（ループ待機はしない）
    ///   → データ数の多いファイル送信などのときでも、表示処理は割り込める。
    /// ・データ転送中のスレッドを待機させていることから、1画面に対する表示処理は、
    ///   最低でも 「1/(データ転送速度(秒))」 の時間だけ時間を割くことになる。
    /// ・送信共有処理に Begin/End（非同期呼び出し）を用いるので、
    ///   必ず、ConfirmSendを事後に呼び出すこと
    /// </para>
    /// </summary>
    class NcNetDataSender : NcNetDataTransfer, IDisposable
    {
        /// <summary>
        /// Holds the socket, timeouts, buffers, counters and end state for the transfer in
        /// progress. It is reused across calls and set to null by Dispose, and every public method
        /// checks it for null before doing anything.
        /// </summary>
        internal NcSyncSendState sendState;
        /// <summary>
        /// Optional progress callback, called only for file sends, with the number of payload bytes
        /// sent so far; when it is null, no progress is reported.
        /// </summary>
        private FtProgress ftProgressMethod;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public NcNetDataSender(Socket s, NcTransferControlCondition ntcc,
            NcNetDataTransModeCode mode, long sessionId)
            : base(s, mode)
        {
            // SendDataCB is bound here once, so every partial send started through this state
            // completes into the same callback with the same state object.
            this.sendState = new NcSyncSendState(s, ntcc, new AsyncCallback(SendDataCB), sessionId);
            sendState.State = NcNetDataTransferState.Sending;
        }

        public NcNetDataTransferState State { get { return this.sendState.State; } }

        public bool IsForcedCancellation
        {
            get { return this.sendState.IsForcedCancellation; }
            set { this.sendState.IsForcedCancellation = value; }
        }

        // sendStateをnull参照にすることによりReadBufferを解放する（GCは何もしなくてよくなる）
        public override void Dispose()
        {
            // The base call drops the socket reference and marks the object disposed before the
            // send state is released. The null check turns a second Dispose into a no-op.
            base.Dispose();
            if (sendState != null)
            {
                NetUtil.NcTrace(null, this, "NcNetDataSender.Dispose");
                sendState.Dispose();
                sendState = null;
            }
        }

        /// <summary>
        /// 送信処理
        /// </summary>
        public void SendData(NcProtocolHeader npHeader, byte[] sendData)
        {
            // Dispose(明示的な開放)された場合、何もしないで戻る
            if (this.sendState == null) return;

            // Loads the header and byte array into the state for a memory send; the size later
            // used to decide completion is set by this reset.
            this.sendState.ResetMemorySend(npHeader, sendData);

            BeginSend(this.sendState);
            // Waits only once: unlike SendFile, a Timeout here is not retried and goes straight to
            // ConfirmSend, which raises or logs it.
            this.sendState.WaitSended(this.sendState.TransferControlCondition.SendTimeout);
            ConfirmSend(this.sendState);

            // Cleared after the send so that the header of a finished request is not left on the
            // shared state for the next call.
            this.sendState.currentPtclHeader = null;
        }

        /// <summary>
        /// ファイルインデックスをクリアする
        /// </summary>
        public void ClearReadFileToBuffer()
        {
            // Dispose(明示的な開放)された場合、何もしないで戻る
            if (this.sendState == null) return;
            // Only delegates to the state; no transfer is started.
            this.sendState.ClearReadFileToBuffer();
        }


        /// <summary>
        /// 送信バッファにファイル内容を事前読込
        /// </summary>
        public void ReadFileToBuffer(String file, long fileSize)
        {
            NcLogger.Debug(MethodBase.GetCurrentMethod(), "ReadFileToBuffer file={0}, fileSize={1}", file, fileSize);

            // Dispose(明示的な開放)された場合、何もしないで戻る
            if (this.sendState == null) return;

            // Resets the read error field before a new read, so an exception from an earlier read
            // is not carried into this one.
            this.sendState.readFileException = null;
            this.sendState.ReadSendDataFile(file, fileSize);
        }

        // ファイルの一括読み込み
        public void ReadFileToBuffer(List<TransFileData> transFileDataList, long fileSize, int startFileCount, NcSession.FilesTransferCallbackDelegate calback)
        {
            NcLogger.Debug(MethodBase.GetCurrentMethod(), "ReadFileToBuffer fileList, fileTootalSize={0} transFileDataList.Count={1}", fileSize, transFileDataList.Count);

            // Dispose(明示的な開放)された場合、何もしないで戻る
            if (this.sendState == null) return;

            this.sendState.readFileException = null;
            // startFileCount and the callback are passed to the state unchanged; this overload
            // only logs and guards against disposal.
            this.sendState.ReadSendDataFile(transFileDataList, fileSize, startFileCount, calback);
        }

        // ファイル送信
        public bool SendFile(NcProtocolHeader npHeader, String file)
        {
            // The session ID is read with a null check because this trace runs before the disposal
            // check.
            NcLogger.Trace(null, "SendFile start sessinId={0}", this.sendState == null ? 0 : this.sendState.SessionId);

            // Dispose(明示的な開放)された場合、何もしないで戻る
            if (this.sendState == null) return false;

            long fileSize = 0;

            // fileSize is passed by reference so the state can fill it in; nothing here reads it
            // afterwards.
            this.sendState.ResetFileSend(npHeader, file, ref fileSize);

            BeginSend(this.sendState);

            // Number of SendTimeout-long waits allowed, read from policy with a default of 30.
            int sendCounter = NcPolicy.GetValueAsInt("/Server/CountOfPacketSendTimeout", 30);
            // Waits again whenever the state reads Timeout but packets are still moving. With a
            // SendTimeout of 10 s and the default 30 rounds, a slow but steady file can take about
            // 300 s before the loop ends, and ConfirmSend then sees the Timeout.
            for (int ii = 0; ii < sendCounter; ++ii)
            {
                this.sendState.WaitSended(this.sendState.TransferControlCondition.SendTimeout);
                if (this.sendState.State != NcNetDataTransferState.Timeout) break;

                // If the packet waiting time reported by the state exceeds one SendTimeout, the
                // transfer is treated as stalled and the method returns false without calling
                // ConfirmSend, so no exception is raised in this case.
                if (this.sendState.GetPacketWaittingTime() > this.sendState.TransferControlCondition.SendTimeout)
                {
                    NcLogger.Warning(MethodBase.GetCurrentMethod(), "ファイル送信でタイムアウト発生：SID={0}, File={1}", npHeader.SessionID, file);
                    return false;
                }
            }
            ConfirmSend(this.sendState);

            return true;
        }

        // 複数ファイル送信
        public void SendFiles(NcProtocolHeader npHeader, List<TransFileData> nftDataList, long totalFileSize)
        {
            NcLogger.Trace(null, "SendFiles start sessinId={0}", this.sendState == null ? 0 : this.sendState.SessionId);

            // Dispose(明示的な開放)された場合、何もしないで戻る
            if (this.sendState == null) return;

            // Prepares the state to send all listed files as a single transfer of totalFileSize
            // bytes.
            this.sendState.InitFileSend(npHeader, nftDataList, totalFileSize);

            BeginSend(this.sendState);

            int sendCounter = NcPolicy.GetValueAsInt("/Server/CountOfPacketSendTimeout", 30);
            for (int ii = 0; ii < sendCounter; ++ii)
            {
                this.sendState.WaitSended(this.sendState.TransferControlCondition.SendTimeout);
                if (this.sendState.State != NcNetDataTransferState.Timeout) break;

                if (this.sendState.GetPacketWaittingTime() > this.sendState.TransferControlCondition.SendTimeout)
                {
                    NcLogger.Warning(MethodBase.GetCurrentMethod(), "ファイル送信(一括)でタイムアウト発生：SID={0}", npHeader.SessionID);
                    // Unlike SendFile, a stall here breaks out and still goes through ConfirmSend.
                    // The Timeout state is therefore raised as an exception in client mode, or
                    // logged in server mode.
                    break;
                }
            }
            ConfirmSend(this.sendState);

        }

        /// <summary>
        /// Turns the end state left by SendDataCB into the caller's result. In client mode
        /// ThrowNetworkDisconnectedException throws, so the EndSended calls after it run only in
        /// server mode, where the error is logged and recorded instead. A forced cancellation
        /// records its state and throws NcNetworkCancelException in both modes. Any other state
        /// besides Sended that falls through the branches is handled as an error.
        /// </summary>
        private void ConfirmSend(NcSyncSendState nssState)
        {
            try
            {
                if (nssState.State == NcNetDataTransferState.Disconnected)
                {
                    ThrowNetworkDisconnectedException(null, "NNW-1091");
                    nssState.EndSended(NcNetDataTransferState.Disconnected);
                    return;
                }
                else if (nssState.State == NcNetDataTransferState.Error)
                {
                    ThrowNetworkDisconnectedException(null, "NNW-1092");
                    nssState.EndSended(NcNetDataTransferState.Error);
                    return;
                }
                else if (nssState.State == NcNetDataTransferState.Timeout)
                {
                    ThrowNetworkDisconnectedException(null, "NNW-1093");
                    nssState.EndSended(NcNetDataTransferState.Timeout);
                    return;
                }
                else if (nssState.State == NcNetDataTransferState.ForcedCancellation)
                {
                    nssState.EndSended(NcNetDataTransferState.ForcedCancellation);
                    throw new NcNetworkCancelException();
                }

                if (nssState.State != NcNetDataTransferState.Sended)
                {
                    ThrowNetworkDisconnectedException(null, "NNW-1110");
                    nssState.EndSended(NcNetDataTransferState.Error);
                }
            }
            catch (Exception e)
            {
                // Every exception, including the ones thrown on purpose above, is logged here and
                // rethrown to the caller.
                NetUtil.TraceWriteException(e);
                NcLogger.Error(null, "非同期送信(ConfirmSend)の開始確認で例外が発生しました。");
                throw e;
            }
        }

        /// <summary>
        /// Starts one asynchronous socket send for the next chunk held by the state. It is called
        /// first by the public send methods and then again from SendDataCB for each remaining
        /// chunk. Disposed-object and socket errors raised while starting are passed to
        /// ThrowNetworkDisconnectedException, which throws in client mode. In server mode the state
        /// is ended as Disconnected, so the waiting caller wakes and ConfirmSend sees that state.
        /// </summary>
        private void BeginSend(NcSyncSendState nssState)
        {
            try
            {
                // PacketSenderが有効なとき PacketSender Thread(スレッドA)
                // 上記以外の時、 Main Thread(スレッドB)
                NetUtil.NcDebug(null, nssState.Header, "->   (Send依頼 {0:N0} bytes)", nssState.NextSendDataSize);

                try
                {
                    // Stamped before each chunk and paired with StampTransferEndTime in SendDataCB
                    // once the chunk completes.
                    nssState.StampTransferStartTime();
                    nssState.BeginSend();
                }
                catch (ObjectDisposedException e)
                {
                    NetUtil.TraceWriteException(e);
                    this.ThrowNetworkDisconnectedException(e, "NNW-1094");
                    nssState.EndSended(NcNetDataTransferState.Disconnected);
                    return;
                }
                catch (SocketException e)
                {
                    NetUtil.TraceWriteException(e);
                    this.ThrowNetworkDisconnectedException(e, "NNW-1095");
                    nssState.EndSended(NcNetDataTransferState.Disconnected);
                    return;
                }
            }
            catch (Exception e)
            {
                NcLogger.WriteException(e);
                NcLogger.Error(MethodBase.GetCurrentMethod(), "非同期送信の開始(BeginSend)で例外が発生しました。");
                throw e;
            }
        }

        // 画像を最大限送りたいときは、 State == Connected のチェックをしないほうがよい

        /// <summary>
        /// 送信終了コールバック
        /// </summary>
        private void SendDataCB(IAsyncResult ar)
        {
            // PacketSenderが有効なとき PacketSender Thread(スレッドA)
            // 上記以外の時、 ReceiveDataCB を実行した Worker Thread(スレッドA)
            NcSyncSendState nssState = (NcSyncSendState)ar.AsyncState;

            // Runs when one socket send completes; the state arrives as the async state. The state
            // reads Sending for the rest of this callback, and only the EndSended calls below set
            // a final state.
            nssState.State = NcNetDataTransferState.Sending;
            nssState.CallCountUp();

            // Dispose等が実行されたならここで終了
            if (nssState.TargetSocket == null)
            {
                // A null socket on the state is taken as disposal during the send. It ends the
                // transfer as ForcedCancellation, which ConfirmSend turns into
                // NcNetworkCancelException.
                nssState.ErrorMessage = NcMessage.GetMessage("NNW-4065");
                NcLogger.Warning(MethodBase.GetCurrentMethod(), "[NcNet] 強制キャンセルされました。SessionId={0}", sendState == null ? 0 : sendState.SessionId);
                try
                {
                    nssState.EndSended(NcNetDataTransferState.ForcedCancellation);
                }
                catch (Exception e)
                {
                    NetUtil.TraceWriteException(e);
                    NcLogger.Error(MethodBase.GetCurrentMethod(), "非同期送信の終了処理(SendDataCB)のEndSended処理で例外が発生しました。");
                    throw e;
                }
                return;
            }
            else
            {
                // A cancellation requested through IsForcedCancellation is noticed only here,
                // between chunks, and the chunk that just completed is not collected with EndSend.
                if (nssState.IsForcedCancellation == true)
                {
                    nssState.ErrorMessage = NcMessage.GetMessage("NNW-4066");
                    NcLogger.Warning(MethodBase.GetCurrentMethod(), "[NcNet] {0}: 強制キャンセルされました。SessionId={1}", ((System.Net.IPEndPoint)nssState.TargetSocket.RemoteEndPoint).Address.ToString(), sendState == null ? 0 : sendState.SessionId);
                    try
                    {
                        nssState.EndSended(NcNetDataTransferState.ForcedCancellation);
                    }
                    catch (Exception e)
                    {
                        NetUtil.TraceWriteException(e);
                        NcLogger.Error(MethodBase.GetCurrentMethod(), "非同期送信の終了処理(SendDataCB)のEndSended処理で例外が発生しました。");
                        throw e;
                    }
                    return;
                }
            }

            try
            {
                // ここを通ったときの送信データ量はキチンと得ないといけない
                Int32 len = 0;
                try
                {
                    // EndSend returns how many bytes this chunk actually wrote, which can be fewer
                    // than requested; that count drives the completion checks below.
                    len = nssState.TargetSocket.EndSend(ar);
                    NetUtil.NcDebug(null, nssState.TargetSocket, "-> 送信データ： {0:N0} bytes", len);
                }
                catch (ObjectDisposedException e)
                {
                    NcLogger.Warning(MethodBase.GetCurrentMethod(), "[NcNet] ObjectDisposedExceptionが発生　SessionId={0}", sendState == null ? 0 : sendState.SessionId);
                    NetUtil.TraceWriteException(e);
                    try
                    {
                        // Any failure while collecting the result ends the transfer as
                        // Disconnected, whatever the exception type.
                        nssState.EndSended(NcNetDataTransferState.Disconnected);
                    }
                    catch (Exception e2)
                    {
                        NetUtil.TraceWriteException(e2);
                        NcLogger.Error(MethodBase.GetCurrentMethod(), "非同期送信の終了処理(SendDataCB)のEndSended処理で例外が発生しました。");
                        throw e;
                    }
                    return;
                }
                catch (SocketException e)
                {
                    NcLogger.Warning(MethodBase.GetCurrentMethod(), "[NcNet] SocketExceptionが発生　SessionId={0}", sendState == null ? 0 : sendState.SessionId);
                    NetUtil.TraceWriteException(e);
                    try
                    {
                        nssState.EndSended(NcNetDataTransferState.Disconnected);
                    }
                    catch (Exception e2)
                    {
                        NetUtil.TraceWriteException(e2);
                        NcLogger.Error(MethodBase.GetCurrentMethod(), "非同期送信の終了処理(SendDataCB)のEndSended処理で例外が発生しました。");
                        throw e;
                    }
                    return;
                }
                catch (Exception e)
                {
                    NcLogger.Warning(MethodBase.GetCurrentMethod(), "[NcNet] Exceptionが発生　SessionId={0}", sendState == null ? 0 : sendState.SessionId);
                    NetUtil.TraceWriteException(e);
                    try
                    {
                        nssState.EndSended(NcNetDataTransferState.Disconnected);
                    }
                    catch (Exception e2)
                    {
                        NetUtil.TraceWriteException(e2);
                        NcLogger.Error(MethodBase.GetCurrentMethod(), "非同期送信の終了処理(SendDataCB)のEndSended処理で例外が発生しました。");
                        throw e;
                    }
                    return;
                }

                nssState.StampTransferEndTime();

                // 転送済みデータ量をカウント
                nssState.AddSendDataSize(len);
                if ((nssState.SendTransMode == NcSyncSendState.SendMode.FileSend))
                {
                    // Progress leaves out the protocol header: the header size is subtracted from
                    // the running total, and CallProgress clamps a negative result to 0 while only
                    // header bytes have gone out.
                    CallProgress(nssState.SendedDataSize - NcProtocolHeader.HeaderSize);
                }

                // For example, with a TotalDataSize of 3000 and a first chunk of 1024 bytes, 1024
                // < 3000, so another send starts from this callback thread and the caller keeps
                // waiting. Once the total reaches exactly 3000, the state becomes Sended.
                if (nssState.SendedDataSize < nssState.TotalDataSize)
                {
                    // 送り足りないときは、再度送る
                    nssState.WatiTransfer();
                    BeginSend(nssState);
                    return;
                }
                else if (nssState.SendedDataSize > nssState.TotalDataSize)
                {
                    // Having sent more than the total counts as an error, not as success.
                    NcLogger.Error(MethodBase.GetCurrentMethod(), "[NcNet] 送信データオーバー ({0:N0} bytes > {1:N0} bytes)", nssState.SendedDataSize, nssState.TotalDataSize);
                    try
                    {
                        nssState.EndSended(NcNetDataTransferState.Error);
                    }
                    catch (Exception e)
                    {
                        NetUtil.TraceWriteException(e);
                        NcLogger.Error(MethodBase.GetCurrentMethod(), "非同期送信の終了処理(SendDataCB)のEndSended処理で例外が発生しました。");
                        throw e;
                    }
                    return;
                }
                else
                {
                    // 送り切ったなら (len == NextSendDataSize)
                    nssState.EndSended(NcNetDataTransferState.Sended);
                }
            }
            catch (Exception e)
            {
                NcLogger.WriteException("非同期送信オブジェクト", e);
                try
                {
                    // An unexpected exception in the counting and continuation steps, including
                    // one from a chained BeginSend, ends the transfer as Disconnected so the
                    // waiting caller is released.
                    nssState.EndSended(NcNetDataTransferState.Disconnected);
                }
                catch (Exception e2)
                {
                    NcLogger.WriteException(e2);
                    NcLogger.Error(MethodBase.GetCurrentMethod(), "非同期送信の終了処理(SendDataCB)のEndSended処理で例外が発生しました。");
                    throw e;
                }
            }

            // Reached after a final state is set or after the catch above; chained sends return
            // earlier and log nothing here.
            NetUtil.NcDebug(null, nssState.TargetSocket, "-> 送信処理完了 ({0}) {1:N0} bytes", nssState.State, nssState.SendedDataSize);
            NcLogger.Trace(null, "-> 送信処理完了 ({0}) {1:N0} bytes sessionId={2}", nssState.State, nssState.SendedDataSize, nssState.SessionId); 
            return;
        }

        public void SetFtProgress(FtProgress m)
        {
            // Set before a file send to receive progress; replacing it affects every later
            // callback.
            ftProgressMethod = m;
        }

        private void CallProgress(long siz)
        {
            // Reports only when a callback is set; a size of zero or less is passed on as 0.
            if (ftProgressMethod == null)
                return;
            if (siz <= 0)
            {
                siz = 0;
            }
            ftProgressMethod(siz);
        }
    }
}
