namespace Melvato.BzProduct.Common
{
    /// <summary>
    /// エージェント認証状態コード
    /// </summary>
    public enum AgentAuthenticationStateCode
    {
        /// <summary>
        /// 空(状態取得途中で切断したタイミング)
        /// </summary>
        None = 0,
        /// <summary>
        /// 未認証
        /// </summary>
        Unauthorized = 1,
        /// <summary>
        /// 仮登録（初回認証済/デバイス認証済）
        /// </summary>
        InterimRegistration = 2,
        /// <summary>
        /// 認証済
        /// </summary>
        Authorized = 9999,
        /// <summary>
        /// 異なるサーバーに接続している
        /// </summary>
        ConnectWrongServer = 10000,
    }
}
