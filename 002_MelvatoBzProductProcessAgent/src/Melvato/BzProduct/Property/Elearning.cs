namespace Melvato.BzProduct.Property
{
    /// <summary>教育支援(受講情報割当)の機能ID</summary>
    public static class Elearning
    {
        /// <summary>機能ID</summary>
        public enum MyFunctionId : long
        {
            ProgressInformation = 5800,
        }
    }
}
