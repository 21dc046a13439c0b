namespace Melvato.Common.Monitor
{
    /// <summary>
    /// 監視通知（NcNoticeMessage）の分類コードの定義
    /// </summary>
    public static class MonitorDefine
    {
        /// <summary>
        /// 監視の分類
        /// </summary>
        public enum MONITOR_CATEGORY
        {
            /// <summary>メモリ監視</summary>
            CM_MEM = 1,
            /// <summary>ディスク監視</summary>
            CM_DISK = 2,
            /// <summary>パフォーマンス監視</summary>
            CM_PERFORMANCE = 3,
            /// <summary>テスト用監視</summary>
            MC_TEST = 99
        }
    }
}
