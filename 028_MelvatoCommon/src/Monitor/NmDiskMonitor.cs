/*
 * Checks free space on every ready drive on each pass. It raises a Danger or Warning notice
 * through NeNoticeEvent when the space falls to or below thresholds taken from policy in megabytes
 * and converted to bytes once in the constructor.
 */
using System.Collections.Generic;
using System.IO;
using System.Management;
using System.Reflection;
using Melvato.Util;

namespace Melvato.Common.Monitor
{
    /// <summary>
    /// ドライブ情報監視クラス
    /// </summary>
    public class NmDiskMonitor : NcAbstractMonitor
    {
        /// <summary>空き領域危険と判断する閾値</summary>
        private long availableFreeSpaceDanger = 0;
        /// <summary>空き領域警戒と判断する閾値</summary>
        private long availableFreeSpaceWarning = 0;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public NmDiskMonitor()
            : base()
        {
            // The policy values are in megabytes, with defaults of 500 for danger and 1024 for
            // warning.
            availableFreeSpaceDanger = NcPolicy.GetValueAsInt("/Common/CommonMonitor/NmDiskMonitor/AvailableFreeSpaceDanger", 500);
            availableFreeSpaceWarning = NcPolicy.GetValueAsInt("/Common/CommonMonitor/NmDiskMonitor/AvailableFreeSpaceWarning", 1024);
            // The fields are long, so the multiplication runs in 64 bits. For example, 500 becomes
            // 524,288,000 bytes with no int overflow.
            availableFreeSpaceDanger = availableFreeSpaceDanger * 1024 * 1024;
            availableFreeSpaceWarning = availableFreeSpaceWarning * 1024 * 1024;
        }

        /// <summary>
        /// 監視処理
        /// </summary>
        public override void Monitoring()
        {
            var mi = MethodBase.GetCurrentMethod();

            // すべてのハードディスク
            List<string> driveLetterList = new List<string>(DiskInformation.GetAllDriveLetter());

            foreach (string driveLetter in driveLetterList)
            {
                DriveInfo driveInfo = DiskInformation.GetDriveInformation(driveLetter);
                // A drive that is not ready, such as an empty removable drive, is skipped without
                // a notice.
                if (!driveInfo.IsReady)
                {
                    // ドライブの用意ができていない
                    continue;
                }

                // 実行可能な処理
                if (driveInfo.AvailableFreeSpace <= availableFreeSpaceDanger)
                {
                    // Danger is checked first, so a drive below both thresholds raises only
                    // Danger. With the defaults, 300 MB free gives Danger, 800 MB gives Warning,
                    // and 2 GB gives nothing.
                    NcNoticeMessage ma = new NcNoticeMessage(NcNoticeMessage.NoticeLevel.Danger, 
                        (int)MonitorDefine.MONITOR_CATEGORY.CM_DISK,
                        (int)NmDiskMonitorDefine.MONITOR_KIND.DMK_AVAILABLEFREESPACE,
                        Ev_SOURCE_FUNCTION, NcMessage.GetMessage("NFW-2012"),
                        NcMessage.GetMessage("NFW-1017", new object[]{ driveLetter, 100 }));
                    // This monitor raises NeNoticeEvent, while the memory, CPU and test monitors
                    // raise NeInternalNoticeEvent.
                    NcEventManager.OnEvent(NeNoticeEvent.Handle, ma);
                }
                else if (driveInfo.AvailableFreeSpace <= availableFreeSpaceWarning)
                {
                    NcNoticeMessage ma = new NcNoticeMessage(NcNoticeMessage.NoticeLevel.Warning, 
                        (int)MonitorDefine.MONITOR_CATEGORY.CM_DISK,
                        (int)NmDiskMonitorDefine.MONITOR_KIND.DMK_AVAILABLEFREESPACE,
                        Ev_SOURCE_FUNCTION, NcMessage.GetMessage("NFW-2012"),
                        NcMessage.GetMessage("NFW-1018", new object[]{ driveLetter, 1000 }));

                    NcEventManager.OnEvent(NeNoticeEvent.Handle, ma);
                }
            }           
        }
    }
}
