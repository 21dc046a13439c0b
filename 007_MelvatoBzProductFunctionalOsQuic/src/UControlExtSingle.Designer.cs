namespace Melvato.BzProduct.Functional.OsQuickRecovery.BzDlg
{
    partial class UControlExtSingle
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

        #region コンポーネント デザイナーで生成されたコード

        /// <summary>
        /// デザイナー サポートに必要なメソッドです。このメソッドの内容を 
        /// コード エディターで変更しないでください。
        /// </summary>
        private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			System.Windows.Forms.ListViewItem listViewItem1 = new System.Windows.Forms.ListViewItem(new string[] {
            "0(C)",
            "NTFS",
            "0"}, 0);
			System.Windows.Forms.ListViewItem listViewItem2 = new System.Windows.Forms.ListViewItem(new string[] {
            "1(D)",
            "NTFS",
            "0"}, 1);
			System.Windows.Forms.ListViewItem listViewItem3 = new System.Windows.Forms.ListViewItem(new string[] {
            "2(E)",
            "NTFS",
            "0"}, 2);
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UControlExtSingle));
			this.grpSingle = new Melvato.Gui.Part.NgGroupBox();
			this.listPartition = new Melvato.Gui.Part.NgListView();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
			this.imageListCheck = new System.Windows.Forms.ImageList(this.components);
			this.grpSingle.SuspendLayout();
			this.SuspendLayout();
			// 
			// grpSingle
			// 
			this.grpSingle.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.grpSingle.Controls.Add(this.listPartition);
			this.grpSingle.Location = new System.Drawing.Point(0, 0);
			this.grpSingle.Name = "grpSingle";
			this.grpSingle.Size = new System.Drawing.Size(688, 216);
			this.grpSingle.TabIndex = 0;
			this.grpSingle.TabStop = false;
			this.grpSingle.Text = "修復対象・対象外設定";
			// 
			// listPartition
			// 
			this.listPartition.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.listPartition.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2,
            this.columnHeader3});
			this.listPartition.FullRowSelect = true;
			this.listPartition.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.listPartition.HideSelection = false;
			listViewItem1.Checked = true;
			listViewItem1.StateImageIndex = 1;
			listViewItem2.Checked = true;
			listViewItem2.StateImageIndex = 1;
			this.listPartition.Items.AddRange(new System.Windows.Forms.ListViewItem[] {
            listViewItem1,
            listViewItem2,
            listViewItem3});
			this.listPartition.Location = new System.Drawing.Point(8, 16);
			this.listPartition.MultiSelect = false;
			this.listPartition.Name = "listPartition";
			this.listPartition.Size = new System.Drawing.Size(672, 192);
			this.listPartition.SmallImageList = this.imageListCheck;
			this.listPartition.TabIndex = 2;
			this.listPartition.UseCompatibleStateImageBehavior = false;
			this.listPartition.View = System.Windows.Forms.View.Details;
			this.listPartition.MouseUp += new System.Windows.Forms.MouseEventHandler(this.listPart_MouseUp);
			// 
			// columnHeader1
			// 
			this.columnHeader1.Text = "パーティション";
			this.columnHeader1.Width = 100;
			// 
			// columnHeader2
			// 
			this.columnHeader2.Text = "ファイルシステム";
			this.columnHeader2.Width = 115;
			// 
			// columnHeader3
			// 
			this.columnHeader3.Text = "容量（MB）";
			this.columnHeader3.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.columnHeader3.Width = 82;
			// 
			// imageListCheck
			// 
			this.imageListCheck.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListCheck.ImageStream")));
			this.imageListCheck.TransparentColor = System.Drawing.Color.Transparent;
			this.imageListCheck.Images.SetKeyName(0, "ChkBox_Gray.bmp");
			this.imageListCheck.Images.SetKeyName(1, "ChkBox_Off.bmp");
			this.imageListCheck.Images.SetKeyName(2, "ChkBox_On.bmp");
			// 
			// UControlExtSingle
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.grpSingle);
			this.Name = "UControlExtSingle";
			this.Size = new System.Drawing.Size(688, 216);
			this.Load += new System.EventHandler(this.UControlPartSingle_Load);
			this.VisibleChanged += new System.EventHandler(this.UControlExtSingle_VisibleChanged);
			this.grpSingle.ResumeLayout(false);
			this.ResumeLayout(false);

        }

        #endregion

        private Melvato.Gui.Part.NgGroupBox grpSingle;
        private Melvato.Gui.Part.NgListView listPartition;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.ColumnHeader columnHeader3;
        private System.Windows.Forms.ImageList imageListCheck;
    }
}
