/*
 * Panel for entering a new server authentication password, typed twice. GetSettingData checks it
 * in this order: it must not be empty, both entries must match, and it must pass BzLogicChecker's
 * format rule. The first failing check shows a warning, puts focus back in the first box and
 * returns false. Only when every check passes is the password written to
 * clientData.Information.SkPassword. Each time the panel becomes visible, both boxes are refilled
 * from SkPassword, so a user coming back to this screen sees the value that was last accepted.
 */
using Melvato.BzProduct.Common;
using Melvato.Common;
using Melvato.Gui.Dialog;
using Melvato.Gui.Part;
using System;
using System.Windows.Forms;

namespace Melvato.BzProduct.Functional.OsQuickRecovery.BzDlg
{
    /// <summary>
    /// サーバ認証パスワード変更機能用のユーザーコントロールクラスです。<br />
    /// </summary>
    internal class UControlSubPassword : UControlBase
    {
        #region 変数

        /// <summary>コンポーネント</summary>
        private System.ComponentModel.IContainer components;

        /// <summary>変更パスワードラベル</summary>
        private NgLabel labelChangePass;

        /// <summary>確認パスワードラベル</summary>
        private NgLabel labelCheckPass;

        /// <summary>注意事項ラベル</summary>
        private NgLabel labelAttention;

        /// <summary>変更パスワード入力</summary>
        private NgTextBox textChangePass;

        /// <summary>確認パスワード入力</summary>
        private NgTextBox textCheckPass;

        /// <summary>パスワード変更グループ</summary>
        private NgGroupBox grpChangePass;

        #endregion 変数

        #region プロパティ

        #endregion プロパティ

        #region コンストラクタ、デストラクタ
        /// <summary>
        /// UControlSubPasswordクラスのコンストラクタ
        /// </summary>
        public UControlSubPassword()
        {
            NcLogger.Trace(System.Reflection.MethodBase.GetCurrentMethod(), "UControlSubPassword");

            this.InitializeComponent();

            // This must run after InitializeComponent and before the panel is shown, because the
            // VisibleChanged handler reads clientData.
            InitializeData();

            textChangePass.Focus();
        }
        /// <summary>
        ///  UControlSubPasswordクラスのデストラクタ
        /// </summary>
        ~UControlSubPassword()
        {
        }
        #endregion コンストラクタ、デストラクタ

        #region パブリックメソッド

        /// <summary>
        ///  データチェック処理
        ///  データチェック(必須入力、フォーマットのチェック)
        ///  falseの場合は表示上の不備を解消しない限り、次画面へ進めることができません。
        /// </summary>
        /// <returns>true:次画面表示許可、false:次画面表示拒否</returns>
        public override bool GetSettingData()
        {
            NcLogger.Trace(System.Reflection.MethodBase.GetCurrentMethod());

            // The title and all three warning texts are loaded before any check runs, so every
            // branch uses the same title.
            var message = NcMessage.GetMessage("BZD-0269");
            var messageNotInput = NcMessage.GetMessage("BZD-0070");
            var messageInputDifferent = NcMessage.GetMessage("BZD-0071");
            var messageInspection = NcMessage.GetMessage("BZD-0072");
            var error = string.Empty;
            var util = new BzDlgFunc();

            var password = textChangePass.Text;
            var checkPassword = textCheckPass.Text;

            // Both null and "" count as not entered. In this case the boxes are left as they are;
            // an empty confirmation box alone falls through to the mismatch check instead.
            if (string.IsNullOrEmpty(password))
            {
                // 未入力チェック
                NgMessageBox.ShowMessage(messageNotInput, message, MessageBoxIcon.Warning);
                textChangePass.Focus();
                return false;
            }

            //入力の不一致
            if (!password.Equals(checkPassword))
            {
                // パスワードと確認が不一致
                NgMessageBox.ShowMessage(messageInputDifferent, message, MessageBoxIcon.Warning);
                // Reached when Equals, an ordinal comparison that is case-sensitive, fails. For
                // example, "Abc" against "abc" is rejected. Both boxes are cleared so the user has
                // to type both again.
                textChangePass.Text = string.Empty;
                textCheckPass.Text = string.Empty;

                textChangePass.Focus();
                return false;
            }

            //パスワードの形式チェック
            if (!BzLogicChecker.ValidAgentAccountPassword(password, out error))
            {
                // The format rule is decided by ValidAgentAccountPassword. The warning shows the
                // fixed BZD-0072 text, and both boxes are cleared as in the mismatch case.
                NgMessageBox.ShowMessage(messageInspection, message, MessageBoxIcon.Warning);
                textChangePass.Text = string.Empty;
                textCheckPass.Text = string.Empty;

                textChangePass.Focus();
                return false;
            }

            //遷移用に情報を持たせておく
            this.clientData.Information.SkPassword = password;

            // SkPassword is written only when all three checks pass, so a false result leaves the
            // previously stored password unchanged.
            return true;
        }
        /// <summary>
        /// 表示メッセージを設定する
        /// </summary>
        public override void SetDisplayMessage()
        {
            NcLogger.Trace(System.Reflection.MethodBase.GetCurrentMethod());

            // The attention label's text comes from the message catalog, not from the designer
            // resources.
            this.labelAttention.Text = NcMessage.GetMessage("BZD-0400");
        }

