namespace Melvato.BzProduct.Process.Agent
{
    /// <summary>ファイル操作ログドライバの状態</summary>
    public static class FileOperationLogDriverState
    {
        /// <summary>ドライバの状態</summary>
        public enum 状態
        {
            正常 = 0,
            指示待 = 1,
            状態異常 = 9,
        }
    }
}
