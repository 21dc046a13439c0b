namespace Melvato.BzProduct.Process.Agent
{
    /// <summary>エージェント内部通知のメッセージID</summary>
    public static class BazaInternalMessageLogDefine
    {
        /// <summary>内部通知ログID</summary>
        public enum BAZA_INTERNAL_LOG
        {
            /// <summary>サーバーの端末情報と一致しない</summary>
            CL_NOMATCH_DEV_INFO_WITH_SERVER = 520,
        }
    }
}
