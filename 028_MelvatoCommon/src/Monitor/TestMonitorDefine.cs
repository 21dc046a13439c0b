namespace Melvato.Common.Monitor
{
    /// <summary>
    /// テスト用監視の通知種別の定義
    /// </summary>
    public static class TestMonitorDefine
    {
        /// <summary>
        /// 通知種別
        /// </summary>
        public enum MONITOR_KIND
        {
            /// <summary>テスト1</summary>
            MTK_TEST1 = 1
        }
    }
}
