/*
 * Receives one message from a socket into an NcSyncReceiveState, either blocking until it is done
 * (ReceiveData) or asynchronously with a completion callback (ReceiveDataAsync, ReceiveFileAsync,
 * ReceiveFilesAsync). Each entry point resets the state, optionally registers a completion method,
 * and calls BeginReceive, which starts a socket read that completes in ReceiveDataCB.
 * ReceiveDataCB appends the bytes and keeps starting new reads until the protocol header's
 * TotalDataSize is reached, and retries zero-byte reads until the no-data interval runs out. The
 * blocking path waits on the state and turns its final value into an exception in ConfirmReceive,
 * while the file callbacks write the buffered bytes to files and signal the transfer data's event.
 * A later async call replaces the callback and arguments stored by an earlier one.
 */
using Melvato.Common;
using Melvato.Util;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;

namespace Melvato.Net
{
    /// <summary>
    /// Owns one NcSyncReceiveState until Dispose nulls it; the receive entry points return quietly
    /// once it is null, but State and IsForcedCancellation read it directly and must not be used
    /// after Dispose.
    /// </summary>
    internal class NcNetDataReceiver : NcNetDataTransfer, IDisposable
    {
        /// <summary>
        /// Caller's completion callback for the async entry points, invoked with crdMethodArgs by
        /// ReceiveDataAsyncCB or ReceiveFileAsyncCB once the receive has ended.
        /// </summary>
        private CompletedRecivedData crdMethod;
        private object crdMethodArgs;

        /// <summary>
        /// Holds the socket, read buffer, header, accumulated data, transfer state and wait event;
        /// it is written by socket callback threads and read by the thread that started the
        /// receive.
        /// </summary>
        internal NcSyncReceiveState receiveState;

        public long serialNum;
        #region コンストラクタ

        /// <summary>
        /// ntcc supplies the limits used later: RecvTimeout for the blocking wait and
        /// NoDataPacketIntervalTime for the zero-byte read timeout in ReceiveDataCB.
        /// </summary>
        public NcNetDataReceiver(Socket s, NcTransferControlCondition ntcc, NcNetDataTransModeCode mode, long sessionId)
            : base(s, mode)
        {
            receiveState = new NcSyncReceiveState(s, ntcc);
            s.ReceiveTimeout = 100; // とりあえず100ms

            // The state starts as Received, the only value ReceiveFileAsyncCB accepts;
            // BeginReceive switches it to Receiving before each read.
            receiveState.State = NcNetDataTransferState.Received;

            receiveState.SessionId = sessionId;
        }
        #endregion

        #region Dispose

        public override void Dispose()
        {
            // The base is disposed first, then the state; the null check lets Dispose be called
            // again without effect.
            base.Dispose();

            if (receiveState != null)
            {
                NetUtil.NcTrace(null, this, "NcNetDataReceiver.Dispose");
                receiveState.Dispose();
                receiveState = null;
            }
        }
        #endregion

        #region プロパティ

        public NcSyncReceiveState ReceiveState
        {
            get { return receiveState; }
        }

        public NcNetDataTransferState State
        {
            get { return receiveState.State; }
        }

        public bool IsForcedCancellation
        {
            get { return receiveState.IsForcedCancellation; }
            set { receiveState.IsForcedCancellation = value; }
        }
        #endregion

        #region 受信後のデータ取得

        /// <summary>
        /// ncProtocolHeaderを取得します。
        /// </summary>
        /// <returns></returns>
        public NcProtocolHeader GetNcProrocolHeader()
        {
            return receiveState.Header;
        }

        /// <summary>
        /// 受信したデータを獲得します。
        /// </summary>
        /// <returns></returns>
        public byte[] GetReceivedDataBuffer()
        {
            return receiveState.GetReceivedByteData();
        }

        /// <summary>
        /// 受信したデータサイズを取得します。
        /// </summary>
        /// <returns></returns>
        public long GetReceivedDataSize()
        {
            return receiveState.ReceivedDataSize;
        }
        #endregion

