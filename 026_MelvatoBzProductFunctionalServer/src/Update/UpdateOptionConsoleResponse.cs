using Melvato.BzProduct.Common;

namespace Melvato.BzProduct.Functional.ServerInterface.Update
{
    /// <summary>
    /// 更新オプション取得(管理者側) レスポンスデータクラス
    /// </summary>
    public class UpdateOptionConsoleResponse
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public UpdateOptionConsoleResponse()
        {
        }

        /// <summary>
        /// コロンセキュリティ更新可否
        /// </summary>
        public bool UpdateFlag { get; set; }

        /// <summary>
        /// xCG更新可否
        /// </summary>
        public bool RmcUpdateFlag { get; set; }
    }
}
