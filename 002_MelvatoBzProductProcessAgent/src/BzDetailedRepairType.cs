namespace Melvato.BzProduct.Process.Agent
{
    /// <summary>詳細な復元種類（状態報告用）</summary>
    public enum BzDetailedRepairType
    {
        FullRecovery = 0,
        PartialRecovery = 1,
    }
}
