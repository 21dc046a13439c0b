namespace Melvato.BzProduct.Property
{
    /// <summary>OS設定の機能ID</summary>
    public static class Os
    {
        /// <summary>機能ID</summary>
        public enum MyFunctionId : long
        {
            LogKyoukaOption = 9600,
        }
    }
}
