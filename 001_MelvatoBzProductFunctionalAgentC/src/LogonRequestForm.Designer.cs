using Melvato.Gui.Part;
namespace Melvato.BzProduct.Functional.AgentController
{
    partial class LogonRequestForm
    {
        /// <summary>
        /// 必要なデザイナ変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows フォーム デザイナで生成されたコード

        /// <summary>
        /// デザイナ サポートに必要なメソッドです。コードを変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LogonRequestForm));
            this.ngLabel1 = new Melvato.Gui.Part.NgLabel();
            this.ngLabel2 = new Melvato.Gui.Part.NgLabel();
            this.ngLabel3 = new Melvato.Gui.Part.NgLabel();
            this.btmCancel = new Melvato.Gui.Part.NgCancelButton();
            this.tbUserName = new Melvato.Gui.Part.NgTextBox();
            this.tbPassword = new Melvato.Gui.Part.NgTextBox();
            this.btmOk = new Melvato.Gui.Part.NgOkButton();
            this.ngLabel4 = new Melvato.Gui.Part.NgLabel();
            this.ngLabel5 = new Melvato.Gui.Part.NgLabel();
            this.cbSavePassword = new Melvato.Gui.Part.NgCheckBox();
            this.cbToLocal = new Melvato.Gui.Part.NgCheckBox();
            this.tbDomainName = new Melvato.Gui.Part.NgTextBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.panel1.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // ngLabel1
            // 
            this.ngLabel1.AutoSize = true;
            this.ngLabel1.Location = new System.Drawing.Point(27, 52);
            this.ngLabel1.Name = "ngLabel1";
            this.ngLabel1.Size = new System.Drawing.Size(69, 12);
            this.ngLabel1.TabIndex = 1;
            this.ngLabel1.Text = "ユーザ名(&U)：";
            // 
            // ngLabel2
            // 
            this.ngLabel2.AutoSize = true;
            this.ngLabel2.Location = new System.Drawing.Point(27, 81);
            this.ngLabel2.Name = "ngLabel2";
            this.ngLabel2.Size = new System.Drawing.Size(73, 12);
            this.ngLabel2.TabIndex = 3;
            this.ngLabel2.Text = "パスワード(&P)：";
            // 
            // ngLabel3
            // 
            this.ngLabel3.AutoSize = true;
            this.ngLabel3.Location = new System.Drawing.Point(27, 112);
            this.ngLabel3.Name = "ngLabel3";
            this.ngLabel3.Size = new System.Drawing.Size(73, 12);
            this.ngLabel3.TabIndex = 6;
            this.ngLabel3.Text = "ログオン先(&L)：";
            // 
            // btmCancel
            // 
            this.btmCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btmCancel.Image = ((System.Drawing.Image)(resources.GetObject("btmCancel.Image")));
            this.btmCancel.Location = new System.Drawing.Point(338, 7);
            this.btmCancel.Name = "btmCancel";
            this.btmCancel.Size = new System.Drawing.Size(95, 24);
            this.btmCancel.TabIndex = 11;
            this.btmCancel.Text = "キャンセル";
            this.btmCancel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btmCancel.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btmCancel.UseVisualStyleBackColor = true;
            this.btmCancel.Click += new System.EventHandler(this.btmCancel_Click);
            // 
            // tbUserName
            // 
            this.tbUserName.EnterSelectAll = true;
            this.tbUserName.Location = new System.Drawing.Point(106, 49);
            this.tbUserName.Name = "tbUserName";
            this.tbUserName.Size = new System.Drawing.Size(164, 19);
            this.tbUserName.TabIndex = 2;
            // 
            // tbPassword
            // 
            this.tbPassword.EnterSelectAll = true;
            this.tbPassword.Location = new System.Drawing.Point(106, 78);
            this.tbPassword.Name = "tbPassword";
            this.tbPassword.PasswordChar = '*';
            this.tbPassword.Size = new System.Drawing.Size(164, 19);
            this.tbPassword.TabIndex = 4;
            this.tbPassword.UseSystemPasswordChar = true;
            // 
            // btmOk
            // 
            this.btmOk.Image = ((System.Drawing.Image)(resources.GetObject("btmOk.Image")));
            this.btmOk.Location = new System.Drawing.Point(237, 7);
            this.btmOk.Name = "btmOk";
            this.btmOk.Size = new System.Drawing.Size(95, 24);
            this.btmOk.TabIndex = 10;
            this.btmOk.Text = "実行";
            this.btmOk.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btmOk.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btmOk.UseVisualStyleBackColor = true;
            this.btmOk.Click += new System.EventHandler(this.btmOk_Click);
            // 
            // ngLabel4
            // 
            this.ngLabel4.AutoSize = true;
            this.ngLabel4.Location = new System.Drawing.Point(12, 9);
            this.ngLabel4.Name = "ngLabel4";
            this.ngLabel4.Size = new System.Drawing.Size(298, 24);
            this.ngLabel4.TabIndex = 0;
            this.ngLabel4.Text = "選択したコンピュータでログオンするためのユーザ名、パスワード、\r\nログオン先を入力してください。";
            this.ngLabel4.UseMnemonic = false;
            // 
            // ngLabel5
            // 
            this.ngLabel5.AutoSize = true;
            this.ngLabel5.Location = new System.Drawing.Point(48, 142);
            this.ngLabel5.Name = "ngLabel5";
            this.ngLabel5.Size = new System.Drawing.Size(309, 24);
            this.ngLabel5.TabIndex = 9;
            this.ngLabel5.Text = "※クライアントPCのOSで「Ctrl+Alt+Delを押してください」の画面が\r\n   表示されている場合には、リモートログオンできません。";
            this.ngLabel5.UseMnemonic = false;
            // 
            // cbSavePassword
            // 
            this.cbSavePassword.AutoSize = true;
            this.cbSavePassword.Location = new System.Drawing.Point(276, 80);
            this.cbSavePassword.Name = "cbSavePassword";
            this.cbSavePassword.Size = new System.Drawing.Size(119, 16);
            this.cbSavePassword.TabIndex = 5;
            this.cbSavePassword.Text = "パスワードを保存(&S)";
            this.cbSavePassword.UseVisualStyleBackColor = true;
            this.cbSavePassword.CheckedChanged += new System.EventHandler(this.cbSavePassword_CheckedChanged);
            // 
            // cbToLocal
            // 
            this.cbToLocal.AutoSize = true;
            this.cbToLocal.Checked = true;
            this.cbToLocal.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbToLocal.Location = new System.Drawing.Point(276, 111);
            this.cbToLocal.Name = "cbToLocal";
            this.cbToLocal.Size = new System.Drawing.Size(130, 16);
            this.cbToLocal.TabIndex = 8;
            this.cbToLocal.Text = "ローカルコンピュータ(&C)";
            this.cbToLocal.UseVisualStyleBackColor = true;
            this.cbToLocal.CheckedChanged += new System.EventHandler(this.cbToLocal_CheckedChanged);
            // 
            // tbDomainName
            // 
            this.tbDomainName.Enabled = false;
            this.tbDomainName.EnterSelectAll = true;
            this.tbDomainName.Location = new System.Drawing.Point(106, 109);
            this.tbDomainName.Name = "tbDomainName";
            this.tbDomainName.Size = new System.Drawing.Size(164, 19);
            this.tbDomainName.TabIndex = 7;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.tbUserName);
            this.panel1.Controls.Add(this.ngLabel1);
            this.panel1.Controls.Add(this.ngLabel5);
            this.panel1.Controls.Add(this.ngLabel3);
            this.panel1.Controls.Add(this.ngLabel2);
            this.panel1.Controls.Add(this.tbPassword);
            this.panel1.Controls.Add(this.ngLabel4);
            this.panel1.Controls.Add(this.cbSavePassword);
            this.panel1.Controls.Add(this.cbToLocal);
            this.panel1.Controls.Add(this.tbDomainName);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(444, 184);
            this.panel1.TabIndex = 13;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Controls.Add(this.btmCancel);
            this.flowLayoutPanel1.Controls.Add(this.btmOk);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 184);
            this.flowLayoutPanel1.MaximumSize = new System.Drawing.Size(0, 38);
            this.flowLayoutPanel1.MinimumSize = new System.Drawing.Size(0, 38);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Padding = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.flowLayoutPanel1.Size = new System.Drawing.Size(444, 38);
            this.flowLayoutPanel1.TabIndex = 12;
            // 
            // LogonRequestForm
            // 
            this.AcceptButton = this.btmOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btmCancel;
            this.ClientSize = new System.Drawing.Size(444, 222);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.flowLayoutPanel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LogonRequestForm";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "リモートログオン依頼";
            this.Load += new System.EventHandler(this.LogonRequestForm_Load);
            this.Shown += new System.EventHandler(this.LogonRequestForm_Shown);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private Melvato.Gui.Part.NgLabel ngLabel1;
        private Melvato.Gui.Part.NgLabel ngLabel2;
        private Melvato.Gui.Part.NgLabel ngLabel3;
        private Melvato.Gui.Part.NgCancelButton btmCancel;
        private Melvato.Gui.Part.NgTextBox tbUserName;
        private Melvato.Gui.Part.NgTextBox tbPassword;
        private Melvato.Gui.Part.NgOkButton btmOk;
        private Melvato.Gui.Part.NgLabel ngLabel4;
        private Melvato.Gui.Part.NgLabel ngLabel5;
        private Melvato.Gui.Part.NgCheckBox cbSavePassword;
        private Melvato.Gui.Part.NgCheckBox cbToLocal;
        private Melvato.Gui.Part.NgTextBox tbDomainName;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
    }
}
