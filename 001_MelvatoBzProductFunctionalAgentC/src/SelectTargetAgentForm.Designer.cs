namespace Melvato.BzProduct.Functional.AgentController
{
	partial class SelectTargetAgentForm
	{
		/// <summary> 
		/// 必要なデザイナー変数です。
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary> 
		/// 使用中のリソースをすべてクリーンアップします。
		/// </summary>
		/// <param name="disposing">マネージ リソースを破棄する場合は true を指定し、その他の場合は false を指定します。</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows フォーム デザイナー生成のコード

		/// <summary>
		/// デザイナー サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディターで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectTargetAgentForm));
            this.panel1 = new System.Windows.Forms.Panel();
            this.lvAgentListView = new Melvato.Gui.Part.NgListView();
            this.tbDescription = new Melvato.Gui.CompoundPart.NgDescriptionTextBox();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.btmCancel = new Melvato.Gui.Part.NgCancelButton();
            this.btmOk = new Melvato.Gui.Part.NgOkButton();
            this.ngLabel1 = new Melvato.Gui.Part.NgLabel();
            this.flowLayoutPanel2 = new System.Windows.Forms.FlowLayoutPanel();
            this.panel1.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.flowLayoutPanel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.lvAgentListView);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 103);
            this.panel1.Name = "panel1";
            this.panel1.Padding = new System.Windows.Forms.Padding(5);
            this.panel1.Size = new System.Drawing.Size(704, 221);
            this.panel1.TabIndex = 0;
            // 
            // lvAgentListView
            // 
            this.lvAgentListView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lvAgentListView.GridLines = true;
            this.lvAgentListView.HideSelection = false;
            this.lvAgentListView.Location = new System.Drawing.Point(5, 5);
            this.lvAgentListView.MultiSelect = false;
            this.lvAgentListView.Name = "lvAgentListView";
            this.lvAgentListView.Size = new System.Drawing.Size(694, 211);
            this.lvAgentListView.TabIndex = 0;
            this.lvAgentListView.UseCompatibleStateImageBehavior = false;
            this.lvAgentListView.DoubleClick += new System.EventHandler(this.lvAgentListView_DoubleClick);
            // 
            // tbDescription
            // 
            this.tbDescription.Location = new System.Drawing.Point(8, 36);
            this.tbDescription.Multiline = true;
            this.tbDescription.Name = "tbDescription";
            this.tbDescription.ReadOnly = true;
            this.tbDescription.ScrollBars = System.Windows.Forms.ScrollBars.Horizontal;
            this.tbDescription.ShortcutsEnabled = false;
            this.tbDescription.Size = new System.Drawing.Size(684, 59);
            this.tbDescription.TabIndex = 0;
            this.tbDescription.TabStop = false;
            this.tbDescription.Text = "＠\r\n";
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Controls.Add(this.btmCancel);
            this.flowLayoutPanel1.Controls.Add(this.btmOk);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 324);
            this.flowLayoutPanel1.MaximumSize = new System.Drawing.Size(0, 38);
            this.flowLayoutPanel1.MinimumSize = new System.Drawing.Size(0, 38);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Padding = new System.Windows.Forms.Padding(4);
            this.flowLayoutPanel1.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.flowLayoutPanel1.Size = new System.Drawing.Size(704, 38);
            this.flowLayoutPanel1.TabIndex = 2;
            // 
            // btmCancel
            // 
            this.btmCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btmCancel.Image = ((System.Drawing.Image)(resources.GetObject("btmCancel.Image")));
            this.btmCancel.Location = new System.Drawing.Point(598, 7);
            this.btmCancel.Name = "btmCancel";
            this.btmCancel.Size = new System.Drawing.Size(95, 24);
            this.btmCancel.TabIndex = 1;
            this.btmCancel.Text = "キャンセル";
            this.btmCancel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btmCancel.TextImageRelation = System.Windows.Forms.TextImageRelation.TextBeforeImage;
            this.btmCancel.UseVisualStyleBackColor = true;
            this.btmCancel.Click += new System.EventHandler(this.btmCancel_Click);
            // 
            // btmOk
            // 
            this.btmOk.Image = ((System.Drawing.Image)(resources.GetObject("btmOk.Image")));
            this.btmOk.Location = new System.Drawing.Point(497, 7);
            this.btmOk.Name = "btmOk";
            this.btmOk.Size = new System.Drawing.Size(95, 24);
            this.btmOk.TabIndex = 0;
            this.btmOk.Text = "選択";
            this.btmOk.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btmOk.TextImageRelation = System.Windows.Forms.TextImageRelation.TextBeforeImage;
            this.btmOk.UseVisualStyleBackColor = true;
            this.btmOk.Click += new System.EventHandler(this.btmOk_Click);
            // 
            // ngLabel1
            // 
            this.ngLabel1.AutoSize = true;
            this.ngLabel1.Location = new System.Drawing.Point(10, 10);
            this.ngLabel1.Margin = new System.Windows.Forms.Padding(5);
            this.ngLabel1.Name = "ngLabel1";
            this.ngLabel1.Padding = new System.Windows.Forms.Padding(3);
            this.ngLabel1.Size = new System.Drawing.Size(268, 18);
            this.ngLabel1.TabIndex = 1;
            this.ngLabel1.Text = "瞬間復元設定の元データとする機器を選択してください";
            // 
            // flowLayoutPanel2
            // 
            this.flowLayoutPanel2.AutoSize = true;
            this.flowLayoutPanel2.Controls.Add(this.ngLabel1);
            this.flowLayoutPanel2.Controls.Add(this.tbDescription);
            this.flowLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Top;
            this.flowLayoutPanel2.Location = new System.Drawing.Point(0, 0);
            this.flowLayoutPanel2.Name = "flowLayoutPanel2";
            this.flowLayoutPanel2.Padding = new System.Windows.Forms.Padding(5);
            this.flowLayoutPanel2.Size = new System.Drawing.Size(704, 103);
            this.flowLayoutPanel2.TabIndex = 2;
            // 
            // SelectTargetAgentForm
            // 
            this.AcceptButton = this.btmOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btmCancel;
            this.ClientSize = new System.Drawing.Size(704, 362);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.flowLayoutPanel2);
            this.Controls.Add(this.flowLayoutPanel1);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(500, 200);
            this.Name = "SelectTargetAgentForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "対象ＰＣの選択";
            this.Load += new System.EventHandler(this.SelectTargetAgentForm_Load);
            this.panel1.ResumeLayout(false);
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel2.ResumeLayout(false);
            this.flowLayoutPanel2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

		}

        #endregion
        private System.Windows.Forms.Panel panel1;
        private Gui.Part.NgListView lvAgentListView;
        private Gui.CompoundPart.NgDescriptionTextBox tbDescription;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private Gui.Part.NgCancelButton btmCancel;
        private Gui.Part.NgOkButton btmOk;
        private Gui.Part.NgLabel ngLabel1;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel2;
	}
}
