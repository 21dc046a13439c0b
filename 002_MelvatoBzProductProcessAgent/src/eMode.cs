namespace Melvato.BzProduct.Process.Agent
{
    /// <summary>資源配付の動作モード</summary>
    public enum eMode
    {
        TYPE_REBUILD_MODE = 10,
    }
}
