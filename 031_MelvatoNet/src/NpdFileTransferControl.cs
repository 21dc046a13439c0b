/*
 * Serves file-transfer process 23. Order codes 70, 71 and 79 handle uploads from client to server,
 * and 80, 81 and 89 handle downloads. Each start step prepares TransFileData with
 * BeforeProcessServerSide and checks the remote path with NcFileTransferCheckUtil.ValidPath. It
 * then sends its own reply, leaves the partner's ControlTransfer waiting, and records what it
 * began in the partner's Current… properties. The matching end step reads those properties back,
 * waits for or runs server-side post-processing, and clears the single-file entry.
 */
using System;
using System.Reflection;
using Melvato.Common;

namespace Melvato.Net
{
    internal class NpdFileTransferControl : NcBaseProcessDispatcher
    {
        /// <summary>
        /// Size limit in bytes below which StartGetFile reads a file into the send buffer before
        /// replying. With the default policy value of 5 it is 5 × 1024 × 1024 = 5,242,880.
        /// </summary>
        private int bigFileSize = 0;

        /// <summary>
        /// Passed unchanged to the BeforeProcessServerSide and AfterProcessServerSide calls made
        /// here.
        /// </summary>
        private bool hopeFlag = false;

        public NpdFileTransferControl(NcCommunicationServer srv, bool hopeFlag)
            : base(srv)
        {
            this.bigFileSize = NcPolicy.GetValueAsInt("/Communication/Advanced/MaxFileTransContBuffer", 5) * 1024 * 1024;
            this.hopeFlag = hopeFlag;
        }

        public override int GetProcessCode()
        {
            return 23;
        }

        public override bool CanRun(NcConnectedPartner ncp)
        {
            // Stricter than the base check: the server-wide IsRemoteOperationOfFileControl switch
            // must also be on.
            return CommunicationServer.IsRemoteOperationOfFileControl && ncp.IsAuthentication;
        }

        public override NcResponse Dispatch(NcConnectedPartner ncp, NcRequest req)
        {
            switch (req.OrderCode)
            {
                case 70:
                    return StartPutFile(ncp, req);
                case 71:
                    return StartPutFileList(ncp, req);
                case 79:
                    return EndPutFile(ncp, req);
                case 80:
                    return StartGetFile(ncp, req);
                case 81:
                    return StartGetFileList(ncp, req);
                case 89:
                    return EndGetFile(ncp, req);
                default:
                    // An unknown order code raises NcRequestDataException carrying NNW-1006 and
                    // the code, instead of returning a failure response.
                    throw new NcRequestDataException(NcMessage.GetMessage("NNW-1006", req.OrderCode));
            }
        }

        private NcResponse StartPutFile(NcConnectedPartner ncp, NcRequest request)
        {
            var method = MethodBase.GetCurrentMethod();

            TransFileData nftData = (TransFileData)request.GetData();
            // Runs before the path check, so ValidPath sees RemoteFile as BeforeProcessServerSide
            // leaves it.
            nftData.BeforeProcessServerSide(this.hopeFlag);
            NetUtil.NcTrace(method, ncp, "NpdFileTransferControl {0} -> {1}({2})", nftData.LocalFile, nftData.RemoteFile, nftData.RemoteOriginalFile);

            // ファイル転送操作チェック
            if (!NcFileTransferCheckUtil.ValidPath(nftData.RemoteFile))
            {
                NcLogger.Error(method, "StartPutFileで許可されていないパスが指定されました。: パス={0}, 依頼者={1}({2})", nftData.RemoteFile, ncp.ClientInfo.ClientHostName, ncp.ClientInfo.ClientIPAddress);
                // A rejected path returns a failure response without sending it and leaves the
                // partner's transfer state untouched.
                return new NcResponse(false, NcMessage.GetMessage("NNW-4084"));
            }

            nftData.TransferTargetOriginalFilePath = nftData.RemoteFile;

            // The receiver is armed and the data is recorded on the partner before SendResponse,
            // so both are in place when the client gets the reply. EndPutFile later reads
            // CurrentPutTargetFileData.
            ncp.ControlTransfer.WaitingBeginReceivingFile(nftData);

            ncp.CurrentPutTargetFileData = nftData;

            NcResponse response = new NcResponse(true, NcMessage.GetMessage("NNW-2302"));
            SendResponse(ncp, request, response);
            // Set after SendResponse, on the object the caller receives, to mark it as already
            // replied with a data phase pending.
            response.ResponseState = NcResponse.ResponseStateType.RepliedAndWaitingBeginReceiving;

            return response;
        }

