using System;

namespace Melvato.Common
{
	/// <summary>
	/// イベントクラスの抽象クラス
	/// </summary>
	[Serializable()]
	public abstract class NeEvent
	{
		/// <summary>
		/// メンバ
		/// </summary>
		private string name;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public NeEvent()
		{
			// Calls a virtual method from the base constructor, so subclasses must not depend on
			// their own instance fields in GetEventName.
			name = GetEventName();
			return;
		}

		/// <summary>
		/// イベント名を返す
		/// </summary>
		/// <returns>イベント名</returns>
		protected abstract string GetEventName();
	}
}
