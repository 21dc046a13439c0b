namespace Melvato.BzProduct.Functional.AgentController
{
    partial class ShutdownRequestForm
    {
        /// <summary>
        /// 必要なデザイナー変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private Gui.Part.NgOkButton btmOk;
        private Gui.Part.NgCancelButton btmCancel;
        private Gui.Part.NgLabel ngLabel1;
        private Gui.Part.NgLabel ngLabel2;
        private Gui.Part.NgLabel ngLabel3;
        private Gui.Part.NgLabel ngLabel4;
        private Gui.Part.NgLabel ngLabel5;
        private Gui.Part.NgLabel ngLabel6;
        private Gui.Part.NgGroupBox ngGroupBox1;
        private Gui.Part.NgRadioButton rbReboot;
        private Gui.Part.NgRadioButton rbPowerOff;
        private Gui.Part.NgNumericUpDown nupSecond;
        private Gui.Part.NgTextBox tbMessage;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private Gui.Part.NgCheckBox rbCancelButton;

        /// <summary>
        /// 使用されているリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows フォーム デザイナーで生成されたコード

        /// <summary>
        /// デザイナー サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディターで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ShutdownRequestForm));
            this.btmOk = new Melvato.Gui.Part.NgOkButton();
            this.btmCancel = new Melvato.Gui.Part.NgCancelButton();
            this.ngLabel1 = new Melvato.Gui.Part.NgLabel();
            this.ngLabel2 = new Melvato.Gui.Part.NgLabel();
            this.ngLabel3 = new Melvato.Gui.Part.NgLabel();
            this.ngLabel4 = new Melvato.Gui.Part.NgLabel();
            this.ngLabel5 = new Melvato.Gui.Part.NgLabel();
            this.ngLabel6 = new Melvato.Gui.Part.NgLabel();
            this.ngGroupBox1 = new Melvato.Gui.Part.NgGroupBox();
            this.rbCancelButton = new Melvato.Gui.Part.NgCheckBox();
            this.rbReboot = new Melvato.Gui.Part.NgRadioButton();
            this.rbPowerOff = new Melvato.Gui.Part.NgRadioButton();
            this.nupSecond = new Melvato.Gui.Part.NgNumericUpDown();
            this.tbMessage = new Melvato.Gui.Part.NgTextBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.ngGroupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nupSecond)).BeginInit();
            this.panel1.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // btmOk
            // 
            this.btmOk.Image = ((System.Drawing.Image)(resources.GetObject("btmOk.Image")));
            this.btmOk.Location = new System.Drawing.Point(297, 7);
            this.btmOk.Name = "btmOk";
            this.btmOk.Size = new System.Drawing.Size(95, 24);
            this.btmOk.TabIndex = 0;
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
            this.btmCancel.Location = new System.Drawing.Point(398, 7);
            this.btmCancel.Name = "btmCancel";
            this.btmCancel.Size = new System.Drawing.Size(95, 24);
            this.btmCancel.TabIndex = 1;
            this.btmCancel.Text = "キャンセル";
            this.btmCancel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btmCancel.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btmCancel.UseVisualStyleBackColor = true;
            this.btmCancel.Click += new System.EventHandler(this.btmCancel_Click);
            // 
            // ngLabel1
            // 
            this.ngLabel1.AutoSize = true;
            this.ngLabel1.Location = new System.Drawing.Point(17, 9);
            this.ngLabel1.Name = "ngLabel1";
            this.ngLabel1.Size = new System.Drawing.Size(268, 24);
            this.ngLabel1.TabIndex = 2;
            this.ngLabel1.Text = "クライアントＰＣにメッセージ表示させた後、指定時間後に\r\n電源制御を行います。";
            // 
            // ngLabel2
            // 
            this.ngLabel2.AutoSize = true;
            this.ngLabel2.Location = new System.Drawing.Point(17, 48);
            this.ngLabel2.Name = "ngLabel2";
            this.ngLabel2.Size = new System.Drawing.Size(73, 12);
            this.ngLabel2.TabIndex = 3;
            this.ngLabel2.Text = "メッセージ(&M)：";
            // 
            // ngLabel3
            // 
            this.ngLabel3.AutoSize = true;
            this.ngLabel3.Location = new System.Drawing.Point(233, 48);
            this.ngLabel3.Name = "ngLabel3";
            this.ngLabel3.Size = new System.Drawing.Size(129, 12);
            this.ngLabel3.TabIndex = 5;
            this.ngLabel3.Text = "最大文字数256バイトまで";
            // 
            // ngLabel4
            // 
            this.ngLabel4.AutoSize = true;
            this.ngLabel4.Location = new System.Drawing.Point(32, 192);
            this.ngLabel4.Name = "ngLabel4";
            this.ngLabel4.Size = new System.Drawing.Size(462, 24);
            this.ngLabel4.TabIndex = 6;
            this.ngLabel4.Text = "注：6行目以降および横スクロールしなければ見えない文字は、クライアントPCには表示されません。\r\n　　また、自動改行されないため適宜改行を入れるようにしてください。";
            // 
            // ngLabel5
            // 
            this.ngLabel5.AutoSize = true;
            this.ngLabel5.Location = new System.Drawing.Point(13, 25);
            this.ngLabel5.Name = "ngLabel5";
            this.ngLabel5.Size = new System.Drawing.Size(127, 12);
            this.ngLabel5.TabIndex = 0;
            this.ngLabel5.Text = "メッセージを表示したあと、";
            // 
            // ngLabel6
            // 
            this.ngLabel6.AutoSize = true;
            this.ngLabel6.Location = new System.Drawing.Point(198, 25);
            this.ngLabel6.Name = "ngLabel6";
            this.ngLabel6.Size = new System.Drawing.Size(120, 12);
            this.ngLabel6.TabIndex = 2;
            this.ngLabel6.Text = "秒後に次の動作を行う。";
            // 
            // ngGroupBox1
            // 
            this.ngGroupBox1.Controls.Add(this.rbCancelButton);
            this.ngGroupBox1.Controls.Add(this.rbReboot);
            this.ngGroupBox1.Controls.Add(this.rbPowerOff);
            this.ngGroupBox1.Controls.Add(this.nupSecond);
            this.ngGroupBox1.Controls.Add(this.ngLabel5);
            this.ngGroupBox1.Controls.Add(this.ngLabel6);
            this.ngGroupBox1.Location = new System.Drawing.Point(19, 231);
            this.ngGroupBox1.Name = "ngGroupBox1";
            this.ngGroupBox1.Size = new System.Drawing.Size(462, 127);
            this.ngGroupBox1.TabIndex = 7;
            this.ngGroupBox1.TabStop = false;
            this.ngGroupBox1.Text = "動作";
            // 
            // rbCancelButton
            // 
            this.rbCancelButton.AutoSize = true;
            this.rbCancelButton.Location = new System.Drawing.Point(23, 99);
            this.rbCancelButton.Name = "rbCancelButton";
            this.rbCancelButton.Size = new System.Drawing.Size(216, 16);
            this.rbCancelButton.TabIndex = 5;
            this.rbCancelButton.Text = "クライアント側でキャンセルを許可する (&A)";
            this.rbCancelButton.UseVisualStyleBackColor = true;
            // 
            // rbReboot
            // 
            this.rbReboot.AutoSize = true;
            this.rbReboot.Location = new System.Drawing.Point(23, 68);
            this.rbReboot.Name = "rbReboot";
            this.rbReboot.Size = new System.Drawing.Size(79, 16);
            this.rbReboot.TabIndex = 4;
            this.rbReboot.TabStop = true;
            this.rbReboot.Text = "再起動 (&R)";
            this.rbReboot.UseVisualStyleBackColor = true;
            // 
            // rbPowerOff
            // 
            this.rbPowerOff.AutoSize = true;
            this.rbPowerOff.Checked = true;
            this.rbPowerOff.Location = new System.Drawing.Point(23, 46);
            this.rbPowerOff.Name = "rbPowerOff";
            this.rbPowerOff.Size = new System.Drawing.Size(89, 16);
            this.rbPowerOff.TabIndex = 3;
            this.rbPowerOff.TabStop = true;
            this.rbPowerOff.Text = "電源OFF (&O)";
            this.rbPowerOff.UseVisualStyleBackColor = true;
            // 
            // nupSecond
            // 
            this.nupSecond.Location = new System.Drawing.Point(141, 22);
            this.nupSecond.Maximum = new decimal(new int[] {
            9999,
            0,
            0,
            0});
            this.nupSecond.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nupSecond.Name = "nupSecond";
            this.nupSecond.Size = new System.Drawing.Size(50, 19);
            this.nupSecond.TabIndex = 1;
            this.nupSecond.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.nupSecond.Value = new decimal(new int[] {
            30,
            0,
            0,
            0});
            // 
            // tbMessage
            // 
            this.tbMessage.AcceptsReturn = true;
            this.tbMessage.EnterSelectAll = true;
            this.tbMessage.Location = new System.Drawing.Point(22, 65);
            this.tbMessage.MaxLength = 256;
            this.tbMessage.Multiline = true;
            this.tbMessage.Name = "tbMessage";
            this.tbMessage.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.tbMessage.Size = new System.Drawing.Size(459, 124);
            this.tbMessage.TabIndex = 4;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.ngLabel1);
            this.panel1.Controls.Add(this.ngLabel2);
            this.panel1.Controls.Add(this.ngLabel3);
            this.panel1.Controls.Add(this.ngLabel4);
            this.panel1.Controls.Add(this.tbMessage);
            this.panel1.Controls.Add(this.ngGroupBox1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(504, 364);
            this.panel1.TabIndex = 8;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Controls.Add(this.btmCancel);
            this.flowLayoutPanel1.Controls.Add(this.btmOk);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 364);
            this.flowLayoutPanel1.MaximumSize = new System.Drawing.Size(0, 38);
            this.flowLayoutPanel1.MinimumSize = new System.Drawing.Size(0, 38);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Padding = new System.Windows.Forms.Padding(4);
            this.flowLayoutPanel1.Size = new System.Drawing.Size(504, 38);
            this.flowLayoutPanel1.TabIndex = 9;
            // 
            // ShutdownRequestForm
            // 
            this.AcceptButton = this.btmOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btmCancel;
            this.ClientSize = new System.Drawing.Size(504, 402);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.flowLayoutPanel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ShutdownRequestForm";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "タイマー付き電源制御";
            this.Load += new System.EventHandler(this.ShutdownRequestForm_Load);
            this.Shown += new System.EventHandler(this.ShutdownRequestForm_Shown);
            this.ngGroupBox1.ResumeLayout(false);
            this.ngGroupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nupSecond)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

    }
}
