namespace Melvato.BzProduct.Functional.AgentController
{
    partial class AcViaServerMonitorForm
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AcViaServerMonitorForm));
            this.rtbMessage = new Melvato.Gui.Part.NgRichTextBox();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.btmOk = new Melvato.Gui.Part.NgOkButton();
            this.cbAutoClose = new Melvato.Gui.Part.NgCheckBox();
            this.panel2 = new System.Windows.Forms.Panel();
            this.tbResultMessage = new Melvato.Gui.Part.NgTextBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.pbProgress = new Melvato.Gui.Part.NgProgressBar();
            this.flowLayoutPanel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // rtbMessage
            // 
            this.rtbMessage.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.rtbMessage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.rtbMessage.Location = new System.Drawing.Point(10, 5);
            this.rtbMessage.Margin = new System.Windows.Forms.Padding(10, 5, 3, 3);
            this.rtbMessage.MaxLength = 512;
            this.rtbMessage.Multiline = false;
            this.rtbMessage.Name = "rtbMessage";
            this.rtbMessage.ReadOnly = true;
            this.rtbMessage.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.None;
            this.rtbMessage.ShortcutsEnabled = false;
            this.rtbMessage.Size = new System.Drawing.Size(561, 17);
            this.rtbMessage.TabIndex = 0;
            this.rtbMessage.TabStop = false;
            this.rtbMessage.Text = "処理完了のメッセージ";
            this.rtbMessage.WordWrap = false;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Controls.Add(this.btmOk);
            this.flowLayoutPanel1.Controls.Add(this.cbAutoClose);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(5, 219);
            this.flowLayoutPanel1.MaximumSize = new System.Drawing.Size(0, 38);
            this.flowLayoutPanel1.MinimumSize = new System.Drawing.Size(0, 38);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Padding = new System.Windows.Forms.Padding(4);
            this.flowLayoutPanel1.Size = new System.Drawing.Size(574, 38);
            this.flowLayoutPanel1.TabIndex = 1;
            // 
            // btmOk
            // 
            this.btmOk.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btmOk.Image = ((System.Drawing.Image)(resources.GetObject("btmOk.Image")));
            this.btmOk.Location = new System.Drawing.Point(468, 7);
            this.btmOk.Name = "btmOk";
            this.btmOk.Size = new System.Drawing.Size(95, 24);
            this.btmOk.TabIndex = 3;
            this.btmOk.Text = "閉じる";
            this.btmOk.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btmOk.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btmOk.UseVisualStyleBackColor = true;
            this.btmOk.Click += new System.EventHandler(this.btmOk_Click);
            // 
            // cbAutoClose
            // 
            this.cbAutoClose.AutoSize = true;
            this.cbAutoClose.Location = new System.Drawing.Point(206, 7);
            this.cbAutoClose.Name = "cbAutoClose";
            this.cbAutoClose.Padding = new System.Windows.Forms.Padding(0, 5, 0, 0);
            this.cbAutoClose.Size = new System.Drawing.Size(256, 21);
            this.cbAutoClose.TabIndex = 0;
            this.cbAutoClose.Text = "処理が完了した時に自動的にウィンドウを閉じる。";
            this.cbAutoClose.UseVisualStyleBackColor = true;
            this.cbAutoClose.CheckedChanged += new System.EventHandler(this.cbAutoClose_CheckedChanged);
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.tbResultMessage);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(5, 55);
            this.panel2.Name = "panel2";
            this.panel2.Padding = new System.Windows.Forms.Padding(10);
            this.panel2.Size = new System.Drawing.Size(574, 164);
            this.panel2.TabIndex = 2;
            // 
            // tbResultMessage
            // 
            this.tbResultMessage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tbResultMessage.Location = new System.Drawing.Point(10, 10);
            this.tbResultMessage.Multiline = true;
            this.tbResultMessage.Name = "tbResultMessage";
            this.tbResultMessage.ReadOnly = true;
            this.tbResultMessage.ScrollBars = System.Windows.Forms.ScrollBars.Horizontal;
            this.tbResultMessage.Size = new System.Drawing.Size(554, 144);
            this.tbResultMessage.TabIndex = 0;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.rtbMessage, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.pbProgress, 0, 1);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(5, 5);
            this.tableLayoutPanel1.MaximumSize = new System.Drawing.Size(0, 50);
            this.tableLayoutPanel1.MinimumSize = new System.Drawing.Size(0, 50);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(574, 50);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // pbProgress
            // 
            this.pbProgress.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pbProgress.Location = new System.Drawing.Point(20, 28);
            this.pbProgress.Margin = new System.Windows.Forms.Padding(20, 3, 20, 3);
            this.pbProgress.Name = "pbProgress";
            this.pbProgress.Size = new System.Drawing.Size(534, 19);
            this.pbProgress.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            this.pbProgress.TabIndex = 1;
            // 
            // AcViaServerMonitorForm
            // 
            this.AcceptButton = this.btmOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btmOk;
            this.ClientSize = new System.Drawing.Size(584, 262);
            this.CloseBox = false;
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.tableLayoutPanel1);
            this.Controls.Add(this.flowLayoutPanel1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(400, 200);
            this.Name = "AcViaServerMonitorForm";
            this.Padding = new System.Windows.Forms.Padding(5);
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "クライアント処理結果";
            this.Load += new System.EventHandler(this.ResultForm_Load);
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private Gui.Part.NgCheckBox cbAutoClose;
        private Gui.Part.NgOkButton btmOk;
        private System.Windows.Forms.Panel panel2;
        private Gui.Part.NgTextBox tbResultMessage;
        private Gui.Part.NgRichTextBox rtbMessage;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private Gui.Part.NgProgressBar pbProgress;
    }
}
