/*
 * Builds a request for the "general" function's GET_RESEARCH_LOG_SETTING command and returns the
 * BzResponse produced by the inherited HttpRequest, expecting binary data typed as
 * GetResearchLogSettingResponse.
 */
using System.Collections.Generic;
using Melvato.BzProduct.Common;
using Melvato.BzProduct.Functional.ServerInterface.General;

namespace Melvato.BzProduct.Functional.ServerInterface.Interface
{
    /// <summary>
    /// 汎用機能のインターフェース 
    /// </summary>
    public class GeneralIF : BzBaseServerIF
    {
        /// <summary>機能名</summary>
        private const string FUNCTION_NAME = "general";

        /// <summary>
        /// リサーチログ設定を取得する
        /// </summary>
        /// <returns></returns>
        public BzResponse GetResearchLogSetting()
        {
            var arg = new ServerRequestArgument();
            arg.FunctionName = FUNCTION_NAME;
            arg.CommandName = "GET_RESEARCH_LOG_SETTING";

            // An empty dictionary is still assigned, so the command goes out with no request
            // fields.
            var requestData = new Dictionary<string, object>();
            arg.RequestDic = requestData;
            arg.ResponseDataType = ResponseDataType.BINARY_DATA;
            arg.DataType = typeof(GetResearchLogSettingResponse);

            return HttpRequest(arg);
        }
    }
}
