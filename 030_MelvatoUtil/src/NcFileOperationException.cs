/*
 * Defines an NcUtilException subtype whose constructors pass a message, and optionally an inner
 * exception, to the base.
 */
using System;

namespace Melvato.Util {
    public class NcFileOperationException : NcUtilException {
        public NcFileOperationException(string message) : base(message) { }
        public NcFileOperationException(string message, System.Exception innerException) : base(message, innerException) { }
    }
}
