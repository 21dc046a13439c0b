/*
 * Runs a modal dialog where the user picks an XML script file, sees its Comment text and confirms.
 * On OK, the file is checked before the path is published through ScriptFilePath and the dialog
 * closes with DialogResult.OK. The path must be non-empty, must exist, and must parse with both a
 * Comment node and RunSequence Name attributes. The browse button opens in the folder remembered
 * under a LocalMachine registry value. Each successful validation writes the chosen file's parent
 * folder back to that same value, so the next browse starts there.
 */
using System;
using System.Text;
using System.Windows.Forms;
using Melvato.Common;
using Melvato.Gui.Dialog;
using Melvato.Gui.Part;
using Melvato.Util;

namespace Melvato.BzProduct.Functional.AgentController
{
    /// <summary>
    /// スクリプトの実行
    /// </summary>
    public partial class RunScriptForm : NgForm
    {
        /// <summary>
        /// The text box starts with ScriptFilePath when it holds text, and empty otherwise, so it
        /// never receives a null Text.
        /// </summary>
        public RunScriptForm()
        {
            this.InitializeComponent();

            // ファイルパスnullの場合は、空文字を設定する。
            if (StringUtil.IsNotNull(this.ScriptFilePath) == true)
            {
                this.tbScriptFilePath.Text = this.ScriptFilePath;
            }
            else
            {
                this.tbScriptFilePath.Text = string.Empty;
            }
        }

        /// <summary>
        /// スクリプトファイルパス
        /// </summary>
        public string ScriptFilePath
        {
            get;
            set;
        }

        /// <summary>
        /// 全ての値の検証を行う。
        /// </summary>
        /// <returns>true:OK,false:NG</returns>
        public bool ValidAllValue()
        {
            // Trimming makes whitespace-only input count as empty, and the trimmed form is what
            // gets checked and stored.
            string scriptFilePath = this.tbScriptFilePath.Text.Trim();

            // スクリプトのファイルパス
            if (StringUtil.IsNull(scriptFilePath) == true)
            {
                NgMessageBox.ShowErrorMessage(
                    NcMessage.GetMessage("MCN-8052"),
                    NcMessage.GetMessage("MCN-8048"));
                return false;
            }

            // ファイルの存在チェック
            if (FileUtil.ExistFile(scriptFilePath) == false)
            {
                NgMessageBox.ShowErrorMessage(
                    NcMessage.GetMessage("MCN-8052"),
                    NcMessage.GetMessage("MCN-8048"));
                return false;
            }

            // The file must open, parse and yield both the Comment node and the RunSequence Name
            // attributes. A null from either lookup, or any exception, shows the same MCN-8099
            // error.
            try
            {
                // 記載された固定要素xml取得(Comment)
                XmlConfigFile xml = new XmlConfigFile(scriptFilePath);
                string description = xml.GetNodeValue("/SncScript/Comment");
                string[] scriptNames = xml.GetAttributeValues(
                    "/SncScript/ScriptCommand/RunSequence", null, null, null, "Name");
                xml.Close();

                if (description == null || scriptNames == null)
                {
                    NgMessageBox.ShowErrorMessage(
                        NcMessage.GetMessage("MCN-8099"),
                        NcMessage.GetMessage("MCN-8048"));
                    return false;
                }
            }
            catch (Exception)
            {
                NgMessageBox.ShowErrorMessage(
                    NcMessage.GetMessage("MCN-8099"),
                    NcMessage.GetMessage("MCN-8048"));
                return false;
            }

            // ScriptFilePath changes only after every check passes, so a failed validation leaves
            // any earlier value in place.
            this.ScriptFilePath = scriptFilePath;

            // 取得したパスを、レジストリに保存する
            SetRegistOpenDirectory(FileUtil.GetParentDirectoryOfFilePath(this.ScriptFilePath));

            // Registry write failures are swallowed in SetRegistOpenDirectory, so they never turn
            // a valid file into a false result.
            return true;
        }

