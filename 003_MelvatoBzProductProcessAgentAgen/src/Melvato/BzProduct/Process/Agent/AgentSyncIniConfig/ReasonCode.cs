namespace Melvato.BzProduct.Process.Agent.AgentSyncIniConfig
{
    /// <summary>
    /// 初期構成 (アクティベーション) 要求が受け付けられなかった理由。管理サーバの応答の DetailStatusCode で返る。
    /// </summary>
    public enum ReasonCode : int
    {
        /// <summary>
        /// アクティベーショントークンを取得できない
        /// </summary>
        CAN_NOT_GET_ACTIVATION_TOKEN = 136,

        /// <summary>
        /// アクティベーション数が不足している
        /// </summary>
        NOT_ENOUGH_ACTIVATION = 137,
    }
}
