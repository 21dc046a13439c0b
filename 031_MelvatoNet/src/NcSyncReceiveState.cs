/*
 * Receives one protocol message at a time: a fixed-size NcProtocolHeader, then a payload whose
 * total length the header gives. WriteReceiveData splits each chunk of received bytes into header
 * bytes and payload bytes. It sends the payload through one shared writer, which the
 * ResetMemoryReceive, ResetFileReceive or ResetFilesReceive call made beforehand points at the
 * in-memory store, a pooled file buffer or a temporary file. Bytes that arrive past the end of a
 * message are held back and replayed at the start of the next Reset call. EndRecived closes the
 * writer and then either runs the registered callback on another thread or signals the event that
 * WaitReceived blocks on.
 */
using Melvato.Common;
using Melvato.Util;
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;

namespace Melvato.Net
{
    //内部状態クラス・非同期受信について
    internal class NcSyncReceiveState : NcSyncState
    {
        #region 特に外部に公開しないメンバー

        private static long count = 0;
        private static object lockObj = new object();
        /// <summary>
        /// Set by SetNotifyCompletedReceivedMethod and cleared by ReinitializePre. When it is
        /// non-null, EndRecived reports completion through it and does not signal
        /// transferSyncEnvent.
        /// </summary>
        private NotifyCompletedReceivedMethod ncrMethod = null; // 処理完了時のコールバックメソッド
        private object ncrMethodRetobj = null; // コールバックメソッドの戻り値
        /// <summary>
        /// Pooled receive array exposed through Buffer. Setup and ReinitializePre replace it when
        /// RecvBufferSize grows beyond what it was obtained for, and Dispose returns it to
        /// NcByteDataManager.
        /// </summary>
        private NcByteData buffer = null; // 通信データの読み取りバッファ

        /// <summary>
        /// Target of every payload write. Depending on the last Reset call it is recvStoredBuffer,
        /// a stream over fileDataBuffer, or a stream to the temporary file. DisposeOfFileWriter
        /// closes it and sets it to null.
        /// </summary>
        private BinaryWriter bwriter = null; // 受信データ出力用
        private NcTransferFileList recvFileListData { get; set; } // 受信ファイルリストデータ

        /// <summary>
        /// Holds bytes that arrived after the current message's TotalDataSize was reached.
        /// ReinitializePost feeds them back through WriteReceiveData once the next writer is in
        /// place.
        /// </summary>
        private NcByteData nextDataBuffer = null;

        internal TransFileData recvFileData = null; //今回受信するファイルの情報
        internal ReusableMemoryBuffer recvStoredBuffer = null;  //繰り返し登録されたデータを記憶するためのバッファ

        public SendMode SendTransMode { get; set; }

        /// <summary>
        /// Cached at construction and in Setup, so the per-chunk trace calls in WriteReceiveData
        /// skip their formatting when tracing is off.
        /// </summary>
        private bool validTrace; // ログがトレースレベルのときはtrue

        /// <summary>
        /// Identifies this receiver in the error log that WriteReceiveData writes when it fails.
        /// </summary>
        public long serialNum; // 受信用

        public delegate void NotifyCompletedReceivedMethod(object args);
        /// <summary>
        /// ResetMemoryReceive sets DataSend, while ResetFileReceive and ResetFilesReceive set
        /// FileSend.
        /// </summary>
        public enum SendMode
        {
            DataSend = 0,
            FileSend = 1
        }

        #endregion

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public NcSyncReceiveState(Socket s, NcTransferControlCondition ntcc) : base(s, ntcc)
        {
            // packetSize caps how much NextReceiveDataSize asks for per read, so it is kept equal
            // to the receive buffer size the buffer was sized for.
            packetSize = ntCondition.RecvBufferSize;
            NcLogger.Trace(null, "NcSyncReceiveStateで{0}のバイト配列を確保", packetSize);
            buffer = NcByteDataManager.GetNcByteData(packetSize);
            NoDataReceiveStartTime = DateTime.MinValue;
            this.validTrace = NcLogger.ValidTrace();
        }

