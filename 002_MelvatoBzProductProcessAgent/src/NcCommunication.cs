namespace Melvato.BzProduct.Process.Agent
{
    /// <summary>エージェント通信(AgentLocalControl)の結果コード</summary>
    public static class NcCommunication
    {
        /// <summary>AgentLocalControl が返すエラーコード</summary>
        public enum ERROR_RESULT_CODE
        {
            /// <summary>正常終了</summary>
            OK = 0,
            /// <summary>引数のpathが不正</summary>
            ERROR_PARAMETER_6 = -15,
            /// <summary>引数が不正</summary>
            ERROR_INVALID_PARAMETER = -200,
            /// <summary>データが見つからない</summary>
            ERROR_NOT_FOUND = -404,
            /// <summary>通信の不正</summary>
            ERROR_COMMUNICATION = -800,
            /// <summary>それ以外の不正</summary>
            ERROR_UNKNOWN = -1000,
        }
    }
}
