/*
 * Reports the outcome of a restriction to the server through the "restriction" function.
 * RESTRICTION_TYPE lists the numeric restriction codes, and UpdRestrictionResult sends the
 * caller's RestrictionResultRequestData as UPD_RESTRICTION_RESULT and expects no typed response
 * data.
 */
using Melvato.BzProduct.Functional.ServerInterface.Restriction;
using Melvato.BzProduct.Common;

namespace Melvato.BzProduct.Functional.ServerInterface.Interface
{
    public class RestrictionIF : BzBaseServerIF
    {
        private const string FUNCTION_NAME = "restriction";
        /// <summary>
        /// Codes run from 1 to 12 with no zero member, so a default-initialized value of this enum
        /// matches none of them.
        /// </summary>
        public enum RESTRICTION_TYPE
        {
              REMOTE_LOCK             = 1
            , REMOTE_3G_INTERCEPTION  = 2
            , REMOTE_DATA_DELETE      = 3
            , REMOTE_INITIALIZATION   = 4
            , REMOTE_PASS_CLAER       = 5
            , PASSCODE_CLAER          = 6
            , DEACTIVATION            = 7
            , OS_ACCOUNT_LOCK         = 8
            , LOCK_WINDOWS            = 9
            , DATA_DELETE             = 10
            , WIPE_WINDOWS            = 11
            , NETWORK_INTERCEPTION    = 12
        }

        public BzResponse UpdRestrictionResult(RestrictionResultRequestData data)
        {
            var arg = new ServerRequestArgument();
            arg.FunctionName = FUNCTION_NAME;
            arg.CommandName    = "UPD_RESTRICTION_RESULT";
            arg.RequestData  = data;
            arg.ResponseDataType = ResponseDataType.NONE;

            return base.HttpRequest(arg);
        }
    }
}
