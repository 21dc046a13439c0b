namespace Melvato.BzProduct.Functional.OsQuickRecovery.BzDlg
{
    /// <summary>
    /// 設定ダイアログ共通の定義
    /// </summary>
    public static class BzCommonEvent
    {
        /// <summary>ユーザーコントロールの種類</summary>
        public static class UserControlType
        {
            /// <summary>基本クラス (種類なし)</summary>
            public const int BASE = 0;
        }

        /// <summary>アンインストールフラグ (Information.Uninstall)</summary>
        public enum Uninstall : int
        {
            /// <summary>アンインストールしない</summary>
            None = 0,
            /// <summary>アンインストールを実行する</summary>
            Start = 1,
        }
    }
}
