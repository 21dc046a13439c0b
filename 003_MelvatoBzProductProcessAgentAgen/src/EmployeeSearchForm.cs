/*
 * Dialog for choosing one employee, either by a code or name search on the first tab or by
 * browsing a group tree on the second. Load builds a tree rooted at group 3001 with that group's
 * children, and BeforeExpand fetches each further level one step ahead of the user. Selecting a
 * group fills the second list with its employees, and the search button fills the first list.
 * Execute reads the selected row of the list on the active tab, copies code, name, number and
 * group into the public properties and closes with OK. Every server request carries
 * InitializeToken and TenantNo, so both need to be set before the dialog is shown.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using Melvato.BzProduct.Common;
using Melvato.BzProduct.Functional.ServerInterface.Employee;
using Melvato.BzProduct.Functional.ServerInterface.Group;
using Melvato.BzProduct.Functional.ServerInterface.Interface;
using Melvato.Common;
using Melvato.Gui;
using Melvato.Gui.Dialog;
using Melvato.Gui.Util;

namespace Melvato.BzProduct.Process.Agent.AgentInitConfig
{
    /// <summary>担当者検索用ダイアログ</summary>
    public partial class EmployeeSearchForm : Form
    {
        /// <summary>担当者コード</summary>
        public string employeeCode { set; get; }
        /// <summary>担当者名</summary>
        public string employeeName { set; get; }
        /// <summary>担当者NO</summary>
        public Int64 employeeNo { set; get; }
        /// <summary>担当者所属グループNO</summary>
        public Int64 employeeGroupNo { set; get; }
        /// <summary>担当者所属グループ名</summary>
        public string employeeGroupName { set; get; }

        /// <summary>通信要求情報部を初期化する為のトークン</summary>
        public string InitializeToken { set; get; }
        /// <summary>テナントNo.</summary>
        public Int32 TenantNo { set; get; }

        /// <summary>
        /// Created in the Load handler, not the constructor, so the fetch helpers can only be used
        /// once Load has run.
        /// </summary>
        private GroupIF groupIF;
        private EmployeeIF employeeIF;

        /// <summary>コンストラクタ</summary>
        public EmployeeSearchForm()
        {
            // Builds the controls and wires all event handlers; the code radio button starts
            // checked.
            InitializeComponent();
        }

        /// <summary>フォームロード処理</summary>
        /// <param name="sender">control</param>
        /// <param name="e">e</param>
        private void EmployeeSearchForm_Load(object sender, EventArgs e)
        {
            // Enter triggers Execute and Esc triggers Cancel while the dialog has focus.
            this.AcceptButton = btnExecute;
            this.CancelButton = btnCancel;
            CursorControl.WaitCursor();

            // インタフェースクラス初期化
            groupIF = new GroupIF();
            employeeIF = new EmployeeIF();

            // グループツリーは、起動時は「特殊」の3001のみ。ノードを展開した時に取得子要素につながるグループを取得して追加する
            this.groupTreeView.Nodes.Clear();
            string unknownGroupName = NcMessage.GetMessage("BZP-5040");
            // The count label starts at zero until the first search runs.
            labelSearchCount.Text = NcMessage.GetMessage("BZP-5052", 0);
            // グループ一覧を取得
            List<GroupResponseData> groupList = getGroupList(3001L);
            TreeNode unknownNode = new TreeNode(unknownGroupName);
            unknownNode.ImageIndex = 0;

            // The root's flag is set because its children are added right here, not by
            // BeforeExpand.
            TreeNodeTag tag = new TreeNodeTag();
            tag.groupId = "3001";
            tag.childAdded = true;
            unknownNode.Tag = tag;
            // On a failed fetch getGroupList returns an empty list, so the root is added with no
            // children.
            if (groupList.Count > 0)
            {
                foreach (GroupResponseData group in groupList)
                {
                    // Groups with a non-positive number are left out of the first level.
                    if (group.GroupId > 0)
                    {
                        TreeNode tno = new TreeNode(group.GroupName);
                        tag = new TreeNodeTag();
                        tag.groupId = group.GroupId.ToString();
                        tno.Tag = tag;
                        unknownNode.Nodes.Add(tno);
                    }
                }
            }

            // The root is added only after all of its children are attached.
            this.groupTreeView.Nodes.Add(unknownNode);
            CursorControl.DefaultCursor();

            // リストビューセットアップ
            setupListView(empListView1);
            // Both lists get the same three visible columns; the fourth subitem set in
            // setEmployeeResult has no column, so it stays hidden.
            setupListView(empListView2);
        }

        /// <summary>リストビュー初期化</summary>
        /// <param name="listView">リストビューオブジェクト</param>
        private void setupListView(ListView listView)
        {
            // Single selection means btnExecute's SelectedItems[0] is the only selected row;
            // clearing columns keeps repeated setup from adding them twice.
            listView.View = View.Details;
            listView.FullRowSelect = true;
            listView.MultiSelect = false;
            listView.Columns.Clear();

            // The three headers match subitems 0 to 2 (code, name, group name), with widths of
            // 100, 100 and 200.
            addColumn(listView, NcMessage.GetMessage("BZP-5049"), 100);
            addColumn(listView, NcMessage.GetMessage("BZP-5050"), 100);
            addColumn(listView, NcMessage.GetMessage("BZP-5051"), 200);
        }

        /// <summary>リストビューに項目追加</summary>
        /// <param name="listView">リストビューオブジェクト</param>
        /// <param name="text">表示項目</param>
        /// <param name="width">表示幅</param>
        private void addColumn(ListView listView, string text, int width)
        {
            ColumnHeader ch = new ColumnHeader();
            ch.Text = text;
            ch.Width = width;
            listView.Columns.Add(ch);
        }

        /// <summary>グループツリー展開時の処理</summary>
        /// <param name="sender">control</param>
        /// <param name="e">e</param>
        private void groupTreeView_BeforeExpand(object sender, TreeViewCancelEventArgs e)
        {
            // 子要素が無いノードについて追加作業を行う
            GuiUtil.StartProcessing(this);
            // Reused for both the child being checked and each new grandchild.
            TreeNodeTag tag;

            // Walks the children of the node being expanded, not the node itself, loading each
            // child's own children. Each child then shows an expand sign before it is opened;
            // expanding the root, for example, loads the children of every first-level group.
            foreach (TreeNode nonChild in e.Node.Nodes)
            {
                tag = (TreeNodeTag)nonChild.Tag;
                // The flag is set before fetching, so a group is queried at most once even if its
                // parent is collapsed and expanded again or the fetch fails.
                if (!tag.childAdded)
                {
                    // 子ノードを追加してない場合
                    tag.childAdded = true;
                    // グループ一覧を取得
                    long groupId = long.Parse(tag.groupId);
                    // Non-positive groups are marked as done but never queried.
                    if (groupId > 0)
                    {

                        // One server request is made per unloaded child, so expanding a node with
                        // five new children sends five requests.
                        List<GroupResponseData> groupList = getGroupList(groupId);

                        foreach (GroupResponseData group in groupList)
                        {
                                // Unlike Load, this step adds every returned group, whatever its
                                // number.
                                TreeNode changeNode = new TreeNode(group.GroupName);
                                tag = new TreeNodeTag();
                                tag.groupId = group.GroupId.ToString();
                                changeNode.Tag = tag;
                                nonChild.Nodes.Add(changeNode);
                        }
                    }
                }
            }
            // Pairs with StartProcessing at the top of this handler.
            GuiUtil.StopProcessed();
        }

        /// <summary>グループツリーの選択が変わった時</summary>
        /// <param name="sender">control</param>
        /// <param name="e">e</param>
        private void groupTreeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            MethodBase mb = MethodBase.GetCurrentMethod();
            NcLogger.Trace(mb, "groupTreeView_AfterSelect start");
            // Every node built in this form carries a TreeNodeTag, so the cast holds for them.
            TreeNodeTag tag = (TreeNodeTag)e.Node.Tag;

            // Selecting the root parses "3001" and lists that group's employees.
            long groupId = long.Parse(tag.groupId);
            if (groupId > 0)
            {
                CursorControl.WaitCursor();
                NcLogger.Trace(mb, String.Format("Group search ({0})", groupId));
                // The group number is non-zero here, so getEmployeeList skips its over-100 prompt
                // and its no-result message.
                List<EmployeeInfoResponseData> employeeList = getEmployeeList(EmployeeDefine.SERACH_CONDITION.GROUPNO_SEARCH, groupId, null, null);
                if (employeeList != null)
                {
                    // Only the second list is replaced; the search tab's results stay as they
                    // were.
                    setEmployeeResult(employeeList, empListView2);
                }
                CursorControl.DefaultCursor();
            }

            NcLogger.Trace(mb, "groupTreeView_AfterSelect end");
        }

        /// <summary>担当者検索ボタンクリックの処理</summary>
        /// <param name="sender">control</param>
        /// <param name="e">e</param>
        private void buttonEmployeeSearch_Click(object sender, EventArgs e)
        {
            MethodBase mb = MethodBase.GetCurrentMethod();
            NcLogger.Trace(mb, "buttonEmployeeSearch_Click start");
            CursorControl.WaitCursor();
            // Both boxes are read; the CheckedChanged handlers clear the box of the mode not
            // chosen, so normally only one holds text.
            string sEmployeeCode = textEmployeeCode.Text;
            string sEmployeeName = textEmployeeName.Text;

            // Group number 0 marks a free search, which turns on the result-size checks in
            // getEmployeeList.
            List<EmployeeInfoResponseData> employeeList = getEmployeeList(EmployeeDefine.SERACH_CONDITION.EMPLOCDE_NAME_SEARCH, 0, sEmployeeCode, sEmployeeName);
            setEmployeeResult(employeeList, empListView1);
            // If the user turns down the over-100 prompt the list is empty, so the label shows 0.
            labelSearchCount.Text = NcMessage.GetMessage("BZP-5052", employeeList.Count);
            CursorControl.DefaultCursor();
            NcLogger.Trace(mb, "buttonEmployeeSearch_Click end");
        }

        /// <summary>担当者一覧をリストビューに設定</summary>
        /// <param name="employeeList">EmployeeInfoResponseData</param>
        /// <param name="listView">リストビューオブジェクト</param>
        private void setEmployeeResult(List<EmployeeInfoResponseData> employeeList, ListView listView)
        {
            // リストビュー設定           
            listView.Items.Clear();
            // One array is refilled for each employee before its row is built.
            String[] subitems = new String[4];
            foreach (EmployeeInfoResponseData employee in employeeList)
            {
                subitems[0] = employee.EmployeeCode;
                subitems[1] = employee.EmployeeName;
                subitems[2] = employee.GpName;
                // 表示しないけど、さっさと選べるように隠し項目に入れちゃう
                subitems[3] = employee.EmployeeNo.ToString();

                // The constructor takes the first string as the item text and the rest as
                // subitems, giving the four values.
                ListViewItem item = new ListViewItem(subitems);

                // 行単位に所属グループのコードと名称を隠し持つ
                EmployeeTag tag = new EmployeeTag();
                // Stored as text and parsed back with long.Parse in btnExecute_Click.
                tag.groupId = employee.GpNo.ToString();    // グループNo
                tag.groupName = employee.GpName;           // グループ名
                item.Tag = tag;
                listView.Items.Add(item);
            }
        }

        /// <summary>コードでの検索指定時の処理</summary>
        /// <param name="sender">control</param>
        /// <param name="e">e</param>
        private void rbEmployeeCode_CheckedChanged(object sender, EventArgs e)
        {
            // Switching to code search enables only the code box and empties the name box, so a
            // search sends only the code.
            textEmployeeCode.Enabled = true;
            textEmployeeName.Enabled = false;
            textEmployeeName.Text = "";
        }

        /// <summary>名称での検索指定時の処理</summary>
        /// <param name="sender">control</param>
        /// <param name="e">e</param>
        private void rbEmployeeName_CheckedChanged(object sender, EventArgs e)
        {
            // The reverse of code mode: only the name box stays enabled and the code box is
            // emptied.
            textEmployeeCode.Enabled = false;
            textEmployeeName.Enabled = true;
            textEmployeeCode.Text = "";
        }

        /// <summary>実行ボタンクリックの処理</summary>
        /// <param name="sender">control</param>
        /// <param name="e">e</param>
        private void btnExecute_Click(object sender, EventArgs e)
        {
            // Tab index 0 uses the search list and index 1 the group list.
            ListView targetListView = empListView1;
            if (this.tabControl1.SelectedIndex == 1)
            {
                targetListView = empListView2;
            }

            // With nothing selected a warning is shown and the dialog stays open.
            if (targetListView.SelectedItems.Count == 0)
            {
                NgMessageBox.Show(NcMessage.GetMessage("BZP-5044"),
                                  NcMessage.GetMessage("BZP-5048"),
                                  MessageBoxButtons.OK,
                                  MessageBoxIcon.Exclamation);
                return;
            }

            ListViewItem item = targetListView.SelectedItems[0];
            this.employeeCode = item.SubItems[0].Text;
            this.employeeName = item.SubItems[1].Text;
            // The hidden fourth subitem holds the employee number as text.
            this.employeeNo = long.Parse(item.SubItems[3].Text);
            EmployeeTag tag = (EmployeeTag)item.Tag;
            this.employeeGroupName = tag.groupName;
            this.employeeGroupNo = long.Parse(tag.groupId);
            // The caller checks for OK before reading the properties set above.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }
        /// <summary>閉じるボタンクリック時の処理</summary>
        /// <param name="sender">control</param>
        /// <param name="e">e</param>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Sets the same result the button's designer DialogResult already gives, then closes.
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        /// <summary>グループ一覧を取得する。</summary>
        /// <param name="parentGroupNo">parentグループNo</param>
        /// <returns>グループ一覧</returns>
        List<GroupResponseData> getGroupList(Int64 parentGroupNo)
        {
            MethodBase mb = MethodBase.GetCurrentMethod();
            NcLogger.Trace(mb, String.Format("getGroupList({0})", parentGroupNo));
            // Starts empty so that every failure path returns an empty list, never null.
            List<GroupResponseData> result = new List<GroupResponseData>();

            GroupInfoRequest groupRequest = new GroupInfoRequest();
            // Asks for the groups under parentGroupNo, with the unknown-group flag on.
            groupRequest.Condition = GroupDefine.SERACH_CONDITION.TARGETNO;
            groupRequest.TargetGroupId = parentGroupNo;
            groupRequest.UnknownGroupFlag = true;
            groupRequest.InitializeToken = InitializeToken;
            groupRequest.TenantNo = TenantNo;

            BzResponse res = groupIF.GetGroupInfo(groupRequest);

            // An error and a response without data are handled alike: logged, shown to the user,
            // and an empty list returned.
            if (res.IsError() || (!res.HasData()))
            {
                NcLogger.Error(mb, "get grouplist fail");
                ServerIFUtil.ShowErrorMessage(res, NcMessage.GetMessage("INV-1158"), NcMessage.GetMessage("BZP-5048"));
                return result;
            }
            NcLogger.Trace(mb, "getGroupList OK");

            // Group results arrive wrapped in GroupResponseListData, unlike employee results,
            // which are a bare list.
            result = ((GroupResponseListData)res.ResultData).GroupDataList;

            return result;
            }

        /// <summary>担当者一覧を取得する。</summary>
        /// <param name="condition">検索条件</param>
        /// <param name="groupno">グループ番号。0は不明</param>
        /// <param name="employeeCode">担当者コード</param>
        /// <param name="employeeName">担当者名</param>
        /// <returns>担当者一覧</returns>
        List<EmployeeInfoResponseData> getEmployeeList(EmployeeDefine.SERACH_CONDITION condition, Int64 groupno, string employeeCode, string employeeName)
        {
            MethodBase mb = MethodBase.GetCurrentMethod();
            NcLogger.Trace(mb, "getEmployeeList start");
            // Replaced either by the fresh empty list on failure or by the server's result.
            List<EmployeeInfoResponseData> employeeList = new List<EmployeeInfoResponseData>();
            EmployeeInfoRequest request = new EmployeeInfoRequest();
            request.Condition = condition;
            // 0 for free searches; a group number for tree selections.
            request.GpNo = groupno;
            request.EmployeeCode = employeeCode;
            request.EmployeeName = employeeName;
            request.InitializeToken = InitializeToken;
            request.TenantNo = TenantNo;

           BzResponse res = employeeIF.GetEmployeeInfo(request);

            if (res.IsError() || (!res.HasData()))
            {
                NcLogger.Error(mb, "get employeelist fail");
                ServerIFUtil.ShowErrorMessage(res, NcMessage.GetMessage("INV-1159"), NcMessage.GetMessage("BZP-5048"));
                return new List<EmployeeInfoResponseData>();
            }

            // The cast assumes ResultData is a List of EmployeeInfoResponseData.
            employeeList = (List<EmployeeInfoResponseData>)res.ResultData;
            // The size prompt and the no-result message apply only to free searches.
            if (groupno == 0)
            {
                // Prompts only above 100 results: 101 asks, 100 does not.
                if (employeeList.Count > 100)
                {
                    if (NgMessageBox.Show(NcMessage.GetMessage("BZP-5045", 100), 
                                          NcMessage.GetMessage("BZP-5048"),
                                          MessageBoxButtons.YesNo, 
                                          MessageBoxIcon.Asterisk) == DialogResult.No) {
                        // Declining returns an empty list, so the caller clears its list view and
                        // shows a count of 0.
                        return new List<EmployeeInfoResponseData>();
                    }
                }
                // An empty result still returns the empty list after the message, so the list view
                // is cleared.
                if (employeeList.Count == 0)
                {
                    NgMessageBox.Show(NcMessage.GetMessage("BZP-5047"),
                                          NcMessage.GetMessage("BZP-5048"),
                                          MessageBoxButtons.OK,
                                          MessageBoxIcon.Asterisk);
                }
            }

            NcLogger.Trace(mb, "getEmployeeList end");
            return employeeList;
        }

    }

    /// <summary>
    /// Per-node state in the group tree: the group number as text and whether that node's children
    /// have been fetched.
    /// </summary>
    public class TreeNodeTag
    {
        /// <summary>グループNo</summary>
        public String groupId;
        /// <summary>子要素を追加済かどうかのフラグ</summary>
        public Boolean childAdded;

        public TreeNodeTag()
        {
            this.groupId = "";
            this.childAdded = false;
        }
    }

    /// <summary>
    /// Attached to each list row so Execute can read the employee's group number and name without
    /// another server request.
    /// </summary>
    public class EmployeeTag
    {
        /// <summary>担当者所属グループCode</summary>
        public String groupId;
        /// <summary>担当者所属グループ名称</summary>
        public String groupName;
    }

}
