namespace Melvato.BzProduct.Property
{
    /// <summary>管理者ポータルの機能ID</summary>
    public static class WebPortal
    {
        /// <summary>機能ID</summary>
        public enum MyFunctionId : long
        {
            REMOTE = 4300,
        }
    }
}
