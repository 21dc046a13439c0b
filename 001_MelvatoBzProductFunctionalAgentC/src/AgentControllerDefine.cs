using Melvato.Common;

namespace Melvato.BzProduct.Functional.AgentController
{
    #region AgentControllerDefineクラス
    /// <summary>
    /// AgentControllerDefine
    /// </summary>
    public class AgentControllerDefine
    {
        /// <summary>
        /// ConnectServerしたtcp情報
        /// </summary>
        public const string CONNECT_SERVER_DATA = "ConnectServerData";
    }
    #endregion
}
