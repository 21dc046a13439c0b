namespace Melvato.BzProduct.Process.Agent
{
    /// <summary>資源配付の修復種別</summary>
    public enum eRepairType
    {
        STANDARD = 0,
        SECURE = 1,
        FORCE = 2,
    }
}
