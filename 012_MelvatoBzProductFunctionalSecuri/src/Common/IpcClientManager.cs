using System;
using System.Reflection;
using Melvato.Common;

namespace Melvato.BzProduct.Functional.SecurityCheck.Common
{
    /// <summary>
    /// BzSecUser の IPC サービス(RemoteSecurityCollector)へのクライアント側の接続を作成します。
    /// ポート名はサーバ側(BzSecUser IpcServerManager)と同じく SecurityCollectManager.GetIpcChannelPortName で決まります。
    /// </summary>
    public static class IpcClientManager
    {
        /// <summary>サービスのオブジェクトURI(IpcServerManager が登録する名前)</summary>
        private const string OBJECT_URI = "RemoteSecurityCollector.rem";

        /// <summary>
        /// 指定セッションの BzSecUser への透過プロキシを返します。
        /// 接続はメソッド呼出し時に行われ、通信できない場合はその呼出しで例外になります。
        /// </summary>
        /// <param name="sessionId">接続先のセッションID(nullならセッション番号なしのポート)</param>
        /// <param name="isFake">スケジュール実行用(/fake)の BzSecUser に接続するか</param>
        public static IRemoteSecurityCollector GetIRemoteSecurityCollectorProxy(uint? sessionId, bool isFake)
        {
            string url = string.Format("ipc://{0}/{1}", SecurityCollectManager.GetIpcChannelPortName(sessionId, isFake), OBJECT_URI);
            NcLogger.Trace(MethodBase.GetCurrentMethod(), "IPC接続先={0}", url);
            return (IRemoteSecurityCollector)Activator.GetObject(typeof(IRemoteSecurityCollector), url);
        }
    }
}