        #region データ受信処理

        /// <summary>
        /// データを受信する
        /// </summary>
        public void ReceiveData()
        {
            // Passing 0 selects the RecvTimeout from the transfer conditions as the wait limit.
            ReceiveData(0);
        }

        /// <summary>
        /// Blocking receive: reset, start the first read, wait for the callback chain to end the
        /// state, then check the result. A waitTime of 0 or less uses RecvTimeout instead.
        /// </summary>
        public void ReceiveData(int waitTime)
        {
            if (receiveState == null)
            {
                return;
            }

            // Prepares the state for a new in-memory receive before the first read is started, so
            // results of an earlier message are not mixed in.
            receiveState.ResetMemoryReceive();

            BeginReceive(receiveState);

            if (waitTime > 0)
            {
                // 指定された時間で終了待ちする。
                receiveState.WaitReceived(waitTime);
            }
            else
            {
                receiveState.WaitReceived(receiveState.TransferControlCondition.RecvTimeout);
            }

            // Runs after the wait whichever way it ended; if the chain is still going, the state
            // is Receiving, which falls into the last branch of ConfirmReceive and raises
            // NNW-1109.
            ConfirmReceive(receiveState);
        }

        /// <summary>
        /// 非同期でデータを受信する(メモリ分割受信用)
        /// </summary>
        public void ReceiveDataAsync(CompletedRecivedData f, object retargs)
        {
            // Without a connected socket the method returns without starting a read, so the
            // caller's callback is never invoked.
            if (receiveState == null ||
               receiveState.socket == null ||
               receiveState.socket.Connected == false)
                return;

            // Stored before BeginReceive because the completion may run on another thread as soon
            // as the read finishes.
            this.crdMethod = f;
            this.crdMethodArgs = retargs;

            // The completion method registered next is given this receiver itself as its argument,
            // which is the form ReceiveDataAsyncCB expects.
            receiveState.ResetMemoryReceive();

            // 受信完了時のコールバック準備
            receiveState.SetNotifyCompletedReceivedMethod(
                new NcSyncReceiveState.NotifyCompletedReceivedMethod(
                this.ReceiveDataAsyncCB),
                this);

            // Clears the header left from a previous message so the new message's header is parsed
            // from the fresh data.
            if (receiveState.Header != null)
            {
                receiveState.Header.Reset();
            }

            // バッファ開始
            BeginReceive(receiveState);
        }


        /// 非同期メモリ受信完了時のコールバック
        private void ReceiveDataAsyncCB(object args)
        {
            // Anything other than an NcNetDataReceiver is ignored. The wait event is set before
            // the caller's callback runs, so a waiting thread may resume while that callback is
            // still running.
            if (args == null) return;

            NcNetDataReceiver recvData = (args as NcNetDataReceiver);
            if (recvData == null)
                return;

            Melvato.Common.NcLogger.Debug(null, "ReceiveDataAsyncCB start");
            // 関数を終了
            if (recvData.receiveState != null &&
               recvData.receiveState.transferSyncEnvent != null)
                recvData.receiveState.transferSyncEnvent.Set();

            if (recvData.crdMethod != null)
                recvData.crdMethod(recvData.crdMethodArgs);
            Melvato.Common.NcLogger.Debug(null, "ReceiveDataAsyncCB end");
        }

        /// <summary>
        /// 非同期でファイルデータを受信する
        /// </summary>
        public void ReceiveFileAsync(CompletedRecivedData f, object retargs, TransFileData tfdt)
        {
            // Single-file receive: the file bytes collect in the state's fileDataBuffer and are
            // written out by ReceiveFileAsyncCB once the whole message is in.
            NcLogger.Trace(null, $"ReceiveFileAsync start sessionId={receiveState?.SessionId}");
            if (receiveState == null)
                return;

            this.crdMethod = f;
            this.crdMethodArgs = retargs;

            // The list built next has the receiver at index 0 and the TransFileData at index 1;
            // ReceiveFileAsyncCB tells the single-file case from the multi-file case by the type
            // at index 1.
            receiveState.ResetFileReceive(tfdt);

            // 受信オブジェクトand送受信データControl用オブジェクトを引き回すためにリストで管理する
            List<object> argsArray = new List<object> { this, tfdt };

            // 受信完了時のコールバック準備 二番目の引数を送受信データControl用リストを扱えるようにする
            receiveState.SetNotifyCompletedReceivedMethod(new NcSyncReceiveState.NotifyCompletedReceivedMethod(this.ReceiveFileAsyncCB), argsArray);

            // 受信開始
            BeginReceive(receiveState);
        }

