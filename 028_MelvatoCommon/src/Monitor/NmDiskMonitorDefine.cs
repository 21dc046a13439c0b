namespace Melvato.Common.Monitor
{
    /// <summary>
    /// ディスク監視の通知種別の定義
    /// </summary>
    public static class NmDiskMonitorDefine
    {
        /// <summary>
        /// 通知種別
        /// </summary>
        public enum MONITOR_KIND
        {
            /// <summary>空き容量</summary>
            DMK_AVAILABLEFREESPACE = 1
        }
    }
}
