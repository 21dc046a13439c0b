/*
 * Queries the server's "update" function. Three methods send GET_UPDATE_MODULE_LIST with an
 * UpdateModuleListRequest whose MODULE_TYPE and single VersionInfo choose which modules to list,
 * and each expects an UpdateModuleListResponse. IsOptionConsoleUpdated instead sends two installer
 * date strings in a dictionary and expects an UpdateOptionConsoleResponse. The methods share
 * nothing but the function name, and each builds its own request argument.
 */
using System;
using System.Collections.Generic;

using Melvato.BzProduct.Common;
using Melvato.BzProduct.Functional.ServerInterface.Update;

namespace Melvato.BzProduct.Functional.ServerInterface.Interface
{
    public class UpdateIF : BzBaseServerIF
    {
        private const string FUNCTION_NAME = "update";

        /// <summary>
        /// クライアント更新のモジュールリストを取得
        /// </summary>
        /// <param name="versionNo">クライアントのバージョン情報を指定</param>
        /// <returns>WSレスポンス</returns>
        public BzResponse GetUpdateModuleList(long versionNo)
        {
            var requestData = new UpdateModuleListRequest();
            // SPECIFIC_VERSION together with the single VersionInfo holding versionNo forms the
            // query.
            requestData.Type = UpdateModuleListRequest.MODULE_TYPE.SPECIFIC_VERSION;
            requestData.VersionInfoList.Add(
                new VersionInfo(versionNo)
            );

            var arg = new ServerRequestArgument();
            arg.FunctionName = FUNCTION_NAME;
            arg.CommandName = "GET_UPDATE_MODULE_LIST";
            arg.RequestData = requestData;
            arg.ResponseDataType = ResponseDataType.RESPONSE_DATA_CLASS;
            arg.DataType = typeof(UpdateModuleListResponse);

            return HttpRequest(arg);
        }

        /// <summary>
        /// Uses ALL_MODULE but still adds one VersionInfo, with version 0, so the list is never
        /// empty.
        /// </summary>
        public BzResponse GetUpdateModuleListAll()
        {
            var requestData = new UpdateModuleListRequest();
            requestData.Type = UpdateModuleListRequest.MODULE_TYPE.ALL_MODULE;
            requestData.VersionInfoList.Add(
                new VersionInfo(0)
            );

            var arg = new ServerRequestArgument();
            arg.FunctionName = FUNCTION_NAME;
            arg.CommandName = "GET_UPDATE_MODULE_LIST";
            arg.RequestData = requestData;
            arg.ResponseDataType = ResponseDataType.RESPONSE_DATA_CLASS;
            arg.DataType = typeof(UpdateModuleListResponse);

            return HttpRequest(arg);
        }
        
        /// <summary>
        /// Same request shape as GetUpdateModuleList, differing only in
        /// MODULE_TYPE.OVER_CURRENT_VERSION.
        /// </summary>
        public BzResponse GetUpdateModuleListOverCurrentVersion(long versionNo)
        {
            var requestData = new UpdateModuleListRequest();
            requestData.Type = UpdateModuleListRequest.MODULE_TYPE.OVER_CURRENT_VERSION;
            requestData.VersionInfoList.Add(
                new VersionInfo(versionNo)
            );

            var arg = new ServerRequestArgument();
            arg.FunctionName = FUNCTION_NAME;
            arg.CommandName = "GET_UPDATE_MODULE_LIST";
            arg.RequestData = requestData;
            arg.ResponseDataType = ResponseDataType.RESPONSE_DATA_CLASS;
            arg.DataType = typeof(UpdateModuleListResponse);

            return HttpRequest(arg);
        }
        
        /// <summary>
        /// Both dates are passed as the caller's strings with no parsing or checking here. They are
        /// sent under "installer_date" and "rmc_installer_date".
        /// </summary>
        public BzResponse IsOptionConsoleUpdated(string consoleInstallerDate, string rmcInstallerDate)
        {
            var requestDic = new Dictionary<string, object>();
            requestDic.Add("installer_date", consoleInstallerDate);
            requestDic.Add("rmc_installer_date", rmcInstallerDate);

            var arg = new ServerRequestArgument();
            arg.FunctionName = FUNCTION_NAME;
            arg.CommandName    = "IS_OPTION_CONSOLE_UPDATED";
            arg.RequestDic   = requestDic;
            arg.ResponseDataType = ResponseDataType.RESPONSE_DATA_CLASS;
            arg.DataType       = typeof(UpdateOptionConsoleResponse);
            
            return HttpRequest(arg);
        }
    }
}
