namespace Melvato.Net
{
    /// <summary>
    /// 命令コード（プロトコル・ヘッダの order 欄）。値はサーバ側ディスパッチャの switch と同じ。
    /// </summary>
    public enum BaseOrderCode : int
    {
        /// <summary>接続直後にサーバが送るセッションID通知</summary>
        NewSessionID = 1,
        /// <summary>接続元情報の通知（Protocol）</summary>
        ReportPartnerInfo = 5,
        /// <summary>認証（Protocol）</summary>
        Certification = 7,
        /// <summary>切断（Protocol）</summary>
        Disconnecting = 9,
        /// <summary>最大接続数の確認（Protocol）</summary>
        ConfirmMaxConnection = 7001,

        /// <summary>イベント通知の受信開始（CommunicationBase）</summary>
        StartNoticeReceive = 3110,
        /// <summary>イベント通知の送信（サーバ→クライアント、Protocol）</summary>
        SendNoticeMessage = 3111,

        /// <summary>ファイル送信開始（FileTransfer）</summary>
        StartPutFile = 70,
        /// <summary>ファイル送信終了（FileTransfer）</summary>
        EndPutFile = 79,
        /// <summary>ファイル受信開始（FileTransfer）</summary>
        StartGetFile = 80,
        /// <summary>ファイル受信終了（FileTransfer）</summary>
        EndGetFile = 89,

        /// <summary>ドライブ一覧（FileControl）</summary>
        GetDrives = 5010,
        /// <summary>ディレクトリ内の一覧（FileControl）</summary>
        GetLeafs = 5011,
        /// <summary>ディレクトリの存在確認（FileControl）</summary>
        ExistDirectory = 5012,
        /// <summary>ファイルの存在確認（FileControl）</summary>
        ExistFile = 5013,
        /// <summary>ディレクトリ作成（FileControl）</summary>
        CreateDirectory = 5021,
        /// <summary>親ディレクトリも含めたディレクトリ作成（FileControl）</summary>
        CreateDirectoryWithParent = 5022,
        /// <summary>ディレクトリ移動（FileControl）</summary>
        MoveDirectory = 5031,
        /// <summary>ファイル移動（FileControl）</summary>
        MoveFile = 5032,
        /// <summary>ディレクトリ複写（FileControl）</summary>
        CopyDirectory = 5041,
        /// <summary>ファイル複写（FileControl）</summary>
        CopyFile = 5042,
        /// <summary>ディレクトリ削除（FileControl）</summary>
        DeleteDirectory = 5091,
        /// <summary>ファイル削除（FileControl）</summary>
        DeleteFile = 5092,
        /// <summary>配下も含めたディレクトリ削除（FileControl）</summary>
        DeleteDirectoryWithSubordinate = 5093,
    }
}
