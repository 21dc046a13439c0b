using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using Melvato.Common;
using Melvato.Util;

namespace Melvato.Net
{
    /// <summary>
    /// サーバとのセッション（クライアント側）。
    /// NcNetworkServiceManager.Connect がモジュール名・クラス名から生成し（派生クラスも可）、接続・認証を済ませて返す。
    /// 要求の送信・ファイル転送・リモートファイル操作は、接続時に設定される通信制御（ControlTransfer）に委ねる。
    /// 派生クラスは Certification / GetCertification を上書きして、接続時の認証内容を決める。
    /// </summary>
    public class NcSession : NcObject, INcSession
    {
        /// <summary>
        /// 一括ファイル転送で、1ファイルの読み込みが終わるたびに呼び出されるコールバック
        /// </summary>
        /// <param name="fileNum">ファイル番号</param>
        /// <param name="transSize">転送済みサイズ</param>
        /// <param name="path">ファイルのパス</param>
        /// <param name="fileSize">ファイルサイズ</param>
        public delegate void FilesTransferCallbackDelegate(int fileNum, long transSize, string path, long fileSize);

        /// <summary>最大接続数に達してセッションを確立できなかったか</summary>
        internal bool maxConnectionFlag = false;

        /// <summary>次の要求の前に待機するか（接続に失敗した直後に立つ）</summary>
        internal bool nextRequestSleepFlag = false;

        private readonly DateTime startupTime;

        public NcSession()
        {
            startupTime = DateTime.Now;
        }

        #region プロパティ

        /// <summary>セッションID</summary>
        public long SessionID { get; set; }

        /// <summary>通信制御（接続時に設定される）</summary>
        internal NcBaseTransferByClientSide ControlTransfer { get; set; }

        /// <summary>通信条件</summary>
        public NcTransferControlCondition TransferControlCondition
        {
            get { return (ControlTransfer == null) ? null : ControlTransfer.TransferControlCondition; }
        }

        /// <summary>接続に使ったサーバリスト（サーバリストで接続した場合）</summary>
        public ServerListData ServerListData { get; set; }

        /// <summary>サブサーバ動作モードで接続したか</summary>
        public bool SubserverActFlag { get; set; }

        /// <summary>接続処理で最後に発生した例外（なければ null）</summary>
        public Exception Exception { get; set; }

        /// <summary>サーバと接続中か</summary>
        public bool IsConnect
        {
            get { return ControlTransfer != null && ControlTransfer.IsConnect; }
        }

        /// <summary>サーバと切断済みか（接続していない場合も含む）</summary>
        public bool IsDisconnected
        {
            get { return ControlTransfer == null || ControlTransfer.IsDisconnected; }
        }

        public DateTime GetStartupTime()
        {
            return startupTime;
        }

        public TimeSpan GetStartupTimeSpan()
        {
            return DateTime.Now - startupTime;
        }

        public override string ToString()
        {
            return string.Format("{0}[{1}] {2}", GetType().Name, SessionID, (ControlTransfer == null) ? "Disconnected" : ControlTransfer.ToString());
        }

        #endregion

        #region 認証

        /// <summary>
        /// 接続直後の認証。GetCertification の内容で認証を依頼し、拒否された場合は切断して
        /// 再試行しない NcNetworkConnectionException をスローする。認証されたら接続元情報を通知する。
        /// </summary>
        public virtual void Certification()
        {
            MethodBase mb = MethodBase.GetCurrentMethod();
            NcResponse response = Certification(GetCertification());
            if (response == null || response.IsError())
            {
                string message = (response == null) ? string.Empty : response.GetMessage(" ");
                NcLogger.Warning(mb, "[NcNet] 認証が拒否されました：{0}", message);
                Disconnect();
                NcNetworkConnectionException ex = new NcNetworkConnectionException(message);
                ex.RetryAbleFlag = false;
                throw ex;
            }
            SendCommunicationInfo(null, 0);
        }

        /// <summary>
        /// 指定の認証情報で認証を依頼する（再認証用に認証情報を保持する）
        /// </summary>
        /// <param name="cerInfo">認証情報</param>
        /// <returns>認証の応答</returns>
        public NcResponse Certification(Dictionary<string, string> cerInfo)
        {
            ControlTransfer.CertificationInfo = cerInfo;
            return ControlTransfer.Certification(cerInfo);
        }

