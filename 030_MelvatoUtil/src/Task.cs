using System.Threading;
using System.ComponentModel;
using System;

namespace Melvato.Util
{
	/// <summary>
	/// タイマー実行のタスクインターフェース
	/// </summary>
	public interface ITimerTask
	{
		/// <summary>
		/// 実行するイベントを記述する
		/// </summary>
		/// <param name="state">状態</param>
		void Run(object state);

		/// <summary>
		/// データの保存に関わる処理を記述する
		/// </summary>
		/// <param name="obj">保存対象のオブジェクト</param>
		void Save(object obj);
	}

	/// <summary>
	/// タスク実行の抽象基底クラスです。
	/// </summary>
	public abstract class TimerTask : ITimerTask, IDisposable
	{
		#region プロパティ

		/// <summary>
		/// タスク実行前の遅延時間
		/// </summary>
		protected int Delay { get; set; }

		/// <summary>
		/// タスク実行の定期的な間隔
		/// </summary>
		protected int Interval { get; set; }

		#endregion

		#region インスタンス変数

		/// <summary>
		/// タスク実行のタイマー
		/// </summary>
		System.Threading.Timer _Task = null;

		#endregion

		#region 抽象メソッド

		/// <summary>
		/// 抽象メソッド：実行するイベントを記述する
		/// </summary>
		/// <param name="state">状態</param>
		public abstract void Run(object state);

		/// <summary>
		/// 抽象メソッド：保存イベントを記述する
		/// </summary>
		/// <param name="obj">保存対象のオブジェクト</param>
		public abstract void Save(object obj);

		#endregion

		#region コンストラクタ

		/// <summary>
		/// タイマータスク
		/// </summary>
		/// <param name="delay">実行前の遅延時間</param>
		/// <param name="interval">タスク実行の間隔</param>
		public TimerTask(int delay, int interval)
		{
			Delay = delay;
			Interval = interval;
		}

		#endregion

		#region ProgressChangedイベント

		/// <summary>
		/// イベント：進行状態が変更された場合に発生
		/// </summary>
		public event EventHandler<ProgressChangedEventArgs> ProgressChanged;

		/// <summary>
		/// タスクの進行状態が変更された場合に発生
		/// </summary>
		/// <param name="progress">進行状態</param>
		/// <param name="state">状態</param>
		protected virtual void OnProgressChanged(int progress, object state)
		{
			if (ProgressChanged != null)
				ProgressChanged(this, new ProgressChangedEventArgs(progress, state));
		}

		#endregion

		#region 制御メソッド(Start、Stop、Reset、Resume)

		/// <summary>
		/// 実行開始
		/// </summary>
		/// <param name="state">状態</param>
		public virtual void Start(object state)
		{
			if (_Task == null)
			{
				TimerCallback tc = new TimerCallback(Run);
				// Delay and Interval are milliseconds. Run fires on thread-pool threads, and calls
				// can overlap if Run takes longer than Interval.
				_Task = new System.Threading.Timer(tc, state, Delay, Interval);
			}
			else
			{
				// On a repeat Start the new state is ignored; the timer keeps its first state and
				// restarts at once without Delay.
				Reset();
				Resume();
			}
		}

		/// <summary>
		/// 実行再開
		/// </summary>
		public virtual void Resume()
		{
			if (_Task != null)
			{
				// A due time of 0 fires Run immediately instead of after Delay.
				_Task.Change(0, Interval);
			}
		}

		/// <summary>
		/// 実行停止
		/// </summary>
		public virtual void Stop()
		{
			if (_Task != null)
			{
				// Disables the timer without disposing it, so Start or Resume can restart it.
				_Task.Change(-1, -1);
			}
		}

		/// <summary>
		/// リセット
		/// </summary>
		public virtual void Reset()
		{
		}

		/// <summary>
		/// タスクの破棄
		/// </summary>
		public void Dispose()
		{
			try
			{
				if (_Task != null)
				{
					// タスクを停止してメモリを開放
					_Task.Change(-1, -1);
					// A callback already running may still finish after Dispose.
					_Task.Dispose();
					_Task = null;

				}
				// Reset runs even when there is no timer, and any exception it throws is
				// swallowed. After Dispose, a new Start creates a fresh timer.
				Reset();
			}
			catch
			{
				// デストラクタ内で処理するものがないので
				// 例外が発生した場合は握りつぶす
			}
		}


		#endregion
	}
}
