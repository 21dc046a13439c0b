/*
 * Holds the per-transfer state for sending and receiving over a non-blocking socket: the socket,
 * transfer condition, protocol header, progress counter, outcome state and a ManualResetEvent that
 * signals completion. Setting TotalDataSize stores the size in the header and, when the condition
 * has a TransferLimitRate, derives ideal times for the whole transfer and for one packet.
 * StampTransferStartTime and StampTransferEndTime bracket each packet, and WatiTransfer sleeps for
 * whatever part of the ideal packet time is left. ResetSyncState clears the state for reuse, while
 * Dispose signals and closes the event and drops the references.
 */
using System;
using System.Net.Sockets;
using System.Threading;
using Melvato.Common;
using Melvato.Util;
using System.Diagnostics;

namespace Melvato.Net
{
    /// <summary>
    /// ノンブロッキングソケットによる送受信において制御を行うクラス
    /// （同期用）
    /// </summary>
    internal class NcSyncState : NcObject, IDisposable
    {
        #region 内部クラス
        /// <summary>
        /// BeginSend in NcSyncSendState switches this to Error on the first failure, and
        /// ResetSyncState returns it to NoProblem.
        /// </summary>
        public enum InternalProcessingStateType
        {
            /// <summary>
            /// 正常
            /// </summary>
            NoProblem,

            /// <summary>
            /// 異常
            /// </summary>
            Error,

            /// <summary>
            /// None has the same value as NoProblem, so the two compare equal.
            /// </summary>
            None = NoProblem,
        }
        #endregion

        #region メンバ変数
        /// <summary>
        /// １回（パケット）あたりのバイト数
        /// </summary>
        protected int packetSize;

        /// <summary>
        /// 送受信済のデータサイズ
        /// </summary>
        protected long transedDataSize;

        /// <summary>
        /// 送信中ファイルのトータルのデータサイズ
        /// </summary>
        protected long currentFileDataSize;

        /// <summary>
        /// ファイル送受信対象のバイナリデータを一括で格納するバッファ
        /// </summary>
        internal NcByteData fileDataBuffer = null;

        /// <summary>
        /// 非同期処理用のセッションID
        /// </summary>
        protected long _sessionId;

        /// <summary>
        /// ファイル送受信データを一括で格納するバッファの上限サイズ
        /// </summary>
        internal int fileTranFileDataBufferSize;

        #endregion
        //===================================================
        #region プロパティ

        public NcTransferControlCondition ntCondition = null;

        /// <summary>
        /// データ転送の状態
        /// </summary>
        protected NcNetDataTransferState dtState;

        /// <summary>
        /// 通信中のソケット
        /// </summary>
        internal Socket socket;

        /// <summary>
        /// 同期用のイベント
        /// </summary>
        internal ManualResetEvent transferSyncEnvent;

        /// <summary>
        /// 送信プロトコルヘッダ
        /// </summary>
        internal NcProtocolHeader currentPtclHeader;


        /// <summary>
        /// 指定レートの場合の１トランザクションあたりの送受信時間の目安
        /// </summary>
        protected int idealTransferTime;

        /// <summary>
        /// 指定レートの場合の１パケットあたりの送受信時間の目安
        /// </summary>
        protected int idealPacketTransferTime;

        /// <summary>
        /// 非同期処理用のセッションID
        /// </summary>
        public long SessionId
        {
            get { return _sessionId; }
            set { _sessionId = value; }
        }

        /// <summary>
        /// 送受信済のサイズ
        /// </summary>
        public long TransedDataSize
        {
            get { return transedDataSize; }
            // AddSendDataSize in NcSyncSendState adds to this directly, and ResetSyncState sets it
            // back to 0.
            set { transedDataSize = value; }
        }

        #endregion

        internal void SetNoDelay(bool flag)
        {
            // True turns off Nagle's algorithm on the socket. The socket is null after Dispose, so
            // this must be called before Dispose.
            socket.NoDelay = flag;

        }
        //===================================================
        #region プロパティ
        /// <summary>
        /// 送受信処理のステート
        /// </summary>
        public InternalProcessingStateType InternalProcessingState
        {
            get;
            set;
        }