        /// <summary>
        /// 認証に使用する情報を返す
        /// </summary>
        public virtual Dictionary<string, string> GetCertification()
        {
            Dictionary<string, string> cerInfo = new Dictionary<string, string>();
            cerInfo.Add("MachineName", OsInformation.GetComputerName());
            return cerInfo;
        }

        /// <summary>
        /// 接続元の情報（ユーザ名、クライアントID など）をサーバに通知する
        /// </summary>
        /// <param name="name">ユーザ名</param>
        /// <param name="id">クライアントID</param>
        public void SendCommunicationInfo(string name, int id)
        {
            ControlTransfer.SendMyInfo(name, id);
        }

        #endregion

        #region 切断

        /// <summary>
        /// サーバに切断を依頼してから切断する
        /// </summary>
        public void Disconnect()
        {
            if (ControlTransfer == null || ControlTransfer.ConnectedServerHost == null)
            {
                return;
            }
            ControlTransfer.Disconnect(ControlTransfer.ConnectedServerHost);
        }

        /// <summary>
        /// サーバに依頼せずに切断する
        /// </summary>
        /// <param name="isForce">true: 送受信中の処理を中断し、ソケットをシャットダウンしてから閉じる。
        /// false: ソケットを閉じるだけ（同じサーバへ再接続する前などに使う）</param>
        public void Disconnect(bool isForce)
        {
            if (ControlTransfer == null || ControlTransfer.ConnectedServerHost == null)
            {
                return;
            }
            if (isForce)
            {
                ControlTransfer.DoForcedCancellation();
                ControlTransfer.ForceDisconnect(ControlTransfer.ConnectedServerHost, 0, true);
            }
            else
            {
                ControlTransfer.ForceDisconnect(ControlTransfer.ConnectedServerHost);
            }
        }

        /// <summary>
        /// 送受信中の処理を中断する
        /// </summary>
        public void DoForcedCancellation()
        {
            if (ControlTransfer != null)
            {
                ControlTransfer.DoForcedCancellation();
            }
        }

        #endregion

        #region 要求

        /// <summary>
        /// 要求を送信して応答を返す
        /// </summary>
        public NcResponse SendRequest(NcRequest request)
        {
            if (ControlTransfer == null)
            {
                throw new NcNetworkDisconnectedException(NcMessage.GetMessage("NNW-1104"));
            }
            return ControlTransfer.SendRequestData(request);
        }

        /// <summary>
        /// 応答まで時間のかかる要求を送信する。受信タイムアウトを一時的に指定の時間まで延ばす。
        /// </summary>
        /// <param name="request">要求</param>
        /// <param name="timeoutMSec">受信タイムアウト（ミリ秒）。現在の値より短い場合は現在の値を使う。</param>
        public NcResponse SendLongtimeRequest(NcRequest request, int timeoutMSec)
        {
            NcTransferControlCondition tcc = TransferControlCondition;
            if (tcc == null || timeoutMSec <= tcc.RecvTimeout)
            {
                return SendRequest(request);
            }
            int recvTimeout = tcc.RecvTimeout;
            tcc.RecvTimeout = timeoutMSec;
            try
            {
                return SendRequest(request);
            }
            finally
            {
                tcc.RecvTimeout = recvTimeout;
            }
        }

        #endregion

        #region ファイル転送

        public NcResponse PutFile(string localFile, string remoteFile)
        {
            return PutFile(localFile, remoteFile, false, false, false, false, false, false);
        }

        public NcResponse PutFile(string localFile, string remoteFile,
            bool filedate, bool orverwrite, bool attr, bool stream, bool autodir, bool chkhash)
        {
            return ControlTransfer.SendPutFileRequestData(
                new TransFileData(FileTransDirection.Put, localFile, remoteFile, filedate, orverwrite, attr, stream, autodir, chkhash));
        }

        public NcResponse PutFile(NcTransferFileList fileList)
        {
            fileList.ftDirection = FileTransDirection.Put;
            return ControlTransfer.SendPutFileListRequestData(fileList);
        }

        public NcResponse GetFile(string localFile, string remoteFile)
        {
            return GetFile(localFile, remoteFile, false, false, false, false, false, false);
        }

        public NcResponse GetFile(string localFile, string remoteFile,
            bool filedate, bool orverwrite, bool attr, bool stream, bool autodir, bool chkhash)
        {
            return ControlTransfer.SendGetFileRequestData(
                new TransFileData(FileTransDirection.Get, localFile, remoteFile, filedate, orverwrite, attr, stream, autodir, chkhash), false);
        }

        public NcResponse GetFile(NcTransferFileList fileList)
        {
            fileList.ftDirection = FileTransDirection.Get;
            return ControlTransfer.SendGetFileListRequestData(fileList);
        }

