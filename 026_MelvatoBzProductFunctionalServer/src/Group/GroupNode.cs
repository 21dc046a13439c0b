using System.Collections.Generic;

namespace Melvato.BzProduct.Functional.ServerInterface.Group
{
    /// <summary>
    /// グループツリーの1要素（GroupIF.CreateGroupTree が組み立てる）
    /// </summary>
    public class GroupNode
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="data">グループ情報</param>
        public GroupNode(GroupResponseData data)
        {
            Data = data;
            Children = new List<GroupNode>();
        }

        /// <summary>グループ情報</summary>
        public GroupResponseData Data { get; private set; }

        /// <summary>グループID</summary>
        public long GroupId
        {
            get { return Data.GroupId; }
        }

        /// <summary>上位グループID</summary>
        public long UplinkGroupId
        {
            get { return Data.UplinkGroupId; }
        }

        /// <summary>配下のグループ</summary>
        public List<GroupNode> Children { get; private set; }

        /// <summary>アクセス可能なグループかどうか</summary>
        public bool Accessible { get; private set; }

        /// <summary>
        /// このノードと配下から、指定したグループIDのノードを探す（深さ優先）
        /// </summary>
        /// <param name="groupId">グループID</param>
        /// <returns>見つかったノード。無ければ null</returns>
        public GroupNode Find(long groupId)
        {
            if (GroupId == groupId)
            {
                return this;
            }
            foreach (GroupNode child in Children)
            {
                GroupNode found = child.Find(groupId);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        /// <summary>
        /// アクセス可能なグループID一覧からアクセス可否を設定する
        /// </summary>
        /// <param name="accessibleGpids">アクセス可能なグループID一覧（null：制限なし）</param>
        public void RefreshAccessible(List<long> accessibleGpids)
        {
            Accessible = accessibleGpids == null || accessibleGpids.Contains(GroupId);
        }
    }
}