        #endregion パブリックメソッド

        #region プライベートメソッド
        /// <summary>
        /// 表示時処理
        /// </summary>
        private void UControlSubPassword_VisibleChanged(object sender, EventArgs e)
        {
            NcLogger.Trace(System.Reflection.MethodBase.GetCurrentMethod(), "UControlChangePassword_VisibleChanged");

            // Only the transition to visible refills the boxes. Hiding the panel changes nothing.
            if (this.Visible)
            {
                // Both boxes get the same stored value, so leaving them untouched passes the match
                // check on the next GetSettingData.
                textChangePass.Text = clientData.Information.SkPassword;
                textCheckPass.Text = clientData.Information.SkPassword;
            }
        }
        #endregion プライベートメソッド

        #region コンポーネント デザイナーで生成されたコード

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースを破棄する場合は true</param>
        protected override void Dispose(bool disposing)
        {
            // The container is disposed only on an explicit Dispose, then the base panel is
            // disposed.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// デザイナー サポートに必要なメソッドです。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UControlSubPassword));
            this.labelChangePass = new NgLabel();
            this.labelCheckPass = new NgLabel();
            this.labelAttention = new NgLabel();
            this.textChangePass = new NgTextBox();
            this.textCheckPass = new NgTextBox();
            this.grpChangePass = new NgGroupBox();
            this.grpChangePass.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelChangePass
            // 
            resources.ApplyResources(this.labelChangePass, "labelChangePass");
            this.labelChangePass.Name = "labelChangePass";
            // 
            // labelCheckPass
            // 
            resources.ApplyResources(this.labelCheckPass, "labelCheckPass");
            this.labelCheckPass.Name = "labelCheckPass";
            // 
            // labelAttention
            // 
            resources.ApplyResources(this.labelAttention, "labelAttention");
            this.labelAttention.Name = "labelAttention";
            // 
            // textChangePass
            // 
            resources.ApplyResources(this.textChangePass, "textChangePass");
            this.textChangePass.Name = "textChangePass";
            this.textChangePass.UseSystemPasswordChar = true;
            // 
            // textCheckPass
            // 
            resources.ApplyResources(this.textCheckPass, "textCheckPass");
            this.textCheckPass.Name = "textCheckPass";
            this.textCheckPass.UseSystemPasswordChar = true;
            // 
            // grpChangePass
            // 
            resources.ApplyResources(this.grpChangePass, "grpChangePass");
            this.grpChangePass.BorderColor = System.Drawing.SystemColors.ControlDark;
            this.grpChangePass.Controls.Add(this.labelChangePass);
            this.grpChangePass.Controls.Add(this.textCheckPass);
            this.grpChangePass.Controls.Add(this.labelCheckPass);
            this.grpChangePass.Controls.Add(this.textChangePass);
            this.grpChangePass.Controls.Add(this.labelAttention);
            this.grpChangePass.Name = "grpChangePass";
            this.grpChangePass.TabStop = false;
            // 
            // UControlSubPassword
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.grpChangePass);
            this.Name = "UControlSubPassword";
            this.VisibleChanged += new EventHandler(this.UControlSubPassword_VisibleChanged);
            this.grpChangePass.ResumeLayout(false);
            this.grpChangePass.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion コンポーネント デザイナーで生成されたコード

    }
}
