/*
 * Wraps the server's "employee" function with a single call that fetches employee information and
 * returns the inherited HttpRequest result unchanged.
 */
using System;
using System.Collections.Generic;
using Melvato.BzProduct.Common;
using Melvato.BzProduct.Functional.ServerInterface.Employee;


namespace Melvato.BzProduct.Functional.ServerInterface.Interface
{
    /// <summary>
    /// 従業員連携API実行クラス
    /// </summary>
    public class EmployeeIF : BzBaseServerIF
    {
        /// <summary>
        /// サーバ機能名
        /// </summary>
        const string FUNCTION_NAME = "employee";

        /// <summary>
        /// 従業員情報取得
        /// </summary>
        /// <param name="request">従業員情報取得REQUEST情報</param>
        /// <returns></returns>
        public BzResponse GetEmployeeInfo(EmployeeInfoRequest request)
        {
            // The request is supplied twice: as a dictionary of its properties in RequestDic and
            // as the object itself in RequestData. Which of the two is used is left to the
            // inherited HttpRequest.
            Dictionary<String, Object> reqDic = base.ConvertPropertyToDictionary(request);
            ServerRequestArgument ServerRequestArgument = new ServerRequestArgument();
            ServerRequestArgument.FunctionName = FUNCTION_NAME;
            ServerRequestArgument.CommandName = "GET_EMPLOYEE";
            ServerRequestArgument.RequestDic = reqDic;
            ServerRequestArgument.RequestData = request;
            // The result is read as an array of EmployeeInfoResponseData.
            ServerRequestArgument.ResponseDataType = BzBaseServerIF.ResponseDataType.ARRAY_OBJECT;
            ServerRequestArgument.DataType = typeof(EmployeeInfoResponseData);
            return HttpRequest(ServerRequestArgument);
        }



    }
    
}
