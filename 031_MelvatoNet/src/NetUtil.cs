/*
 * Shared helpers for the networking layer: event-number constants, notice events raised through
 * the event manager, and trace wrappers that check a log level before formatting. Every trace
 * wrapper builds its text with MakeTraceString, which prefixes the message with session, request
 * and endpoint details taken from whatever object is passed in. SendEvent and MakeTraceString
 * catch their own exceptions, so a failure while raising a notice or formatting a trace is not
 * passed back to the caller.
 */
using System;
using System.Reflection;
using System.Net;
using System.Net.Sockets;
using System.Text;

using Melvato.Common;

namespace Melvato.Net
{
    /// <summary>
    /// NcNetに共通する関数を入れたユーティリティクラス
    /// </summary>
    public static class NetUtil
    {
        #region OperationLogイベント定数
        public const int EVNO_CONNECT_CLIENT = 2001;               // クライアント接続通知
        public const int EVNO_AUTHENTICATION_CLIENT = 2002;        // クライアント照合通知
        public const int EVNO_ENABLING_SERVER = 2003;              // サーバ有効化通知
        public const int EVNO_INVALIDATION_SERVER = 2004;          // サーバ無効化通知
        public const int EVNO_STOP_SERVER = 2009;                  // サーバ停止
        public const int EVNO_NOTIFICATIONSESSION = 2011;          // 切断した端末のセッションID通知
        public const int EVNO_WARNING_TRANSFER_SIZE = 2012;        // データサイズ差分通知
        public const int EVNO_WARNING_EXCESSIVE_NUMBER_OF_CONNECTIONS = 2013;        // サーバで接続数オーバー通知
        public const int EVNO_REQUEST_DATAERROR = 2901;            // リクエスト異常通知(DB照合エラー)
        public const int EVNO_REQUEST_ERROR = 2901;                // リクエスト異常通知
        public const int ERROR_RELAY_AUTH = 9999;                  // アクセスログ：Relay接続完了失敗
        #endregion

        #region イベント発生関連

        #region 共通・内部アラートイベントの発行

        /// <summary>
        /// 内部アラートイベントの発生
        /// </summary>
        /// <param name="level"></param>
        /// <param name="nid"></param>
        /// <param name="message"></param>
        public static void SendInternalNoticeEvent(NcNoticeMessage.NoticeLevel level, Int32 nid, String message)
        {
            // Internal notices are sent only when trace logging is enabled; otherwise the call
            // does nothing.
            if (NcLogger.ValidTrace() == false)
            {
                return;
            }

            SendEvent(NeInternalNetworkNoticeEvent.Handle, level, nid, message);
        }

        /// <summary>
        /// アラートイベントの発生
        /// </summary>
        /// <param name="level"></param>
        /// <param name="nid"></param>
        /// <param name="message"></param>
        public static void SendNoticeEvent(NcNoticeMessage.NoticeLevel level, Int32 nid, String message)
        {
            // Public notices are always sent, with no log-level check.
            SendEvent(NeNetworkNoticeEvent.Handle, level, nid, message);
        }

        /// <summary>
        /// アラートイベント発行
        /// </summary>
        internal static void SendEvent(NeEvent ne, NcNoticeMessage.NoticeLevel level, Int32 nid, String message)
        {
            // ここで例外発生すると通信スレッドが流れて通信不可能となってしまう（が、大丈夫かは検証できておらず。）
            try
            {
                // The notice carries the current server ID and a fixed source name alongside the
                // caller's level, number and message.
                NcNoticeMessage nnm = new NcNoticeMessage(
                    level,
                    nid,
                    NcCommunicationServerManager.ServerID,
                    "NfwNetwork",
                    NcMessage.GetMessage("NNW-4067"),
                    message
                    );

                NcEventManager.OnEvent(ne, nnm);
            }
            catch (Exception e)
            {
                // Exceptions from building or dispatching the notice are logged and not rethrown.
                NcLogger.WriteException("イベント発生時にエラー発生(例外は無視)", e);
            }
        }
        #endregion

        #endregion

        #region トレースログ出力

        /// <summary>
        /// デバッグ出力デバッグレベルのトレース
        /// </summary>
        public static void Debug(MethodBase mb, Object obj, String fmt, params Object[] args)
        {
            // Gated by the NcDebug level, the same check that NcDebug below uses.
            if (NcLogger.ValidNcDebug() == false)
            {
                return;
            }

            if (mb == null)
            {
                // With no method given, the method recorded is this wrapper itself, not its
                // caller.
                mb = MethodBase.GetCurrentMethod();
            }

            NcLogger.Debug(mb, MakeTraceString(obj, fmt, args));
        }

        /// <summary>
        /// ユーザーモードデバッグレベルのトレース
        /// </summary>
        public static void NcDebug(MethodBase mb, Object obj, String fmt, params Object[] args)
        {
            if (NcLogger.ValidNcDebug() == false)
            {
                return;
            }

            if (mb == null)
            {
                mb = MethodBase.GetCurrentMethod();
            }

            NcLogger.NcDebug(mb, MakeTraceString(obj, fmt, args));
        }

