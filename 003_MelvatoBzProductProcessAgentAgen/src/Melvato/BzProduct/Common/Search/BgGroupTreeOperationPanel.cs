using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;

using Melvato.Common;
using Melvato.BzProduct.Common;
using Melvato.BzProduct.Functional.ServerInterface.Group;
using Melvato.BzProduct.Functional.ServerInterface.Interface;

namespace Melvato.BzProduct.Common.Search
{
    /// <summary>
    /// グループツリー操作パネル。
    /// 検索カテゴリ (グループカテゴリのグループID) の配下のグループを管理サーバから取得してツリーに表示し、
    /// 選択されたグループを GroupSelected で通知する。配下のグループはノードを開いたときに取得する。
    /// </summary>
    public class BgGroupTreeOperationPanel : UserControl
    {
        /// <summary>グループ選択時</summary>
        public event SelectedGroupEventHandler GroupSelected;

        private Panel panelCategory;
        private ComboBox comboCategory;
        private TreeView treeGroup;

        private GroupIF groupIF = new GroupIF();
        private string initializeToken;
        private int? tenantNo;

        public BgGroupTreeOperationPanel()
        {
            this.panelCategory = new Panel();
            this.comboCategory = new ComboBox();
            this.treeGroup = new TreeView();

            this.comboCategory.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboCategory.Dock = DockStyle.Fill;
            this.comboCategory.SelectedIndexChanged += new EventHandler(this.comboCategory_SelectedIndexChanged);
            this.panelCategory.Controls.Add(this.comboCategory);
            this.panelCategory.Dock = DockStyle.Top;
            this.panelCategory.Height = this.comboCategory.PreferredHeight;

            this.treeGroup.Dock = DockStyle.Fill;
            this.treeGroup.HideSelection = false;
            this.treeGroup.BeforeExpand += new TreeViewCancelEventHandler(this.treeGroup_BeforeExpand);
            this.treeGroup.AfterSelect += new TreeViewEventHandler(this.treeGroup_AfterSelect);

            this.Controls.Add(this.treeGroup);
            this.Controls.Add(this.panelCategory);
        }

        /// <summary>検索するグループカテゴリのID (ツリーの起点)</summary>
        [DefaultValue(0L)]
        public long SearchCategoryID { get; set; }

        /// <summary>現在選択されているグループカテゴリのID</summary>
        [DefaultValue(0L)]
        public long CurrentSelectCategoryID { get; set; }

        /// <summary>ログオンユーザーID</summary>
        [DefaultValue(0)]
        public int LogonUserId { get; set; }

        /// <summary>呼び出し元と共有するデータ</summary>
        [DefaultValue(null)]
        public object ShareData { get; set; }

        /// <summary>
        /// カテゴリ選択パネルの表示・非表示
        /// </summary>
        public void SetCategoryPanelVisible(bool visible)
        {
            this.panelCategory.Visible = visible;
        }

        /// <summary>
        /// 既定のグループカテゴリを設定する
        /// </summary>
        public void SetDefaultCategory(long categoryId)
        {
            this.CurrentSelectCategoryID = categoryId;
        }

        /// <summary>
        /// 管理サーバへの要求に付ける初期化トークンとテナント番号を設定する
        /// </summary>
        public void SetInitializeToken(string initializeToken, int tenantNo)
        {
            this.initializeToken = initializeToken;
            this.tenantNo = tenantNo;
        }

        /// <summary>
        /// グループデータを管理サーバから再取得してツリーを作り直す。取得に失敗したときは例外を投げる。
        /// </summary>
        public void ReloadGroupData()
        {
            NcLogger.Trace(MethodBase.GetCurrentMethod(), "ReloadGroupData() SearchCategoryID={0}", this.SearchCategoryID);

            if (this.panelCategory.Visible)
            {
                List<GroupResponseData> categories = RequestGroups(GroupDefine.SERACH_CONDITION.CATEGORY_LIST, 0);
                this.comboCategory.BeginUpdate();
                this.comboCategory.Items.Clear();
                foreach (GroupResponseData category in categories)
                {
                    this.comboCategory.Items.Add(new GroupItem(category));
                }
                this.comboCategory.EndUpdate();
            }

            this.CurrentSelectCategoryID = this.SearchCategoryID;

            this.treeGroup.BeginUpdate();
            try
            {
                this.treeGroup.Nodes.Clear();
                foreach (GroupResponseData group in RequestUnderGroups(this.SearchCategoryID))
                {
                    this.treeGroup.Nodes.Add(CreateNode(group));
                }
            }
            finally
            {
                this.treeGroup.EndUpdate();
            }
        }