        private NcResponse StartPutFileList(NcConnectedPartner ncp, NcRequest request)
        {
            var method = MethodBase.GetCurrentMethod();

            NcTransferFileList transferFileList = (NcTransferFileList)request.GetData();

            TransFileData nftData = null;

            // An empty list is only logged. The request still succeeds, with a placeholder
            // TransFileData.
            if (transferFileList.GetTransfeFiles().Count == 0)
            {
                NcLogger.Warning(null, "StartPutFileListで指定されたファイルリストの要素が0件です。");
            }

            // Each pair takes the list-wide option flags and is validated before any state is
            // stored. A single disallowed path (NNW-4085) therefore rejects the whole list and
            // nothing is armed.
            foreach (FilePair filepair in transferFileList.GetTransfeFiles())
            {
                nftData = new TransFileData(
                    FileTransDirection.ClientToServer,
                    filepair.LocalFile,
                    filepair.RemoteFile,
                    transferFileList.IsFileDate,
                    transferFileList.IsOverwrite,
                    transferFileList.IsAttribute,
                    transferFileList.IsFileStream,
                    transferFileList.IsAutoCreateDirectory,
                    transferFileList.IsCheckedHash
                    );

                nftData.BeforeProcessServerSide(this.hopeFlag);
                NetUtil.NcTrace(method, ncp, "一括ファイル転送:PutFile(Client->Server) {0} -> {1}({2})", nftData.LocalFile, nftData.RemoteFile, nftData.RemoteOriginalFile);

                // ファイル転送操作チェック
                if (!NcFileTransferCheckUtil.ValidPath(nftData.RemoteFile))
                {
                    NcLogger.Error(method, "StartPutFileListで許可されていないパスが指定されました。: パス={0}, 依頼者={1}({2})", nftData.RemoteFile, ncp.ClientInfo.ClientHostName, ncp.ClientInfo.ClientIPAddress);
                    return new NcResponse(false, NcMessage.GetMessage("NNW-4085"));
                }
            }

            // nftData is the last pair's data, or a fresh TransFileData when the list was empty.
            // EndPutFile waits on its AfterProcessServerSideEvent for the whole list.
            if (nftData == null)
            {
                nftData = new TransFileData();
            }

            ncp.CurrentTargetFileListData = transferFileList;

            ncp.CurrentPutTargetFileData = nftData;
            ncp.ControlTransfer.WaitingBeginReceivingFileList(transferFileList, nftData);


            NcResponse response = new NcResponse(true, NcMessage.GetMessage("NNW-2302"));
            SendResponse(ncp, request, response);
            response.ResponseState = NcResponse.ResponseStateType.RepliedAndWaitingBeginReceiving;

            return response;
        }

