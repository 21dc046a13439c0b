/*
 * Kaoru adapter variant that changes only the reported adapter name; Send and RunScript are
 * inherited from KaoruAgentControlAdapter, which answers both with failed responses and opens no
 * connection.
 */
using System.Net.Sockets;

using Melvato.Common;
using Melvato.Util;
using Melvato.Net;
using Melvato.BzProduct.Common;

namespace Melvato.BzProduct.Functional.AgentController.Adapter
{
    /// <summary>
    /// 薫6.0エージェント制御 アダプター
    /// </summary>
    public class Kaoru60AgentControlAdapter : KaoruAgentControlAdapter
    {
        #region アダプター固有クラス名
        /// <summary>
        /// 薫固有のクラス名を返す。
        /// </summary>
        /// <returns>固有文字列</returns>
        protected override string GetAdapterName()
        {
            return "Kaoru60";
        }
        #endregion
    }
}
