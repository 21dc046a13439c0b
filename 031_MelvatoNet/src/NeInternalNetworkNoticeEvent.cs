using System;
using Melvato.Common;
using Melvato.Util;

namespace Melvato.Net
{
	/// <summary>
	/// ネットワーク機能の内部通知イベント
	/// </summary>
	[Serializable()]
	public class NeInternalNetworkNoticeEvent : NeInternalNoticeEvent
	{
		/// <summary>
		/// イベントの一意インスタンス
		/// </summary>
		public static new NeInternalNetworkNoticeEvent Handle = new NeInternalNetworkNoticeEvent();

		static NeInternalNetworkNoticeEvent()
		{
			NcFixedMessage.AddMessage("NeInternalNetworkNoticeEvent-Name", "ネットワーク内部通知イベント",
				"Internal network notification events", "網路內部通知事件", "网络内部通知事件");
		}

		/// <summary>
		/// イベント名を返す
		/// </summary>
		/// <returns>イベント名</returns>
		protected override string GetEventName()
		{
			return NcFixedMessage.GetMessage("NeInternalNetworkNoticeEvent-Name");
		}
	}
}
