/*
 * Wraps the server's "group" function in typed calls: each public method fills a
 * ServerRequestArgument with a command name, request payload and expected response type, then
 * sends it through the inherited HttpRequest. The lookup methods all go through GetGroupInfo,
 * which rewraps the returned list into a GroupResponseListData, and the single-item variants then
 * unwrap the first element. Group path, management-center group and last-update queries send a
 * parameter dictionary instead and mostly return the response as received. CreateGroupTree is
 * separate: it shapes an already fetched flat group list into parent/child nodes in memory.
 */
using System.Collections.Generic;
using Melvato.BzProduct.Common;
using Melvato.BzProduct.Functional.ServerInterface.Group;
using static Melvato.BzProduct.Common.BzBaseServerIF;

namespace Melvato.BzProduct.Functional.ServerInterface.Interface
{
    public class GroupIF : BzBaseServerIF
    {
        /// <summary>
        /// Every request built in this class uses this function name, and only the CommandName
        /// varies.
        /// </summary>
        private const string FUNCTION_NAME = "group";

        public BzResponse GetGroupInfo(GroupInfoRequest request)
        {
            ServerRequestArgument arg = new ServerRequestArgument();
            arg.FunctionName = FUNCTION_NAME;
            arg.CommandName = "GET_GROUP";
            arg.RequestData = request;
            arg.ResponseDataType = ResponseDataType.Json;
            arg.DataType = typeof(GroupResponseData);
            BzResponse response = HttpRequest(arg);
            // When there is no data, ResultData is left as HttpRequest set it and is not wrapped.
            if (response.HasData())
            {
                // The cast expects HttpRequest to produce a List of GroupResponseData here.
                // Callers such as GetSingleGroupInfo rely on the rewrap below and cast ResultData
                // to GroupResponseListData.
                List<GroupResponseData> list = (List<GroupResponseData>)response.ResultData;
                GroupResponseListData list_data = new GroupResponseListData();
                list_data.GroupDataList = list;
                response.ResultData = list_data;
            }
            return response;
        }

        /// <summary>
        /// 全グループカテゴリの取得
        /// </summary>
        public BzResponse GetGroupCategory()
        {
            GroupInfoRequest request = new GroupInfoRequest();
            // Only the condition is set. TargetGroupId keeps whatever default GroupInfoRequest
            // gives it.
            request.Condition = GroupDefine.SERACH_CONDITION.CATEGORY_LIST;
            return GetGroupInfo(request);
        }

        /// <summary>
        /// 対象のグループと、直系の配下にあるグループの情報一覧を取得する
        /// </summary>
        /// <param name="groupId">グループID</param>
        public BzResponse GetUnderGroup(long groupId)
        {
            GroupInfoRequest request = new GroupInfoRequest();
            request.Condition = GroupDefine.SERACH_CONDITION.UNDER_GROUPID;
            request.TargetGroupId = groupId;
            return GetGroupInfo(request);
        }

        /// <summary>
        /// 対象のグループの配下にあるグループの情報一覧を再帰的に取得する
        /// </summary>
        /// <param name="groupId">グループID</param>
        public BzResponse GetUnderGroupAll(long groupId)
        {
            GroupInfoRequest request = new GroupInfoRequest();
            // Same shape as GetUnderGroup. Only the condition value differs.
            request.Condition = GroupDefine.SERACH_CONDITION.UNDER_GROUPID_ALL;
            request.TargetGroupId = groupId;
            return GetGroupInfo(request);
        }

        /// <summary>
        /// 社内組織グループの取得
        /// </summary>
        public BzResponse GetOrganizationGroup()
        {
            GroupInfoRequest request = new GroupInfoRequest();
            request.Condition = GroupDefine.SERACH_CONDITION.UNDER_GROUPID;
            // Uses the same condition as GetUnderGroup, with a fixed group ID in place of a
            // caller-supplied one.
            request.TargetGroupId = 3001L;
            return GetGroupInfo(request);
        }

