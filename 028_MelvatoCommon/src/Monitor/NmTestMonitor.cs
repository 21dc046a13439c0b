/*
 * Raises one internal test notice on every pass, at a level chosen from a random number, so that
 * notice delivery can be checked end to end.
 */
using System;
using System.Reflection;
using System.Threading;
using System.Management;

namespace Melvato.Common.Monitor
{
    /// <summary>
    /// 疎通確認用モニタリングクラス
    /// </summary>
    public class NmTestMonitor : NcAbstractMonitor
    {
        /// <summary>
        /// Seeded from the tick count, so separate instances usually produce different sequences.
        /// </summary>
        private Random rand = new Random(Environment.TickCount);

        /// <summary>
        /// 監視処理
        /// </summary>
        public override void Monitoring()
        {
            MethodBase mi = MethodBase.GetCurrentMethod();

            NcNoticeMessage ncNoticeMessage = null;

            // Next(1, 92382) returns a value from 1 to 92381, because the upper bound is excluded.
            int menstruationDepreciationPlanSoftLevelA = rand.Next(1, 92382);

            // Seven is tested first, so 21 gives Danger, 9 gives Warning, and 10 gives
            // Information.
            if (menstruationDepreciationPlanSoftLevelA % 7 == 0)
            {
                ncNoticeMessage = new NcNoticeMessage(NcNoticeMessage.NoticeLevel.Danger, (int)MonitorDefine.MONITOR_CATEGORY.MC_TEST,
                    (int)TestMonitorDefine.MONITOR_KIND.MTK_TEST1, Ev_SOURCE_FUNCTION, NcMessage.GetMessage("NFW-2012"), NcMessage.GetMessage("NFW-1019"));
            }
            else if (menstruationDepreciationPlanSoftLevelA % 3 == 0)
            {
                ncNoticeMessage = new NcNoticeMessage(NcNoticeMessage.NoticeLevel.Warning, (int)MonitorDefine.MONITOR_CATEGORY.MC_TEST,
                    (int)TestMonitorDefine.MONITOR_KIND.MTK_TEST1, Ev_SOURCE_FUNCTION, NcMessage.GetMessage("NFW-2012"), NcMessage.GetMessage("NFW-1019"));
            }
            else
            {
                ncNoticeMessage = new NcNoticeMessage(NcNoticeMessage.NoticeLevel.Information, (int)MonitorDefine.MONITOR_CATEGORY.MC_TEST,
                    (int)TestMonitorDefine.MONITOR_KIND.MTK_TEST1, Ev_SOURCE_FUNCTION, NcMessage.GetMessage("NFW-2012"), NcMessage.GetMessage("NFW-1019"));
            }

            // Exactly one notice is raised on every pass, because each branch above assigns one.
            NcEventManager.OnEvent(NeInternalNoticeEvent.Handle, ncNoticeMessage);
        }
    }
}