        /// <summary>
        /// 強制キャンセルフラグ
        /// </summary>
        protected volatile bool isForcedCancellation;

        /// <summary>
        /// 強制キャンセルフラグ
        /// </summary>
        public bool IsForcedCancellation
        {
            // The backing field is volatile, so a value written by one thread is read fresh by
            // another.
            get { return isForcedCancellation; }
            set { isForcedCancellation = value; }
        }

        /// <summary>
        /// Dispose処理済の場合は、true
        /// </summary>
        public bool IsDisposed
        {
            get;
            set;
        }

        /// <summary>
        /// エラーメッセージ
        /// </summary>
        public string ErrorMessage
        {
            get;
            set;
        }

        public Exception ErrorException
        {
            get;
            set;
        }

        /// <summary>
        /// 送受信時にエラーメッセージが発生した場合はtrue
        /// </summary>
        public bool HasErrorMessage
        {
            // True as soon as ErrorMessage holds any string, including an empty one.
            get { return ErrorMessage != null; }
        }
        #endregion

        //===================================================
        #region 処理回数

        private long _callCount = 0;
        
        public void CallCountUp()
        {
            // At long.MaxValue the counter is set to 0 before the increment, so the value after
            // MaxValue is 1 instead of an overflow.
            if (_callCount >= long.MaxValue)
            {
                _callCount = 0;
            }
            _callCount++;
        }

        public long GetCallCount()
        {
            return _callCount;
        }

        #endregion


        //===================================================
        #region 初期化
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="s"></param>
        /// <param name="ntcc"></param>
        protected NcSyncState(Socket s, NcTransferControlCondition ntcc)
        {
            this.socket = s;
            this.ntCondition = ntcc;
            this.dtState = NcNetDataTransferState.None;
            this.transferSyncEnvent = new ManualResetEvent(false);
            this.IsDisposed = false;
            // The policy value is in megabytes: the default 5 gives 5,242,880 bytes. The product
            // is computed in int, so only values up to 2047 fit.
            this.fileTranFileDataBufferSize = NcPolicy.GetValueAsInt("/Communication/Advanced/MaxFileTransContBuffer", 5) * 1024 * 1024;
        }

        /// <summary>
        /// Guards the check-then-close of transferSyncEnvent, so two concurrent Dispose calls close
        /// it once.
        /// </summary>
        private object transferSyncEnventLockObj = new object();

        /// <summary>
        /// Dispose
        /// </summary>
        public virtual void Dispose()
        {
            NetUtil.NcTrace(null, this, "NcSyncState.Dispose sessionId={0}", _sessionId);

            // The state becomes Disconnected before anything else, so a thread released by the
            // event reads that state.
            dtState = NcNetDataTransferState.Disconnected;
            try
            {
                IsDisposed = true;
                if (this.transferSyncEnvent != null)
                {
                    lock (transferSyncEnventLockObj)
                    {
                        if (this.transferSyncEnvent != null)
                        {
                            // Set releases threads blocked in WaitSended, and the 100 ms sleep
                            // comes before Close. The event is then nulled, so later EndSended
                            // calls skip it.
                            transferSyncEnvent.Set();
                            ThreadUtil.Sleep(100);
                            transferSyncEnvent.Close();
                            transferSyncEnvent = null;
                        }
                    }
                }
                
                // After this, TargetSocket, TransferControlCondition and Header all return null.
                socket = null;
                ntCondition = null;
                if (currentPtclHeader != null)
                {
                    currentPtclHeader.Reset();
                }
                currentPtclHeader = null;
            }
            catch (Exception ex)
            {
                // Exceptions from these steps are traced and not rethrown.
                NetUtil.TraceWriteException(ex);
            }
        }

