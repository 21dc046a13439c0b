namespace Melvato.BzProduct.Functional.SmartOperationManager.Common
{
    /// <summary>
    /// Edge(Chromium) 追跡防止のルール設定値
    /// </summary>
    public enum WebChromeTrackingPrevention
    {
        UNSPECIFIED = 0,
        BASIC = 1,
        BALANCED = 2,
        STRICT = 3,
    }
}
