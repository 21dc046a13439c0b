namespace Melvato.Common.Monitor
{
    /// <summary>
    /// メモリ監視の通知種別の定義
    /// </summary>
    public static class NMemoryMonitorDefine
    {
        /// <summary>
        /// 通知種別
        /// </summary>
        public enum MONITOR_KIND
        {
            /// <summary>ワーキングセット</summary>
            MMK_MEM_WORKINGSET = 1
        }
    }
}
