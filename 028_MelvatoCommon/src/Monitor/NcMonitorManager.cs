/*
 * Runs every registered NcAbstractMonitor on a shared System.Threading.Timer. Initialize builds
 * the static monitor list, then reads the interval from policy and starts the timer. The list
 * holds the monitors named in policy when AlwaysUseOption is set or the startup mode is Normal,
 * followed by NmDeleteFileMonitor. Each timer tick calls Monitoring on every monitor in list
 * order, while NcManager is running. Finish disposes the timer and then each monitor. intervalTime
 * is shared state that monitors read through GetCurrentInterval.
 */
using Melvato.Util;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using System.Management;

namespace Melvato.Common.Monitor
{
    /// <summary>
    /// 監視マネージャ
    /// </summary>
    public class NcMonitorManager : NcObject
    {
        /// <summary>
        /// モニタリングの回数
        /// </summary>        
        private static long monitoringCount = 1;

        /// <summary>
        /// 監視処理を行うインターバルの時刻 単位:msec
        /// </summary>        
        private static int intervalTime = 3600000;

        /// <summary>
        /// 監視タイマー
        /// </summary>        
        private static Timer monitorTimer = null;

        /// <summary>
        /// 監視クラスのリスト
        /// </summary>
        private static List<NcAbstractMonitor> monitorList = new List<NcAbstractMonitor>();

        /// <summary>
        /// Before Initialize sets it, this returns the field default of 3600000 ms.
        /// </summary>
        internal static int GetIntervalTime()
        {
            return intervalTime;
        }

        /// <summary>
        /// 監視処理の初期化
        /// </summary>        
        internal static void Initialize()
        {
            var mi = MethodBase.GetCurrentMethod();

            // MonitorParameter.AlwaysUseOption が True なら利用するように強制する
            // 
            if (NcPolicy.GetValueAsBool("/Common/MonitorParameter/AlwaysUseOption", false))
            {
                // With AlwaysUseOption set, policy monitors load in every startup mode. This
                // includes MinimumFunction and Installing, which would otherwise return below.
                InitializeObservatoryExtended();
            }
            else
            {
                // ここからは Observatory (不特定の監視クラス）
                //
                if ((NcManager.StartupMode == NcManager.StartupModeType.MinimumFunction) ||
                    (NcManager.StartupMode == NcManager.StartupModeType.Installing))
                {
                    NcLogger.Trace(mi, "[NcCom] 監視処理は無効");
                    // This return skips the timer, so monitorTimer stays null and a later Finish
                    // returns immediately.
                    return;
                }
                // A mode other than Normal, MinimumFunction or Installing loads no policy monitors
                // but still gets NmDeleteFileMonitor and the timer.
                if (NcManager.StartupMode == NcManager.StartupModeType.Normal)
                {
                    // 起動条件: コンポーネント
                    InitializeObservatoryExtended();
                }
            }

            // コアで用意するモニタ
            AddMonitor(new NmDeleteFileMonitor());

            // The policy value is in seconds, with a default of 60. That gives 60000 ms, which
            // replaces the field default.
            intervalTime = NcPolicy.GetValueAsInt("/Common/MonitorParameter/IntervalTime", 60);
            intervalTime = intervalTime * 1000;
            NcLogger.Information(mi, "[NcCom] 監視処理を開始（Interval={0}msec）", new object[] { intervalTime });

            // Both dueTime and period are the interval, so the first pass runs one full interval
            // after start. Timer callbacks run on pool threads and can overlap if a pass outlasts
            // the interval.
            monitorTimer = new Timer(MonitoringThreadMethod, null, intervalTime, intervalTime);
        }

        /// <summary>
        /// 監視処理の終了
        /// </summary>
        internal static void Finish()
        {
            var mi = MethodBase.GetCurrentMethod();

            // Finish before Initialize, or a second Finish, does nothing, and the monitors are not
            // disposed in that case.
            if (monitorTimer == null)
            {
                return;
            }
            // Disposing the timer first stops new ticks. Timer.Dispose without a wait handle does
            // not wait for a tick that is already running.
            monitorTimer.Dispose();
            monitorTimer = null;

            try
            {
                // An exception from one monitor's Dispose skips disposal of the monitors after it
                // in the list.
                foreach (var monitor in monitorList)
                {
                    monitor.Dispose();
                }
            }
            catch (Exception ex)
            {
                NcLogger.Warning(mi, "[NcCom] モニタリング中にエラーが発生：{0} {1}",
                    new object[] { StringUtil.GetClassName(ex), ex.Message });
                NcLogger.TraceException(ex);
            }
        }

