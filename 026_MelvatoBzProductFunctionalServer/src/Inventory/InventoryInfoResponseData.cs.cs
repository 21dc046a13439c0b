using Melvato.BzProduct.Common;

namespace Melvato.BzProduct.Functional.ServerInterface.Inventory
{
    /// <summary>
    /// 棚卸情報要求API レスポンスデータ
    /// </summary>
    public class InventoryInfoResponseData
    {
        /// <summary>
        ///  棚卸エージェント状態
        /// </summary>
        public int InventoryAgentStatus { get; set; }

        /// <summary>
        /// 棚卸計画情報
        /// </summary>
        public InventoryPlanData InventoryPlanData { get; set; }

        /// <summary>
        /// 実行プログラム情報
        /// </summary>
        public ExecuteProgram ExecuteProgram { get; set; }
    }
}
