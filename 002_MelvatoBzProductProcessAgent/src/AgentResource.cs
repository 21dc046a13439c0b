namespace Melvato.BzProduct.Process.Agent
{
    /// <summary>エージェント通信の待ち時間を定めるポリシーキー</summary>
    public static class AgentResource
    {
        /// <summary>要求の応答待ち時間(秒)</summary>
        public const string XML_WAIT_SESSION_TIMEOUT = "/Agent/AgentLocalControl/WaitSessionTimeout";
        /// <summary>更新処理の応答待ち時間(秒)</summary>
        public const string XML_WAIT_UPDATER_UPDATE_SESSION_TIMEOUT = "/Agent/AgentLocalControl/WaitUpdaterUpdateSessionTimeout";
        /// <summary>DTK管理方針DAT作成の応答待ち時間(秒)</summary>
        public const string XML_WAIT_MAKE_DTK_POLICY_DAT = "/Agent/AgentLocalControl/WaitMakeDTKPolicyDat";
    }
}
