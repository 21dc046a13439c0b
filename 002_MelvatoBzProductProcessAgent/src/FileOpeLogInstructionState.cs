namespace Melvato.BzProduct.Process.Agent
{
    /// <summary>ファイル操作ログ機能の指示状態</summary>
    public static class FileOpeLogInstructionState
    {
        /// <summary>指示の処理状態</summary>
        public enum OperationStatus
        {
            NONE = 0,
            INDUCT_ONGOING = 1,
        }
    }
}
