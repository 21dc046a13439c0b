namespace Melvato.BzProduct.Functional.AgentController
{
    partial class RunCommandForm
    {
        /// <summary>
        /// 必要なデザイナ変数です。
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

        #region Windows フォーム デザイナで生成されたコード

        /// <summary>
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RunCommandForm));
            this.ngLabel1 = new Melvato.Gui.Part.NgLabel();
            this.ngLabel2 = new Melvato.Gui.Part.NgLabel();
            this.ngLabel3 = new Melvato.Gui.Part.NgLabel();
            this.tbCommand = new Melvato.Gui.Part.NgTextBox();
            this.tbArgs = new Melvato.Gui.Part.NgTextBox();
            this.btmOk = new Melvato.Gui.Part.NgOkButton();
            this.btmCancel = new Melvato.Gui.Part.NgCancelButton();
            this.panel1 = new System.Windows.Forms.Panel();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.cbWaitProcess = new Melvato.Gui.Part.NgCheckBox();
            this.ngLabel4 = new Melvato.Gui.Part.NgLabel();
            this.cbRunActiveSession = new Melvato.Gui.Part.NgCheckBox();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.panel1.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // ngLabel1
            // 
            this.ngLabel1.AutoSize = true;
            this.ngLabel1.Location = new System.Drawing.Point(12, 19);
            this.ngLabel1.Name = "ngLabel1";
            this.ngLabel1.Size = new System.Drawing.Size(222, 12);
            this.ngLabel1.TabIndex = 0;
            this.ngLabel1.Text = "クライアントＰＣで以下のコマンドを実行します。";
            // 
            // ngLabel2
            // 
            this.ngLabel2.AutoSize = true;
            this.ngLabel2.Location = new System.Drawing.Point(17, 52);
            this.ngLabel2.Name = "ngLabel2";
            this.ngLabel2.Size = new System.Drawing.Size(74, 12);
            this.ngLabel2.TabIndex = 1;
            this.ngLabel2.Text = "コマンド名(&C)：";
            // 
            // ngLabel3
            // 
            this.ngLabel3.AutoSize = true;
            this.ngLabel3.Location = new System.Drawing.Point(40, 81);
            this.ngLabel3.Name = "ngLabel3";
            this.ngLabel3.Size = new System.Drawing.Size(51, 12);
            this.ngLabel3.TabIndex = 2;
            this.ngLabel3.Text = "引数(&A)：";
            // 
            // tbCommand
            // 
            this.tbCommand.EnterSelectAll = true;
            this.tbCommand.Location = new System.Drawing.Point(97, 49);
            this.tbCommand.Name = "tbCommand";
            this.tbCommand.Size = new System.Drawing.Size(468, 19);
            this.tbCommand.TabIndex = 3;
            // 
            // tbArgs
            // 
            this.tbArgs.EnterSelectAll = true;
            this.tbArgs.Location = new System.Drawing.Point(97, 78);
            this.tbArgs.Name = "tbArgs";
            this.tbArgs.Size = new System.Drawing.Size(468, 19);
            this.tbArgs.TabIndex = 4;
            // 
            // btmOk
            // 
            this.btmOk.Image = ((System.Drawing.Image)(resources.GetObject("btmOk.Image")));
            this.btmOk.Location = new System.Drawing.Point(387, 7);
            this.btmOk.Name = "btmOk";
            this.btmOk.Size = new System.Drawing.Size(95, 24);
            this.btmOk.TabIndex = 5;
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
            this.btmCancel.Location = new System.Drawing.Point(488, 7);
            this.btmCancel.Name = "btmCancel";
            this.btmCancel.Size = new System.Drawing.Size(95, 24);
            this.btmCancel.TabIndex = 6;
            this.btmCancel.Text = "キャンセル";
            this.btmCancel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btmCancel.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btmCancel.UseVisualStyleBackColor = true;
            this.btmCancel.Click += new System.EventHandler(this.btmCancel_Click);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.cbRunActiveSession);
            this.panel1.Controls.Add(this.ngLabel4);
            this.panel1.Controls.Add(this.cbWaitProcess);
            this.panel1.Controls.Add(this.tbArgs);
            this.panel1.Controls.Add(this.ngLabel1);
            this.panel1.Controls.Add(this.ngLabel2);
            this.panel1.Controls.Add(this.ngLabel3);
            this.panel1.Controls.Add(this.tbCommand);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(594, 154);
            this.panel1.TabIndex = 10;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Controls.Add(this.btmCancel);
            this.flowLayoutPanel1.Controls.Add(this.btmOk);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 154);
            this.flowLayoutPanel1.MaximumSize = new System.Drawing.Size(0, 38);
            this.flowLayoutPanel1.MinimumSize = new System.Drawing.Size(0, 38);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Padding = new System.Windows.Forms.Padding(4);
            this.flowLayoutPanel1.Size = new System.Drawing.Size(594, 38);
            this.flowLayoutPanel1.TabIndex = 9;
            // 
            // cbWaitProcess
            // 
            this.cbWaitProcess.AutoSize = true;
            this.cbWaitProcess.Checked = true;
            this.cbWaitProcess.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbWaitProcess.Location = new System.Drawing.Point(107, 116);
            this.cbWaitProcess.Name = "cbWaitProcess";
            this.cbWaitProcess.Size = new System.Drawing.Size(119, 16);
            this.cbWaitProcess.TabIndex = 005;
            this.cbWaitProcess.Text = "実行完了を待つ(&W)";
            this.cbWaitProcess.UseVisualStyleBackColor = true;
            // 
            // ngLabel4
            // 
            this.ngLabel4.AutoSize = true;
            this.ngLabel4.Location = new System.Drawing.Point(13, 117);
            this.ngLabel4.Name = "ngLabel4";
            this.ngLabel4.Size = new System.Drawing.Size(78, 12);
            this.ngLabel4.TabIndex = 6;
            this.ngLabel4.Text = "実行オプション：";
            // 
            // cbRunActiveSession
            // 
            this.cbRunActiveSession.AutoSize = true;
            this.cbRunActiveSession.Checked = true;
            this.cbRunActiveSession.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbRunActiveSession.Location = new System.Drawing.Point(243, 116);
            this.cbRunActiveSession.Name = "cbRunActiveSession";
            this.cbRunActiveSession.Size = new System.Drawing.Size(168, 16);
            this.cbRunActiveSession.TabIndex = 007;
            this.cbRunActiveSession.Text = "アクティブなセッションで実行(&A)";
            this.cbRunActiveSession.UseVisualStyleBackColor = true;
            // 
            // RunCommandForm
            // 
            this.AcceptButton = this.btmOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btmCancel;
            this.ClientSize = new System.Drawing.Size(594, 192);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.flowLayoutPanel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "RunCommandForm";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "コマンドの実行";
            this.Load += new System.EventHandler(this.RunCommandForm_Load);
            this.Shown += new System.EventHandler(this.RunCommandForm_Shown);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private Gui.Part.NgLabel ngLabel1;
        private Gui.Part.NgLabel ngLabel2;
        private Gui.Part.NgLabel ngLabel3;
        private Gui.Part.NgTextBox tbCommand;
        private Gui.Part.NgTextBox tbArgs;
        private Gui.Part.NgOkButton btmOk;
        private Gui.Part.NgCancelButton btmCancel;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private Gui.Part.NgCheckBox cbRunActiveSession;
        private Gui.Part.NgLabel ngLabel4;
        private Gui.Part.NgCheckBox cbWaitProcess;
        private System.Windows.Forms.ToolTip toolTip;
    }
}
