/*
 * Runs the client side of a data notification connection. StartNoticeReceive sets the
 * notification-session flag and sends a start request, and if the response is not an error it
 * begins an asynchronous receive. Each completed receive calls RecvicedNoticeDataCB under a lock,
 * which reads the header and the response, handles notices, and starts the next receive. The loop
 * stops when a receive fails or an end order arrives. A notice is turned into an event object by
 * its class name and handed to the event manager.
 */
using System.Reflection;
using Melvato.Common;

namespace Melvato.Net
{
	/// <summary>
	/// データ通知通信クラス(クライアント側)
	/// </summary>
	internal class NcNotificationTransferByClientSide : NcBaseTransferByClientSide
	{
		volatile object recvLock = new object();

		// コンストラクタ
		public NcNotificationTransferByClientSide(NcSession sec, long mainSID, NcTransferControlCondition tcc)
			: base(sec, tcc)
		{
			this.MainSessionID = mainSID;
		}

		public void StartNoticeReceive(string srvhost)
		{
			// 接続元サーバにデータ通知用セッションを通知する（依頼）
			RequestNotificationSessionFlag = true;	//データ通知コネクション使用フラグをオン

			// 受信開始
			NcRequest request = new NcRequest(BaseProcessCode.CommunicationBase, BaseOrderCode.StartNoticeReceive);
			NcResponse response = this.SendRequestData(request);
			// An error response returns here, so the receive loop never starts, while the flag set
			// above remains on.
			if (response.IsError())
			{
				//ここで終了
				return;
			}

			// 受信待ち受け開始
			WaitingBeginReceivingData(srvhost);

		}

		// 通知受信待ち受け
		private void WaitingBeginReceivingData(string srvhost)
		{
			// 通知データ受信待ち受け開始
			this.GetNdReceiver(srvhost).ReceiveDataAsync(RecvicedNoticeDataCB, this);
		}

		// 応答受信後の処理
		private void RecvicedNoticeDataCB(object args)
		{
			// Keeps callbacks from overlapping, so one receive's header and buffer are read before
			// another callback can run.
			lock(recvLock)
			{
			MethodBase mm = MethodInfo.GetCurrentMethod();
			NetUtil.NcTrace(mm, this,
						"■サーバからのデータ受信処理開始"
						);

			NcNotificationTransferByClientSide sock =
				(NcNotificationTransferByClientSide)args;
			NcNetDataReceiver receiver = GetNdReceiver(sock.connectedServerHost);

			// Any state other than Received returns without starting the next receive, which ends
			// the loop.
			if (receiver.State != NcNetDataTransferState.Received)
			{//・・・ error ・・・
				NetUtil.NcTrace(mm, this,
							"受信エラー {0}", receiver.State);
				return;
			}

			//ヘッダ情報の切出し
			NcProtocolHeader header = receiver.GetNcProrocolHeader();

			// 応答データ部取得
			NcResponse response =
				NcResponse.Deserialization(
					receiver.GetReceivedDataBuffer(),
					0 // データ部から始る
					);

			// データ通知を処理する
			if (header.ProcessCode == 1)
			{
				// Only process code 1 is examined; other order codes under it, and any other
				// process code, fall through and the receive is started again.
				if (header.OrderCode == 3111)
				{//・・・ データ通知受信 ・・・
					RecvNoticeMessage(response);
				}
				else if (header.OrderCode == 9)
				{//・・・ 終了 ・・・
					// Returning without starting the next receive is the only normal way the
					// notification loop stops.
					return;
				}
			}
			//次を受信する
			this.WaitingBeginReceivingData(connectedServerHost);
			}
		}

		/// <summary>
		/// A response that is not a success is dropped without notice; on success the payload must
		/// be an NcNoticeMessageData, or the cast throws.
		/// </summary>
		private void RecvNoticeMessage(NcResponse response)
		{
			if (response.IsSuccess())
			{
				NcNoticeMessageData msgData =
					(NcNoticeMessageData)response.GetData();

				// 通知先へ返し地実行
				//  configから引き継いだクラス名の型インスタンスを生成し、
				//  イベント受信処理を呼び出す
				NcEventManager.OnEvent(
					(NeEvent)NcManager.NewInstance(
						msgData.NoticeEventClassName
						),
					msgData.NoticeMessage
					);

			}
		}
	}
}
