namespace Melvato.BzProduct.Functional.AgentController.Adapter
{
    /// <summary>
    /// Automaticモード制御アダプター.
    /// </summary>
    public class AutoAgentControlAdapter : AgentControlAdapter
    {
        /// <summary>
        /// Every Auto-mode request is forwarded to this Melvato10 adapter, so Auto behaves exactly
        /// like Melvato10. Each Auto adapter owns one instance of it.
        /// </summary>
        Melvato10AgentControlAdapter melvato10AgentControlAdpter = new Melvato10AgentControlAdapter();

        /// <summary>
        /// 送信処理。
        /// </summary>
        /// <param name="agreq">要求情報</param>
        /// <param name="aginfo">エージェントの情報</param>
        /// <param name="cninfo">接続元情報</param>
        /// <returns>処理結果</returns>
        public override Net.NcResponse Send(AgentControlProcessor acp, AgentRequest agreq, AgentInfo aginfo, Net.ConnectionInfo cninfo)
        {
            // No Auto-specific handling happens here. Any result or exception comes straight from
            // the Melvato10 adapter.
            return melvato10AgentControlAdpter.Send(acp, agreq, aginfo, cninfo);
        }

        protected override string GetAdapterName()
        {
            return "Auto";
        }
    }
}
