using System;
using Melvato.BzProduct.Common;

namespace Melvato.BzProduct.Functional.ServerInterface.Group
{
    /// <summary>
    /// グループ情報レスポンス（1グループ分）
    /// </summary>
    public class GroupResponseData
    {
        /// <summary>グループID</summary>
        public long GroupId { get; set; }

        /// <summary>グループ名</summary>
        public string GroupName { get; set; }

        /// <summary>上位グループID（0以下：最上位）</summary>
        public long UplinkGroupId { get; set; }

        /// <summary>
        /// グループIDを返す
        /// </summary>
        public long GetGroupID()
        {
            return GroupId;
        }

        /// <summary>
        /// グループ名を返す
        /// </summary>
        public string GetGroupName()
        {
            return GroupName;
        }
    }
}
