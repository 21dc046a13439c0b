namespace Melvato.BzProduct.Process.Agent
{
    /// <summary>LCMバックアップ状態の辞書キー（AgentLocalControl.RL_SetLCMBackupState と同じ名前）</summary>
    public static class CLcmBackupKey
    {
        public const string Data_Err = "error";
        public const string Data_Max = "max";
        public const string Data_Index = "index";
        public const string Data_Data = "data";
    }
}
