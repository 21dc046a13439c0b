/*
 * Declares an environment error type on NcException whose two constructors pass the message, and
 * optionally an inner exception, straight to the base.
 */
using System;
using System.Xml.Serialization;

using Melvato.Common;

namespace Melvato.BzProduct.Common
{
    public class BzEnvironmentException : NcException
    {
        public BzEnvironmentException(string message) : base(message) { }
        public BzEnvironmentException(string message, Exception innerException) : base(message, innerException) { }
    }
}
