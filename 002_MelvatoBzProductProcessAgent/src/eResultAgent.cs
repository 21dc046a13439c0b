namespace Melvato.BzProduct.Process.Agent
{
    /// <summary>エージェント処理結果</summary>
    public enum eResultAgent
    {
        Success = 0,
        IllegalParam = -100,
    }
}
