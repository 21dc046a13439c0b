using System;
using Melvato.Common;
using Melvato.Util;

namespace Melvato.Net
{
	/// <summary>
	/// ネットワーク機能の通知イベント（通知受信中の接続相手にも転送される）
	/// </summary>
	[Serializable()]
	public class NeNetworkNoticeEvent : NeNoticeEvent
	{
		/// <summary>
		/// イベントの一意インスタンス
		/// </summary>
		public static new NeNetworkNoticeEvent Handle = new NeNetworkNoticeEvent();

		static NeNetworkNoticeEvent()
		{
			NcFixedMessage.AddMessage("NeNetworkNoticeEvent-Name", "ネットワーク通知イベント",
				"Network notification events", "網路通知事件", "网络通知事件");
		}

		/// <summary>
		/// イベント名を返す
		/// </summary>
		/// <returns>イベント名</returns>
		protected override string GetEventName()
		{
			return NcFixedMessage.GetMessage("NeNetworkNoticeEvent-Name");
		}
	}
}