        /// <summary>
        /// 同期用処理クラスをリセットして、再利用できるようにする
        /// </summary>
        protected virtual void ResetSyncState()
        {
            if (currentPtclHeader != null)
            {
                // The old header is Reset and its byteData zeroed before it is released.
                currentPtclHeader.Reset();
                for (int i = 0; i < currentPtclHeader.byteData.Length; i++)
                {
                    currentPtclHeader.byteData[i] = 0;
                }
                currentPtclHeader = null;
            }

            currentPtclHeader = null;
            dtState = NcNetDataTransferState.None;
            transedDataSize = 0;
            // Requires transferSyncEnvent, which Dispose nulls.
            transferSyncEnvent.Reset();
            idealTransferTime = 0;
            idealPacketTransferTime = 0;
            // Starts the measurement used by GetElapsedTime. The packet stamps go back to
            // MinValue, so GetPacketWaittingTime returns -1 until the next start stamp.
            timeTransferStart = DateTime.Now;
            InternalProcessingState = InternalProcessingStateType.NoProblem;
            timePacketTransferStart = DateTime.MinValue;
            timePacketTransferEnd = DateTime.MinValue;
            currentFileDataSize = 0;
            ErrorMessage = null;
        }
        #endregion

        //===================================================
        #region プロパティ

        /// <summary>
        /// 送受信の対象ファイルのデータサイズ　トータル長
        /// </summary>
        public long TotalDataSize
        {
            get
            {
                // Returns 0 when no header is attached.
                if (Header != null)
                {
                    NcUtilLogger.Trace(null, "TotalDataSizeは{0} sessionId={1}", Header.TotalDataSize, _sessionId);
                    return Header.TotalDataSize;
                }
                return 0;
            }
            set
            {
                NcUtilLogger.Trace(null, "TotalDataSizeに{0}がセットされました。sessionId={1}", value, _sessionId);
                // プロトコルヘッダのデータ容量にセット
                Header.TotalDataSize = value;
                // 理想データ送受信時間をクリア
                idealTransferTime = 0;
                // The setter needs non-null Header and ntCondition. With a TransferLimitRate or
                // total of 0 or less, both ideal times stay 0 and WatiTransfer never sleeps.
                idealPacketTransferTime = 0;
                // データ転送目安時間をセット
                if (ntCondition.TransferLimitRate <= 0)
                    return;

                if (Header.TotalDataSize <= 0)
                    return;

                // The rate is in KB per second. At 100 KB/s, 1,024,000 bytes should take 1,024,000
                // / 102,400 * 1000 = 10,000 ms.
                idealTransferTime = (int)(((float)Header.TotalDataSize / (ntCondition.TransferLimitRate * 1024)) * 1000);
                // Example: an 8192-byte packet at 100 KB/s gives 8192 / 102,400 * 1000 = 80 ms. In
                // NcSyncSendState, Reinitialize updates packetSize before TotalDataSize is set, so
                // this uses the current packet size.
                idealPacketTransferTime = (int)(((float)packetSize / (ntCondition.TransferLimitRate * 1024)) * 1000);
                if (NcLogger.ValidDebug())
                {
                    NetUtil.NcTrace(null, currentPtclHeader, "転送レートの設定 Total {0:N0} bytes {1:N0} msec, Packet {2:N0} bytes {3:N0} msec (指定データを送信する理想時間)",
                        Header.TotalDataSize, idealTransferTime, packetSize, idealPacketTransferTime);
                }
            }
        }
        #endregion

        //===================================================
        #region 送受信の開始時間と終了時間を測定する実装

        /// <summary>
        /// 送受信の時間を測定を開始
        /// </summary>
        protected DateTime timeTransferStart = DateTime.MinValue;

        /// <summary>
        /// パケットの送受信開始時間を保持
        /// </summary>
        protected DateTime timePacketTransferStart = DateTime.MinValue;

        /// <summary>
        /// パケットの送受信終了時間を保持
        /// </summary>
        protected DateTime timePacketTransferEnd = DateTime.MinValue;

        /// <summary>
        /// パケットの送信開始時間を測定
        /// </summary>
        public void StampTransferStartTime()
        {
            timePacketTransferStart = DateTime.Now;
        }

        /// <summary>
        /// パケットの送受信終了時間を測定
        /// </summary>
        public void StampTransferEndTime()
        {
            timePacketTransferEnd = DateTime.Now;
        }

