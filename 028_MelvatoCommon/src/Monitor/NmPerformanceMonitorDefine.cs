namespace Melvato.Common.Monitor
{
    /// <summary>
    /// パフォーマンス監視の通知種別の定義
    /// </summary>
    public static class NmPerformanceMonitorDefine
    {
        /// <summary>
        /// 通知種別
        /// </summary>
        public enum MONITOR_KIND
        {
            /// <summary>CPU使用率</summary>
            PMK_CPU = 1
        }
    }
}
