using System;
using Melvato.Common;
using Melvato.Util;

namespace Melvato.Net
{
	/// <summary>
	/// 通信中にサーバとの接続が切断されたことを知らせるイベント
	/// </summary>
	[Serializable()]
	public class NeDisconnectedEvent : NeEvent
	{
		/// <summary>
		/// イベントの一意インスタンス
		/// </summary>
		public static NeDisconnectedEvent Handle;

		static NeDisconnectedEvent()
		{
			NcFixedMessage.AddMessage("NeDisconnectedEvent-Name", "ネットワーク切断イベント",
				"Network disconnected events", "網路中斷事件", "网络断开事件");
			Handle = new NeDisconnectedEvent();
		}

		/// <summary>
		/// イベント名を返す
		/// </summary>
		/// <returns>イベント名</returns>
		protected override string GetEventName()
		{
			return NcFixedMessage.GetMessage("NeDisconnectedEvent-Name");
		}
	}
}
