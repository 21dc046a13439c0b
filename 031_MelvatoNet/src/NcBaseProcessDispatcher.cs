/*
 * Base class for request dispatchers that the communication server selects by process code. Each
 * subclass reports its code, decides in CanRun whether a connected partner may use it, and turns a
 * request into an NcResponse in Dispatch. The protected helpers build a success or failure
 * response from a message number and format arguments, and can send it back over the partner's
 * control transfer using the request's protocol header.
 */
using Melvato.Common;

namespace Melvato.Net
{
    internal abstract class NcBaseProcessDispatcher : NcObject, INcProcessDispatcher
    {
        public NcBaseProcessDispatcher(NcCommunicationServer srv)
        {
            CommunicationServer = srv;
        }

        public abstract int GetProcessCode();

        public NcCommunicationServer CommunicationServer { get; set; }

        /// <summary>
        /// By default only partners whose IsAuthentication flag is set may use a dispatcher.
        /// NpdProtocolBase widens this check and NpdFileTransferControl narrows it.
        /// </summary>
        public virtual bool CanRun(NcConnectedPartner ncp)
        {
            return ncp.IsAuthentication;
        }

        public abstract NcResponse Dispatch(NcConnectedPartner ncp, NcRequest req);

        protected NcResponse MakeSuccessResponse(string mno, params object[] args)
        {
            return new NcResponse(true, NcMessage.GetMessage(mno, args));
        }

        protected NcResponse SendSuccessResponse(NcConnectedPartner ncp, NcRequest request, string mno, params object[] args)
        {
            NcResponse res = MakeSuccessResponse(mno, args);
            SendResponse(ncp, request, res);
            return res;
        }

        protected NcResponse SendErrorResponse(NcConnectedPartner ncp, NcRequest request, string mno, params object[] args)
        {
            NcResponse res = new NcResponse(false, NcMessage.GetMessage(mno, args));
            SendResponse(ncp, request, res);
            return res;
        }

        protected void SendResponse(NcConnectedPartner ncp, NcRequest request, NcResponse response)
        {
            ncp.ControlTransfer.SendResponse(request.ProtocolHeader, response);
        }
    }
}