        // 複数ファイルデータを非同期で受信する
        public void ReceiveFilesAsync(CompletedRecivedData f, object retargs, NcTransferFileList fileList, TransFileData tfdt)
        {
            // Multi-file receive: all listed files arrive back to back in one buffer and
            // ReceiveFileAsyncCB splits them by each pair's FileSize.
            NcLogger.Trace(null, $"ReceiveFilesAsync start sessionId={receiveState?.SessionId}");
            if (receiveState == null)
                return;

            this.crdMethod = f;
            this.crdMethodArgs = retargs;

            // The argument list must stay in this order: receiver, file list, TransFileData,
            // because the callback reads index 1 as NcTransferFileList and index 2 as
            // TransFileData.
            receiveState.ResetFilesReceive(fileList, tfdt);

            // 受信オブジェクトand送受信データControl用オブジェクトを引き回すためにリストで管理する
            List<object> argsArray = new List<object> { this, fileList, tfdt };
            // 受信完了時のコールバック準備 二番目の引数を送受信データControl用リストを扱えるようにする
            receiveState.SetNotifyCompletedReceivedMethod(new NcSyncReceiveState.NotifyCompletedReceivedMethod(this.ReceiveFileAsyncCB), argsArray);

            // 受信開始
            BeginReceive(receiveState);

            NcLogger.Trace(null, "ReceiveFilesAsync開始処理が終了");
        }

        // 受信したファイルデータを専用のしくみで確認するのでここでは状態の確認だけ行い専用メソッドに処理を渡す

