using System;

namespace Melvato.Common
{
	/// <summary>
	/// <see cref="NcEventManager"/>がイベントハンドラーへ渡す引数です。
	/// </summary>
	public class NcEventArgs : EventArgs
	{
		/// <summary>
		/// 発生したイベント
		/// </summary>
		public NeEvent SendEvent { get; set; }

		/// <summary>
		/// イベントと共に渡されたデータ
		/// </summary>
		public object Data { get; set; }

		/// <summary>
		/// ログ出力用の文字列を作成します。
		/// </summary>
		public string ToStringMessage()
		{
			string evt = (SendEvent == null) ? "(null)" : SendEvent.GetType().FullName;
			string data = (Data == null) ? "(null)" : Data.ToString();
			return string.Format("Event={0}, Data={1}", evt, data);
		}
	}
}
