/*
 * Samples total processor time on the local machine on each pass and raises an internal Warning or
 * Information notice when it is above the policy thresholds. The performance counter is created
 * lazily on the first pass. When the Processor category or its counter is not registered, creation
 * is tried again on every later pass. Dispose releases the counter when one was created.
 */
using System.Diagnostics;
using System.Management;
using System.Reflection;
using System.Threading;
using Melvato.Util;

namespace Melvato.Common.Monitor
{
    /// <summary>
    /// パフォーマンスモニタリングクラス
    /// </summary>
    public class NmPerformanceMonitor : NcAbstractMonitor
    {
        /// <summary>パフォーマンスカウンタ</summary>
        private PerformanceCounter performanceCounter;

        /// <summary>CPU警告閾値</summary>
        private float cpuPerformanceWarning = 0;
        /// <summary>CPU情報閾値</summary>
        private float cpuPerformanceInformation = 0;
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public NmPerformanceMonitor()
            : base()
        {
            // These policy thresholds are read and stored, and Monitoring compares against them.
            cpuPerformanceWarning = NcPolicy.GetValueAsInt("/Common/CommonMonitor/NmPerformanceMonitor/CpuPerformanceWarning", 95);
            cpuPerformanceInformation = NcPolicy.GetValueAsInt("/Common/CommonMonitor/NmPerformanceMonitor/CpuPerformanceInformation", 80);
        }

        /// <summary>
        /// パフォーマンスモニタリングの初期化
        /// </summary>
        private void InitPerformanceMonitor()
        {
            // The method reference is only for the log calls.
            MethodBase mi = MethodBase.GetCurrentMethod();

            // "." is the local machine, and "_Total" is the instance that covers all processors.
            string machineName = ".";
            string categoryName = "Processor";
            string counterName = "% Processor Time";
            string instanceName = "_Total";

            // When the category is missing, the counter stays null. The Information log is then
            // written again on every pass, because Monitoring retries initialisation.
            if (!PerformanceCounterCategory.Exists(categoryName, machineName))
            {
                NcLogger.Information(mi, "[NcCom] パフォーマンス監視は無効：必要なカテゴリが登録されていない。");
                return;
            }

            // A missing counter is handled the same way as a missing category.
            if (!PerformanceCounterCategory.CounterExists(counterName, categoryName, machineName))
            {
                NcLogger.Information(mi, "[NcCom] パフォーマンス監視は無効：カウンタが登録されていない。");
                return;
            }

            // Created here, so the first sample is taken in the same call.
            this.performanceCounter = new PerformanceCounter(categoryName, counterName, instanceName, machineName);
        }

        /// <summary>
        /// 資源の解放
        /// </summary>
        public override void Dispose()
        {
            // Does nothing when initialisation never succeeded. The field is not cleared
            // afterwards.
            if (this.performanceCounter != null)
            {
                this.performanceCounter.Dispose();
            }
        }

        /// <summary>
        /// 監視処理
        /// </summary>
        public override void Monitoring()
        {
            MethodBase mi = MethodBase.GetCurrentMethod();

            // Initialisation runs on the timer thread during the first pass, not in the
            // constructor.
            if (this.performanceCounter == null)
            {
                InitPerformanceMonitor();
                if (this.performanceCounter == null)
                {
                    return;
                }
            }

            // A newly created counter's first NextValue returns 0, so the pass that creates it
            // raises no notice.
            float value = this.performanceCounter.NextValue();

            NcLogger.Trace(mi, "[NcCom] パフォーマンス監視: Processor Time: Total: {0:N2}%", new object[]{ value });

            // A value above the warning threshold raises Warning, and one above the information
            // threshold up to the warning threshold raises Information. At or below the
            // information threshold, nothing is raised.
            if (value > cpuPerformanceWarning)
            {
                // With the defaults, 97% raises Warning, 85% raises Information, and exactly 80%
                // raises nothing.
                NcNoticeMessage ncNoticeMessage = new NcNoticeMessage(NcNoticeMessage.NoticeLevel.Warning, (int)MonitorDefine.MONITOR_CATEGORY.CM_PERFORMANCE,
                    (int)NmPerformanceMonitorDefine.MONITOR_KIND.PMK_CPU, Ev_SOURCE_FUNCTION, NcMessage.GetMessage("NFW-2012"),
                    NcMessage.GetMessage("NFW-1020", new object[]{ value }));
                NcEventManager.OnEvent(NeInternalNoticeEvent.Handle, ncNoticeMessage);
            }
            else if (value > cpuPerformanceInformation)
            {
                NcNoticeMessage ncNoticeMessage = new NcNoticeMessage(NcNoticeMessage.NoticeLevel.Information, (int)MonitorDefine.MONITOR_CATEGORY.CM_PERFORMANCE,
                    (int)NmPerformanceMonitorDefine.MONITOR_KIND.PMK_CPU, Ev_SOURCE_FUNCTION, NcMessage.GetMessage("NFW-2012"),
                    NcMessage.GetMessage("NFW-1021", new object[]{ value }));
                NcEventManager.OnEvent(NeInternalNoticeEvent.Handle, ncNoticeMessage);
            }
        }
    }
}
