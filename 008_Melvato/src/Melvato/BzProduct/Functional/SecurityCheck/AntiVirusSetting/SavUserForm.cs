/*
 * A Windows Forms dialog for entering a user name and password, which are saved encrypted to a
 * file in the shared Pref directory under ProgramData. On load, CheckPasswordFileExist decrypts
 * the saved file, sets the checkbox and control states, and keeps the raw values in originUserName
 * and originPassword. On registration, the input is validated and the user confirms.
 * WriteUserPassword then writes a plaintext temp file in the per-user app data directory, encrypts
 * it there, and asks the local agent to move it into place. The origin fields link these steps:
 * when the checkbox is off, the previously saved values are written back instead of the typed
 * ones.
 */
#region Using

using Melvato.BzProduct.Common;
using Melvato.BzProduct.Process.Agent;
using System;
using System.Reflection;
using Melvato.Common;
using System.Text.RegularExpressions;
using Melvato.Gui.Dialog;
using System.Security.Principal;
using System.Security.AccessControl;
using System.IO;
using System.Windows.Forms;
using Melvato.Util;
using Melvato.Util.Security;

#endregion

namespace Melvato.BzProduct.Functional.SecurityCheck.AntiVirusSetting
{
    /// <summary>
    /// ユーザー個別指定画面
    /// </summary>
    /// <seealso cref="System.Windows.Forms.Form" />
    public partial class SavUserForm : System.Windows.Forms.Form
    {
        #region Constant（定数）

        /// <summary>ユーザーID文字列チェック用の正規表現を指定</summary>
        private const string REG_FORMAT_USER_ID = @"^([a-zA-Z0-9 #$%&'()_@^~{},\\\.\!\-]+)$";
        /// <summary>パスワード文字列チェック用の正規表現を指定</summary>
        private const string REG_FORMAT_PASSWORD = @"^(.*)$";
        /// <summary>暗号化ファイル名（BZ固有のエージェント設定ファイル（ユーザー固有ディレクトリ））</summary>
        private const string FILE_NAME = "BzSecSavUser.pdz";

        /// <summary>パスワード不一致エラー</summary>
        private const string ERROR_PASSWORD_UNMATCH = "SEC-4120";
        /// <summary>ユーザー名不正</summary>
        private const string ERROR_BAD_USER_NAME = "SEC-4121";
        /// <summary>パスワード不正</summary>
        private const string ERROR_BAD_PASSWORD = "SEC-4122";
        /// <summary>パスワード未入力エラー</summary>
        private const string ERROR_NO_PASSWORD = "SEC-4123";
        /// <summary>暗号化の保存に失敗エラー</summary>
        private const string ERROR_SAVE_CRYPT_FILE = "SEC-4124";
        /// <summary>追加認証のチェックを入れると、ローカルに設定に保存されることの案内</summary>
        private const string INFO_SAVE_CRYPT_FILE = "SEC-4125";
        /// <summary>追加認証のチェックを外すと、ローカルに設定が保存されていた場合は、ローカルから設定が削除されることの案内</summary>
        private const string INFO_DELETE_CRYPT_FILE = "SEC-4126";

        #endregion

        #region Field（フィールド変数）

        /// <summary>
        /// Raw values read from the saved file, with any domain prefix left in the user name. They
        /// stay null when no file exists, and are reused by load and by registration when the
        /// checkbox is off.
        /// </summary>
        private string originUserName;
        private string originPassword;
        #endregion

        #region Public Constructor（コンストラクタ）

        /// <summary>
        /// <see cref="SavUserForm"/> 構造体の新しいインスタンスを初期化します。
        /// </summary>
        public SavUserForm()
        {
            InitializeComponent();
        }
        #endregion

        #region Private Method（プライベートメソッド）

