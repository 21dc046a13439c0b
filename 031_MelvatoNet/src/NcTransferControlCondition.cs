/*
 * Gathers the timeouts, buffer sizes, retry settings and rate limit for one connection. Each value
 * is read from policy under /Communication/ToServer/ or /Communication/ToAgent/, depending on the
 * target given to the constructor. The timeout and retry-interval properties answer a non-positive
 * assignment by reading the policy again, while sizes, counts and the rate are stored as given.
 * NcSyncState and NcSyncSendState read SendBufferSize, SendTimeout and TransferLimitRate from an
 * instance of this class.
 */
using Melvato.Common;
using Melvato.Util;

namespace Melvato.Net
{
    /// <summary>
    /// データ送受信時のコントロール情報
    /// </summary>
    public class NcTransferControlCondition : NcObject
    {
        //===================================================
        #region つなぐ相手
        /// <summary>
        /// つなぐ相手
        /// </summary>
        public enum BeConnectTarget
        {
            /// <summary>
            /// サーバーへ接続
            /// </summary>
            ToServer,
            /// <summary>
            /// エージェントへ接続
            /// </summary>
            ToAgent,
            /// <summary>
            /// Server has the same value as ToServer, so it selects the ToServer policy branch.
            /// </summary>
            Server = ToServer,
        }
        #endregion

        //===================================================
        #region in-memory variablres

        /// <summary>
        /// つなぐ相手
        /// </summary>
        private BeConnectTarget connectTarget;

        /// <summary>
        /// 接続タイムアウト
        /// </summary>
        private int _connectTimeout;

        /// <summary>
        /// 接続リトライインターバル
        /// </summary>
        private int _connectRetryIntervalTime;

        /// <summary>
        /// 接続リトライする場合の、最大タイムアウト時間（msec）
        /// </summary>
        private int _maxConnectTimeout;

        /// <summary>
        /// 接続リトライする場合の、最大リトライインターバル時間（msec）
        /// </summary>
        private int _maxConnectRetryIntervalTime;

        /// <summary>
        /// 送信タイムアウト
        /// </summary>
        private int _sendTimeout;

        /// <summary>
        /// 受信タイムアウト
        /// </summary>
        private int _recvTimeout;
        #endregion

        //===================================================

        #region プロパティ
        
        /// <summary>
        /// ポリシー値を取得
        /// </summary>
        /// <param name="es"></param>
        /// <returns></returns>
        private int GetPolicyValue(string es, int defvalue)
        {
            // Every target except ToServer and its alias Server reads from the ToAgent branch. For
            // example, SendTimeout for ToAgent reads the key /Communication/ToAgent/SendTimeout.
            return NcPolicy.GetValueAsInt(StringUtil.Format("/Communication/{0}/{1}", BeConnectTarget.ToServer == connectTarget ? "ToServer" : "ToAgent", es), defvalue);
        }

