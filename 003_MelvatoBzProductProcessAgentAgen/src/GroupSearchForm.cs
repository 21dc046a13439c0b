/*
 * A modal dialog that lets the user pick one group from a tree panel limited to a single group
 * category. The caller sets GroupCategoryId, GroupCategoryName, LogonUserId and the initialize
 * token before the form loads, because the Load handler copies them into the tree panel and then
 * reloads group data. Each GroupSelected event from the panel stores that group's id and name.
 * After the dialog returns OK, the caller reads them with GetSelectedGroupId and
 * GetSelectedGroupName.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;

using Melvato.BzProduct.Functional.ServerInterface.Group;
using Melvato.BzProduct.Common.Search;

using Melvato.Gui;
using Melvato.Gui.Part;
using Melvato.Gui.Util;
using Melvato.Gui.Dialog;
using Melvato.Common;



namespace Melvato.BzProduct.Process.Agent.AgentInitConfig
{
/// <summary>
/// 設置グループ選択フォームクラス。
/// </summary>
    public class GroupSearchForm : NgForm
    {
        private IContainer components;
        private NgGroupBox ngGroupBoxAdminInfo;

        private TableLayoutPanel tableLayoutPanel1;
        private NgTextBox textAssetNo;
        private NgLabel labelMcNo;
        private NgTextBox textGroup;
        private NgGroupBox ngGroupBox1;
        private NgLabel lblCategoryGroupName;
        private NgLabel ngLabel1;
        private NgButton btnExecute;
        private BgGroupTreeOperationPanel bgGroupTreeOperationPanel;
        private NgCancelButton btnCancel;
        private NgOkButton ngOkButton1;


        private long groupCategoryId;

        /// <summary>
        /// These stay at 0 and null until the tree raises GroupSelected. Each later selection
        /// overwrites them, and the OK handler does not check that a selection was made.
        /// </summary>
        private long selectedGroupId;
        private string selectedGroupName;

        private string groupCategoryName;
        public int LogonUserId;

        public string GroupCategoryName
        {
            set { this.groupCategoryName = value; }
            get { return this.groupCategoryName; }
        }

        public long GroupCategoryId
        {
            get { return this.groupCategoryId; }
            set { this.groupCategoryId = value; }
        }

        public GroupSearchForm()
        {
            InitializeComponent();
        }

        public long GetSelectedGroupId()
        {
            return this.selectedGroupId;
        }

        public string GetSelectedGroupName()
        {
            return this.selectedGroupName;
        }

    #region メソッド

        private void GroupSearchForm_Load(object sender, EventArgs e)
        {
            // カーソルを待機状態にする
            CursorControl.WaitCursor();

            // フォームの規定のボタンを指定
            AcceptButton = btnExecute;
            // With CancelButton set, Esc activates btnCancel. Its designer DialogResult is Cancel,
            // and its click handler also sets Cancel and closes.
            CancelButton = btnCancel;

            // グループのカテゴリコンボボックスを非表示にする
            bgGroupTreeOperationPanel.SetCategoryPanelVisible(false);

            // 検索グループカテゴリを設定する。
            bgGroupTreeOperationPanel.SetDefaultCategory(groupCategoryId);

            // The same category id goes to SetDefaultCategory and to SearchCategoryID, so the
            // hidden category selector and the search scope both point at the caller's category.
            bgGroupTreeOperationPanel.SearchCategoryID = this.groupCategoryId;

            bgGroupTreeOperationPanel.LogonUserId = LogonUserId;
            
            lblCategoryGroupName.Text = this.groupCategoryName;

            // Only the reload is guarded. The catch does not rethrow, so the cursor is reset below
            // whether or not the reload fails.
            try
            {
                // グループデータを再取得する。
                bgGroupTreeOperationPanel.ReloadGroupData();
            }
            catch (Exception ex)
            {
                NcLogger.Error(MethodInfo.GetCurrentMethod(), "Exception occurred when reload group data.");
                NcLogger.WriteException(ex);

                NgMessageBox.Show(NcMessage.GetMessage("BZP-5038"), this.Text, 
                                    MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                // No, rather than Cancel, lets the caller tell a failed data load apart from the
                // user pressing Cancel.
                DialogResult = DialogResult.No;
                Close();
            }

            // カーソルをデフォルトの状態にする
            CursorControl.DefaultCursor();
        }

        /// <summary>
        /// [キャンセル]ボタンクリック時処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void ngCancelButton1_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }


	    /// <summary>
	    /// グループ選択時処理
	    /// </summary>
	    /// <param name="sender"></param>
	    /// <param name="e"></param>
	    /// <param name="grpdt"></param>
	    /// <param name="isSubordinate"></param>
	    private void bgGroupTreeOperationPanel_GroupSelected(object sender, EventArgs e, GroupResponseData grpdt, bool isSubordinate)
	    {
		    NcLogger.Trace(MethodInfo.GetCurrentMethod(), "グループ選択時処理");

		    selectedGroupId = grpdt.GetGroupID();
            selectedGroupName = grpdt.GetGroupName();
	    }
        /// <summary>
        /// OKボタンが押下された場合。
        /// </summary>
        /// <param name="sender">送信元オブジェクト</param>
        /// <param name="e">イベント</param>
        private void ngOkButton1_Click(object sender, EventArgs e)
        {
           this.DialogResult = DialogResult.OK;
           this.Close();
        }

        /// <summary>
        /// 各パネルに初期化トークンを設定する
        /// </summary>
        /// <param name="initializeToken">初期化トークン</param>
        public void SetInitializeToekn(string initializeToken, int tenantNo)
        {
            // The token and tenant number are passed straight to the tree panel and are not kept
            // on the form.
            this.bgGroupTreeOperationPanel.SetInitializeToken(initializeToken, tenantNo);
        }



    #endregion



	protected override void Dispose(bool disposing)
	{
		// InitializeComponent never assigns components, so for this form the null check skips its
		// disposal.
		if (disposing && (components != null))
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}


	/// <summary>
	/// Sizes, positions and texts come from the form's resources. The designer code also hooks
	/// GroupSelected, the Cancel and OK clicks, and Load to the handlers above.
	/// </summary>
	private void InitializeComponent()
	{
		ComponentResourceManager resources = new ComponentResourceManager(typeof(GroupSearchForm));
		this.ngGroupBoxAdminInfo = new Melvato.Gui.Part.NgGroupBox();
		this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
		this.textGroup = new Melvato.Gui.Part.NgTextBox();
		this.textAssetNo = new Melvato.Gui.Part.NgTextBox();
		this.labelMcNo = new Melvato.Gui.Part.NgLabel();
		this.ngGroupBox1 = new Melvato.Gui.Part.NgGroupBox();
		this.lblCategoryGroupName = new Melvato.Gui.Part.NgLabel();
		this.ngLabel1 = new Melvato.Gui.Part.NgLabel();

		this.btnExecute = new Melvato.Gui.Part.NgButton();
		this.bgGroupTreeOperationPanel = new Melvato.BzProduct.Common.Search.BgGroupTreeOperationPanel();
		this.btnCancel = new Melvato.Gui.Part.NgCancelButton();
		this.ngOkButton1 = new Melvato.Gui.Part.NgOkButton();
		this.tableLayoutPanel1.SuspendLayout();
		this.SuspendLayout();
		resources.ApplyResources(this.ngGroupBoxAdminInfo, "ngGroupBoxAdminInfo");
		this.ngGroupBoxAdminInfo.BorderColor = System.Drawing.SystemColors.ControlDark;
		this.ngGroupBoxAdminInfo.Name = "ngGroupBoxAdminInfo";
		this.ngGroupBoxAdminInfo.TabStop = false;
		resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
		this.tableLayoutPanel1.Controls.Add(this.textAssetNo, 1, 1);
		this.tableLayoutPanel1.Controls.Add(this.labelMcNo, 0, 1);
		this.tableLayoutPanel1.Name = "tableLayoutPanel1";
		resources.ApplyResources(this.textGroup, "textGroup");
		this.textGroup.Name = "textGroup";
		this.textGroup.ReadOnly = true;
		resources.ApplyResources(this.textAssetNo, "textAssetNo");
		this.textAssetNo.Name = "textAssetNo";
		resources.ApplyResources(this.labelMcNo, "labelMcNo");
		this.labelMcNo.Name = "labelMcNo";
		resources.ApplyResources(this.ngGroupBox1, "ngGroupBox1");
		this.ngGroupBox1.BorderColor = System.Drawing.SystemColors.ControlDark;
		this.ngGroupBox1.Name = "ngGroupBox1";
		this.ngGroupBox1.TabStop = false;
		resources.ApplyResources(this.lblCategoryGroupName, "lblCategoryGroupName");
		this.lblCategoryGroupName.Name = "lblCategoryGroupName";

		resources.ApplyResources(this.ngLabel1, "ngLabel1");
		this.ngLabel1.Name = "ngLabel1";
		
		
		this.btnExecute.BackColor = System.Drawing.SystemColors.Control;
		resources.ApplyResources(this.btnExecute, "btnExecute");
		this.btnExecute.Name = "btnExecute";
		this.btnExecute.UseVisualStyleBackColor = true;
		resources.ApplyResources(this.bgGroupTreeOperationPanel, "bgGroupTreeOperationPanel");
		this.bgGroupTreeOperationPanel.CurrentSelectCategoryID = 0;
		this.bgGroupTreeOperationPanel.MinimumSize = new System.Drawing.Size(240, 400);
		this.bgGroupTreeOperationPanel.Name = "bgGroupTreeOperationPanel";
		this.bgGroupTreeOperationPanel.SearchCategoryID = 0;
		this.bgGroupTreeOperationPanel.ShareData = null;
		this.bgGroupTreeOperationPanel.GroupSelected += new Melvato.BzProduct.Common.Search.SelectedGroupEventHandler(this.bgGroupTreeOperationPanel_GroupSelected);
		
		resources.ApplyResources(this.btnCancel, "btnCancel");
		this.btnCancel.BackColor = System.Drawing.SystemColors.Control;
		this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
		this.btnCancel.Name = "btnCancel";
		this.btnCancel.UseVisualStyleBackColor = true;
		this.btnCancel.Click += new System.EventHandler(this.ngCancelButton1_Click);
		
		resources.ApplyResources(this.ngOkButton1, "ngOkButton1");
		this.ngOkButton1.BackColor = System.Drawing.SystemColors.Control;
		this.ngOkButton1.Name = "ngOkButton1";
		this.ngOkButton1.UseVisualStyleBackColor = true;
		this.ngOkButton1.Click += new System.EventHandler(this.ngOkButton1_Click);
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
		resources.ApplyResources(this, "$this");
		this.ControlBox = false;
		this.Controls.Add(this.btnCancel);
		this.Controls.Add(this.ngOkButton1);
		this.Controls.Add(this.bgGroupTreeOperationPanel);
		this.Controls.Add(this.btnExecute);
		this.Controls.Add(this.lblCategoryGroupName);
		this.Controls.Add(this.ngLabel1);
		this.Controls.Add(this.ngGroupBox1);
		this.Controls.Add(this.ngGroupBoxAdminInfo);
		this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
		this.MaximizeBox = false;
		this.MinimizeBox = false;
		this.Name = "GroupSearchForm";
		this.Load += new System.EventHandler(this.GroupSearchForm_Load);
		this.tableLayoutPanel1.ResumeLayout(false);
		this.tableLayoutPanel1.PerformLayout();
		base.ResumeLayout(false);
		base.PerformLayout();
	
	}
}
} // end of namespace
