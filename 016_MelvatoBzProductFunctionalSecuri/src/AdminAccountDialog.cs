using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Melvato.Gui.Part;

namespace Melvato.BzProduct.Functional.SecurityCheck.Offline
{
    /// <summary>
    /// 管理者アカウント入力Dialogクラス。
    /// NT5系で管理者でないユーザーがプログラムを管理者権限で起動する時に、管理者のアカウントとパスワードを尋ねる。
    /// </summary>
    public class AdminAccountDialog : Form
    {
        private IContainer components;
        private NgOkButton ngOk;
        private NgCancelButton ngCancel;
        private NgLabel ngLblAccount;
        private NgTextBox ngTxtAccount;
        private NgLabel ngLblPassword;
        private NgTextBox ngTxtPassword;

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        public AdminAccountDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 入力されたアカウントを取得する。
        /// </summary>
        /// <returns>アカウント</returns>
        public string GetAccount()
        {
            return ngTxtAccount.Text;
        }

        /// <summary>
        /// 入力されたパスワードを取得する。
        /// </summary>
        /// <returns>パスワード</returns>
        public string GetPassword()
        {
            return ngTxtPassword.Text;
        }

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップする。
        /// </summary>
        /// <param name="disposing">マネージリソースを破棄する場合は true</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// 画面部品を初期化する。
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(AdminAccountDialog));
            ngOk = new NgOkButton();
            ngCancel = new NgCancelButton();
            ngLblAccount = new NgLabel();
            ngTxtAccount = new NgTextBox();
            ngLblPassword = new NgLabel();
            ngTxtPassword = new NgTextBox();
            SuspendLayout();
            resources.ApplyResources(ngOk, "ngOk");
            ngOk.DialogResult = DialogResult.OK;
            ngOk.Name = "ngOk";
            ngOk.UseVisualStyleBackColor = true;
            resources.ApplyResources(ngCancel, "ngCancel");
            ngCancel.DialogResult = DialogResult.Cancel;
            ngCancel.Name = "ngCancel";
            ngCancel.UseVisualStyleBackColor = true;
            resources.ApplyResources(ngLblAccount, "ngLblAccount");
            ngLblAccount.Name = "ngLblAccount";
            resources.ApplyResources(ngTxtAccount, "ngTxtAccount");
            ngTxtAccount.Name = "ngTxtAccount";
            resources.ApplyResources(ngLblPassword, "ngLblPassword");
            ngLblPassword.Name = "ngLblPassword";
            resources.ApplyResources(ngTxtPassword, "ngTxtPassword");
            ngTxtPassword.Name = "ngTxtPassword";
            ngTxtPassword.UseSystemPasswordChar = true;
            AcceptButton = ngOk;
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = ngCancel;
            Controls.Add(ngLblAccount);
            Controls.Add(ngTxtAccount);
            Controls.Add(ngLblPassword);
            Controls.Add(ngTxtPassword);
            Controls.Add(ngOk);
            Controls.Add(ngCancel);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "AdminAccountDialog";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
