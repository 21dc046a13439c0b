namespace Melvato.BzProduct.Functional.SecurityCheck.Offline
{
    /// <summary>
    /// オフライン診断の実行サービス(LansaTraExecuter、IPC "ipc://LansaTraAgent/SecurityCheckOfflineAgent.rem")の
    /// リモート インターフェースです。管理者権限で動くサービス側がプログラムを起動します。
    /// </summary>
    public interface ISecurityCheckOffline
    {
        /// <summary>
        /// プログラムを起動します。
        /// </summary>
        /// <param name="programFile">実行ファイルのパス</param>
        /// <param name="parameter">引数</param>
        /// <param name="wait">終了を待つか</param>
        /// <param name="workDirectory">作業フォルダ</param>
        /// <returns>終了を待つ場合は終了コード、待たない場合はプロセスID</returns>
        int RunProgram(string programFile, string parameter, bool wait, string workDirectory);

        /// <summary>
        /// プログラムをウィンドウなしで起動します(コンソールの補助プログラム用)。
        /// </summary>
        /// <param name="programFile">実行ファイルのパス</param>
        /// <param name="parameter">引数</param>
        /// <param name="wait">終了を待つか</param>
        /// <param name="workDirectory">作業フォルダ</param>
        /// <param name="noWindow">true ならウィンドウを作らない</param>
        /// <returns>終了を待つ場合は終了コード、待たない場合はプロセスID</returns>
        int RunProgram(string programFile, string parameter, bool wait, string workDirectory, bool noWindow);

        /// <summary>
        /// サービスを終了します。
        /// </summary>
        void QuitProgram();
    }
}
