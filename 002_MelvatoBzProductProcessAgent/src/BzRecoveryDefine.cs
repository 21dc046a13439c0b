namespace Melvato.BzProduct.Process.Agent
{
    /// <summary>復元種類・復元モードの定義（状態報告用）</summary>
    public static class BzRecoveryDefine
    {
        /// <summary>復元種類</summary>
        public enum RepairType
        {
            RepairTypePerset = 0,
            RepairTypeBZ = 1,
            RepairTypePersetWol = 2,
            RepairTypeETS_FROM_BZCNT = 3,
            RepairTypePersetWolETS = 4,
        }

        /// <summary>復元モード</summary>
        public enum RepairMode
        {
            Stop = 0,
            Action_Normal = 1,
            PersetWol = 2,
            Reboot = 3,
            Hurry = 4,
            Logon = 5,
            Dialog = 6,
            Logoff = 7,
            Action_Scan = 8,
            Action_FixReboot = 9,
            Report = 10,
            Model_10 = 11,
            Action_Logon = 12,
            PersetWolETS = 13,
        }
    }
}
