using System;

namespace Melvato.BzProduct.Functional.AgentController
{
    /// <summary>
    /// AgentControlDefine
    /// </summary>
    [Serializable]
    public class AgentControlDefine
    {
        /// <summary>
        /// ProcessCode for Server
        /// </summary>
        public static int SERVER_PROCESSCODE = 3501;

        /// <summary>
        /// ProcessCode for Agent
        /// </summary>
        public static int AGENT_PROCESSCODE = 5001;
    }
}