        /// <summary>
        /// 再初期化処理
        /// <para>コネクションプールからインスタンスを再利用する際は、本メソッドで再初期化を実施します</para>
        /// </summary>
        /// <param name="s"></param>
        /// <param name="ntcc"></param>
        public void Setup(Socket s, NcTransferControlCondition ntcc)
        {
            // Restores the per-connection state so a pooled instance behaves like a new one for
            // socket s.
            socket = s;
            ntCondition = ntcc;

            dtState = NcNetDataTransferState.None;
            // A new unsignalled event means that a completion signalled during the previous use
            // cannot release a WaitReceived call on this one.
            transferSyncEnvent = new ManualResetEvent(false);
            IsDisposed = false;

            // The policy value is in megabytes. With the default 5 the threshold is 5 × 1024 ×
            // 1024 = 5,242,880 bytes, which ResetFileReceive compares against the file size.
            fileTranFileDataBufferSize = NcPolicy.GetValueAsInt("/Communication/Advanced/MaxFileTransContBuffer", 5) * 1024 * 1024;

            packetSize = ntCondition.RecvBufferSize;
            NcLogger.Trace(null, "Setupで{0}のバイト配列を確保", ntCondition.RecvBufferSize);
            // The pooled array is kept when it is already large enough. It is swapped only when it
            // is smaller than the new RecvBufferSize, or created when absent.
            if (buffer != null && buffer.ByteArray.Length < packetSize)
            {
                NcByteDataManager.ReleaseByte(ref buffer);
                buffer = NcByteDataManager.GetNcByteData(ntCondition.RecvBufferSize);
            }
            else if (buffer == null)
            {
                buffer = NcByteDataManager.GetNcByteData(ntCondition.RecvBufferSize);
            }
            NoDataReceiveStartTime = DateTime.MinValue;

            this.validTrace = NcLogger.ValidTrace();
        }


        /// <summary>
        /// DataReceiveStartTimeを返す
        /// </summary>
        public DateTime NoDataReceiveStartTime { get; set; }

        /// <summary>
        /// 解放処理
        /// </summary>
        public override void Dispose()
        {
            NetUtil.NcTrace(null, this, "NcSyncReceiveState.Dispose");

            // The base state is disposed first. The pooled arrays, the stored-data buffer, the
            // writer and the file-transfer buffer are then each released and nulled, so a repeated
            // Dispose finds nothing left to release.
            base.Dispose();


            NcByteDataManager.ReleaseByte(ref buffer);
            NcByteDataManager.ReleaseByte(ref nextDataBuffer);
            buffer = null;
            nextDataBuffer = null;

            if (recvStoredBuffer != null)
            {
                recvStoredBuffer.Dispose();
                recvStoredBuffer = null;
            }

            DisposeOfFileWriter();

            if (fileDataBuffer != null)
            {
                NetUtil.NcTrace(null, this, "NcSyncReceiveState.Dispose fileDataBuffer release");
                // fileDataBuffer came from the file-transfer pool (GetFileTranNcByteData), so it
                // goes back through the matching release call and not ReleaseByte.
                NcByteDataManager.ReleaseFileTranNcByteData(ref fileDataBuffer);
                fileDataBuffer = null;
            }
        }

        /// <summary>
        /// プロトコルヘッダを強制消却する。
        /// </summary>
        public void ClearHeader()
        {
            if (currentPtclHeader != null)
            {
                NetUtil.NcTrace(null, this, "ClearHeader");
                currentPtclHeader.Reset();
            }
        }

        /// <summary>
        /// Prepares to receive the next message into memory.
        /// </summary>
        public void ResetMemoryReceive()
        {
            NcUtilLogger.Trace(MethodBase.GetCurrentMethod(), "ResetMemoryReceive sessionId={0}", _sessionId);

            ReinitializePre();
            DisposeOfFileWriter();

            // This must follow ReinitializePre, which creates or resets recvStoredBuffer.
            // ReinitializePost must come after it, because the replayed leftover bytes are written
            // through bwriter.
            bwriter = recvStoredBuffer;

            ReinitializePost();

            SendTransMode = SendMode.DataSend;
        }

