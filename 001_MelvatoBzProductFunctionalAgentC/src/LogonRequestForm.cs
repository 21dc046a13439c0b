/*
 * Collects a user name, password and logon target for a remote logon, filling the fields from
 * values stored under the current user's registry key and writing them back once the input passes
 * validation. The constructor reads the stored values through the GetRegist methods and fills the
 * controls. It also sets the local-computer box according to whether a domain name was stored. The
 * OK button runs ValidAllValue, which checks each field in turn, shows an error and stops at the
 * first failure, and saves to the registry only when every check passes. Registry errors are
 * logged on read and ignored on write, so they never stop the dialog.
 */
using System;
using System.Windows.Forms;
using Melvato.Gui.Dialog;
using Melvato.Common;
using Melvato.Util.Security;
using Melvato.BzProduct.Common;
using Melvato.Util;

namespace Melvato.BzProduct.Functional.AgentController
{
    /// <summary>
    /// リモートログオン時にログオン情報を要求するフォームクラスです。
    /// </summary>
    internal partial class LogonRequestForm : Melvato.Gui.Part.NgForm
    {
        /// <summary>
        /// リモートログオン時にログオン情報を要求するフォームクラスコンストラクタです。
        /// </summary>
        public LogonRequestForm()
        {
            // Must come first, because every step below reads or writes the controls it creates.
            InitializeComponent();

            // The properties have no initializer, so they are unset here and the stored registry
            // values are used.
            if (StringUtil.IsNull(LogonUserName)) {
                LogonUserName = GetRegistLogonUserName();
            }
            if (StringUtil.IsNull(LogonPassword)) {
                LogonPassword = GetRegistLogonPassword();
                // The save box is ticked only when a stored password was found, so the choice made
                // last time carries over.
                if (StringUtil.IsNotNull(LogonPassword)) {
                    cbSavePassword.Checked = true;
                }
            }
            if (StringUtil.IsNull(LogonDomainName)) {
                LogonDomainName = GetRegistLogonDomainName();
            }
            tbUserName.Text = LogonUserName;
            tbPassword.Text = LogonPassword;
            if (StringUtil.IsNotNull(LogonDomainName)) {
                // Unchecking raises CheckedChanged, and ResetDomainNameValue then clears and
                // enables the text box. That is why the domain text is assigned only afterwards.
                cbToLocal.Checked = false;
                tbDomainName.Text = LogonDomainName;
            }
            else {
                // The designer already starts this box checked, so this assignment raises no
                // change event and the domain box stays disabled.
                cbToLocal.Checked = true;
            }
        }
		
        #region ［プロパティ定義］

        /// <summary>
        /// ユーザ名を取得または設定する。
        /// </summary>
        public string LogonUserName { get; set; }

        /// <summary>
        /// パスワードを取得または設定する。
        /// </summary>
        public string LogonPassword { set; get; }

        /// <summary>
        /// ドメイン名を取得または設定する。
        /// </summary>
        public string LogonDomainName { set; get; }

        #endregion

        #region ［内部メソッド定義］

		/// <summary>
		/// 入力値をエラーチェックします。
		/// </summary>
        public bool ValidAllValue()
        {
            // Clearing all three properties first means that after a failed check only the fields
            // already validated hold values. For example, if the password fails, LogonUserName is
            // set and the others stay empty.
            string strMessage = null;

            // 入力値を初期化
            LogonUserName = string.Empty;
            LogonPassword = string.Empty;
            LogonDomainName = string.Empty;

            // ユーザー名検証
            string userName = tbUserName.Text.Trim();
            // The name is trimmed before it is checked. The checker's message is put into the
            // error text, and the dialog stays open.
            if (BzLogicChecker.ValidAccountName(userName, out strMessage) == false) {
                NgMessageBox.ShowErrorMessage(
                    NcMessage.GetMessage("MCN-8049", strMessage), NcMessage.GetMessage("MCN-8048"));
                return false;
            }
            LogonUserName = userName;

            // パスワード検証
            string password = tbPassword.Text.Trim();
            if (NcLogicChecker.ValidPasswordString(password, out strMessage) == false) {
                NgMessageBox.ShowErrorMessage(
                    NcMessage.GetMessage("MCN-8050", strMessage), NcMessage.GetMessage("MCN-8048"));
                return false;
            }
            LogonPassword = password;

            // ログオン先検証
            if (cbToLocal.Checked == false) {
                string domainName = tbDomainName.Text.Trim();
                if (NcLogicChecker.ValidComputerName(domainName, out strMessage) == false) {
                    NgMessageBox.ShowErrorMessage(
                        NcMessage.GetMessage("MCN-8051", strMessage), NcMessage.GetMessage("MCN-8048"));
                    return false;
                }
                LogonDomainName = domainName;
            }

            // The registry is written only after all checks succeed. Because the save methods are
            // static and swallow errors, a failed write still lets the method return true.
            SetRegistLogonUserName(LogonUserName);
            SetRegistLogonDomainName(LogonDomainName);
            if(cbSavePassword.Checked) {
                SetRegistLogonPassword(LogonPassword);
            }
            else {
                // Unticking the save box overwrites any stored password with an empty string
                // rather than leaving the old one.
                SetRegistLogonPassword(null);
            }
 
            return true;
        }
        #endregion

        #region ［内部メソッド定義］

