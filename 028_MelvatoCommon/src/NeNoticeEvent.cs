/*
 * Provides a single shared framework-notification event. The static constructor adds the localized
 * name entries first and then creates Handle, since the base constructor calls GetEventName during
 * construction.
 */
using System;
using Melvato.Util;

namespace Melvato.Common
{
	/// <summary>
	/// フレームワークの通知イベント
	/// </summary>
	[Serializable()]
	public class NeNoticeEvent : NeEvent
	{
		/// <summary>
		/// イベントの一意インスタンス
		/// </summary>
		public static NeNoticeEvent Handle;

		static NeNoticeEvent()
		{
			NcFixedMessage.AddMessage("NeNoticeEvent-Name", "フレームワーク通知イベント",
				"Framework notification events", "框架通知事件", "架构通知事件");
			Handle = new NeNoticeEvent();
		}

		/// <summary>
		/// イベント名を返す
		/// </summary>
		/// <returns>イベント名</returns>
		protected override string GetEventName()
		{
			return NcFixedMessage.GetMessage("NeNoticeEvent-Name");
		}
	}
}
