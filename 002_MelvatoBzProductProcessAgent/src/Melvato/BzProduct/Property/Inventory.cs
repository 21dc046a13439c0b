namespace Melvato.BzProduct.Property
{
    /// <summary>棚卸しの機能ID</summary>
    public static class Inventory
    {
        /// <summary>機能ID</summary>
        public enum MyFunctionId : long
        {
            Inventory = 5200,
        }
    }
}
