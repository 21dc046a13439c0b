namespace Melvato.Net
{
    /// <summary>
    /// 処理コード（プロトコル・ヘッダの process 欄、サーバ側ディスパッチャの GetProcessCode と同じ値）
    /// </summary>
    public enum BaseProcessCode : int
    {
        /// <summary>接続・認証・切断などのプロトコル制御（NpdProtocolBase）</summary>
        Protocol = 1,
        /// <summary>通信系の命令（NpdCommunicationBase）</summary>
        CommunicationBase = 5,
        /// <summary>プロセス制御（NpdProcessControl）</summary>
        ProcessControl = 21,
        /// <summary>リモートファイル操作（NpdFileControl）</summary>
        FileControl = 22,
        /// <summary>ファイル転送（NpdFileTransferControl）</summary>
        FileTransfer = 23,
    }
}
