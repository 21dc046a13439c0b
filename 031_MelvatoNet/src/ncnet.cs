/*
 * Declares the shared types of a networking layer: enums for partner roles, transfer directions,
 * transfer states and progress stages, delegates for progress and disconnect callbacks, and the
 * contracts for a request dispatcher and a session. A session sends requests, transfers files and
 * runs remote file operations, each returning an NcResponse, and reports progress through the
 * handlers set on it. Nothing here holds state or runs logic.
 */
using System;
using System.IO;
using System.Net.Sockets;
using System.ServiceModel;
using System.Threading;

namespace Melvato.Net
{
    public enum DisconnectedLogicType : int
    {
        RealNotification = 10,
        ActionDecision = 20,
    }

    /// <summary>
    /// None is 0, so a default or uninitialised value reads as no direction.
    /// </summary>
    internal enum FileTransDirection : byte
    {
        None = 0,
        Put = 17,
        Get = 34,
        /// <summary>
        /// These aliases share the values 17 and 34 with Put and Get, so a switch cannot list both
        /// names of a pair as separate cases.
        /// </summary>
        ClientToServer = Put,
        ServerToClient = Get,
    }

    internal delegate void FtProgress(long transSize);

    public interface INcProcessDispatcher
    {
        int GetProcessCode();
        bool CanRun(NcConnectedPartner ncp);
        NcResponse Dispatch(NcConnectedPartner ncp, NcRequest req);
    }

    public interface INcSession
    {
        long SessionID { set; get; }

        NcResponse SendRequest(NcRequest request);
        void Disconnect();

        System.DateTime GetStartupTime();
        System.TimeSpan GetStartupTimeSpan();

        NcResponse PutFile(string localFile, string remoteFile);
        NcResponse PutFile(string localFile, string remoteFile,
            bool filedate, bool orverwrite, bool attr, bool stream, bool autodir, bool chkhash);
        NcResponse PutFile(NcTransferFileList fileList);
        NcResponse GetFile(string localFile, string remoteFile);
        NcResponse GetFile(string localFile, string remoteFile,
            bool filedate, bool orverwrite, bool attr, bool stream, bool autodir, bool chkhash);
        NcResponse GetFile(NcTransferFileList fileList);
        NcResponse ExistRemoteFile(string remotePath);
        NcResponse ExistRemoteDirectory(string remotePath);
        NcResponse DeleteRemoteFile(string remotePath);
        NcResponse DeleteRemoteDirectory(string remotePath, bool withSubordinate);
        NcResponse GetRemoteLeafs(string remoteFile);
        NcResponse GetRemoteDrives();
        NcResponse MoveRemoteFile(string remoteSrcPath, string remoteDstPath);
        NcResponse MoveRemoteDirecotry(string remoteSrcPath, string remoteDstPath);
        NcResponse CreateRemoteDirectory(string remotePath, bool withParent);
        NcResponse CopyRemoteFile(string remoteSrcPath, string remoteDstPath);
        NcResponse CopyRemoteDirecotry(string remoteSrcPath, string remoteDstPath);
        void SetNcTransferProgressHandler(NcTransferProgressHandler handler);
        void SetNcFileTransferProgressHandler(NcFileTransferProgressHandler handler);
        TransmissionRateResultInformation GetTransmissionRateResultInformation();
        NcTransferControlCondition TransferControlCondition { get; }
    }

    /// <summary>
    /// No member is 0, so default(Kind) matches neither Directory nor File.
    /// </summary>
    public enum Kind : byte
    {
        Directory = 16,
        File = 32,
    }

    public enum NcConnectedPartnerClassification : int
    {
        Unknow = 0,
        Agent = 100,
        Console = 200,
        Server = 300,
        ChildServer = 320,
        Tool = 800,
        ServerManager = 900,
        /// <summary>
        /// Unknown and Other both equal 0 like Unknow, so comparisons treat all three as one value,
        /// and turning 0 into text may give any of the three names.
        /// </summary>
        Unknown = Unknow,
        Other = Unknow,
    }

    public delegate void NcDisconnectedHandler();

    /// <summary>
    /// Stages run in numeric order from 0 to 3, so a less-than check tells whether one stage comes
    /// before another.
    /// </summary>
    public enum NcFileTransferProgress : int
    {
        Ready = 0,
        Started = 1,
        Transit = 2,
        Finished = 3,
    }

    public delegate void NcFileTransferProgressHandler(NcFileTransferProgress progress, int fileNum, string fileName, long transSize);

    public enum NcNetDataTransModeCode : int
    {
        Server = 10,
        Client = 20,
    }

    /// <summary>
    /// Values are grouped by tens: 2x for sending, 3x for receiving, and 9x for ended or failed
    /// transfers, with the completed state one above its active state, such as Sending 20 and
    /// Sended 21.
    /// </summary>
    internal enum NcNetDataTransferState : int
    {
        None = 10,
        Sending = 20,
        Sended = 21,
        Receiving = 30,
        Received = 31,
        Disconnected = 90,
        ForcedCancellation = 91,
        Timeout = 98,
        Error = 99,
    }

    /// <summary>
    /// Even values mark the start and odd values the end, with send at 0 and 1 and receive at 2 and
    /// 3.
    /// </summary>
    public enum NcTransferProgress : int
    {
        DataSendTransferStarted = 0,
        DataSendTransferFinished = 1,
        DataReceiveTransferStarted = 2,
        DataReceiveTransferFinished = 3,
    }

    public delegate void NcTransferProgressHandler(NcTransferProgress progress);
}
