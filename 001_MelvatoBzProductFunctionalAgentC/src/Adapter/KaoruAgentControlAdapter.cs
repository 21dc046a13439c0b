/*
 * Base adapter for Kaoru agents. On its own it refuses both script runs and commands; it also
 * carries KaoruClient, which the versioned subclasses use for the wire exchange. A KaoruClient
 * connects in its constructor. Callers then check IsConnect, call SendCommand, RecvCommand and,
 * for status replies, AnalyzeStandardRecvString, and finish with Close. Failing steps store an
 * ErrorMessage, and send, receive and an NG status also close the socket themselves.
 */
using System;
using System.Text;
using System.Reflection;
using System.Net.Sockets;
using System.IO;

using Melvato.Common;
using Melvato.Util;
using Melvato.Net;
using Melvato.BzProduct.Common;

namespace Melvato.BzProduct.Functional.AgentController.Adapter
{
    /// <summary>
    /// 薫エージェント制御 アダプター
    /// </summary>
    public class KaoruAgentControlAdapter : AgentControlAdapter
    {
        /// <summary>
        /// Poll wait in microseconds: 50,000 µs is 50 ms per pass of the receive loop, which sets
        /// the scale of its retry counters.
        /// </summary>
        private const int POLL_MICRO_SEC = 50 * 1000;

        #region アダプター固有クラス名
        /// <summary>
        /// 薫固有のクラス名を返す。
        /// </summary>
        /// <returns>固有文字列</returns>
        protected override string GetAdapterName()
        {
            return "Kaoru";
        }
        #endregion

        #region 送信処理
        /// <summary>
        /// Plain Kaoru agents get no script support; MCN-8093 is returned without connecting.
        /// </summary>
        public override NcResponse RunScript(AgentControlProcessor acp, AgentRequest agreq, AgentInfo aginfo)
        {
            return new NcResponse(false, NcMessage.GetMessage("MCN-8093"));
        }

        /// <summary>
        /// Kaoru80AgentControlAdapter overrides this; this base class and Kaoru60 answer with
        /// MCN-8095.
        /// </summary>
        public override NcResponse Send(AgentControlProcessor acp, AgentRequest agreq, AgentInfo aginfo, ConnectionInfo cninfo)
        {
            return new NcResponse(false, NcMessage.GetMessage("MCN-8095"));
        }

        #endregion

        #region 薫クライアント通信用
        protected class KaoruClient
        {
            /// <summary>
            /// Host name kept only for log lines, so they can still name the host after
            /// TargetClient has been released.
            /// </summary>
            private string connectName = null;

            /// <summary>
            /// クライアントからの受信文字列
            /// </summary>
            public string ResultMessage { get; set; }

            /// <summary>
            /// エラーメッセージ
            /// </summary>
            public string ErrorMessage { get; set; }

            /// <summary>
            /// TCPｸﾗｲｱﾝﾄ
            /// </summary>
            public TcpClient TargetClient { get; set; }

            /// <summary>
            /// 接続済みフラグ
            /// </summary>
            public bool IsConnect { get; set; }

            /// <summary>
            /// 対象のソケット
            /// </summary>
            public Socket TargetSocket
            {
                get
                {
                    if (this.TargetClient != null)
                    {
                        return this.TargetClient.Client;
                    }
                    return null;
                }
            }

            /// <summary>
            /// 接続クラス
            /// </summary>
            public KaoruClient(AgentControlAdapter adp, AgentRequest agreq, AgentInfo aginfo, ConnectionInfo cninfo)
            {
                MethodBase method = System.Reflection.MethodBase.GetCurrentMethod();

                // Set before the try so the failure log can name the host.
                this.connectName = cninfo.HostName;

                try
                {
                    // ログを残す
                    adp.LoggingConnect(method, aginfo, cninfo);

                    // This TcpClient constructor connects at once and throws if the host cannot be
                    // resolved or reached; the catch turns that into IsConnect false.
                    this.TargetClient = new TcpClient(cninfo.HostName, cninfo.PortNo);
                    // Limits of 60,000 ms apply to each blocking socket send and receive.
                    this.TargetClient.SendTimeout = 1000 * 60;
                    this.TargetClient.ReceiveTimeout = 1000 * 60;
                    this.IsConnect = true;
                }
                catch (Exception ex)
                {
                    NcLogger.Error(method, "[KaoruAgent] 接続: {0}: {1}", this.connectName, ex.Message);
                    // Callers return this fixed text; the exception message is only logged.
                    this.ErrorMessage = "指定されたコンピュータに接続できません。";
                    this.IsConnect = false;
                }
            }

