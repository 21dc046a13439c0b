namespace Melvato.BzProduct.Process.Agent
{
    /// <summary>クライアントの動作モード（状態表示用）</summary>
    public enum DriveMode
    {
        Supervisor = 0,
        Setup = 1,
        Default = 3,
        InMemory = 4,
        PreDelete = 5,
        UserFile = 6,
        Log = 7,
        WriteOff = 8,
        Idlecapture = 9,
        ContPtct = 10,
        QuickUpdate = 11,
    }
}