        /// <summary>
        /// Prepares to receive a single file, held in memory or on disk depending on its size.
        /// </summary>
        public void ResetFileReceive(TransFileData tfdt)
        {
            NcLogger.Trace(MethodBase.GetCurrentMethod(), "ResetFileReceive ローカルファイル={0} sessionId={1}", tfdt.LocalFile, _sessionId);

            ReinitializePre();
            DisposeOfFileWriter();
            recvFileData = tfdt;

            // Example with the default threshold of 5,242,880 bytes: a 1,000,000-byte file is
            // collected in the pooled fileDataBuffer, while a 10,000,000-byte file streams to the
            // temporary file.
            if (fileTranFileDataBufferSize > tfdt.FileSize)
            {
                if (fileDataBuffer == null)
                {
                    fileDataBuffer = NcByteDataManager.GetFileTranNcByteData();
                }
                // A MemoryStream over a fixed array range cannot grow. Writes past FileSize bytes
                // throw NotSupportedException, which WriteData turns into the Error processing
                // state.
                bwriter = new BinaryWriter(new MemoryStream(fileDataBuffer.ByteArray, 0, (int)tfdt.FileSize));
            }
            else
            {
                bwriter = new BinaryWriter(FileUtil.OpenWriteFileStream(recvFileData.TransferTargetTemporaryFilePath, 8192));
            }

            // Runs after the writer is chosen so that any bytes left over from the previous
            // message land in this file.
            ReinitializePost();
            SendTransMode = SendMode.FileSend;
        }

        /// <summary>
        /// The shared first half of every Reset: it clears the sync state, drops the previous file,
        /// readies recvStoredBuffer, forgets the callback and grows the receive buffer when needed.
        /// </summary>
        private void ReinitializePre()
        {
            ResetSyncState();

            if (recvFileData != null)
            {
                DisposeOfFileWriter();
                recvFileData = null;
            }
            if (recvStoredBuffer == null)
            {
                // Created on first use with the continuous-use limit and receive size from the
                // transfer condition, then only reset on later calls, so its memory is reused
                // across messages.
                recvStoredBuffer = new ReusableMemoryBuffer(ntCondition.LimitContinuesAndUsesBufferSize, ntCondition.RecvBufferSize);
            }
            else
            {
                recvStoredBuffer.Reset();
            }

            ncrMethod = null;
            ncrMethodRetobj = null;

            // Example: packetSize 8192 and a new RecvBufferSize of 65536 gives a new 65536-byte
            // array. A smaller new size keeps the existing array.
            if (packetSize < ntCondition.RecvBufferSize)
            {
                if (buffer != null)
                {
                    NcByteDataManager.ReleaseByte(ref buffer);
                }

                buffer = NcByteDataManager.GetNcByteData(ntCondition.RecvBufferSize);
            }
            packetSize = ntCondition.RecvBufferSize;
        }


        /// <summary>
        /// Replays the bytes held by SafekeepingNextData as the first data of the message the
        /// caller has just prepared for.
        /// </summary>
        private void ReinitializePost()
        {
            try
            {
                if (nextDataBuffer != null)
                {
                    if (currentPtclHeader != null)
                    {
                        // The leftover header's size and state are cleared before the replay. The
                        // header is reset but not removed, so the replayed bytes go through
                        // WriteReceiveData's continued-read branch.
                        currentPtclHeader.DataSize = 0;
                        currentPtclHeader.Reset();
                    }

                    WriteReceiveData(nextDataBuffer.ByteArray, nextDataBuffer.Size);

                    NcByteDataManager.ReleaseByte(ref nextDataBuffer);
                    nextDataBuffer = null;
                }
            }
            catch (Exception e)
            {
                NcLogger.WriteException(e);
                throw e;
            }
        }

        /// <summary>
        /// Closing the writer also closes its stream, which flushes a temporary file to disk.
        /// </summary>
        public void DisposeOfFileWriter()
        {
            if (bwriter != null)
            {
                bwriter.Close();
                bwriter = null;
            }
        }

        /// <summary>
        /// 受信完了時に呼び出すメソッドを登録する
        /// </summary>
        /// <param name="m"></param>
        public void SetNotifyCompletedReceivedMethod(NotifyCompletedReceivedMethod m, object retobj)
        {
            this.ncrMethod = m;
            this.ncrMethodRetobj = retobj;
        }


        /// <summary>
        /// 続けて受信する必要のあるデータの量
        /// </summary>
        public int NextReceiveDataSize
        {
            // How many bytes the next read should request. It is never more than packetSize, and
            // it counts down to the end of the current message including its header.
            get
            {
                if (currentPtclHeader == null)
                {
                    // No header yet: only the rest of the header is requested, so the first read
                    // cannot run into the payload.
                    return NcProtocolHeader.HeaderSize - (int)TransedDataSize;
                }
                else
                {
                    // Example: TotalDataSize 10000 and packetSize 4096. After 2000 bytes it
                    // returns 4096, and after 8000 bytes it returns 2000.
                    long ds = currentPtclHeader.TotalDataSize - TransedDataSize;
                    if (ds > packetSize)
                    {
                        return packetSize;
                    }
                    else
                    {
                        return (int)ds;
                    }
                }
            }
        }

