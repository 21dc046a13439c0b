/*
 * Base class for service wrappers that send numbered requests. Each request pairs the process code
 * fixed in the constructor with a per-call order code and optional data. Derived classes supply
 * the session through GetNcSession and may turn on server mode. Ordinary requests go through that
 * session, or straight to NcCommunicationServerManager when in server mode with no session.
 * Long-running requests always use the session, with a caller-given timeout in milliseconds.
 */
using System.Reflection;
using Melvato.Util;
using Melvato.Common;
using Melvato.Net;

namespace Melvato.BzProduct.Common
{
    public abstract class BzNetServiceInterface : BzObject
    {
        protected int processCode;
        /// <summary>
        /// False until a derived class sets it; only SendRequest consults it.
        /// </summary>
        protected bool IsInServerMode { get; set; }

        protected BzNetServiceInterface(int procCode)
        {
            this.processCode = procCode;
            this.IsInServerMode = false;
        }

        protected abstract NcSession GetNcSession();

        protected NcRequest CreateRequest(int orderCode, NcBaseData data)
        {
            return new NcRequest(this.processCode, orderCode, data);
        }

        protected NcRequest CreateRequest(int orderCode)
        {
            // A request built without data carries null as its data.
            return new NcRequest(this.processCode, orderCode, null);
        }

        protected NcResponse SendRequest(int orderCode, NcBaseData data)
        {
            return SendRequest(CreateRequest(orderCode, data));
        }

        protected NcResponse SendRequest(int orderCode)
        {
            return SendRequest(CreateRequest(orderCode));
        }

        protected NcResponse SendRequest(NcRequest req)
        {
            // Server-side code with no client session routes the request in-process. Otherwise,
            // even in server mode, an available session is used.
            if (this.IsInServerMode && this.GetNcSession() is null)
            {
                return NcCommunicationServerManager.Request(req);
            }

            // The trace records whether the session is null, along with the process code.
            NcLogger.Trace(MethodBase.GetCurrentMethod(), "{0},{1}", this.GetNcSession() is null, req.ProcessCode);
            return this.GetNcSession().SendRequest(req);
        }
        protected NcResponse SendLongtimeRequest(int orderCode, int timeoutMSec, NcBaseData data)
        {
            // There is no server-mode branch here, so long-running requests need GetNcSession to
            // return a session.
            return GetNcSession().SendLongtimeRequest(CreateRequest(orderCode, data), timeoutMSec);
        }

        protected NcResponse SendLongtimeRequest(int orderCode, int timeoutMSec)
        {
            return GetNcSession().SendLongtimeRequest(CreateRequest(orderCode), timeoutMSec);
        }

        protected NcResponse SendLongtimeRequest(NcRequest req, int timeoutMSec)
        {
            return GetNcSession().SendLongtimeRequest(req, timeoutMSec);
        }
    }
}
