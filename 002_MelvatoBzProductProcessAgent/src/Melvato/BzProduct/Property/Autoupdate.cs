namespace Melvato.BzProduct.Property
{
    /// <summary>環境更新(ソフトウェア配布)の機能ID</summary>
    public static class Autoupdate
    {
        /// <summary>機能ID</summary>
        public enum MyFunctionId : long
        {
            EnvironmentUpdate = 4400,
        }
    }
}