        /// <summary>
        /// レジストリよりログオンユーザ名を取得して返します。
        /// </summary>
        string GetRegistLogonUserName()
        {
            // Any read error is traced and turned into an empty string, so the constructor treats
            // it as no stored value.
            try {
                string strLoginUserName = RegistryUtil.GetString(
                    RegistryUtil.Hkey.HKeyCurrentUser, NcEnvironment.AppBaseRegistryKey, "AgCtrlLogonUserName");
                return StringUtil.IsNull(strLoginUserName) ? string.Empty : strLoginUserName;
            }
            catch (Exception e) {
                NcLogger.TraceException(e);
            }
            return string.Empty;
        }

        /// <summary>
        /// レジストリにログオンユーザ名を設定する。
        /// </summary>
        /// <param name="name">ログオンユーザ名</param>
        static void SetRegistLogonUserName(string name)
        {
            try {
                // A null or empty name is stored as an empty string, so the value is reset rather
                // than left as before.
                if (StringUtil.IsNull(name)) {
                    RegistryUtil.SetString(
                        RegistryUtil.Hkey.HKeyCurrentUser, NcEnvironment.AppBaseRegistryKey, "AgCtrlLogonUserName", string.Empty);
                }
                else {
                    RegistryUtil.SetString(
                        RegistryUtil.Hkey.HKeyCurrentUser, NcEnvironment.AppBaseRegistryKey, "AgCtrlLogonUserName", name);
                }
            }
            catch (Exception) {
                // 握りつぶす。
            }
        }

        /// <summary>
        /// レジストリよりログオンパスワードを取得して返します。
        /// </summary>
        string GetRegistLogonPassword()
        {
            try {
                string strLogonPassword = RegistryUtil.GetString(
                    RegistryUtil.Hkey.HKeyCurrentUser, NcEnvironment.AppBaseRegistryKey, "AgCtrlLogonPassword");
                // The stored text is decrypted with NcCoding, the counterpart of the encryption in
                // SetRegistLogonPassword. If decryption throws, the catch below returns an empty
                // string.
                return StringUtil.IsNull(strLogonPassword) ? string.Empty : NcCoding.DecryptString(strLogonPassword);
            }
            catch (Exception e) {
                NcLogger.TraceException(e);
            }
            return string.Empty;
        }

        /// <summary>
        /// レジストリにログオンパスワードを設定する。
        /// </summary>
        /// <param name="pass">ログオンパスワード</param>
        static void SetRegistLogonPassword(string pass)
        {
            try {
                if (StringUtil.IsNull(pass)) {
                    RegistryUtil.SetString(
                        RegistryUtil.Hkey.HKeyCurrentUser, NcEnvironment.AppBaseRegistryKey, "AgCtrlLogonPassword", string.Empty);
                }
                else {
                    // Only the encrypted form of the password is written to the registry.
                    RegistryUtil.SetString(
                        RegistryUtil.Hkey.HKeyCurrentUser, NcEnvironment.AppBaseRegistryKey, "AgCtrlLogonPassword",
                        NcCoding.EncryptString(pass));
                }
            }
            catch (Exception) {
                // 握りつぶす。
            }
        }

        /// <summary>
        /// レジストリよりログオンドメイン名を取得して返します。
        /// </summary>
        string GetRegistLogonDomainName()
        {
            try {
                string strLogonDomainName = RegistryUtil.GetString(
                    RegistryUtil.Hkey.HKeyCurrentUser, NcEnvironment.AppBaseRegistryKey, "AgCtrlLogonDomainName");
                return StringUtil.IsNull(strLogonDomainName) ? string.Empty : strLogonDomainName;
            }
            catch (Exception e) {
                NcLogger.TraceException(e);
            }
            return string.Empty;
        }

        /// <summary>
        /// レジストリにログオンドメイン名を設定する。
        /// </summary>
        /// <param name="domain">ログオンドメイン名</param>
        static void SetRegistLogonDomainName(string domain)
        {
            try {
                if (StringUtil.IsNull(domain)) {
                    RegistryUtil.SetString(
                        RegistryUtil.Hkey.HKeyCurrentUser, NcEnvironment.AppBaseRegistryKey, "AgCtrlLogonDomainName", string.Empty);
                }
                else {
                    RegistryUtil.SetString(
                        RegistryUtil.Hkey.HKeyCurrentUser, NcEnvironment.AppBaseRegistryKey, "AgCtrlLogonDomainName", domain);
                }
            }
            catch (Exception) {
                // 握りつぶす。
            }
        }

        /// <summary>
        /// ドメイン名の入力値を調整する。
        /// </summary>
        void ResetDomainNameValue()
        {
            // Disabling keeps any text in the box, but ValidAllValue ignores that text while the
            // local box is checked. Re-enabling always starts from an empty box.
            if (cbToLocal.Checked == true) {
                tbDomainName.Enabled = false;
            }
            else {
                tbDomainName.Text = string.Empty;
                tbDomainName.Enabled = true;
            }
        }

        #endregion

        #region ［コントロールイベント］

        private void btmOk_Click(object sender, EventArgs e)
        {
            // The dialog closes with OK only after validation passes. On failure the error has
            // already been shown and the user can correct the input.
            if (ValidAllValue()) {
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
        }

        private void btmCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        private void cbSavePassword_CheckedChanged(object sender, EventArgs e)
        {
        }

        private void cbToLocal_CheckedChanged(object sender, EventArgs e)
        {
            ResetDomainNameValue();
        }

        private void LogonRequestForm_Load(object sender, EventArgs e)
        {
        }

        private void LogonRequestForm_Shown(object sender, EventArgs e)
        {
            // Focus is set in Shown rather than Load so that it is applied once the form is
            // visible.
            this.tbUserName.Focus();
        }
        #endregion

    }
}