            /// <summary>
            /// 切断する
            /// </summary>
            public void Close()
            {
                MethodBase method = System.Reflection.MethodBase.GetCurrentMethod();

                // Close can be called repeatedly: after the first call TargetClient is null, so
                // later calls return at once and TargetSocket yields null.
                try
                {
                    // 既に切断済みの場合は何もしない。
                    if (this.TargetClient == null)
                    {
                        return;
                    }

                    NcLogger.Trace(method, "[KaoruAgent] 切断: {0}", this.connectName);
                    this.TargetClient.Close();
                    this.TargetClient = null;
                    this.IsConnect = false;
                }
                catch (Exception ex)
                {
                    NcLogger.Error(MethodBase.GetCurrentMethod(), "[KaoruAgent] 終了エラー: {0}: {1}", this.connectName, ex.Message);
                }
            }

            /// <summary>
            /// Any exception while formatting, encoding or sending is logged and replaced by a
            /// fixed ErrorMessage, and the connection is closed, so callers only see false.
            /// </summary>
            public bool SendCommand(string cmdFormat, params object[] args)
            {
                MethodBase method = MethodBase.GetCurrentMethod();

                try
                {
                    if (this.SendCommandBody(cmdFormat, args) == true)
                    {
                        return true;
                    }

                    this.Close();
                    return false;
                }
                catch (Exception ex)
                {
                    NcLogger.Error(MethodBase.GetCurrentMethod(), "[KaoruAgent] 命令送信エラー: {0}: {1}", this.connectName, ex.Message);
                    NcLogger.WriteException(ex);
                    this.ErrorMessage = "送信に失敗しました。";
                    this.Close();
                    return false;
                }
            }

            private bool SendCommandBody(string cmdFormat, params object[] args)
            {
                MethodBase method = MethodBase.GetCurrentMethod();

                StringBuilder buff = new StringBuilder(cmdFormat.Length * 2);
                buff.AppendFormat(cmdFormat, args);
                buff.Append("\n");

                // The exchange is Shift_JIS in both directions; RecvCommandBody decodes with the
                // same encoding.
                byte[] sendbytes = Encoding.GetEncoding("Shift_JIS").GetBytes(buff.ToString());

                int sentpos = 0;
                // Socket.Send may accept fewer bytes than offered, so the loop resumes at sentpos
                // until every byte is sent. The appended newline guarantees a non-empty buffer for
                // the first pass.
                do
                {
                    sentpos += this.TargetSocket.Send(sendbytes, sentpos, sendbytes.Length - sentpos, SocketFlags.None);
                } while (sentpos < sendbytes.Length);

                if (NcLogger.ValidDebug() == true)
                {
                    NcLogger.Debug(method, "[KaoruAgent] {0}: 送信データ: {1}", this.connectName, buff);
                }

                return true;
            }

            /// <summary>
            /// Same wrapping as SendCommand: false means the socket has been closed and
            /// ErrorMessage has been set.
            /// </summary>
            public bool RecvCommand()
            {
                MethodBase method = System.Reflection.MethodBase.GetCurrentMethod();
                try
                {
                    if (this.RecvCommandBody() == true)
                    {
                        return true;
                    }

                    this.Close();
                    return false;
                }
                catch (Exception ex)
                {
                    NcLogger.Error(MethodBase.GetCurrentMethod(), "[AgCtrl] 命令受信エラー: {0}: {1}", this.connectName, ex.Message);
                    NcLogger.WriteException(ex);
                    this.ErrorMessage = "受信に失敗しました。";
                    this.Close();
                    return false;
                }
            }

