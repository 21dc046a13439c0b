using Melvato.BzProduct.Process.Agent.BzConfig;

namespace Melvato.BzProduct.Functional.OsQuickRecovery.BzDlg
{
    /// <summary>
    /// 復元タイプ (Information.RepairType の値)
    /// </summary>
    public static class BzRepairType
    {
        /// <summary>パーティション復元</summary>
        public const int OsPartitionRepair = BzClientData.SKCL_REPAIRTYPE_PARTITION;
        /// <summary>ファイル／フォルダ復元</summary>
        public const int OsFolderRepair = BzClientData.SKCL_REPAIRTYPE_FILEFOLDER;
        /// <summary>パーティション復元 (マルチ環境)</summary>
        public const int OsPartitionMultiDisReal = BzClientData.SKCL_REPAIRTYPE_MULTIENV;
    }
}
