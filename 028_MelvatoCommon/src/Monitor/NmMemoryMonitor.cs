/*
 * Compares the process working set, as reported by NcEnvironment, with three policy thresholds on
 * each pass. It raises one internal notice for the highest level exceeded: Warning above the
 * lowest level, and Danger above the middle or upper level.
 */
using System.Reflection;
using System.Threading;
using System.Management;

namespace Melvato.Common.Monitor
{
    /// <summary>
    /// ControllerサービスのWorkingSetを監視する
    /// </summary>
    public class NmMemoryMonitor : NcAbstractMonitor
    {
        /// <summary>レベル１の閾値</summary>
        private float checkLevel1 = 0;
        /// <summary>レベル２の閾値</summary>
        private float checkLevel2 = 0;
        /// <summary>レベル３の閾値</summary>
        private float checkLevel3 = 0;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public NmMemoryMonitor() : base()
        {
            // The policy integers are stored as floats, with defaults of 100, 150 and 200, in the
            // same unit that GetCurrentWorkingMemorySize returns.
            checkLevel1 = NcPolicy.GetValueAsInt("/Common/CommonMonitor/NmMemoryMonitor/LowerLevel", 100);
            checkLevel2 = NcPolicy.GetValueAsInt("/Common/CommonMonitor/NmMemoryMonitor/MiddleLevel", 150);
            checkLevel3 = NcPolicy.GetValueAsInt("/Common/CommonMonitor/NmMemoryMonitor/UpperLevel", 200);
        }

        /// <summary>
        /// 監視処理
        /// </summary>
        public override void Monitoring()
        {
            var mi = MethodBase.GetCurrentMethod();
            float workingset = NcEnvironment.GetCurrentWorkingMemorySize();

            // The levels are checked from the highest down with a strict >. With the defaults, 180
            // raises the middle-level Danger, exactly 200 also raises the middle-level Danger, and
            // 90 raises nothing.
            if (workingset > checkLevel3)
            {
                NcNoticeMessage ma = new NcNoticeMessage(NcNoticeMessage.NoticeLevel.Danger, (int)MonitorDefine.MONITOR_CATEGORY.CM_MEM,
                    (int)NMemoryMonitorDefine.MONITOR_KIND.MMK_MEM_WORKINGSET, Ev_SOURCE_FUNCTION, NcMessage.GetMessage("NFW-2012"),
                    string.Format(NcMessage.GetMessage("NFW-1016"), checkLevel3));
                // The upper and middle levels both use Danger and differ only in their message.
                NcEventManager.OnEvent(NeInternalNoticeEvent.Handle, ma);
            }
            else if (workingset > checkLevel2)
            {
                NcNoticeMessage ma = new NcNoticeMessage(NcNoticeMessage.NoticeLevel.Danger, (int)MonitorDefine.MONITOR_CATEGORY.CM_MEM,
                    (int)NMemoryMonitorDefine.MONITOR_KIND.MMK_MEM_WORKINGSET, Ev_SOURCE_FUNCTION, NcMessage.GetMessage("NFW-2012"),
                    string.Format(NcMessage.GetMessage("NFW-1015"), checkLevel2));
                NcEventManager.OnEvent(NeInternalNoticeEvent.Handle, ma);
            }
            else if (workingset > checkLevel1)
            {
                NcNoticeMessage ma = new NcNoticeMessage(NcNoticeMessage.NoticeLevel.Warning, (int)MonitorDefine.MONITOR_CATEGORY.CM_MEM,
                    (int)NMemoryMonitorDefine.MONITOR_KIND.MMK_MEM_WORKINGSET, Ev_SOURCE_FUNCTION, NcMessage.GetMessage("NFW-2012"),
                    string.Format(NcMessage.GetMessage("NFW-1014"), checkLevel1));
                // The lowest level raises Warning, which is the only non-Danger outcome of this
                // monitor.
                NcEventManager.OnEvent(NeInternalNoticeEvent.Handle, ma);
            }
        }
    }
}
