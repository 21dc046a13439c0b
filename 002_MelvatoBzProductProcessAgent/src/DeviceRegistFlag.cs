namespace Melvato.BzProduct.Process.Agent
{
    /// <summary>端末登録フラグ(レジストリ値 DeviceRegist)</summary>
    public static class DeviceRegistFlag
    {
        /// <summary>自動アップデートを行うかどうか</summary>
        public enum アップデート
        {
            Off = 0,
            On = 1,
        }
    }
}
