/*
 * Asks the server, through the "security" function, for the security result of one device. The
 * device id is sent under "device_id", and the reply is expected as a single
 * SecurityResultInfoResponseData.
 */
using System.Collections.Generic;
using Melvato.BzProduct.Functional.ServerInterface.Security;
using Melvato.BzProduct.Common;

namespace Melvato.BzProduct.Functional.ServerInterface.Interface
{
    public class SecurityIF : BzBaseServerIF
    {
        private const string FUNCTION_NAME = "security";
        public BzResponse GetSecurityResultInfo(string deviceId)
        {
            var payloadDic = new Dictionary<string, object>();
            payloadDic.Add("device_id", deviceId);

            var arg = new ServerRequestArgument();
            arg.FunctionName = FUNCTION_NAME;
            arg.CommandName    = "GET_SECURITY_RESULT_INFO";
            arg.RequestDic   = payloadDic;
            arg.ResponseDataType = ResponseDataType.RESPONSE_DATA_CLASS;
            arg.DataType       = typeof(SecurityResultInfoResponseData);

            return HttpRequest(arg);
        }
    }
}
