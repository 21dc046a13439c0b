/*
 * Asks for a command path, arguments and two run options for client PCs. On OK, ValidAllValue
 * trims the inputs, shows an error box and keeps the dialog open when the command is empty, and
 * otherwise copies both checkbox states into IsWaitProcess and IsRunActiveSession. DialogResult
 * becomes OK only after that, so callers read the properties once ShowDialog returns OK.
 */
using Melvato.Common;
using Melvato.Gui.Dialog;
using Melvato.Gui.Part;
using Melvato.Util;
using System;
using System.Windows.Forms;

namespace Melvato.BzProduct.Functional.AgentController
{
    /// <summary>
    /// コマンドを実行する
    /// </summary>
    public partial class RunCommandForm : NgForm
    {
        public RunCommandForm()
        {
            this.InitializeComponent();
            // Each box gets its property value, or an empty string when StringUtil.IsNotNull
            // reports none.
            if (StringUtil.IsNotNull(this.CommandPath))
            {
                this.tbCommand.Text = this.CommandPath;
            }
            else
            {
                this.tbCommand.Text = string.Empty;
            }
            if (StringUtil.IsNotNull(this.Args))
            {
                this.tbArgs.Text = this.Args;
            }
            else
            {
                this.tbArgs.Text = string.Empty;
            }
        }

        public string CommandPath { get; set; }
        public string Args { get; set; }
        public bool IsWaitProcess { get; set; }

        /// <summary>
        /// 入力してある値が正常かどうか
        /// </summary>
        /// <returns></returns>
        public bool ValidAllValue()
        {
            // StringUtil.IsNull checks the trimmed text, and "  notepad.exe " is stored as
            // "notepad.exe".
            this.CommandPath = this.tbCommand.Text.Trim();
            this.Args = this.tbArgs.Text.Trim();
            if (StringUtil.IsNull(this.CommandPath))
            {
                // On this path CommandPath and Args are already overwritten, but the two option
                // properties keep their earlier values.
                NgMessageBox.ShowErrorMessage(NcMessage.GetMessage("MCN-8052"), NcMessage.GetMessage("MCN-8048"));
                return false;
            }

            this.IsWaitProcess = this.cbWaitProcess.Checked;

            this.IsRunActiveSession = this.cbRunActiveSession.Checked;

            return true;
        }

        // OKボタンが押下された
        private void btmOk_Click(object sender, EventArgs e)
        {
            if (this.ValidAllValue())
            {
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
        }

        // キャンセルボタンが押下された
        private void btmCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        private void RunCommandForm_Load(object sender, EventArgs e)
        {
        }

        private void RunCommandForm_Shown(object sender, EventArgs e)
        {
            // Shown fires after the form is displayed, so focus reliably lands in the command box.
            this.tbCommand.Focus();
        }

        public bool IsRunActiveSession { get; set; }
    }
}
