/*
 * Holds per-connection state shared by asynchronous socket operations: the socket, closed and
 * timeout flags, sender and receiver objects, a lock object, two manual-reset events, a request
 * counter, a connection count, rate results and the last transfer error. Every member is exposed
 * as a plain read/write property with no checks, so callers coordinate access themselves, for
 * example by locking TransLock.
 */
using System;
using System.Net.Sockets;
using System.Threading;

namespace Melvato.Net
{
	/// <summary>
	/// 非同期ソケット通信用転送/伝送パラメータデータクラス
	/// </summary>
	public class SocketRelData
	{
		// クローズ状態
		private bool closed;

		public bool Closed
		{
			get { return closed; }
			set { closed = value; }
		}

		// ソケットタイムアウト状態
		private bool timeout;

		public bool Timeout
		{
			get { return timeout; }
			set { timeout = value; }
		}

		// ソケット参照
		private Socket socket;

		public Socket Socket
		{
			get { return socket; }
			set { socket = value; }
		}

		// サーバ接続イベント
		//  (オブジェクトの作成のみを行い接続の確認は外部から行う)
		private ManualResetEvent connectEvent = new ManualResetEvent(false);

		/// <summary>
		/// Starts unsignaled, so a wait on it blocks until some caller sets it.
		/// </summary>
		public ManualResetEvent ConnectEvent
		{
			get { return connectEvent; }
			set { connectEvent = value; }
		}

		// ノンブロッキング用送信受信データ参照
		private NcNetDataSender ndSender;

		internal NcNetDataSender NdSender
		{
			get { return ndSender; }
			set { ndSender = value; }
		}

		private NcNetDataReceiver ndReceiver = null;

		internal NcNetDataReceiver NdReceiver
		{
			get { return ndReceiver; }
			set { ndReceiver = value; }
		}

		// 守護用クリティカルセクション
		private volatile System.Object transLock = new object();

		/// <summary>
		/// Threads exclude each other only while they lock the same instance, so replacing it
		/// through the setter while it is held ends that exclusion.
		/// </summary>
		public object TransLock
		{
			get { return transLock; }
			set { transLock = value; }
		}

		// 転送制御実行フラグ(ManualResetEvent)
		private ManualResetEvent syncFileTransCtrlEvent = new ManualResetEvent(false);

		/// <summary>
		/// Also starts unsignaled, like ConnectEvent.
		/// </summary>
		public ManualResetEvent SyncFileTransCtrlEvent
		{
			get { return syncFileTransCtrlEvent; }
			set { syncFileTransCtrlEvent = value; }
		}

		/// <summary>
		/// Begins at 1; reading the property does not advance it, so the value changes only when a
		/// caller assigns a new one.
		/// </summary>
		private long requestNo = 1;
		/// <summary>
		/// Get: long 次のリクエスト番号を返します
		/// </summary>
		public long RequestNo
		{
			get { return requestNo; }
			set { requestNo = value; }
		}

		// 接続数
		private int maxConnection = 1;

		public int MaxConnection
		{
			get { return maxConnection; }
			set { maxConnection = value; }
		}

		// 転送レート対応
		private TransmissionRateResultInformation transTateInfo = new TransmissionRateResultInformation();
		/// <summary>
		/// Get: TransmissionRateResultInformation 転送レートの結果を参照するクラスを返します
		/// </summary>
		public TransmissionRateResultInformation TransTateInfo
		{
			get { return this.transTateInfo; }
			set { this.transTateInfo = value; }
		}

		// 転送エラー情報
		private Exception exception = null;
		/// <summary>
		/// Get/Set: Exception 転送のエラーが発生した場合の情報
		/// </summary>
		public Exception Exception
		{
			get { return exception; }
			set { this.exception = value; }
		}
	}
}