        private NcResponse EndPutFile(NcConnectedPartner ncp, NcRequest request)
        {
            TransFileData nftData = ncp.CurrentPutTargetFileData;
            NcTransferFileList transferFileList = ncp.CurrentTargetFileListData;

            // Neither a single upload nor a list upload is recorded, for example when 79 arrives
            // without a preceding 70 or 71, so the result is failure NNW-2313.
            if (nftData == null && transferFileList == null)
            {
                return new NcResponse(false, NcMessage.GetMessage("NNW-2313"));
            }

            // When a list is recorded, this branch is taken even if single-file data is also set.
            // Both branches wait on the same event of nftData.
            if (transferFileList != null)
            {
                if (nftData == null)
                {
                    NcLogger.Error(MethodBase.GetCurrentMethod(), "ファイル転送(一括)の後処理でnftDataがnull");
                }
                // Agentから通信完了通知を受信したら、AfterProcessServerSideFileReceivedをコールしているので、
                // 完了するまで待つ
                if (!nftData.AfterProcessServerSideEvent.WaitOne((int)GetSendTimeout(), false))
                {
                    // Reached when the event was not set within GetSendTimeout() milliseconds
                    // (60,000 with the default policy). The partner's state is left in place and
                    // NNW-4086 is returned.
                    NcLogger.Error(null, "ファイル転送の後処理の実行終了確認がタイムアウトで失敗しました。");
                    return new NcResponse(false, NcMessage.GetMessage("NNW-4086"));
                }
                NcLogger.Trace(null, "ファイル転送(一括)の後処理の実行終了確認が終了");
                // Reset after a successful wait so that a later wait on the same object blocks
                // until the next completion signal.
                nftData.AfterProcessServerSideEvent.Reset();
            }
            else if (nftData != null)
            {
                NcLogger.Trace(null, "EndPutFile start nftData is not null");
                // Agentから通信完了通知を受信したら、AfterProcessServerSideFileReceivedをコールしているので、
                // 完了するまで待つ
                if (!nftData.AfterProcessServerSideEvent.WaitOne((int)GetSendTimeout(), false))
                {
                    NcLogger.Error(null, "ファイル転送の後処理の実行終了確認がタイムアウトで失敗しました。");
                    return new NcResponse(false, NcMessage.GetMessage("NNW-4086"));
                }
                NcLogger.Trace(null, "ファイル転送の後処理の実行終了確認が終了");
                nftData.AfterProcessServerSideEvent.Reset();

                if (NcLogger.ValidTrace())
                {
                    NcLogger.Trace(MethodBase.GetCurrentMethod(), "[PutFile] {0}; \"{1}\" -> Srv; \"{2}\"", ncp.ClientInfo.ToClientInfoString(), nftData.LocalOriginalFile, nftData.RemoteOriginalFile);
                }
            }

            NcResponse errResponse = null;
            // An error from server-side post-processing becomes a failure response with code 100
            // and the stored message. The single-file data is still released and cleared below.
            if (nftData.AfterProcessServerSideErrorFlag)
            {
                errResponse = new NcResponse(false, 100, nftData.AfterProcessServerSideErrorMsg);
            }

            // EndUse is called and the property is cleared. A later 79 without a new start then
            // gets NNW-2313 unless a list is still recorded, because CurrentTargetFileListData is
            // not touched here.
            ncp.CurrentPutTargetFileData.EndUse();
            ncp.CurrentPutTargetFileData = null;

            return errResponse ?? new NcResponse(true, NcMessage.GetMessage("NNW-2303"));
        }

        private NcResponse StartGetFile(NcConnectedPartner ncp, NcRequest request)
        {
            var method = MethodBase.GetCurrentMethod();
            TransFileData nftData = (TransFileData)request.GetData();

            nftData.BeforeProcessServerSide(this.hopeFlag);

            // ファイル転送操作チェック
            if (!NcFileTransferCheckUtil.ValidPath(nftData.RemoteFile))
            {
                NcLogger.Error(method, "StartGetFileで許可されていないパスが指定されました。: パス={0}, 依頼者={1}({2})", nftData.RemoteFile, ncp.ClientInfo.ClientHostName, ncp.ClientInfo.ClientIPAddress);
                return new NcResponse(false, NcMessage.GetMessage("NNW-4087"));
            }

            //大きいファイルは非同期処理に切り替える
            if (nftData.FileSize < this.bigFileSize)
            {
                //送信用バッファに読込
                if (!ncp.ControlTransfer.ReadFileToBuffer(nftData))
                {
                    // The buffer read failed for a file under bigFileSize. For example, a 4 MB
                    // file is read with the default 5 MB limit, while a file of exactly 5,242,880
                    // bytes skips the read because the test is strict. No reply is sent and
                    // NNW-4088 is returned.
                    NcLogger.Error(null, "ファイル送信処理で送信するファイルの読込がタイムアウトで失敗しました。");
                    return new NcResponse(false, NcMessage.GetMessage("NNW-4088"));
                }
            }

            NetUtil.NcTrace(method, ncp, "GetFile(Client<-Server) {0} <- {1}({2})", nftData.LocalFile, nftData.RemoteFile, nftData.RemoteOriginalFile);

            // The success reply carries nftData itself, so the metadata prepared by
            // BeforeProcessServerSide reaches the client before the file bytes follow on the same
            // protocol header.
            var response = new NcResponse(NcMessage.GetMessage("NNW-2304"), nftData);
            SendResponse(ncp, request, response);

            // SendFileData returns the number of bytes sent, which is added to the response's
            // SendDataSize at the end.
            var sendedDataSize = ncp.ControlTransfer.SendFileData(request.ProtocolHeader, nftData.RemoteFile);

            // Recorded for EndGetFile, which runs AfterProcessServerSide on it when order 89
            // arrives.
            ncp.CurrentGetTargetFileData = nftData;
            ncp.ControlTransfer.WaitingBeginReceivingData();

            response.ResponseState = NcResponse.ResponseStateType.RepliedAndWaitingBeginReceiving;

            response.SendDataSize += sendedDataSize;
            return response;
        }

