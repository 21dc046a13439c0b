/*
 * Shows progress while a process runs on a number of client agents, then shows the outcome. The
 * constructor disables the close button and restores the auto-close checkbox through
 * AgentController, and on Load InitList writes the agent count and process name into the status
 * line. Callers may set ResultResponse from any thread; it is marshalled to the UI thread and
 * fills the result box. Exit, also callable from any thread, writes the final status from that
 * same response, hides the progress bar and then either closes after a pause or enables the close
 * button. TargetAgentInfoList must be set before Load because InitList reads its Count.
 */
using Melvato.Gui.Part;
using Melvato.Net;
using Melvato.Util;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Melvato.BzProduct.Functional.AgentController
{
    internal partial class AcViaServerMonitorForm : NgForm
    {
        //================================================================//
        #region フィールド

        private NcResponse _resultResponse;

        #endregion

        //================================================================//
        #region デフォルトコンストラクタ

        public AcViaServerMonitorForm()
        {
            InitializeComponent();
            // The button stays disabled until Exit runs with auto-close off, so the dialog cannot
            // be dismissed through it mid-run.
            this.btmOk.Enabled = false;
            this.rtbMessage.Text = "準備中・・・";
            this.cbAutoClose.Checked = AgentController.GetAutoCloseModeParameter();
            this.ControlBox = false; // ウィンドウの閉じるボタンが表示されないようにする
        }

        #endregion

        //================================================================//
        #region プロパティ

        public AgentInfoList TargetAgentInfoList { get; set; }
        public string ProcessName { get; set; }
        public NcResponse ResultResponse
        {
            get
            {
                return this._resultResponse;
            }
            set
            {
                // Storing and redrawing together means Exit later summarises the same response
                // that the result box shows.
                this._resultResponse = value;
                this.ViewResult();
            }
        }

        #endregion

        //================================================================//
        #region イベントハンドラ

        /// <summary>
        /// 初期化リストを実行する。
        /// </summary>
        private void InitList()
        {
            this.btmOk.Enabled = false;

            // カーソル形状を変更する。
            this.Cursor = Cursors.WaitCursor;
            this.cbAutoClose.Cursor = Cursors.Arrow;

            // メッセージを更新する。
            if (!string.IsNullOrEmpty(this.ProcessName))
            {
                // With 3 agents and ProcessName "Restart" this gives "3台のクライアントに対して Restart
                // を実行中・・・", and Change then renders "Restart" bold blue.
                var addMessage = StringUtil.Format("{0}台のクライアントに対して ", this.TargetAgentInfoList.Count);
                var processNameMessage = this.ProcessName;
                var endMessage = " を実行中・・・";
                this.rtbMessage.Text = addMessage + processNameMessage + endMessage;

                // 強調形式標準を適用する。
                this.rtbMessage.Change(this.ProcessName, FontStyle.Bold, Color.Blue);
            }
            else
            {
                this.rtbMessage.Text = StringUtil.Format("{0}台のクライアントに対して処理を実行中・・・", this.TargetAgentInfoList.Count);
            }
        }

        private void ViewResult()
        {
            //別スレッドから処理可能とする
            if (this.tbResultMessage.InvokeRequired)
            {
                // Invoke blocks until the UI thread reruns this method, where InvokeRequired is
                // false and the else branch runs.
                this.Invoke(new MethodInvoker(this.ViewResult));
            }
            else
            {
                this.tbResultMessage.Text = this._resultResponse.GetMessage(FileUtil.NewLine);
                // Moving the caret to 0 keeps the view at the start of the text.
                this.tbResultMessage.SelectionStart = 0;
            }
        }

        public void Exit()
        {
            bool showWarningFlag = false;

            // 別スレッドからの処理変更の場合、Invokeで処理する。
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(this.Exit));
                // Returning after Invoke stops the body from running a second time on the calling
                // thread.
                return;
            }

            // 処理成功結果のメッセージを表示する。
            var executeProgressMessage = string.Format("{0}", !string.IsNullOrEmpty(this.ProcessName) ? this.ProcessName + " " : string.Empty);
            // A missing response gives a red fatal message; success gives blue; any other response
            // gives blue but sets the warning flag so auto-close lingers.
            if (this._resultResponse == null)
            {
                this.rtbMessage.Text = StringUtil.Format("致命的なエラーが発生しました。");
                this.rtbMessage.ForeColor = Color.Red;
                showWarningFlag = true;
            }
            else if (this._resultResponse.IsSuccess())
            {
                this.rtbMessage.Text = StringUtil.Format("{0}処理が全て正常に完了しました。", executeProgressMessage);
                this.rtbMessage.ForeColor = Color.Blue;
                this.rtbMessage.Emphasize(executeProgressMessage);
            }
            else
            {
                this.rtbMessage.Text = StringUtil.Format("{0}処理が完了しました。", executeProgressMessage);
                this.rtbMessage.ForeColor = Color.Blue;
                this.rtbMessage.Emphasize(executeProgressMessage);
                showWarningFlag = true;
            }

            // カーソル形状を元に戻す。
            this.pbProgress.Visible = false;
            // Invalidate plus DoEvents paint the final message before the sleeps below block the
            // UI thread.
            this.Invalidate(true);
            Application.DoEvents();
            this.Cursor = Cursors.Default;
            this.cbAutoClose.Cursor = Cursors.Default;

            if (this.cbAutoClose.Checked)
            {
                // With a warning the dialog closes after 2000 + 500 = 2.5 s, otherwise after 0.5
                // s.
                if (showWarningFlag)
                {
                    //警告は追加で2秒間表示する
                    ThreadUtil.Sleep(2000);
                }
                //0.5秒間表示する
                ThreadUtil.Sleep(500);
                this.Close();
            }
            else
            {
                // This button is both AcceptButton and CancelButton, so once enabled, Enter and
                // Esc also reach it.
                this.btmOk.Enabled = true;
            }
        }

        private void btmOk_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void cbAutoClose_CheckedChanged(object sender, EventArgs e)
        {
            // Saving the choice lets the next dialog's constructor start with the same setting.
            AgentController.SetAutoCloseModeParameter(this.cbAutoClose.Checked);
        }

        private void ResultForm_Load(object sender, EventArgs e)
        {
            this.InitList();
        }

        #endregion
    }
}