        /// <summary>
        /// ユーザーモードトレースレベルのトレース
        /// （内部開発者用の通常時には出力不要なログレベル）
        /// </summary>
        public static void NcTrace(MethodBase mb, Object obj, String fmt, params Object[] args)
        {
            // Has its own level check, separate from the ValidTrace check used by Trace.
            if (NcLogger.ValidNcTrace() == false)
            {
                return;
            }

            if (mb == null)
            {
                mb = MethodBase.GetCurrentMethod();
            }

            NcLogger.NcTrace(mb, MakeTraceString(obj, fmt, args));
        }

        /// <summary>
        /// 通信例外処理を行う
        /// </summary>
        public static void TraceWriteException(Exception e)
        {
            // Exceptions are written only while trace logging is on.
            if (NcLogger.ValidTrace() == false)
            {
                return;
            }

            NcLogger.WriteException(e);
        }

        /// <summary>
        /// トレースレベルのトレース
        /// </summary>
        public static void Trace(MethodBase mb, Object obj, String fmt, params Object[] args)
        {
            if (NcLogger.ValidTrace() == false)
            {
                return;
            }

            if (mb == null)
            {
                mb = MethodBase.GetCurrentMethod();
            }

            NcLogger.Trace(mb, MakeTraceString(obj, fmt, args));
        }



        /// <summary>
        /// トレースログフォーマットに沿ったトレース文字列を生成する
        /// </summary>
        private static String MakeTraceString(Object obj, String fmt, params Object[] args)
        {
            // 自身のクラス名などを最適な引数から生成
            StringBuilder sb = new StringBuilder(fmt.Length);
            try
            {
                // Every result starts with [NcNet. The loop then appends details for the first
                // matching object type and closes the bracket before fmt is applied to args.
                sb.Append("[NcNet");
                bool resolving = true;
                // Wrapper types are unwrapped and the loop runs again: a
                // NcControlTransferByServerSide yields its ConnectedPartner, whose ClientInfo then
                // produces ":S{session},{connection}] ". The first matching branch wins, so the
                // order of the checks decides the output.
                while (resolving)
                {
                    if (obj == null)
                    {
                        sb.Append("] ");
                    }
                    else if (obj is MethodBase)
                    {
                        sb.Append("] ");
                    }
                    else if (obj is NcProtocolHeader)
                    {
                        NcProtocolHeader h = (NcProtocolHeader)obj;
                        // The request number is printed as four uppercase hex digits: session 5
                        // with request 26 gives "[NcNet:S5,001A] ".
                        sb.AppendFormat(":S{0},{1:X4}] ", h.SessionID, h.RequestNo);
                    }
                    else if (obj is NcSyncState)
                    {
                        NcSyncState ss = (NcSyncState)obj;
                        NcProtocolHeader h = ss.Header;
                        Socket s = ss.TargetSocket;
                        // A missing header prints 0 for both session and request; the remote
                        // address comes from the state's socket.
                        sb.AppendFormat(":S{0},{1:X4},{2}] ", h == null ? 0 : h.SessionID, h == null ? 0 : h.RequestNo, ((IPEndPoint)s.RemoteEndPoint).Address.ToString());
                    }
                    else if (obj is Socket)
                    {
                        sb.AppendFormat(":{0}] ", ((IPEndPoint)(((Socket)obj).RemoteEndPoint)).Address.ToString());
                    }
                    else if (obj is NcConnectedPartnerInfo)
                    {
                        NcConnectedPartnerInfo info = (NcConnectedPartnerInfo)obj;
                        sb.AppendFormat(":S{0},{1}] ", info.SessionID, info.ToConnectionString());
                    }
                    else if (obj is NcBaseTransferByClientSide)  // NcClientControl, NcDataClient
                    {
                        sb.AppendFormat(":S{0},{1}({2})] ", ((NcBaseTransferByClientSide)obj).SessionID, ((NcBaseTransferByClientSide)obj).ConnectedServerHost, ((NcBaseTransferByClientSide)obj).ConnectedServerPort);
                    }
                    else if (obj is NcConnectedPartner)
                    {
                        obj = ((NcConnectedPartner)obj).ClientInfo;
                        continue;
                    }
                    else if (obj is NcControlTransferByServerSide)
                    {
                        obj = ((NcControlTransferByServerSide)obj).ConnectedPartner;
                        continue;
                    }
                    else
                    {
                        // Any other type gets only the closing bracket, the same as null.
                        sb.Append("] ");
                    }
                    resolving = false;
                }
                // fmt is applied last, so a format error leaves only the prefix in the result.
                sb.AppendFormat(fmt, args);
            }
            catch (Exception)
            {
                // ログで例外を上げない。
            }
            // If formatting failed partway, whatever text was built so far is returned.
            return sb.ToString();
        }

        #endregion
    }
}
