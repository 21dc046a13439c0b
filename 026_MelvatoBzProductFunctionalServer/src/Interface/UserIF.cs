/*
 * Wraps the "user" function's server commands: looking up users by group, updating login state,
 * authenticating an account, listing group users and listing accessible group numbers. Each method
 * fills a ServerRequestArgument and returns the BzResponse from the inherited HttpRequest. Most
 * methods pass their parameters as a keyed dictionary. GetGroupUserList instead passes its request
 * object whole. Only GetAccesibleGroupNoList inspects the response before returning it.
 */
using System.Collections.Generic;
using Melvato.BzProduct.Common;
using Melvato.BzProduct.Functional.ServerInterface.User;
using Melvato.BzProduct.Functional.ServerInterface.Group;

namespace Melvato.BzProduct.Functional.ServerInterface.Interface
{
    /// <summary>
    /// ユーザー機能のインターフェース 
    /// </summary>
    public class UserIF : BzBaseServerIF
    {
        /// <summary>機能名</summary>
        private const string FUNCTION_NAME = "user";

        /// <summary>
        /// ユーザー情報を取得する
        /// </summary>
        /// <param name="groupId"></param>
        /// <returns></returns>
        public BzResponse GetUserInfo(long groupId)
        {
            var requestData = new Dictionary<string, object>();
            // The group id is sent under the key org_position, and the reply is read as an array
            // of UserInfoResponseData.
            requestData.Add("org_position", groupId);

            var arg = new ServerRequestArgument();
            arg.FunctionName = FUNCTION_NAME;
            arg.CommandName = "GET_USER_INFO";
            arg.RequestDic = requestData;
            arg.ResponseDataType = ResponseDataType.CLASS_DATA_ARRAY;
            arg.DataType = typeof(UserInfoResponseData);
            return HttpRequest(arg);
        }

        /// <summary>
        /// ログイン情報を更新する
        /// </summary>
        /// <param name="usid"></param>
        /// <param name="isLogin"></param>
        /// <returns></returns>
        public BzResponse UpdLonginInfo(long usid, bool isLogin)
        {
            var requestData = new Dictionary<string, object>();
            requestData.Add("usid", usid);
            requestData.Add("is_login", isLogin);

            var arg = new ServerRequestArgument();
            arg.FunctionName = FUNCTION_NAME;
            arg.CommandName = "UPD_LOGIN_INFO";
            arg.RequestDic = requestData;
            // Only the outcome matters here, so no response payload type is set.
            arg.ResponseDataType = ResponseDataType.NONE;
            return HttpRequest(arg);
        }

        /// <summary>
        /// ユーザー認証処理
        /// </summary>
        /// <param name="account">対象ユーザーのアカウント</param>
        /// <param name="password">対象ユーザーのパスワード</param>
        /// <returns>処理結果</returns>
        public BzResponse AuthUser(string account, string password)
        {
            var requestData = new Dictionary<string, object>();
            requestData.Add("account", account);
            requestData.Add("password", password);

            var arg = new ServerRequestArgument();
            arg.FunctionName = FUNCTION_NAME;
            arg.CommandName = "AUTH_USER";
            arg.RequestDic = requestData;
            arg.ResponseDataType = ResponseDataType.CLASS_DATA;
            return HttpRequest(arg);
        }

        /// <summary>
        /// グループユーザー一覧取得
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public BzResponse GetGroupUserList(GroupUserListRequest request)
        {
            var arg = new ServerRequestArgument();
            arg.FunctionName = FUNCTION_NAME;
            arg.CommandName = "GET_GROUP_USER_LIST";
            // Unlike the other methods, this one assigns the whole request object to RequestData
            // rather than building a dictionary for RequestDic.
            arg.RequestData = request;
            arg.ResponseDataType = ResponseDataType.CLASS_DATA_ARRAY;
            arg.DataType = typeof(GroupUserResponseData);
            return HttpRequest(arg);
        }

        /// <summary>
        /// Requests the group numbers available for a user token as an array of long values. On a
        /// successful, non-empty reply, it appends -1 to that list before returning the same
        /// response object.
        /// </summary>
        public BzResponse GetAccesibleGroupNoList(string userToken)
        {
            var requestData = new Dictionary<string, object>();
            requestData.Add("user_token", userToken);

            ServerRequestArgument arg = new ServerRequestArgument();
            arg.FunctionName = FUNCTION_NAME;
            arg.CommandName = "GET_ACCESSIBLE_GROUP_NO_LIST";
            arg.RequestDic = requestData;
            arg.ResponseDataType = ResponseDataType.NUMBER_DATA_ARRAY;
            arg.DataType = typeof(long);
            var response = HttpRequest(arg);

            // The list is changed only when the call succeeded and carried data. Otherwise the
            // response is returned untouched.
            if (response.IsSuccess() && response.HasData())
            {
                // The cast requires ResultData to be a List<long>, or it throws. Because this list
                // is modified in place, the caller sees the added element in response.ResultData.
                var groupIdList = (List<long>)response.ResultData;
                // An empty list stays empty. For example, [3, 7] becomes [3, 7, -1], while [] is
                // returned as [].
                if (groupIdList.Count > 0)
                {
                    groupIdList.Add(-1);
                }
            }
            return response;
        }
    }
}
