namespace Melvato.BzProduct.Process.Agent
{
    /// <summary>製品オプション機能の開始・停止</summary>
    public enum OptionPattern
    {
        Start,
        Stop,
    }
}