        /// <summary>
        /// 対象グループの直下のグループ一覧を取得する (対象グループ自身は除く)
        /// </summary>
        private List<GroupResponseData> RequestUnderGroups(long groupId)
        {
            List<GroupResponseData> list = new List<GroupResponseData>();
            foreach (GroupResponseData group in RequestGroups(GroupDefine.SERACH_CONDITION.UNDER_GROUPID, groupId))
            {
                if (group.GetGroupID() != groupId)
                {
                    list.Add(group);
                }
            }
            return list;
        }

        private List<GroupResponseData> RequestGroups(GroupDefine.SERACH_CONDITION condition, long groupId)
        {
            GroupInfoRequest request = new GroupInfoRequest();
            request.Condition = condition;
            if (condition != GroupDefine.SERACH_CONDITION.CATEGORY_LIST)
            {
                request.TargetGroupId = groupId;
            }
            request.InitializeToken = this.initializeToken;
            request.TenantNo = this.tenantNo;

            BzResponse response = groupIF.GetGroupInfo(request);
            if (response == null || !response.Result)
            {
                throw new InvalidOperationException(string.Format("GroupIF.GetGroupInfo() failed. condition={0} group={1}", condition, groupId));
            }

            GroupResponseListData listData = response.ResultData as GroupResponseListData;
            if (listData == null || listData.GroupDataList == null)
            {
                return new List<GroupResponseData>();
            }
            return listData.GroupDataList;
        }

        private TreeNode CreateNode(GroupResponseData group)
        {
            TreeNode node = new TreeNode(group.GetGroupName());
            node.Tag = group;
            // 配下は開いたときに取得する
            node.Nodes.Add(new TreeNode());
            return node;
        }

        private void treeGroup_BeforeExpand(object sender, TreeViewCancelEventArgs e)
        {
            TreeNode node = e.Node;
            if (node.Nodes.Count != 1 || node.Nodes[0].Tag != null)
            {
                return;
            }

            GroupResponseData group = (GroupResponseData)node.Tag;
            try
            {
                List<GroupResponseData> children = RequestUnderGroups(group.GetGroupID());
                this.treeGroup.BeginUpdate();
                node.Nodes.Clear();
                foreach (GroupResponseData child in children)
                {
                    node.Nodes.Add(CreateNode(child));
                }
                this.treeGroup.EndUpdate();
            }
            catch (Exception ex)
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(), "配下のグループの取得に失敗。{0}", ex.Message);
                e.Cancel = true;
            }
        }

        private void treeGroup_AfterSelect(object sender, TreeViewEventArgs e)
        {
            GroupResponseData group = e.Node == null ? null : e.Node.Tag as GroupResponseData;
            if (group == null || GroupSelected == null)
            {
                return;
            }
            GroupSelected(this, EventArgs.Empty, group, e.Node.Parent != null);
        }

        private void comboCategory_SelectedIndexChanged(object sender, EventArgs e)
        {
            GroupItem item = this.comboCategory.SelectedItem as GroupItem;
            if (item == null)
            {
                return;
            }
            this.SearchCategoryID = item.Group.GetGroupID();
            ReloadGroupData();
        }

        /// <summary>コンボボックスの項目</summary>
        private class GroupItem
        {
            public GroupItem(GroupResponseData group)
            {
                this.Group = group;
            }

            public GroupResponseData Group { get; private set; }

            public override string ToString()
            {
                return this.Group.GetGroupName();
            }
        }
    }
}
