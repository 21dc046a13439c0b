/*
 * Declares the Exception subclass that NcFatalException and both registry exceptions derive from,
 * so one catch clause handles them all.
 */
using System;

namespace Melvato.Util
{
    public class NcUtilException : Exception
    {
        public NcUtilException(string message) : base(message)
        {
        }

        public NcUtilException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
