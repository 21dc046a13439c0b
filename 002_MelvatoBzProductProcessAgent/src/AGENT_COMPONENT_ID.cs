namespace Melvato.BzProduct.Process.Agent
{
    /// <summary>管理方針辞書を読み込むコンポーネント</summary>
    public static class AGENT_COMPONENT_ID
    {
        /// <summary>エージェント</summary>
        public const Melvato.Common.NcComponent COMPONENT_ID_AGENT = Melvato.Common.NcComponent.Agent;
    }
}
