/*
 * Wraps the "inventory" function's server commands as methods. Each method fills a
 * ServerRequestArgument with the function name, a command name, the request parameters and the
 * expected response shape, then returns whatever the inherited HttpRequest produces. Parameters
 * come either from ConvertPropertyToDictionary on a request object or from a dictionary built key
 * by key. The expected reply differs per command: binary data, nothing, or a number read as bool.
 */
using System.Collections.Generic;
using Melvato.BzProduct.Common;
using Melvato.BzProduct.Functional.ServerInterface.Inventory;

namespace Melvato.BzProduct.Functional.ServerInterface.Interface
{
    /// <summary>
    /// 棚卸機能のインターフェース 
    /// </summary>
    public class InventoryIF : BzBaseServerIF
    {
        /// <summary>機能名</summary>
        private const string FUNCTION_NAME = "inventory";

        /// <summary>
        /// 棚卸情報取得
        /// </summary>
        /// <param name="requestData"></param>
        /// <returns></returns>
        public BzResponse GetInventoryInfo(InventoryInfoRequestData requestData)
        {
            // The request object's properties become the parameter dictionary, so the key names
            // sent depend on ConvertPropertyToDictionary.
            Dictionary<string, object> dic = ConvertPropertyToDictionary(requestData);

            var arg = new ServerRequestArgument();
            arg.FunctionName = FUNCTION_NAME;
            arg.CommandName = "GET_INVENTORY_INFO";
            arg.RequestDic = dic;
            arg.ResponseDataType = ResponseDataType.BINARY_DATA;
            arg.DataType = typeof(InventoryInfoResponseData);
            return HttpRequest(arg);
        }

        /// <summary>
        /// 棚卸履歴情報取得
        /// </summary>
        /// <param name="mcid">デバイスID</param>
        /// <param name="inventoryNo">棚卸起動番号</param>
        /// <returns></returns>
        public BzResponse GetInventoryHistory(string mcid, long? inventoryNo)
        {
            var requestData = new Dictionary<string, object>();
            requestData.Add("target_device_id", mcid);
            // The inventory_no key is added only when a value is given. For example,
            // GetInventoryHistory("D1", null) sends only target_device_id, while an inventoryNo of
            // 5 adds inventory_no = 5.
            if (inventoryNo != null)
            {
                requestData.Add("inventory_no", inventoryNo);
            }

            var arg = new ServerRequestArgument();
            arg.FunctionName = FUNCTION_NAME;
            arg.CommandName = "GET_INVENTORY_HISTORY";
            arg.RequestDic = requestData;
            arg.ResponseDataType = ResponseDataType.BINARY_DATA;
            arg.DataType = typeof(InventoryHistoryResponseData);
            return HttpRequest(arg);
        }

        /// <summary>
        /// 棚卸履歴情報取得
        /// </summary>
        /// <param name="mcid">デバイスID</param>
        /// <returns></returns>
        public BzResponse GetInventoryHistory(string mcid)
        {
            // Passing null means the request omits inventory_no and filters only by device.
            return GetInventoryHistory(mcid, null);
        }

        /// <summary>
        /// 棚卸履歴情報更新
        /// </summary>
        /// <param name="requestData"></param>
        /// <returns></returns>
        public BzResponse UpdateInventoryHistory(InventoryHistoryRequestData requestData)
        {
            Dictionary<string, object> dic = ConvertPropertyToDictionary(requestData);

            var arg = new ServerRequestArgument();
            arg.FunctionName = FUNCTION_NAME;
            arg.CommandName = "UPD_INVENTORY_HISTORY";
            arg.RequestDic = dic;
            // The update expects no response payload, so no DataType is set.
            arg.ResponseDataType = ResponseDataType.NONE;
            return HttpRequest(arg);
        }

        /// <summary>
        /// 棚卸履歴存在チェック
        /// </summary>
        /// <param name="assetid">資産管理番号</param>
        /// <param name="deviceid">デバイスID</param>
        /// <returns></returns>
        public BzResponse IsExistInventoryHistory(string assetid, string deviceid)
        {
            var requestData = new Dictionary<string, object>();
            // Both keys are added even when their values are null, because Dictionary.Add accepts
            // null values.
            requestData.Add("asset_id", assetid);
            requestData.Add("device_id", deviceid);

            var arg = new ServerRequestArgument();
            arg.FunctionName = FUNCTION_NAME;
            arg.CommandName = "IS_EXIST_INVENTORY_HISTORY";
            arg.RequestDic = requestData;
            // The existence check comes back as a number, and DataType bool is the type it is read
            // as.
            arg.ResponseDataType = ResponseDataType.NUMBER_DATA;
            arg.DataType = typeof(bool); 
            return HttpRequest(arg);
        }
    }
}
