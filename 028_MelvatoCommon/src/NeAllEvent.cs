/*
 * Provides one shared event instance standing for all events. Its static constructor registers the
 * localized name before creating Handle, because the base constructor reads that name.
 */
using Melvato.Util;

namespace Melvato.Common
{
	/// <summary>
	/// 全てのイベントに含まれるイベントとして機能
	/// </summary>
	public class NeAllEvent : NeEvent
	{
		/// <summary>
		/// イベントの一意インスタンス
		/// </summary>
		public static NeAllEvent Handle;

		static NeAllEvent()
		{
			// Registering after creating Handle would make GetEventName look up a key not yet
			// added.
			NcFixedMessage.AddMessage("NeAllEvent-Name", "全イベント", "All events", "全部事件", "所有事件");
			Handle = new NeAllEvent();
		}

		/// <summary>
		/// イベント名を返す
		/// </summary>
		/// <returns>イベント名</returns>
		protected override string GetEventName()
		{
			return NcFixedMessage.GetMessage("NeAllEvent-Name");
		}
	}
}
