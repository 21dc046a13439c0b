namespace Melvato.BzProduct.Property
{
    /// <summary>運用ポリシーの機能ID</summary>
    public static class ManagePolicy
    {
        /// <summary>機能ID</summary>
        public enum MyFunctionId : long
        {
            MP = 1800,
        }
    }
}
