namespace Melvato.BzProduct.Process.Agent
{
    /// <summary>ファイル操作ログ機能の製品設定状態</summary>
    public static class FileOpeLogPDState
    {
        /// <summary>製品設定の状態</summary>
        public enum PDState
        {
            NOT_SETTING = 0,
            SETTING = 1,
        }
    }
}
