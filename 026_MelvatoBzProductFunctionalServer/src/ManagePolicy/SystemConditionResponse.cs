using Melvato.BzProduct.Common;

namespace Melvato.BzProduct.Functional.ServerInterface.ManagePolicy
{
    /// <summary>
    /// PF開始・終了条件情報取得プロパティアイテムデータクラス
    /// </summary>
    public class SystemConditionResponse
    {
        /// <summary>
        /// string値 Value1
        /// </summary>
        public string Value1 { get; set; }

        /// <summary>
        /// string値 Value2
        /// </summary>
        public string Value2 { get; set; }

        /// <summary>
        /// string値 Value3
        /// </summary>
        public string Value3 { get; set; }

        /// <summary>
        /// string値 Value4
        /// </summary>
        public string Value4 { get; set; }

        /// <summary>
        /// string値 Value5
        /// </summary>
        public string Value5 { get; set; }

        /// <summary>
        /// long値 LongValue
        /// </summary>
        public string LongValue { get; set; }
    }
}
