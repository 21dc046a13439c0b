using Melvato.BzProduct.Common;

namespace Melvato.BzProduct.Functional.ServerInterface.ManagePolicy
{
    /// <summary>
    /// 管理ポリシー情報 レスポンスデータクラス
    /// </summary>
    public class ManagePolicyInfoResponse
    {
        /// <summary>
        /// 管理ポリシー番号
        /// </summary>
        public long MngPolicyNo { get; set; }

        /// <summary>
        /// 管理ポリシー名称
        /// </summary>
        public string MngPolicyName { get; set; }

        /// <summary>
        /// 管理ポリシーバージョン
        /// </summary>
        public string MngPolicyVersion { get; set; }

        /// <summary>
        /// 管理ポリシー種別
        /// </summary>
        public string MngPolicyType { get; set; }
    }
}
