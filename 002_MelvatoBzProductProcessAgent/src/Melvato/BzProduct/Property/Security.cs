namespace Melvato.BzProduct.Property
{
    /// <summary>セキュリティ管理(Windows操作)の参照ID</summary>
    public static class Security
    {
        /// <summary>参照ID(BlibDataManger.ReferenceID_WRO と同じ値)</summary>
        public enum ExternalActionId : long
        {
            Lockout = 100,
            Unlock = 110,
            Wipe = 200,
            Delete = 300,
        }
    }
}
