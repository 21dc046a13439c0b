namespace Melvato.BzProduct.Functional.SmartOperationManager.Common
{
    /// <summary>
    /// IE フィッシング詐欺検出機能のルール設定値
    /// </summary>
    public enum WebIePhishingFilter
    {
        MANUALLY = 0,
        TURN_ON_QUICK_SCAN = 1,
        TURN_ON_MUST_SCAN = 2,
    }
}
