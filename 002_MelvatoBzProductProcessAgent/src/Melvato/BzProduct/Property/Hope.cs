namespace Melvato.BzProduct.Property
{
    /// <summary>業務ポリシー(PC健康診断)の機能ID</summary>
    public static class Hope
    {
        /// <summary>機能ID</summary>
        public enum MyFunctionId : long
        {
            PC健康ダイヤグオプション = 1810,
            PC健康ダイヤグ設定 = 1820,
        }
    }
}
