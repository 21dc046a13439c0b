namespace Melvato.BzProduct.Process.Agent
{
    /// <summary>実行中の機能(インストーラ・WindowsUpdate等)の状態定義</summary>
    public static class BzIForFMTypeDefine
    {
        /// <summary>機能の実行状態</summary>
        public enum BzIFor
        {
            None = 0,
            AppDelivery_BuildBoot = 1,
            AppDelivery_Build = 2,
            AppDelivery_Installing = 3,
            AppDelivery_Log = 4,
            AppDelivery_Retrieval = 5,
            Windows_Op = 11,
            WU_Check = 12,
            WU_Synchro = 13,
            WU_NRunSynchro = 14,
            Apply_Status = 21,
            Apply_CyclicChk = 22,
            Apply_AllCancel = 23,
            QImage_Set = 31,
            SoftDistribution_ModeNormal = 41,
            SoftDistribution_ModeHeavy = 42,
            SoftDistribution_ModeRealSense = 43,
        }
    }
}