        public void SetNcTransferProgressHandler(NcTransferProgressHandler handler)
        {
            ControlTransfer.SetNcTransferProgressHandler(handler);
        }

        public void SetNcFileTransferProgressHandler(NcFileTransferProgressHandler handler)
        {
            ControlTransfer.SetNcFileTransferProgressHandler(handler);
        }

        public TransmissionRateResultInformation GetTransmissionRateResultInformation()
        {
            return ControlTransfer.GetTransmissionRateResultInformation();
        }

        /// <summary>
        /// ファイル転送の一時ファイル（「~名前.#0」などの形）のうち、指定時間より前に更新されたものを一時ディレクトリから削除する
        /// </summary>
        /// <param name="hours">経過時間（時間）</param>
        public static void CleanupFileTransTempFile(int hours)
        {
            MethodBase mb = MethodBase.GetCurrentMethod();
            string dir = NcEnvironment.TempDirectoryPathName;
            if (string.IsNullOrEmpty(dir) || !Directory.Exists(dir))
            {
                return;
            }
            DateTime limit = DateTime.Now.AddHours(-hours);
            Regex tempName = new Regex(@"^~.*\.(#|\$|!|##|\$\$|!!)[0-9]$");
            foreach (string file in Directory.GetFiles(dir, "~*"))
            {
                try
                {
                    if (tempName.IsMatch(Path.GetFileName(file)) && File.GetLastWriteTime(file) < limit)
                    {
                        NcLogger.Trace(mb, "[NcNet] ファイル転送の一時ファイルを削除：{0}", file);
                        File.Delete(file);
                    }
                }
                catch (Exception e)
                {
                    NcLogger.Warning(mb, "[NcNet] ファイル転送の一時ファイルを削除できません：{0} {1}", file, e.Message);
                }
            }
        }

        #endregion

        #region リモートファイル操作

        private NcResponse SendFileControl(BaseOrderCode order, NcBaseData data)
        {
            return SendRequest(new NcRequest(BaseProcessCode.FileControl, order, data));
        }

        public NcResponse ExistRemoteFile(string remotePath)
        {
            return SendFileControl(BaseOrderCode.ExistFile, new NcStringData(remotePath));
        }

        public NcResponse ExistRemoteDirectory(string remotePath)
        {
            return SendFileControl(BaseOrderCode.ExistDirectory, new NcStringData(remotePath));
        }

        public NcResponse DeleteRemoteFile(string remotePath)
        {
            return SendFileControl(BaseOrderCode.DeleteFile, new NcStringData(remotePath));
        }

        public NcResponse DeleteRemoteDirectory(string remotePath, bool withSubordinate)
        {
            return SendFileControl(withSubordinate ? BaseOrderCode.DeleteDirectoryWithSubordinate : BaseOrderCode.DeleteDirectory, new NcStringData(remotePath));
        }

        public NcResponse GetRemoteLeafs(string remoteFile)
        {
            return SendFileControl(BaseOrderCode.GetLeafs, new NcStringData(remoteFile));
        }

        public NcResponse GetRemoteDrives()
        {
            return SendFileControl(BaseOrderCode.GetDrives, null);
        }

        public NcResponse MoveRemoteFile(string remoteSrcPath, string remoteDstPath)
        {
            return SendFileControl(BaseOrderCode.MoveFile, new NcStringStringData(remoteSrcPath, remoteDstPath));
        }

        public NcResponse MoveRemoteDirecotry(string remoteSrcPath, string remoteDstPath)
        {
            return SendFileControl(BaseOrderCode.MoveDirectory, new NcStringStringData(remoteSrcPath, remoteDstPath));
        }

        public NcResponse CreateRemoteDirectory(string remotePath, bool withParent)
        {
            return SendFileControl(withParent ? BaseOrderCode.CreateDirectoryWithParent : BaseOrderCode.CreateDirectory, new NcStringData(remotePath));
        }

        public NcResponse CopyRemoteFile(string remoteSrcPath, string remoteDstPath)
        {
            return SendFileControl(BaseOrderCode.CopyFile, new NcStringStringData(remoteSrcPath, remoteDstPath));
        }

        public NcResponse CopyRemoteDirecotry(string remoteSrcPath, string remoteDstPath)
        {
            return SendFileControl(BaseOrderCode.CopyDirectory, new NcStringStringData(remoteSrcPath, remoteDstPath));
        }

        #endregion
    }
}
