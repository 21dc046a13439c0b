/*
 * Sends resource commands to the server under the "resource" function name, using the request
 * helpers inherited from BzBaseServerIF. The status-report methods each build a
 * ResourceUpdateRequestData holding one item, with the type code as a decimal string and the
 * status as its integer value, and all of them pass it to UpdResourceUpdate. GetResource and
 * GetResourceList send a flat key-value dictionary instead of a request object. GetResource saves
 * the reply to a caller-given file name, and GetResourceList asks for a list of
 * ResourceResponseData. Each call builds a fresh ServerRequestArgument, and the constants are the
 * only state the methods share.
 */
using System;
using System.Collections.Generic;
using Melvato.BzProduct.Functional.ServerInterface.Resource;
using Melvato.BzProduct.Common;

namespace Melvato.BzProduct.Functional.ServerInterface.Interface
{
    public class ResourceIF : BzBaseServerIF
    {
        /// <summary>
        /// Function name used by every command in this class, so all of them reach the same
        /// server-side function.
        /// </summary>
        private const string FUNCTION_NAME = "resource";
        public const int FunctionID = 4400;
        /// <summary>
        /// Sent as the "res_type" string in GetResource, for example FILE goes out as "1".
        /// </summary>
        public enum GET_RESOURCE_TYPE
        {
            APPLICATION = 0
            , FILE = 1
        }

        /// <summary>
        /// Its numbers match UPD_RESOURCE_TYPE.APPLICATION and AGENT_UPDATE, so casting either enum
        /// gives the same wire code.
        /// </summary>
        public enum UPD_RESOURCE_APPLICATION_TYPE
        {
            APPLICATION = 0
            , AGENT = 8
        }

        /// <summary>
        /// Its numbers match UPD_RESOURCE_TYPE.FILE_DELETE and APP_DELETE, so deletion reports
        /// carry the same codes as the full type list.
        /// </summary>
        public enum UPD_RESOURCE_DELETE_TYPE
        {
            FILE_DELETE = 2
            , APPLICATION_DELETE = 3
        }

        /// <summary>
        /// The full set of resource type codes, which go out as numbers. Changing a value changes
        /// what the server receives.
        /// </summary>
        public enum UPD_RESOURCE_TYPE
        {
            APPLICATION = 0
            , FILE = 1
            , FILE_DELETE = 2
            , APP_DELETE = 3
            , LEARNING_CONTENTS = 4
            , AGENT_UPDATE = 8
        }

        /// <summary>
        /// Each value is sent unchanged in the item's integer Status, for example DOWNLOAD_ERROR is
        /// sent as -15.
        /// </summary>
        public enum UPD_STATUS_APPLICATION
        {
            FAILED = -1
            , UNEXPECTED = -99
            , NOT_GET = 0
            , GET = 1
            , INSTALLED = 9
            , NOT_DOWNLOAD = 80
            , NOT_APPLICABLE = 81
            , DOWNLOAD_ERROR = -15
            , INSTALL_ERROR = -16
            , CONNECT_ERROR = -18
            , INTERNAL_ERROR = -19
        }

        /// <summary>
        /// Only the UpdClientUpdateStatus overloads use it, always with the AGENT type code.
        /// </summary>
        public enum UPD_STATUS_CLIENT
        {
            CANNOT_INSTALL = -1
            , UNEXPECTED = -99
            , NOT_DOWNLOAD = 0
            , DOWNLOADED = 1
            , WAIT_REBOOT = 7
            , NOT_TARGET = 8
            , INSTALLED = 9
        }

        public enum UPD_STATUS_DELETE
        {
            UNEXPECTED = -99
            , NOT_DELETED = 0
            , DELETED = 1
        }

        public enum UPD_STATUS_FILE
        {
            FAILED = -1
            , FAILED_SD = -2
            , FAILED_BEFORE_EXEC = -3
            , FAILED_AFTER_EXEC = -4
            , FAILED_BEFORE_EXEC_NOT_FILE = -5
            , FAILED_AFTER_EXEC_NOT_FILE = -6
            , NOT_FILE = -17
            , CONNECT_ERROR = -18
            , UNEXPECTED = -99
            , NOT_EXECUTE = 0
            , EXECUTE = 1
            , PART_OF = 9
            , NOT_APPLICABLE = 81
        }

        public enum RES_ERROR_FLAG
        {
            ERROR_NOT_CHECK = 0
            , ERROR_CHECK = 1
        }

        public enum RES_CONNECT_USE
        {
            USER_INPUT = 0
            , REGIST_DATA = 1
        }

        public enum GET_RESOURCE_LIST_TYPE
        {
            ALL_DATA = 1
            , UNDISTRIBUTED = 2
        }

        /// <summary>
        /// Builds a one-item report, for example resourceType AGENT with status INSTALLED gives
        /// ResType "8" and Status 9.
        /// </summary>
        public BzResponse UpdResourceUpdateApplication(
              UPD_RESOURCE_APPLICATION_TYPE resourceType
            , string resId
            , UPD_STATUS_APPLICATION status
            )
        {
            var resUpdateData = new ResourceUpdateRequestData();
            var item = new ResourceUpdateRequestDataItem();
            // The cast to int comes before ToString because ToString on an enum gives its name,
            // such as "AGENT", not the digit.
            item.ResType = ((int)(resourceType)).ToString();
            item.ResId = resId;
            item.Status = (int)status;
            resUpdateData.ItemList.Add(item);

            return this.UpdResourceUpdate(resUpdateData);
        }