        /// <summary>
        /// 監視処理の初期化（独自の監視処理）
        /// </summary>
        internal static void InitializeObservatoryExtended()
        {
            MethodBase mi = MethodBase.GetCurrentMethod();

            bool forServer;
            bool forConsole;
            bool forAgent;

            // Gets the class attribute of every Monitor element. A null result means none are
            // configured and nothing is added.
            string[] monitorClassList = NcPolicy.GetAttributeValues("/Common/MonitorParameter/MonitorList/Monitor", "class");

            if (monitorClassList == null)
            {
                return;
            }

            foreach (string monitorClass in monitorClassList)
            {
                NcLogger.Debug(mi, "[NcCom] 監視クラスの候補: {0}", new object[] { monitorClass });

                forServer = NcPolicy.GetAttributeValueAsBool("/Common/MonitorParameter/MonitorList/Monitor", "class",
                    monitorClass, "Server");
                forConsole = NcPolicy.GetAttributeValueAsBool("/Common/MonitorParameter/MonitorList/Monitor", "class",
                    monitorClass, "Console");
                forAgent = NcPolicy.GetAttributeValueAsBool("/Common/MonitorParameter/MonitorList/Monitor", "class",
                    monitorClass, "Agent");

                // A class with none of the Server, Console or Agent flags set is never loaded.
                if (! (forAgent || forConsole || forServer))
                {
                    continue;
                }

                // Each running component requires its own flag. For example, with server and agent
                // both running, a monitor flagged only Server is skipped.
                if ((NcManager.IsRunServerComponent) && (! forServer))
                {
                    continue;
                }
                if ((NcManager.IsRunConsoleComponent) && (!forConsole))
                {
                    continue;
                }
                if ((NcManager.IsRunAgentComponent) && (!forAgent))
                {
                    continue;
                }

                // An optional assembly name chooses which NewInstance overload is used. The cast
                // throws if the created object is not an NcAbstractMonitor, and that exception
                // leaves Initialize.
                string assemble = NcPolicy.GetValue("/Common/MonitorParameter/MonitorList/Monitor", "class", monitorClass);
                if ((assemble == null) || (assemble.Length <= 0))
                {
                    AddMonitor((NcAbstractMonitor)NcManager.NewInstance(monitorClass));
                }
                else
                {
                    AddMonitor((NcAbstractMonitor)NcManager.NewInstance(assemble, monitorClass));
                }
                NcLogger.Trace(mi, "[NcCom] 監視クラスの登録: {0}", new object[] { monitorClass });
            }
        }

        /// <summary>
        /// 監視処理クラスを追加する
        /// </summary>
        /// <param name="nmonitor">監視クラス</param>
        public static void AddMonitor(NcAbstractMonitor nmonitor)
        {
            // There is no duplicate check, so a monitor added twice runs twice on each pass.
            monitorList.Add(nmonitor);
        }

        /// <summary>
        /// モニタリングのインターバルを変更する
        /// </summary>
        /// <param name="newInterval">変更後のインターバル(msec)</param>
        private static void ChangeInterval(int newInterval)
        {
            // This requires a running timer: with monitorTimer null, the Change call below throws
            // NullReferenceException.
            MethodBase mi = MethodBase.GetCurrentMethod();

            // An unchanged interval returns without restarting the timer.
            if (newInterval == NcMonitorManager.intervalTime)
            {
                return;
            }
            NcLogger.Trace(mi, "[NcCom] モニタリング間隔の変更 {0}msec => {1}msec", new object[] { intervalTime, newInterval });

            // Change restarts the countdown, so the next pass comes one full new interval from
            // now. intervalTime is updated afterwards so that GetCurrentInterval reports the new
            // value.
            monitorTimer.Change(newInterval, newInterval);
            intervalTime = newInterval;
        }

        /// <summary>
        /// モニタリング用スレッドメソッド（コールバック）
        /// </summary> 
        /// <param name="state">未使用</param>
        private static void MonitoringThreadMethod(object state)
        {
            MethodBase mi = MethodBase.GetCurrentMethod();

            // While NcManager is not running, ticks keep arriving but each one returns here.
            if (NcManager.IsRunning() == false)
            {
                return;
            }

            // The counter starts at 1 and post-increments, so the first pass logs 1.
            NcLogger.Debug(mi, "[NcCom] モニタリング起動 ({0})", new object[] { monitoringCount++ });

            try
            {
                // A monitor that throws ends the pass, and the monitors after it wait for the next
                // tick.
                foreach (var monitor in monitorList)
                {
                    monitor.Monitoring();
                }
            }
            catch (Exception ex)
            {
                NcLogger.Warning(mi, "[NcCom] モニタリング中にエラーが発生：{0} {1}",
                    new object[] { StringUtil.GetClassName(ex), ex.Message });
                NcLogger.TraceException(ex);
            }
        }
    }
}
