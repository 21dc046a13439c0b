namespace Melvato.BzProduct.Process.Agent
{
    /// <summary>管理方針辞書のコンポーネントID</summary>
    public enum AGENT_COMPONENT_ID
    {
        COMPONENT_ID_AGENT = 1,
    }
}
