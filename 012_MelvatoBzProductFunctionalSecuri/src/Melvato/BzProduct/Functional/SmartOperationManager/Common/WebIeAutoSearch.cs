namespace Melvato.BzProduct.Functional.SmartOperationManager.Common
{
    /// <summary>
    /// IE アドレスバー検索のルール設定値
    /// </summary>
    public enum WebIeAutoSearch
    {
        DO_NOT_SEARCH = 0,
        DISPLAY_RESULTS = 4,
    }
}