        /// <summary>
        /// 指定したグループの情報を取得する
        /// </summary>
        public BzResponse GetSingleGroupInfo(long target_group_id)
        {
            GroupInfoRequest request = new GroupInfoRequest();
            request.Condition = GroupDefine.SERACH_CONDITION.GROUP_INFO;
            request.TargetGroupId = target_group_id;
            BzResponse response = GetGroupInfo(request);
            // After GetGroupInfo, ResultData is either the wrapped list or whatever HttpRequest
            // left when there was no data. The cast below is reached only in the first case.
            if (response.HasData())
            {
                GroupResponseListData list = (GroupResponseListData)response.ResultData;
                // An empty list gives ResultData null. Callers must check for null even when the
                // response reports data.
                if (list.GetCount() > 0)
                {
                    response.ResultData = list.GroupDataList[0];
                }
                else
                {
                    response.ResultData = null;
                }
            }
            return response;
        }

        /// <summary>
        /// 指定したグループの情報を取得する
        /// </summary>
        public BzResponse GetSingleGroupInfo(long target_group_id, string initializeToken, int? tenantNo)
        {
            GroupInfoRequest request = new GroupInfoRequest();
            request.Condition = GroupDefine.SERACH_CONDITION.GROUP_INFO;
            request.TargetGroupId = target_group_id;
            request.InitializeToken = initializeToken;
            // The tenant number is nullable here and is passed to the request as given.
            request.TenantNo = tenantNo;
            BzResponse response = GetGroupInfo(request);
            if (response.HasData())
            {
                GroupResponseListData list = (GroupResponseListData)response.ResultData;
                if (list.GetCount() > 0)
                {
                    response.ResultData = list.GroupDataList[0];
                }
                else
                {
                    response.ResultData = null;
                }
            }
            return response;
        }



        /// <summary>
        /// Unlike the group lookups, this sends a parameter dictionary and returns the response
        /// without rewrapping it.
        /// </summary>
        public BzResponse GetGroupPath(long group_id)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("group_id", group_id);
            ServerRequestArgument arg = new ServerRequestArgument();
            arg.FunctionName = FUNCTION_NAME;
            arg.CommandName = "GET_GROUP_PATH";
            arg.RequestDic = param;
            arg.ResponseDataType = ResponseDataType.JsonList;
            arg.DataType = typeof(GroupPathResponseListData);
            return HttpRequest(arg);
        }


