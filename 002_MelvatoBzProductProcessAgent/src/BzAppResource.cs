namespace Melvato.BzProduct.Process.Agent
{
    /// <summary>エージェント通信の待ち時間の既定値</summary>
    public static class BzAppResource
    {
        /// <summary>要求の応答待ち時間の既定値(秒)</summary>
        public const int WAIT_SESSION_TIMEOUT = 600;
        /// <summary>更新処理の応答待ち時間の既定値(秒)</summary>
        public const int WAIT_UPDATE_SESSION_TIMEOUT = 1800;
    }
}