        /// <summary>
        /// 非同期ファイル受信完了時のコールバック
        /// </summary>
        /// <param name="args"></param>
        private void ReceiveFileAsyncCB(object args)
        {
            NcNetDataReceiver netDataReceiver = null;
            TransFileData tfData = null;
            NcTransferFileList flist = null;

            // args is either the receiver alone, in which case tfData and flist stay null, or one
            // of the lists built by ReceiveFileAsync or ReceiveFilesAsync.
            if (args is NcNetDataReceiver)
            {
                netDataReceiver = (NcNetDataReceiver)args;
            }
            else
            {
                List<object> argList = (args as List<object>);
                netDataReceiver = (argList[0] as NcNetDataReceiver);
                if (argList[1] is TransFileData)
                {
                    tfData = argList[1] as TransFileData;
                }
                else if (argList[1] is NcTransferFileList)
                {
                    flist = argList[1] as NcTransferFileList;
                    tfData = argList[2] as TransFileData;
                }
            }

            MethodBase mb = MethodInfo.GetCurrentMethod();
            // Only a receive that ended as Received goes on; any other state throws
            // NcNetworkFatalException on the callback thread.
            if (netDataReceiver.State != NcNetDataTransferState.Received)
            {
                NetUtil.NcTrace(mb, this, "受信エラー {0}", netDataReceiver.State);
                throw new NcNetworkFatalException(NcMessage.GetMessage("NNW-1012"));
            }

            // The caller's callback runs before the buffered data is written to files, so the
            // files are only complete once AfterProcessServerSideEvent is set below.
            netDataReceiver.crdMethod(netDataReceiver.crdMethodArgs);

            // 送信側に存在しないファイルを選択していた場合はハッシュコード確認を行わない
            if (tfData.ErrorException == null)
            {
                // The buffer holds the files' bytes back to back in GetTransfeFiles order, and
                // binCount is the offset of the current file. Example: sizes 10000 and 300 put the
                // first at offset 0 and the second at 10000.
                if (flist != null)
                { // 複数ファイルの受信処理
                    tfData.AfterProcessServerSideErrorFlag = false;

                    byte[] readBuff = new byte[8192]; // ファイルを読み込む区間
                    int binCount = 0;
                    try
                    {
                        using (BinaryReader br = new BinaryReader(new MemoryStream(netDataReceiver.receiveState.fileDataBuffer.ByteArray)))
                        {
                            foreach (FilePair fpair in flist.GetTransfeFiles())
                            {
                                int tranSize = 0;
                                string fileName = null;
                                // For Put the data is written to RemoteFile, otherwise to
                                // LocalFile; the chosen and expanded name is then stored into
                                // RemoteFile in both cases, which the trace message below prints.
                                if (flist.ftDirection == FileTransDirection.Put)
                                {
                                    fileName = fpair.RemoteFile;
                                }
                                else
                                {
                                    fileName = fpair.LocalFile;
                                }

                                // Names beginning with "[" are expanded by
                                // NcEnvironment.ExpandMacro before the file is opened.
                                if (fileName.StartsWith("[")) //コード設計書書式マクロ変換(ポスト版)
                                {
                                    fileName = NcEnvironment.ExpandMacro(fileName);
                                }
                                fpair.RemoteFile = fileName;

                                using (FileStream fs = FileUtil.OpenWriteFileStream(fileName, 8192))
                                {
                                    // Copies exactly FileSize bytes; for a FileSize of 0 the loop
                                    // never runs and an empty file is written.
                                    while (tranSize != fpair.FileSize)
                                    {
                                        long readSiz = 0;
                                        // Chunks are at most 8192 bytes, the last one trimmed.
                                        // Example: FileSize 10000 reads 8192, then 10000 - 8192 =
                                        // 1808.
                                        if (tranSize + readBuff.Length > fpair.FileSize)
                                        {
                                            readSiz = fpair.FileSize - tranSize;
                                        }
                                        else
                                        {
                                            readSiz = readBuff.Length;
                                        }

                                        int size = br.Read(readBuff, 0, (int)readSiz);
                                        // A read of 0 means the buffer ran out before this file
                                        // was complete; the exception is caught below and the
                                        // remaining files are not written.
                                        if (size <= 0)
                                        {
                                            throw new EndOfStreamException();
                                        }
                                        tranSize += size;
                                        fs.Write(readBuff, 0, size);
                                    }

                                    // The list's options are copied onto each pair before
                                    // SettingInformationToTargetFile uses it.
                                    fpair.IsFileDate = flist.IsFileDate;
                                    fpair.IsAttribute = flist.IsAttribute;
                                    fpair.IsFileDate = flist.IsFileDate;
                                    fpair.IsFileStream = flist.IsFileStream;
                                    fpair.IsAutoCreateDirectory = flist.IsAutoCreateDirectory;
                                    fpair.IsCheckedHash = flist.IsCheckedHash;
                                }

                                // クライアント側が送ってきたハッシュコードと受信したファイルで作ったコードが同じになるか確認
                                TransFileDataUtil.SettingInformationToTargetFile(fpair, receiveState.fileDataBuffer.ByteArray, binCount, tranSize, hopeFlag);
                                // The call above checks this file's region at offset binCount with
                                // length tranSize; adding tranSize moves binCount to the start of
                                // the next file's bytes.
                                binCount += tranSize;

                                if (NcLogger.ValidTrace())
                                {
                                    NcLogger.Trace(null, $"メモリから{fpair.RemoteFile}のファイルへの分割読込処理が終了");
                                }
                            }
                        }
                    }
                    catch (Exception ex2)
                    {
                        // A failure on any file ends the loop and is recorded on tfData rather
                        // than thrown, so both events below are still set.
                        NcLogger.WriteException(ex2);
                        tfData.AfterProcessServerSideErrorFlag = true;
                        tfData.AfterProcessServerSideErrorMsg = ex2.Message;
                    }

                    // 関数を終了
                    if (netDataReceiver.receiveState.transferSyncEnvent != null)
                        netDataReceiver.receiveState.transferSyncEnvent.Set();

                    // Signals the thread waiting for the server-side post-processing, after the
                    // transfer event has been released.
                    tfData.AfterProcessServerSideEvent.Set();

                    return;

                }
                else //単一ファイル
                {
                    // Small single files are written straight from the buffer; a FileSize not
                    // below fileTranFileDataBufferSize goes to
                    // TransFileData.AfterProcessServerSide instead.
                    if (tfData != null && tfData.FileSize < netDataReceiver.receiveState.fileTranFileDataBufferSize)
                    {
                        string fileName = null;
                        if (FileTransDirection.Put == tfData.ftDirection)
                        {
                            fileName = tfData.RemoteFile;
                        }
                        else
                        {
                            fileName = tfData.LocalFile;
                        }
                        if (fileName.StartsWith("[")) //コード設計書書式マクロ変換
                        {
                            fileName = NcEnvironment.ExpandMacro(fileName);
                        }
                        try
                        {
                            using (FileStream fs = FileUtil.OpenWriteFileStream(fileName))
                            {
                                // Writes the first FileSize bytes of the buffer, starting at
                                // offset 0.
                                fs.Write(netDataReceiver.receiveState.fileDataBuffer.ByteArray, 0, (int)tfData.FileSize);
                            }
                        }
                        catch (Exception ex)
                        {
                            NcLogger.WriteException(ex);
                            tfData.AfterProcessServerSideErrorFlag = true;
                            tfData.AfterProcessServerSideErrorMsg = ex.Message;
                        }
                        // Runs even when the write failed, over offset 0 and length FileSize of
                        // the buffer.
                        TransFileDataUtil.SettingInformationToTargetFile(tfData, netDataReceiver.receiveState.fileDataBuffer.ByteArray, 0, (int)tfData.FileSize, hopeFlag);

                        // 関数を終了
                        if (netDataReceiver.receiveState.transferSyncEnvent != null)
                            netDataReceiver.receiveState.transferSyncEnvent.Set();

                        tfData.afterProcessServerSideEvent.Set();
                        return;
                    }
                    else
                    {
                        // 関数を終了
                        if (netDataReceiver.receiveState.transferSyncEnvent != null)
                            netDataReceiver.receiveState.transferSyncEnvent.Set();

                        // This branch does not set afterProcessServerSideEvent here; that is left
                        // to AfterProcessServerSide.
                        TransFileData.AfterProcessServerSide(tfData, this.hopeFlag);
                    }
                }
            }
            else
            {
                // The error is only logged; the event is still set so the waiting thread is
                // released, and the caller's callback has already run above.
                Melvato.Common.NcLogger.Debug(null, "recvFileData.ErrorException is not null");
                Melvato.Common.NcLogger.WriteException(tfData.ErrorException);
                tfData.afterProcessServerSideEvent.Set();
            }
        }

