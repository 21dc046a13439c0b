namespace Melvato.BzProduct.Process.Agent
{
    /// <summary>USB機器照合の定義</summary>
    public static class Define
    {
        /// <summary>USB機器の照合方法</summary>
        public enum USBDeviceCheck
        {
            MatchFull = 0,
            MatchSerial = 1,
            MatchProduct = 2,
        }
    }
}
