namespace Melvato.BzProduct.Process.Agent.AgentInitConfig
{
    partial class EmployeeSearchForm
    {
        /// <summary>Designer variable used to keep track of non-visual components.</summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>Disposes resources used by the form.</summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EmployeeSearchForm));
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.empListView1 = new System.Windows.Forms.ListView();
            this.labelSearchCount = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.buttonEmployeeSearch = new System.Windows.Forms.Button();
            this.textEmployeeName = new Melvato.Gui.Part.NgTextBox();
            this.textEmployeeCode = new Melvato.Gui.Part.NgTextBox();
            this.rbEmployeeName = new System.Windows.Forms.RadioButton();
            this.rbEmployeeCode = new System.Windows.Forms.RadioButton();
            this.label2 = new System.Windows.Forms.Label();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.groupTreeView = new System.Windows.Forms.TreeView();
            this.treeImageList = new System.Windows.Forms.ImageList(this.components);
            this.empListView2 = new System.Windows.Forms.ListView();
            this.label5 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.btnExecute = new Melvato.Gui.Part.NgOkButton();
            this.btnCancel = new Melvato.Gui.Part.NgCancelButton();
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControl1
            // 
            this.tabControl1.AccessibleDescription = null;
            this.tabControl1.AccessibleName = null;
            resources.ApplyResources(this.tabControl1, "tabControl1");
            this.tabControl1.BackgroundImage = null;
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage2);
            this.tabControl1.Font = null;
            this.tabControl1.Multiline = true;
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.SizeMode = System.Windows.Forms.TabSizeMode.Fixed;
            // 
            // tabPage1
            // 
            this.tabPage1.AccessibleDescription = null;
            this.tabPage1.AccessibleName = null;
            resources.ApplyResources(this.tabPage1, "tabPage1");
            this.tabPage1.BackgroundImage = null;
            this.tabPage1.Controls.Add(this.empListView1);
            this.tabPage1.Controls.Add(this.labelSearchCount);
            this.tabPage1.Controls.Add(this.label3);
            this.tabPage1.Controls.Add(this.buttonEmployeeSearch);
            this.tabPage1.Controls.Add(this.textEmployeeName);
            this.tabPage1.Controls.Add(this.textEmployeeCode);
            this.tabPage1.Controls.Add(this.rbEmployeeName);
            this.tabPage1.Controls.Add(this.rbEmployeeCode);
            this.tabPage1.Controls.Add(this.label2);
            this.tabPage1.Font = null;
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // empListView1
            // 
            this.empListView1.AccessibleDescription = null;
            this.empListView1.AccessibleName = null;
            resources.ApplyResources(this.empListView1, "empListView1");
            this.empListView1.BackgroundImage = null;
            this.empListView1.Font = null;
            this.empListView1.Name = "empListView1";
            this.empListView1.UseCompatibleStateImageBehavior = false;
            this.empListView1.View = System.Windows.Forms.View.Details;
            // 
            // labelSearchCount
            // 
            this.labelSearchCount.AccessibleDescription = null;
            this.labelSearchCount.AccessibleName = null;
            resources.ApplyResources(this.labelSearchCount, "labelSearchCount");
            this.labelSearchCount.Font = null;
            this.labelSearchCount.Name = "labelSearchCount";
            // 
            // label3
            // 
            this.label3.AccessibleDescription = null;
            this.label3.AccessibleName = null;
            resources.ApplyResources(this.label3, "label3");
            this.label3.Font = null;
            this.label3.Name = "label3";
            // 
            // buttonEmployeeSearch
            // 
            this.buttonEmployeeSearch.AccessibleDescription = null;
            this.buttonEmployeeSearch.AccessibleName = null;
            resources.ApplyResources(this.buttonEmployeeSearch, "buttonEmployeeSearch");
            this.buttonEmployeeSearch.BackgroundImage = null;
            this.buttonEmployeeSearch.Font = null;
            this.buttonEmployeeSearch.Name = "buttonEmployeeSearch";
            this.buttonEmployeeSearch.UseVisualStyleBackColor = true;
            this.buttonEmployeeSearch.Click += new System.EventHandler(this.buttonEmployeeSearch_Click);
            // 
            // textEmployeeName
            // 
            this.textEmployeeName.AccessibleDescription = null;
            this.textEmployeeName.AccessibleName = null;
            resources.ApplyResources(this.textEmployeeName, "textEmployeeName");
            this.textEmployeeName.BackgroundImage = null;
            this.textEmployeeName.Font = null;
            this.textEmployeeName.Name = "textEmployeeName";
            // 
            // textEmployeeCode
            // 
            this.textEmployeeCode.AccessibleDescription = null;
            this.textEmployeeCode.AccessibleName = null;
            resources.ApplyResources(this.textEmployeeCode, "textEmployeeCode");
            this.textEmployeeCode.BackgroundImage = null;
            this.textEmployeeCode.Font = null;
            this.textEmployeeCode.Name = "textEmployeeCode";
            // 
            // rbEmployeeName
            // 
            this.rbEmployeeName.AccessibleDescription = null;
            this.rbEmployeeName.AccessibleName = null;
            resources.ApplyResources(this.rbEmployeeName, "rbEmployeeName");
            this.rbEmployeeName.BackgroundImage = null;
            this.rbEmployeeName.Font = null;
            this.rbEmployeeName.Name = "rbEmployeeName";
            this.rbEmployeeName.TabStop = true;
            this.rbEmployeeName.UseVisualStyleBackColor = true;
            this.rbEmployeeName.CheckedChanged += new System.EventHandler(this.rbEmployeeName_CheckedChanged);
            // 
            // rbEmployeeCode
            // 
            this.rbEmployeeCode.AccessibleDescription = null;
            this.rbEmployeeCode.AccessibleName = null;
            resources.ApplyResources(this.rbEmployeeCode, "rbEmployeeCode");
            this.rbEmployeeCode.BackgroundImage = null;
            this.rbEmployeeCode.Checked = true;
            this.rbEmployeeCode.Font = null;
            this.rbEmployeeCode.Name = "rbEmployeeCode";
            this.rbEmployeeCode.TabStop = true;
            this.rbEmployeeCode.UseVisualStyleBackColor = true;
            this.rbEmployeeCode.CheckedChanged += new System.EventHandler(this.rbEmployeeCode_CheckedChanged);
            // 
            // label2
            // 
            this.label2.AccessibleDescription = null;
            this.label2.AccessibleName = null;
            resources.ApplyResources(this.label2, "label2");
            this.label2.Font = null;
            this.label2.Name = "label2";
            // 
            // tabPage2
            // 
            this.tabPage2.AccessibleDescription = null;
            this.tabPage2.AccessibleName = null;
            resources.ApplyResources(this.tabPage2, "tabPage2");
            this.tabPage2.BackgroundImage = null;
            this.tabPage2.Controls.Add(this.groupTreeView);
            this.tabPage2.Controls.Add(this.empListView2);
            this.tabPage2.Controls.Add(this.label5);
            this.tabPage2.Font = null;
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // groupTreeView
            // 
            this.groupTreeView.AccessibleDescription = null;
            this.groupTreeView.AccessibleName = null;
            resources.ApplyResources(this.groupTreeView, "groupTreeView");
            this.groupTreeView.BackgroundImage = null;
            this.groupTreeView.Font = null;
            this.groupTreeView.ImageList = this.treeImageList;
            this.groupTreeView.Name = "groupTreeView";
            this.groupTreeView.BeforeExpand += new System.Windows.Forms.TreeViewCancelEventHandler(this.groupTreeView_BeforeExpand);
            this.groupTreeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.groupTreeView_AfterSelect);
            // 
            // treeImageList
            // 
            this.treeImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("treeImageList.ImageStream")));
            this.treeImageList.TransparentColor = System.Drawing.Color.Transparent;
            this.treeImageList.Images.SetKeyName(0, "NN01.png");
            // 
            // empListView2
            // 
            this.empListView2.AccessibleDescription = null;
            this.empListView2.AccessibleName = null;
            resources.ApplyResources(this.empListView2, "empListView2");
            this.empListView2.BackgroundImage = null;
            this.empListView2.Font = null;
            this.empListView2.Name = "empListView2";
            this.empListView2.UseCompatibleStateImageBehavior = false;
            this.empListView2.View = System.Windows.Forms.View.Details;
            // 
            // label5
            // 
            this.label5.AccessibleDescription = null;
            this.label5.AccessibleName = null;
            resources.ApplyResources(this.label5, "label5");
            this.label5.Font = null;
            this.label5.Name = "label5";
            // 
            // label1
            // 
            this.label1.AccessibleDescription = null;
            this.label1.AccessibleName = null;
            resources.ApplyResources(this.label1, "label1");
            this.label1.Font = null;
            this.label1.Name = "label1";
            // 
            // btnExecute
            // 
            this.btnExecute.AccessibleDescription = null;
            this.btnExecute.AccessibleName = null;
            resources.ApplyResources(this.btnExecute, "btnExecute");
            this.btnExecute.BackColor = System.Drawing.SystemColors.Control;
            this.btnExecute.BackgroundImage = null;
            this.btnExecute.Font = null;
            this.btnExecute.Name = "btnExecute";
            this.btnExecute.UseVisualStyleBackColor = true;
            this.btnExecute.Click += new System.EventHandler(this.btnExecute_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.AccessibleDescription = null;
            this.btnCancel.AccessibleName = null;
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.BackColor = System.Drawing.SystemColors.Control;
            this.btnCancel.BackgroundImage = null;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Font = null;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // EmployeeSearchForm
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnExecute);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.tabControl1);
            this.Font = null;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EmployeeSearchForm";
            this.Load += new System.EventHandler(this.EmployeeSearchForm_Load);
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage1.PerformLayout();
            this.tabPage2.ResumeLayout(false);
            this.tabPage2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
       
        #endregion

        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.TabPage tabPage2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ListView empListView1;
        private System.Windows.Forms.Label labelSearchCount;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Button buttonEmployeeSearch;
        private System.Windows.Forms.RadioButton rbEmployeeName;
        private System.Windows.Forms.RadioButton rbEmployeeCode;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.ListView empListView2;
        private Melvato.Gui.Part.NgOkButton btnExecute;
        private Melvato.Gui.Part.NgCancelButton btnCancel;
        private System.Windows.Forms.TreeView groupTreeView;
        private System.Windows.Forms.ImageList treeImageList;
        private Melvato.Gui.Part.NgTextBox textEmployeeName;
        private Melvato.Gui.Part.NgTextBox textEmployeeCode;
    }
}
