namespace Melvato.BzProduct.Process.Agent
{
    /// <summary>エージェントの機能ID</summary>
    public enum AGENT_FUNCTION_FC
    {
        STOP_RESOURCE_APPLICATION = 4010,
    }
}
