namespace Melvato.BzProduct.Property
{
    /// <summary>Windows更新支援の機能ID</summary>
    public static class WinUpdCtrl
    {
        /// <summary>機能ID</summary>
        public enum MyFunctionId : long
        {
            KiouKensaManagement = 9500,
            HinsituKensaManagement = 9510,
            KiouKensaUpdate = 9520,
        }
    }
}