        /// <summary>
        /// 受信結果を確認します。
        /// </summary>
        /// <param name="nsrState"></param>
        private void ConfirmReceive(NcSyncReceiveState nsrState)
        {
            // 受信処理が正常終了しているかどうかの判断
            if (nsrState.State == NcNetDataTransferState.Disconnected)
            {
                // Maps the final state to an exception; a disconnect that carries an error message
                // is logged as a warning first and uses a different message id from one without.
                if (nsrState.HasErrorMessage)
                {
                    Melvato.Common.NcLogger.Warning(System.Reflection.MethodBase.GetCurrentMethod(),
                                                    "[NcNet] ネットワーク切断：{0}", nsrState.ErrorMessage);
                    ThrowNetworkDisconnectedException(null, "NNW-1086"); // 受
                }
                else
                {
                    ThrowNetworkDisconnectedException(null, "NNW-1087"); // 受
                }
                nsrState.EndRecived(NcNetDataTransferState.Disconnected);
            }
            else if (nsrState.State == NcNetDataTransferState.Error)
            {
                ThrowNetworkDisconnectedException(null, "NNW-1088"); // 受
                nsrState.EndRecived(NcNetDataTransferState.Error);
            }
            else if (nsrState.State == NcNetDataTransferState.Timeout)
            {
                ThrowNetworkDisconnectedException(null, "NNW-1085"); // 受
                nsrState.EndRecived(NcNetDataTransferState.Timeout);
            }
            else if (nsrState.State == NcNetDataTransferState.ForcedCancellation)
            {
                // Cancellation ends the state and then raises NcNetworkCancelException rather than
                // a disconnect exception, so callers can tell a cancel from a failure.
                nsrState.EndRecived(NcNetDataTransferState.ForcedCancellation);
                throw new NcNetworkCancelException();
            }
            else if (nsrState.State != NcNetDataTransferState.Received)
            {
                ThrowNetworkDisconnectedException(null, "NNW-1109"); // 受
                nsrState.EndRecived(NcNetDataTransferState.Error);
            }
        }
        #endregion

