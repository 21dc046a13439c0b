using Melvato.BzProduct.Functional.SecurityCheck.Common;

namespace Melvato.BzProduct.Functional.SecurityCheck
{
    /// <summary>
    /// セキュリティ診断結果の定義
    /// </summary>
    public static class SecurityDef
    {
        /// <summary>総合結果（結果XMLの TotalResult、項目の code と同じ値）</summary>
        public enum TotalResult
        {
            OK = (int)BzSecCommonDefine.ResultCode.OK,
            NG = (int)BzSecCommonDefine.ResultCode.NG,
        }
    }
}
