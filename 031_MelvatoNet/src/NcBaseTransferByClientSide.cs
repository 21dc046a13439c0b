/*
 * Keeps one TCP connection record per server host string and drives the client side of a
 * request/response protocol and file transfers over it. The host-to-record dictionary holds each
 * host's socket, lazily built sender and receiver, connect-completion event, timeout flag, stored
 * connect exception and request counter. Each record has its own lock object. Lookups take the
 * dictionary lock briefly, then work under the record's lock. ConnectServer starts an asynchronous
 * connect whose callback signals the event, then reads the session ID from the server's first
 * header and runs authentication. The public send methods hold transLock, call a virtual body
 * method, and on network exceptions sleep, force a reconnect and retry up to the configured count.
 * A timer reports file-transfer progress between the Started and Finished notifications.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using Melvato;
using Melvato.Util;
using Melvato.Common;
using Melvato.Util.Exceptions;
using Melvato.Net;
using System.Net;
using System.Runtime.InteropServices;

namespace Melvato.Net
{
    /// <summary>
    /// Most members look up their record by connectedServerHost. ConnectServer overwrites that
    /// field at the start of every attempt, so after any connect call, successful or not, the
    /// transfer methods act on the host last tried.
    /// </summary>
    internal class NcBaseTransferByClientSide
    {
        internal bool RequestNotificationSessionFlag = false;
        #region Member variables

        /// <summary>
        /// データ転送に関するメタ情報
        /// </summary>
        protected NcTransferControlCondition ntCondition;

        /// <summary>
        /// Held for the whole of each request/response exchange and file transfer. This lets one
        /// exchange at a time use the shared ncProtocolHeader and the connected socket;
        /// DoForcedCancellation does not take it, so it can run while a transfer holds it.
        /// </summary>
        protected volatile object transLock = new object();

        /// <summary>
        /// A single header object reused for every outgoing message. NcProtocolHeader.Create
        /// receives it as its last argument and the result is stored back here, and Reset is called
        /// after each send. Because it is shared instance state, code that touches it runs under
        /// transLock.
        /// </summary>
        private NcProtocolHeader ncProtocolHeader = new NcProtocolHeader();

        /// <summary>
        /// The session this transport serves: receives the connect exception and the base session
        /// ID, runs Certification during PrepareConnection, and is disconnected by the close paths
        /// when asked.
        /// </summary>
        protected NcSession session;

        /// <summary>
        /// Read from policy /Communication/Advanced/MaxConnection with default 0; when it is 0,
        /// ConfirmMaxConnection answers false without contacting the server.
        /// </summary>
        private int maxConnection;

        /// <summary>
        /// Assigned in ConnectServer only when the server's first header carries a non-zero session
        /// ID; no code in this file sets it back to 0.
        /// </summary>
        protected long sessionID;

        /// <summary>
        /// Written at the start of every ConnectServer attempt, before the connection is known to
        /// work, and again on success; Reconnect and ForceReconnect use it as the host to connect
        /// back to.
        /// </summary>
        public string connectedServerHost;

        public int connectedServerPort;

        /// <summary>
        /// Keyed by the host string exactly as passed, so a server reached by host name, by IPv4
        /// text and by connect name gets three separate records. CreateSocket adds records and
        /// RemoveConnectData is the only method here that removes them; the close paths keep the
        /// record and its RequestNo.
        /// </summary>
        private Dictionary<string, SocketRelData> serverSocketDic = new Dictionary<string, SocketRelData>();

        /// <summary>
        /// One lock object per host key, created together with the record in CreateSocket or on
        /// demand by GetSocketLockObj; RemoveConnectData removes both together.
        /// </summary>
        private Dictionary<string, object> socketLockObjDic = new Dictionary<string, object>();

        /// <summary>
        /// Guards both dictionaries. The pattern repeated below takes this lock only to fetch the
        /// record and its lock object, releases it, and then locks the per-host object to read or
        /// change fields. A slow operation on one host therefore does not block lookups for other
        /// hosts.
        /// </summary>
        private object serverSocketDicLockObj = new object();

        private object socketLockObjDicLockObj = new object();

        /// <summary>
        /// Stored by the isSoap setter; the getter does not return it directly but combines it with
        /// the host test in isSoapByMethod.
        /// </summary>
        private bool isSoapValue;

        /// <summary>
        /// In this file it is read only to choose the HTTPS or HTTP word in the debug log written
        /// by isSoapByMethod.
        /// </summary>
        protected readonly bool useSSL;

        /// <summary>
        /// Host remembered by StandbyCancel(string) so that the parameterless overload, called from
        /// places that have no host at hand, can apply the same loopback test.
        /// </summary>
        private string _svhost = null;

        #endregion Member variables

        /// <summary>
        /// Win32 call that tells Windows the system is in use; with ES_SYSTEM_REQUIRED alone it
        /// resets the idle sleep timer once rather than holding the system awake.
        /// </summary>
        [DllImport("kernel32.dll")]
        private static extern EXECUTION_STATE SetThreadExecutionState(EXECUTION_STATE esFlags);

        /// <summary>
        /// Flag values of the Win32 EXECUTION_STATE type; only ES_SYSTEM_REQUIRED is passed in this
        /// file.
        /// </summary>
        public enum EXECUTION_STATE : uint
        {
            ES_CONTINUOUS = 0x80000000,
            ES_DISPLAY_REQUIRED = 0x00000002,
            ES_SYSTEM_REQUIRED = 0x00000001
        }

        protected void StandbyCancel(string svhost)
        {
            if (!NcManager.IsRunServerComponent)
            {
                if (!"127.0.0.1".Equals(svhost))
                {
                    SetThreadExecutionState(EXECUTION_STATE.ES_SYSTEM_REQUIRED);
                }
                // Recorded even for the loopback address so that the parameterless overload later
                // also skips the timer reset for it.
                _svhost = svhost;
            }
        }

        protected void StandbyCancel()
        {
            // Uses the host from the last StandbyCancel(string) call; before any such call _svhost
            // is null and nothing is done.
            if (!NcManager.IsRunServerComponent && (_svhost != null) && !_svhost.Equals("127.0.0.1"))
            {
                SetThreadExecutionState(EXECUTION_STATE.ES_SYSTEM_REQUIRED);
            }
        }

        #region アプリ通信系 TransmissionApi

        /// <summary>
        /// TransmissionApiで使用する文字列比較処理
        /// </summary>
        /// <param name="key"></param>
        /// <param name="toCompare"></param>
        /// <returns></returns>
        protected static bool CheckRegistry(string key, string toCompare)
        {
            // Looks up a string value under HKEY_LOCAL_MACHINE and compares it with toCompare
            // using case-sensitive ordinal equality. The key is the product base key plus
            // OfflineAgent when offline.dat sits next to the program, and the application base key
            // otherwise. A missing key or value name yields false instead of an exception.
            // toCompare must not be null because Equals is called on it.
            try
            {
                string registry = String.Empty;
                if (IsOfflineEnvironment())
                {
                    // Key path is built as "<product.registry.basekey>\OfflineAgent" from the
                    // product properties.
                    registry = RegistryUtil.GetString(RegistryUtil.Hkey.HKEY_LOCAL_MACHINE, string.Format(@"{0}\{1}", NcProperty.GetProperty("product.registry.basekey"), "OfflineAgent"), key);
                }
                else
                {
                    registry = RegistryUtil.GetString(RegistryUtil.Hkey.HKEY_LOCAL_MACHINE, NcEnvironment.AppBaseRegistryKey, key);
                }
                return toCompare.Equals(registry);
            }
            catch (NcRegistryKeyNotFoundException e)
            {
                NcLogger.Debug(e);
                return false;
            }
            catch (NcRegistryNameNotFoundException e)
            {
                NcLogger.Debug(e);
                return false;
            }
        }

        /// <summary>
        /// 接続中のサーバとSOAPモードで通信するかどうか
        /// </summary>
        public bool isSoap
        {
            // Recomputed on every read from the current connectedServerHost, so the mode can
            // change after a reconnect to a different host without the flag itself changing.
            get
            {
                return isSoapByMethod(connectedServerHost);
            }
            protected set
            {
                isSoapValue = value;
            }
        }

        protected bool isSoapByMethod(string srvhost)
        {
            // SOAP mode needs both the stored flag and a qualifying host; either one false selects
            // socket mode. The result is logged together with HTTPS or HTTP when NcDebug logging
            // is on.
            bool result = isSoapValue && isSoapTarget(srvhost);
            if (NcLogger.ValidNcDebug())
            {
                string mode = (result ? "SOAP" : "SOCKET");
                string security = (useSSL ? "HTTPS" : "HTTP");
                NcLogger.Debug(MethodBase.GetCurrentMethod(), "通常{0}モードで接続します。[{1}]", mode, security);
            }
            return result;
        }

        private bool isSoapTarget(string srvhost)
        {
            // ループバックアドレスの場合はSOAP処理を行わない
            if ("127.0.0.1".Equals(srvhost))
            {
                return false;
            }
              
            if (string.IsNullOrEmpty(srvhost))
            {
                //定義なしの時は、SOAPとする
                return true;
            }

            return string.Compare(GetRegistry("ServerName", string.Empty), srvhost, true) == 0;
        }

        /// <summary>
        /// Uses the same offline/online key choice as CheckRegistry and returns the raw value; a
        /// missing key or value name yields def instead of an exception.
        /// </summary>
        protected static string GetRegistry(string key, string def)
        {
            try
            {
                if (IsOfflineEnvironment())
                {
                    return RegistryUtil.GetString(RegistryUtil.Hkey.HKEY_LOCAL_MACHINE, string.Format(@"{0}\{1}", NcProperty.GetProperty("product.registry.basekey"), "OfflineAgent"), key);
                }
                else
                {
                    return RegistryUtil.GetString(RegistryUtil.Hkey.HKEY_LOCAL_MACHINE, NcEnvironment.AppBaseRegistryKey, key);
                }
            }
            catch (NcRegistryKeyNotFoundException e)
            {
                NcLogger.Debug(e);
                return def;
            }
            catch (NcRegistryNameNotFoundException e)
            {
                NcLogger.Debug(e);
                return def;
            }
        }

        private static bool IsOfflineEnvironment()
        {
            // Checked on every registry access, not cached, so creating or deleting offline.dat
            // beside the executable changes which key later reads use.
            return FileUtil.ExistFile(Path.Combine(Path.GetDirectoryName(ProcessUtil.GetProgramFullPathName()), "offline.dat"));
        }

        #endregion アプリ通信系 TransmissionApi

        #region Payload ProtocolHeader


        /// <summary>
        /// Set to the current culture's LCID in the constructor and copied into every outgoing
        /// header; assigning it later changes the value sent from the next request on.
        /// </summary>
        public int LCID
        {
            get;
            set;
        }


        #endregion Payload ProtocolHeader


        /// <summary>
        /// 転送速度計測結果データインスタンス
        /// </summary>
        protected TransmissionRateResultInformation transTateInfo = new TransmissionRateResultInformation();

        #region Constructor

        /// <summary>
        /// Reads transport settings from policy once, so later policy changes do not affect an
        /// existing instance. Defaults are: session-ID wait 10000 ms; MaxConnection 0, which
        /// disables ConfirmMaxConnection; event registration on. The two file-buffer thresholds are
        /// given in megabytes and multiplied by 1024*1024, so the default 5 becomes 5,242,880 bytes
        /// for both bunfleSize (list uploads) and bigFileSize (single uploads).
        /// </summary>
        public NcBaseTransferByClientSide(NcSession sec, NcTransferControlCondition tcc)
        {
            session = sec;
            ntCondition = tcc;
            // Starts non-interactive, which makes the send methods return failed NcResponse
            // objects for most network errors instead of throwing, and starts with no disconnect
            // notification or handler.
            IsDisconnectedEvent = false;
            IsInteractiveMode = false;
            DisconnectedHandler = null;
            // 送信処理に対する受信継続可能な最大接続数取得
            maxConnection = NcPolicy.GetValueAsInt("/Communication/Advanced/MaxConnection", 0);

            // イベント通知を行うかどうか
            registServerEventFlag = NcPolicy.GetValueAsBool("/Server/RegistServerEvent", true);

            // 接続後のセッションIDを取得する時間
            waitTime = NcPolicy.GetValueAsInt("/Communication/Advanced/ReceiveSessionIdTimeout", 10000);

            // パケットを繰り返し送受信するのではなく、外部への入出力と
            // データの送受信を並行処理で実行しバッファ以下でデータ送受信を
            // ファイルサイズにかかわらずサイズを抑えて実現するための閾値となるファイルサイズ。ファイルサイズがこのサイズより小さい場合にメモリやディスクへの退避処理でファイルへの入出力処理とデータの送受信処理を疎結合に行う 
            bunfleSize = NcPolicy.GetValueAsInt("/Communication/Advanced/BundleFileBuffer", 5) * 1024 * 1024; //5MB

            // パケットを繰り返し送受信するのではなく、外部への入出力と
            // データの送受信を並行処理で実行しバッファ以下でデータ送受信を
            // ファイルサイズにかかわらずサイズを抑えて実現するための閾値となるファイルサイズ。ファイルサイズがこのサイズより大きい場合にディスクへの退避処理でファイルへの入出力処理とデータの送受信処理を疎結合に行う 
            bigFileSize = NcPolicy.GetValueAsInt("/Communication/Advanced/MaxFileTransContBuffer", 5) * 1024 * 1024; //5MB

            // The product ID property must be present, because Equals is called on the returned
            // string.
            String productId = NcProperty.GetProperty("Product.ID");

            // These three product IDs switch hopeFlag on; the flag is only passed on to
            // TransFileData.BeforeProcessClientSide for every file transferred.
            if (productId.Equals("130") || productId.Equals("131") || productId.Equals("132"))
            {
                hopeFlag = true;
            }
            // Captures the culture once at construction; a later culture change in the process is
            // not reflected unless LCID is assigned again.
            LCID = NcCultureInfo.CurrentCulture.LCID;
        }

        #endregion Constructor

        #region 接続系 Connect

        /// <summary>
        /// ソケット接続済かどうかチェックします。
        /// </summary>
        /// <returns>ソケット接続済だったら true そうでなければ false</returns>
        protected virtual bool HasSocket(string serverName)
        {
            // True only when a record exists for the host, its socket is non-null, Closed is false
            // and Socket.Connected is true. Socket.Connected reflects the last I/O operation
            // rather than a live probe, so a peer that dropped silently still counts as connected
            // until a send or receive fails.
            StandbyCancel(serverName);
            lock (serverSocketDicLockObj)
            {
                // Checked inside the lock but before the lookup, because Dictionary.ContainsKey
                // throws on a null key; an empty name is simply treated as not connected.
                if (String.IsNullOrEmpty(serverName))
                {
                    return false;
                }
                else if(serverSocketDic.ContainsKey(serverName))
                {
                    SocketRelData socketRelData = serverSocketDic[serverName];
                    Socket tempSocket = socketRelData.Socket;
                    if (tempSocket != null && !socketRelData.Closed && tempSocket.Connected)
                    {
                        NetUtil.NcDebug(null, this, "HasSocket socketRelData.Socket != null && !socketRelData.Closed");
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
        }

        ///<summary>
        /// 通信状態の情報を返します。
        ///</summary>
        ///<returns>通信状態の情報を含んだ文字列</returns>
        public override String ToString()
        {
            // Reads the dictionary count without the lock. Records survive CloseSocket and
            // ShutdownSocket, so after a disconnect the else branch still runs and shows null
            // addresses and zero ports rather than "Disconnected".
            if (serverSocketDic.Count == 0)
            {
                return "Disconnected";
            }
            else
            {
                // Produces "localAddr:localPort->remoteAddr:remotePort,requestNo"; requestNo is 0
                // when the host has no record or no connect event yet.
                return StringUtil.Format("{0}:{1}->{2}:{3},{4}", LocalAddress, LocalPort, RemoteAddress, RemotePort, GetRequestNo(connectedServerHost));
            }
        }

        /// <summary>
        /// クライアントからサーバにソケット接続します。
        /// </summary>
        /// <param name="srvhost">接続先のサーバのホスト名</param>
        /// <param name="srvport">接続先のサーバのポート番号</param>
        public void ConnectServer(string srvhost, int srvport)
        {
            // Connects as the base session, so a received session ID is copied into
            // session.SessionID, and without sub-server mode.
            ConnectServer(srvhost, srvport, true, false);
        }

        /// <summary>
        /// サーバに接続処理をします。
        /// （サーバリスト情報を指定しているため正常に接続できなかった場合にサーバリストを利用して接続処理を行います。）
        /// </summary>
        /// <param name="serverListData">サーバリストの情報</param>
        public void ConnectServer(ServerListData serverListData)
        {
            // Walks the server list without the sub-server reordering.
            ConnectServer(serverListData, false);
        }

        public void ConnectServer(ServerListData serverListData, bool subServerActFlag)
        {
            //サブサーバ動作モード時は前回接続サーバを１番後に持っていく
            if (subServerActFlag)
            {
                //前回接続サーバを探す
                int startIndex = serverListData.srvListIndex;
                // In sub-server mode the scan looks from the current index for the entry whose
                // ConnectName matches the previously connected server, ignoring case, and starts
                // from the entry after it. Example: list [A, B, C] at index 0 with previous server
                // B: A fails to match, B matches at index 1, and the index becomes 2, so C is
                // tried first. If the previous server is the last entry the index wraps to 0. The
                // main loop below never wraps, so entries before the start index are not tried in
                // that call.
                while (serverListData.srvListIndex < serverListData.srvList.Count)
                {
                    try
                    {
                        if (NcEnvironment.GetPreviousConnectServerName().Equals(serverListData.srvList[serverListData.srvListIndex].ConnectName, StringComparison.OrdinalIgnoreCase))
                        {
                            //後ろのサーバと順序を入れ替える
                            if (serverListData.srvListIndex + 1 < serverListData.srvList.Count)
                            {
                                serverListData.srvListIndex++;
                            }
                            else
                            {//最後の時は最初へ持ってくる
                                serverListData.srvListIndex = 0;
                            }
                            break;
                        }
                    }
                    catch (NcRegistryNameNotFoundException)
                    {
                        // A missing registry value for the previous server stops the scan where it
                        // is; on the first entry that leaves the index unchanged.
                        break;
                    }
                    serverListData.srvListIndex++;
                }
                // No match anywhere in the list: go back to the index the caller supplied.
                if (serverListData.srvListIndex >= serverListData.srvList.Count)
                {
                    serverListData.srvListIndex = startIndex;
                }
            }

            // For each list entry, tries up to three addresses in turn: HostName, then IpvAddress,
            // then ConnectName, skipping empty ones. Each address is its own dictionary key, so
            // each attempt creates or reuses a separate record. The first address that yields a
            // live socket without a timeout flag ends the walk.
            while (serverListData.srvListIndex < serverListData.srvList.Count)
            {
                try
                {
                    NcLogger.Debug(MethodBase.GetCurrentMethod(), "サーバリストの{0}番目のサーバに接続", serverListData.srvListIndex);
                    
                    try
                    {
                        // Tears down the previous host's connection before every attempt,
                        // including the Disconnecting request; its errors are ignored so that a
                        // dead earlier connection cannot stop the walk.
                        if (connectedServerHost != null)
                        {
                            Disconnect(connectedServerHost);
                        }
                    }
                    catch (Exception)
                    {
                    }

                    String cHost = serverListData.srvList[serverListData.srvListIndex].HostName;

                    ConnectServer(cHost, serverListData.srvList[serverListData.srvListIndex].PortNo, true, subServerActFlag);
                    // Success has to be tested here because the host-based ConnectServer can
                    // return without throwing after a wait timeout with no stored exception,
                    // leaving no usable socket.
                    if (HasSocket(cHost) && !IsConnectTimeout(cHost))
                    {
                        break;
                    }

                    cHost = serverListData.srvList[serverListData.srvListIndex].IpvAddress;
                    if (!String.IsNullOrEmpty(cHost))
                    {
                        ConnectServer(cHost, serverListData.srvList[serverListData.srvListIndex].PortNo, true, subServerActFlag);
                        if (HasSocket(cHost) && !IsConnectTimeout(cHost))
                        {
                            break;
                        }
                    }

                    cHost = serverListData.srvList[serverListData.srvListIndex].ConnectName;
                    if (!String.IsNullOrEmpty(cHost))
                    {
                        ConnectServer(cHost, serverListData.srvList[serverListData.srvListIndex].PortNo, true, subServerActFlag);
                        if (HasSocket(cHost) && !IsConnectTimeout(cHost))
                        {
                            break;
                        }
                    }
                }
                catch (NcRelayException ex)
                {
                    //サブサーバモードへ移行する場合は呼び出し元にもどってリトライ
                    NcLogger.Error(MethodBase.GetCurrentMethod(), "NcBaseTransferByClientSide.ConnectServerで例外発生");
                    NetUtil.TraceWriteException(ex);
                    // A relay exception means sub-server mode is required; it goes straight back
                    // to the caller, which is expected to retry with subServerActFlag set.
                    throw ex;
                }
                catch (Exception ex)
                {
                    // Any other failure for this entry is swallowed, logged only when debug
                    // logging is on, and the walk moves on to the next entry.
                    if (NcLogger.ValidDebug())
                    {
                        NcLogger.Error(MethodBase.GetCurrentMethod(), "ConnectServerの実行で例外発生");
                        NcLogger.WriteException(ex);
                    }
                }
                // On success the break skips this increment, so srvListIndex keeps pointing at the
                // connected entry; ReconnectServer(ServerListData) relies on that.
                serverListData.srvListIndex++;
            }

            // Every entry failed. The index is left equal to the list count, so calling again with
            // the same object throws at once unless the caller resets srvListIndex.
            if (serverListData.srvListIndex >= serverListData.srvList.Count)
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(), "サーバに接続できませんでした。");
                throw new NcNetworkConnectionException(NcMessage.GetMessage("NNW-4035"));
            }
        }

        private void SetTimeout(string srvhost)
        {
            // Marks the host's attempt as timed out and logs it as an error.
            SetTimeout(srvhost, true);
        }

        /// <summary>
        /// Sets the record's Timeout flag, which ends ConnectServer's inner retry loop and makes a
        /// late ConnectedCB ignore its completion. errorLogFlag is false when the flag is used to
        /// abort after a relay or non-retryable exception rather than after a real timeout. Unknown
        /// hosts are ignored.
        /// </summary>
        private void SetTimeout(string srvhost, bool errorLogFlag)
        {
            if (errorLogFlag)
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(), "サーバ名={0}のサーバへの接続処理がタイムアウトしました。", srvhost);
            }
            object lockObj = null;
            SocketRelData socketRelData = null;
            lock (serverSocketDicLockObj)
            {
                if (serverSocketDic.ContainsKey(srvhost))
                {
                    lockObj = GetSocketLockObj(srvhost);
                    socketRelData = serverSocketDic[srvhost];
                }
            }
            if (socketRelData != null)
            {
                lock (lockObj)
                {
                    socketRelData.Timeout = true;
                }
            }
        }

        /// <summary>
        /// リクエスト番号を取得する
        /// </summary>
        /// <returns>リクエスト番号</returns>
        private long GetRequestNo(string srvhost)
        {
            // Returns the host's current request number without incrementing it, or 0 when the
            // host has no record or the record has no connect event yet.
            object lockObj = null;
            SocketRelData socketRelData = null;
            lock (serverSocketDicLockObj)
            {
                if (serverSocketDic.ContainsKey(srvhost))
                {
                    lockObj = GetSocketLockObj(srvhost);
                    socketRelData = serverSocketDic[srvhost];
                }
            }
            if (socketRelData != null)
            {
                lock (lockObj)
                {
                    if (socketRelData.ConnectEvent != null)
                    {
                        return socketRelData.RequestNo;
                    }
                }
            }
            return 0;
        }

        private ManualResetEvent GetWaiteEvent(string srvhost)
        {
            // Returns the host's manual-reset connect event, or null if the host has no record.
            // ConnectServer calls WaitOne on the result right after CreateSocket, which guarantees
            // both the record and the event.
            object lockObj = null;
            SocketRelData socketRelData = null;
            lock (serverSocketDicLockObj)
            {
                if (serverSocketDic.ContainsKey(srvhost))
                {
                    lockObj = GetSocketLockObj(srvhost);
                    socketRelData = serverSocketDic[srvhost];
                }
            }
            if (socketRelData != null)
            {
                lock (lockObj)
                {
                    if (socketRelData.ConnectEvent != null)
                    {
                        return socketRelData.ConnectEvent;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// ソケット接続時の例外をセットする
        /// </summary>
        /// <param name="e">ソケット接続時の例外</param>
        /// <returns>成功したかどうか</returns>
        private bool SetConnectException(Exception e, string srvhost)
        {
            // Stores the connect failure on the record, where ConnectServer reads it after its
            // wait; a later ResetConnectTimeout clears it. An unknown host is ignored.
            object lockObj = null;
            SocketRelData socketRelData = null;
            lock (serverSocketDicLockObj)
            {
                if (serverSocketDic.ContainsKey(srvhost))
                {
                    lockObj = GetSocketLockObj(srvhost);
                    socketRelData = serverSocketDic[srvhost];
                }
            }
            if (socketRelData != null)
            {
                lock (lockObj)
                {
                    socketRelData.Exception = e;
                }
            }
            return true;
        }

        /// <summary>
        /// ソケット接続完了の通知を送る
        /// </summary>
        /// <returns>成功したかどうか</returns>
        private bool SetConnectEvent(string srvhost)
        {
            // Wakes the thread waiting in ConnectServer. The event is manual-reset, so it stays
            // signalled until ResetConnectEvent runs before the next attempt.
            object lockObj = null;
            SocketRelData socketRelData = null;
            lock (serverSocketDicLockObj)
            {
                if (serverSocketDic.ContainsKey(srvhost))
                {
                    lockObj = GetSocketLockObj(srvhost);
                    socketRelData = serverSocketDic[srvhost];
                }
            }
            if (socketRelData != null)
            {
                lock (lockObj)
                {
                    if (socketRelData.ConnectEvent != null)
                    {
                        socketRelData.ConnectEvent.Set();
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// ソケット接続用のソケットを作成する
        /// </summary>
        /// <returns>ソケット接続用のソケット</returns>
        protected Socket CreateSocket(string srvhost)
        {
            // Every socket made here is IPv4 TCP, so a host name passed to BeginConnect must
            // resolve to an IPv4 address.
            StandbyCancel(srvhost);
            MethodBase mb = MethodBase.GetCurrentMethod();
            Socket result = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            // Turns lingering off so that Close returns without waiting for unsent data; the
            // DontLinger option on the next line expresses the same setting.
            LingerOption lo = new LingerOption(false, 1);
            result.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.Linger, lo);
            result.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.DontLinger, true);
            // パフォーマンスに影響があるために、NoDelay属性を有効化
            result.NoDelay = true;
            //レコードがなければ新規に作成
            object lockObj = null;
            SocketRelData socketRelData = null;
            // An existing record is reused rather than replaced, so its RequestNo counter, events
            // and stored state carry over to the new socket.
            lock (serverSocketDicLockObj)
            {
                if (serverSocketDic.ContainsKey(srvhost))
                {
                    lockObj = GetSocketLockObj(srvhost);
                    socketRelData = serverSocketDic[srvhost];
                }
                else
                {
                    // レコードがなければ新規に作成して辞書に登録しておく
                    socketRelData = new SocketRelData();
                    serverSocketDic.Add(srvhost, socketRelData);
                    NetUtil.NcDebug(mb, this, "CreateSocketでサーバ名={0}に対するソケット関係オブジェクトを辞書に新規登録します。", srvhost);

                    // lockObj is still null in this branch because only the other branch assigns
                    // it, so a new lock object is registered under the same key as the new record.
                    if (lockObj == null)
                    {
                        // 各ソケットごとに使うロックオブジェクトも作成しておく
                        lockObj = new object();
                        socketLockObjDic.Add(srvhost, lockObj);
                    }
                }
            }
            // Installs the new socket and clears Closed. The connect event is made once per record
            // and reused by later attempts. In ConnectServer this runs only after ExistSocket
            // found no socket, which in this file means a fresh record or one whose NdSender and
            // NdReceiver were cleared by a close path.
            lock (lockObj)
            {
                socketRelData.Socket = result;
                socketRelData.Closed = false;
                NetUtil.NcDebug(mb, this, "新しいソケットをソケット関係オブジェクトにセット srvhost={0}", srvhost);
                if (socketRelData.ConnectEvent == null)
                {
                    NetUtil.NcDebug(mb, this, "Call ConnectCBの呼び出しタイムアウト判定に利用するイベントを作成");
                    socketRelData.ConnectEvent = new ManualResetEvent(false);
                }
            }
            return result;
        }

        private bool ExistSocket(string srvhost)
        {
            // True whenever the record holds a socket object, even one that is closed by the peer
            // or never connected; ConnectServer returns at once on true, so callers disconnect
            // before reconnecting.
            lock (serverSocketDicLockObj)
            {
                if (serverSocketDic.ContainsKey(srvhost))
                {
                    return serverSocketDic[srvhost].Socket != null;
                }
                else
                {
                    return false;
                }
            }
        }

        protected void ResetConnectEvent(string srvhost)
        {
            // Unsignals the connect event so that the next WaitOne waits for the new attempt
            // instead of passing on the previous signal. The record must already have a connect
            // event, which CreateSocket provides.
            StandbyCancel(srvhost);
            object lockObj = null;
            SocketRelData socketRelData = null;
            lock (serverSocketDicLockObj)
            {
                if (serverSocketDic.ContainsKey(srvhost))
                {
                    lockObj = GetSocketLockObj(srvhost);
                    socketRelData = serverSocketDic[srvhost];
                }
            }
            if (socketRelData != null)
            {
                lock (lockObj)
                {
                    socketRelData.ConnectEvent.Reset();
                }
            }
        }

        protected void RemoveConnectData(string srvhost)
        {
            // Drops the host's record and lock object together and unsignals the event. A later
            // CreateSocket for the same host starts a fresh record, so request numbering restarts
            // from 0.
            StandbyCancel(srvhost);
            object lockObj = null;
            SocketRelData socketRelData = null;
            lock (serverSocketDicLockObj)
            {
                if (serverSocketDic.ContainsKey(srvhost))
                {
                    lockObj = GetSocketLockObj(srvhost);
                    socketRelData = serverSocketDic[srvhost];

                    serverSocketDic.Remove(srvhost);
                    socketLockObjDic.Remove(srvhost);
                }
            }
            if (socketRelData != null)
            {
                lock (lockObj)
                {
                    socketRelData.ConnectEvent.Reset();
                }
            }
        }

        /// <summary>
        /// ソケットからのデータ受信オブジェクトを取得
        /// </summary>
        /// <returns>ソケットからのデータ受信オブジェクト</returns>
        protected NcNetDataReceiver GetNdReceiver(string srvhost)
        {
            // Same as the two-argument form with session ID 0; the ID only matters if the receiver
            // is built by this call.
            return GetNdReceiver(srvhost, 0);
        }

        /// <summary>
        /// ソケットからのデータ受信オブジェクトを取得
        /// </summary>
        /// <returns>ソケットからのデータ受信オブジェクト</returns>
        protected NcNetDataReceiver GetNdReceiver(string srvhost, long sessionId)
        {
            // Builds the receiver on the record's current socket the first time it is asked for
            // and returns the same object afterwards, whatever sessionId is passed later. The
            // close paths null it, so the next call after a reconnect binds a new receiver to the
            // new socket. Returns null when the host has no record; most callers here use the
            // result without a null check, so they need a registered host.
            MethodBase mb = MethodBase.GetCurrentMethod();
            object lockObj = null;
            SocketRelData socketRelData = null;
            lock (serverSocketDicLockObj)
            {
                if (serverSocketDic.ContainsKey(srvhost))
                {
                    lockObj = GetSocketLockObj(srvhost);
                    socketRelData = serverSocketDic[srvhost];
                }
            }
            if (socketRelData != null)
            {
                lock (lockObj)
                {
                    if (socketRelData.NdReceiver == null)
                    {
                        socketRelData.NdReceiver = new NcNetDataReceiver(socketRelData.Socket, ntCondition, NcNetDataTransModeCode.Client, sessionId);
                    }
                    return socketRelData.NdReceiver;
                }
            }
            else
            {
                NcLogger.Trace(mb, "ソケット関連オブジェクトがnullです。");
            }

            NcLogger.Error(mb, "Receiver Object is null.");
            return null;
        }

        /// <summary>
        /// ソケットへのデータ送信オブジェクトを取得
        /// </summary>
        /// <returns>ソケットへのデータ送信オブジェクト</returns>
        protected NcNetDataSender GetNdSender(string srvhost)
        {
            // Same as the two-argument form with session ID 0.
            return GetNdSender(srvhost, 0);
        }
        /// <summary>
        /// ソケットへのデータ送信オブジェクトを取得
        /// </summary>
        /// <returns>ソケットへのデータ送信オブジェクト</returns>
        protected NcNetDataSender GetNdSender(string srvhost, long sessionID)
        {
            // Same lazy build-once behaviour as GetNdReceiver. The sender is bound to the socket
            // present when first requested, kept until a close path clears it, and null is
            // returned for an unknown host.
            MethodBase mb = MethodBase.GetCurrentMethod();
            object lockObj = null;
            SocketRelData socketRelData = null;
            lock (serverSocketDicLockObj)
            {
                if (serverSocketDic.ContainsKey(srvhost))
                {
                    lockObj = GetSocketLockObj(srvhost);
                    socketRelData = serverSocketDic[srvhost];
                }
            }
            if (socketRelData != null)
            {
                lock (lockObj)
                {
                    if (socketRelData.NdSender == null)
                    {
                        socketRelData.NdSender = new NcNetDataSender(socketRelData.Socket, ntCondition, NcNetDataTransModeCode.Client, sessionID);
                    }
                    return socketRelData.NdSender;
                }
            }
            else
            {
                NcLogger.Trace(mb, "ソケット関連オブジェクトがnullです。");
            }

            NcLogger.Error(mb, "Sender Object is null.");
            return null;
        }

        private object GetSocketLockObj(string srvhost)
        {
            // Returns the host's lock object, creating and registering one when none exists. In
            // the lookup pattern it runs while serverSocketDicLockObj is held, and that is what
            // guards socketLockObjDic.
            object result = null;
            if (!socketLockObjDic.ContainsKey(srvhost))
            {
                if (!socketLockObjDic.ContainsKey(srvhost))
                {
                    result = new object();
                    socketLockObjDic.Add(srvhost, result);
                    return result;
                }
            }
            result = socketLockObjDic[srvhost];
            return result;
        }

        /// <summary>
        /// サーバへの接続処理がタイムアウトしたかどうかを返す
        /// </summary>
        /// <returns>サーバへの接続処理がタイムアウトしたかどうか</returns>
        protected virtual bool IsConnectTimeout(string srvhost)
        {
            // Returns the record's Timeout flag. An unknown host, or any exception during the
            // lookup, counts as not timed out.
            try
            {
                object lockObj = null;
                SocketRelData socketRelData = null;
                lock (serverSocketDicLockObj)
                {
                    if (serverSocketDic.ContainsKey(srvhost))
                    {
                        lockObj = GetSocketLockObj(srvhost);
                        socketRelData = serverSocketDic[srvhost];
                    }
                }
                if (socketRelData != null)
                {
                    lock (lockObj)
                    {
                        return socketRelData.Timeout;
                    }
                }
            }
            catch(Exception)
            {
            }
            return false;
        }

        private void ResetConnectTimeout(string srvhost)
        {
            // Clears the timeout flag and the stored exception at the start of ConnectServer so
            // that the previous attempt's result does not end the new retry loop. On a first
            // connect there is no record yet and nothing is cleared.
            object lockObj = null;
            SocketRelData socketRelData = null;
            lock (serverSocketDicLockObj)
            {
                if (serverSocketDic.ContainsKey(srvhost))
                {
                    lockObj = GetSocketLockObj(srvhost);
                    socketRelData = serverSocketDic[srvhost];
                }
            }
            if (socketRelData != null)
            {
                lock (lockObj)
                {
                    socketRelData.Timeout = false;
                    socketRelData.Exception = null;
                }
            }
        }

        private Exception GetException(string srvhost)
        {
            // Returns the exception ConnectedCB stored for the host's last attempt, or null if
            // none was stored or the host has no record.
            object lockObj = null;
            SocketRelData socketRelData = null;
            lock (serverSocketDicLockObj)
            {
                if (serverSocketDic.ContainsKey(srvhost))
                {
                    lockObj = GetSocketLockObj(srvhost);
                    socketRelData = serverSocketDic[srvhost];
                }
            }
            if (socketRelData != null)
            {
                lock (lockObj)
                {
                    return socketRelData.Exception;
                }
            }
            else
            {
                return null;
            }
        }

        private void SetupSenderAndReceiver(string srvhost, long sessionId)
        {
            // Builds the sender and receiver on the freshly connected socket with session ID 0
            // before ReceiveSessionID runs, because that method reads the first server header
            // through the receiver. Objects that already exist are left in place.
            object lockObj = null;
            SocketRelData socketRelData = null;
            lock (serverSocketDicLockObj)
            {
                if (serverSocketDic.ContainsKey(srvhost))
                {
                    lockObj = GetSocketLockObj(srvhost);
                    socketRelData = serverSocketDic[srvhost];
                }
            }
            if (socketRelData != null)
            {
                lock (lockObj)
                {
                    if (socketRelData.NdSender == null)
                    {
                        socketRelData.NdSender = new NcNetDataSender(socketRelData.Socket, ntCondition, NcNetDataTransModeCode.Client, sessionId);
                    }
                    if (socketRelData.NdReceiver == null)
                    {
                        socketRelData.NdReceiver = new NcNetDataReceiver(socketRelData.Socket, ntCondition, NcNetDataTransModeCode.Client, sessionId);
                    }
                }
            }
        }

        /// <summary>
        /// リクエスト番号に次の番号を加えて返す
        /// </summary>
        /// <returns>リクエスト番号 + 1の値</returns>
        protected long GetNextRequestNo(string srvhost)
        {
            // Pre-increments under the per-host lock, so the first request on a new record carries
            // 1. Example: RequestNo 4 returns 5 and stores 5. The counter lives in the record and
            // is kept across reconnects to the same host string; an unknown host gives 0.
            object lockObj = null;
            SocketRelData socketRelData = null;
            lock (serverSocketDicLockObj)
            {
                if (serverSocketDic.ContainsKey(srvhost))
                {
                    lockObj = GetSocketLockObj(srvhost);
                    socketRelData = serverSocketDic[srvhost];
                }
            }
            if (socketRelData != null)
            {
                lock (lockObj)
                {
                    return ++socketRelData.RequestNo;
                }
            }
            else
            {
                return 0;
            }
        }

        private void CloseSocket(string srvhost, bool sessionCloseFlag)
        {
            // Closes the socket with a zero timeout, so queued data is not waited for. It then
            // clears the socket, sender and receiver and sets Closed, keeping the record itself.
            // When sessionCloseFlag is set, it also disconnects a still-connected session,
            // ignoring errors. ConnectedCB passes false so that one failed attempt does not end
            // the session while ConnectServer may still retry.
            object lockObj = null;
            SocketRelData socketRelData = null;
            lock (serverSocketDicLockObj)
            {
                if (serverSocketDic.ContainsKey(srvhost))
                {
                    lockObj = GetSocketLockObj(srvhost);
                    socketRelData = serverSocketDic[srvhost];
                }
            }
            if (socketRelData != null)
            {
                lock (lockObj)
                {
                    if (socketRelData.Socket != null)
                    {
                        socketRelData.Socket.Close(0);
                        socketRelData.Socket = null;
                        socketRelData.NdSender = null;
                        socketRelData.NdReceiver = null;
                        NetUtil.NcDebug(null, this, "CloseSocket set socketRelData.Closed =true");
                        socketRelData.Closed = true;
                    }
                }
            }

            try
            {
                if (this.session != null && sessionCloseFlag && !this.session.IsDisconnected)
                {
                    this.session.Disconnect(true);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// ソケットを取得する
        /// </summary>
        /// <returns>ソケット</returns>
        private Socket GetSocket(string srvhost)
        {
            // Returns the host's socket, or null when the host has no record or a close path has
            // already cleared it.
            StandbyCancel(srvhost);
            object lockObj = null;
            SocketRelData socketRelData = null;
            lock (serverSocketDicLockObj)
            {
                if (serverSocketDic.ContainsKey(srvhost))
                {
                    lockObj = GetSocketLockObj(srvhost);
                    socketRelData = serverSocketDic[srvhost];
                }
            }
            if (socketRelData != null)
            {
                lock (lockObj)
                {
                    if (socketRelData.Socket == null)
                    {
                        NcLogger.Debug(MethodBase.GetCurrentMethod(), "[NcNet] GetSocketでnullのソケットを返却 srvhost={0}", srvhost);
                    }
                    return socketRelData.Socket;
                }
            }
            else
            {
                NcLogger.Trace(MethodBase.GetCurrentMethod(), "[NcNet] GetSocket is Null.");
                return null;
            }
        }

        private void ShutdownSocket(string srvhost)
        {
            // Shuts down both directions, then clears the socket, sender and receiver and sets
            // Closed without calling Close. Because the reference is cleared here, the CloseSocket
            // call that ForceDisconnect makes next finds no socket and only deals with the
            // session. The session is disconnected unconditionally, ignoring errors.
            StandbyCancel(srvhost);
            NetUtil.NcTrace(MethodBase.GetCurrentMethod(), this, "[NcNet] ShutdownSocket start サーバ名={0}", srvhost);
            object lockObj = null;
            SocketRelData socketRelData = null;
            lock (serverSocketDicLockObj)
            {
                if (serverSocketDic.ContainsKey(srvhost))
                {
                    lockObj = GetSocketLockObj(srvhost);
                    socketRelData = serverSocketDic[srvhost];
                }
            }
            if (socketRelData != null)
            {
                lock (lockObj)
                {
                    if (socketRelData.Socket != null)
                    {
                        socketRelData.Socket.Shutdown(SocketShutdown.Both);
                        socketRelData.Socket = null;
                        socketRelData.NdSender = null;
                        socketRelData.NdReceiver = null;
                        socketRelData.Closed = true;
                        NetUtil.NcDebug(null, this, "ShutdownSocket set socketRelData.Closed =true");
                    }
                }
            }
            try
            {
                if (this.session != null && !this.session.IsDisconnected)
                {
                    this.session.Disconnect(true);
                }
            }
            catch (Exception)
            {
            }
            NetUtil.NcTrace(null, this, "[NcNet] ShutdownSocket end サーバ名={0}", srvhost);
        }

        /// <summary>
        /// ソケット受送信関連のオブジェクトをクリアする
        /// </summary>
        protected virtual void ClearTransObject(string srvhost)
        {
            // Drops the socket, sender and receiver references and sets Closed without closing
            // anything. ForceDisconnect calls it last; it is virtual so that subclasses can clear
            // their own transfer state too.
            object lockObj = null;
            SocketRelData socketRelData = null;
            lock (serverSocketDicLockObj)
            {
                if (serverSocketDic.ContainsKey(srvhost))
                {
                    lockObj = GetSocketLockObj(srvhost);
                    socketRelData = serverSocketDic[srvhost];
                }
            }
            if (socketRelData != null)
            {
                lock (lockObj)
                {
                    socketRelData.Socket = null;
                    socketRelData.NdSender = null;
                    socketRelData.NdReceiver = null;
                    NetUtil.NcDebug(null, this, "ClearTransObject set socketRelData.Closed =true");
                    socketRelData.Closed = true;
                }
            }
        }

        private void SetSyncFileTransCtrlEvent(string srvhost)
        {
            // Signals the host's file-transfer completion event; the receive-completion callbacks
            // call it. An unknown host is ignored.
            object lockObj = null;
            SocketRelData socketRelData = null;
            lock (serverSocketDicLockObj)
            {
                if (serverSocketDic.ContainsKey(srvhost))
                {
                    lockObj = GetSocketLockObj(srvhost);
                    socketRelData = serverSocketDic[srvhost];
                }
            }
            if (socketRelData != null)
            {
                lock (lockObj)
                {
                    socketRelData.SyncFileTransCtrlEvent.Set();
                }
            }
        }

        private void ResetSyncFileTransCtrlEvent(string srvhost)
        {
            // Unsignals the host's file-transfer completion event before an asynchronous receive
            // starts, so that a signal left over from an earlier transfer is not mistaken for this
            // one.
            object lockObj = null;
            SocketRelData socketRelData = null;
            lock (serverSocketDicLockObj)
            {
                if (serverSocketDic.ContainsKey(srvhost))
                {
                    lockObj = GetSocketLockObj(srvhost);
                    socketRelData = serverSocketDic[srvhost];
                }
            }
            if (socketRelData != null)
            {
                lock (lockObj)
                {
                    socketRelData.SyncFileTransCtrlEvent.Reset();
                }
            }
        }

        private bool WaiteSyncFileTransCtrlEvent(string srvhost, int timeout)
        {
            //受信完了を待つイベントを返す
            SocketRelData socketRelData = null;
            // The wait happens outside both locks so that a long wait does not block other users
            // of the record. The result is false when the host has no record or the timeout
            // elapses.
            lock (serverSocketDicLockObj)
            {
                if (serverSocketDic.ContainsKey(srvhost))
                {
                    object lockObj = GetSocketLockObj(srvhost);
                    socketRelData = serverSocketDic[srvhost];
                }
            }
            return socketRelData != null && socketRelData.SyncFileTransCtrlEvent.WaitOne(timeout, false);
        }

        /// <summary>
        /// クライアントからサーバにソケット接続します。
        /// </summary>
        /// <param name="srvhost">接続先のサーバのホスト名</param>
        /// <param name="srvport">接続先のサーバのポート番号</param>
        /// <param name="isBaseSession">接続に利用するセッションが基本セッション（SessionIDを所持するセッション）かどうか</param>
        public virtual void ConnectServer(string srvhost, int srvport, bool isBaseSession)
        {
            // Virtual entry point; connects without sub-server mode.
            ConnectServer(srvhost, srvport, isBaseSession, false);
        }

        public void ConnectServer(string srvhost, int srvport, bool isBaseSession, bool subServerActFlag)
        {
            // Connects one host and port with retries until success, a non-retryable error or the
            // timeout budget runs out. A wait timeout with no stored connect exception returns
            // silently without a socket, so callers must check HasSocket and IsConnectTimeout as
            // the list-based overload does.
            StandbyCancel(srvhost);
            MethodBase mb = MethodBase.GetCurrentMethod();

            NcLogger.Information(mb, "Connecting To {0}:{1} (Timeout={2}msec)...", srvhost, srvport, ntCondition.ConnectTimeout);

            // Measures the whole call across retries. Elapsed time is compared with ConnectTimeout
            // for ordinary retries and with MaxConnectTimeout for retries after a full server.
            Stopwatch sw = new Stopwatch();
            string retryCause = null;//接続リトライ要因
            sw.Start();

            Exception connectException = null;
            // Set before the attempt so that ReceiveSessionID, authentication and any later
            // transfer use this host's record.
            connectedServerHost = srvhost;
            connectedServerPort = srvport;
            // Clears the previous attempt's timeout flag and exception; without this a host that
            // once timed out would never enter the inner loop again.
            ResetConnectTimeout(srvhost);
            // The outer loop repeats after a max-connection back-off, or when the inner loop ends
            // with neither a timeout nor a full server; every other path returns or throws.
            while (true)
            {
                ResetConnectEvent(srvhost);
                // Passed to ConnectedCB as the async state; the callback uses the host string as
                // its dictionary key, so it must be the same text used here.
                List<Object> list = new List<Object>() { srvhost, srvport };
                bool isMaxConnection = false;
                NcLogger.Debug(mb, "while (true)のループ開始");
                // Runs until SetTimeout marks the host, either here after the time budget is spent
                // or in the callback.
                while (!IsConnectTimeout(srvhost))
                {
                    isMaxConnection = false;
                    NcLogger.Debug(mb, "while (!_isConnectTimeout)のループ開始 対象サーバ={0}、対象ポート={1}", srvhost, srvport);
                    // Port 0 is refused at once, outside the try, so it is never retried; the
                    // exception from a previous attempt, if any, is attached.
                    if (srvport == 0)
                    {
                        throw new NcNetworkConnectionException(NcMessage.GetMessage("NNW-1147"), connectException);
                    }
                    try
                    {
                        // A socket object already exists for this host, so no new connection is
                        // made.
                        if (ExistSocket(srvhost))
                        {
                            return;
                        }

                        Socket socket = CreateSocket(srvhost);
                        // Reset after CreateSocket rather than before, because CreateSocket may
                        // have just created the event for a new record.
                        ResetConnectEvent(srvhost);
                        // Starts the asynchronous connect; ConnectedCB later completes it on a
                        // thread-pool thread and signals the event on success.
                        socket.BeginConnect(srvhost, srvport, new AsyncCallback(ConnectedCB), list);
                        NcLogger.Debug(MethodBase.GetCurrentMethod(), "ConnectedCB処理の完了待ちを開始します。");
                        // Waits up to ConnectTimeout milliseconds. ConnectedCB signals only on
                        // success, or on failure after the host is already marked timed out. A
                        // refused connection therefore usually lets this wait run its full length,
                        // and the stored exception is then thrown from the branch below.
                        if (!GetWaiteEvent(srvhost).WaitOne(ntCondition.ConnectTimeout, false))
                        {
                            NcLogger.Debug(MethodBase.GetCurrentMethod(), "ConnectedCB処理の完了待ちがタイムアウトで失敗しました。");
                            // The host is marked timed out first, so a callback that arrives later
                            // returns without touching the record.
                            SetTimeout(srvhost);
                            connectException = GetException(srvhost);
                            session.Exception = connectException;
                            if (connectException != null)
                            {
                                NcLogger.Debug(null, "connectExceptionが存在しています。");
                                NcLogger.WriteException(connectException);
                                throw connectException;
                            }
                            else
                            {
                                return;
                            }

                        }
                        else
                        {
                            NcLogger.Debug(MethodBase.GetCurrentMethod(), "ConnectedCB処理の完了待ちが終了しました。");
                        }

                        // The event was signalled, but an exception may still have been stored by
                        // a callback that ran after a timeout; it becomes the retry cause.
                        connectException = GetException(srvhost);
                        session.Exception = connectException;

                        if (connectException != null)
                        {
                            NcLogger.Debug(MethodBase.GetCurrentMethod(), "ConnectedCBでエラーが発生しました。");
                            retryCause = NcMessage.GetMessage("NNW-1148", connectException.Message);
                        }

                        if (!IsConnectTimeout(srvhost) && connectException == null)
                        {
							NcLogger.Trace(mb, "サーバ機構へ接続しました。");
                            NetUtil.NcTrace(mb, this, "サーバ機構へ接続しました。サーバ名={0}", srvhost);

                            // Buffer sizes are applied only once the connection is up; the receive
                            // buffer is set both through the property and through the socket
                            // option.
                            socket.SendBufferSize = ntCondition.SendSocketBufferSize;
                            socket.ReceiveBufferSize = ntCondition.RecvSocketBufferSize;

                            socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReceiveBuffer, ntCondition.RecvSocketBufferSize);

                            SetupSenderAndReceiver(srvhost, 0);
                            // The server's first message is a header carrying the session ID and a
                            // max-connection flag. ReceiveSessionID waits up to waitTime (policy
                            // default 10000 ms) and throws when nothing is received, which the
                            // generic catch below treats as a retryable failure.
                            List<Object> headerDataList = ReceiveSessionID();

                            if (headerDataList.Count == 0)
                            {
                                //断念
                                NcLogger.Debug(mb, "hederDataList.Count==0");
                                break;
                            }

                            // Unboxing requires the exact stored types, so element 0 must be a
                            // long and element 1 a byte, as ReceiveSessionID adds them.
                            long sessionIDTemp = (long)headerDataList[0];
                            byte maxConditionValue = (byte)headerDataList[1];

                            // A non-zero ID is accepted. It is copied into session.SessionID only
                            // for the base session, so secondary connections leave the session's
                            // ID alone.
                            if (sessionIDTemp != 0)
                            {
                                sessionID = sessionIDTemp;
                                connectedServerHost = srvhost;
                                connectedServerPort = srvport;

                                if (isBaseSession)
                                {
                                    session.SessionID = sessionIDTemp;
                                }

                                NcLogger.Information(mb, "サーバ機構へ接続しました。 {0}:{1} SessionId={2}", srvhost, srvport, sessionID);
                            }
                            else
                            {
                                // Flag 1 means the server has no free connection. The session is
                                // disconnected, and the outer loop sleeps
                                // MaxConnectRetryIntervalTime and tries again until
                                // MaxConnectTimeout has elapsed since the call began. Example: a
                                // 60000 ms limit with a 5000 ms interval allows roughly a dozen
                                // tries, fewer when the connects themselves take time.
                                if (maxConditionValue == (byte)1)
                                {
                                    //最大接続数を超えた場合は、少しSleepしてリトライ
                                    isMaxConnection = true;
                                    try
                                    {
                                        NcLogger.Information(MethodBase.GetCurrentMethod(), "サーバに接続しているコネクションが最大数に達しているので現在の接続を切断します。");
                                        if (this.session != null && !this.session.IsDisconnected)
                                        {
                                            session.Disconnect(false);
                                        }
                                    }
                                    catch (Exception)
                                    {
                                    }
                                    break;
                                }
                                else if (maxConditionValue == (byte)2)
                                {
                                    NcLogger.Warning(MethodBase.GetCurrentMethod(), NcMessage.GetMessage("NNW-1154"));
                                    try
                                    {
                                        if (this.session != null && !this.session.IsDisconnected)
                                        {
                                            session.Disconnect(false);
                                        }
                                    }
                                    catch (Exception)
                                    {
                                    }
                                    throw new NcTenantEndException(NcMessage.GetMessage("NNW-1154"));
                                }
                                else
                                {
                                    NcLogger.Error(mb, "セッションＩＤ取得失敗");
                                    retryCause = NcMessage.GetMessage("NNW-1101");
                                }
                            }
                            try
                            {
                                // withoutCertFlag skips authentication for server components that
                                // connect without it.
                                if (!withoutCertFlag)
                                {
                                    PrepareConnection(subServerActFlag);
                                }
                            }
                            catch(NcRelayException)
                            {
                                NcLogger.Information(MethodBase.GetCurrentMethod(), "サブサーバとの通信のみで処理を行うモードに移行しました。");
                                subServerActFlag = true;
                                if (!withoutCertFlag)
                                {
                                    PrepareConnection(subServerActFlag);
                                }
                            }

                            return;//正常終了
                        }
                        else
                        {
                            // This branch runs after a timeout flag or a stored connect exception.
                            // ConnectedCB has already closed a socket whose connect failed, so on
                            // the next pass ExistSocket is false and a new socket is made. While
                            // elapsed time is under ConnectTimeout the loop sleeps
                            // ConnectRetryIntervalTime; otherwise it marks the timeout and leaves.
                            if (sw.ElapsedMilliseconds < ntCondition.ConnectTimeout)
                            {
                                //サーバ接続のリトライ時にトランザクションのオープンに失敗するTimingを抑止するためにSleepを置く
                                Thread.Sleep(ntCondition.ConnectRetryIntervalTime);
                            }
                            else
                            {
                                retryCause = NcMessage.GetMessage("NNW-1150");
                                NcLogger.Error(mb, "接続がタイムアウトで失敗しました。（Timeout={0}msec) ", ntCondition.ConnectTimeout);
                                SetTimeout(srvhost);
                                break;
                            }
                        }
                    }
                    catch (NcRelayException re)
                    {
                        //サブサーバモードへ移行する場合は呼び出し元にもどってリトライ
                        SetTimeout(srvhost, false);
                        CloseSocket(srvhost, true);
                        throw re;
                    }
                    catch (Exception e)
                    {
                        //リトライしても失敗するメッセージの場合
                        NcLogger.WriteException(e);
                        // An NcException that says it cannot be retried closes everything and is
                        // rethrown at once. Any other exception, including a SocketException, is
                        // retried while time remains.
                        if (e is NcException && !(e as NcException).RetryAbleFlag)
                        {
                            SetTimeout(srvhost, false);
                            CloseSocket(srvhost, true);
                            NcLogger.Error(mb, "リトライ不可な例外が発生したので接続のリトライは実施しません。");
                            throw e;
                        }

                        //前回分のエラーのソケットがCloseされていない可能性があるので、Closeして再接続する
                        CloseSocket(srvhost, true);

                        // The failed socket was closed just above. The same ConnectTimeout budget
                        // as the normal path decides between sleeping before the next try and
                        // marking the host timed out.
                        if (sw.ElapsedMilliseconds < ntCondition.ConnectTimeout)
                        {
                            //サーバ接続のリトライ時にトランザクションのオープンに失敗するTimingを抑止するためにSleepを置く
                            Thread.Sleep(ntCondition.ConnectRetryIntervalTime);
                        }
                        else
                        {
                            NcLogger.Error(mb, "接続がタイムアウトで失敗しました。（Timeout={0}msec) ", ntCondition.ConnectTimeout);
                            SetTimeout(srvhost);
                            break;
                        }
                    }
                } // while brace end 
                NcLogger.Debug(mb, "while (!_isConnectTimeout)のループ終了");
                // Reached after the inner loop ends. The max-connection case is tested first, so a
                // full server is retried even when other flags are set.
                if (isMaxConnection)
                {
                    NcLogger.Debug(mb, "isMaxConnection is true");
                    if (sw.ElapsedMilliseconds < ntCondition.MaxConnectTimeout)
                    {
                        NcLogger.Information(MethodBase.GetCurrentMethod(), "サーバに接続しているコネクションが最大数に達しているのでスリープしてリトライを実施します。");
                        Thread.Sleep(ntCondition.MaxConnectRetryIntervalTime);
                    }
                    else
                    {
                        NcLogger.Error(MethodBase.GetCurrentMethod(), "サーバに接続しているコネクションが最大数に達しており接続できませんでした。");
                        string retCause = NcMessage.GetMessage("NNW-1148", NcMessage.GetMessage("NNW-4036"));
                        throw new NcNetworkConnectionException(retCause);
                    }
                }
                else if (IsConnectTimeout(srvhost))
                {
                    CloseSocket(srvhost, true);
                    NcLogger.Debug(mb, "_isConnectTimeout is true");
                    if (retryCause != null && connectException != null)
                    {
                        NcLogger.Error(mb, "接続に失敗しました。（例外のメッセージ={0} エラーメッセージ={1}) ", ((Exception)connectException).Message, retryCause);
                        throw new NcNetworkConnectionException(retryCause, ((Exception)connectException));
                    }
                    else if (retryCause != null)
                    {
                        NcLogger.Error(mb, "接続に失敗しました。（エラーメッセージ={0}) ", retryCause);
                        throw new NcNetworkConnectionException(retryCause);
                    }
                    else
                    {
                        retryCause = NcMessage.GetMessage("NNW-1148", "");
                        throw new NcNetworkConnectionException(retryCause);
                    }
                }
                // Neither case applies; the outer loop resets the event and tries again.
                NcLogger.Debug(mb, "_isConnectTimeout is false and isMaxConnection is false");
            } // while brace end 
        }

        /// <summary>
        /// サーバ側での最大接続の設定数を超えた場合は、;
        /// </summary>
        /// <returns></returns>
        protected virtual bool ConfirmMaxConnection()
        {
            // Asks the server whether its connection limit is reached, but only when policy
            // MaxConnection is non-zero. The answer is true when the response has no data or its
            // string equals "true", which is Boolean.TrueString lowercased. An error response is
            // only logged before its data is examined.
            StandbyCancel();
            MethodBase mb = MethodBase.GetCurrentMethod();
            if (maxConnection == 0)
            {
                return false;
            }

            NcRequest request = new NcRequest(BaseProcessCode.Protocol,
                BaseOrderCode.ConfirmMaxConnection, null);

            NcResponse response = SendRequestData(request);
            if (response != null && response.IsError())
            {
                NcLogger.Error(mb, "最大接続状態の確認処理に失敗：{0}", response.GetMessage(""));
            }
            if (response.GetData() == null)
            {
                return true;
            }

            if (!(response.GetData() as NcStringData).StringValue.Equals(Boolean.TrueString.ToLower()))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// cliendsocket.begin接続処理に対するコールバック関数
        /// </summary>
        /// <param name="ar">AsyncStatus</param>
        private void ConnectedCB(IAsyncResult ar)
        {
            // Completes the BeginConnect started in ConnectServer. It runs on a thread-pool thread
            // and reports back only through the record's event, exception and timeout fields.
            StandbyCancel();
            MethodBase mb = MethodBase.GetCurrentMethod();
            NetUtil.NcTrace(mb, this, "ConnectedCB start");
            
            // Host and port come from the list built in ConnectServer; the host is the key for
            // every lookup below.
            List<Object> list = (List<Object>)ar.AsyncState;
            String srvhost = (String)list[0];
            int srvport = (int)list[1];

            //接続対象のソケット接続が既にタイムアウトと見なされているなら処理しない
            if (IsConnectTimeout(srvhost))
            {
                return;
            }

            // Fetches the record's current socket, which is the one BeginConnect ran on unless a
            // close path or a newer attempt has replaced it.
            Socket socket = GetSocket(srvhost);

            Exception e = null;

            try
            {
                NcLogger.Trace(mb, "Call ConnectCB()");
                // The socket was cleared meanwhile, so there is nothing to finish and the event is
                // not signalled.
                if (socket == null)
                {
                    return;
                }
                // EndConnect throws when the connection failed, sending control to the catch
                // below.
                socket.EndConnect(ar);
                NcLogger.Information(mb, "Connected From {0}:{1} To {2}:{3}.", LocalAddress, LocalPort, srvhost, srvport);
                // Clears the disconnect guard so that a ForceDisconnect on the new connection is
                // not skipped.
                _disconnecting = false;
                SetConnectEvent(srvhost);

            }
            catch (Exception ex)
            {
                if (NcLogger.ValidTrace())
                {
                    NcLogger.WriteException(ex);
                }
                NcLogger.Trace(mb, "Call ConnectCB(): Error {0} {1}", StringUtil.GetClassName(ex), ex.Message);
                NcLogger.Trace(mb, "Call ConnectCB() srvhost={0}", srvhost);
                // The failure is stored for ConnectServer to read, and the socket is closed
                // without closing the session, because ConnectServer may still retry.
                SetConnectException(ex, srvhost);
                try
                {
                    if (socket != null)
                    {
                        CloseSocket(srvhost, false);
                    }
                }
                catch (Exception)
                {
                }
                // If the host was marked timed out while this callback ran, the event is signalled
                // so the waiter wakes, and the exception is stored again. Otherwise the event
                // stays unsignalled and ConnectServer finds the exception once its own wait
                // expires.
                if (IsConnectTimeout(srvhost))
                {
                    NcLogger.Error(mb, "タイムアウトまでサーバ接続処理を繰り返しましたが、接続が成功しませんでした。");
                    SetConnectEvent(srvhost);
                    SetConnectException(ex, srvhost);
                }
                else
                {
                    e = ex;
                }
            }

            // e is set only in the not-yet-timed-out failure case and decides whether the closing
            // trace line is written.
            if (e != null)
            {
                NcLogger.Trace(mb, "ConnectedCB end");
            }
        }
        /* begin 00712:再接続機能 */
        /// <summary>
        /// サーバに再度ソケット接続処理を試みる処理です。
        /// </summary>
        public void ReconnectServer()
        {
            // Does nothing before the first connect. Otherwise it sends the Disconnecting request,
            // tears down the socket and reconnects to the same host and port, as the base session
            // when MainSessionID is 0 or below.
            if (connectedServerHost == null)
            {
                return;
            }

            StandbyCancel();

            Disconnect(connectedServerHost);
            ConnectServer(connectedServerHost, connectedServerPort, MainSessionID <= 0);

        }

        /// <summary>
        /// サーバに再度ソケット接続処理を試みる処理です。（サーバリストが存在する場合は、サーバリストに定義されたサーバへの接続を行います）
        /// </summary>
        /// <param name="serverListData">サーバリスト</param>
        public void ReconnectServer(ServerListData serverListData)
        {
            StandbyCancel();
            MethodBase mb = MethodBase.GetCurrentMethod();
            if (connectedServerHost == null)
            {
                NcLogger.Debug(mb, "[NcNet] connectedServerHost is null");
                return;
            }

            // Sends the Disconnecting request and tears down the current host. It then reconnects
            // to the HostName of the list entry at srvListIndex only, without the IpvAddress and
            // ConnectName fallbacks of the list-walking overload. The index must be in range, as a
            // successful list connect leaves it.
            Disconnect(connectedServerHost);
            NcLogger.Debug(mb, "[NcNet] {0}番目のサーバへの再接続を開始", serverListData.srvListIndex);
            ConnectServer(serverListData.srvList[serverListData.srvListIndex].HostName, serverListData.srvList[serverListData.srvListIndex].PortNo, MainSessionID <= 0);
        }
        /* end 00712:再接続機能 */

        /// <summary>
        /// 通信中であったとしても、状態を初期化して再接続処理を実行します。
        /// 再接続中にセッションとして永続化しているデータについては、再利用できませんので最初から設定しなおす必要があります。
        /// </summary>
        public void ForceReconnectServer()
        {
            // Forced reconnect that also shuts the socket down before closing it.
            ForceReconnectServer(true);
        }

        protected virtual void ForceReconnectServer(bool isForceShutdown)
        {
            // Skips the Disconnecting request and tears the socket down directly, with a socket
            // shutdown when isForceShutdown is true. It then reconnects to the same host and port,
            // as the base session when MainSessionID is 0 or below. Does nothing before the first
            // connect.
            if (connectedServerHost == null)
            {
                return;
            }
            NcLogger.Warning(MethodBase.GetCurrentMethod(), "強制切断による再接続を実行します。");
            ForceDisconnect(connectedServerHost, 0,isForceShutdown);
            ConnectServer(connectedServerHost, connectedServerPort, MainSessionID <= 0);
        }

        #endregion 接続系 Connect

        #region Member variables protected
        /// <summary>
        /// 受信待ちの初回セッション開始時タイムアウト時間
        /// </summary>
        private int waitTime;

        #region default value
        /// <summary>
        /// パケットを繰り返し送受信するのではなく、外部への入出力と
        /// データの送受信を並行処理で実行しバッファ以下でデータ送受信を
        /// ファイルサイズにかかわらずサイズを抑えて実現するための閾値となるファイルサイズ。ファイルサイズがこのサイズより小さい場合にメモリやディスクへの退避処理でファイルへの入出力処理とデータの送受信処理を疎結合に行う 
        /// </summary>
        private int bunfleSize;
        /// <summary>
        /// パケットを繰り返し送受信するのではなく、外部への入出力と
        /// データの送受信を並行処理で実行しバッファ以下でデータ送受信を
        /// ファイルサイズにかかわらずサイズを抑えて実現するための閾値となるファイルサイズ。ファイルサイズがこのサイズより大きい場合にディスクへの退避処理でファイルへの入出力処理とデータの送受信処理を疎結合に行う 
        /// </summary>
        private int bigFileSize;

        /// <summary>
        /// Set by the constructor for three product IDs and forwarded to
        /// TransFileData.BeforeProcessClientSide for every file transferred.
        /// </summary>
        private bool hopeFlag = false;

        /// <summary>
        /// Kept only through the CertificationInfo property; ReCertification resends it and refuses
        /// to run while it is null. Certification does not store what it sends.
        /// </summary>
        private Dictionary<String, String> certificationInfo = null;
        #endregion
        /// <summary>
        /// 切断処理を行っているかどうか
        /// </summary>
        private bool _disconnecting = false;

        /// <summary>
        /// Policy /Server/RegistServerEvent, default true. It gates the disconnect events in the
        /// request and list methods and the traffic-size notices after each plain request.
        /// </summary>
        private bool registServerEventFlag;
        /// <summary>
        /// NetDrive等のサーバコンポーネントがサーバ接続した際に認証をスキップするためのフラグ
        /// </summary>
        internal bool withoutCertFlag = false;

        #endregion

        #region Disconnected event method

        /// <summary>連続通信中に接続が切断されたことをユーザに通知します。
        /// クライアントDLL内で接続切断後の再接続（ForceReconnectServer等）を実行中の場合は、再接続完了後に接続切断通知を送信します。
        /// Disconnected イベント用のデリゲートメソッドより実行されるメソッドを設定します。（Disconnected イベントで通知されないのは再接続に失敗した場合）
        /// SOAPモードで通信している場合は、このフィールドは無視されます。
        /// </summary>
        public bool IsDisconnectedEvent { get; set; }

        /// <summary>
        /// Invoked by SendRequestData just before it rethrows, in interactive mode with
        /// RealNotification.
        /// </summary>
        private NcDisconnectedHandler _DisconnectedHandler = null;

        /// <summary>連続通信中に接続が切断されたことをユーザに通知する為に利用するデリゲートを返却します。
        /// クライアントDLL内で接続切断後の再接続（ForceReconnectServer等）を実行中の場合は、再接続完了後に接続切断通知を送信します。
        /// Disconnected イベント用のデリゲートメソッドより実行されるメソッドを設定します。（Disconnected イベントで通知されないのは再接続に失敗した場合）
        /// SOAPモードで通信している場合は、このフィールドは無視されます。
        /// </summary>
        public NcDisconnectedHandler DisconnectedHandler
        {
            get { return _DisconnectedHandler; }
            set { _DisconnectedHandler = value; }
        }

        #endregion Disconnected event method

        #region Member variables public

        /// <summary>
        /// セッションID
        /// サーバとのソケット切断時には0を返却します。
        /// </summary>
        public long SessionID
        {
            get
            {
                // Returns the ID from the last successful ConnectServer. It is not cleared here on
                // disconnect, so after a failed reconnect it still holds the previous value.
                return sessionID;
            }
        }

        /// <summary>
        /// The default ActionDecision makes SendRequestDataLogic check the socket before each
        /// socket-mode request and reconnect if it is gone. RealNotification enables the disconnect
        /// handler and events.
        /// </summary>
        private DisconnectedLogicType _DisconnectedLogic = DisconnectedLogicType.ActionDecision;
        /// <summary>サーバと切断された際に処理中の処理を中断して、例外としてユーザに通知する場合にどのように通知するのかを指定する
        /// データ転送中に（発生はじめはタイムアウトとかでデータ送受信で発生したエラー発生時とDisconnectedLogicという名称ですが、処理中に接続が切られた場合も含む）
        /// 通信が切断された場合には、反映的又は擬似的に通信を呼び出したスレッドに例外を通知します。
        /// (SocketApi2.ConnectServers等)
        /// この場合に、データ送受信処理中に処理が中断されてしまうので、サーバとの通信状態をユーザにどのようにして通知する場合に利用します。
        /// DisconnectedNotification: 基本的に反映的(もしくは擬似的）に処理を失敗させること無くユーザにフレームワークが判断し、反映的に通知します。
        /// 例えば、データ送受信中に切断された場合は、データ送受信レベルでリトライを行い再接続し途中から再送する。等
        /// ActionDesition：ユーザプログラムの実施しているアクション（サーバにデータの送受信中、通信開始要求処理中、サーバに対する処理を行っていない休止中）によって動的に切り替わります。（イベント通知機能及び、手動再接続機能を行う場合に指定してください。）
        /// RealNotification：その名の通り、必ず反映的に切断されたことを通知します（従来からの処理と同様の動き）
        /// FictitiousNotification：偽装的に接続切断された旨の通知を行います。サーバは接続が切断されているイメージの動作となりますが、
        /// ドライブ接続が切断されているなどの事象は発生しません。偽装死の結果として、例外が返却されます。
        /// 例外本来の意味合いなどは不明ですが（たとえばサーバではデータ保持期間10秒なので管理者に通知する等）
        /// SOAPモード時の制限事項DisconnectedNotificationとFictitiousNotificationは無効でクライアント内部で利用していない属性です。
        /// </summary>
        public DisconnectedLogicType DisconnectedLogic
        {
            get { return _DisconnectedLogic; }
            set { _DisconnectedLogic = value; }
        }

        /// <summary>セッション認証情報を列挙体として返却します。</summary>
        public Dictionary<String, String> CertificationInfo
        {
            get
            {
                return certificationInfo;
            }

            set
            {
                this.certificationInfo = value;
            }
        }

        /// <summary>セッションの認証処理を実行する。</summary>
        /// <param name="cerInfo">認証用の情報</param>
        /// <returns>認証後の応答</returns>
        public NcResponse Certification(Dictionary<String, String> cerInfo)
        {
            // Sends the authentication dictionary in a Protocol/Certification request through the
            // retrying SendRequestData. The dictionary is not stored for later ReCertification.
            return SendRequestData(new NcRequest(BaseProcessCode.Protocol,
                BaseOrderCode.Certification, new NcStringDictionaryData(cerInfo)));
        }

        /// <summary>セッションの再認証処理を実行する。</summary>
        /// <returns>認証結果</returns>
        public bool ReCertification()
        {
            MethodBase mb = MethodBase.GetCurrentMethod();
            // Resends the stored dictionary. In non-interactive mode a network failure comes back
            // as a failed response, so false covers both rejection and transport errors.
            if (this.certificationInfo == null)
            {
                NcLogger.Error(mb, "セッション認証情報が保持されていないため再認証はできません。");
                return false;
            }
            return SendRequestData(new NcRequest(BaseProcessCode.Protocol, BaseOrderCode.Certification, new NcStringDictionaryData(certificationInfo))).IsSuccess();
        }

        /// <summary>メインになるセッションIDを返却します</summary>
        public long MainSessionID { get; set; }

        /// <summary>
        /// 接続しているコネクション情報を渡す
        /// </summary>
        public ConnectionInfo ConnectedConnectionInfo
        {
            get
            {
                // Builds a new value from the host and port of the last connect attempt, not
                // necessarily of a live connection.
                StandbyCancel();
                return new ConnectionInfo(ConnectedServerHost, ConnectedServerPort);
            }
        }

        /// <summary>通信時のリモートPCのアドレスを返却します。</summary>
        public virtual string RemoteAddress
        {
            get
            {
                // Null when the connected host has no live socket. The cast to IPEndPoint holds
                // because every socket here is created for IPv4 TCP.
                if (!HasSocket(connectedServerHost))
                {
                    return null;
                }
                else
                {
                    return ((IPEndPoint) GetSocket(connectedServerHost).RemoteEndPoint).Address.ToString();
                }
            }
        }

        /// <summary>通信時のリモートPCのポートを返却します。</summary>
        public virtual int RemotePort
        {
            get
            {
                StandbyCancel();
                // 0 when the connected host has no live socket; otherwise the remote port of its
                // socket.
                if (!HasSocket(connectedServerHost))
                {
                    return 0;
                }
                else
                {
                    return ((IPEndPoint) GetSocket(connectedServerHost).RemoteEndPoint).Port;
                }
            }
        }

        /// <summary>
        /// 通信時のローカルPCのアドレスを返却します。
        /// </summary>
        public virtual string LocalAddress
        {
            get
            {
                StandbyCancel();
                // Null when the connected host has no live socket; otherwise the local IPv4
                // address the socket is bound to.
                if (!HasSocket(connectedServerHost))
                {
                    return null;
                }
                else
                {
                    return ((IPEndPoint) GetSocket(connectedServerHost).LocalEndPoint).Address.ToString();
                }
            }
        }

        /// <summary>
        /// 通信時のローカルPCのポート
        /// </summary>
        public virtual int LocalPort
        {
            get
            {
                StandbyCancel();
                // 0 when the connected host has no live socket; otherwise the local port the
                // operating system assigned to the socket.
                if (!HasSocket(connectedServerHost))
                {
                    return 0;
                }
                else
                {
                    return ((IPEndPoint) GetSocket(connectedServerHost).LocalEndPoint).Port;
                }
            }
        }

        /// <summary>
        /// 通信で利用しているネットワークインターフェースの情報を返却します。
        /// IPアドレス、割り当て当アドレス、サブネットマスク等です。
        /// </summary>
        public virtual NetworkInterface GetNetworkInterface()
        {
            StandbyCancel();
            // Null when there is no live socket; otherwise NicInformation resolves the interface
            // used by TargetSocket.
            if (!HasSocket(connectedServerHost))
            {
                return null;
            }
            else
            {
                return NicInformation.GetNetworkInterface(this.TargetSocket);
            }
        }

        /// <summary>
        /// 通信で利用しているネットワークインターフェースの種別を返却します。
        /// </summary>
        public virtual NicInformation.NetworkKind GetNetworkKind()
        {
            StandbyCancel();
            // Falls back to Others when there is no live socket.
            if (this.TargetSocket != null)
            {
                return NicInformation.GetNetworkKind(this.TargetSocket);
            }
            else
            {
                return NicInformation.NetworkKind.Others;
            }
        }

        /// <summary>
        /// 送受信に利用しているノードの実体となるソケットを返却します
        /// </summary>
        public virtual Socket TargetSocket
        {
            get
            {
                StandbyCancel();
                // The connected host's socket, or null unless HasSocket finds it open and
                // connected.
                if (!HasSocket(connectedServerHost))
                {
                    return null;
                }
                else
                {
                    return GetSocket(connectedServerHost);
                }
            }
        }
        #endregion Member variables public

        #region Transmission verb method

        /// <summary>
        /// サーバに切断処理をします。
        /// </summary>
        public virtual void Disconnect(string srvhost)
        {
            MethodBase mb = MethodBase.GetCurrentMethod();
            NcLogger.Debug(mb, "Disconnect start srvhost={0}", srvhost);
            StandbyCancel(srvhost);
            // In socket mode a host without a socket needs no teardown. SOAP mode still goes on,
            // because it has no socket to check.
            if (!isSoap && GetSocket(srvhost) == null)
            {
                NcLogger.Debug(mb, "Disconnect ソケットがnullなのでリターン srvhost={0}", srvhost);
                return;
            }
            try
            {
                // The polite Disconnecting request is sent only in SOAP mode or over a live
                // socket. It goes through SendRequestData, so it waits for transLock and uses the
                // normal retry rules, and any error is only logged.
                if (isSoap || HasSocket(srvhost))
                {
                    NcRequest request = new NcRequest(BaseProcessCode.Protocol,
                        BaseOrderCode.Disconnecting);
                    NcLogger.Information(mb, "切断処理をサーバに依頼 SessionID={0}", sessionID);
                    SendRequestData(request);
                }
            }
            catch (Exception e)
            {
                NcLogger.Warning(mb, "切断時に{0}例外が発生：{1}", StringUtil.GetClassName(e), e.Message);
                NetUtil.TraceWriteException(e);
            }
            // The local teardown runs even if the Disconnecting request failed.
            ForceDisconnect(srvhost, 0);
            NcLogger.Debug(mb, "Disconnect end");
        }

        /// <summary>
        /// 強制的にサーバと切断します。
        /// </summary>
        public virtual void ForceDisconnect(string srvhost)
        {
            // Forced teardown with session ID 0 and without a socket shutdown.
            ForceDisconnect(srvhost, 0);
        }

        /// <summary>
        /// 強制的にサーバと切断します。
        /// </summary>
        public virtual void ForceDisconnect(string srvhost, long sessionId)
        {
            // Forced teardown without a socket shutdown.
            ForceDisconnect(srvhost, sessionId, false);
        }

        /// <summary>
        /// 強制的にサーバと切断します。
        /// </summary>
        public virtual void ForceDisconnect(string srvhost, long sessionId, bool isForceShutdown)
        {
            StandbyCancel(srvhost);
            MethodBase mb = MethodBase.GetCurrentMethod();

            // A call that arrives while another teardown is running, such as one made from a retry
            // path, returns at once. The finally block clears the flag, and ConnectedCB also
            // clears it after a successful connect.
            if (_disconnecting)
            {
                NcLogger.Warning(mb, "Disconnecting...");
                return;
            }
            _disconnecting = true;

            try
            {
                // No socket means nothing to tear down; the finally block still clears the guard.
                if (GetSocket(srvhost) == null)
                {
                    return;
                }

                // The log names connectedServerHost, which can differ from srvhost when a caller
                // tears down another host.
                NcLogger.Information(mb, "ネットワークソケットの切断処理の実行 ({0})", connectedServerHost.ToString());

                // These calls build the sender or receiver if none exists yet, so disposal may act
                // on objects created just now. Each disposal is tried separately, so a failure in
                // one does not stop the other.
                NcNetDataSender sender = GetNdSender(srvhost, sessionId);
                NcNetDataReceiver receiver = GetNdReceiver(srvhost, sessionId);
                try
                {
                    if (sender != null)
                    {
                        sender.Dispose();
                    }
                }
                catch (Exception e)
                {
                    NcLogger.TraceException(e);
                }
                try
                {
                    if (receiver != null)
                    {
                        receiver.Dispose();
                    }
                }
                catch (Exception e)
                {
                    NcLogger.TraceException(e);
                }

                Socket socket = GetSocket(srvhost);
                // The per-host lock is held across shutdown, close and clear. Those methods lock
                // the same object again, which is allowed because a C# lock is re-entrant on the
                // same thread.
                object lockObj = GetSocketLockObj(srvhost);

                if (socket != null)
                {
                    lock (lockObj)
                    {
                        try
                        {
                            NcLogger.Flush();
                            if (isForceShutdown)
                            {
                                ShutdownSocket(srvhost);
                            }
                        }
                        catch (Exception e)
                        {
                            NcLogger.Warning(mb, "強制切断時に{0}例外が発生（無視）：{1}", StringUtil.GetClassName(e), e.Message);
                            NetUtil.TraceWriteException(e);
                        }
                        try
                        {
                            // Also disconnects the session. After a forced shutdown the socket
                            // reference is already cleared, so only the session part does
                            // anything.
                            CloseSocket(srvhost, true);
                        }
                        catch (Exception e)
                        {
                            NcLogger.Warning(mb, "強制切断時に{0}例外が発生（無視）：{1}", StringUtil.GetClassName(e), e.Message);
                            NetUtil.TraceWriteException(e);
                            NcLogger.Flush();
                        }
                        // Runs even if closing failed, so the record is always marked Closed once
                        // teardown reaches this point.
                        ClearTransObject(srvhost);
                        NcLogger.Trace(mb, "ネットワークソケットの切断処理の実行 ({0})が完了", connectedServerHost.ToString());
                    }
                }
            }
            finally
            {
                _disconnecting = false;
            }
        }

        /// <summary>
        /// 送受信を行うノードとなるサーバ（サーバ名もしくは、IPv4アドレス形式を完全に規定したマシン名）を返却します。
        /// </summary>
        public string ConnectedServerHost
        {
            get
            {
                return this.connectedServerHost;
            }
        }

        /// <summary>
        /// 送受信を行うノードとなるサーバ（サーバ名もしくは、IPv4アドレス形式を完全に規定したマシン名）を返します。
        /// </summary>
        public int ConnectedServerPort
        {
            get
            {
                return this.connectedServerPort;
            }
        }

        /// <summary>
        /// 強制中断処理<br/>
        /// 送受信系（ファイル送受信・一括ファイル送受信）に処理を優先します。
        /// このメソッドを呼び出しても、通信終了のデータが未送信の場合には、サーバ側で通信切断が検知できなくなります。
        /// このメソッドを呼び出した際に、ノードエラー・リトライ不可能なエラーが発生した場合には個別メソッドにリトライ不可能エラーが返却されます。
        /// 通信終了データを送信するまでネットワークへの送受信を行うのは強制中断をする前の一つのスレッドのみになります。
        /// 送受信中に強制中断処理実行→ファイル送受信の場合は、リトライを止められる。
        /// → 一括ファイル送受信→強制中断待ちループを追加。
        /// </summary>
        public virtual void DoForcedCancellation()
        {
            // Flags the connected host's sender and receiver for cancellation without taking
            // transLock, so it can interrupt a transfer in progress. The body methods see the
            // receiver's ForcedCancellation state and throw NcNetworkCancelException. It is
            // ignored when the host is disconnected or either object is missing, and every error
            // is swallowed.
            StandbyCancel();
            MethodBase mb = MethodBase.GetCurrentMethod();
            try
            {
                NcNetDataSender sender = GetNdSender(this.connectedServerHost, 0);
                NcNetDataReceiver receiver = GetNdReceiver(this.connectedServerHost);
                NcLogger.Trace(mb, "DoForcedCancellation start");

                if (this.IsDisconnected || sender == null || receiver == null)
                {
                    NcLogger.Information(mb, "Ignore cancel request.");
                    return;
                }
                NcLogger.Information(mb, "Do Forcesd Cancellation.");
                try
                {
                    sender.IsForcedCancellation = true;
                }
                catch (Exception e)
                {
                    NcLogger.Warning(mb, "通信キャンセル依頼時に{0}例外が発生（無視）：{1}", StringUtil.GetClassName(e), e.Message);
                    NetUtil.TraceWriteException(e);
                }
                try
                {
                    receiver.IsForcedCancellation = true;
                }
                catch (Exception e)
                {
                    NcLogger.Warning(mb, "通信キャンセル依頼時に{0}例外が発生（無視）：{1}", StringUtil.GetClassName(e), e.Message);
                    NetUtil.TraceWriteException(e);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>連続通信中に接続が切断されたことをユーザに通知する。
        /// 再接続完了後に通知する、等</summary>
        public bool IsInteractiveMode { get; set; }

        /// <summary>
        /// 通信が接続中であるかどうかを返却します。(リモートPCの切断だけではなく、リモートPCへの接続を試みて失敗した場合も含みます。）
        /// このメソッドは、その時点でのソケットが持っている接続状態情報を返却する為、実通信状態を反映しているものではありません。
        /// </summary>
        public bool IsConnect
        {
            // Recomputed from HasSocket on every read; see HasSocket for what counts as connected.
            get { return HasSocket(connectedServerHost); }
        }

        /// <summary>
        /// 通信が切断済であるのかを返却します。(リモートPCの切断だけではなく、リモートPCへの接続を試みて失敗した場合も含みます。）
        /// このメソッドは、その時点でのソケットが持っている接続状態情報を返却する為、実通信状態を反映しているものではありません。
        /// </summary>
        public bool IsDisconnected
        {
            // Always the negation of IsConnect at the moment of reading.
            get { return !HasSocket(connectedServerHost); }
        }

        /// <summary>
        /// ネットワーク転送のメタ情報を取得します。
        /// </summary>
        public NcTransferControlCondition TransferControlCondition
        {
            get { return ntCondition; }
            set { ntCondition = value; }
        }

        /// <summary>
        /// 転送測定時のデータ格納先
        /// </summary>
        /// <returns></returns>
        public TransmissionRateResultInformation GetTransmissionRateResultInformation()
        {
            // Returns the live instance that later requests keep updating, not a snapshot.
            return transTateInfo;
        }

        public NcResponse SendRequestData(NcRequest request)
        {
            MethodBase mb = MethodBase.GetCurrentMethod();
            // Most network failures are turned into failed responses inside SendRequestDataLogic
            // in non-interactive mode. Exceptions reaching this catch are the ones it rethrows,
            // such as a final disconnect or a non-NcException.
            try
            {
                return SendRequestDataLogic(request);
            }
            catch (Exception e)
            {
                // データ送信中に切断された場合はネットワークのチェックを行いたい
                NetUtil.TraceWriteException(e);

                // Interactive mode with RealNotification and a handler calls the handler and
                // rethrows. Interactive mode otherwise converts the error into an NNW-4037 failure
                // response carrying the exception message. Non-interactive mode rethrows.
                if (IsInteractiveMode)
                {
                    if (DisconnectedLogic == DisconnectedLogicType.RealNotification &&
                        DisconnectedHandler != null)
                    {
                        //動的な切替でサーバと通信できない事の切り分けロジックの変更
                        DisconnectedHandler();
                        throw;
                    }
                    else
                    {
                        NcLogger.Warning(mb, "通信エラーが発生しました。", e.Message);

                        NcResponse response = new NcResponse(false, NcMessage.GetMessage("NNW-4037"));
                        response.AddMessage(e.Message);
                        return response;
                    }
                }
                else
                {
                    throw;
                }
            }
        }

        private NcResponse SendRequestDataLogic(NcRequest request)
        {
            StandbyCancel();
            // The session can ask for a 10-second pause before the next request; the pause happens
            // before transLock is taken, so other threads are not blocked by it.
            if (session.nextRequestSleepFlag)
            {
                Thread.Sleep(10000);
            }
            lock (transLock)
            {
                MethodBase mb = MethodBase.GetCurrentMethod();
                NetUtil.NcTrace(null, this, "SendRequestDataLogic start");
                // One first attempt plus SendRetryCount retries. Example: SendRetryCount 2 gives
                // three attempts with SendRetryWait milliseconds of sleep before each retry.
                int count = ntCondition.SendRetryCount + 1;
                int sleep = ntCondition.SendRetryWait;
                //リモートPCを介さないネットワークに障害が発生した場合は、サーバとの通信切断も監視
                if (DisconnectedLogic == DisconnectedLogicType.ActionDecision && !isSoapByMethod(connectedServerHost))
                {
                    Socket socket = TargetSocket;
                    object socketLockObj = GetSocketLockObj(connectedServerHost);
                    NetUtil.NcTrace(null, this, "SendRequestDataLogic connectedServerHost={0}", connectedServerHost);
                    // The per-host lock is held across the reconnect; the nested locks taken
                    // inside on the same object re-enter on this thread.
                    lock (socketLockObj)
                    {
                        if (socket == null || !socket.Connected)
                        {
                            if (socket == null)
                            {
                                NcLogger.Trace(null, "SendRequestDataLogicでsocketがnullです。");
                            }
                            else if (!socket.Connected)
                            {
                                NcLogger.Trace(null, "SendRequestDataLogicでsocketが接続状態にありません。");
                            }

                            // リモートサーバの切断以外で切断が行われている場合は、ここでネットワークの
                            // 復旧を確認する
                            try
                            {
                                NetUtil.NcTrace(null, this, "SendRequestDataLogic ForceReconnectServer");
                                ForceReconnectServer(false);
                            }
                            catch (Exception e)
                            {
                                NetUtil.TraceWriteException(e);
                                if (IsInteractiveMode)
                                {
                                    throw;
                                }
                                else
                                {
                                    return new NcResponse(false, 999, NcMessage.GetMessage("NNW-4038"/*"ネットワーク復旧の確認に失敗"*/));
                                }
                            }
                        }
                    }
                }
                // Each exception type below decides between retrying after a forced reconnect and
                // failing. A failed reconnect breaks out to the fallback after the loop.
                // Exceptions that are not NcException are not caught here and leave the method.
                for (int i = 0; i < count; i++)
                {
                    try
                    {
                        return SendRequestDataBody(request);
                    }
                    catch (NcNetworkCancelException)
                    {
                        NcLogger.Warning(mb, NcMessage.GetMessage("NNW-1145"));
                        ForceDisconnect(connectedServerHost);
                        if (IsInteractiveMode)
                        {
                            throw;
                        }
                        else
                        {
                            return new NcResponse(false, NcMessage.GetMessage("NNW-1145"));
                        }
                    }
                    catch (NcNetworkProtocolException pe)
                    {
                        NcLogger.WriteException(pe);
                        if (i + 1 < count)
                        {
                            NcLogger.Warning(mb, "通信エラーが発生したため再接続を実行 (NcNetworkProtocolException:{0})", pe.Message);
                            ThreadUtil.Sleep(sleep);
                            try
                            {
                                ForceReconnectServer();
                            }
                            catch (Exception ce)
                            {
                                NcLogger.Warning(mb, "通信エラー後の再接続に失敗しました。 (Exception:{0})", ce.Message);
                                NcLogger.WriteException(ce);
                                break;
                            }
                            continue;
                        }
                        else
                        {
                            if (IsInteractiveMode)
                            {
                                throw;
                            }
                            else
                            {
                                String exceptionMsg = NcMessage.GetMessage("NNW-1149")/*"ネットワーク復旧的に処理を失敗させました。：ＤＬＬの設計者及び開発者でないと入手できないので強制失敗"*/;
                                return new NcResponse(false, exceptionMsg);
                            }
                        }
                    }
                    catch (NcNetworkFileTransferException fe)
                    {
                        NcLogger.WriteException(fe);
                        if (i + 1 < count)
                        {
                            NcLogger.Warning(mb, "通信エラーが発生したため再接続を実行 (NcNetworkFileTransferException:{0})", fe.Message);
                            ThreadUtil.Sleep(sleep);
                            try
                            {
                                ForceReconnectServer();
                            }
                            catch (Exception ce)
                            {
                                NcLogger.Warning(mb, "通信エラー後の再接続に失敗しました。 (Exception:{0})", ce.Message);
                                NcLogger.WriteException(ce);
                                break;
                            }

                            continue;
                        }
                        else
                        {
                            if (IsInteractiveMode)
                            {
                                throw;
                            }
                            else
                            {
                                return new NcResponse(false, NcMessage.GetMessage("NNW-1146", fe.Message)/*"ネットワーク復旧的に処理を失敗させました。（送信要求処理内でのファイル送受信で失敗）："系電文送信では未発生"*/);
                            }
                        }
                    }
                    catch (NcNetworkDisconnectedException de)
                    {
                        NcLogger.WriteException(de);
                        if (i + 1 < count)
                        {
                            NcLogger.Warning(mb, "通信エラーが発生したため再接続を実行 (NcNetworkDisconnectedException:{0})", de.Message);
                            ThreadUtil.Sleep(sleep);
                            try
                            {
                                ForceReconnectServer();
                            }
                            catch (Exception ce)
                            {
                                NcLogger.Warning(mb, "通信エラー後の再接続に失敗しました。 (Exception:{0})", ce.Message);
                                NcLogger.WriteException(ce);
                                break;
                            }
                            continue;
                        }
                        else
                        {
                            if (IsDisconnectedEvent && registServerEventFlag &&
                                            DisconnectedLogic == DisconnectedLogicType.RealNotification)
                            {
                                NetUtil.SendEvent(NeDisconnectedEvent.Handle, NcNoticeMessage.NoticeLevel.Fatal, 0, NcMessage.GetMessage("NNW-4039"/*"ネットワークが切断された可能性があります。"*/));
                            }
                            try
                            {
                                ForceDisconnect(connectedServerHost);
                            }
                            catch (Exception)
                            {
                            }
                            throw de;
                        }
                    }
                    catch (NcTenantEndException te)
                    {
                        return new NcResponse(false, NcMessage.GetMessage("NNW-1154", te.Message));
                    }
                    catch (NcException de)
                    {
                        NcLogger.WriteException(de);

                        if (i + 1 < count)
                        {
                            NcLogger.Warning(mb, "通信エラーが発生したため再接続を実行 (NcException:{0})", de.Message);
                            ThreadUtil.Sleep(sleep);
                            try
                            {
                                ForceReconnectServer();
                            }
                            catch (Exception ce)
                            {
                                NcLogger.Warning(mb, "通信エラー後の再接続に失敗しました。 (Exception:{0})", ce.Message);
                                NcLogger.WriteException(ce);
                                break;
                            }
                            continue;
                        }
                        else
                        {
                            if (IsInteractiveMode)
                            {
                                throw;
                            }
                            else
                            {
                                return new NcResponse(false, NcMessage.GetMessage("NNW-1152", de.Message)/*"ネットワーク理由　エラーにより、処理を失敗させました。"*/);
                            }
                        }
                    }
                }

                // Reached only when a reconnect between attempts failed. Interactive mode throws
                // NNW-4040 and non-interactive mode returns NNW-1151.
                if (IsInteractiveMode)
                {
                    throw new NcNetworkFileTransferException(NcMessage.GetMessage("NNW-4040"/*"ネットワークが切断された可能性があります。"*/));
                }
                else
                {
                    NcLogger.Warning(mb, "通信エラーが発生したため処理を中断");
                    return new NcResponse(false, NcMessage.GetMessage("NNW-1151"));
                }


            }
        }

        internal void ClearFileDataBuffer()
        {
            // In socket mode, drops file data the sender has pre-read into its buffer, under
            // transLock so that no transfer is using it.
            if (!isSoapByMethod(connectedServerHost))
            {
                lock (transLock)
                {
                    GetNdSender(connectedServerHost).ClearReadFileToBuffer();
                }
            }
        }

        /// <summary>
        /// サーバ機構へファイルデータの送信(ファイル一括版) を行います。
        /// </summary>
        /// <param name="ncTransferFileList">ファイルデータ</param>
        /// <returns></returns>
        public NcResponse SendPutFileListRequestData(NcTransferFileList ncTransferFileList)
        {
            NcLogger.Trace(null, "SendPutFileRequestData ファイル一括版　start");
            // Holds transLock for pre-processing, buffering and every retry, so no other exchange
            // runs in between.
            lock (transLock)
            {
                long totFileSize = 0;
                List<TransFileData> transFileDataList = new List<TransFileData>();
                // Builds one upload record per pair using the list-wide options, computes size,
                // hash, attributes, streams and time, and copies them back into the FilePair. The
                // body serializes ncTransferFileList itself, so these copied values are what the
                // server receives.
                foreach (FilePair file in ncTransferFileList.GetTransfeFiles())
                {
                    TransFileData transFileData = new TransFileData(
                        FileTransDirection.Put,
                        file.LocalFile,
                        file.RemoteFile,
                        ncTransferFileList.IsFileDate,
                        ncTransferFileList.IsOverwrite,
                        ncTransferFileList.IsAttribute,
                        ncTransferFileList.IsFileStream,
                        ncTransferFileList.IsAutoCreateDirectory,
                        ncTransferFileList.IsCheckedHash);
                    transFileDataList.Add(transFileData);
                    transFileData.BeforeProcessClientSide(hopeFlag);
                    file.FileSize = transFileData.FileSize; //測定用
                    file.FileHash = transFileData.FileHashString;
                    file.fileAttributes = transFileData.fileAttributes;
                    file.fileStreamDic = transFileData.fileStreamDic;
                    file.lastWriteTime = transFileData.lastWriteTime;
                    // Example: files of 1, 2 and 1.5 MB total 4.5 MB, which is within the 5 MB
                    // default bundle threshold, so they are pre-read into the buffer below.
                    totFileSize += transFileData.FileSize;
                }
                // Buffering and early failure checks apply only in socket mode.
                if (!isSoapByMethod(connectedServerHost))
                {
                    NcNetDataSender sender = GetNdSender(connectedServerHost);

                    //パケットを繰り返し送受信するのではなく、外部への入出力とデータの送受信を並行処理で実行しバッファ以下でデータ送受信をファイルサイズにかかわらずサイズを抑えて実現する
                    if (totFileSize <= bunfleSize)
                    {
                        // A total at or below bunfleSize is read into the sender's buffer ahead of
                        // sending, together with the list's starting file count and callback.
                        sender.ReadFileToBuffer(transFileDataList, totFileSize, ncTransferFileList.startFileCount, ncTransferFileList.calback);
                    }
                    else
                    {
                        // Larger totals skip the buffer. The read-complete event is signalled by
                        // hand so that the body method's wait on it passes at once.
                        sender.ClearReadFileToBuffer();
                        sender.sendState.fileDataReadEvent.Set();
                    }

                    // A cancellation or a read error during pre-reading fails the call before any
                    // request is sent; a read error returns its stack message.
                    if (sender.IsForcedCancellation || sender.sendState.IsForcedCancellation || sender.sendState.readFileException != null)
                    {
                        if (sender.sendState.readFileException != null)
                        {
                            return new NcResponse(false, sender.sendState.readFileException.StackMessage());
                        }
                        else
                        {
                            return new NcResponse(false, NcMessage.GetMessage("NNW-4041"));
                        }
                    }
                }

                // Uses the file-transfer retry settings, not the plain request ones.
                int count = ntCondition.SendFileTransferRetryCount + 1;
                int sleep = ntCondition.SendFileTransferRetryWait;
                for (int i = 0; i < count; i++)
                {
                    try
                    {
                        return SendPutFileListRequestDataBody(transFileDataList, ncTransferFileList, totFileSize);
                    }
                    catch (NcNetworkCancelException)
                    {
                        return new NcResponse(false, NcMessage.GetMessage("NNW-1145"));
                    }
                    catch (NcNetworkProtocolException pe)
                    {
                        // Unlike the other methods, this test is count > 1. Every failure,
                        // including the last, triggers a sleep and ForceReconnectServer, and a
                        // reconnect exception is not caught here and leaves the method. Example:
                        // count 3 means three attempts, each followed by a reconnect, then
                        // NNW-1151 after the loop.
                        if (count > 1)
                        {
                            NcLogger.Warning(null, "{0} 回目：通信エラーが発生したため再接続を実行 ({1}:{2})", i, pe.GetType().Name, pe.Message);
                            ThreadUtil.Sleep(sleep);
                            ForceReconnectServer();
                            continue;
                        }
                        else
                        {
                            return new NcResponse(false, NcMessage.GetMessage("NNW-1149")/*"ネットワーク復旧的に処理を失敗させました。：ＤＬＬの設計者及び開発者でないと入手できないので強制失敗"*/);
                        }
                    }
                    catch (NcNetworkFileTransferException fe)
                    {
                        if (count > 1)
                        {
                            NcLogger.Warning(null, "{0} 回目：通信エラーが発生したため再接続を実行 ({1}:{2})", i, fe.GetType().Name, fe.Message);
                            ThreadUtil.Sleep(sleep);
                            ForceReconnectServer();
                            continue;
                        }
                        else
                        {
                            return new NcResponse(false, NcMessage.GetMessage("NNW-1146", fe.Message)/*"ネットワーク復旧的に処理を失敗させました。（送信要求処理内でのファイル送受信で失敗）："系電文送信では未発生*/);
                        }
                    }
                    catch (NcNetworkDisconnectedException de)
                    {
                        if (count > 1)
                        {
                            NcLogger.Warning(null, "{0} 回目：通信エラーが発生したため再接続を実行 ({1}:{2})", i, de.GetType().Name, de.Message);
                            ThreadUtil.Sleep(sleep);
                            ForceReconnectServer();
                            continue;
                        }
                        else
                        {
                            if (IsDisconnectedEvent && registServerEventFlag &&
                                           DisconnectedLogic == DisconnectedLogicType.RealNotification)
                            {
                                NetUtil.SendEvent(NeDisconnectedEvent.Handle, NcNoticeMessage.NoticeLevel.Fatal, 0, NcMessage.GetMessage("NNW-4039"/*"ネットワークが切断された可能性があります。"*/));
                            }
                            return new NcResponse(false, NcMessage.GetMessage("NNW-1152", de.Message)/*"ネットワーク理由　エラーにより、処理を失敗させました。"*/);
                        }
                    }
                    catch (NcException de)
                    {
                        if (count > 1)
                        {
                            NcLogger.Warning(null, "{0} 回目：通信エラーが発生したため再接続を実行 ({1}:{2})", i, de.GetType().Name, de.Message);
                            ThreadUtil.Sleep(sleep);
                            ForceReconnectServer();
                            continue;
                        }
                        return new NcResponse(false, NcMessage.GetMessage("NNW-1152", de.Message)/*"ネットワーク理由　エラーにより、処理を失敗させました。"*/);
                    }
                    catch (IOException ioe)
                    {
                        //プリンタのキュー等に入らない等一時的なIO関連エラーの場合は、再試行してもかわらないので失敗として終了
                        return new NcResponse(false, NcMessage.GetMessage("NNW-1152", ioe.Message)/*"ネットワーク理由　エラーにより、処理を失敗させました。"*/);
                    }
                }
                // Reached after the last attempt fails in a retrying configuration.
                NcLogger.Warning(null, "再試行全てにおいて通信エラーが発生したため処理を中断");
                return new NcResponse(false, NcMessage.GetMessage("NNW-1151"));
            }
        }

        /// <summary>
        /// 送信要求を行います。
        /// </summary>
        /// <param name="nftData">ファイルデータ</param>
        /// <returns></returns>
        public NcResponse SendPutFileRequestData(TransFileData nftData)
        {
            MethodBase mb = MethodBase.GetCurrentMethod();
            NcLogger.Trace(mb, "SendPutFileRequestData nftData.LocalOriginalFile={0}", nftData.LocalOriginalFile);
            lock (transLock)
            {
                // File checks and buffering run only in socket mode; in SOAP mode the body method
                // is called straight away.
                if (!isSoapByMethod(connectedServerHost))
                {
                    // A path starting with '[' is expanded by NcEnvironment.ExpandMacro; any other
                    // path is used as written. LocalFile is reassigned before every call, so a
                    // retried call expands again.
                    if (nftData.LocalOriginalFile.StartsWith("["))
                    {
                        nftData.LocalFile = NcEnvironment.ExpandMacro(nftData.LocalOriginalFile);
                    }
                    else
                    {
                        nftData.LocalFile = nftData.LocalOriginalFile;
                    }
                    // Computes size and related metadata, which the buffering decision below
                    // needs.
                    nftData.BeforeProcessClientSide(hopeFlag);
                    NcLogger.Trace(mb, "ファイル転送の前処理の実行が終了");
                    NcNetDataSender sender = GetNdSender(connectedServerHost);

                    // Files strictly smaller than bigFileSize are pre-read. Example with the 5 MB
                    // default: a file of exactly 5,242,880 bytes is not pre-read here, while the
                    // list upload buffers totals up to and including that size.
                    if (nftData.FileSize < bigFileSize)
                    {
                        //パケットを繰り返し送受信するのではなく、外部への入出力とデータの送受信を並行処理で実行しバッファ以下でデータ送受信をファイルサイズにかかわらずサイズを抑えて実現する
                        sender.ReadFileToBuffer(nftData.LocalFile, nftData.FileSize);
                    }
                    else
                    {
                        // Large files skip the buffer and the read-complete event is signalled so
                        // that the body does not wait on it.
                        sender.ClearReadFileToBuffer();
                        sender.sendState.fileDataReadEvent.Set();
                    }

                    //ファイルアクセス等を実施してファイルが存在しているか確認する
                    string temp = String.Empty;
                    // Opens and at once closes the local file for a Put, or the remote path for a
                    // Get, to confirm it can be read. NcFileOperationException becomes a failure
                    // response with code -1 and the inner exception's message.
                    try
                    {
                        if (nftData.ftDirection == FileTransDirection.Put)
                        {
                            temp = nftData.LocalFile;
                        }
                        else if (nftData.ftDirection == FileTransDirection.Get)
                        {
                            temp = nftData.RemoteFile;
                        }
                        using (Stream tempStream = FileUtil.OpenReadFileStream(temp))
                        {
                        }
                    }
                    catch (NcFileOperationException ne)
                    {
                        // NcFileOperationExceptionはnewFileExceptionのInnerExceptionに
                        // 発生した例外情報をつめているので、VB.NETでやっていたように、アクセス権例外を上に投げる処理にした
                        // メッセージは、「パスが見つかりません」「ファイルが見つかりません」等
                        System.Exception newFileException = ne.InnerException;
                        NcLogger.Warning(null, "ファイル読込処理で例外が発生しました。ファイル名={0}", temp);
                        NcLogger.WriteException(ne);
                        return new NcResponse(false, -1, newFileException.Message);
                    }
                }

                // Retries follow the same rule as SendRequestDataLogic, except that no exception
                // is rethrown on the last attempt.
                int count = ntCondition.SendFileTransferRetryCount + 1;
                int sleep = ntCondition.SendFileTransferRetryWait;
                for (int i = 0; i < count; i++)
                {
                    try
                    {
                        return SendPutFileRequestDataBody(nftData);
                    }
                    catch (NcNetworkCancelException)
                    {
                        NcLogger.Warning(mb, NcMessage.GetMessage("NNW-1145"));
                        ForceDisconnect(connectedServerHost);
                        return new NcResponse(false, NcMessage.GetMessage("NNW-1145"));
                    }
                    catch (NcNetworkProtocolException pe)
                    {
                        NcLogger.WriteException(pe);

                        if (i + 1 < count)
                        {
                            NcLogger.Warning(mb, "通信エラーが発生したため再接続を実行 (NcNetworkProtocolException:{0})", pe.Message);
                            ThreadUtil.Sleep(sleep);
                            try
                            {
                                ForceReconnectServer();
                            }
                            catch (Exception ce)
                            {
                                NcLogger.Warning(mb, "通信エラー後の再接続に失敗しました。 (Exception:{0})", ce.Message);
                                NcLogger.WriteException(ce);
                                break;
                            }
                            continue;
                        }
                        else
                        {
                            String exceptionMsg = NcMessage.GetMessage("NNW-1149")/*"ネットワーク復旧的に処理を失敗させました。：ＤＬＬの設計者及び開発者でないと入手できないので強制失敗"*/;
                            return new NcResponse(false, exceptionMsg);
                        }
                    }
                    catch (NcNetworkFileTransferException fe)
                    {
                        NcLogger.WriteException(fe);

                        if (i + 1 < count)
                        {
                            NcLogger.Warning(mb, "通信エラーが発生したため再接続を実行 (NcNetworkFileTransferException:{0})", fe.Message);
                            ThreadUtil.Sleep(sleep);
                            try
                            {
                                ForceReconnectServer();
                            }
                            catch (Exception ce)
                            {
                                NcLogger.Warning(mb, "通信エラー後の再接続に失敗しました。 (Exception:{0})", ce.Message);
                                NcLogger.WriteException(ce);
                                break;
                            }

                            continue;
                        }
                        else
                        {
                            return new NcResponse(false, NcMessage.GetMessage("NNW-1146", fe.Message)/*"ネットワーク復旧的に処理を失敗させました。（送信要求処理内でのファイル送受信で失敗）："系電文送信では未発生*/);
                        }

                    }
                    catch (NcNetworkDisconnectedException de)
                    {
                        NcLogger.WriteException(de);

                        if (i + 1 < count)
                        {
                            NcLogger.Warning(mb, "通信エラーが発生したため再接続を実行 (NcNetworkDisconnectedException:{0})", de.Message);
                            ThreadUtil.Sleep(sleep);
                            try
                            {
                                ForceReconnectServer();
                            }
                            catch (Exception ce)
                            {
                                NcLogger.Warning(mb, "通信エラー後の再接続に失敗しました。 (Exception:{0})", ce.Message);
                                NcLogger.WriteException(ce);
                                break;
                            }
                            continue;
                        }
                        else
                        {
                            // On the last attempt the disconnect event text is fixed. The gate
                            // re-reads the policy value instead of using registServerEventFlag and
                            // does not look at DisconnectedLogic.
                            if (this.IsDisconnectedEvent &&
                                NcPolicy.GetValueAsBool("/Server/RegistServerEvent", true))
                            {
                                NetUtil.SendEvent(NeDisconnectedEvent.Handle, NcNoticeMessage.NoticeLevel.Fatal, 0, "ネットワークが切断されました。");
                            }
                            return new NcResponse(false, NcMessage.GetMessage("NNW-1152", de.Message)/*"ネットワーク理由　エラーにより、処理を失敗させました。"*/);
                        }
                    }
                    catch (NcTenantEndException te)
                    {
                        return new NcResponse(false, NcMessage.GetMessage("NNW-1154", te.Message));
                    }
                    catch (NcException de)
                    {
                        NcLogger.WriteException(de);

                        if (i + 1 < count)
                        {
                            NcLogger.Warning(mb, "通信エラーが発生したため再接続を実行 (NcException:{0})", de.Message);
                            ThreadUtil.Sleep(sleep);
                            try
                            {
                                ForceReconnectServer();
                            }
                            catch (Exception ce)
                            {
                                NcLogger.Warning(mb, "通信エラー後の再接続に失敗しました。 (Exception:{0})", ce.Message);
                                NcLogger.WriteException(ce);
                                break;
                            }
                            continue;
                        }
                        else
                        {
                            return new NcResponse(false, NcMessage.GetMessage("NNW-1152", de.Message)/*"ネットワーク理由　エラーにより、処理を失敗させました。"*/);
                        }
                    }
                }
                NcLogger.Warning(mb, "通信エラーが発生したため処理を中断");
                return new NcResponse(false, NcMessage.GetMessage("NNW-1151"));
            }
        }

        /// <summary>
        /// 受信要求を行います。
        /// </summary>
        /// <param name="nftData">ファイルデータ</param>
        /// <param name="updateModuleFlag">アップデートモジュールかどうか</param>
        /// <returns></returns>
        public NcResponse SendGetFileRequestData(TransFileData nftData, bool updateModuleFlag)
        {
            // The whole download, including retries, runs under transLock.
            lock (transLock)
            {
                MethodBase mb = MethodBase.GetCurrentMethod();

                // Same retry settings as uploads. After a successful reconnect each branch resets
                // the file's server-side completion event so that the next attempt does not see
                // the old signal.
                int count = ntCondition.SendFileTransferRetryCount + 1;
                int sleep = ntCondition.SendFileTransferRetryWait;

                for (int i = 0; i < count; i++)
                {
                    try
                    {
                        return SendGetFileRequestDataBody(nftData, updateModuleFlag);
                    }
                    catch (NcNetworkCancelException)
                    {
                        NcLogger.Warning(mb, NcMessage.GetMessage("NNW-1145"));
                        ForceDisconnect(connectedServerHost);
                        return new NcResponse(false, NcMessage.GetMessage("NNW-1145"));
                    }
                    catch (NcNetworkProtocolException pe)
                    {
                        NcLogger.WriteException(pe);

                        if (i + 1 < count)
                        {
                            NcLogger.Warning(mb, "通信エラーが発生したため再接続を実行 (NcNetworkProtocolException:{0})", pe.Message);
                            ThreadUtil.Sleep(sleep);
                            try
                            {
                                ForceReconnectServer();
                            }
                            catch (Exception ce)
                            {
                                NcLogger.Warning(mb, "通信エラー後の再接続に失敗しました。 (Exception:{0})", ce.Message);
                                NcLogger.WriteException(ce);
                                break;
                            }
                            nftData.AfterProcessServerSideEvent.Reset();
                            continue;
                        }
                        else
                        {
                            String exceptionMsg = NcMessage.GetMessage("NNW-1149")/*"ネットワーク復旧的に処理を失敗させました。：ＤＬＬの設計者及び開発者でないと入手できないので強制失敗"*/;
                            return new NcResponse(false, exceptionMsg);
                        }
                    }
                    catch (NcNetworkFileTransferException fe)
                    {
                        NcLogger.WriteException(fe);
                        if (i + 1 < count)
                        {
                            NcLogger.Warning(mb, "通信エラーが発生したため再接続を実行 (NcNetworkFileTransferException:{0})", fe.Message);
                            ThreadUtil.Sleep(sleep);
                            try
                            {
                                ForceReconnectServer();
                            }
                            catch (Exception ce)
                            {
                                NcLogger.Warning(mb, "通信エラー後の再接続に失敗しました。 (Exception:{0})", ce.Message);
                                NcLogger.WriteException(ce);
                                break;
                            }
                            nftData.AfterProcessServerSideEvent.Reset();
                            continue;
                        }
                        else
                        {
                            return new NcResponse(false, NcMessage.GetMessage("NNW-1146", fe.Message)/*"ネットワーク復旧的に処理を失敗させました。（送信要求処理内でのファイル送受信で失敗）："系電文送信では未発生*/);
                        }
                    }
                    catch (NcNetworkDisconnectedException de)
                    {
                        NcLogger.WriteException(de);

                        if (i + 1 < count)
                        {
                            NcLogger.Warning(mb, "通信エラーが発生したため再接続を実行 (NcNetworkDisconnectedException:{0})", de.Message);
                            ThreadUtil.Sleep(sleep);
                            try
                            {
                                ForceReconnectServer();
                            }
                            catch (Exception ce)
                            {
                                NcLogger.Warning(mb, "通信エラー後の再接続に失敗しました。 (Exception:{0})", ce.Message);
                                NcLogger.WriteException(ce);
                                break;
                            }
                            nftData.AfterProcessServerSideEvent.Reset();
                            continue;
                        }
                        else
                        {
                            if (IsDisconnectedEvent &&
                                DisconnectedLogic == DisconnectedLogicType.RealNotification)
                            {
                                NetUtil.SendEvent(NeDisconnectedEvent.Handle, NcNoticeMessage.NoticeLevel.Fatal, 0, NcMessage.GetMessage("NNW-4039"/*"ネットワークが切断された可能性があります。"*/));
                            }
                            return new NcResponse(false, NcMessage.GetMessage("NNW-1152", de.Message)/*"ネットワーク理由　エラーにより、処理を失敗させました。"*/);
                        }
                    }
                    catch (NcTenantEndException te)
                    {
                        return new NcResponse(false, NcMessage.GetMessage("NNW-1154", te.Message));
                    }
                    catch (NcException de)
                    {
                        NcLogger.WriteException(de);
                        if (i + 1 < count)
                        {
                            NcLogger.Warning(mb, "通信エラーが発生したため再接続を実行 (NcException:{0})", de.Message);
                            ThreadUtil.Sleep(sleep);
                            try
                            {
                                ForceReconnectServer();
                            }
                            catch (Exception ce)
                            {
                                NcLogger.Warning(mb, "通信エラー後の再接続に失敗しました。 (Exception:{0})", ce.Message);
                                NcLogger.WriteException(ce);
                                break;
                            }
                            nftData.AfterProcessServerSideEvent.Reset();
                            continue;
                        }
                        else
                        {

                            return new NcResponse(false, NcMessage.GetMessage("NNW-1152", de.Message)/*"ネットワーク理由　エラーにより、処理を失敗させました。"*/);
                        }
                    }
                }

                NcLogger.Warning(mb, "通信エラーが発生したため処理を中断");
                return new NcResponse(false, NcMessage.GetMessage("NNW-1151"));
            }
        }

        /// <summary>
        /// サーバ機構からファイルデータの受信(ファイル一括版) を行います。
        /// </summary>
        /// <param name="ncTransferFileList">ファイルデータ</param>
        /// <returns></returns>
        public NcResponse SendGetFileListRequestData(NcTransferFileList ncTransferFileList)
        {

            // Builds and pre-processes a download record per pair, then sends the caller's
            // ncTransferFileList itself. The retry rule is the count > 1 form used by the list
            // upload, and reconnect exceptions propagate.
            lock (transLock)
            {
                MethodBase mb = MethodBase.GetCurrentMethod();

                int count = ntCondition.SendFileTransferRetryCount + 1;
                int sleep = ntCondition.SendFileTransferRetryWait;

                long totFileSize = 0;
                List<TransFileData> transFileDataList = new List<TransFileData>();
                foreach (FilePair file in ncTransferFileList.GetTransfeFiles())
                {
                    TransFileData transFileData = new TransFileData(
                        FileTransDirection.Get,
                        file.LocalFile,
                        file.RemoteFile,
                        ncTransferFileList.IsFileDate,
                        ncTransferFileList.IsOverwrite,
                        ncTransferFileList.IsAttribute,
                        ncTransferFileList.IsFileStream,
                        ncTransferFileList.IsAutoCreateDirectory,
                        ncTransferFileList.IsCheckedHash);
                    transFileDataList.Add(transFileData);
                    transFileData.BeforeProcessClientSide(hopeFlag);
                    totFileSize += file.FileSize;
                }

                NcNetDataSender sender = GetNdSender(connectedServerHost);

                for (int i = 0; i < count; i++)
                {
                    try
                    {
                        return SendGetFileListRequestDataBody(ncTransferFileList);
                    }
                    catch (NcNetworkCancelException)
                    {
                        return new NcResponse(false, NcMessage.GetMessage("NNW-1145"));
                    }
                    catch (NcNetworkProtocolException pe)
                    {
                        if (count > 1)
                        {
                            NcLogger.Warning(mb, "通信エラーが発生したため再接続を実行 (NcNetworkProtocolException:{0})", pe.Message);
                            ThreadUtil.Sleep(sleep);
                            ForceReconnectServer();
                            continue;
                        }
                        else
                        {
                            String exceptionMsg = NcMessage.GetMessage("NNW-1149")/*"ネットワーク復旧的に処理を失敗させました。：ＤＬＬの設計者及び開発者でないと入手できないので強制失敗"*/;
                            return new NcResponse(false, exceptionMsg);
                        }
                    }
                    catch (NcNetworkFileTransferException fe)
                    {
                        if (count > 1)
                        {
                            NcLogger.Warning(mb, "通信エラーが発生したため再接続を実行 (NcNetworkFileTransferException:{0})", fe.Message);
                            ThreadUtil.Sleep(sleep);
                            ForceReconnectServer();
                            continue;
                        }
                        else
                        {
                            return new NcResponse(false, NcMessage.GetMessage("NNW-1146", fe.Message)/*"ネットワーク復旧的に処理を失敗させました。（送信要求処理内でのファイル送受信で失敗）："系電文送信では未発生*/);
                        }
                    }
                    catch (NcNetworkDisconnectedException de)
                    {
                        if (count > 1)
                        {
                            NcLogger.Warning(mb, "通信エラーが発生したため再接続を実行 (NcNetworkDisconnectedException:{0})", de.Message);
                            ThreadUtil.Sleep(sleep);
                            ForceReconnectServer();
                            continue;
                        }
                        else
                        {
                            if (IsDisconnectedEvent &&
                                DisconnectedLogic == DisconnectedLogicType.RealNotification)
                            {
                                NetUtil.SendEvent(NeDisconnectedEvent.Handle, NcNoticeMessage.NoticeLevel.Fatal, 0, NcMessage.GetMessage("NNW-4039"/*"ネットワークが切断された可能性があります。"*/));
                            }
                            return new NcResponse(false, NcMessage.GetMessage("NNW-1152", de.Message)/*"ネットワーク理由　エラーにより、処理を失敗させました。"*/);
                        }
                    }
                    catch (NcTenantEndException te)
                    {
                        return new NcResponse(false, NcMessage.GetMessage("NNW-1154", te.Message));
                    }
                    catch (NcException de)
                    {
                        if (count > 1)
                        {
                            NcLogger.Warning(mb, "通信エラーが発生したため再接続を実行 (NcException:{0})", de.Message);
                            ThreadUtil.Sleep(sleep);
                            ForceReconnectServer();
                            continue;
                        }
                        else
                        {
                            return new NcResponse(false, NcMessage.GetMessage("NNW-1152", de.Message)/*"ネットワーク理由　エラーにより、処理を失敗させました。"*/);
                        }
                    }
                }

                NcLogger.Warning(mb, "通信エラーが発生したため処理を中断");
                return new NcResponse(false, NcMessage.GetMessage("NNW-1151"));
            }
        }

        /// <summary>
        /// 送信要求処理を実行します。
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        protected virtual NcResponse SendRequestDataBody(NcRequest request)
        {
            StandbyCancel();
            MethodBase mb = MethodBase.GetCurrentMethod();
            NetUtil.NcTrace(mb, this, "サーバ機構へのデータ送信を開始します。[Request={0},{1}]", request.ProcessCode, request.OrderCode);

            // Both objects are fetched for the connected host. A missing sender yields a failure
            // response below, while the receiver is used without a check.
            NcNetDataSender sender = GetNdSender(connectedServerHost);
            NcNetDataReceiver receiver = GetNdReceiver(connectedServerHost);

            transTateInfo.StartMeasurement();

            byte[] requestSerializedBytes = request.Serialization();
            // Reuses the shared header, then sets a fresh request number from the host's counter
            // and the culture ID.
            ncProtocolHeader = NcProtocolHeader.Create(request, requestSerializedBytes.Length, ncProtocolHeader);
            ncProtocolHeader.RequestNo = GetNextRequestNo(connectedServerHost);
            ncProtocolHeader.LCID = LCID;
            // Both the serialized request and the header length count towards the measured send
            // size.
            RecordSendDataSize(requestSerializedBytes.Length);
            RecordSendDataSize(ncProtocolHeader.Length);

            if (sender == null)
            {
                return new NcResponse(false, NcMessage.GetMessage("NNW-4037"));
            }
            sender.SendData(ncProtocolHeader, requestSerializedBytes);
            // The header is reset right after sending so the next message starts from a clean
            // header.
            ncProtocolHeader.Reset();

            // Blocks until the response arrives or the receiver gives up. A cancellation state
            // becomes NcNetworkCancelException and any other non-received state becomes
            // NcNetworkFatalException, which the caller may retry.
            receiver.ReceiveData();
            if (receiver.State == NcNetDataTransferState.ForcedCancellation)
            {
                throw new NcNetworkCancelException();
            }
            if (receiver.State != NcNetDataTransferState.Received)
            {
                NetUtil.NcTrace(mb, this, "受信エラー {0}", receiver.State);
                throw new NcNetworkFatalException(NcMessage.GetMessage("NNW-1007"));
            }

            byte[] recvBytes = receiver.GetReceivedDataBuffer();
            long recvDataLength = receiver.GetReceivedDataSize();
            // The whole response is taken to start at offset 0 of the receive buffer.
            NcResponse ncResponse = (NcResponse) NcResponse.Deserialization(recvBytes, 0);
            RecordRecvDataSize(recvDataLength);

            transTateInfo.StopMeasurement(request);

            // Once either direction passes 1024 bytes of measured traffic, SendNoticeEvent is
            // called. It raises a notice only if the larger thresholds in that method are reached.
            if (transTateInfo.SendDataLength > 1024 || transTateInfo.RecvDataLength > 1024)
            {
                if (registServerEventFlag)
                {
                    SendNoticeEvent(transTateInfo.SendDataLength, transTateInfo.RecvDataLength);
                }
            }

            return ncResponse;
        }

        /// <summary>
        /// サーバ機構へファイルデータの送信を行います。
        /// </summary>
        /// <param name="nftData">ファイルデータ</param>
        /// <returns></returns>
        protected virtual NcResponse SendPutFileRequestDataBody(TransFileData nftData)
        {
            // Uploads one file in three steps: a request with order code 70 carrying the file
            // record, the raw file data under a StartPutFile header, and an EndPutFile request.
            // Each step waits for the server's reply before the next.
            StandbyCancel();
            Util.NcUtilLogger.Trace(null, "NcBaseTransferByClientSide.SendPutFileRequestDataBody start nftData.LocalOriginalFile={0}, nftData.RemoteOriginalFile={1}", nftData.LocalOriginalFile, nftData.RemoteOriginalFile);
            NcNetDataSender sender = GetNdSender(connectedServerHost);
            NcNetDataReceiver receiver = GetNdReceiver(connectedServerHost);
            Util.NcUtilLogger.Trace(null, "サーバ機構へのファイルデータ送信を開始します。ファイル名：{0} ({1})", nftData.LocalFile, nftData.LocalOriginalFile);

            // Waits up to half the send timeout for the pre-read started by
            // SendPutFileRequestData. It has already been signalled by hand when the file skipped
            // the buffer.
            if (!sender.sendState.fileDataReadEvent.WaitOne(GetSendTimeout(), false))
            {
                NcLogger.Error(null, "ファイル送信処理で非同期ファイル読込の終了確認がタイムアウトで失敗しました。");
                if (sender.sendState.readFileException == null)
                {
                    return new NcResponse(false, -1, NcMessage.GetMessage("NNW-4042"/*"バッファへのファイルデータ読み込みのタイムアウト」"*/));
                }
                else
                {
                    return new NcResponse(false, -1, sender.sendState.readFileException.Message);
                }
            }
            if (sender.sendState.readFileException != null)
            {
                NcLogger.Error(null, "ファイル送信処理で非同期ファイル読込が失敗しました。");
                return new NcResponse(false, -1, sender.sendState.readFileException.Message);
            }
            // Ready always reports one file for a single upload.
            ProgressFileTransfer(NcFileTransferProgress.Ready, 1, null, 0);

            transTateInfo.StartMeasurement();
            NcRequest request = new NcRequest(BaseProcessCode.FileTransfer, 70, nftData);
            byte[] requestBytes = request.Serialization();
            Util.NcUtilLogger.Trace(null, "送信リクエストの作成が終了 sendBytes.Length={0}", requestBytes.Length);

            ncProtocolHeader = NcProtocolHeader.Create(request, requestBytes.Length, ncProtocolHeader);
            ncProtocolHeader.RequestNo = GetNextRequestNo(connectedServerHost);
            ncProtocolHeader.LCID = LCID;
            RecordSendDataSize(ncProtocolHeader.TotalDataSize);

            sender.SendData(ncProtocolHeader, requestBytes);

            ncProtocolHeader.Reset();

            receiver.ReceiveData();
            if (receiver.State == NcNetDataTransferState.ForcedCancellation)
            {
                throw new NcNetworkCancelException();
            }
            if (receiver.State != NcNetDataTransferState.Received)
            {
                NetUtil.NcTrace(null, this, "受信エラー {0}", receiver.State);
                throw new NcNetworkFatalException(NcMessage.GetMessage("NNW-1008"));
            }

            byte[] recvBytes = receiver.GetReceivedDataBuffer();
            long recvDataLength = receiver.GetReceivedDataSize();
            NcProtocolHeader recvProtocolHeader = receiver.GetNcProrocolHeader();

            NcResponse ncResponse = (NcResponse) NcResponse.Deserialization(recvBytes, 0);
            RecordRecvDataSize(recvDataLength);

            if (ncResponse.IsError())
            {
                return ncResponse;
            }

            // The file-data header uses the request number from the server's reply instead of the
            // next local number, and takes the session ID from the session. DataSize is the whole
            // file length.
            ncProtocolHeader = CreateProtocolHeader(recvProtocolHeader.RequestNo, BaseProcessCode.FileTransfer, BaseOrderCode.StartPutFile, 0);
            ncProtocolHeader.DataSize = nftData.FileSize;
            ProgressFileTransfer(NcFileTransferProgress.Started, 1, nftData.LocalFile, ncProtocolHeader.DataSize);

            // A false return is turned into a failure response, not an exception, so the caller's
            // retry loop does not retry it.
            if (!sender.SendFile(ncProtocolHeader, nftData.LocalFile))
            {
                NcLogger.Debug(null, "実ファイルの実際の送信処理が失敗したので理由を問いあわせを実施");
                ncProtocolHeader.Reset();
                return new NcResponse(false, 0, NcMessage.GetMessage("NNW-1153"));
            }

            RecordSendDataSize(ncProtocolHeader.TotalDataSize);

            // No new receive happens here; the state from the last reply is checked again after
            // the file send.
            if (receiver.State != NcNetDataTransferState.Received)
            {
                NetUtil.NcTrace(null, this, "受信エラー {0}", receiver.State);
                throw new NcNetworkFatalException(NcMessage.GetMessage("NNW-1153", receiver.State));
            }

            ncProtocolHeader.Reset();


            // The closing request gets its own request number.
            request = new NcRequest(BaseProcessCode.FileTransfer, BaseOrderCode.EndPutFile);
            requestBytes = request.Serialization();
            ncProtocolHeader = NcProtocolHeader.Create(request, requestBytes.Length, ncProtocolHeader);
            ncProtocolHeader.RequestNo = GetNextRequestNo(connectedServerHost);
            ncProtocolHeader.LCID = LCID;
            sender.SendData(ncProtocolHeader, requestBytes);
            RecordSendDataSize(ncProtocolHeader.TotalDataSize);

            receiver.ReceiveData();
            ncProtocolHeader.Reset();
            if (receiver.State == NcNetDataTransferState.ForcedCancellation)
            {
                throw new NcNetworkCancelException();
            }
            if (receiver.State != NcNetDataTransferState.Received)
            {
                NetUtil.NcTrace(null, this, "受信エラー {0}", receiver.State);
                throw new NcNetworkFatalException(NcMessage.GetMessage("NNW-1009"));
            }

            recvBytes = receiver.GetReceivedDataBuffer();
            recvDataLength = receiver.GetReceivedDataSize();
            recvProtocolHeader = receiver.GetNcProrocolHeader();

            ncResponse = (NcResponse) NcResponse.Deserialization(recvBytes, 0);

            RecordRecvDataSize(recvDataLength);

            // On success the client-side post-processing runs; if it throws, the response is
            // replaced with a failure.
            if (ncResponse.IsSuccess())
            {
                try
                {
                    nftData.AfterProcessClientSide();
                    NcLogger.Information(null, "[PutFile] \"{0}\" -> \"{1}\"", nftData.LocalOriginalFile, nftData.RemoteOriginalFile);
                }
                catch (Exception e)
                {
                    NcLogger.Error(null, "ファイル送信失敗：{0} {1}", StringUtil.GetClassName(e), e.Message);
                    ncResponse = new NcResponse(false, 0, NcMessage.GetMessage("")); //"送信したファイルの書き込みに失敗しました。
                }
            }
            else
            {
                nftData.CleanGarbage();
                //プリンタのキューに記録できないエラーの場合、例外として扱う
                if (ncResponse.GetMessage("").IndexOf("ディスクに十分な空き領域がありません") >= 0
                    || ncResponse.GetMessage("").IndexOf("There is not enough space on the disk.") >= 0)
                {
                    // A server message containing the disk-full text, in Japanese or English,
                    // becomes an IOException. SendPutFileRequestData does not catch IOException,
                    // so it reaches that method's caller, while the list upload turns it into a
                    // failure response.
                    throw new System.IO.IOException(ncResponse.GetMessage(""));
                }
                NcLogger.Error(null, "ファイル送信で失敗：{0}", ncResponse.GetMessage(""));
                throw new NcNetworkFileTransferException(ncResponse.GetMessage(""));
            }

            // Measurement stops with the EndPutFile request as its subject.
            transTateInfo.StopMeasurement(request);

            ProgressFileTransfer(NcFileTransferProgress.Finished, 1, nftData.LocalFile, 0);

            return ncResponse;


        }

        /// <summary>
        /// サーバ機構へファイルデータの送信(ファイル一括版)を行います。
        /// </summary>
        /// <param name="nftDataList">ファイルデータリスト</param>
        /// <returns></returns>
        protected virtual NcResponse SendPutFileListRequestDataBody(List<TransFileData> nftDataList, NcTransferFileList ncTransferFileList, long totalFileSize)
        {
            try
            {
                // An empty list returns a default-constructed response before any wait or network
                // traffic.
                if (nftDataList.Count == 0)
                {
                    return new NcResponse();
                }

                NcNetDataSender sender = GetNdSender(connectedServerHost);
                NcNetDataReceiver receiver = GetNdReceiver(connectedServerHost);
                NetUtil.NcTrace(null, this, "サーバ機構へのファイルデータ(複数一括)送信を開始します");

                // Waits for the pre-read started in SendPutFileListRequestData, or passes at once
                // when the total skipped the buffer.
                if (!sender.sendState.fileDataReadEvent.WaitOne(GetSendTimeout(), false))
                {
                    NcLogger.Error(null, "ファイル送信処理で非同期ファイル読込の終了確認がタイムアウトで失敗しました。");
                    if (sender.sendState.readFileException == null)
                    {
                        return new NcResponse(false, -1, NcMessage.GetMessage("NNW-4042"/*"バッファへのファイルデータ読み込みのタイムアウト」"*/));
                    }
                    else
                    {
                        return new NcResponse(false, -1, sender.sendState.readFileException.Message);
                    }
                }
                if (sender.sendState.readFileException != null)
                {
                    NcLogger.Error(null, "ファイル送信処理で非同期ファイル読込が失敗しました。");
                    return new NcResponse(false, -1, sender.sendState.readFileException.Message);
                }
                ProgressFileTransfer(NcFileTransferProgress.Ready, 1, null, 0);

                transTateInfo.StartMeasurement();

                // Order code 71 carries the whole list, including the sizes and hashes copied back
                // into each FilePair earlier.
                NcRequest request = new NcRequest(BaseProcessCode.FileTransfer,
                    71, ncTransferFileList);
                byte[] sendBytes = request.Serialization();
                ncProtocolHeader = NcProtocolHeader.Create(request, sendBytes.Length, ncProtocolHeader);
                ncProtocolHeader.RequestNo = GetNextRequestNo(connectedServerHost);
                ncProtocolHeader.LCID = LCID;
                RecordSendDataSize(ncProtocolHeader.TotalDataSize);

                sender.SendData(ncProtocolHeader, sendBytes);

                ncProtocolHeader.Reset();

                receiver.ReceiveData();
                if (receiver.State == NcNetDataTransferState.ForcedCancellation)
                {
                    Util.NcUtilLogger.Trace(null, "ForcedCancellation");
                    throw new NcNetworkCancelException();
                }
                if (receiver.State != NcNetDataTransferState.Received)
                {
                    NetUtil.NcTrace(null, this, "受信エラー {0}", receiver.State);
                    throw new NcNetworkFatalException(NcMessage.GetMessage("NNW-1008"));
                }

                byte[] recvBytes = receiver.GetReceivedDataBuffer();
                long recvDataLength = receiver.GetReceivedDataSize();
                NcProtocolHeader recvProtocolHeader = receiver.GetNcProrocolHeader();

                NcResponse ncResponse = (NcResponse)NcResponse.Deserialization(recvBytes, 0);
                RecordRecvDataSize(recvDataLength);

                if (ncResponse.IsError())
                {
                    NcLogger.Error(null, "ファイル送信を開始するデータの送信が失敗 エラーメッセージ={0}",ncResponse.GetMessage(String.Empty));
                    return ncResponse;
                }

                ncProtocolHeader = CreateProtocolHeader(recvProtocolHeader.RequestNo,
                    BaseProcessCode.FileTransfer, BaseOrderCode.StartPutFile, 0);
                // The file-data header announces the total size of all files, which SendFiles then
                // streams in one go.
                ncProtocolHeader.DataSize = totalFileSize;
                ProgressFileTransfer(NcFileTransferProgress.Started, 1, nftDataList[0].LocalFile, ncProtocolHeader.DataSize);

                sender.SendFiles(ncProtocolHeader, nftDataList, totalFileSize);

                RecordSendDataSize(ncProtocolHeader.TotalDataSize);

                if (receiver.State != NcNetDataTransferState.Received)
                {
                    NetUtil.NcTrace(null, this, "受信エラー {0}", receiver.State);
                    throw new NcNetworkFatalException(NcMessage.GetMessage("NNW-1153", receiver.State));
                }

                ncProtocolHeader.Reset();

                request = new NcRequest(BaseProcessCode.FileTransfer, BaseOrderCode.EndPutFile);
                sendBytes = request.Serialization();
                ncProtocolHeader = NcProtocolHeader.Create(request, sendBytes.Length, ncProtocolHeader);
                ncProtocolHeader.RequestNo = GetNextRequestNo(connectedServerHost);
                ncProtocolHeader.LCID = LCID;
                sender.SendData(ncProtocolHeader, sendBytes);
                RecordSendDataSize(ncProtocolHeader.TotalDataSize);

                receiver.ReceiveData();
                ncProtocolHeader.Reset();
                if (receiver.State == NcNetDataTransferState.ForcedCancellation)
                {
                    throw new NcNetworkCancelException();
                }
                if (receiver.State != NcNetDataTransferState.Received)
                {
                    NetUtil.NcTrace(null, this, "受信エラー {0}", receiver.State);
                    throw new NcNetworkFatalException(NcMessage.GetMessage("NNW-1009"));
                }

                recvBytes = receiver.GetReceivedDataBuffer();
                recvDataLength = receiver.GetReceivedDataSize();
                recvProtocolHeader = receiver.GetNcProrocolHeader();

                ncResponse = (NcResponse)NcResponse.Deserialization(recvBytes, 0);

                RecordRecvDataSize(recvDataLength);

                // Post-processing runs file by file; the first exception stops the loop and turns
                // the result into a failure, leaving files already processed as they are.
                if (ncResponse.IsSuccess())
                {
                    try
                    {
                        foreach (TransFileData nftData in nftDataList)
                        {
                            nftData.AfterProcessClientSide();
                            NcLogger.Information(null, "[PutFile] \"{0}\" -> \"{1}\"", nftData.LocalOriginalFile, nftData.RemoteOriginalFile);
                        }

                    }
                    catch (Exception e)
                    {
                        NcLogger.Error(null, "ファイル送信失敗：{0} {1}", StringUtil.GetClassName(e), e.Message);
                        ncResponse = new NcResponse(false, 0, NcMessage.GetMessage(""));
                    }
                }
                else
                {
                    // Every file's leftovers are cleaned before the disk-full test and the
                    // exception below.
                    foreach (TransFileData nftData in nftDataList)
                    {
                        nftData.CleanGarbage();
                    }
                    //プリンタのキューに記録できないエラーの場合、例外として扱う
                    if (ncResponse.GetMessage("").IndexOf("ディスクに十分な空き領域がありません") >= 0
                        || ncResponse.GetMessage("").IndexOf("There is not enough space on the disk.") >= 0)
                    {
                        throw new System.IO.IOException(ncResponse.GetMessage(""));
                    }
                    NcLogger.Error(null, "ファイル送信で失敗：{0}", ncResponse.GetMessage(""));
                    throw new NcNetworkFileTransferException(ncResponse.GetMessage(""));
                }

                transTateInfo.StopMeasurement(request);

                ProgressFileTransfer(NcFileTransferProgress.Finished, 1, nftDataList[0].LocalFile, 0);

                return ncResponse;
            }
            catch (Exception e)
            {
                // Every exception from the steps above is logged and rethrown for the caller's
                // retry logic.
                NcLogger.WriteException(e);
                throw e;
            }
        }

        /// <summary>
        /// 送受信処理のうちタイムアウトの時間を算出する
        /// </summary>
        /// <returns>送受信処理のうちタイムアウトの時間</returns>
        private int GetSendTimeout()
        {
            // Half of the send timeout, taken from the session's conditions first, then this
            // object's, then policy with a 120000 ms default. Example: a SendTimeout of 30000 ms
            // gives a 15000 ms wait.
            if (this.session != null)
            {
                return this.session.TransferControlCondition.SendTimeout / 2;
            }
            else if (ntCondition != null)
            {
                return ntCondition.SendTimeout / 2;
            }
            else
            {
                return NcPolicy.GetValueAsInt("/Communication/ToServer/SendTimeou", 120000) / 2;
            }
        }

        /// <summary>
        /// サーバ機構からファイルデータの受信を行います。
        /// </summary>
        /// <param name="nftData">ファイルデータ</param>
        /// <param name="updateModuleFlag">アップデートモジュールかどうか</param>
        /// <returns></returns>
        protected virtual NcResponse SendGetFileRequestDataBody(TransFileData nftData, bool updateModuleFlag)
        {
            // Downloads one file. An order-80 request, or order 90 for an update module, returns
            // the file's metadata. The data is then received asynchronously while this thread
            // waits on the file's completion event, and an EndGetFile exchange closes the
            // transfer.
            StandbyCancel();
            MethodBase mb = MethodBase.GetCurrentMethod();
            NcNetDataSender sender = GetNdSender(connectedServerHost);
            NcNetDataReceiver receiver = GetNdReceiver(connectedServerHost);

            // Pre-processing runs on each attempt, including retries.
            nftData.BeforeProcessClientSide(hopeFlag);
            NetUtil.Trace(mb, this, "(SOAP)サーバ機構からファイルデータの受信を開始します。ローカルファイル名：{0} ({1})、リモートファイル名:{2}({3})", nftData.LocalFile, nftData.LocalOriginalFile, nftData.RemoteFile == null ? string.Empty :nftData.RemoteFile, nftData.RemoteOriginalFile == null ? string.Empty : nftData.RemoteOriginalFile);

            NcRequest request = null;
            if (!updateModuleFlag)
            {
                request = new NcRequest(BaseProcessCode.FileTransfer, 80, nftData);
            }
            else
            {
                request = new NcRequest(BaseProcessCode.FileTransfer, 90, nftData);
            }
            ProgressFileTransfer(NcFileTransferProgress.Ready, 1, null, 0);

            transTateInfo.StartMeasurement();

            byte[] requestBytes = request.Serialization();
            ncProtocolHeader = NcProtocolHeader.Create(request, requestBytes.Length, ncProtocolHeader);
            ncProtocolHeader.RequestNo = GetNextRequestNo(connectedServerHost);
            ncProtocolHeader.LCID = LCID;
            RecordSendDataSize(ncProtocolHeader.TotalDataSize);

            sender.SendData(ncProtocolHeader, requestBytes);
            ncProtocolHeader.Reset();

            receiver.ReceiveData();
            if (receiver.State == NcNetDataTransferState.ForcedCancellation)
            {
                throw new NcNetworkCancelException();
            }
            if (receiver.State != NcNetDataTransferState.Received)
            {
                NetUtil.NcTrace(mb, this, "受信エラー {0}", receiver.State);
                throw new NcNetworkFatalException(NcMessage.GetMessage("NNW-1010"));
            }

            byte[] recvBytes = receiver.GetReceivedDataBuffer();
            long recvDataLength = receiver.GetReceivedDataSize();

            NcResponse ncResponse = (NcResponse) NcResponse.Deserialization(recvBytes, 0);

            // An error reply returns before the received size is recorded.
            if (ncResponse.IsError())
            {
                return ncResponse;
            }
            RecordRecvDataSize(recvDataLength);
            // The server's file record is merged into the caller's record before the data arrives.
            TransFileData transFileData = (TransFileData) ncResponse.GetData();

            nftData.SetTransDataFrom(transFileData);
            // The size reported at Started is the size of the metadata reply, not of the file.
            ProgressFileTransfer(NcFileTransferProgress.Started, 1, nftData.LocalFile, recvDataLength);

            //ここでnftData.AfterProcessServerSideEventをリセットしておかないと、受信完全完了前にシグナル状態となっており、指定したファイルパスに実ファイルが存在しない場合がある
            ResetSyncFileTransCtrlEvent(connectedServerHost);

            nftData.TransferTargetOriginalFilePath = nftData.LocalFile;

            // Starts the receive in the background. ReceiveFileDataCB is given this object as its
            // state and signals the host's transfer event when done.
            receiver.ReceiveFileAsync(ReceiveFileDataCB, this, nftData);

            // Up to CountOfPacketReceiveTimeout waits (default 30) of RecvTimeout each on the
            // file's completion event. After each missed wait, the transfer is aborted only if no
            // packet has arrived for longer than RecvTimeout. Example: RecvTimeout 60000 ms and 30
            // waits allow about 30 minutes while data keeps flowing. Running out of waits goes on
            // to the state checks below.
            for (int loopCount = NcPolicy.GetValueAsInt("/Server/CountOfPacketReceiveTimeout", 30), i = 0; i < loopCount; i++)
            {
                if (nftData.AfterProcessServerSideEvent.WaitOne(ntCondition.RecvTimeout, false))
                {
                    break;
                }
                NetUtil.NcTrace(null, this, "ファイル受信: Timeout発生[{0}] ({1},{2})", i, receiver.ReceiveState.GetPacketWaittingTime(), ntCondition.RecvTimeout);
                if (receiver.ReceiveState.GetPacketWaittingTime() > ntCondition.RecvTimeout)
                {
                    nftData.DeleteTransferTempFile();
                    throw new NcNetworkFileTransferException(NcMessage.GetMessage("NNW-4043"));
                }
            }
            // A failure in server-side post-processing deletes the temporary file and returns code
            // 100 with its message.
            if (nftData.AfterProcessServerSideErrorFlag)
            {
                nftData.DeleteTransferTempFile();
                return new NcResponse(false, 100, nftData.AfterProcessServerSideErrorMsg);

            }
            // Records the data size from the file's header.
            RecordRecvDataSize(receiver.GetNcProrocolHeader().DataSize);

            if (receiver.State == NcNetDataTransferState.ForcedCancellation)
            {
                throw new NcNetworkCancelException();
            }
            if (receiver.State != NcNetDataTransferState.Received)
            {
                NetUtil.NcTrace(null, this, "受信エラー {0}", receiver.State);
                throw new NcNetworkFatalException(NcMessage.GetMessage("NNW-1011"));
            }

            #region 通信終了応答の受信

            // The EndGetFile exchange decides final success; a failure cleans leftovers and
            // throws, which the caller may retry.
            ncResponse = SendEndGetFileRequest();
            if (ncResponse.IsSuccess())
            {
                NcLogger.Information(null, "[GetFile] \"{0}\" <- \"{1}\"", nftData.LocalOriginalFile, nftData.RemoteOriginalFile);
            }
            else
            {
                nftData.CleanGarbage();
                NcLogger.Error(mb, "ファイル受信で失敗：{0}", ncResponse.GetMessage(""));
                throw new NcNetworkFileTransferException(ncResponse.GetMessage(""));
            }

            #endregion

            ProgressFileTransfer(NcFileTransferProgress.Finished, 1, nftData.LocalFile, 0);

            transTateInfo.StopMeasurement(request);

            return ncResponse;
        }

        /// <summary>
        /// サーバ機構からファイルデータの受信(ファイル一括版) を行います。
        /// </summary>
        /// <param name="ncTransferFileList">ファイルデータ</param>
        /// <returns></returns>
        protected virtual NcResponse SendGetFileListRequestDataBody(NcTransferFileList ncTransferFileList)
        {
            // Downloads several files: an order-81 request returns the server's file list, the
            // files are received asynchronously into a shared completion record, and an EndGetFile
            // exchange closes the transfer.
            StandbyCancel();
            MethodBase mb = MethodBase.GetCurrentMethod();
            NetUtil.NcTrace(mb, this, "[SendGetFileListRequestDataBody] start");
            NetUtil.NcTrace(mb, this, "SendGetFileListRequestDataBody ncTransferFileList.GetTransfeFiles().Count = {0}", ncTransferFileList.GetTransfeFiles().Count);
            NcNetDataSender sender = GetNdSender(connectedServerHost);
            NcNetDataReceiver receiver = GetNdReceiver(connectedServerHost);
            NetUtil.NcTrace(mb, this, "サーバ機構からファイルデータの受信(一括)を開始します。");

            NcRequest request = new NcRequest(BaseProcessCode.FileTransfer, 81, ncTransferFileList);
            ProgressFileTransfer(NcFileTransferProgress.Ready, 1, null, 0);

            transTateInfo.StartMeasurement();

            byte[] requestBytes = request.Serialization();
            ncProtocolHeader = NcProtocolHeader.Create(request, requestBytes.Length, ncProtocolHeader);
            ncProtocolHeader.RequestNo = GetNextRequestNo(connectedServerHost);
            ncProtocolHeader.LCID = LCID;

            RecordSendDataSize(ncProtocolHeader.TotalDataSize);

            NetUtil.NcTrace(mb, this, "サーバからファイルを取得するための情報を取得する処理を開始");
            sender.SendData(ncProtocolHeader, requestBytes);
            NetUtil.NcTrace(mb, this, "サーバからファイルを取得するための情報を取得する処理のリクエスト送信が終了");
            ncProtocolHeader.Reset();

            NetUtil.NcTrace(mb, this, "サーバからファイルを取得するための情報を取得する処理のリクエスト送信に対応するレスポンスの取得開始");
            receiver.ReceiveData();
            if (receiver.State == NcNetDataTransferState.ForcedCancellation)
            {
                throw new NcNetworkCancelException();
            }
            if (receiver.State != NcNetDataTransferState.Received)
            {
                NcLogger.Error(mb, "受信エラー {0}", receiver.State);
                throw new NcNetworkFatalException(NcMessage.GetMessage("NNW-1010"));
            }

            byte[] recvBytes = receiver.GetReceivedDataBuffer();
            long recvDataLength = receiver.GetReceivedDataSize();

            NcResponse ncResponse = (NcResponse)NcResponse.Deserialization(recvBytes, 0);
            NetUtil.NcTrace(mb, this, "サーバからファイルを取得するための情報を取得する処理のリクエスト送信に対応するレスポンスの取得終了");
            if (ncResponse.IsError())
            {
                NcLogger.Error(mb, "サーバからファイルを取得するための情報を取得する処理のリクエストに対応するレスポンスにエラー({0})が含まれます。", ncResponse.GetMessage(String.Empty));
                return ncResponse;
            }

            RecordRecvDataSize(recvDataLength);

            TransFileData transFileData = new TransFileData();
            // The server's list is used for receiving, but the transfer options come from the
            // caller's request and are copied onto it.
            NcTransferFileList ncTransferFileListFromSrv = (NcTransferFileList)ncResponse.GetData();
            ncTransferFileListFromSrv.IsFileDate = ncTransferFileList.IsFileDate;
            ncTransferFileListFromSrv.IsOverwrite = ncTransferFileList.IsOverwrite;
            ncTransferFileListFromSrv.IsAttribute = ncTransferFileList.IsAttribute;
            ncTransferFileListFromSrv.IsFileStream = ncTransferFileList.IsFileStream;
            ncTransferFileListFromSrv.IsAutoCreateDirectory = ncTransferFileList.IsAutoCreateDirectory;
            ncTransferFileListFromSrv.IsCheckedHash = ncTransferFileList.IsCheckedHash;
            NetUtil.NcTrace(mb, this, "サーバから送信されたファイル情報へのキャストが成功");

            if (NcLogger.ValidDebug() && ncTransferFileListFromSrv.GetTransfeFiles() == null)
            {
                NcLogger.Error(mb, "サーバから送信されたファイル情報 ncTransferFileListFromSrv.GetTransfeFiles()がnullです。");
            }
            // Indexes the first file, so the server's list must not be empty.
            ProgressFileTransfer(NcFileTransferProgress.Started, 1, ncTransferFileListFromSrv.GetTransfeFiles()[0].LocalFile, recvDataLength);

            //ここでnftData.AfterProcessServerSideEventをリセットしておかないと、受信完全完了前にシグナル状態となっており、指定したファイルパスに実ファイルが存在しない場合がある
            ResetSyncFileTransCtrlEvent(connectedServerHost);

            NetUtil.NcTrace(mb, this, "実際のファイルの受信処理を開始");
            receiver.ReceiveFilesAsync(ReceiveFileDataNotSetEventCB, this, ncTransferFileListFromSrv, transFileData);

            // Same wait rule as the single download but with half of RecvTimeout per wait.
            // Example: RecvTimeout 60000 ms and 30 waits give up to 15 minutes of waiting while
            // packets arrive; the idle-time abort still compares against the full RecvTimeout.
            for (int loopCount = NcPolicy.GetValueAsInt("/Server/CountOfPacketReceiveTimeout", 30), i = 0; i < loopCount; i++)
            {
                if (transFileData.AfterProcessServerSideEvent.WaitOne(ntCondition.RecvTimeout / 2, false))
                {
                    break;
                }
                NetUtil.NcTrace(mb, this, "ファイル受信: Timeout発生[{0}] ({1},{2})", i, receiver.ReceiveState.GetPacketWaittingTime(), ntCondition.RecvTimeout);
                if (receiver.ReceiveState.GetPacketWaittingTime() > ntCondition.RecvTimeout)
                {
                    throw new NcNetworkFileTransferException(NcMessage.GetMessage("NNW-4043"));
                }
            }

            // A server-side post-processing failure returns code 100 without deleting files.
            if (transFileData.AfterProcessServerSideErrorFlag)
            {
                return new NcResponse(false, 100, transFileData.AfterProcessServerSideErrorMsg);

            }
            NetUtil.NcTrace(mb, this, "実際のファイルの受信処理を終了");

            RecordRecvDataSize(receiver.GetNcProrocolHeader().DataSize);

            if (receiver.State == NcNetDataTransferState.ForcedCancellation)
            {
                throw new NcNetworkCancelException();
            }
            if (receiver.State != NcNetDataTransferState.Received)
            {
                NetUtil.NcTrace(mb, this, "受信エラー {0}", receiver.State);
                throw new NcNetworkFatalException(NcMessage.GetMessage("NNW-1011"));
            }

            ncResponse = SendEndGetFileRequest();
            if (ncResponse.IsSuccess())
            {
                // Logs the pairs the caller asked for, not the server's list.
                foreach (FilePair file in ncTransferFileList.GetTransfeFiles())
                {
                    NcLogger.Information(mb, "[GetFile] \"{0}\" <- \"{1}\"", file.LocalFile, file.RemoteFile);
                }
            }
            else
            {
                transFileData.CleanGarbage();
                NcLogger.Error(mb, "ファイル受信で失敗：{0}", ncResponse.GetMessage(""));
                throw new NcNetworkFileTransferException(ncResponse.GetMessage(""));
            }


            ProgressFileTransfer(NcFileTransferProgress.Finished, 1, transFileData.LocalFile, 0);

            transTateInfo.StopMeasurement(request);

            return ncResponse;
        }

        /// <summary>
        /// サーバにファイル転送終了を通知します。
        /// </summary>
        /// <returns></returns>
        private NcResponse SendEndGetFileRequest()
        {
            // Sends the EndGetFile request and returns the server's reply. The received size is
            // not recorded here, and the header is reset after the reply is read.
            StandbyCancel();
            NcNetDataSender sender = GetNdSender(connectedServerHost);
            NcNetDataReceiver receiver = GetNdReceiver(connectedServerHost);
            NcRequest request = new NcRequest(BaseProcessCode.FileTransfer, BaseOrderCode.EndGetFile);

            byte[] requestBytes = request.Serialization();
            ncProtocolHeader = NcProtocolHeader.Create(request, requestBytes.Length, ncProtocolHeader);
            ncProtocolHeader.RequestNo = GetNextRequestNo(connectedServerHost);
            ncProtocolHeader.LCID = LCID;
            sender.SendData(ncProtocolHeader, requestBytes);
            RecordSendDataSize(ncProtocolHeader.TotalDataSize);

            receiver.ReceiveData();
            if (receiver.State == NcNetDataTransferState.ForcedCancellation)
            {
                throw new NcNetworkCancelException();
            }
            if (receiver.State != NcNetDataTransferState.Received)
            {
                NetUtil.NcTrace(null, this, "受信エラー {0}", receiver.State);
                throw new NcNetworkFatalException(NcMessage.GetMessage("NNW-1011"));
            }

            byte[] recvBytes = receiver.GetReceivedDataBuffer();
            long recvDataLength = receiver.GetReceivedDataSize();
            NcResponse ncResponse = (NcResponse) NcResponse.Deserialization(recvBytes, 0);

            ncProtocolHeader.Reset();

            return ncResponse;
        }

        /// <summary>
        /// 受信終了通知を行います。
        /// </summary>
        /// <param name="args"></param>
        protected void ReceiveFileDataCB(Object args)
        {
            // Runs on the receiver's thread when a file receive ends. args is the transfer object
            // passed as the state, and its transfer event for connectedServerHost is signalled.
            StandbyCancel();
            MethodBase mb = MethodBase.GetCurrentMethod();
            NcBaseTransferByClientSide obj = (NcBaseTransferByClientSide) args;
            NcNetDataReceiver receiver = obj.GetNdReceiver(connectedServerHost);
            NetUtil.NcTrace(mb, this, "ファイルデータの受信完了({0})", receiver.State);
            obj.SetSyncFileTransCtrlEvent(connectedServerHost);
        }

        protected void ReceiveFileDataNotSetEventCB(Object args)
        {
            // Same signal as ReceiveFileDataCB without the sleep-timer reset; the list download
            // passes this one.
            MethodBase mb = MethodBase.GetCurrentMethod();
            NcBaseTransferByClientSide obj = (NcBaseTransferByClientSide) args;
            NcNetDataReceiver receiver = obj.GetNdReceiver(connectedServerHost);
            NetUtil.NcTrace(mb, this, "ファイルデータの受信完了({0})", receiver.State);
            obj.SetSyncFileTransCtrlEvent(connectedServerHost);
        }

        #endregion Transmission verb method

        #region Progress event method

        /// <summary>
        /// Set by SetNcTransferProgressHandler and called by ProgressTransfer when not null.
        /// </summary>
        private NcTransferProgressHandler progressTransMethod;

        /// <summary>
        /// When null, ProgressFileTransfer, FtProgressCB and the timer all stay quiet.
        /// </summary>
        protected NcFileTransferProgressHandler progressFileTransMethod;

        /// <summary>
        /// rocessMethodを設定する
        /// </summary>
        /// <param name="handler">rocessMethod</param>
        public void SetNcTransferProgressHandler(NcTransferProgressHandler handler)
        {
            progressTransMethod = handler;
        }

        /// <summary>
        /// rocessMethodを設定する
        /// </summary>
        /// <param name="handler">rocessMethod</param>
        public virtual void SetNcFileTransferProgressHandler(NcFileTransferProgressHandler handler)
        {
            // Wires the byte-count callback into the sender and receiver that exist now for the
            // connected host, or removes it when handler is null. Both must be obtainable, since
            // the results are used without a check. Objects built later, for example after a
            // reconnect, are not wired until this is called again.
            progressFileTransMethod = handler;
            if (handler == null)
            {
                NcNetDataReceiver receiver = GetNdReceiver(connectedServerHost);
                receiver.SetFtProgress(null);
                NcNetDataSender sender = GetNdSender(connectedServerHost);
                sender.SetFtProgress(null);
            }
            else
            {
                NcNetDataReceiver receiver = GetNdReceiver(connectedServerHost);
                receiver.SetFtProgress(FtProgressCB);
                NcNetDataSender sender = GetNdSender(connectedServerHost);
                sender.SetFtProgress(FtProgressCB);
            }
        }

        /// <summary>
        /// 転送の進捗を通知する
        /// </summary>
        private void ProgressTransfer(NcTransferProgress p)
        {
            // Does nothing when no handler is set.
            if (progressTransMethod == null)
            {
                return;
            }
            progressTransMethod(p);
        }

        /// <summary>
        /// ファイル転送の進捗を通知する（送受信）
        /// </summary>
        protected void ProgressFileTransfer(NcFileTransferProgress p, int fileNum, String fileName, long transSize)
        {
            // Keeps the state the timer reads. Ready stores the file count; Started stores the
            // name, clears the byte count and starts the timer; Finished clears the name and stops
            // the timer. Each call is then forwarded to the handler.
            if (progressFileTransMethod == null)
            {
                return;
            }

            switch (p)
            {
                case NcFileTransferProgress.Ready:
                    currentTotalFiles = fileNum;
                    currentFileName = null;
                    currentFileNum = 0;
                    break;

                case NcFileTransferProgress.Started:
                    currentFileName = fileName;
                    currentFileNum = fileNum;
                    StartAsyncProgressTimer();
                    currentTransSize = 0;
                    break;

                case NcFileTransferProgress.Finished:
                    currentFileName = null;
                    currentFileNum = 0;
                    StoptAsyncProgressTimer();
                    break;
            }

            progressFileTransMethod(p, fileNum, fileName, transSize);
        }

        /// <summary>
        /// Set at Ready; not read elsewhere in this file.
        /// </summary>
        private int currentTotalFiles; // 現在の合計ファイル数

        /// <summary>
        /// Reported with each Transit event; 0 outside a transfer.
        /// </summary>
        private int currentFileNum; // 現在のファイルの番号

        /// <summary>
        /// Non-null only between Started and Finished, which is what lets the timer send Transit
        /// events.
        /// </summary>
        private String currentFileName; // 現在のファイル名

        /// <summary>
        /// Called by the sender or receiver with the running byte count; it only stores the value,
        /// and the timer reports it.
        /// </summary>
        private void FtProgressCB(long transSize)
        {
            if (progressFileTransMethod == null)
            {
                return;
            }

            currentTransSize = transSize; // タイマによる進捗通知で使う値を保持しておく
        }

        /// <summary>
        /// Zeroed at Started and overwritten by FtProgressCB; reported by the timer.
        /// </summary>
        protected long currentTransSize;
        /// <summary>
        /// Created on the first Started and reused afterwards.
        /// </summary>
        private Timer asyncProgressTimer; // 非同期ファイル転送進捗通知用のタイマオブジェクト

        // 非同期ファイル転送進捗通知用のタイマの開始
        private void StartAsyncProgressTimer()
        {
            // The first tick comes after 100 ms and later ticks every ProgressSamplingInterval
            // milliseconds; an existing timer is restarted with the same settings.
            if (asyncProgressTimer == null)
            {
                asyncProgressTimer = new Timer(CbAsyncProgressTimer, null, 100, ntCondition.ProgressSamplingInterval);
            }
            else
            {
                asyncProgressTimer.Change(100, ntCondition.ProgressSamplingInterval);
            }
        }

        // 非同期ファイル転送進捗通知用のタイマオブジェクトのコールバック関数
        private void CbAsyncProgressTimer(Object state)
        {
            // Ticks outside a transfer, when no file name is set, send nothing.
            if (currentFileName == null)
            {
                return;
            }

            progressFileTransMethod(NcFileTransferProgress.Transit, currentFileNum, currentFileName, currentTransSize);
        }

        // 非同期ファイル転送進捗通知用のタイマの停止
        private void StoptAsyncProgressTimer()
        {
            // Change(-1, -1) disables the timer. It requires the timer to exist, which a preceding
            // Started guarantees.
            asyncProgressTimer.Change(-1, -1);
        }

        #endregion Progress event method

        #region 接続処理時の初期化系 Connection initialize

        // サーバに接続する処理を切り出してメソッド化
        protected void PrepareConnection(bool subServerActFlag)
        {
            // Records sub-server mode on the session and, unless this instance is a notification
            // transport, authenticates through the session. A relay exception from authentication
            // propagates to ConnectServer, which retries in sub-server mode.
            StandbyCancel();
            MethodBase mb = MethodBase.GetCurrentMethod();
            NcLogger.Trace(mb, "PrepareConnection開始");

            if (session != null)
            {
                session.SubserverActFlag = subServerActFlag;
                if (!(this is NcNotificationTransferByClientSide))
                {
                    NcLogger.Debug(mb, "認証処理を実行します。");
                    session.Certification();
                }
            }
            NcLogger.Trace(mb, "PrepareConnection終了");
        }

        /// <summary>
        ///  接続元の情報をサーバに通知する
        /// </summary>
        /// <param name="name">ホスト名</param>
        /// <param name="id">ドライブID</param>
        public void SendMyInfo(string name, int id)
        {
            // Reports this client's partner details, including both session IDs, through the
            // retrying SendRequestData; an error reply is only logged.
            StandbyCancel();
            MethodBase mb = MethodBase.GetCurrentMethod();
            NcLogger.Trace(mb, "SendMyInfo MainSessionID={0}", MainSessionID);
            NcStringDictionaryData ncjsd = NcConnectedPartnerInfo.GetMyPartnerInfo(sessionID, MainSessionID, name, id);
            NcRequest nc = new NcRequest(BaseProcessCode.Protocol,
                BaseOrderCode.ReportPartnerInfo, ncjsd);
            NcResponse response = SendRequestData(nc);
            if (response.IsError())
            {
                NcLogger.Error(mb, "接続初期化処理に失敗：{0}", response.GetMessage(""));
            }
        }

        /// <summary>
        /// サーバについてSessionIDを受信する
        /// </summary>
        /// <returns>SessionIDとMAXCONチェック結果</returns>
        protected List<Object> ReceiveSessionID()
        {
            // Waits up to waitTime for the server's first message and fails with
            // NcNetworkFatalException if none arrives. It returns the header's session ID as a
            // long and its max-connection flag, in that order, and also stores the ID in the
            // receiver's state.
            StandbyCancel();
            MethodBase mb = MethodBase.GetCurrentMethod();
            NcNetDataReceiver receiver = GetNdReceiver(connectedServerHost);

            receiver.ReceiveData(waitTime);
            if (receiver.State != NcNetDataTransferState.Received)
            {
                NetUtil.NcTrace(mb, this, "受信エラー {0}", receiver.State);
                throw new NcNetworkFatalException(NcMessage.GetMessage("NNW-1012"));
            }

            List<Object> list = new List<Object>();
            NcProtocolHeader protocolHeader = receiver.GetNcProrocolHeader();
            long result = protocolHeader.SessionID;
            receiver.ReceiveState.SessionId = result;
            list.Add(result);
            list.Add(protocolHeader.MaxConFlag);
            return list;
        }

        #endregion 接続処理時の初期化系 Connection initialize

        #region 内部的に利用する処理系 private protected

        /// <summary>
        /// プロトコルヘッダ情報を作成
        /// </summary>
        /// <param name="reqno">リクエスト番号</param>
        /// <param name="prcode">処理コード</param>
        /// <param name="order">命令コード</param>
        /// <param name="sc">スキーマコード</param>
        /// <returns></returns>
        protected NcProtocolHeader CreateProtocolHeader(long reqno, BaseProcessCode prcode, BaseOrderCode order, int sc)
        {
            // Rebuilds the shared header with the given request, process and order codes, taking
            // the session ID from the session rather than from this object's sessionID field.
            ncProtocolHeader = NcProtocolHeader.Create(reqno, (int) prcode, (int) order, sc, ncProtocolHeader);
            ncProtocolHeader.SessionID = session.SessionID;
            return ncProtocolHeader;
        }

        /// <summary>
        /// 送信データサイズを記録
        /// </summary>
        /// <param name="siz"></param>
        protected void RecordSendDataSize(long siz)
        {
            // Adds to the running send total kept in the measurement object.
            transTateInfo.SendDataLength += siz;
        }

        /// <summary>
        /// 受信データサイズを記録
        /// </summary>
        /// <param name="siz"></param>
        protected void RecordRecvDataSize(long siz)
        {
            // Adds to the running receive total kept in the measurement object.
            transTateInfo.RecvDataLength += siz;
        }

        /// <summary>
        /// イベント通知を発行
        /// </summary>
        /// <param name="send"></param>
        /// <param name="recv"></param>
        protected void SendNoticeEvent(long send, long recv)
        {
            // Picks a notice message from the byte totals. The receive checks run after the send
            // checks, so a large receive overrides a large send. Example: send 200,000 and receive
            // 2,000,000 choose NNW-1100. When neither total passes 102,400 no notice is raised.
            String msg = null;

            if (102400 < send && send < 1024000)
            {
                msg = NcMessage.GetMessage("NNW-1097");
            }
            else if (1024000 < send)
            {
                msg = NcMessage.GetMessage("NNW-1098");
            }

            if (102400 < recv && recv < 1024000)
            {
                msg = NcMessage.GetMessage("NNW-1099");
            }
            else if (1024000 < recv)
            {
                msg = NcMessage.GetMessage("NNW-1100");
            }

            if (msg != null)
            {
                if (registServerEventFlag)
                {
                    // Raised as an internal notice at Warn level, and only while event
                    // registration is enabled.
                    NetUtil.SendInternalNoticeEvent(NcNoticeMessage.NoticeLevel.Warn, 2012, msg);
                }
            }
        }

        #endregion 内部的に利用する処理系 private protected
    }
}