        public byte[] Buffer
        {
            get { return buffer.ByteArray; }
        }

        /// <summary>
        /// ReusableMemoryBufferが受信データを一時保管できる容量を超えそうなのでファイル転送に切り替える時
        /// ファイル転送用の記録領域に記録済みのデータをメモリ上から返す。
        /// </summary>
        /// <returns></returns>
        public byte[] GetReceivedByteData()
        {
            return this.recvStoredBuffer.GetStoredData();
        }

        /// <summary>
        /// 通信データを書き込む
        /// </summary>
        /// <param name="b"></param>
        private void WriteData(byte[] b, int offset, int leng)
        {
            // Once an IOException is recorded, later chunks are dropped while the caller keeps
            // draining the connection. EndRecived clears the recorded error.
            if (this.ErrorException != null)
            {
                NcLogger.Information(null, "例外が発生していたのでWriteDataは何もしない");
                return;
            }
            try
            {
                NcUtilLogger.Trace(null, "b.length={0} offset={1}, leng={2} fileDataBufferWriteLength={3}, sessionId={4}", b.Length, offset, leng,
                    fileDataBufferWriteLength, _sessionId);
                bwriter.Write(b, offset, leng);
            }
            catch (IOException e) // ディスク空き不足含む
            {
                NcLogger.WriteException("データ受信中にIOException発生", e);
                // The error is recorded, not thrown, so the socket read loop continues and the
                // failure shows through ErrorException.
                this.ErrorException = e; // ここでは受信終了しない
            }
            catch (Exception ex)
            {
                // Only the first non-IO failure moves the state to Error. Any later failure
                // returns without logging again.
                if (InternalProcessingState != InternalProcessingStateType.None)
                {
                    return;
                }
                NcLogger.WriteException("データ受信中にエラーが発生", ex);
                InternalProcessingState = InternalProcessingStateType.Error;
            }
        }