        /// <summary>
        /// グループパスの取得
        /// </summary>
        public BzResponse GetGroupPath(long group_id, string initializeToken, int tenantNo)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("group_id", group_id);
            param.Add("initialize_token", initializeToken);
            // Here tenantNo is a plain int, so a tenant number is always added to the dictionary.
            param.Add("tenant_no", tenantNo);
            ServerRequestArgument arg = new ServerRequestArgument();
            arg.FunctionName = FUNCTION_NAME;
            arg.CommandName = "GET_GROUP_PATH";
            arg.RequestDic = param;
            arg.ResponseDataType = ResponseDataType.JsonList;
            arg.DataType = typeof(GroupPathResponseListData);
            return HttpRequest(arg);
        }


        /// <summary>
        /// 管理センターのグループマスタ取得
        /// </summary>
        public BzResponse GetMcGroup(string device_id)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("device_id", device_id);
            ServerRequestArgument arg = new ServerRequestArgument();
            arg.FunctionName = FUNCTION_NAME;
            arg.CommandName = "GET_MC_GROUP";
            arg.RequestDic = param;
            arg.ResponseDataType = ResponseDataType.Json;
            arg.DataType = typeof(McGroupResponseData);
            // Returns the whole result as HttpRequest built it. GetSingleMcGroup sends the same
            // request and unwraps it.
            return HttpRequest(arg);
        }

        public BzResponse GetSingleMcGroup(string device_id)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("device_id", device_id);
            ServerRequestArgument arg = new ServerRequestArgument();
            arg.FunctionName = FUNCTION_NAME;
            arg.CommandName = "GET_MC_GROUP";
            arg.RequestDic = param;
            arg.ResponseDataType = ResponseDataType.Json;
            arg.DataType = typeof(McGroupResponseData);
            BzResponse response = HttpRequest(arg);
            if (response.HasData())
            {
                // The cast expects a List of McGroupResponseData.
                List<McGroupResponseData> list = (List<McGroupResponseData>)response.ResultData;
                // Only the first entry is kept. An empty list gives ResultData null.
                if (list.Count > 0)
                {
                    response.ResultData = list[0];
                }
                else
                {
                    response.ResultData = null;
                }
            }
            return response;
        }
        
        /// <summary>
        /// 最終更新日時の取得
        /// </summary>
        public BzResponse GetLastUpdateTime()
        {
            // Sends no request data or parameters, only the function and command names.
            ServerRequestArgument arg = new ServerRequestArgument();
            arg.FunctionName = FUNCTION_NAME;
            arg.CommandName = "GET_LAST_UPDATE_DATE";
            arg.ResponseDataType = ResponseDataType.Json;
            arg.DataType = typeof(GroupLastUpdateDateResponse);
            return HttpRequest(arg);
        }
        
        /// <summary>
        /// グループリストからツリー構造のグループリストを作る
        /// </summary>
        public List<GroupNode> CreateGroupTree(List<GroupResponseData> groupList, List<long> accessibleGpids)
        {
            // The first pass attaches each node under a parent already placed in the tree. A node
            // whose parent comes later in groupList is left as a root here and is moved by the
            // second pass.
            List<GroupNode> rootGroupTree = new List<GroupNode>();
            for (int i = 0; i < groupList.Count; i++)
            {
                GroupNode newElement = new GroupNode(groupList[i]);
                newElement.RefreshAccessible(accessibleGpids);
                // The uplink ID is cast to int before it is compared and searched for.
                int uplinkId = (int)newElement.UplinkGroupId;
                // A zero or negative uplink marks a top-level group.
                if (uplinkId <= 0)
                {
                    //ルート要素が見つからないのであればリストに追加
                    rootGroupTree.Add(newElement);
                }
                else
                {
                    //親要素を探す
                    GroupNode parentElement = null;
                    // Searches the roots in order and takes the first match that Find returns.
                    for (int j = 0; j < rootGroupTree.Count; j++)
                    {
                        GroupNode find = rootGroupTree[j].Find(uplinkId);
                        if (find != null)
                        {
                            parentElement = find;
                            break;
                        }
                    }
                    if (parentElement == null)
                    {
                        //親要素が見つからなかったのでルート要素として扱うことにする
                        rootGroupTree.Add(newElement);
                    }
                    else
                    {
                        //親要素が見つかったので、子要素として登録
                        parentElement.Children.Add(newElement);
                    }
                }
            }


            // The copy is taken so the loop below can remove entries from rootGroupTree without
            // disturbing its own iteration. Moved nodes stay in the copy and can still be searched
            // as parents.
            List<GroupNode> rootGroupTree2 = new List<GroupNode>();
            for (int i = 0; i < rootGroupTree.Count; i++)
            {
                rootGroupTree2.Add(rootGroupTree[i]);
            }

            //なぜかルートに入ってしまうことがあるので、そういった要素を修正する
            for (int i = 0; i < rootGroupTree2.Count; i++)
            {
                // Example: groupList is [B (uplink 5), A (id 5, uplink 0)]. The first pass makes
                // both B and A roots. Here, when the loop reaches B, Find(5) on A's tree returns
                // A, so B becomes A's child and the result is [A].
                GroupNode gr = rootGroupTree2[i];
                long upgid = gr.UplinkGroupId;
                GroupNode upNode = null;
                for (int j = 0; j < rootGroupTree2.Count; j++)
                {
                    // Skips the node's own tree, so a node is not searched for inside itself.
                    if (rootGroupTree2[j].GroupId.Equals(gr.GroupId) == false)
                    {
                        GroupNode gn = rootGroupTree2[j].Find(upgid);
                        if (gn != null)
                        {
                            upNode = gn;
                            break;
                        }
                    }
                }
                // If no other tree holds the parent, the node stays a root.
                if (upNode != null)
                {
                    //子要素に移動する。
                    upNode.Children.Add(gr);
                    // The node is removed only from the returned list. It now lives under upNode.
                    rootGroupTree.Remove(gr);
                }
            }
            // Roots keep their first-pass order, minus any nodes moved under a parent.
            return rootGroupTree;
        }
    }
}