            /// <summary>
            /// The reply counts as complete when the agent goes quiet, not when _END_ or a length
            /// is seen. readretry counts idle passes and is cleared whenever bytes arrive;
            /// pollretry drives an overall 30-second check. Bytes are collected in a MemoryStream
            /// and decoded only at the end.
            /// </summary>
            private bool RecvCommandBody()
            {
                MethodBase method = MethodBase.GetCurrentMethod();

                int pollretry = 0;
                int readretry = 0;
                DateTime starttime = DateTime.Now;

                #region 受信処理
                int readsize = 512;
                byte[] recvbytes = new byte[readsize];
                int totalrecvsize = 0;

                MemoryStream ms = new MemoryStream(1024 * 1);
                this.ResultMessage = null;

                while (true)
                {
                    int requstsize = 0;
                    // Poll reports readable when data is waiting and also when the peer has
                    // closed, which is why Available can be 0 in the branch below.
                    if (this.TargetSocket.Poll(POLL_MICRO_SEC, SelectMode.SelectRead) == true)
                    {
                        int cansize = this.TargetSocket.Available;
                        if (cansize <= 0)
                        {
                            // Poll成功時に実際にはデータが無い。
                            ThreadUtil.Sleep(100);
                            // Each empty pass sleeps 100 ms; after 41 of them, about 4 s, the loop
                            // ends and whatever was read is used.
                            readretry++;
                            if (readretry > 40)
                            {
                                break;
                            }
                        }
                        else
                        {
                            // 読み込みサイズ決定
                            if (cansize < readsize)
                            {
                                // At most 512 bytes are read per pass: with 1,300 bytes available,
                                // the passes read 512, 512 and 276.
                                requstsize = cansize;
                            }
                            else
                            {
                                requstsize = readsize;
                            }

                            // 受信
                            int recvsize = this.TargetSocket.Receive(recvbytes, 0, requstsize, SocketFlags.None);
                            // A zero-byte Receive changes nothing, so the idle counters keep
                            // running toward a break.
                            if (recvsize > 0)
                            {
                                // 取得できたらパケット受信をリセットする。
                                ms.Write(recvbytes, 0, recvsize);
                                totalrecvsize += recvsize;
                                readretry = 0;
                                pollretry = 0;
                            }
                        }
                    }
                    else
                    {
                        // A Poll that times out costs 50 ms, and 61 in a row (about 3 s of
                        // silence) end the loop. The counter is shared with the empty-read branch
                        // above, so mixed idle passes add up.
                        readretry++;
                        if (readretry > 3 * 20)
                        {
                            break;
                        }
                        // 3Sec
                    }

                    // 一定回数ごとに全体経過時間を確認し、30秒以上はタイムアウト
                    pollretry++;
                    // Received data resets pollretry, so the clock is read only after a run of
                    // passes without data; a timeout discards anything already read.
                    if (pollretry > 10)
                    {
                        if ((DateTime.Now - starttime).TotalMilliseconds > 30 * 1000)
                        {
                            this.ErrorMessage = "Timeoutが発生しました。";
                            ms.Close();
                            return false;
                        }
                        pollretry = 0;
                    }
                }
                #endregion

                NcLogger.Debug(method, "[KaoruAgent] {0}: Read {1} byte ({2})", this.connectName, ms.Position, ms.Length);

                // Position equals the bytes written, since the stream is only appended to; zero
                // means the loop ended on silence with nothing read.
                if (ms.Position <= 0)
                {
                    this.ErrorMessage = "データが受信できませんでした。";
                    return false;
                }

                // Decoding the whole buffer at once keeps Shift_JIS double-byte characters intact
                // even when a 512-byte read split one.
                this.ResultMessage = Encoding.GetEncoding("Shift_JIS").GetString(ms.ToArray());
                ms.Close();

                if (NcLogger.ValidDebug() == true)
                {
                    NcLogger.Debug(method, "[KaoruAgent] {0}: 受信データ: {1}", this.connectName, this.ResultMessage);
                }
                return true;
            }

            /// <summary>
            /// Returns false when any line reads STAT:NG, with the value compared ignoring case,
            /// and true otherwise, including when no STAT line is present. The last MESS: line
            /// becomes the error text; "STAT:NG\nMESS:busy" gives 受信エラー：busy.
            /// </summary>
            public bool AnalyzeStandardRecvString()
            {
                MethodBase method = System.Reflection.MethodBase.GetCurrentMethod();

                if (StringUtil.IsNull(this.ResultMessage))
                {
                    this.ErrorMessage = "受信に失敗しました。";
                    return false;
                }

                bool result = true;
                string message = null;

                string[] lines = this.ResultMessage.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
                foreach (var line in lines)
                {
                    if (line.StartsWith("STAT:"))
                    {
                        // Substring(5) drops the five characters of "STAT:"; only exactly NG
                        // fails, so "STAT:NG " with a trailing space counts as success.
                        if ("NG".Equals(line.Substring(5), StringComparison.OrdinalIgnoreCase))
                        {
                            result = false;
                        }
                    }

                    if (line.StartsWith("MESS:"))
                    {
                        message = line.Substring(5);
                    }
                }

                if (result)
                {
                    NcLogger.Trace(method, "[KaoruAgent] プロトコル解析に成功");
                    return true;
                }
                else
                {
                    // Closes only on NG; after success the caller still owns the open connection.
                    this.Close();
                    if (StringUtil.IsNotNull(message))
                    {
                        this.ErrorMessage = StringUtil.Format("受信エラー：{0}", message);
                        return false;
                    }

                    this.ErrorMessage = StringUtil.Format("受信プロトコルが正しくありません");
                    return false;
                }

            }
        }

        #endregion

    }
}
