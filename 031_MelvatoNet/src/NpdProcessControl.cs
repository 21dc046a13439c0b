using System.Reflection;
using Melvato.Common;

namespace Melvato.Net
{
    /// <summary>
    /// プロセス制御の命令をディスパッチする。
    /// 接続相手が認証済みで、通信サーバがプロセス制御のリモート操作を許可している（IsRemoteOperationOfProcessControl）場合だけ実行できる。
    /// </summary>
    internal class NpdProcessControl : NcBaseProcessDispatcher
    {
        public NpdProcessControl(NcCommunicationServer srv)
            : base(srv)
        {
        }

        public override int GetProcessCode()
        {
            return (int)BaseProcessCode.ProcessControl;
        }

        public override bool CanRun(NcConnectedPartner ncp)
        {
            return CommunicationServer.IsRemoteOperationOfProcessControl && ncp.IsAuthentication;
        }

        /// <summary>
        /// 要求命令データを振り分けます。このディスパッチャが受け付ける命令はないため、どの命令も不正な要求として扱う。
        /// </summary>
        public override NcResponse Dispatch(NcConnectedPartner ncp, NcRequest req)
        {
            NetUtil.NcTrace(MethodBase.GetCurrentMethod(), ncp, "プロセス制御操作を受信 ({0})", req.OrderCode);
            throw new NcRequestDataException(NcMessage.GetMessage("NNW-1005", req.OrderCode));
        }
    }
}
