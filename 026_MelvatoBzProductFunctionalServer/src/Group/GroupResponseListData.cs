using System.Collections.Generic;

namespace Melvato.BzProduct.Functional.ServerInterface.Group
{
    /// <summary>
    /// グループ情報レスポンスの一覧
    /// </summary>
    public class GroupResponseListData
    {
        /// <summary>
        /// The list starts empty, so GetCount is 0 rather than failing when nothing was set.
        /// </summary>
        public GroupResponseListData()
        {
            GroupDataList = new List<GroupResponseData>();
        }

        /// <summary>グループ一覧</summary>
        public List<GroupResponseData> GroupDataList { get; set; }

        /// <summary>
        /// 件数を返す（一覧が null の場合は 0）
        /// </summary>
        public int GetCount()
        {
            return GroupDataList == null ? 0 : GroupDataList.Count;
        }
    }
}