        /// <summary>
        /// エージェントの更新ファイルの場合の特別な取得処理
        /// </summary>
        private NcResponse StartGetUpdateModuleFile(NcConnectedPartner ncp, NcRequest request)
        {
            var method = MethodBase.GetCurrentMethod();
            TransFileData nftData = (TransFileData)request.GetData();

            // パスのチェック
            if (!nftData.RemoteFile.StartsWith("[ManagePath]\\SecResource\\", StringComparison.OrdinalIgnoreCase))
            {
                NcLogger.Error(method, "StartGetUpdateModuleFileで許可されていないパスが指定されました。: パス={0}, 依頼者={1}({2})", nftData.RemoteFile, ncp.ClientInfo.ClientHostName, ncp.ClientInfo.ClientIPAddress);
                return new NcResponse(false, NcMessage.GetMessage("NNW-4089"));
            }

            // Paths that pass the case-insensitive "[ManagePath]\SecResource\" prefix test still
            // go through ValidPath and the rest of StartGetFile.
            return StartGetFile(ncp, request);
        }

        private NcResponse StartGetFileList(NcConnectedPartner ncp, NcRequest request)
        {
            var method = MethodBase.GetCurrentMethod();
            NcTransferFileList clientTransferFileList = (NcTransferFileList)request.GetData();
            NcTransferFileList transferFileResList = new NcTransferFileList();
            System.Collections.Generic.List<TransFileData> nftDataList = new System.Collections.Generic.List<TransFileData>();

            long allFileSize = 0;

            NcLogger.Trace(null, "StartGetFileList開始 transferFileList.GetTransfeFiles().Count={0}, transferFileList.IsCheckedHash={1}", clientTransferFileList.GetTransfeFiles().Count, clientTransferFileList.IsCheckedHash);

            // The reply list takes the client's option flags unchanged. Only the file pairs gain
            // server-side details below.
            transferFileResList.IsFileDate = clientTransferFileList.IsFileDate;
            transferFileResList.IsOverwrite = clientTransferFileList.IsOverwrite;
            transferFileResList.IsAttribute = clientTransferFileList.IsAttribute;
            transferFileResList.IsFileStream = clientTransferFileList.IsFileStream;
            transferFileResList.IsAutoCreateDirectory = clientTransferFileList.IsAutoCreateDirectory;
            transferFileResList.IsCheckedHash = clientTransferFileList.IsCheckedHash;

            foreach (FilePair filepair in clientTransferFileList.GetTransfeFiles())
            {
                var nftData = new TransFileData(FileTransDirection.ServerToClient,
                            filepair.LocalFile, filepair.RemoteFile,
                            clientTransferFileList.IsFileDate, clientTransferFileList.IsOverwrite,
                            clientTransferFileList.IsAttribute, clientTransferFileList.IsFileStream, clientTransferFileList.IsAutoCreateDirectory, clientTransferFileList.IsCheckedHash);
                nftData.BeforeProcessServerSide(this.hopeFlag);

                // The client's FilePair objects are filled with the server file's hash,
                // attributes, streams, timestamp and size, and are then reused in the reply list.
                filepair.FileHash = nftData.FileHashString;
                filepair.fileAttributes = nftData.fileAttributes;
                filepair.fileStreamDic = nftData.fileStreamDic;
                filepair.lastWriteTime = nftData.lastWriteTime;
                filepair.FileSize = nftData.FileSize;

                transferFileResList.GetTransfeFiles().Add(filepair);

                // allFileSize, the sum of all sizes, is used both for the buffer read and for
                // sending. For files of 1 MB and 3 MB it is 4,194,304 bytes.
                allFileSize += nftData.FileSize;
                nftDataList.Add(nftData);

                NetUtil.NcTrace(method, ncp, "GetFile(Client<-Server) {0} <- {1}({2})", nftData.LocalFile, nftData.RemoteFile, nftData.RemoteOriginalFile);

                // ファイル転送操作チェック
                if (!NcFileTransferCheckUtil.ValidPath(nftData.RemoteFile))
                {
                    NcLogger.Error(method, "StartGetFileListで許可されていないパスが指定されました。: パス={0}, 依頼者={1}({2})", nftData.RemoteFile, ncp.ClientInfo.ClientHostName, ncp.ClientInfo.ClientIPAddress);
                    // A disallowed path anywhere in the list rejects the whole request with
                    // NNW-4090 before anything is buffered or sent. BeforeProcessServerSide has
                    // already run for this pair and the earlier ones.
                    return new NcResponse(false, NcMessage.GetMessage("NNW-4090"));
                }
            }

            NcResponse response = new NcResponse(NcMessage.GetMessage("NNW-2304"), transferFileResList);
            NcLogger.Trace(null, "StartGetFileList開始 transferFileResListをエージェントに送信終了");

            //送信用バッファに読込
            if (!ncp.ControlTransfer.ReadFileToBuffer(nftDataList, allFileSize))
            {
                // Unlike StartGetFile, a list is always read into the buffer first, whatever its
                // size relative to bigFileSize. A failed read returns NNW-4091 without sending it.
                NcLogger.Error(null, "ファイル送信処理で送信するファイルの読込がタイムアウトで失敗しました。");
                return new NcResponse(false, NcMessage.GetMessage("NNW-4091"));
            }

            // The reply is sent only after the buffer read succeeds. The list is then recorded for
            // EndGetFile, and the file data follows on the same protocol header.
            SendResponse(ncp, request, response);

            ncp.CurrentTargetFileListData = transferFileResList;
            ncp.ControlTransfer.SendFileListData(request.ProtocolHeader, nftDataList, allFileSize);
            ncp.ControlTransfer.WaitingBeginReceivingData();

            response.ResponseState = NcResponse.ResponseStateType.RepliedAndWaitingBeginReceiving;
            response.SendDataSize += allFileSize;

            NcLogger.Trace(null, "StartGetFileList開始 終了");
            return response;
        }

