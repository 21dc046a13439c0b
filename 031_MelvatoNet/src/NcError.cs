namespace Melvato.Net
{
    /// <summary>
    /// 処理結果コード（NcResponse の結果コードや、クライアント環境設定 SKCONFIG の関数の戻り値と比べる値）。
    /// 成功は 0（SC_* 関数は成功で 0 を返す）、エラーは負の値で、種類ごとに値を分けている。
    /// </summary>
    public enum NcError : int
    {
        /// <summary>エラーなし</summary>
        NCERR_NOERROR = 0,
        /// <summary>不明なエラー</summary>
        NCERR_UNKNOWN = -1,

        /// <summary>要求にデータがない</summary>
        NCERR_TCP_PARAM_NO_DATA = -10,
        /// <summary>要求に必要なパラメータがない</summary>
        NCERR_TCP_PARAM_NO_PARAMETER = -11,

        /// <summary>定時更新中のため設定できない</summary>
        NCERR_SC_FAILD_UNDER_SETTING_TIME = -20,
        /// <summary>サブシステムの状態確認に失敗</summary>
        NCERR_SC_FAILD_CHECKSUBSYSTEM_STATUS = -21,

        /// <summary>他のプロセスが実行中</summary>
        NCERR_RDT_OTHER_PROCESS_IS_RUNNING = -30,
        /// <summary>切戻しできないモード</summary>
        NCERR_RDT_CANNOT_RETURN_MODE = -31,

        /// <summary>実行するクライアントのパスが存在しない</summary>
        NCERR_EXEC_CLIENT_PATH_NOTEXIST = -40,
        /// <summary>実行するクライアントのパスが不正</summary>
        NCERR_EXEC_CLIENT_PATH_INVALID = -41,
        /// <summary>既に実行中</summary>
        NCERR_EXEC_ALREADY_EXISTS = -42,
    }
}
