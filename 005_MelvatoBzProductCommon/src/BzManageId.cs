using System;

namespace Melvato.BzProduct.Common
{
    /// <summary>
    /// 運用ポリシー項目名（Item要素の Name 属性）の定数
    /// </summary>
    public static class BzManageId
    {
        /// <summary>Java Runtime Plugin のチェック</summary>
        public const string SE_SW_JAV_JavaRuntimePlugin = "SE_SW_JAV_JavaRuntimePlugin";

        /// <summary>Office XP のチェック</summary>
        public const string SE_SW_OXP_OfficeXP = "SE_SW_OXP_OfficeXP";

        /// <summary>FOMC のチェック</summary>
        public const string SE_SW_FOM_FOMC = "SE_SW_FOM_FOMC";
    }
}
