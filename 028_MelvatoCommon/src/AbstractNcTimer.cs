/*
 * Runs a derived class's Execute in an endless loop on the calling thread, sleeping a fixed
 * interval between calls. It also offers helpers that Execute can use to decide whether a timer is
 * due. The helpers share two dictionaries keyed by TimerAttribute.TimerKey: one holds the time
 * each key last ran, the other a random start offset drawn per key. IsStartTime matches a daily
 * hour and minute, IsStartMinute a minute of every hour, and IsStartInterval an elapsed period.
 * None of them records a run, so only times stored through UpdatePrevExecDate count as previous
 * runs.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using Melvato.Util;

namespace Melvato.Common
{
    public abstract class AbstractNcTimer : NcObject
    {
        //共通部分
        /// <summary>
        /// 開始時刻(hh:mm)のセパレータ(「:」)
        /// </summary>
        private static readonly char[] START_TIME_SEPARATOR = new char[] { ':' };

        /// <summary>
        /// 最終起動時間
        /// </summary>
		protected Dictionary<string, NcDateObject> preExecuteDateDic = new Dictionary<string, NcDateObject>();

        /// <summary>
        /// 乱数生成用
        /// </summary>
        Random rand = new Random(Environment.TickCount);

        /// <summary>
        /// 開始時刻プラスランダム時間
        /// </summary>
        protected Dictionary<string, int> startTimeRangeDic = new Dictionary<string, int>();

        /// <summary>
        /// 間隔（ミリ秒)
        /// </summary>
        protected int interval = 1000;

        /// <summary>
        /// 初期化
        /// </summary>
        public AbstractNcTimer()
        {
            // Setup runs inside the base constructor, so an overridden GetInterval executes before
            // the derived constructor body; it can rely on derived field initializers but not on
            // values set in that body.
            this.Setup();
        }

        /// <summary>
        /// 初期化
        /// </summary>
        private void Setup()
        {
            try
            {
                interval = this.GetInterval();
            }
            catch (Exception)
            {
                // On failure, interval keeps its initializer value of 1000 ms.
                NcLogger.Warning(MethodInfo.GetCurrentMethod(), "[NcCom] NcTimer: Setupで起動間隔の取得処理が失敗");
            }
        }

        /// <summary>
        /// タイマ用間隔値を取得
        /// </summary>
        /// <returns></returns>
        protected virtual int GetInterval()
        {
            // The default returns the current field value, so interval stays 1000 ms unless a
            // subclass overrides this.
            return interval;
        }

        /// <summary>
        /// スレッド実行メソッド
        /// </summary>
        public void Run()
        {
            // Run never returns, and exceptions from Execute are not caught here, so they end the
            // loop. Each cycle lasts the interval plus however long Execute took.
            NcLogger.Trace(MethodInfo.GetCurrentMethod(), "[NcCom] NcTimer: Run start");

            //繰り返し処理
            while (true)
            {
                //任意の処理を実行
                this.Execute();

                //指定間隔まで待つ
                System.Threading.Thread.Sleep(this.interval);
            }
        }

        /// <summary>
        /// 指定したキーに対して実行時間を更新する
        /// </summary>
        /// <param name="updateDateKey"></param>
        protected void UpdatePrevExecDate(string updateDateKey)
        {
            try
            {
                // Dictionary.Remove does nothing for a missing key. Dropping the cached offset
                // makes GetStartHourAndMin draw a fresh one for the next start.
                this.preExecuteDateDic.Remove(updateDateKey);
                startTimeRangeDic.Remove(updateDateKey);
            }
            catch (Exception)
            {
            }

            var dt = NcDateObject.Now;
            // The time stored is the moment of this call, not the scheduled start; IsStartTime and
            // IsStartMinute compare it with the current minute to refuse a second run.
            this.preExecuteDateDic.Add(updateDateKey, dt);
        }

        /// <summary>
        /// 開始時刻かどうかを判定します。
        /// </summary>
        /// <param name="timerAttribute">タイマー情報</param>
        /// <returns>
        /// 開始時刻に達していれば true
        /// 開始時刻に達していなければ false
        /// </returns>
        protected bool IsStartTime(TimerAttribute timerAttribute)
        {
			// The timer is due only while the clock shows the computed start hour and minute.
			// Example with interval 1000 and a start of 09:30: at 09:30:00.600 the offset from the
			// top of the minute is 600 ms, which is under 1000, so the method returns true.
			NcDateObject now = NcDateObject.Now;
			NcDateObject prevDate = null;

            //次に実行される時刻を算出
            int[] startTimes = this.GetStartHourAndMin(timerAttribute);

            //現在の時と分が開始時刻（少なくとも秒までは取り切っていることを前提）かどうか
            if (now.Hour == startTimes[0] && now.Minute == startTimes[1])
            {
                if (preExecuteDateDic.ContainsKey(timerAttribute.TimerKey))
                {
                    prevDate = preExecuteDateDic[timerAttribute.TimerKey];
                }

                // A run already recorded in this same minute blocks a second one.
                if (prevDate != null)
                {
                    if (prevDate.Year == now.Year 
                        && prevDate.Day == now.Day
                        && prevDate.Hour == now.Hour
                        && prevDate.Minute == now.Minute)
                    {
                        //前回起動時刻が開始時刻の範囲内の場合は不正です。
                        return false;
                    } 

                }
                //1分間(起動間隔)の範囲内かどうか
                NcDateObject prevStartTime = DateUtil.GenerateNcDateObject(now.Year, now.Month, now.Day, now.Hour, now.Minute);
                // With no recorded run, the timer is due only in the first interval milliseconds
                // of the matching minute, so a check at 09:30:01.200 with interval 1000 fails.
                if (now.Subtract(prevStartTime).TotalMilliseconds < interval)
                {
                    return true;
                }
                if (prevDate != null)
                {
                    // A recorded run that passed the check above lies before this minute, so this
                    // difference is negative and below interval; the timer then stays due for the
                    // rest of the matching minute.
                    if (prevDate.Subtract(prevStartTime).TotalMilliseconds < interval)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Intervalタイマー判定
        /// </summary>
        /// <param name="timerAttribute">Intervalを含むタイマー情報</param>
        /// <returns>Intervalに達していればtrue、Intervalに達していなければfalse</returns>
        protected bool IsStartInterval(TimerAttribute timerAttribute)
        {
            NcLogger.Debug(MethodInfo.GetCurrentMethod(), "[NcCom] NcTimer: IsStartInterval開始");

			//現在時間
			NcDateObject nowDate = NcDateObject.Now;
			NcDateObject prevDate = null;

            //前回起動した時間
            if (preExecuteDateDic.ContainsKey(timerAttribute.TimerKey))
            {
                // The timer is due when the key has never run, or when at least Interval ms have
                // passed since the recorded run. For Interval 60000 and a run at 10:00:00, a check
                // at 10:00:59.500 gives 59500 and returns false.
                prevDate = preExecuteDateDic[timerAttribute.TimerKey];
            }

            //前回起動時間+Interval＜現在時間なら
            if (prevDate == null || (prevDate != null && nowDate.Subtract(prevDate).TotalMilliseconds >= timerAttribute.Interval))
            {
                NcLogger.Trace(MethodInfo.GetCurrentMethod(), "[NcCom] NcTimer: IsStartIntervalでプラグインが開始するタイミングと判定されました。");
                return true;
            }

            if (prevDate != null)
            {
                NcLogger.Trace(MethodInfo.GetCurrentMethod(), "[NcCom] NcTimer: IsStartIntervalでプラグインが開始するタイミングと判定されませんでした。preRunDate={0} timerAttribute.Interval={1}", prevDate, timerAttribute.Interval);
            }
            else
            {
                NcLogger.Trace(MethodInfo.GetCurrentMethod(), "[NcCom] NcTimer: IsStartIntervalでプラグインが開始するタイミングと判定されませんでした。preRunDate is null");
            }
            NcLogger.Debug(MethodInfo.GetCurrentMethod(), "[NcCom] NcTimer: 前回起動時間={0}", prevDate.DateTime.ToString());
            NcLogger.Debug(MethodInfo.GetCurrentMethod(), "[NcCom] NcTimer: 現在時間={0}", nowDate.DateTime.ToString());
            NcLogger.Debug(MethodInfo.GetCurrentMethod(), "[NcCom] NcTimer: IsStartIntervalでプラグインが開始するタイミングと判定されませんでした。");
            return false;
        }

        /// <summary>
        /// 開始時(単に時ではない)を算出
        /// </summary>
        /// <param name="timerAttribute">タイマー情報</param>
        /// <returns>開始時</returns>
        private int GetStartMin(TimerAttribute timerAttribute)
        {
            string[] times = timerAttribute.StartTime.Split(START_TIME_SEPARATOR);
            return -1;
        }

        /// <summary>
        /// 開始時刻を配列に変換
        /// </summary>
        /// <param name="timerAttribute">タイマー情報</param>
        /// <returns>hour[0], minute[1]</returns>
        private int[] GetStartHourAndMin(TimerAttribute timerAttribute)
        {
            // Split always yields at least one element, and int.TryParse writes 0 on failure, so a
            // non-numeric hour becomes 0. The minute stays -1 only when the text has no separator,
            // and -1 never matches now.Minute.
            string[] times = timerAttribute.StartTime.Split(START_TIME_SEPARATOR);
            int hour = -1;
            int min = -1;
            if (times.Length > 0)
            {
                int.TryParse(times[0], out hour);
            }
            if (times.Length > 1)
            {
                int.TryParse(times[1], out min);
            }
            // With a nonzero StartTimeRange, the start is shifted by StartTimeRange times a draw
            // from 1 to 99, times 60, divided by 100, added as milliseconds. For StartTimeRange
            // 2000 and a draw of 50 that gives 60000 ms, moving 09:59 to 10:00; 23:59 would wrap
            // to hour 0. The offset is cached per key until UpdatePrevExecDate removes it.
            if (timerAttribute.StartTimeRange != 0)
            {
                //開始時刻と0～開始時刻範囲の割合で掛けたものをランダムで加えた時刻にする。
                DateTime dt = DateTime.Now;
                DateTime startTime = new DateTime(dt.Year, dt.Month, dt.Day, hour, min, 0);
                if (!startTimeRangeDic.ContainsKey(timerAttribute.TimerKey))
                {
                    int randomTimePart = (timerAttribute.StartTimeRange) * (rand.Next(1, 100)) * 60 / 100;
                    startTimeRangeDic.Add(timerAttribute.TimerKey, randomTimePart);
                }

                startTime = startTime.AddMilliseconds(startTimeRangeDic[timerAttribute.TimerKey]);
                hour = startTime.Hour;
                min = startTime.Minute;
            }
            return new int[] { hour, min };
        }

        /// <summary>
        /// 開始時刻かどうかを判定します。
        /// </summary>
        /// <param name="timerAttribute">タイマー情報</param>
        /// <returns>
        /// 開始時刻に達していれば true
        /// 開始時刻に達していなければ false
        /// </returns>
        protected bool IsStartMinute(TimerAttribute timerAttribute)
        {
            // Runs the same checks as IsStartTime but matches only the minute, so the timer can
            // fire once in each hour whose minute equals timerAttribute.Minute; a value outside 0
            // to 59 never matches.
            NcDateObject now = NcDateObject.Now;
            NcDateObject prevDate = null;

            //次に実行される時刻を算出
            int startMinute = this.GetStartMinute(timerAttribute);

            //現在の時と分が開始時刻（少なくとも秒までは取り切っていることを前提）かどうか
            if (now.Minute == startMinute)
            {
                if (preExecuteDateDic.ContainsKey(timerAttribute.TimerKey))
                {
                    prevDate = preExecuteDateDic[timerAttribute.TimerKey];
                }

                if (prevDate != null)
                {
                    if (prevDate.Year == now.Year
                        && prevDate.Day == now.Day
                        && prevDate.Hour == now.Hour
                        && prevDate.Minute == now.Minute)
                    {
                        //前回起動時刻が開始時刻の範囲内の場合は不正です。
                        return false;
                    }

                }
                //1分間(起動間隔)の範囲内かどうか
                NcDateObject prevStartTime = DateUtil.GenerateNcDateObject(now.Year, now.Month, now.Day, now.Hour, now.Minute);
                if (now.Subtract(prevStartTime).TotalMilliseconds < interval)
                {
                    return true;
                }
                if (prevDate != null)
                {
                    if (prevDate.Subtract(prevStartTime).TotalMilliseconds < interval)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// 開始分を取得
        /// </summary>
        /// <param name="timerAttribute">タイマー情報</param>
        /// <returns>開始分</returns>
        private int GetStartMinute(TimerAttribute timerAttribute)
        {
            return timerAttribute.Minute;
        }

        /// <summary>
        /// 実行方法
        /// </summary>
		protected abstract void Execute();
    }
}
