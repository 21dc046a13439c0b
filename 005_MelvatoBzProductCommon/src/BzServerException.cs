/*
 * Exception that carries only a message, passed on to NcException.
 */
using Melvato.Common;

namespace Melvato.BzProduct.Common {
    public class BzServerException : NcException {
        public BzServerException(string message) : base(message) {
        }
    }

}
