namespace Melvato.BzProduct.Functional.OsQuickRecovery.BzDlg
{
    /// <summary>
    /// 復元オプション画面の種類 (FormExtRepairOption.SelectType)
    /// </summary>
    public static class BzRestoreFileType
    {
        /// <summary>スケジュール設定あり</summary>
        public const int Schedule = 0;
        /// <summary>マルチディスク</summary>
        public const int MultiDisk = 1;
        /// <summary>マルチネット</summary>
        public const int MultiNet = 2;
    }
}