        /// <summary>
        /// ポリシーから既定値を取得
        /// </summary>
        /// <param name="bct"></param>
        /// <returns></returns>
        public static NcTransferControlCondition GetDefaultInstance(BeConnectTarget bct)
        {
            // Builds a new instance on each call, so the policy is read again every time.
            return new NcTransferControlCondition(bct);
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public NcTransferControlCondition(NcTransferControlCondition.BeConnectTarget bct)
        {
            // connectTarget has to be assigned first, because every GetPolicyValue call below uses
            // it to choose the policy branch.
            connectTarget = bct;
            // Each value goes through its property setter. When a timeout or retry-interval key
            // holds a non-positive value, the setter reads the same key again, gets that value
            // back and stores it.
            ConnectTimeout = GetPolicyValue("ConnectTimeout", 30000);
            ConnectRetryIntervalTime = GetPolicyValue("ConnectRetryIntervalTime", 5000);
            SendSocketBufferSize = GetPolicyValue("SendSocketBufferSize", 8192);
            SendBufferSize = GetPolicyValue("SendBufferSize", 8192);
            SendTimeout = GetPolicyValue("SendTimeout", 900000);
            SendRetryCount = GetPolicyValue("SendRetryCount", 0);
            SendRetryWait = GetPolicyValue("SendRetryWait", 500);
            SendFileTransferRetryCount = GetPolicyValue("SendFileTransferRetryCount", 0);
            SendFileTransferRetryWait = GetPolicyValue("SendFileTransferRetryWait", 500);
            RecvSocketBufferSize = GetPolicyValue("ReceiveSocketBufferSize", 8192);
            RecvBufferSize = GetPolicyValue("ReceiveBufferSize", 8192);
            RecvTimeout = GetPolicyValue("ReceiveTimeout", 600000);
            NoDataPacketIntervalTime = GetPolicyValue("NoDataPacketIntervalTime", 60000);
            TransferLimitRate = GetPolicyValue("TransferLimitRate", 0);
            
            // テキストファイルの行分割用の値
            LimitContinuesAndUsesBufferSize = GetPolicyValue("LimitContinuesAndUsesBufferSize", 10240);

            // 転送進捗情報サンプリング時間
            ProgressSamplingInterval = GetPolicyValue("ProgressSamplingInterval", 1000);
            ProgressSamplingInterval = NumberUtil.CheckEffectiveRange(ProgressSamplingInterval, 1, 60 * 1000);  // 最大60秒・最短1ミリ秒

            // 接続（サーバ）リトライ戦略
            MaxConnectRetryIntervalTime = GetPolicyValue("MaxConnectRetryIntervalTime", 30000);
            // The policy key read here is MaxConnectRetryTimeout.
            MaxConnectTimeout = GetPolicyValue("MaxConnectRetryTimeout", 30000);
        }

        /// <summary>
        /// 接続タイムアウト
        /// </summary>
        public int ConnectTimeout
        {
            get { return _connectTimeout; }
            set 
            {
                if (value <= 0)
                {
                    // A non-positive assignment is not stored; the policy is read again instead,
                    // and whatever that read returns is stored without another check.
                    _connectTimeout = GetPolicyValue("ConnectTimeout", 30000);
                    return;
                }
                _connectTimeout = value; 
            }
        }

        /// <summary>
        /// リトライを実装する場合の、最大タイムアウト時間（msec）
        /// </summary>
        public int MaxConnectTimeout
        {
            get { return _maxConnectTimeout; }
            set
            {
                if (value <= 0)
                {
                    // The fallback default here is 600000, while the constructor passes 30000 for
                    // the same key. The two results differ only when the key is absent from
                    // policy.
                    _maxConnectTimeout = GetPolicyValue("MaxConnectRetryTimeout", 600000);
                    return;
                }
                _maxConnectTimeout = value;
            }
        }

        /// <summary>
        /// 接続リトライの周期時間
        /// </summary>
        public int ConnectRetryIntervalTime
        {
            get { return _connectRetryIntervalTime; }
            set 
            {
                if (value <= 0)
                {
                    _connectRetryIntervalTime = GetPolicyValue("ConnectRetryIntervalTime", 5000);
                    return;
                }
                _connectRetryIntervalTime = value; 
            }
        }

        /// <summary>
        /// リトライを実装する場合の、最大接続リトライの周期時間
        /// </summary>
        public int MaxConnectRetryIntervalTime
        {
            get { return _maxConnectRetryIntervalTime; }
            set
            {
                if (value <= 0)
                {
                    _maxConnectRetryIntervalTime = GetPolicyValue("MaxConnectRetryIntervalTime", 30000);
                    return;
                }
                _maxConnectRetryIntervalTime = value;
            }
        }

        /// <summary>
        /// ファイル転送時にファイルをテキストデータとみなした場合に
        /// 受信側で行分割して一度に送信する際の１回あたりの送信サイズ
        /// </summary>
        public int LimitContinuesAndUsesBufferSize
        {
            get;
            set;
        }

        /// <summary>
        /// 送信時に設定するソケットのバッファリングするサイズ（byte）
        /// </summary>
        public int SendSocketBufferSize
        {
            get;
            set;
        }

        /// <summary>
        /// データ送信時の１回あたりの最大バッファサイズ
        /// </summary>
        public int SendBufferSize
        {
            // Stored without a check. NcSyncSendState uses it as packetSize and as the size it
            // requests for its pooled send buffer.
            get;
            set;
        }

        /// <summary>
        /// 送信時のリトライ回数
        /// </summary>
        public int SendRetryCount
        {
            get;
            set;
        }

        /// <summary>
        /// 送信時のリトライ間隔時間（msec）
        /// </summary>
        public int SendRetryWait
        {
            get;
            set;
        }

        /// <summary>
        /// ファイル送受信時のリトライ回数
        /// </summary>
        public int SendFileTransferRetryCount { get; set; }

        /// <summary>
        /// ファイル送受信時のリトライ間隔時間
        /// </summary>
        public int SendFileTransferRetryWait { get; set; }

        /// <summary>
        /// 受信時に設定するソケットのバッファリングするサイズ（byte）
        /// </summary>
        public int RecvSocketBufferSize
        {
            get;
            set;
        }

        /// <summary>
        /// データ受信時の１回あたりの最大バッファサイズ
        /// </summary>
        public int RecvBufferSize
        {
            get;
            set;
        }

        /// <summary>
        /// 送信タイムアウト
        /// </summary>
        public int SendTimeout
        {
            get { return _sendTimeout; }
            set 
            {
                if (value <= 0)
                {
                    _sendTimeout = GetPolicyValue("SendTimeout", 900000);
                    return;
                }
                // In milliseconds. AsyncRead and AsyncReadFileList in NcSyncSendState compare
                // their stopwatch against this value.
                _sendTimeout = value;
            }
        }

        /// <summary>
        /// 受信タイムアウト
        /// </summary>
        public int RecvTimeout
        {
            get { return _recvTimeout; }
            set
            {
                if (value <= 0)
                {
                    // The fallback default here is 900000, while the constructor passes 600000 for
                    // the ReceiveTimeout key.
                    _recvTimeout = GetPolicyValue("ReceiveTimeout", 900000);
                    return;
                }
                _recvTimeout = value;
            }
        }

        /// <summary>
        /// データパケットを受取を最大待機する時間（ミリ秒）
        /// </summary>
        public int NoDataPacketIntervalTime
        {
            get;
            set;
        }

        /// <summary>
        /// データ転送に制限する転送容量（KB/秒）（０の場合は転送容量の制限なし）
        /// </summary>
        public int TransferLimitRate
        {
            // In KB per second: NcSyncState multiplies it by 1024 to get bytes per second, and 0
            // or less disables throttling.
            get;
            set;
        }

        /// <summary>
        /// 転送時に「転送レート」等の進捗情報を採取する時間間隔（ミリ秒）
        /// </summary>
        public int ProgressSamplingInterval
        {
            get;
            set;
        }
        #endregion
    }
}
