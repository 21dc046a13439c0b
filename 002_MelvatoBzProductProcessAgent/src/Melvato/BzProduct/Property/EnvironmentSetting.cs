namespace Melvato.BzProduct.Property
{
    /// <summary>環境設定(資産番号変更)の機能IDと参照ID</summary>
    public static class EnvironmentSetting
    {
        /// <summary>機能ID</summary>
        public enum MyFunctionId : long
        {
            AssetNoChange = 5700,
        }

        /// <summary>参照ID</summary>
        public enum ExternalActionId : long
        {
            AssetNoChange = 750,
        }
    }
}
