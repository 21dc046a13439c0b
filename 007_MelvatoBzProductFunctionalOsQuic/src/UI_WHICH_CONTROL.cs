namespace Melvato.BzProduct.Functional.OsQuickRecovery.BzDlg
{
    /// <summary>
    /// 次回起動時設定ページ内のユーザーコントロールの種類
    /// </summary>
    public static class UI_WHICH_CONTROL
    {
        /// <summary>次回起動環境 (UControlExtConfigDetail)</summary>
        public const int UI_NEXT_ENV = BzDlgFunc.UC_EXTCONFIGDTAIL;
    }
}
