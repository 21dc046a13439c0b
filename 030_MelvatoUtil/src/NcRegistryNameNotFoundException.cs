/*
 * Declares an NcUtilException subtype whose two constructors pass straight through to the base.
 */
using System;

namespace Melvato.Util
{
    public class NcRegistryNameNotFoundException : NcUtilException
    {
        public NcRegistryNameNotFoundException(string message) : base(message)
        {
        }

        /// <summary>
        /// Keeps the underlying exception reachable through InnerException when wrapping a
        /// lower-level failure.
        /// </summary>
        public NcRegistryNameNotFoundException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
