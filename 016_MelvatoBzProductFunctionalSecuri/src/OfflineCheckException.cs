/*
 * Declares an internal ApplicationException subclass that carries a message and an optional cause.
 */
namespace Melvato.BzProduct.Functional.SecurityCheck.Offline
{
    using System;

    internal class OfflineCheckException : ApplicationException
    {
        public OfflineCheckException(string message) : base(message)
        {
        }

        /// <summary>
        /// Passes the cause to the base class, so it is exposed as InnerException.
        /// </summary>
        public OfflineCheckException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
