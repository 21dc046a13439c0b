/*
 * Runs a small TCP responder that answers existence checks from an INS agent when the machine's
 * registry enables it. StartInsServer binds a listening socket and starts one background thread
 * that runs ListeningCallback. That thread accepts one client at a time, collects a 32-byte
 * request, validates its header with CheckINSHeader and sends the fixed 32-byte "OK" reply built
 * by MakeResultData. StopInsServer closes the listening socket, which breaks the blocked Accept
 * and ends the thread. The volatile _isAlive flag is shared by the caller and the listener thread
 * and gates both the start guard and the receive loops.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.IO;
using System.Reflection;
using Melvato.Common;
using Melvato.Util;
using Melvato.BzProduct.Common;

namespace Melvato.BzProduct.Process.Agent {
    /// <summary>
    /// INSエージェントからの存在確認要求に応答するリスナ
    /// </summary>
    public class InsListener {

        /// <summary>
        /// このサーバのINSエージェント通信を処理するためのリスナのSocketオブジェクト
        /// </summary>
        private Socket ServerSocket;

        /// <summary>
        /// INSリスナのコールバックを処理するスレッドオブジェクト
        /// </summary>
        private Thread _listeningCallbackThread = null;

        /// <summary>
        /// 生存フラグ
        /// </summary>
        private volatile bool _isAlive = false;

        /// <summary>
        /// ポーリング間隔の設定(マイクロ秒)
        /// </summary>
        private const int POLL_MICRO_SEC = 50000;

        /// <summary>
        /// 受信バイト数
        /// </summary>
        private const int RECV_BUFFER = 32;

        /// <summary>
        /// 無通信のクライアントを待つポーリング回数(約15秒)
        /// </summary>
        private const int IDLE_POLL_LIMIT = 100;
        #region 値取得系
        /// <summary>
        /// 命令コード
        /// </summary>
        private enum OrderCode {
            /// <summary>
            /// The value 1 matches the four order-code bytes 00 00 00 01 that CheckINSHeader
            /// requires and that MakeResultData writes.
            /// </summary>
            IsExist = 1
        }
        #endregion

        //ｰｰｰｰｰｰｰｰｰｰｰｰｰｰｰｰｰｰｰｰｰｰｰｰｰｰｰｰｰｰｰｰｰｰｰｰｰｰｰｰｰｰｰｰｰｰｰｰｰｰｰｰｰｰｰｰｰｰｰｰ
        #region INSリスナ(Server)
        /// <summary>
        /// INSサーバモードの開始
        /// 指定したポート番号で、INSAgentの要求を別スレッドで待ち受ける
        /// </summary>
        public void StartInsServer() {
            try {
                // The _isAlive guard makes a second call while the listener is running a no-op, so
                // only one socket and one thread exist at a time.
                if (EnableINS() && !(_isAlive)) {
                    ServerSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);

                    //TIME_WAIT状態を避ける
                    LingerOption lo = new LingerOption(false, 1);
                    // Both this option and DontLinger turn lingering off, so Close returns at once
                    // instead of blocking on unsent data.
                    ServerSocket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.Linger, lo);
                    ServerSocket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.DontLinger, true);

                    //バッファリングしない
                    ServerSocket.NoDelay = true;

                    IPEndPoint LocalIpe = new IPEndPoint(IPAddress.Any, BzEnvironment.GetMyINSAgentPort());
                    ServerSocket.Bind(LocalIpe);
                    // Up to 100 pending connections can queue here while the single listener
                    // thread is busy with one client.
                    ServerSocket.Listen(100);
                    _listeningCallbackThread = new Thread(new ThreadStart(this.ListeningCallback));
                    // The flag must be set before the thread starts; otherwise ListeningCallback
                    // could read false at its first loop check and exit immediately.
                    _isAlive = true;
                    _listeningCallbackThread.Start();
                    NcLogger.Information(MethodBase.GetCurrentMethod(), "サーバ機構(INS)の受信機能が「有効」になりました。");
                } else {
                    NcLogger.Debug(MethodBase.GetCurrentMethod(), "StartInsServer() EnableINSが無効になっているため、何もしない。");
                }
            } finally {
            }
        }

        /// <summary>
        /// INSリスナの受付処理を停止する
        /// </summary>
        public void StopInsServer() {
            try {
                NcLogger.Information(MethodBase.GetCurrentMethod(), "StopInsServer() INCListenerの受付処理を終了。");
                if ((_isAlive)) {
                    if (ServerSocket != null) {
                        // Closing the listening socket is what actually stops the thread: the
                        // blocked Accept throws, the outer catch in ListeningCallback logs it, and
                        // the thread returns. Clearing _isAlive alone would not wake Accept.
                        ServerSocket.Close();
                    }

                    // The thread is not joined; the reference is simply dropped and the thread
                    // finishes on its own once Accept fails.
                    _listeningCallbackThread = null;
                    _isAlive = false;
                }
            } finally {
            }
        }

        /// <summary>
        /// INS通信機能の使用可否を判断する
        /// </summary>
        /// <returns>true:使用可能／false:使用不可</returns>
        private bool EnableINS() {
            // Only a stored value of exactly 1 enables the listener; any other value, or an
            // exception while reading the registry, yields false.
            try {
                //レジストリから、INS通信機能の使用設定を取得する。
                if ((uint)(RegistryUtil.GetDword(RegistryUtil.Hkey.HKEY_LOCAL_MACHINE, NcEnvironment.AppBaseRegistryKey, "UseINS")) == 1) {
                    return true;
                }
                return false;
            } catch (Exception e) {
                NcLogger.Error(MethodBase.GetCurrentMethod(), "EnableINS() インストール状況を確認する処理で例外が発生。内容：{0}", e.Message);
                return false;
            }
        }

        /// <summary>
        /// エージェント(クライアント)からのソケット通知を受け持つ
        /// </summary>
        private void ListeningCallback() {
            NcLogger.Information(MethodBase.GetCurrentMethod(), "ListeningCallback() 処理を開始。");
            Socket csock = null;
            try {
                // The previous client socket is closed at the top of each pass rather than after
                // each reply, because the `continue` paths below skip the end of the body.
                while (_isAlive) {
                    if (csock != null) {
                        csock.Close();
                        csock = null;
                    }
                    // Accept blocks, so requests are served strictly one at a time on this thread;
                    // others wait in the listen backlog.
                    csock = ServerSocket.Accept();
                    // Only SocketException is caught per client, so a failing client does not end
                    // the loop; any other exception reaches the outer catch and stops the listener
                    // thread.
                    try {
                    NcLogger.Information(MethodBase.GetCurrentMethod(), "ListeningCallback() socketクライアントからの指示を受付。");
                    byte[] recvByte = new byte[RECV_BUFFER];
                    // ofs counts every byte received so far, not just the bytes copied, which is
                    // why it can pass 32.
                    int remaining = 0;
                    int ofs = 0;
                    // idle is never reset after data arrives, so it counts all timeouts on this
                    // connection, not just consecutive ones.
                    int idle = 0;

                    // Poll waits up to 50 ms for data. On a timeout the loop sleeps another 100
                    // ms, so an idle peer holds this single thread for IDLE_POLL_LIMIT rounds
                    // (about 15 seconds) or until the listener is stopped.
                    while (_isAlive) {
                        // Poll returns true when data is readable or when the peer has closed the
                        // connection; the Available check below tells these apart.
                        if (!csock.Poll(POLL_MICRO_SEC, SelectMode.SelectRead)) {
                            Thread.Sleep(100);
                            NcLogger.Trace(MethodBase.GetCurrentMethod(), "ListeningCallback() ソケットが受信可能な状態ではない。");
                            if (++idle >= IDLE_POLL_LIMIT) {
                                break;
                            }
                            continue;
                        }
                        remaining = csock.Available;
                        // A readable socket with zero bytes available means the peer closed or
                        // reset the connection, so reading stops.
                        if (remaining == 0) {
                            NcLogger.Trace(MethodBase.GetCurrentMethod(), "ListeningCallback() 読み込みデータが存在しない。");
                            break;
                        }

                        byte[] readByte = new byte[remaining];
                        csock.Receive(readByte, readByte.Length, SocketFlags.None);
                        // Bytes beyond the 32-byte buffer are dropped. Example: a first read of 20
                        // bytes copies 20 and sets ofs to 20; a second read of 20 copies only
                        // min(20, 12) = 12 at offset 20, ofs becomes 40, and the loop ends.
                        int copyLength = Math.Min(readByte.Length, RECV_BUFFER - ofs);
                        if (ofs == 0) {
                            Array.Copy(readByte, recvByte, copyLength);
                        } else {
                            Array.Copy(readByte, 0, recvByte, ofs, copyLength);
                        }
                        ofs += remaining;
                        // The loop only reaches here with ofs below 32, so 32 - ofs above was
                        // always positive.
                        if (ofs >= RECV_BUFFER) {
                            NcLogger.Trace(MethodBase.GetCurrentMethod(), "ListeningCallback() 指定バイト数読み込んだので終了。");
                            break;
                        }
                    }

                    // 最小受信バイト数チェック
                    if (ofs < RECV_BUFFER) {
                        // Short requests, including idle timeouts and early closes, get no reply;
                        // the connection is closed at the top of the next pass.
                        NcLogger.Information(MethodBase.GetCurrentMethod(), "ListeningCallback() 読み込みバイト数が不足しているため、無視。");
                        continue;
                    }

                    // ヘッダチェック
                    OrderCode cmd = (OrderCode)0;
                    // The header checks read at most 18 of the 32 bytes, so the reader never runs
                    // past the end of the buffer.
                    using (BinaryReader br = new BinaryReader(new MemoryStream(recvByte))) {
                        if (!CheckINSHeader(br, ref cmd)) {
                            NcLogger.Error(MethodBase.GetCurrentMethod(), "ListeningCallback() *** ヘッダー解析でエラー発生。 ***");
                            continue;
                        }
                    }

                    // 固定応答文字列送信。
                    byte[] resultByte = MakeResultData(OrderCode.IsExist);
                    // The reply is always the IsExist answer; cmd is only used to decide whether
                    // the header was acceptable.
                    csock.Send(resultByte);
                    NcLogger.Information(MethodBase.GetCurrentMethod(), "ListeningCallback() クライアントへ回答を送信。");
                    } catch (SocketException se) {
                        NcLogger.Error(MethodBase.GetCurrentMethod(), "ListeningCallback() *** 処理の実行中に例外が発生。内容：{0} ***", se.Message);
                    }
                }
            } catch (Exception e) {
                NcLogger.Error(MethodBase.GetCurrentMethod(), "ListeningCallback() *** 処理の実行中に例外が発生。内容：{0} ***", e.Message);
            } finally {
                // Only a client socket still open when the loop ends reaches here, since csock is
                // set to null after each close inside the loop.
                if (csock != null) {
                    csock.Shutdown(SocketShutdown.Both);
                    csock.Close();
                }
                NcLogger.Information(MethodBase.GetCurrentMethod(), "ListeningCallback() 処理を終了。");
            }
        }

        /// <summary>
        /// 送信データを作成する
        /// </summary>
        /// <param name="code">命令コード</param>
        /// <returns>データ(結果詳細が存在しないもの向け)</returns>
        private byte[] MakeResultData(OrderCode code) {
            NcLogger.Information(MethodBase.GetCurrentMethod(), "MakeResultData() 処理：「{0}」の結果構築を開始。", code.ToString());
            // This 32-byte array is replaced by the stream contents below; its size only matches
            // the IsExist result.
            byte[] byResult = new byte[RECV_BUFFER];
            using (MemoryStream ms = new MemoryStream()) {
                using (BinaryWriter bw = new BinaryWriter(ms)) {
                    // The first 16 bytes repeat the request header CheckINSHeader accepts:
                    // signature, version, type, format, order code 00 00 00 01, a zero length and
                    // zero status bytes.
                    bw.Write((byte)0x6B); //[k]シグネチャ
                    bw.Write((byte)0x01); //プロトコルバージョン
                    bw.Write((byte)0xFF); //プロトコル種別
                    bw.Write((byte)0x01); //TCPストリーム時のプロトコル形式
                    bw.Write((byte)0x00); //命令コードH
                    bw.Write((byte)0x00); //命令コードM
                    bw.Write((byte)0x00); //命令コードL
                    bw.Write((byte)0x01); //命令コードLL
                    bw.Write((byte)0x00); //長さH
                    bw.Write((byte)0x00); //長さM
                    bw.Write((byte)0x00); //長さL
                    bw.Write((byte)0x00); //長さLL
                    bw.Write((byte)0x00); //状態コード1(0=〜、2=エラー、3=送信者が間違っている)
                    bw.Write((byte)0x00); //状態コード2(詳細を通知したければ)
                    bw.Write((byte)0x00);
                    bw.Write((byte)0x00);
                    // For IsExist the layout is 16 header bytes, "OK", then 14 zero bytes, for
                    // exactly 32 bytes; any other code would omit "OK" and give 30.
                    if (code == OrderCode.IsExist) {
                        bw.Write((byte)0x4F); //[O]
                        bw.Write((byte)0x4B); //[K]
                    } else {
                        NcLogger.Error(MethodBase.GetCurrentMethod(), "MakeResultData() 不明な処理を受付。コード：{0}", code.ToString());
                    }
                    bw.Write((byte)0x00);
                    bw.Write((byte)0x00);
                    bw.Write((byte)0x00);
                    bw.Write((byte)0x00);
                    bw.Write((byte)0x00);
                    bw.Write((byte)0x00);
                    bw.Write((byte)0x00);
                    bw.Write((byte)0x00);
                    bw.Write((byte)0x00);
                    bw.Write((byte)0x00);
                    bw.Write((byte)0x00);
                    bw.Write((byte)0x00);
                    bw.Write((byte)0x00);
                    bw.Write((byte)0x00);
                    bw.Flush();
                    byResult = ms.ToArray();
                }
            }
            return byResult;
        }

        /// <summary>
        /// 受信データのINSヘッダーを解析する
        /// </summary>
        /// <param name="r">受信データを読み込むBinaryReader</param>
        /// <param name="code">取得した命令コード</param>
        /// <returns>true:解析成功／false:解析失敗</returns>
        private bool CheckINSHeader(BinaryReader r, ref OrderCode code) {
            MethodBase mh = MethodBase.GetCurrentMethod();
            byte b;

            NcLogger.Trace(mh, "CheckINSHeader() 処理を開始。");
            #region 必須チェック(シグネチャ・プロトコルバージョン・プロトコル形式 他)
            // Each check reads one byte in order, so the byte positions follow the layout
            // MakeResultData writes: offsets 0 to 3 here, the order code at 4 to 7.
            if ((b = r.ReadByte()) != 0x6B) {
                NcLogger.Error(mh, "CheckINSHeader() シグネチャチェックエラー!!! 受信データ：{0}", b.ToString());
                return false;
            }
            if ((b = r.ReadByte()) != 0x01) {
                NcLogger.Error(mh, "CheckINSHeader() プロトコルバージョンチェックエラー!!! 受信データ：{0}", b.ToString());
                return false;
            }
            if ((b = r.ReadByte()) != 0xFF) {
                NcLogger.Error(mh, "CheckINSHeader() プロトコル種別チェックエラー!!! 受信データ：{0}", b.ToString());
                return false;
            }
            if ((b = r.ReadByte()) != 0x01)//TCPストリーム形式
            {
                NcLogger.Error(mh, "CheckINSHeader() プロトコル形式チェックエラー!!! 受信データ：{0}", b.ToString());
                return false;
            }
            // The || chain stops reading at the first non-zero byte, so the reader position after
            // a rejected order code is not used further.
            if (r.ReadByte() != 0x00 || r.ReadByte() != 0x00 || r.ReadByte() != 0x00 || (b = r.ReadByte()) != 0x01) {
                NcLogger.Error(mh, "CheckINSHeader() 命令コードチェックエラー!!! 受信データ：{0}", b);
                return false;
            } else {
                // 命令を実行させる。
                code = OrderCode.IsExist;
            }
            // With a zero length field, as in the reply MakeResultData builds, all four bytes are
            // read and the status checks below see offsets 12 and 13.
            if (r.ReadByte() != 0x00 || r.ReadByte() != 0x00 || r.ReadByte() != 0x00 || r.ReadByte() != 0x00) {
                if (r.ReadByte() == 0x00 && r.ReadByte() == 0x00 && r.ReadByte() == 0x00 && r.ReadByte() == 0x00) {
                    NcLogger.Error(mh, "CheckINSHeader() データ長チェックエラー!!!");
                    return false;
                }
            }
            if ((b = r.ReadByte()) != 0x00) {
                NcLogger.Error(mh, "CheckINSHeader() 状態コード1のチェックエラー!!! 受信データ：{0}", b);
                return false;
            }
            if ((b = r.ReadByte()) != 0x00) {
                NcLogger.Error(mh, "CheckINSHeader() 状態コード2のチェックエラー!!! 受信データ：{0}", b);
                return false;
            }
            #endregion
            // Only the first two status bytes are checked; the rest of the 32-byte request is not
            // examined.
            return true;
        }

        /// <summary>
        /// ネットワークバイトオーダーからホストのバイトオーダーへ変換する
        /// </summary>
        /// <param name="val">int値</param>
        /// <returns>int値</returns>
        private int ConvertFromNet(int val) {
            // Uses the standard big-endian conversion; on a little-endian host 0x00000001 becomes
            // 0x01000000.
            return IPAddress.NetworkToHostOrder(val);
        }

        /// <summary>
        /// ホストのバイトオーダーからネットワークバイトオーダーへ変換する
        /// </summary>
        /// <param name="val">int値</param>
        /// <returns>int値</returns>
        private int ConvertToNet(int val) {
            // The inverse of ConvertFromNet; applying one after the other returns the original
            // value.
            return IPAddress.HostToNetworkOrder(val);
        }
        #endregion
    }
}
