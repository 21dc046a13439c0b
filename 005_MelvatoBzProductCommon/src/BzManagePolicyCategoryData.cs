using System;

namespace Melvato.BzProduct.Common
{
    /// <summary>
    /// 管理ポリシー カテゴリ 情報クラスを定義します。
    /// カテゴリは配下にルールとサブカテゴリを保持します。
    /// </summary>
    public class BzManagePolicyCategoryData : BzManagePolicyRuleBaseData
    {
    }
}
