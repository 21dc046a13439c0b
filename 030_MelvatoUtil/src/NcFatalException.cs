/*
 * Declares an NcUtilException subtype holding a message and, optionally, the inner exception
 * behind it.
 */
using System;

namespace Melvato.Util
{
    public class NcFatalException : NcUtilException
    {
        public NcFatalException(string message) : base(message)
        {
        }

        public NcFatalException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