        #region データ受信制御

        /// <summary>
        /// 受信処理
        /// </summary>
        /// <param name="nsrState"></param>
        private void BeginReceive(NcSyncReceiveState nsrState)
        {
            Melvato.Util.NcUtilLogger.Trace(null, $"BeginReceive sesionId={nsrState.SessionId} 読み込み依頼 {nsrState.NextReceiveDataSize:N0} bytes)");
            // With nothing left to read, the state ends as Received without touching the socket;
            // this covers both a first call and a continuation from ReceiveDataCB.
            if (nsrState.NextReceiveDataSize <= 0)
            {
                nsrState.EndRecived(NcNetDataTransferState.Received);
                return;
            }
            Melvato.Util.NcUtilLogger.Trace(null, $"  (読み込み依頼 {nsrState.NextReceiveDataSize:N0} bytes)");

            try
            {
                // Stamps the start time, marks Receiving, then starts an asynchronous read of up
                // to NextReceiveDataSize bytes into Buffer, with the state passed along as
                // AsyncState for ReceiveDataCB.
                nsrState.StampTransferStartTime();
                nsrState.State = NcNetDataTransferState.Receiving;
                nsrState.TargetSocket.BeginReceive(
                            nsrState.Buffer, 0,
                            nsrState.NextReceiveDataSize, SocketFlags.Partial,
                            new AsyncCallback(this.ReceiveDataCB), nsrState);
            }
            // pipe以外の以下だけがスローされる
            // System.Net.Sockets.SocketException
            // System.ObjectDisposedException
            catch (ObjectDisposedException ex)
            {
                // Only failures in starting the read are caught here; failures of the read itself
                // surface in ReceiveDataCB through EndReceive.
                NetUtil.TraceWriteException(ex);
                ThrowNetworkDisconnectedException(ex, "NNW-1089"); // 受
                nsrState.EndRecived(NcNetDataTransferState.Disconnected);
            }
            catch (SocketException ex)
            {
                NetUtil.TraceWriteException(ex);
                ThrowNetworkDisconnectedException(ex, "NNW-1090"); // 受
                nsrState.EndRecived(NcNetDataTransferState.Disconnected);
            }
        }
        #endregion