        /// <summary>
        /// パケットの送信開始から完了までの測定時間
        /// </summary>
        /// <returns></returns>
        public int GetPacketWaittingTime()
        {
            // -1 means no packet start has been stamped since the last reset; otherwise the result
            // is milliseconds from that stamp to now.
            if (timePacketTransferStart == DateTime.MinValue)
                return -1;
            return (int)(DateTime.Now - timePacketTransferStart).TotalMilliseconds;
        }

        /// <summary>
        /// パケットの送信開始から完了までの測定時間
        /// </summary>
        /// <returns></returns>
        public int GetPacketTransferTime()
        {
            // After a reset both stamps equal MinValue, so this returns 0. A start stamped after
            // the last end gives -1 until the end is stamped.
            if (timePacketTransferEnd >= timePacketTransferStart)
            {
                return (int)(timePacketTransferEnd - timePacketTransferStart).TotalMilliseconds;
            }
            else
            {
                //// EndTimeが開始時間よりも前の場合では、測定時間も測定不可
                return -1;
            }
        }

        /// <summary>
        /// 送受信の開始から完了までの経過時間
        /// </summary>
        /// <returns></returns>
        public int GetElapsedTime()
        {
            // Measures up to the last packet end, not to now, and is 0 until an end stamp later
            // than the transfer start exists.
            if (timePacketTransferEnd > timeTransferStart)
                return (int)(timePacketTransferEnd - timeTransferStart).TotalMilliseconds;
            return 0;
        }

        /// <summary>
        /// 指定のバイト数（送受信したパケットのデータサイズ）の平均転送レート（bps）を返す
        /// </summary>
        /// <param name="transferLength"></param>
        /// <returns></returns>
        public float GetTransferRate(int transferLength)
        {
            var timeMsec = GetPacketTransferTime();
            if (timeMsec <= 0)
                return 0;
            // Bits per second: 8192 bytes in 80 ms give 65,536 / 0.08 = 819,200.
            return (float)transferLength * 8 / ((float)timeMsec / 1000);
        }

        /// <summary>
        ///  送受信済のパケットのデータサイズの平均転送レート（bps）を返す
        /// </summary>
        /// <returns></returns>
        public float GetTransferRateOfElapesd()
        {
            var timeMsec = GetElapsedTime();
            if (timeMsec <= 0)
                return 0;
            // Uses the cumulative transedDataSize over the elapsed time, so the result is an
            // average since ResetSyncState.
            return (float)transedDataSize * 8 / ((float)timeMsec / 1000);
        }

        /// <summary>
        /// 指定したレート制限上限に調整するための待機処理
        /// </summary>
        public void WatiTransfer()
        {
            // Needs a rate limit and both stamps of the last packet; otherwise it returns at once.
            if (idealPacketTransferTime <= 0)
                return;
            var transferTime = GetPacketTransferTime();
            if (transferTime < 0)
                return;

            // 理想時間と実際の転送時間から待機する時間を算出
            var waitTime = idealPacketTransferTime - transferTime;
            if (waitTime <= 0)
                return;

            // Example: an ideal time of 80 ms and a packet that took 30 ms sleep 50 ms. A packet
            // slower than the ideal time causes no wait.
            Thread.Sleep(waitTime);
        }
        #endregion

        //===================================================
        #region 送受信セッションで利用するプロパティ

        /// <summary>
        /// 指定したデータ転送設定の条件
        /// </summary>
        public NcTransferControlCondition TransferControlCondition 
        {
            get { return ntCondition; }
        }

        /// <summary>
        /// プロトコルヘッダーを取得する
        /// </summary>
        public NcProtocolHeader Header
        {
            get { return currentPtclHeader; }
        }

        /// <summary>
        /// 送受信状態
        /// </summary>
        public NcNetDataTransferState State
        {
            get { return dtState; }
            set { dtState = value; }
        }

        /// <summary>
        /// 送受信に利用するソケットを返す
        /// </summary>
        public Socket TargetSocket
        {
            get { return this.socket; }
        }
        #endregion


        public bool HasProtocolHeader()
        {
            // False before the first Reinitialize and after ResetSyncState or Dispose.
            return currentPtclHeader != null;
        }
    }
}
