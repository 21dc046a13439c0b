namespace Melvato.Net
{
    /// <summary>
    /// エージェントの処理結果に関する定義
    /// </summary>
    public static class NcResult
    {
        /// <summary>
        /// エージェントの処理結果コードと、クライアント環境設定の修復種別（RepairType）の値
        /// </summary>
        public enum BzAgentResultEnum : int
        {
            /// <summary>何らかのエラー</summary>
            ERR_SOMETHING_ERROR = -1,
            /// <summary>エージェントとの通信エラー</summary>
            BZAGENT_COMMUNICATION_ERROR = -2,

            /// <summary>修復種別：修復なし（セキュリティ機能のみ利用）。RepairType 2（修復無効モード）</summary>
            BZAGENT_REPAIR_TYPE_WITH_SECURITY_FUNC = 2,
            /// <summary>修復種別：ドライバなし起動でセキュリティ機能を利用。RepairType 4</summary>
            BZAGENT_REPAIR_TYPE_FESTART_WHTIH_SECURITY_FUNC = 4,
        }
    }
}
