namespace Melvato.BzProduct.Functional.SmartOperationManager.Common
{
    /// <summary>
    /// プロキシ種別のルール設定値 (same numbers as BzManagePolicyRuleData.ProxyType)
    /// </summary>
    public enum ProxyType
    {
        Direct = 0,
        Manual = 1,
        Auto = 2,
        UseDefaultSetting = 4,
    }
}