        /// <summary>
        /// Loads the <see cref="SavUserForm"/> event.
        /// </summary>
        /// <param name="sender">対象オブジェクト(object)</param>
        /// <param name="e">イベントデータ(EventArgs)</param>
        private void SavUserForm_Load(object sender, EventArgs e)
        {
            // Only a target for CheckPasswordFileExist to fill; the form itself reads the origin
            // fields instead.
            UserPassword userPassword = new UserPassword();

            bool ret = CheckPasswordFileExist(ref userPassword);

            // False means no saved file, so the text boxes keep their designer values and the
            // checkbox has already been cleared.
            if (ret == true)
            {
                ngUserNameTextBox.Text = this.originUserName;
                ngPasswordTextBox.Text = this.originPassword;
                ngPasswordCheckTextBox.Text = this.originPassword;
            }
        }
        /// <summary>
        /// 正規表現比較
        /// </summary>
        /// <param name="key">比較対象文字列</param>
        /// <param name="format">正規表現</param>
        /// <returns>True：正規表現とマッチ　　false：正規表現とアンマッチ</returns>
        private bool IsMatchRegexValue(string key, string format)
        {
            // A new Regex is built on each call. A null key throws, which is why registration
            // replaces null with an empty string. The user-id pattern needs one or more characters
            // from its set, so an empty name fails and "DOM\bob" passes because backslash is
            // allowed. The password pattern accepts any single-line string, including an empty
            // one.
            Regex regex = new Regex(format);

            if (!regex.IsMatch(key))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// ユーザーパスワードファイルパス情報取得
        /// </summary>
        /// <returns>ユーザーパスワードファイルパス名</returns>
        private string GetUserPasswordFilePath()
        {
            string filePathName;

            // This is the final location read on load; writing never targets it directly but hands
            // the file to the agent.
            filePathName = FileUtil.JoinPathName(NcEnvironment.ProgramDataDirectoryPathName, "Pref", FILE_NAME);

            return filePathName;
        }

        /// <summary>
        /// ユーザーパスワードファイルを暗号化の上出力する
        /// </summary>
        /// <param name="userName">ユーザー名</param>
        /// <param name="password">パスワード</param>
        /// <returns>true：正常終了　　false：異常終了</returns>
        private bool WriteUserPassword(string userName, string password)
        {
            MethodBase baseMethod = MethodBase.GetCurrentMethod();
            NcLogger.Trace(baseMethod, "WriteUserPassword() Start");

            string usrFilePathName = GetUserPasswordFilePath();

            //BZ固有のエージェント設定ファイル（ユーザー固有ディレクトリ）
            string tmpFilePathName = FileUtil.JoinPathName(NcEnvironment.DataEnvironmentDirectoryPathNameOfUserApp, "BzSecSavUser");

            // The encrypted file is produced first in the per-user directory; the agent later
            // moves it to the shared path.
            string outFilePathName = FileUtil.JoinPathName(NcEnvironment.DataEnvironmentDirectoryPathNameOfUserApp, FILE_NAME);
            String strFilePath = NcEnvironment.DataEnvironmentDirectoryPathNameOfUserApp;

            // Ensures the directory exists so the writer and the encryption step do not fail on a
            // missing directory.
            if (!FileUtil.ExistDirectory(strFilePath))
            {
                FileUtil.CreateDirectory(strFilePath);
            }

            string output = "";
            // Record format is flag, name, password, for example "True,DOM\bob,p,w". The reader
            // splits into at most three parts, so commas in the password survive. The flag comes
            // from bool.ToString, giving "True" or "False".
            output = ngCheckBox1.Checked.ToString() + "," + userName + "," + password;

            try
            {
                // false overwrites any leftover temp file instead of appending to it.
                using (StreamWriter sw = new StreamWriter(tmpFilePathName, false))
                {
                    sw.Write(output);
                }

                NcCoding.EncryptOfFile(tmpFilePathName, outFilePathName);

                //ファイルのアクセス権を弱める
                FileSystemAccessRule accRule = new FileSystemAccessRule(new NTAccount("everyone"), FileSystemRights.Modify, AccessControlType.Allow);
                // Adds an Allow Modify rule for the "everyone" account to the encrypted file
                // before it is moved.
                FileSecurity oFileSecurity = System.IO.File.GetAccessControl(outFilePathName);
                oFileSecurity.AddAccessRule(accRule);
                System.IO.File.SetAccessControl(outFilePathName, oFileSecurity);

                //暗号化が完了したので、本フォルダに移動する
                AgentLocalControl localControl = new AgentLocalControl(BzCommunication.ConnectLocalAgent());
                // The move goes through the local agent rather than File.Move. Connection or move
                // errors land in the catch below.
                localControl.RL_MoveFile(outFilePathName, usrFilePathName);
            }
            catch (Exception ex)
            {
                // A failure in writing, encrypting, setting the ACL or moving returns false, which
                // the caller reports as SEC-4124.
                NcLogger.Error(ex);
                return false;
            }
            finally
            {
                //成否に関わらず平文の一時ファイルを削除する
                if (FileUtil.ExistFile(tmpFilePathName))
                {
                    // Runs on both success and failure, so the plaintext copy does not remain
                    // after this method.
                    FileUtil.DeleteFile(tmpFilePathName);
                }
            }

            NcLogger.Trace(baseMethod, "WriteUserPassword() End");
            return true;
        }

        /// <summary>
        /// ユーザーパスワードファイル存在チェック
        /// </summary>
        /// <param name="userPass">ユーザパスワード</param>
        /// <returns>true：正常終了　　false：異常終了</returns>
        public bool CheckPasswordFileExist(ref UserPassword userPass)
        {
            // Also updates the checkbox and control states, so it must run on the UI thread after
            // InitializeComponent. Returns false only when the file is missing; decrypt or read
            // errors propagate to the caller.
            MethodBase baseMethod = MethodBase.GetCurrentMethod();
            NcLogger.Trace(baseMethod, "CheckPasswordFileExist() Start");

            string usrFilePathName = GetUserPasswordFilePath();

            string userName = "";
            string password = "";

            // Cleared first so callers see empty strings when the file is missing or the checkbox
            // is off.
            userPass.szDomainName = "";
            userPass.szUserName = "";
            userPass.szPassword = "";

            if (!FileUtil.ExistFile(usrFilePathName))
            {
                ngCheckBox1.Checked = false;
                ControlChange(false);
                return false;
            }
            else
            {
                using (Stream sr = NcCoding.DecryptOfFile(usrFilePathName))
                {
                    StreamReader sw = new StreamReader(sr);

                    // A count of 3 keeps commas in the password, so "False,," becomes
                    // ["False","",""]. An empty file or a line with fewer than two commas throws
                    // here or when reading args[1] or args[2].
                    string[] args = sw.ReadLine().Trim().Split(new char[] { ',' }, 3);

                    // Any value other than exactly "True" is treated as unchecked.
                    if (args[0].Equals("True"))
                    {
                        ngCheckBox1.Checked = true;
                        ControlChange(true);
                    }
                    else
                    {
                        ngCheckBox1.Checked = false;
                        ControlChange(false);
                    }

                    userName = args[1];
                    password = args[2];

                    sw.Close();
                    sr.Close();
                }
            }

            // userPass is filled only when the flag is on, while the origin fields are always set.
            if (ngCheckBox1.Checked)
            {
                // "bob" gives domain "" and user "bob"; "DOM\bob" gives "DOM" and "bob". For
                // "A\B\C", the user is "B" and "C" is dropped.
                if (-1 == userName.IndexOf(@"\"))
                {
                    userPass.szUserName = userName;
                }
                else
                {
                    string[] loginName = userName.Split('\\');
                    userPass.szDomainName = loginName[0];
                    userPass.szUserName = loginName[1];
                }

                userPass.szPassword = password;
            }

            // Keeps the combined form so the text box shows "DOM\bob" as it was saved.
            this.originUserName = userName;
            this.originPassword = password;

            NcLogger.Trace(baseMethod, "CheckPasswordFileExist() End");

            return true;
        }

        //登録ボタンをクリック
        /// <summary>
        /// Handles the Click event of the ngRegistrationButton control.
        /// </summary>
        /// <param name="sender">対象オブジェクト(object)</param>
        /// <param name="e">イベントデータ(EventArgs)</param>
        private void ngRegistrationButton_Click(object sender, EventArgs e)
        {
            string userName = ngUserNameTextBox.Text;
            string password = ngPasswordTextBox.Text;
            string pwdChk = ngPasswordCheckTextBox.Text;

            string alertMsg = "";

            // With the checkbox off, typed text is ignored and the saved values are rewritten with
            // a False flag. If nothing was loaded, null becomes an empty string.
            if (!ngCheckBox1.Checked)
            {
                userName = this.originUserName;
                if (string.IsNullOrEmpty(userName))
                {
                    userName = "";
                }
                password = this.originPassword;
                if (string.IsNullOrEmpty(password))
                {
                    password = "";
                }
            }

            // The checks run only when the checkbox is on, in this order: mismatch, name format,
            // empty password, password format. The first failure wins. With the checkbox off,
            // every path reaches the confirmation.
            if (!String.Equals(password, pwdChk) && ngCheckBox1.Checked)
            {
                alertMsg = NcMessage.GetMessage(ERROR_PASSWORD_UNMATCH);
            }
            else if (!IsMatchRegexValue(userName, REG_FORMAT_USER_ID) && ngCheckBox1.Checked)
            {
                alertMsg = NcMessage.GetMessage(ERROR_BAD_USER_NAME);
            }
            else if (string.IsNullOrEmpty(password) && ngCheckBox1.Checked)
            {
                alertMsg = NcMessage.GetMessage(ERROR_NO_PASSWORD);
            }
            else if (!IsMatchRegexValue(password, REG_FORMAT_PASSWORD) && ngCheckBox1.Checked)
            {
                alertMsg = NcMessage.GetMessage(ERROR_BAD_PASSWORD);
            }
            else
            {
                // Yes writes the file, and No returns with the dialog still open. Any other result
                // falls through and closes with OK without writing.
                DialogResult ret = NgMessageBox.Show(NcMessage.GetMessage(INFO_SAVE_CRYPT_FILE), NcMessage.GetMessage("SEC-6155"), MessageBoxButtons.YesNo, MessageBoxIcon.Information);

                if (DialogResult.Yes == ret)
                {
                    if(!WriteUserPassword(userName, password))
                    {
                        alertMsg = NcMessage.GetMessage(ERROR_SAVE_CRYPT_FILE);
                    }
                }
                else if (DialogResult.No == ret)
                {
                    return;
                }
            }

            // On error the message is shown and the form stays open for correction.
            if (!string.IsNullOrEmpty(alertMsg))
            {
                NgMessageBox.ShowMessage(alertMsg, NcMessage.GetMessage("SEC-6156"), MessageBoxIcon.Error);
                return;
            }
            // Reached after a successful write or when no write was attempted.
            this.DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Handles the Click event of the ngCancelButton control.
        /// </summary>
        /// <param name="sender">対象オブジェクト(object)</param>
        /// <param name="e">イベントデータ(EventArgs)</param>
        private void ngCancelButton_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            Close();
        }
        /// <summary>
        /// Keeps the input controls' enabled state matched to the checkbox on every toggle.
        /// </summary>
        private void ngCheckBox1_CheckedChanged(object sender, EventArgs e)
        {
            if (ngCheckBox1.Checked)
            {
                ControlChange(true);
            }
            else
            {
                ControlChange(false);
            }
        }

        /// <summary>
        /// Toggles the three text boxes and four labels together. Their text is not cleared, so
        /// disabled fields keep their values.
        /// </summary>
        private void ControlChange(bool enable)
        {
            ngUserNameTextBox.Enabled = enable;
            ngPasswordTextBox.Enabled = enable;
            ngPasswordCheckTextBox.Enabled = enable;

            ngLabel3.Enabled = enable;
            ngLabel4.Enabled = enable;
            ngLabel5.Enabled = enable;
            ngLabel6.Enabled = enable;
        }
        #endregion
    }
}
