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
		public static NeInternalNoticeEvent Handle = new NeInternalNoticeEvent();

		/// <summary>
		/// Registers the localized name before Handle's constructor reads it, since a static
		/// constructor runs after field initializers but before first use.
		/// </summary>
		static NeInternalNoticeEvent()
		{
			// Four names in the same language order as the other events.
			NcFixedMessage.AddMessage("NeInternalNoticeEvent-Name", "内部通知イベント", "Internal notification events",
				"内部通知事件", "内部通知事件");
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
