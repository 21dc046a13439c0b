/*
 * Adapter that reports the name Sakura and whose Send does no communication: every command is
 * answered with a failed NcResponse carrying message MCN-8008.
 */
using Melvato.Common;
using Melvato.Util;
using Melvato.Net;
using Melvato.BzProduct.Common;

namespace Melvato.BzProduct.Functional.AgentController.Adapter
{
    /// <summary>
    /// Sakuraサーバー用 エージェント制御 アダプター
    /// </summary>
    public class SakuraAgentControlAdapter : AgentControlAdapter
    {
        #region アダプター固有クラス名
        /// <summary>
        /// Sakuraサーバー固有のクラス名を返す。
        /// </summary>
        /// <returns>固有文字列</returns>
        protected override string GetAdapterName()
        {
            return "Sakura";
        }
        #endregion

        #region エージェントに命令を送る
        public override NcResponse Send(AgentControlProcessor acp, AgentRequest agreq, AgentInfo aginfo, ConnectionInfo cninfo)
        {
            // The connection and request arguments are not inspected.
            return new NcResponse(false, NcMessage.GetMessage("MCN-8008"));
        }
        #endregion
    }
}
