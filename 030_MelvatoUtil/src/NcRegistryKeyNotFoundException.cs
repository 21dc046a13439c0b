/*
 * Declares an NcUtilException subtype that adds no fields and only forwards its constructor
 * arguments to the base class.
 */
using System;

namespace Melvato.Util
{
    public class NcRegistryKeyNotFoundException : NcUtilException
    {
        public NcRegistryKeyNotFoundException(string message) : base(message)
        {
        }

        public NcRegistryKeyNotFoundException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
