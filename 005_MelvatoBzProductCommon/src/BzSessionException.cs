/*
 * Declares three exception types on NcException, each of whose constructors hands its message and
 * optional inner exception to the base unchanged; only BzSessionCertFailException derives from
 * BzSessionException.
 */
using System;

using Melvato.Common;

namespace Melvato.BzProduct.Common
{
    public class BzSessionException : NcException
    {
        public BzSessionException(string message) : base(message) { }
        public BzSessionException(string message, Exception innerException) : base(message, innerException) { }
    }

    /// <summary>
    /// This type derives from NcException directly, so a catch written for BzSessionException does
    /// not catch it.
    /// </summary>
    public class BzConnectWrongServerException : NcException
    {
        public BzConnectWrongServerException(string message) : base(message) { }
        public BzConnectWrongServerException(string message, Exception innerException) : base(message, innerException) { }
    }

    public class BzSessionCertFailException : BzSessionException
    {
        public BzSessionCertFailException(string message) : base(message) { }
        public BzSessionCertFailException(string message, Exception innerException) : base(message, innerException) { }
    }
}
