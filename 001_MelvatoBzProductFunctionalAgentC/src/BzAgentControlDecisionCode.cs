namespace Melvato.BzProduct.Functional.AgentController
{
    /// <summary>
    /// エージェント制御結果 (NcResponse.InternalDecisionCode) の内部判断コード
    /// </summary>
    public static class BzAgentControlDecisionCode
    {
        /// <summary>
        /// エージェント制御エラー。このコードを受けた送信先には、他の接続先での再試行を行わない。
        /// </summary>
        public const int ControlError = AgentControlAdapter.InternalDecisionCode_AgCtrlBreak;
    }
}