        private NcResponse EndGetFile(NcConnectedPartner ncp, NcRequest request)
        {
            TransFileData nftData = ncp.CurrentGetTargetFileData;
            NcTransferFileList transferFileList = ncp.CurrentTargetFileListData;

            if (nftData == null && transferFileList == null)
            {
                // Fails with NNW-2314 when no download is recorded.
                return new NcResponse(false, NcMessage.GetMessage("NNW-2314"));
            }

            // Only single-file downloads get post-processing here. For a list download alone, the
            // method goes straight to the success response and leaves CurrentTargetFileListData
            // set.
            if (nftData != null)
            {
                nftData.AfterProcessServerSide(this.hopeFlag);

                if (NcLogger.ValidTrace())
                {
                    NcLogger.Trace(MethodBase.GetCurrentMethod(), "[GetFile] {0}; \"{1}\" <- Server; \"{2}\"", ncp.ClientInfo.ToClientInfoString(), nftData.LocalOriginalFile, nftData.RemoteOriginalFile);
                }
                ncp.CurrentGetTargetFileData.EndUse();
                ncp.CurrentGetTargetFileData = null;

                // The error is read after EndUse and cleared on the object, and its message
                // becomes the failure text.
                if (nftData.ErrorException != null)
                {
                    string errorMessage = nftData.ErrorException.Message;
                    NcLogger.Error(null, "ファイル受信が失敗しました。{0}", errorMessage);
                    nftData.ErrorException = null;
                    return new NcResponse(false, errorMessage);
                }
            }

            return new NcResponse(true, NcMessage.GetMessage("NNW-2305"));
        }

        /// <summary>
        /// Half the SendTimeout policy value. With the default 120,000 this is 60,000, which the
        /// WaitOne calls in EndPutFile use as milliseconds.
        /// </summary>
        private int GetSendTimeout()
        {
            //データ送信のタイムアウト時間をポリシーから取得する
            return NcPolicy.GetValueAsInt("/Communication/ToServer/SendTimeout", 120000) / 2;
        }
    }
}
