namespace Melvato.BzProduct.Functional.AgentController
{
    partial class RunScriptForm
    {
        /// <summary>
        /// 必要なデザイナー変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows フォーム デザイナーで生成されたコード

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RunScriptForm));
            this.tbScriptFilePath = new Melvato.Gui.Part.NgTextBox();
            this.ngLabel1 = new Melvato.Gui.Part.NgLabel();
            this.ngLabel2 = new Melvato.Gui.Part.NgLabel();
            this.btmOk = new Melvato.Gui.Part.NgOkButton();
            this.btmCancel = new Melvato.Gui.Part.NgCancelButton();
            this.ngLabel3 = new Melvato.Gui.Part.NgLabel();
            this.btmFileBrowse = new Melvato.Gui.Part.NgButton();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.tbDescription = new Melvato.Gui.CompoundPart.NgDescriptionTextBox();
            this.flowLayoutPanel1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tbScriptFilePath
            // 
            this.tbScriptFilePath.EnterSelectAll = true;
            this.tbScriptFilePath.Location = new System.Drawing.Point(118, 95);
            this.tbScriptFilePath.Name = "tbScriptFilePath";
            this.tbScriptFilePath.Size = new System.Drawing.Size(494, 19);
            this.tbScriptFilePath.TabIndex = 0;
            // 
            // ngLabel1
            // 
            this.ngLabel1.AutoSize = true;
            this.ngLabel1.Location = new System.Drawing.Point(12, 16);
            this.ngLabel1.Name = "ngLabel1";
            this.ngLabel1.Size = new System.Drawing.Size(340, 36);
            this.ngLabel1.TabIndex = 1;
            this.ngLabel1.Text = "クライアントＰＣに対して下記のスクリプトファイルを実行します。\r\nスクリプトファイルは本システムで利用するＸＭＬ形式の定義ファイルです。\r\n詳細はマニュアルを参照ください。";
            // 
            // ngLabel2
            // 
            this.ngLabel2.AutoSize = true;
            this.ngLabel2.Location = new System.Drawing.Point(116, 69);
            this.ngLabel2.Name = "ngLabel2";
            this.ngLabel2.Size = new System.Drawing.Size(288, 12);
            this.ngLabel2.TabIndex = 2;
            this.ngLabel2.Text = "このＰＣに保管されているスクリプトファイルを指定してください。";
            // 
            // btmOk
            // 
            this.btmOk.Image = ((System.Drawing.Image)(resources.GetObject("btmOk.Image")));
            this.btmOk.Location = new System.Drawing.Point(482, 7);
            this.btmOk.Name = "btmOk";
            this.btmOk.Size = new System.Drawing.Size(95, 24);
            this.btmOk.TabIndex = 3;
            this.btmOk.Text = "実行";
            this.btmOk.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btmOk.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btmOk.UseVisualStyleBackColor = true;
            this.btmOk.Click += new System.EventHandler(this.btmOk_Click);
            // 
            // btmCancel
            // 
            this.btmCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btmCancel.Image = ((System.Drawing.Image)(resources.GetObject("btmCancel.Image")));
            this.btmCancel.Location = new System.Drawing.Point(583, 7);
            this.btmCancel.Name = "btmCancel";
            this.btmCancel.Size = new System.Drawing.Size(95, 24);
            this.btmCancel.TabIndex = 4;
            this.btmCancel.Text = "キャンセル";
            this.btmCancel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btmCancel.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btmCancel.UseVisualStyleBackColor = true;
            this.btmCancel.Click += new System.EventHandler(this.btmCancel_Click);
            // 
            // ngLabel3
            // 
            this.ngLabel3.AutoSize = true;
            this.ngLabel3.Location = new System.Drawing.Point(16, 98);
            this.ngLabel3.Name = "ngLabel3";
            this.ngLabel3.Size = new System.Drawing.Size(101, 12);
            this.ngLabel3.TabIndex = 5;
            this.ngLabel3.Text = "スクリプトファイル(&S)：";
            // 
            // btmFileBrowse
            // 
            this.btmFileBrowse.Location = new System.Drawing.Point(618, 92);
            this.btmFileBrowse.Name = "btmFileBrowse";
            this.btmFileBrowse.Size = new System.Drawing.Size(59, 24);
            this.btmFileBrowse.TabIndex = 6;
            this.btmFileBrowse.Text = "参照";
            this.btmFileBrowse.UseVisualStyleBackColor = true;
            this.btmFileBrowse.Click += new System.EventHandler(this.btmFileBrowse_Click);
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Controls.Add(this.btmCancel);
            this.flowLayoutPanel1.Controls.Add(this.btmOk);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 204);
            this.flowLayoutPanel1.MaximumSize = new System.Drawing.Size(0, 38);
            this.flowLayoutPanel1.MinimumSize = new System.Drawing.Size(0, 38);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Padding = new System.Windows.Forms.Padding(4);
            this.flowLayoutPanel1.Size = new System.Drawing.Size(689, 38);
            this.flowLayoutPanel1.TabIndex = 7;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.tbDescription);
            this.panel1.Controls.Add(this.ngLabel3);
            this.panel1.Controls.Add(this.btmFileBrowse);
            this.panel1.Controls.Add(this.tbScriptFilePath);
            this.panel1.Controls.Add(this.ngLabel1);
            this.panel1.Controls.Add(this.ngLabel2);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(689, 204);
            this.panel1.TabIndex = 8;
            // 
            // tbDescription
            // 
            this.tbDescription.Location = new System.Drawing.Point(118, 120);
            this.tbDescription.Multiline = true;
            this.tbDescription.Name = "tbDescription";
            this.tbDescription.ReadOnly = true;
            this.tbDescription.ShortcutsEnabled = false;
            this.tbDescription.Size = new System.Drawing.Size(494, 66);
            this.tbDescription.TabIndex = 7;
            this.tbDescription.TabStop = false;
            // 
            // RunScriptForm
            // 
            this.AcceptButton = this.btmOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btmCancel;
            this.ClientSize = new System.Drawing.Size(689, 242);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.flowLayoutPanel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "RunScriptForm";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "スクリプトの実行";
            this.Load += new System.EventHandler(this.RunScriptForm_Load);
            this.Shown += new System.EventHandler(this.RunScriptForm_Shown);
            this.flowLayoutPanel1.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private Melvato.Gui.Part.NgTextBox tbScriptFilePath;
        private Melvato.Gui.Part.NgLabel ngLabel1;
        private Melvato.Gui.Part.NgLabel ngLabel2;
        private Melvato.Gui.Part.NgOkButton btmOk;
        private Melvato.Gui.Part.NgCancelButton btmCancel;
        private Melvato.Gui.Part.NgLabel ngLabel3;
        private Melvato.Gui.Part.NgButton btmFileBrowse;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.Panel panel1;
        private Melvato.Gui.CompoundPart.NgDescriptionTextBox tbDescription;
    }
}