        /// <summary>
        /// The type code is fixed to UPD_RESOURCE_TYPE.FILE, so the item always carries ResType
        /// "1".
        /// </summary>
        public BzResponse UpdResourceUpdateFile(
              string resId
            , UPD_STATUS_FILE status
            )
        {
            var resUpdateData = new ResourceUpdateRequestData();
            var item = new ResourceUpdateRequestDataItem();
            item.ResType = ((int)(UPD_RESOURCE_TYPE.FILE)).ToString();
            item.ResId = resId;
            item.Status = (int)status;
            resUpdateData.ItemList.Add(item);

            return this.UpdResourceUpdate(resUpdateData);
        }

        /// <summary>
        /// Reports a deletion result, for example APPLICATION_DELETE with DELETED gives ResType "3"
        /// and Status 1.
        /// </summary>
        public BzResponse UpdResourceUpdateDeletion(
              UPD_RESOURCE_DELETE_TYPE resourceType
            , string resId
            , UPD_STATUS_DELETE status
            )
        {
            var resUpdateData = new ResourceUpdateRequestData();
            var item = new ResourceUpdateRequestDataItem();
            item.ResType = ((int)(resourceType)).ToString();
            item.ResId = resId;
            item.Status = (int)status;
            resUpdateData.ItemList.Add(item);

            return this.UpdResourceUpdate(resUpdateData);
        }

        /// <summary>
        /// Common sender for every update report. A caller may also pass data holding several items
        /// directly.
        /// </summary>
        public BzResponse UpdResourceUpdate(ResourceUpdateRequestData resUpdateData)
        {
            var arg = new ServerRequestArgument();
            arg.FunctionName = FUNCTION_NAME;
            arg.CommandName    = "UPD_RESOURCE_UPDATE";
            arg.RequestData  = resUpdateData;
            arg.ResponseDataType = ResponseDataType.NONE;

            return base.HttpRequest(arg);
        }

        /// <summary>
        /// The fileName argument goes only to HttpDownload as the save target and is not part of
        /// the payload. resId and resFileId are added exactly as passed.
        /// </summary>
        public BzResponse GetResource(
              GET_RESOURCE_TYPE resourceType
            , string resId
            , string resFileId
            , string fileName
            )
        {
            var payloadDic = new Dictionary<string, object>();
            payloadDic.Add("res_type", ((int)resourceType).ToString());
            payloadDic.Add("res_id", resId);
            payloadDic.Add("res_file_id", resFileId);

            var arg = new ServerRequestArgument();
            arg.FunctionName = FUNCTION_NAME;
            arg.CommandName    = "GET_RESOURCE";
            arg.RequestDic   = payloadDic;
            arg.ResponseDataType = ResponseDataType.NONE;

            return base.HttpDownload(arg, fileName);
        }

        /// <summary>
        /// Sends "1" for ALL_DATA or "2" for UNDISTRIBUTED, and names ResourceResponseData as the
        /// element type of the list it expects back.
        /// </summary>
        public BzResponse GetResourceList(
              GET_RESOURCE_LIST_TYPE type
            )
        {
            var payloadDic = new Dictionary<string, object>();
            payloadDic.Add("type", ((int)type).ToString());
            
            var arg = new ServerRequestArgument();
            arg.FunctionName = FUNCTION_NAME;
            arg.CommandName    = "GET_RESOURCE_LIST";
            arg.RequestDic   = payloadDic;
            arg.ResponseDataType = ResponseDataType.RESPONSE_DATA_CLASS_LIST;
            arg.DataType       = typeof(ResourceResponseData);
            
            return base.HttpRequest(arg);
        }
        
        /// <summary>
        /// Passes the caller's log data through unchanged and expects no typed response data.
        /// </summary>
        public BzResponse UpdResourceOperationLog(
              ResourceOperationLogRequestData requestData
            )
        {
            var arg = new ServerRequestArgument();
            arg.FunctionName = FUNCTION_NAME;
            arg.CommandName    = "UPD_RESOURCE_OPERATION_LOG";
            arg.RequestData  = requestData;
            arg.ResponseDataType = ResponseDataType.NONE;
            
            return base.HttpRequest(arg);
        }

        /// <summary>
        /// Reports the agent's own update state with the fixed ResId "0" and AGENT code "8".
        /// Version fields are left unset.
        /// </summary>
        public BzResponse UpdClientUpdateStatus(UPD_STATUS_CLIENT status)
        {
            var resUpdateData = new ResourceUpdateRequestData();
            var item = new ResourceUpdateRequestDataItem();
            item.ResType = ((int)(UPD_RESOURCE_APPLICATION_TYPE.AGENT)).ToString();
            item.ResId = "0";
            item.Status = (int)status;
            resUpdateData.ItemList.Add(item);

            return this.UpdResourceUpdate(resUpdateData);
        }

        /// <summary>
        /// Same as the single-argument overload, but also fills Version and HopeVersion with the
        /// given strings.
        /// </summary>
        public BzResponse UpdClientUpdateStatus(UPD_STATUS_CLIENT status, string version, string hopeVersion)
        {
            var resUpdateData = new ResourceUpdateRequestData();
            var item = new ResourceUpdateRequestDataItem();
            item.ResType = ((int)(UPD_RESOURCE_APPLICATION_TYPE.AGENT)).ToString();
            item.ResId = "0";
            item.Status = (int)status;
            item.Version = version;
            item.HopeVersion = hopeVersion;
            resUpdateData.ItemList.Add(item);

            return this.UpdResourceUpdate(resUpdateData);
        }
    }
}
