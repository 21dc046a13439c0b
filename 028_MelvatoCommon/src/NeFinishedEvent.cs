using System;
using Melvato.Util;

namespace Melvato.Common
{
	/// <summary>
	/// フレームワークの終了を指示するイベント
	/// </summary>
	[Serializable()]
	public class NeFinishedEvent : NeEvent
	{
		/// <summary>
		/// イベントの一意インスタンス
		/// </summary>
		public static NeFinishedEvent Handle;

		/// <summary>
		/// スタティック初期化子
		/// </summary>
		static NeFinishedEvent()
		{
			// 枠組み終了イベント～JaPN
			// Framework end event～EN-us
			// 框架结束事件～ZH-CN
			// 架构关闭事件～ZH-tw
			NcFixedMessage.AddMessage("NeFinishedEvent-Name", "フレームワーク終了イベント", "Framework end event",
				"框架结束事件", "架构关闭事件");
			Handle = new NeFinishedEvent();
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public NeFinishedEvent()
		{
			// The base constructor has already run GetEventName before this body; Handle is made
			// only after the static constructor registered the message.
			return;
		}

		/// <summary>
		/// イベント名を返す
		/// </summary>
		/// <returns>イベント名</returns>
		protected override string GetEventName()
		{
			// Key must match the one registered in the static initializer.
			return NcFixedMessage.GetMessage("NeFinishedEvent-Name");
		}
	}
}