        /// <summary>
        /// Takes leng bytes that were just read, copies header bytes into
        /// currentPtclHeader.byteData, writes payload bytes through bwriter, and advances
        /// TransedDataSize. TransedDataSize counts header bytes as well as payload bytes.
        /// </summary>
        public void WriteReceiveData(byte[] wrtbytes, int leng)
        {
            try
            {

                //既にヘッダが読み終わっている場合 （継続読み）
                if (currentPtclHeader != null)
                {
                    // Example: TotalDataSize 1000, TransedDataSize 900, leng 300. ss is 100, so
                    // 100 bytes are written and TransedDataSize becomes 1000, while the other 200
                    // bytes are kept for the next message.
                    if (TransedDataSize + leng > currentPtclHeader.TotalDataSize)   // 予定のデータをオーバー
                    {
                        if (this.validTrace)
                        {
                            NetUtil.NcTrace(null, currentPtclHeader, "★ 受信データオーバー ({0:N0} bytes > {1:N0} bytes)",
                                TransedDataSize + leng, currentPtclHeader.TotalDataSize);
                        }

                        //サイズを超過分だけ引く
                        int ss = (int)(currentPtclHeader.TotalDataSize - TransedDataSize);

                        // ss is 0 when this message was already complete, so nothing from the
                        // chunk belongs to it.
                        if (ss > 0)
                        {
                            WriteData(wrtbytes, 0, ss);
                            TransedDataSize += ss;
                        }

                        if (this.validTrace)
                        {
                            NetUtil.NcTrace(null, currentPtclHeader, "   次回分に保管 ({0:N0} bytes)", leng - ss);
                        }

                        // The surplus starts at offset ss in wrtbytes and replaces anything
                        // previously saved.
                        if (leng > ss) // 余分なデータを次回に保存
                        {
                            SafekeepingNextData(wrtbytes, ss, leng - ss);
                        }
                    }
                    else if (leng > 0) // 受信データあり
                    {
                        NetUtil.NcDebug(null, this, "else if(leng > 0)");
                        // A header whose total is only the header length has not been decoded yet.
                        // When this chunk completes the header bytes, they are filled in and
                        // decoded before any payload is written.
                        if (currentPtclHeader.TotalDataSize == NcProtocolHeader.HeaderSize && TransedDataSize + leng >= NcProtocolHeader.HeaderSize)
                        {
                            //古いヘッダの全ての情報が取得出来ていない可能性がある為、不足している分を補う
                            Array.Copy(wrtbytes, 0L, currentPtclHeader.byteData, (int)TransedDataSize, NcProtocolHeader.HeaderSize - TransedDataSize);
                            NcLogger.Information(null, "OK");
                            // A header that cannot be decoded is fatal for the connection. The
                            // endpoints are logged when the socket still exposes them, and the
                            // generic message is logged otherwise.
                            if (!currentPtclHeader.MappingFromSelfByteData())
                            {
                                NcLogger.Error(MethodBase.GetCurrentMethod(), "[NcNet] currentPtclHeader.MappingFromSelfByteDataが失敗 sessionId={0}", _sessionId);
                                try
                                {
                                    IPEndPoint dest = (IPEndPoint)socket.RemoteEndPoint;
                                    IPEndPoint client = (IPEndPoint)socket.LocalEndPoint;
                                    NcLogger.Error(MethodBase.GetCurrentMethod(), "[NcNet] {0}({1}) <= {2}({3}) プロトコル解析に失敗（初期読み）", dest.Address, dest.Port, client.Address, client.Port);
                                }
                                catch (Exception)
                                {
                                    NcLogger.Error(MethodBase.GetCurrentMethod(), "[NcNet] プロトコル解析に失敗（初期読み）");
                                }

                                throw new NcNetworkFatalException(NcMessage.GetMessage("NNW-1039"));
                            }

                            TotalDataSize = currentPtclHeader.TotalDataSize;

                            // Example with header length H: TransedDataSize = H − 10 and leng 50.
                            // The first 10 bytes finish the header, and the payload is written
                            // from offset 10 with length 40.
                            WriteData(wrtbytes, NcProtocolHeader.HeaderSize - (int)TransedDataSize, (int)TransedDataSize + leng - NcProtocolHeader.HeaderSize);
                            TransedDataSize += leng;
                        }
                        else
                        {
                            // Pure payload chunk: the whole chunk goes to the writer.
                            WriteData(wrtbytes, 0, leng);
                            TransedDataSize += leng;
                        }
                    }
                }
                else
                {
                    if (currentPtclHeader == null)
                    {
                        // The first bytes of a message always create the header object, so later
                        // chunks of the same message take the continued-read branch above.
                        currentPtclHeader = new NcProtocolHeader();
                    }

                    // Whole-header read. Example with header length H and leng = H + 500: the
                    // header is copied from offset 0 and decoded, then 500 payload bytes are
                    // written from offset H.
                    if ((leng >= NcProtocolHeader.HeaderSize) && (TransedDataSize <= 0)) // レンジスした長さがヘッダ長より大きい＝ヘッダ一発読み
                    {
                        Array.Copy(wrtbytes, currentPtclHeader.byteData, NcProtocolHeader.HeaderSize);

                        if (!currentPtclHeader.MappingFromSelfByteData())
                        {
                            try
                            {
                                IPEndPoint dest = (IPEndPoint)socket.RemoteEndPoint;
                                IPEndPoint client = (IPEndPoint)socket.LocalEndPoint;
                                NcLogger.Error(MethodBase.GetCurrentMethod(), "[NcNet] {0}({1}) <= {2}({3}) プロトコル解析に失敗（初期読み）", dest.Address, dest.Port, client.Address, client.Port);
                            }
                            catch (Exception)
                            {
                                NcLogger.Error(MethodBase.GetCurrentMethod(), "[NcNet] プロトコル解析に失敗（初期読み）");
                            }

                            throw new NcNetworkFatalException(NcMessage.GetMessage("NNW-1039"));
                        }

                        TotalDataSize = currentPtclHeader.TotalDataSize; // ヘッダを解析した結果、読み込むべきトータルの長さがわかる
                        NetUtil.NcDebug(null, this, "ヘッダが読み込まれたので受信データ量を設定する。 TotalDataSize={0}", TotalDataSize);

                        // A chunk of exactly H bytes writes nothing; the payload comes in later
                        // reads.
                        if (leng > NcProtocolHeader.HeaderSize) // 余剰長あり
                        {
                            WriteData(wrtbytes, NcProtocolHeader.HeaderSize, leng - NcProtocolHeader.HeaderSize);
                        }

                        // The whole chunk, header bytes included, is counted toward TotalDataSize.
                        TransedDataSize += leng;
                    }
                    else if ((TransedDataSize + leng >= NcProtocolHeader.HeaderSize) && (TransedDataSize > 0)) // 初期化短読み中で今回読み込んでヘッダサイズを超えた
                    {
                        // A header with no payload size yet is replaced by a fresh object before
                        // the remaining header bytes are copied in.
                        if (currentPtclHeader.DataSize == 0)
                        {
                            currentPtclHeader.Reset();
                            currentPtclHeader = new NcProtocolHeader();
                        }
                        // When the header bytes are already all present, only the payload offset
                        // is computed below and no header is decoded here.
                        if (NcProtocolHeader.HeaderSize != TransedDataSize)
                        {
                            Array.Copy(wrtbytes, 0, currentPtclHeader.byteData, (int)TransedDataSize, NcProtocolHeader.HeaderSize - (int)TransedDataSize);
                            if (!currentPtclHeader.MappingFromSelfByteData())
                            {
                                try
                                {
                                    IPEndPoint dest = (IPEndPoint)socket.RemoteEndPoint;
                                    IPEndPoint client = (IPEndPoint)socket.LocalEndPoint;
                                    NcLogger.Error(MethodBase.GetCurrentMethod(), "[NcNet] {0}({1}) <= {2}({3}) プロトコル解析に失敗（継続読み）", dest.Address, dest.Port, client.Address, client.Port);
                                }
                                catch (Exception)
                                {
                                    NcLogger.Error(MethodBase.GetCurrentMethod(), "[NcNet] プロトコル解析に失敗（継続読み）");
                                }
                                throw new NcNetworkFatalException(NcMessage.GetMessage("NNW-1040"));
                            }

                            TotalDataSize = currentPtclHeader.TotalDataSize; // ヘッダを解析した結果、読み込むべきトータルの長さがわかる
                            NetUtil.NcDebug(null, this, "2 ヘッダが読み込まれたので受信データ量を設定する。 TotalDataSize={0}", TotalDataSize);
                        }

                        // Example: header length H with H − 20 bytes already received and leng
                        // 100. 20 bytes finish the header, and 80 payload bytes are written from
                        // offset 20.
                        int tempTransedDataSize = NcProtocolHeader.HeaderSize - (int)TransedDataSize; // ヘッダ長 - 受信済み分

                        if (leng > tempTransedDataSize) // 余剰長あり
                        {
                            WriteData(wrtbytes, tempTransedDataSize, leng - tempTransedDataSize);
                        }

                        TransedDataSize += leng;
                    }
                    else // ヘッダ分割
                    {
                        // The chunk does not yet complete the header. Its bytes are appended at
                        // the current position of the header array and nothing is written to
                        // bwriter.
                        Array.Copy(wrtbytes, 0, currentPtclHeader.byteData, (int)TransedDataSize, leng);
                        TransedDataSize += leng;
                    }

                    // A message with no payload is complete once its header is in, so the header
                    // is cleared straight away.
                    if (currentPtclHeader != null && TransedDataSize >= currentPtclHeader.TotalDataSize)
                    {
                        ClearHeader();
                    }

                    if (this.validTrace && currentPtclHeader != null)
                    {
                        NetUtil.NcTrace(null, currentPtclHeader, "<= プロトコルヘッダ情報：ProcCD={0}, OrderCD={1}, Read Size={2} bytes", currentPtclHeader.ProcessCode, currentPtclHeader.OrderCode, TotalDataSize);
                    }
                }
            }
            catch (Exception e)
            {
                NcLogger.WriteException(e);
                NcLogger.Error(null, "NcSyncReceiveState.WriteReceiveData レシーバのシリアル={0}で例外発生", this.serialNum);
                throw e;
            }
        }