        /// <summary>
        /// スクリプト格納フォルダパスを取得する
        /// </summary>
        private string GetRegistOpenDirectory()
        {
            // Reads the same value name that SetRegistOpenDirectory writes. The result is empty
            // when the value is null or empty, when the folder no longer exists, or when the read
            // throws; only the exception case is logged.
            string basePath = NcEnvironment.AppBaseRegistryKey;
            string path = "AgCtrlScriptStoredPath";
            try
            {
                string directory = RegistryUtil.GetString(RegistryUtil.Hkey.LocalMachine, basePath, path);

                if (StringUtil.IsNull(directory))
                {
                    return string.Empty;
                }

                if (FileUtil.ExistDirectory(directory))
                {
                    return directory;
                }
            }
            catch (Exception e)
            {
                NcLogger.TraceException(e);
            }
            return string.Empty;
        }

        /// <summary>
        /// スクリプト格納フォルダパスをレジストリに格納する
        /// </summary>
        private static void SetRegistOpenDirectory(string path)
        {
            string basePath = NcEnvironment.AppBaseRegistryKey;
            string sessionPath = "AgCtrlScriptStoredPath";
            try
            {
                // A null or empty folder is stored as an empty string, which
                // GetRegistOpenDirectory treats the same as no saved folder.
                if (StringUtil.IsNull(path))
                {
                    RegistryUtil.SetString(RegistryUtil.Hkey.LocalMachine, basePath, sessionPath, string.Empty);
                }
                else
                {
                    RegistryUtil.SetString(RegistryUtil.Hkey.LocalMachine, basePath, sessionPath, path);
                }
            }
            catch (Exception)
            {
                // レジストリの設定に失敗しても、本処理が失敗することは許容するため、
                // コードは書いていない。
            }
        }

        #region コントロールイベント処理
        /// <summary>
        /// OKボタンが押されたときの処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btmOk_Click(object sender, EventArgs e)
        {
            // 画面入力項目の検証を行う
            if (this.ValidAllValue() == false)
            {
                // ValidAllValue has already shown the error, so the dialog simply stays open for
                // the user to correct the path.
                return;
            }

            // 画面を閉じる
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        /// <summary>
        /// Cancelボタンが押されたときの処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btmCancel_Click(object sender, EventArgs e)
        {
            // 画面を閉じる
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        private void btmFileBrowse_Click(object sender, EventArgs e)
        {
            string scriptPath;
            using (OpenFileDialog openFileDialog = new OpenFileDialog())
            {
                openFileDialog.ReadOnlyChecked = true;
                openFileDialog.Multiselect = false;
                // RestoreDirectory puts the process's current directory back after the file dialog
                // closes.
                openFileDialog.RestoreDirectory = true;
                openFileDialog.SupportMultiDottedExtensions = false;
                openFileDialog.Title = "スクリプト定義ファイルを指定してください。";
                openFileDialog.DefaultExt = "xml";
                openFileDialog.Filter = "Scriptファイル (*.xml)|*.xml";
                // An empty string here leaves the choice of start folder to the file dialog
                // itself.
                openFileDialog.InitialDirectory = this.GetRegistOpenDirectory();

                // Cancelling the file dialog leaves both the path and the description unchanged.
                if (openFileDialog.ShowDialog(this) != DialogResult.OK)
                {
                    return;
                }

                scriptPath = openFileDialog.FileName;
            }

            // Browsing only requires a Comment node. The RunSequence check happens in
            // ValidAllValue, so a file shown here can still be rejected on OK.
            string description;
            try
            {
                Melvato.Util.XmlConfigFile xml = new Melvato.Util.XmlConfigFile(scriptPath);
                description = xml.GetNodeValue("/SncScript/Comment");
                xml.Close();
            }
            catch (Exception)
            {
                NgMessageBox.ShowErrorMessage(
                    NcMessage.GetMessage("MCN-8099"),
                    NcMessage.GetMessage("MCN-8048"));
                return;
            }
            if (description == null)
            {
                NgMessageBox.ShowErrorMessage(
                    NcMessage.GetMessage("MCN-8099"),
                    NcMessage.GetMessage("MCN-8048"));
                return;
            }

            // The path box is filled only after the description loads, so a file that fails here
            // leaves the previous path in place.
            this.tbDescription.Text = StringUtil.TrimOfLineConscious(description);

            this.tbScriptFilePath.Text = scriptPath;
        }

        private void RunScriptForm_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Focus is set in Shown rather than Load, because a control can take focus only once the
        /// form is visible.
        /// </summary>
        private void RunScriptForm_Shown(object sender, EventArgs e)
        {
            // スクリプトファイルパスへフォーカスする。
            this.tbScriptFilePath.Focus();
        }
        #endregion
    }
}
