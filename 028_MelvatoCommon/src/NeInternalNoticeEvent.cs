using System;
using Melvato.Util;

namespace Melvato.Common
{
	/// <summary>
	/// フレームワークの通知イベント(内部)
	/// </summary>
	[Serializable()]
	public class NeInternalNoticeEvent : NeEvent
	{
		/// <summary>
		/// イベントの一意インスタンス
		/// </summary>
		public static NeInternalNoticeEvent Handle;

		/// <summary>
		/// Registers the localized name, then creates Handle, so its constructor reads a
		/// registered name.
		/// </summary>
		static NeInternalNoticeEvent()
		{
			// Four names in the same language order as the other events.
			NcFixedMessage.AddMessage("NeInternalNoticeEvent-Name", "内部通知イベント", "Internal notification events",
				"内部通知事件", "内部通知事件");
			Handle = new NeInternalNoticeEvent();
		}

		/// <summary>
		/// イベント名を返す
		/// </summary>
		/// <returns>イベント名</returns>
		protected override string GetEventName()
		{
			return NcFixedMessage.GetMessage("NeInternalNoticeEvent-Name");
		}
	}
}