        #region コールバック
        /// <summary>
        /// データ受信コールバック
        /// </summary>
        /// <param name="ar"></param>
        private void ReceiveDataCB(IAsyncResult ar)
        {
            // Handles one completed read and then either ends the state or starts the next read,
            // so one message arrives through a chain of these callbacks.
            NcSyncReceiveState nsrState = (NcSyncReceiveState)ar.AsyncState;
            NetUtil.NcTrace(null, this, "ReceiveDataCB start SessionId={0}", nsrState.SessionId);
            // A disposed state means the receiver has been torn down, so the callback returns
            // without completing the read.
            if (nsrState == null || nsrState.IsDisposed)
            {
                NcUtilLogger.Information(null, $"ReceiveDataCB 既に切断されているので処理は実施しません。");
                return;
            }

            // ソケットがnullである場合は何もしない。
            // 第一に正常終了したかどうかの判断は、スローされる例外にて行う
            nsrState.State = NcNetDataTransferState.Receiving;
            nsrState.CallCountUp();

            // A null socket is treated as a forced cancellation, and so is the cancel flag below;
            // both end the state before EndReceive is called.
            if (nsrState.TargetSocket == null)
            {
                Melvato.Common.NcLogger.Information(null, "強制キャンセル中と判断し受信処理を停止します。");
                nsrState.ErrorMessage = NcMessage.GetMessage("NNW-4062");
                nsrState.EndRecived(NcNetDataTransferState.ForcedCancellation);
                return;
            }

            if (nsrState.IsForcedCancellation)
            {
                Melvato.Common.NcLogger.Information(null, "通信処理の強制キャンセル依頼が届いているので終了");
                nsrState.ErrorMessage = NcMessage.GetMessage("NNW-4063");
                nsrState.EndRecived(NcNetDataTransferState.ForcedCancellation);
                return;
            }

            try
            {
                int dataRecvSize = 0;
                try
                {
                    // The byte count decides the rest: 0 goes to the no-data timer, anything
                    // larger is appended to the received data.
                    dataRecvSize = nsrState.TargetSocket.EndReceive(ar);
                    NetUtil.NcDebug(null, nsrState.TargetSocket, "<= 受信データ： {0:N0} bytes", dataRecvSize);
                }
                catch (ObjectDisposedException ex)
                {
                    Melvato.Common.NcLogger.Warning(System.Reflection.MethodBase.GetCurrentMethod(),
                                                    "[NcNet] ObjectDisposedException: {0}", ex.Message);
                    NetUtil.TraceWriteException(ex);
                    nsrState.ErrorMessage = ex.Message;
                    nsrState.EndRecived(NcNetDataTransferState.Disconnected);
                    return; }
                catch (SocketException ex)
                {
                    // The warning names the remote address and port; for error code 10054 the
                    // exception is only traced, other codes go to the exception log. All three
                    // catches end the state as Disconnected.
                    Melvato.Common.NcLogger.Warning(MethodInfo.GetCurrentMethod(),
                                                    "[NcNet] {0}({2}): SocketException: {1}",
                                                    ((IPEndPoint)nsrState.TargetSocket.RemoteEndPoint).Address.ToString(),
                                                    ex.Message, ((IPEndPoint)nsrState.TargetSocket.RemoteEndPoint).Port);
                    if (ex.ErrorCode == 10054)
                        NetUtil.TraceWriteException(ex);
                    else
                        NcLogger.WriteException(ex);

                    nsrState.ErrorMessage = ex.Message;
                    nsrState.EndRecived(NcNetDataTransferState.Disconnected);
                    return;
                }
                catch (Exception ex)
                {
                    Melvato.Common.NcLogger.Warning(MethodInfo.GetCurrentMethod(),
                                                    "[NcNet] ReceiveDataCBでExceptionが発生　Address情報={0}",
                                                    ((IPEndPoint)nsrState.TargetSocket.RemoteEndPoint).Address.ToString());
                    NcLogger.WriteException(ex);
                    nsrState.EndRecived(NcNetDataTransferState.Disconnected);
                    return;
                }

                // 接続異常
                // 受信データなしが指定時間続いたらソケット通信切れたとみなして終了する。
                if (dataRecvSize <= 0)
                {
                    // The first zero-byte read records the start time and later ones measure the
                    // elapsed milliseconds. Example: with NoDataPacketIntervalTime 5000, retries
                    // about every 300 ms end as Timeout once 5000 ms have passed; a negative span
                    // restarts the timer at zero.
                    DateTime now = DateTime.Now;
                    if (nsrState.NoDataReceiveStartTime != DateTime.MinValue)
                    {
                        TimeSpan span = now - nsrState.NoDataReceiveStartTime;
                        int c = (int)span.TotalMilliseconds;
                        if (c < 0)
                        {
                            nsrState.NoDataReceiveStartTime = now;
                            c = 0;
                        }

                        if (nsrState.TransferControlCondition.NoDataPacketIntervalTime <= c)
                        {
                            nsrState.ErrorMessage = NcMessage.GetMessage("NNW-4064");
                            nsrState.EndRecived(NcNetDataTransferState.Timeout);
                            Melvato.Common.NcLogger.Warning(System.Reflection.MethodBase.GetCurrentMethod(),
                                                            "[NcNet] {0}: 無通信が指定時間をオーバーしました。SessionId={1}",
                                                            ((IPEndPoint)nsrState.TargetSocket.RemoteEndPoint).Address.ToString(), nsrState.SessionId);
                            ThrowNetworkDisconnectedException(null, "NNW-1121"); // Streamで止まった場合、ここに来る
                            return;
                        }
                    }
                    else
                    {
                        nsrState.NoDataReceiveStartTime = now;
                    }

                    // Sleeps 300 ms and waits before starting the read again, so repeated
                    // zero-byte reads do not loop tightly.
                    ThreadUtil.Sleep(300);
                    nsrState.WatiTransfer();
                    BeginReceive(nsrState);  // データが送られてくるまで待つ
                    return;
                }

                // Any data resets the no-data timer, so the interval counts only consecutive empty
                // reads.
                nsrState.NoDataReceiveStartTime = DateTime.MinValue;
                nsrState.StampTransferEndTime();

                // Appends this chunk; reading continues until enough bytes are in for
                // HasProtocolHeader to report a header.
                nsrState.WriteReceiveData(nsrState.Buffer, dataRecvSize);

                // ncProtocolHeaderの解析を試みる
                if (nsrState.HasProtocolHeader() == false)
                {
                    BeginReceive(nsrState);
                    return;
                }

                // データ受信を継続するかどうかの判断
                if (nsrState.SendTransMode == NcSyncReceiveState.SendMode.FileSend)
                {
                    // Progress is the received count minus the header size; CallProgress turns a
                    // negative value into 0.
                    CallProgress(nsrState.ReceivedDataSize - NcProtocolHeader.HeaderSize);
                }
                // ReceivedDataSize includes the header bytes and is compared with
                // Header.TotalDataSize; a shorter count starts another read.
                if (nsrState.ReceivedDataSize < nsrState.Header.TotalDataSize)
                {
                    nsrState.WatiTransfer();
                    BeginReceive(nsrState);
                }
                else
                {
                    nsrState.EndRecived(NcNetDataTransferState.Received);
                }
            }
            catch (Exception ex)
            {
                // Any other exception during processing ends the receive as Disconnected.
                Melvato.Common.NcLogger.Error(null, "ReceiveDataCBで例外が発生");
                nsrState.ErrorMessage = ex.Message;
                nsrState.EndRecived(NcNetDataTransferState.Disconnected);
            }

            // Logged on every path that did not return early, including right after a new read was
            // started, when the state shown is still Receiving.
            NetUtil.NcDebug(null, nsrState.TargetSocket, "<= 受信処理完了 ({1}) 結果的に受信したサイズ={0:N0} bytes",
                             nsrState.ReceivedDataSize, nsrState.State);
        }


        #endregion

        #region 進捗状況 を コールコール

        /// <summary>
        /// Optional progress callback set by SetFtProgress; while it is null, CallProgress does
        /// nothing.
        /// </summary>
        private FtProgress ftProgressMethod;

        public void SetFtProgress(FtProgress m)
        {
            this.ftProgressMethod = m;
        }

        /// <summary>
        /// Called only for file sends from ReceiveDataCB; a size of 0 or less is reported as 0.
        /// </summary>
        private void CallProgress(long siz)
        {
            if (ftProgressMethod == null)
                return;

            if (siz <= 0) siz = 0;
            ftProgressMethod(siz);
        }
        #endregion

        private static long count = 0;
        private static object lockObj = new object();

    }
}
