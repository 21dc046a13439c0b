namespace Melvato.BzProduct.Process.Agent
{
    /// <summary>クライアントの復元種類（状態表示用）</summary>
    public enum RepairType
    {
        RepairTypePerset = 0,
        RepairTypeBZ = 1,
        RepairIdle = 2,
        RepairTypeETS_FROM_BZCNT = 3,
        RepairInstant = 4,
        RepairTypePersetWol = RepairIdle,
        RepairTypePersetWolETS = RepairInstant,
    }
}