        /// <summary>
        /// Copies the surplus into a pooled array of exactly leng bytes. Any earlier surplus is
        /// released first, so only the latest one is kept.
        /// </summary>
        private void SafekeepingNextData(byte[] data, int offset, int leng)
        {
            if (this.nextDataBuffer != null)
            {
                NcByteDataManager.ReleaseByte(ref nextDataBuffer);
                nextDataBuffer = null;
            }

            nextDataBuffer = NcByteDataManager.GetNcByteData(leng);
            Array.Copy(data, offset, nextDataBuffer.ByteArray, 0, leng);
        }

        /// <summary>
        /// 受信したデータの長さ
        /// </summary>
        public long ReceivedDataSize
        {
            get
            {
                return TransedDataSize;
            }
        }


        /// <summary>
        /// 受信が完了した時に行う処理
        /// </summary>
        /// <param name="state"></param>
        public void EndRecived(NcNetDataTransferState state)
        {
            // The state is stored and the writer closed before anyone is notified, so a callback
            // or waiter sees finished output.
            dtState = state;
            DisposeOfFileWriter();
            // With a callback, RunThread starts RunCompletedAfterOperation, which queues the
            // callback on the thread pool, and transferSyncEnvent is not set. A WaitReceived in
            // that case runs until its timeout.
            if (ncrMethod != null)
            {
                NcManager.RunThread("RunCompletedAfterOperation", RunCompletedAfterOperation);
            }
            else
            {
                if (transferSyncEnvent != null)
                {
                    transferSyncEnvent.Set();
                }
            }
            // Cleared after notification, ready for the next message. Code that needs the error
            // must read it in the callback or right after waking.
            ErrorException = null;
        }

