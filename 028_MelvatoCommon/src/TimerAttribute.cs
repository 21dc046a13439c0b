using System;

namespace Melvato.Common
{
	/// <summary>
	/// タイマ定義属性
	/// </summary>
	[Serializable()]
	public class TimerAttribute : Attribute
	{
		/// <summary>
		/// [ms]周期実行間隔
		/// </summary>
		public int Interval { get; set; }

		/// <summary>
		/// 開始タイム"yyyy/MM/dd HH:mm:ss"形式
		/// </summary>
		public string StartTime { get; set; }

		/// <summary>
		/// タイマを識別する一意なキー
		/// </summary>
		public string TimerKey { get; set; }

		/// <summary>
		/// ハンドル開始時間のランダム範囲[sec]
		/// </summary>
		public int StartTimeRange { get; set; }

		/// <summary>
		/// [min]間隔
		/// </summary>
		public int Minute { get; set; }
	}
}
