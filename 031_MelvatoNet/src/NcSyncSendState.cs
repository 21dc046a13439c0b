/*
 * Drives one outgoing transfer over a socket with non-blocking sends. A pooled instance is
 * prepared for each message by ResetMemorySend, ResetFileSend or InitFileSend; each runs
 * Reinitialize to serialize the protocol header and then attaches a BinaryReader over the payload.
 * BeginSend starts one asynchronous send, sending the header bytes first and then payload chunks
 * read into a pooled buffer. sendCB receives this object, and AddSendDataSize records progress so
 * the next BeginSend knows which phase and size apply. EndSended stores the outcome and signals
 * the event that WaitSended blocks on, while ReadSendDataFile fills fileDataBuffer on another
 * thread and signals fileDataReadEvent when it finishes or fails.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.IO;
using System.Threading;
using Melvato.Util;
using Melvato.Common;
using System.Diagnostics;
using System.Reflection;

namespace Melvato.Net
{
    /// <summary>
    /// ノンブロッキングソケットによるプロトコルヘッダ送受信において
    /// 処理状態の制御を行うクラス
    /// </summary>
    internal class NcSyncSendState : NcSyncState
    {
        //============================================
        #region インナークラス
        public enum SendMode
        {
            /// <summary>
            /// データ送信モード（通常ヘッダ）
            /// </summary>
            DataSend,

            /// <summary>
            /// ファイル送信モード（ファイル転送）
            /// </summary>
            FileSend
        }



        #endregion
        //============================================
        #region プロパティ
        /// <summary>
        /// 送信種別（ファイル・データ無し）
        /// </summary>
        public SendMode SendTransMode
        {
            // Set by the reset methods: DataSend for ResetMemorySend, FileSend for ResetFileSend
            // and InitFileSend.
            get;
            set;
        }

        #endregion

        //============================================
        #region メンバー変数
        private byte[] headerDataBytes;
        /// <summary>
        /// False after Reinitialize. AddSendDataSize sets it once the counted bytes reach the
        /// header length, which switches BeginSend and NextSendDataSize from header bytes to
        /// payload chunks.
        /// </summary>
        private bool isSendedHeader;
        /// <summary>
        /// Source of payload bytes: a MemoryStream over caller data or over fileDataBuffer, or a
        /// FileStream for large files. It is null when there is no payload.
        /// </summary>
        private BinaryReader breader;
        private AsyncCallback sendCB;
        /// <summary>
        /// Declared with new, so it hides NcSyncState.fileDataBuffer. Members of this class use
        /// this field, while code that sees the object as NcSyncState reaches the separate base
        /// field. It is obtained from and returned to NcByteDataManager through the file-transfer
        /// methods.
        /// </summary>
        private new NcByteData fileDataBuffer;
        private int fileReadRetryInterval;
        /// <summary>
        /// Reset when an asynchronous file read starts and set when it ends, whether it succeeded
        /// or not. readFileException tells the two outcomes apart.
        /// </summary>
        internal ManualResetEvent fileDataReadEvent;
        internal Exception readFileException;
        /// <summary>
        /// Pooled buffer for payload chunks. Reinitialize keeps it while SendBufferSize does not
        /// grow and replaces it only when it does.
        /// </summary>
        private NcByteData buffer = null;
        #endregion


        //============================================
        #region 初期化
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="s"></param>
        /// <param name="ntcc"></param>
        public NcSyncSendState(Socket s, NcTransferControlCondition ntcc, AsyncCallback cb, long sessionId) : base(s, ntcc)
        {
            // packetSize is taken from the condition here, so the first Reinitialize sees no
            // growth and allocates buffer through its null check instead.
            this.packetSize = ntCondition.SendBufferSize;
            this.sendCB = cb;
            this.fileDataReadEvent = new ManualResetEvent(false);
            this._sessionId = sessionId;
            // Read from policy with a default of 1000 only in the constructor; Setup leaves it as
            // it was.
            fileReadRetryInterval = NcPolicy.GetValueAsInt("/Communication/Advanced/FileTransfer/AsyncFileReadRetryInterval", 1000);
        }

        /// <summary>
        /// セットアップ
        /// </summary>
        /// <param name="s"></param>
        /// <param name="ntcc"></param>
        /// <param name="cb"></param>
        /// <param name="sessionId"></param>
        public void Setup(Socket s, NcTransferControlCondition ntcc, AsyncCallback cb, long sessionId)
        {
            // Repeats what the base and this constructor assign, so an instance can be bound to a
            // new socket and condition after Dispose has closed and nulled both events. It creates
            // fresh ManualResetEvent objects and clears IsDisposed and readFileException.
            this.socket = s;
            this.ntCondition = ntcc;
            this.dtState = NcNetDataTransferState.None;
            this.transferSyncEnvent = new ManualResetEvent(false);
            this.IsDisposed = false;
            // The policy value is in megabytes: the default 5 yields 5 * 1024 * 1024 = 5,242,880
            // bytes, the limit ResetFileSend compares file sizes against.
            this.fileTranFileDataBufferSize = NcPolicy.GetValueAsInt("/Communication/Advanced/MaxFileTransContBuffer", 5) * 1024 * 1024;

            this.packetSize = ntCondition.SendBufferSize;
            this.sendCB = cb;
            this.fileDataReadEvent = new ManualResetEvent(false);
            this._sessionId = sessionId;
            this.readFileException = null;
        }


        /// <summary>
        /// Dispose
        /// </summary>
        public override void Dispose()
        {
            NetUtil.NcTrace(null, this, "NcSyncSendState.Dispose");
            // Base Dispose runs first: it signals and closes transferSyncEnvent and nulls the
            // socket, the condition and the header.
            base.Dispose();

            if (buffer != null)
            {
                // Each pooled buffer goes back through its matching release method: buffer came
                // from GetNcByteData, and fileDataBuffer from GetFileTranNcByteData.
                NcByteDataManager.ReleaseByte(ref buffer);
            }
            if (fileDataBuffer != null)
            {
                NcByteDataManager.ReleaseFileTranNcByteData(ref fileDataBuffer);
            }
            headerDataBytes = null;
            fileDataBuffer = null;
            breader = null;
            buffer = null;
            DisposeBuffer();
            if (this.fileDataReadEvent != null)
            {
                // Closed and nulled here, so Setup must run before this instance is used again for
                // asynchronous file reads.
                fileDataReadEvent.Close();
                fileDataReadEvent = null;
            }
        }

        /// <summary>
        /// クラス情報をリセットして、再利用できるようにする
        /// メモリのデータを送信する場合
        /// </summary>
        /// <returns></returns>
        public void ResetMemorySend(NcProtocolHeader npHeader, byte[] data)
        {
            // Reinitialize must come first: it assigns currentPtclHeader, which the TotalDataSize
            // setter writes through.
            NcUtilLogger.Trace(null, "ResetMemorySend start sessionId={0}", _sessionId);
            // 初期化
            Reinitialize(npHeader);
            // 送信モードを設定
            SendTransMode = SendMode.DataSend;
            // With no payload, the held file buffer is returned and TotalDataSize equals the
            // header length. Once AddSendDataSize has counted the header, the remaining size is
            // zero.
            if (data == null)
            {
                breader = null;
                NcByteDataManager.ReleaseFileTranNcByteData(ref fileDataBuffer);
                fileDataBuffer = null;
                TotalDataSize = npHeader.Length;
                currentPtclHeader.Reset();
                return;
            }
            breader = new BinaryReader(new MemoryStream(data));
            // Example: a header Length of 128 and 1,000 data bytes give a TotalDataSize of 1,128.
            // The first 128 bytes go out from headerDataBytes and the rest through breader.
            TotalDataSize = npHeader.Length + data.Length;
        }

        /// <summary>
        /// クラス情報をリセットして、再利用できるようにする
        /// (転送)ファイル送信
        /// </summary>
        /// <returns></returns>
        public void ResetFileSend(NcProtocolHeader npHeader, string file, ref long fileSize)
        {
            NcLogger.Trace(MethodBase.GetCurrentMethod(), "ResetFileSend start sessionI={0}", _sessionId);

            // 初期化
            Reinitialize(npHeader);
            // 送信モードを設定
            this.SendTransMode = SendMode.FileSend;
            // ファイルを送信する場合は、一括でファイルを読むか否を判断
            fileSize = FileUtil.GetFileSize(file);            // ファイルサイズ取得しコントローラーにわたす 

            // Only files strictly smaller than the limit go to memory. With the default
            // 5,242,880-byte limit, a 3 MB file is served from fileDataBuffer, while a file of
            // exactly 5,242,880 bytes or more is streamed from disk.
            if (fileTranFileDataBufferSize > fileSize)
            {
                // 一括で読み込む
                if (fileDataBuffer == null)
                {
                    fileDataBuffer = NcByteDataManager.GetFileTranNcByteData();
                }
                // The MemoryStream exposes only the first fileSize bytes of the pooled array.
                // Those bytes are filled by AsyncRead, started through ReadSendDataFile, which
                // signals fileDataReadEvent afterwards.
                breader = new BinaryReader(new MemoryStream(fileDataBuffer.ByteArray, 0, (int)fileSize));
            }
            else
            {
                // 分割で読み込む
                breader = new BinaryReader(new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.Read, 1024 * 1024, FileOptions.SequentialScan));
            }

            TotalDataSize = npHeader.Length + fileSize;
        }

        /// <summary>
        /// クラス情報をリセットして、再利用できるようにする
        /// (転送)ファイル送信
        /// </summary>
        /// <returns></returns>
        public void InitFileSend(NcProtocolHeader npHeader, List<TransFileData> transFileDataList, long transTatalDataSize)
        {
            NcLogger.Trace(MethodBase.GetCurrentMethod(), "InitFileSend(一括) start sessionId={0} transTatalDataSize~{1}", this._sessionId, transTatalDataSize);

            // 初期化
            Reinitialize(npHeader);
            // 送信モードを設定
            this.SendTransMode = SendMode.FileSend;
            // ファイルを一括で読む
            if (fileDataBuffer == null)
            {
                fileDataBuffer = NcByteDataManager.GetFileTranNcByteData();
            }
            // This method always takes the in-memory path. It reads the first transTatalDataSize
            // bytes of fileDataBuffer, which AsyncReadFileList packs back to back from offset 0,
            // and the cast limits that size to the int range.
            breader = new BinaryReader(new MemoryStream(fileDataBuffer.ByteArray, 0, (int)transTatalDataSize));
            TotalDataSize = npHeader.Length + transTatalDataSize;
        }

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="npHeader"></param>
        private void Reinitialize(NcProtocolHeader npHeader)
        {
            NcUtilLogger.Trace(MethodBase.GetCurrentMethod(), "Reinitialize start sessionId={0}", this._sessionId);

            // State is reset before the new header is assigned, because ResetSyncState sets
            // currentPtclHeader to null.
            ResetSyncState();
            currentPtclHeader = npHeader;
            // The header is serialized once here, and BeginSend sends from this array during the
            // header phase.
            headerDataBytes = currentPtclHeader.ToBytes();
            isSendedHeader = false;
            // Closes the reader left from the previous message before a new one is attached.
            DisposeBuffer();

            //// Socketバッファサイズに変化しているかチェック
            //// 前回と異なる場合は、byte配列を新たに採番（変化が無い場合は、バッファを再利用）
            if (packetSize < ntCondition.SendBufferSize)
            {
                if (buffer != null)
                {
                    // 以前の確保していた領域よりも大きいサイズの場合は解放
                    NcByteDataManager.ReleaseByte(ref buffer);
                }
                // バッファサイズを大きくして取得
                buffer = NcByteDataManager.GetNcByteData(ntCondition.SendBufferSize);
            }
            packetSize = ntCondition.SendBufferSize;
            if (buffer == null)
            {
                // 管理プールから取得できなかった場合は、直接確保
                buffer = NcByteDataManager.GetNcByteData(packetSize);
            }
        }

        /// <summary>
        /// 同期用処理クラスをリセットして、再利用できるようにする
        /// </summary>
        protected override void ResetSyncState()
        {
            // Replaces the base version without calling it, so the previous header is neither
            // Reset nor zeroed here, and currentFileDataSize keeps its value.
            currentPtclHeader = null;
            dtState = NcNetDataTransferState.None;
            transedDataSize = 0;
            // Throws if transferSyncEnvent is null, as it is after Dispose until Setup creates a
            // new one.
            transferSyncEnvent.Reset();
            idealTransferTime = 0;
            idealPacketTransferTime = 0;
            // Start of the whole transfer, from which GetElapsedTime measures.
            timeTransferStart = DateTime.Now;
            InternalProcessingState = InternalProcessingStateType.NoProblem;
            timePacketTransferStart = DateTime.MinValue;
            timePacketTransferEnd = DateTime.MinValue;
            ErrorMessage = null;
        }


        /// <summary>
        /// バッファ解放処理
        /// </summary>
        public void DisposeBuffer()
        {
            if (this.breader != null)
            {
                // Closing the BinaryReader also closes the MemoryStream or FileStream beneath it.
                this.breader.Close();
                this.breader = null;
            }
        }
        #endregion



        //============================================
        #region プロパティ

        /// <summary>
        /// 送信済データ
        /// </summary>
        public long SendedDataSize
        {
            get { return TransedDataSize; }
        }

        /// <summary>
        /// 送受信済のデータサイズを保持
        /// </summary>
        /// <param name="leng"></param>
        public void AddSendDataSize(int leng)
        {
            TransedDataSize += leng;
            // Example with a header Length of 128: a partial send of 100 bytes leaves the flag
            // false and NextSendDataSize at 28. Adding those 28 brings the total to 128, and
            // payload sending begins.
            if (TransedDataSize >= currentPtclHeader.Length)
            {
                isSendedHeader = true;
            }
        }
        #endregion

        //============================================
        #region 送信処理
        public void BeginSend()
        {
            // Dispose nulls TargetSocket, so a send attempted after Dispose ends here with a
            // SocketException.
            if (TargetSocket == null)
            {
                throw new SocketException();
            }

            if (isSendedHeader)
            {
                try
                {
                    // プロトコルヘッダーが送信済みの場合は、Streamを配列に読み込む
                    byte[] readbytes = buffer.ByteArray;
                    // Reads at most NextSendDataSize bytes and sends only the count actually
                    // returned by Read.
                    int readbytesLen = breader.Read(readbytes, 0, NextSendDataSize);
                    NcUtilLogger.Trace(null, "転送(非ヘッダーデータ) readbytes={0} sessionId={1}", readbytesLen, this._sessionId);
                    // This instance is passed as the state object, so sendCB gets it back through
                    // IAsyncResult.AsyncState.
                    TargetSocket.BeginSend(buffer.ByteArray, 0, readbytesLen, SocketFlags.Partial, sendCB, this);
                }
                catch (Exception ex)
                {
                    // Only the first failure is logged and switches the state to Error; later
                    // failures leave it unchanged.
                    if (this.InternalProcessingState == InternalProcessingStateType.NoProblem)
                    {
                        NcLogger.WriteException("データ送信中にエラーが発生", ex);
                        this.InternalProcessingState = InternalProcessingStateType.Error;
                    }
                    // バッファ未初期化のまま参照した場合にエラーが発生するため、
                    // 異常終了の場合もデータを送信
                    TargetSocket.BeginSend(buffer.ByteArray, 0, NextSendDataSize, SocketFlags.Partial, sendCB, this);
                }
            }
            else
            {
                // Entering the header phase marks the transfer as Sending.
                State = NcNetDataTransferState.Sending;
                NcUtilLogger.Trace(null, "転送(ヘッダーデータ) readbytes={0} sessionId={1}", NextSendDataSize, this._sessionId);
                TargetSocket.BeginSend(headerDataBytes, 0, NextSendDataSize, SocketFlags.Partial, sendCB, this);
            }
        }

        /// <summary>
        /// 次に送信するデータサイズ
        /// </summary>
        public int NextSendDataSize
        {
            get
            {
                // Example with TotalDataSize 20,128 and packetSize 8192: after the 128-byte header
                // it returns 8192 twice, then 3,616 once TransedDataSize reaches 16,512. The cast
                // stays within int because the value is below packetSize.
                if (isSendedHeader)
                {
                    // ヘッダ送信済の場合
                    return (TotalDataSize - TransedDataSize) > packetSize
                        ? packetSize 
                        : (int)(TotalDataSize - TransedDataSize);
                }

                // ヘッダを送信中の場合
                if (TransedDataSize > 0)
                {
                    return 128 - (int)TransedDataSize;      // 送信途中で128バイト以下に満たなかった場合
                }

                return 128;                                 // 128バイト固定
            }
        }

        /// <summary>
        /// 送信終了時
        /// </summary>
        public void EndSended(NcNetDataTransferState state)
        {
            // Closes the payload reader and wakes WaitSended. The null check covers an event that
            // Dispose has already closed.
            dtState = state;
            if (breader != null)
            {
                breader.Close();
                breader = null;
            }
            if (this.transferSyncEnvent != null)
            {
                transferSyncEnvent.Set();
            }
        }

        /// <summary>
        /// 送信終了を待機
        /// </summary>
        public void WaitSended(int mtimeout)
        {
            // Waits up to mtimeout milliseconds. If the event is not signaled but the state
            // already reads Sended, that result stands; otherwise the state becomes Timeout, which
            // the caller reads through State.
            if (transferSyncEnvent.WaitOne(mtimeout, false))
            {
                return;
            }
            if (dtState == NcNetDataTransferState.Sended)
                return;
            dtState = NcNetDataTransferState.Timeout;
        }

        #endregion

        //============================================
        #region ファイル送信データの非同期読み込み

        internal void ClearReadFileToBuffer()
        {
            // Returns the pooled file buffer and clears the last read error. AsyncRead and
            // AsyncReadFileList fetch a new buffer on their next run.
            if (fileDataBuffer != null)
            {
                NcByteDataManager.ReleaseFileTranNcByteData(ref fileDataBuffer);
                fileDataBuffer = null;
            }
            this.readFileException = null;
        }

        internal void ReadSendDataFile(string file, long fileSize)
        {
            NcUtilLogger.Trace(null, "ReadSendDataFile file={0}の非同期読込を開始", file);
            // The reset happens before the thread starts, so a waiter cannot see a signal left
            // over from an earlier read.
            this.fileDataReadEvent.Reset();
            // AsyncRead receives the file path as its single object argument.
            NcManager.RunThread("AsyncReadFile", new ParameterizedThreadStart(this.AsyncRead), file);
            NcUtilLogger.Trace(null, "ReadSendDataFile file={0}の非同期読込を開始が終了", file);
        }

        internal void ReadSendDataFile(List<TransFileData> transFileDataList, long fileSize, int startFileCount, NcSession.FilesTransferCallbackDelegate calback)
        {
            this.fileDataReadEvent.Reset();
            // The array order (list, startFileCount, callback) must match the casts in
            // AsyncReadFileList.
            NcManager.RunThread("AsyncReadFileList", new ParameterizedThreadStart(this.AsyncReadFileList), new object[] { transFileDataList, startFileCount, calback });
        }

        private void AsyncRead(object fileNameObj)
        {
            // Elapsed time on this stopwatch is compared with SendTimeout in milliseconds.
            Stopwatch timeout = new Stopwatch();
            timeout.Start();
            var asyncReadFileException = false;
            try
            {
                if (this.fileDataBuffer == null)
                {
                    this.fileDataBuffer = NcByteDataManager.GetFileTranNcByteData();
                }
                var fileName = fileNameObj as string;
                // Read below asks for exactly FileInfo.Length bytes at offset 0 of the pooled
                // array.
                var fileInfo = new FileInfo(fileName);
                // Retries until SendTimeout runs out. An exception while opening or reading the
                // file stops the loop early.
                while (timeout.ElapsedMilliseconds <= TransferControlCondition.SendTimeout && !asyncReadFileException)
                {
                    // ファイル操作が失敗した場合は繰り返す
                    try
                    {
                        using (var fs = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read, 8192, FileOptions.SequentialScan))
                        {
                            // A length beyond the pooled array's size makes Stream.Read throw
                            // ArgumentException, which the general catch records.
                            fs.Read(fileDataBuffer.ByteArray, 0, (int)fileInfo.Length);
                            NcUtilLogger.Trace(null, "ファイルの非同期読み込み(一括)が終了しました。fileName={0} fileInfo.Length={1} sessionId={2}", fileName, fileInfo.Length, _sessionId);
                            
                            // The signal is raised only after the bytes are in fileDataBuffer, the
                            // array that ResetFileSend's MemoryStream reads from.
                            this.fileDataReadEvent.Set();
                            break;
                        }
                    }
                    catch (NcFileOperationException ex)
                    {
                        // For NcFileOperationException the inner exception is kept, so waiters see
                        // the underlying cause in readFileException.
                        readFileException = ex.InnerException;
                        NcLogger.Warning(null, "ファイル読込処理で例外が発生しました。ファイル名={0}", fileName);
                        NcLogger.WriteException(ex);
                        asyncReadFileException = true;
                        break;
                    }
                    catch (Exception ex)
                    {
                        readFileException = ex;
                        NcLogger.Warning(null, "ファイル読込処理で例外が発生しました。ファイル名={0}", fileName);
                        NcLogger.WriteException(ex);
                        asyncReadFileException = true;
                        break;
                    }
                }
                if (asyncReadFileException)
                {
                    // パケト解除して抜ける
                    this.fileDataReadEvent.Set();
                }
            }
            catch
            {
                // Exceptions raised outside the inner try, such as from the FileInfo constructor
                // or GetFileTranNcByteData, are rethrown from this method; the finally only stops
                // the stopwatch.
                throw;
            }
            finally
            {
                timeout.Stop();
            }
        }

        private void AsyncReadFileList(object argsArray)
        {
            Stopwatch timeout = new Stopwatch();
            timeout.Start();
            var asyncReadFileException = false;
            NcLogger.Debug(MethodBase.GetCurrentMethod(), "AsyncReadFileList start");
            try
            {
                if (this.fileDataBuffer == null)
                {
                    this.fileDataBuffer = NcByteDataManager.GetFileTranNcByteData();
                }

                // Counts files read completely; success requires it to equal the list count.
                long i = 0;
                // 引数を変換
                object[] args = argsArray as object[];
                var transFileDataList = args[0] as List<TransFileData>;
                var startFileCount = (int)args[1];
                var calback = args[2] as NcSession.FilesTransferCallbackDelegate;

                // ファイルを一括で読み込む                
                NcLogger.Trace(null, "転送するファイルの一括読込処理を開始しました。対象ファイル数={0}", transFileDataList.Count);
                // startPos packs the files back to back. Sizes of 1,000, 2,500 and 300 land at
                // offsets 0, 1,000 and 3,500 and end at 3,800, the layout InitFileSend reads with
                // transTatalDataSize 3,800.
                var startPos = 0;
                foreach (var tfdt in transFileDataList)
                {
                    // After a failure the remaining entries are skipped.
                    if (asyncReadFileException)
                        break;
                    var path = (string)null;
                    // One stopwatch covers the whole list, so all files share a single SendTimeout
                    // budget.
                    while (timeout.ElapsedMilliseconds <= TransferControlCondition.SendTimeout && !asyncReadFileException)
                    {
                        try
                        {
                            // Put reads the local file and Get reads the remote path. An entry
                            // with any other direction breaks out by neither branch and keeps this
                            // loop running until SendTimeout passes, leaving i short of the count.
                            if (tfdt.ftDirection == FileTransDirection.Put)
                            {
                                // 受信データをバッファに蓄積
                                NcLogger.Debug(null, "transFileData.LocalFile={0}の読み込みを開始", tfdt.LocalFile);
                                path = tfdt.LocalFile;
                                using (FileStream fs = FileUtil.OpenReadFileStream(tfdt.LocalFile))
                                {
                                    // Each file is read with one Read call of FileSize bytes at
                                    // startPos. FileSize is the size recorded in the list entry,
                                    // not one measured here.
                                    fs.Read(fileDataBuffer.ByteArray, startPos, (int)tfdt.FileSize);
                                    startPos = startPos + (int)tfdt.FileSize;
                                    i++;
                                    break;
                                }
                            }
                            else if (tfdt.ftDirection == FileTransDirection.Get)
                            {
                                // 受信データをバッファに蓄積
                                NcLogger.Trace(null, "transFileData.RemoteFile={0}の読み込みを開始 sessionId={1}", tfdt.RemoteFile, this._sessionId);
                                path = tfdt.RemoteFile;
                                using (FileStream fs = FileUtil.OpenReadFileStream(tfdt.RemoteFile))
                                {
                                    NcLogger.Debug(null, "サイズが小さいので受信データをバッファに蓄積 ファイル名={0}, fileDataBuffer.ByteArray.Length={1}, tfdt.FileSize={2}", tfdt.RemoteFile, fileDataBuffer.ByteArray.Length, tfdt.FileSize);
                                    fs.Read(fileDataBuffer.ByteArray, startPos, (int)tfdt.FileSize);
                                    startPos = startPos + (int)tfdt.FileSize;
                                    i++;
                                    break;
                                }
                            }
                        }
                        catch (NcFileOperationException ex)
                        {
                            // Only NcFileOperationException is handled in this loop. The callback,
                            // if given, receives startFileCount, the failing path and zeros.
                            readFileException = ex.InnerException;
                            NcLogger.Warning(null, "ファイル読込処理で例外が発生しました。ファイル名={0}", path);
                            NcLogger.WriteException(ex);
                            asyncReadFileException = true;
                            if (calback != null)
                            {
                                calback(startFileCount, 0, path, 0);
                                asyncReadFileException = true;
                            }
                            break;
                        }
                    }
                }

                // On failure the event is set so waiters wake, and readFileException holds the
                // cause.
                if (asyncReadFileException)
                {
                    this.fileDataReadEvent.Set();
                    // パケト解除して抜ける
                    NcLogger.Error(null, "転送するファイルの一括読込処理を強制キャンセルします。");
                }
                else
                {
                    NcLogger.Trace(MethodBase.GetCurrentMethod(), "AsyncReadFileList end sessionId={0}", _sessionId);
                    // The event is set only when every entry was read; otherwise only an error is
                    // logged.
                    if (i == transFileDataList.Count)
                    {
                        // パケト解除
                        this.fileDataReadEvent.Set();
                        NcLogger.Trace(null, "転送するファイルの一括読込処理が成功しました。対象ファイル数={0} sessionId={1}", transFileDataList.Count, _sessionId);
                    }
                    else
                    {
                        NcLogger.Error(null, "転送するファイルの一括読込処理が失敗しました。sessionId={0}", _sessionId);
                    }
                }
            }
            catch
            {
                throw;
            }
            finally
            {
                timeout.Stop();
            }
        }

        #endregion

        //============================================
    }
}
