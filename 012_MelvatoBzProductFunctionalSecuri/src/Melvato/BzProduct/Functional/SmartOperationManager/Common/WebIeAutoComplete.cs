namespace Melvato.BzProduct.Functional.SmartOperationManager.Common
{
    /// <summary>
    /// IE オートコンプリートのルール設定値
    /// </summary>
    public enum WebIeAutoComplete
    {
        REMEMBER_USER_INPUT = 0,
        SUGGEST_USER_INPUT = 1,
    }
}
