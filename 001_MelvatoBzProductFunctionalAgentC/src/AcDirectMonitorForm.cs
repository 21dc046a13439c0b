/*
 * Shows the progress and outcome of one operation run against a list of client agents, one grid
 * row per AgentResult. The caller fills AgentResultList and optionally ProcessName and
 * StopAgentControlProcess before showing the form; on Load the list is bound to the grid and the
 * progress bar is sized to its count. Notifications such as ReView, ProgressCompleted and
 * ProgressUpdateAndCompleted may arrive from other threads and are re-run on the UI thread through
 * Invoke. They refresh rows by AgentResult.Index, advance the bar and recolour rows by RunState.
 * Exit tallies the final states, writes a summary, and then either closes the form or enables the
 * close button.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using Melvato.Util;
using Melvato.Gui;
using Melvato.Gui.Part;
using Melvato.Net;
using Melvato.BzProduct.Common;

namespace Melvato.BzProduct.Functional.AgentController
{
    internal class AcDirectMonitorForm : NgForm
    {
        private BindingSource bindingSource = new BindingSource() ;
        /// <summary>
        /// Tallies of successful, failed or cancelled, and unfinished rows; CheckResultCount
        /// recomputes all three from AgentResultList, and Exit reads them.
        /// </summary>
        private int countOk;
        private int countNg;
        private int countNa;
        private readonly object lockProgress = new object() ;
        /// <summary>
        /// Row styles picked by UpdateRowCellStyle; their colours and Tag markers are filled in
        /// OnShown.
        /// </summary>
        DataGridViewCellStyle failedStyle = new DataGridViewCellStyle();
        DataGridViewCellStyle cancelStyle = new DataGridViewCellStyle();
        DataGridViewCellStyle sucsessStyle = new DataGridViewCellStyle();
        DataGridViewCellStyle runningStyle = new DataGridViewCellStyle();
        /// <summary>
        /// Backing field for IsAutoClose; when true, Exit closes the form whatever the checkbox
        /// says.
        /// </summary>
        private bool isAutoClose;
        /// <summary>
        /// Set by InitList so that OnRowStateChanged ignores row events raised before the list is
        /// bound.
        /// </summary>
        private bool isInit;
        /// <summary>
        /// Once SetCloseAble sets this, btmOk_Click no longer closes the form.
        /// </summary>
        private bool closeAble;

        private IContainer components = null;
        private FlowLayoutPanel flowLayoutPanel1;
        private NgOkButton btmOk;
        private NgDataGridView gvAgentList;
        private NgCheckBox cbAutoClose;
        private TableLayoutPanel tableLayoutPanel1;
        private NgProgressBar pbProgress;
        private Panel panel1;
        private NgRichTextBox rtbMessage;
        private NgButton btmStop;
        private DataGridViewTextBoxColumn ComputerName;
        private DataGridViewTextBoxColumn ClientInfo;
        private DataGridViewTextBoxColumn ConnectedInfo;
        private DataGridViewTextBoxColumn ElapsedTime;
        private DataGridViewTextBoxColumn StateMessage;
        private DataGridViewTextBoxColumn MachineID;

        private delegate void ProgressCompletedDelegate(AgentResult ar);
        private delegate void ProgressUpdateAndCompletedDelegate(AgentInfo aginfo);
        private delegate void ReViewDelegate(AgentResult row);

        public AcDirectMonitorForm()
        {
            InitializeComponent();

            btmOk.Enabled = false;
            btmStop.Enabled = false;

            rtbMessage.Text = "準備中・・・";

            // Template for the bar's text; its markers match the Fraction and ElapsedTime overlays
            // set in InitializeComponent.
            pbProgress.Text = "{Fraction} （ 経過時間 {ElapsedTime} ）";
            // The CheckedChanged handler is already attached here, so a changed value is written
            // straight back through OnCheckedChanged.
            cbAutoClose.Checked = AgentController.GetAutoCloseModeParameter() ;
            ControlBox = false;

            // Going through the setter re-enables btmOk; InitList disables it again on Load.
            IsAutoClose = false;

            if( BzEnvironment.UseFunctional("EDU", false) )
            {   // 教育研修版がらみの 「情報」 カラム非表示
                try
                {
                    if (gvAgentList.Columns.Contains("ClientInfo"))
                    {
                        gvAgentList.Columns["ClientInfo"].Visible = false;
                    }
                }
                catch
                {
                }
            }

            // Elapsed times line up on the right.
            if( gvAgentList.Columns.Contains("ElapsedTime") ) { gvAgentList.Columns["ElapsedTime"].DefaultCellStyle.Alignment =  DataGridViewContentAlignment.MiddleRight ; }
        }

        #region プロパティ

        /// <summary>
        /// エージェントの結果リストを取得または設定します。
        /// </summary>
        public List<AgentResult> AgentResultList
        {
            get;
            set;
        }

        /// <summary>
        /// 処理名を取得または設定します。
        /// </summary>
        public string ProcessName
        {
            get;
            set;
        }

        /// <summary>
        /// 中止処理を取得または設定します。
        /// </summary>
        public StopAgentControl StopAgentControlProcess
        {
            get;
            set;
        }

        public bool IsAutoClose
        {
            get
            {
                return isAutoClose;
            }
            set
            {
                isAutoClose = value;
                // While auto-close is on, the close button stays disabled, because Exit closes the
                // form itself.
                btmOk.Enabled = !value;
            }
        }

        #endregion

        public void SetCloseAble()
        {
            closeAble = true;
        }

        /// <summary>
        /// リストを初期化します
        /// </summary>
        private void InitList()
        {
            countOk = 0;
            countNg = 0;
            countNa = 0;
            
            // The grid goes through the BindingSource so ReView can refresh single rows with
            // ResetItem and ReViewAll can refresh every row.
            gvAgentList.DataSource = bindingSource ;
            bindingSource.DataSource = AgentResultList;
            gvAgentList.MultiSelect = false ;

            isInit = true;

            btmOk.Enabled = false;

            // Reset so that ReView restyles only running rows until Exit marks the run complete.
            this.Completed = false;

            btmStop.Enabled = true;

            pbProgress.Visible = true;
            pbProgress.Minimum = 0;
            // One step per client; ProgressCompleted adds one per notice and stops at this
            // maximum.
            pbProgress.Maximum = AgentResultList.Count;
            pbProgress.Value = 0;
            // A caller-forced auto-close makes the checkbox meaningless, so it is locked.
            if (IsAutoClose)
            {
                cbAutoClose.Enabled = false;
            }
            this.Cursor = Cursors.WaitCursor;


            // The form shows a wait cursor, but the checkbox and the stop button stay usable
            // during the run and keep an arrow.
            cbAutoClose.Cursor = Cursors.Arrow;
            btmStop.Cursor = Cursors.Arrow;




            // Started here and stopped in Exit, bracketing the run.
            pbProgress.Start();

            if (string.IsNullOrEmpty(this.ProcessName) == false)
            {
                string text = StringUtil.Format("{0}台のクライアントに対して ", AgentResultList.Count);
                string emText = this.ProcessName;
                string text2 = " を実行中・・・";

                rtbMessage.Text = text + emText + text2;
                // Only the process name within the message is drawn bold and blue.
                rtbMessage.Change(emText, FontStyle.Bold, Color.Blue);
            }
            else
            {
                rtbMessage.Text = StringUtil.Format("{0}台のクライアントに対して処理を実行中・・・", AgentResultList.Count);
            }

        }

        /// <summary>
        /// Rowのカラーを設定します
        /// </summary>
        /// <param name="row"></param>
        /// <param name="result"></param>
        private void UpdateRowCellStyle(DataGridViewRow row, AgentResult result)
        {
            if (row == null || result == null) { return; }                      // 基本のない条件下では何もしない。
            if (!row.Displayed) { return; }                                     // Displayedでない場合は、そもそもアクセスしない。（元の行が削除された後ではHasDefaultCellStyleがExceptionを発生する…）
            if (result.State == AgentInfo.RunState.None) { return; }            // 何も設定されていなければ、何もしない。

            try
            {
                // Tag の設定までなされているならば、何もしない
                if (row.HasDefaultCellStyle)
                {
                    try
                    {
                        // Final styles carry Tag true and the running style carries false, so once
                        // a row shows failed, cancelled or success it is never recoloured; a Tag
                        // that cannot be converted is ignored.
                        if (row.DefaultCellStyle.Tag != null && Convert.ToBoolean(row.DefaultCellStyle.Tag)) { return; }
                    }
                    catch
                    {
                    }
                }

                // 設定状態にあわせて状態を反映。
                if (result.State.HasFlag(AgentInfo.RunState.Failure)) { row.DefaultCellStyle = failedStyle; }
                else if (result.State.HasFlag(AgentInfo.RunState.Cancel) || result.State.HasFlag(AgentInfo.RunState.Abort)) { row.DefaultCellStyle = cancelStyle; }
                else if (result.State.HasFlag(AgentInfo.RunState.Completion)) { row.DefaultCellStyle = sucsessStyle; }
                else if (result.State.HasFlag(AgentInfo.RunState.Running)) { row.DefaultCellStyle = runningStyle; }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Looks up the grid row at the result's Index; if that row is missing, the two-argument
        /// overload does nothing.
        /// </summary>
        private void UpdateRowCellStyle(AgentResult ar)
        {
            if (ar == null) { return; }         // 基本のない条件下では何もしない。

            try { this.UpdateRowCellStyle(this.GetTargetDataGridViewRow(ar), ar); }
            catch
            {
            }
        }

        /// <summary>
        /// 結果リストの情報を更新します
        /// </summary>
        /// <param name="aginfo"></param>
        public void ReView(AgentInfo aginfo)
        {
            // Results are matched by MachineID; with no match the whole list is refreshed instead.
            AgentResult ar = this.GetTargetAgentResult(aginfo);
            if (ar == null)
            {   // 行の特定ができなかったので、一括と同等に 
                this.ReViewAll();
                return;
            }
            else { this.ReView(ar); }
        }

        /// <summary>
        /// 結果リストの情報を更新します
        /// </summary>
        /// <param name="ar"></param>
        public void ReView(AgentResult ar)
        {
            if (ar == null){ return; }

            // メインスレッドでないから、他スレッドでの実行になるので切り替える
            if (this.InvokeRequired)
            {
                // Invoke waits until the UI thread has run the refresh, so the calling thread
                // continues only after the row is redrawn.
                this.Invoke(new ReViewDelegate(this.ReView), new object[] { ar });
            }
            else
            {
                // Relies on ar.Index being the item's position in AgentResultList, which is also
                // its position in the BindingSource.
                this.bindingSource.ResetItem(ar.Index);

                // 完了時・処理中にはこの段階でセル単位でStyleの更新をかける。
                if (this.Completed || ar.State == AgentInfo.RunState.Running) { this.UpdateRowCellStyle(ar); }
            }
        }

        /// <summary>
        /// 完了通知を取得します
        /// </summary>
        /// <param name="ar"></param>
        public void ProgressCompleted(AgentResult ar)
        {
            if (ar == null) { return; }

            if (this.InvokeRequired)
            {
                this.Invoke(new ProgressCompletedDelegate(this.ProgressCompleted), new object[] { ar });
                return;
            }

            if (this.IsDisposed || ar == null) { return; }

            // プログレスバーを進行方向に進める。
            if (this.pbProgress.Maximum > this.pbProgress.Value) { this.pbProgress.Value++; }

            // 完了時は実際の状態にスクロールさせる。
            // 完了したが、正常ではなかった（中止）も操作中に動かすと面倒なので対象外とする。
            if (!ar.State.HasFlag(AgentInfo.RunState.Cancel) && !ar.State.HasFlag(AgentInfo.RunState.Abort)) { this.gvAgentList.FirstDisplayedScrollingRowIndex = Math.Max(0, ar.Index - 5); }

            this.UpdateRowCellStyle(ar);
        }

        /// <summary>
        /// 完了通知を取得します。
        /// </summary>
        /// <param name="aginfo"></param>
        public void ProgressUpdateAndCompleted(AgentInfo aginfo)
        {
            if (aginfo == null) { return; }

            if (this.InvokeRequired)
            {
                this.Invoke(new ProgressUpdateAndCompletedDelegate(this.ProgressUpdateAndCompleted), new object[] { aginfo });
                return;
            }

            if (this.IsDisposed || aginfo == null) { return; }

            // ar is null when no MachineID matches; both calls below then return at once, so the
            // notice is dropped instead of triggering ReViewAll.
            AgentResult ar = this.GetTargetAgentResult(aginfo);
            this.ReView(ar);
            this.ProgressCompleted(ar);
        }

        /// <summary>
        /// 結果リストの情報をすべて更新します
        /// </summary>
        public void ReViewAll()
        {
            // メインスレッドでないから、他スレッドでの実行になるので切り替える
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(this.ReViewAll));
            }
            else
            {
                // false means the list's schema is unchanged; only the values are re-read.
                this.bindingSource.ResetBindings(false);
            }
        }

        /// <summary>
        /// 制御処理が完了したかを取得します。
        /// </summary>
        [Browsable(false)]
        [DefaultValue(false)]
        public bool Completed
        {
            get;
            private set;
        }

        /// <summary>
        /// 処理を終了させる
        /// </summary>
        public void Exit()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(this.Exit));
                return;
            }

            this.pbProgress.Stop();

            // Recounts and restyles every row from its current state, including rows whose
            // completion notice never arrived.
            this.CheckResultCount();

            // Either the process name plus a space, or empty, so the messages below read naturally
            // in both cases.
            string title = string.Format("{0}", !string.IsNullOrEmpty(this.ProcessName) ? this.ProcessName + " " : string.Empty);

            // Also true for an empty list, which reports that everything succeeded.
            if (this.countNg <= 0 && this.countNa <= 0)
            {
                this.rtbMessage.Text = StringUtil.Format("{0}処理が全て正常に完了しました。", title);
                this.rtbMessage.ForeColor = Color.Blue;
                this.rtbMessage.Emphasize(title);
            }
            else
            {
                if (this.countOk <= 0)
                {
                    this.rtbMessage.Text = StringUtil.Format("{0}処理が全て失敗しました。", title);
                    this.rtbMessage.ForeColor = Color.Red;
                    this.rtbMessage.Emphasize(title);
                }
                else
                {
                    // Example: 8 ok, 2 failed, 0 unknown gives "成功：8台, 失敗：2台"; the unknown part is
                    // added only when countNa is above 0.
                    this.rtbMessage.Text = StringUtil.Format("{0}処理が完了しました。（成功：{1:N0}台, 失敗：{2:N0}台{3}）", title, this.countOk, this.countNg, this.countNa > 0 ? string.Format(", 不明：{0:N0}台", this.countNa) : "");
                    this.rtbMessage.Change(title, FontStyle.Bold, Color.Blue);
                }
            }

            this.pbProgress.Visible = false;
            // Set before DoEvents so that ReView calls handled meanwhile already restyle completed
            // rows.
            this.Completed = true;

            // コントロールを再描画
            Invalidate(true);

            // イベントを発生させる
            Application.DoEvents();

            this.Cursor = Cursors.Default;
            this.gvAgentList.Cursor = Cursors.Default;
            cbAutoClose.Cursor = Cursors.Default;
            btmStop.Cursor = Cursors.Default;

            // Either the user's checkbox or the caller's IsAutoClose triggers the close.
            if (this.cbAutoClose.Checked || this.IsAutoClose)
            {
                // With any failure or unknown the summary stays up for 2500 ms in total, otherwise
                // for 500 ms.
                if (countNg > 0 || countNa > 0) { ThreadUtil.Sleep(2000) ; }
                ThreadUtil.Sleep(500);
                this.Close();
            }
            else
            {
                this.btmOk.Enabled = true;
                this.btmStop.Enabled = false;
                // Multi-select is turned on after the run, for example for copying rows, which
                // ClipboardCopyMode includes headers with.
                this.gvAgentList.MultiSelect = true;
            }
        }

        /// <summary>
        /// 更新された結果を精査する
        /// </summary>
        private void CheckResultCount()
        {
            this.countNg = 0;
            this.countOk = 0;
            this.countNa = 0;

            foreach (AgentResult agr in this.AgentResultList)
            {
                // 終了通知が来ていないメッセージを再描画する
                this.UpdateRowCellStyle(agr);

                // Failure, Cancel and Abort are tested first, so a state that also carries
                // Completion still counts as failed.
                if (agr.State.HasFlag(AgentInfo.RunState.Failure) || agr.State.HasFlag(AgentInfo.RunState.Cancel) || agr.State.HasFlag(AgentInfo.RunState.Abort))
                {
                    this.countNg++;
                }
                else
                {
                    if (agr.State.HasFlag(AgentInfo.RunState.Completion))
                    {
                        this.countOk++;
                    }
                    else
                    {
                        // Any state without Completion or a failure flag, such as None or Running,
                        // counts as unknown.
                        this.countNa++;
                    }
                }
            }
        }

        /// <summary>
        /// 対象となる実行結果を取得します。
        /// </summary>
        /// <param name="aginfo"></param>
        /// <returns></returns>
        private AgentResult GetTargetAgentResult(AgentInfo aginfo)
        {
            if (aginfo == null) { return null; }

            // Linear search; with duplicate MachineIDs the first entry wins.
            foreach (AgentResult ar in this.AgentResultList)
            {
                if (ar.MachineID == aginfo.MachineID) { return ar; }
            }
            return null;
        }

        /// <summary>
        /// 結果リストのいずれの行かを返す。
        /// </summary>
        /// <param name="ar"></param>
        /// <returns></returns>
        private DataGridViewRow GetTargetDataGridViewRow(AgentResult ar)
        {
            if (ar == null) { return null; }

            try
            {
                // Index is range-checked against RowCount, so a stale or negative Index yields
                // null rather than an exception.
                if (ar.Index >= 0 && ar.Index < this.gvAgentList.RowCount) { return this.gvAgentList.Rows[ar.Index]; }
            }
            catch
            {
            }
            return null;
        }

        /// <summary>
        /// コントロールボタンを押すと閉じる
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btmOk_Click(object sender, EventArgs e)
        {
            // Closes only while SetCloseAble has not been called.
            if (closeAble == false) { this.Close(); }
        }

        /// <summary>
        /// フォームロード時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnLoad(object sender, EventArgs e)
        {
            // Load runs before Shown, so the list is bound before the row styles get their colours
            // in OnShown.
            this.InitList();
        }

        private void OnShown(object sender, EventArgs e)
        {
            // Rows that have no state style yet show grey text.
            this.gvAgentList.RowsDefaultCellStyle.ForeColor = SystemColors.GrayText;

            // Keeps the existing instances, since rows may already reference them.
            failedStyle = failedStyle ?? new DataGridViewCellStyle();
            failedStyle.ForeColor = Color.Red;
            failedStyle.BackColor = Color.FromArgb(255, 222, 222);
            // Tag true marks a final style that UpdateRowCellStyle will not overwrite.
            failedStyle.Tag = true;
          
            cancelStyle = cancelStyle ?? new DataGridViewCellStyle();
            cancelStyle.ForeColor = Color.Black;
            cancelStyle.BackColor = Color.FromArgb(255, 242, 173);
            cancelStyle.Tag = true;
            
            sucsessStyle = sucsessStyle ?? new DataGridViewCellStyle();
            sucsessStyle.ForeColor = Color.Blue;
            sucsessStyle.Tag = true;

            runningStyle = runningStyle ?? new DataGridViewCellStyle();
            runningStyle.ForeColor = Color.Black;
            runningStyle.BackColor = ControlPaint.Light(Color.PaleTurquoise);
            // Tag false lets a running row be replaced later by a final style.
            runningStyle.Tag = false;
        }

        private void OnRowStateChanged(object sender, DataGridViewRowStateChangedEventArgs e)
        {
            if (!this.isInit) { return; }

            // 行状態変更時
            if (e != null && e.Row != null)
            {
                // Assumes the grid row index matches the list index; an out-of-range index throws
                // and is swallowed.
                try { this.UpdateRowCellStyle(e.Row, this.AgentResultList[e.Row.Index]); }
                catch { }
            }
        }

        private void OnCheckedChanged(object sender, EventArgs e)
        {
            // Saves the checkbox state so the next monitor form starts with it through
            // GetAutoCloseModeParameter.
            AgentController.SetAutoCloseModeParameter(this.cbAutoClose.Checked);
        }

        private void btmStop_Click(object sender, EventArgs e)
        {
            if( this.StopAgentControlProcess == null ) { return; }

            // Disabled first so the stop request can be sent only once.
            btmStop.Enabled = false;
            this.rtbMessage.Text = StringUtil.Format("中止を受け付けました。");
            this.rtbMessage.ForeColor = Color.Red;
            this.rtbMessage.Invalidate();
            // Lets the red message repaint before the stop delegate runs on this thread.
            Application.DoEvents();
            this.StopAgentControlProcess();
        }

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout: message and progress bar at the top, grid in the middle, buttons
        /// along the bottom. AutoGenerateColumns is false, so only the six listed columns appear,
        /// each bound by DataPropertyName to an AgentResult property; MachineID is kept hidden.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(AcDirectMonitorForm));
            this.flowLayoutPanel1 = new FlowLayoutPanel();
            this.btmOk = new NgOkButton();
            this.btmStop = new NgButton();
            this.cbAutoClose = new NgCheckBox();
            this.rtbMessage = new NgRichTextBox();
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.pbProgress = new NgProgressBar();
            this.gvAgentList = new NgDataGridView();
            this.panel1 = new Panel();
            this.ComputerName = new DataGridViewTextBoxColumn();
            this.ClientInfo = new DataGridViewTextBoxColumn();
            this.ConnectedInfo = new DataGridViewTextBoxColumn();
            this.ElapsedTime = new DataGridViewTextBoxColumn();
            this.StateMessage = new DataGridViewTextBoxColumn();
            this.MachineID = new DataGridViewTextBoxColumn();
            this.flowLayoutPanel1.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            ((ISupportInitialize)(this.gvAgentList)).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Controls.Add(this.btmOk);
            this.flowLayoutPanel1.Controls.Add(this.btmStop);
            this.flowLayoutPanel1.Controls.Add(this.cbAutoClose);
            this.flowLayoutPanel1.Dock = DockStyle.Bottom;
            this.flowLayoutPanel1.FlowDirection = FlowDirection.RightToLeft;
            this.flowLayoutPanel1.Location = new Point(5, 367);
            this.flowLayoutPanel1.MaximumSize = new Size(0, 40);
            this.flowLayoutPanel1.MinimumSize = new Size(0, 40);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Padding = new Padding(5);
            this.flowLayoutPanel1.Size = new Size(694, 40);
            this.flowLayoutPanel1.TabIndex = 0;
            // 
            // btmOk
            // 
            this.btmOk.BackColor = SystemColors.Control;
            this.btmOk.DialogResult = DialogResult.Cancel;
            this.btmOk.Image = ((Image)(resources.GetObject("btmOk.Image")));
            this.btmOk.Location = new Point(586, 8);
            this.btmOk.Name = "btmOk";
            this.btmOk.Size = new Size(95, 24);
            this.btmOk.TabIndex = 0;
            this.btmOk.Text = "閉じる";
            this.btmOk.TextAlign = ContentAlignment.MiddleRight;
            this.btmOk.TextImageRelation = TextImageRelation.ImageBeforeText;
            this.btmOk.UseVisualStyleBackColor = true;
            this.btmOk.Click += new EventHandler(this.btmOk_Click);
            // 
            // btmStop
            // 
            this.btmStop.BackColor = SystemColors.Control;
            this.btmStop.Image = Properties.Resources.Cancel;
            this.btmStop.Location = new Point(485, 8);
            this.btmStop.Name = "btmStop";
            this.btmStop.Size = new Size(95, 24);
            this.btmStop.TabIndex = 2;
            this.btmStop.Text = "中止";
            this.btmStop.TextAlign = ContentAlignment.MiddleRight;
            this.btmStop.TextImageRelation = TextImageRelation.ImageBeforeText;
            this.btmStop.UseVisualStyleBackColor = true;
            this.btmStop.Click += new EventHandler(this.btmStop_Click);
            // 
            // cbAutoClose
            // 
            this.cbAutoClose.AutoSize = true;
            this.cbAutoClose.Location = new Point(223, 8);
            this.cbAutoClose.Name = "cbAutoClose";
            this.cbAutoClose.Padding = new Padding(0, 5, 0, 0);
            this.cbAutoClose.Size = new Size(256, 21);
            this.cbAutoClose.TabIndex = 1;
            this.cbAutoClose.Text = "処理が完了した時に自動的にウィンドウを閉じる。";
            this.cbAutoClose.UseVisualStyleBackColor = true;
            this.cbAutoClose.CheckedChanged += new EventHandler(this.OnCheckedChanged);
            // 
            // rtbMessage
            // 
            this.rtbMessage.BorderStyle = BorderStyle.None;
            this.rtbMessage.Dock = DockStyle.Fill;
            this.rtbMessage.Location = new Point(10, 5);
            this.rtbMessage.Margin = new Padding(10, 5, 3, 3);
            this.rtbMessage.MaxLength = 512;
            this.rtbMessage.Multiline = false;
            this.rtbMessage.Name = "rtbMessage";
            this.rtbMessage.ReadOnly = true;
            this.rtbMessage.ScrollBars = RichTextBoxScrollBars.None;
            this.rtbMessage.ShortcutsEnabled = false;
            this.rtbMessage.Size = new Size(681, 17);
            this.rtbMessage.TabIndex = 2;
            this.rtbMessage.TabStop = false;
            this.rtbMessage.Text = "処理中のメッセージ・・・";
            this.rtbMessage.WordWrap = false;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.pbProgress, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.rtbMessage, 0, 0);
            this.tableLayoutPanel1.Dock = DockStyle.Top;
            this.tableLayoutPanel1.Location = new Point(5, 5);
            this.tableLayoutPanel1.Margin = new Padding(0);
            this.tableLayoutPanel1.MaximumSize = new Size(0, 50);
            this.tableLayoutPanel1.MinimumSize = new Size(0, 50);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            this.tableLayoutPanel1.Size = new Size(694, 50);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // pbProgress
            // 
            this.pbProgress.Dock = DockStyle.Fill;
            this.pbProgress.Location = new Point(20, 28);
            this.pbProgress.Margin = new Padding(20, 3, 20, 3);
            this.pbProgress.Name = "pbProgress";
            this.pbProgress.Overlay = NgProgressBar.Overlays.Fraction | NgProgressBar.Overlays.ElapsedTime;
            this.pbProgress.Size = new Size(654, 19);
            this.pbProgress.TabIndex = 1;
            this.pbProgress.Visible = false;
            // 
            // gvAgentList
            // 
            this.gvAgentList.AllowUserToAddRows = false;
            this.gvAgentList.AllowUserToDeleteRows = false;
            this.gvAgentList.AllowUserToResizeRows = false;
            this.gvAgentList.AutoGenerateColumns = false;
            this.gvAgentList.BorderStyle = BorderStyle.Fixed3D;
            this.gvAgentList.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.gvAgentList.Columns.AddRange(new DataGridViewColumn[] {
            this.ComputerName,
            this.ClientInfo,
            this.ConnectedInfo,
            this.ElapsedTime,
            this.StateMessage,
            this.MachineID});
            this.gvAgentList.ClipboardCopyMode = DataGridViewClipboardCopyMode.EnableAlwaysIncludeHeaderText;
            this.gvAgentList.Dock = DockStyle.Fill;
            this.gvAgentList.Location = new Point(5, 5);
            this.gvAgentList.MultiSelect = false;
            this.gvAgentList.Name = "gvAgentList";
            this.gvAgentList.ReadOnly = true;
            this.gvAgentList.RowHeadersVisible = false;
            this.gvAgentList.RowTemplate.Height = 21;
            this.gvAgentList.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.gvAgentList.Size = new Size(684, 302);
            this.gvAgentList.StandardTab = true;
            this.gvAgentList.TabIndex = 0;
            this.gvAgentList.RowStateChanged += new DataGridViewRowStateChangedEventHandler(this.OnRowStateChanged);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.gvAgentList);
            this.panel1.Dock = DockStyle.Fill;
            this.panel1.Location = new Point(5, 55);
            this.panel1.Name = "panel1";
            this.panel1.Padding = new Padding(5);
            this.panel1.Size = new Size(694, 312);
            this.panel1.TabIndex = 1;
            // 
            // ComputerName
            // 
            this.ComputerName.DataPropertyName = "MachineName";
            this.ComputerName.HeaderText = "コンピュータ名";
            this.ComputerName.MaxInputLength = 512;
            this.ComputerName.Name = "ComputerName";
            this.ComputerName.ReadOnly = true;
            this.ComputerName.SortMode = DataGridViewColumnSortMode.NotSortable;
            this.ComputerName.Width = 110;
            // 
            // ClientInfo
            // 
            this.ClientInfo.DataPropertyName = "ClientInfo";
            this.ClientInfo.HeaderText = "情報";
            this.ClientInfo.MaxInputLength = 512;
            this.ClientInfo.Name = "ClientInfo";
            this.ClientInfo.ReadOnly = true;
            this.ClientInfo.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 
            // ConnectedInfo
            // 
            this.ConnectedInfo.DataPropertyName = "ConnectedInfo";
            this.ConnectedInfo.HeaderText = "接続先";
            this.ConnectedInfo.MaxInputLength = 512;
            this.ConnectedInfo.Name = "ConnectedInfo";
            this.ConnectedInfo.ReadOnly = true;
            this.ConnectedInfo.SortMode = DataGridViewColumnSortMode.NotSortable;
            this.ConnectedInfo.Width = 140;
            // 
            // ElapsedTime
            // 
            this.ElapsedTime.DataPropertyName = "ElapsedTime";
            this.ElapsedTime.HeaderText = "処理時間";
            this.ElapsedTime.MaxInputLength = 512;
            this.ElapsedTime.Name = "ElapsedTime";
            this.ElapsedTime.ReadOnly = true;
            this.ElapsedTime.SortMode = DataGridViewColumnSortMode.NotSortable;
            this.ElapsedTime.Width = 60;
            // 
            // StateMessage
            // 
            this.StateMessage.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.StateMessage.DataPropertyName = "StateMessage";
            this.StateMessage.HeaderText = "状態";
            this.StateMessage.MaxInputLength = 512;
            this.StateMessage.Name = "StateMessage";
            this.StateMessage.ReadOnly = true;
            this.StateMessage.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 
            // MachineID
            // 
            this.MachineID.DataPropertyName = "MachineID";
            this.MachineID.HeaderText = "MachineID";
            this.MachineID.MaxInputLength = 120;
            this.MachineID.Name = "MachineID";
            this.MachineID.ReadOnly = true;
            this.MachineID.SortMode = DataGridViewColumnSortMode.NotSortable;
            this.MachineID.Visible = false;
            // 
            // AcDirectMonitorForm
            // 
            this.AcceptButton = this.btmOk;
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.btmOk;
            this.ClientSize = new Size(704, 412);
            this.CloseBox = false;
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.tableLayoutPanel1);
            this.Controls.Add(this.flowLayoutPanel1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new Size(400, 200);
            this.Name = "AcDirectMonitorForm";
            this.Padding = new Padding(5);
            this.ShowIcon = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "クライアント制御";
            this.Load += new EventHandler(this.OnLoad);
            this.Shown += new EventHandler(this.OnShown);
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            ((ISupportInitialize)(this.gvAgentList)).EndInit();
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
