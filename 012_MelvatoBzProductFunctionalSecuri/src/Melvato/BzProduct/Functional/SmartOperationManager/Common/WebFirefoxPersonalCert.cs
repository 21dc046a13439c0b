namespace Melvato.BzProduct.Functional.SmartOperationManager.Common
{
    /// <summary>
    /// Firefox 個人証明書選択のルール設定値
    /// </summary>
    public enum WebFirefoxPersonalCert
    {
        AUTO_SENT = 1,
        DISPLAY_DIALOG = 2,
    }
}
