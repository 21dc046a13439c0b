namespace Melvato.BzProduct.Process.Agent
{
    /// <summary>ファイル操作ログドライバの導入状態</summary>
    public static class FileOpeLogInstallState
    {
        /// <summary>導入の処理状態</summary>
        public enum InstallStatus
        {
            NONE = 0,
            INDUCT_ONGOING = 1,
        }
    }
}