        /// <summary>
        /// 非同期受信完了時のコールバックメソッドを起動する
        /// </summary>
        private void RunCompletedAfterOperation()
        {
            //コールバック通知メソッドを呼び出す
            ThreadPool.QueueUserWorkItem(RunCompletedReportMethod, this);
        }

        /// <summary>
        /// 受信処理がデータ接続を切断するのを待つ
        /// </summary>
        /// <param name="mtimeout"></param>
        public void WaitReceived(int mtimeout)
        {
            // Waits up to mtimeout milliseconds. On timeout dtState is overwritten with Timeout,
            // whatever EndRecived may later set.
            bool isy = transferSyncEnvent.WaitOne(mtimeout, false);
            if (!isy) // タイムアウトの時
            {
                dtState = NcNetDataTransferState.Timeout;
            }
        }

        /// <summary>
        /// 受信完了時のコールバックメソッドを処理する。
        /// </summary>
        /// <param name="args"></param>
        private void RunCompletedReportMethod(object args)
        {
            try
            {
                if (args == null)
                {
                    return;
                }
                // The instance comes through the thread-pool argument. A null callback, or an
                // exception thrown by it, ends here: the exception is logged and not passed on.
                NcSyncReceiveState state = ((NcSyncReceiveState)args);
                if (state.ncrMethod == null) return;

                state.ncrMethod(state.ncrMethodRetobj);
            }//try
            catch (Exception e)
            {
                NcLogger.WriteException("NcSyncReceiveState." + MethodBase.GetCurrentMethod().Name + "()", e);
            }
        }

        /// <summary>
        /// 複数ファイル受信の前処理
        /// </summary>
        /// <param name="fileList"></param>
        /// <param name="tfdt"></param>
        public void ResetFilesReceive(NcTransferFileList fileList, TransFileData tfdt)
        {
            // Prepares to receive several files into the pooled file-transfer buffer. The listed
            // files are only traced.
            NcLogger.Trace(null, "ResetFileReceive start sessionId={0}", _sessionId);

            foreach (FilePair filePair in fileList.GetTransfeFiles())
            {
                NcLogger.Trace(MethodBase.GetCurrentMethod(), "ResetFileReceive ローカルファイル={0}の受信の前処理を実施", filePair.LocalFile);
            }

            ReinitializePre();
            DisposeOfFileWriter();

            recvFileData = tfdt;


            if (fileDataBuffer == null)
            {
                fileDataBuffer = NcByteDataManager.GetFileTranNcByteData();
            }

            NcLogger.Debug(null, "ResetFileReceive fileDataBuffer.ByteArray.length={0}", fileDataBuffer.ByteArray.Length);
            fileDataBufferWriteLength = 0;
            // The stream covers the whole pooled array and cannot grow, so the combined data of
            // the files must fit in fileDataBuffer.ByteArray.Length bytes. Writing from position 0
            // overwrites the previous contents.
            bwriter = new BinaryWriter(new MemoryStream(fileDataBuffer.ByteArray));

            ReinitializePost();
            SendTransMode = SendMode.FileSend;
        }

        /// <summary>
        /// Reset to 0 by ResetFilesReceive and written to the trace by WriteData.
        /// </summary>
        private int fileDataBufferWriteLength;
    }
}
