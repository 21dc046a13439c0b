using Melvato.BzProduct.Process.Agent.BzConfig;

namespace Melvato.BzProduct.Functional.OsQuickRecovery.BzDlg
{
    /// <summary>
    /// 復元スケジュール (Information.Mode の値)
    /// </summary>
    public static class BzRepairMode
    {
        public const int EveryTime = BzClientData.SKCL_MODE_RECOVER_EVERYTIME;
        public const int Day = BzClientData.SKCL_MODE_RECOVER_EVERYDAY;
        public const int Sunday = BzClientData.SKCL_MODE_RECOVER_SUNDAY;
        public const int Monday = BzClientData.SKCL_MODE_RECOVER_MONDAY;
        public const int Tuesday = BzClientData.SKCL_MODE_RECOVER_TUESDAY;
        public const int Wednesday = BzClientData.SKCL_MODE_RECOVER_WEDNESDAY;
        public const int Thursday = BzClientData.SKCL_MODE_RECOVER_THURSDAY;
        public const int Friday = BzClientData.SKCL_MODE_RECOVER_FRIDAY;
        public const int Saturday = BzClientData.SKCL_MODE_RECOVER_SATURDAY;
        public const int Manual = BzClientData.SKCL_MODE_RECOVER_MANUAL;
    }
}
