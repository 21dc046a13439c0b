/*
 * Runs a multi-step wizard whose pages are setup panels supplied by a wizard manager. The dialog
 * has a title band at the top, a side column with one heading button per displayable panel, the
 * current panel in the centre, and a bottom row of navigation buttons. NextPanel and PreviousPanel
 * ask the manager for the neighbouring panel and hand it to SelectSetupPanel. SelectSetupPanel
 * refreshes every heading's status icon, highlights the target heading, swaps the panel into the
 * centre and re-arranges the buttons according to the panel's kind. The processing button starts
 * the manager's processing, and TerminationSetupProcess moves on to the completion panel and
 * records the outcome in Result. SetupWizardInformation must run before the first
 * SelectSetupPanel, because headings are looked up by the button names it creates.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;
using System.Runtime.InteropServices;
using Melvato.Common;
using Melvato.Gui.Part;
using Melvato.Gui.Util;
using Melvato.Gui.Dialog;

//!
//! @file
//! @brief 
//! ウィザードダイアログの基底クラス
//!
namespace Melvato.Gui.WizardDialog
{
    /// <summary>
    /// ウィザードダイアログの基底クラス
    /// </summary>
    public class NgWizardDialog : NgForm
    {
        #region データメンバ

        /// <summary>
        /// Set once in the constructor. It supplies the titles, the panel list, the previous/next
        /// panel lookups, the run mode, the cancel and close policy flags, and the processing
        /// thread.
        /// </summary>
        private NgWizardManager wzdManager; //!< ウィザード管理
        /// <summary>
        /// Heading button highlighted most recently. ReconstructionSidePanel throws the old buttons
        /// away, so it re-highlights by this button's Name rather than by the instance itself.
        /// </summary>
        private Button currentSideSubTitle; //!< 現在の場所を示すサイド見出しボタン項目
        /// <summary>
        /// Null until the first SelectSetupPanel call. NextPanel, PreviousPanel and
        /// RegulationButtons refuse to work while it is null, and the Shown handler returns early
        /// in that case.
        /// </summary>
        private NgWizardSetupPanel currentSetupPanel; //!< 現在の設定画面

        #region × ウィンドウクローズ関連　「Alt＋F4」　「閉じるボタン」
        // ×ボタンの使用可否
        // ・ウィザードの場合は、終了時の確認を出力する必要があるので
        //   基本的に、×ボタンの有効性を抑制する。
        private const uint SC_CLOSE = 0xF060; // 閉じるメニュー
        /// <summary>
        /// With MF_BYCOMMAND, RemoveMenu treats nPosition as a command identifier rather than a
        /// zero-based position, so SC_CLOSE is removed wherever it sits in the menu.
        /// </summary>
        private const uint MF_BYCOMMAND = 0x00000000; // MF_BYCOMMAND

        /// <summary>
        /// With bRevert set to 0, the call returns the handle of the window's system menu so that
        /// it can be modified.
        /// </summary>
        [DllImport("USER32.DLL", EntryPoint = "GetSystemMenu")]
        private static extern IntPtr GetSystemMenu(IntPtr hWnd, uint bRevert);

        [DllImport("USER32.DLL", EntryPoint = "RemoveMenu")]
        private static extern uint RemoveMenu(IntPtr hMenu, uint nPosition, uint wFlags);
        #endregion

        /// <summary>
        /// Makes repeated StartWaitCursor calls no-ops. NextPanel sets the flag, so the nested
        /// StartWaitCursor inside SelectSetupPanel returns early. That method's StopWaitCursor then
        /// restores the default cursor and clears the flag before NextPanel's finally block runs
        /// StopWaitCursor again.
        /// </summary>
        private bool isWaitting = false; //!< ウエイトカーソル設定中か

        /// <summary>
        /// RegulationButtons seeds this from the panel's TotalTabstopCount, and UseButton
        /// post-increments it for each shown button. The bottom buttons therefore follow the
        /// panel's own controls in tab order.
        /// </summary>
        private int currentTabStopIndex; //!< 現在のパネルのタブストップカウンタ

        #region 画面部品

        /// <summary>
        /// InitializeComponent puts nothing into this container, so it stays null and Dispose skips
        /// it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.FlowLayoutPanel panelBottom;
        private System.Windows.Forms.Button btmCancel;
        private System.Windows.Forms.Button btmNext;
        private System.Windows.Forms.Button btmPrev;
        /// <summary>
        /// Panel1 is the fixed top title band, and SetTitleImage paints its background. Panel2
        /// holds scMiddle.
        /// </summary>
        private System.Windows.Forms.SplitContainer scBase;
        /// <summary>
        /// Panel1 holds the content area (scCenter), and the fixed Panel2 holds the bottom button
        /// row.
        /// </summary>
        private System.Windows.Forms.SplitContainer scMiddle;
        /// <summary>
        /// The fixed Panel1 holds the side heading column, and Panel2 receives whichever setup
        /// panel is current. Setting SplitterDistance to 0 collapses the side column.
        /// </summary>
        private System.Windows.Forms.SplitContainer scCenter;
        private System.Windows.Forms.FlowLayoutPanel panelProgressSide;
        private System.Windows.Forms.Label labelStepComment;
        private System.Windows.Forms.Label labelStepTitle;
        private System.Windows.Forms.Button btmFinish;
        private System.Windows.Forms.Label labelWizardTitle;
        /// <summary>
        /// Hidden template button. NewSideSubtitleComponent copies its margin, size, font and flat
        /// style onto every heading button it builds, and OnScaling rescales its width so that
        /// later copies match.
        /// </summary>
        private System.Windows.Forms.Button btmSideNorm;
        /// <summary>
        /// Hidden template whose Font marks the highlighted heading and completed headings.
        /// </summary>
        private System.Windows.Forms.Button btmSideNormActive;
        private System.Windows.Forms.Button btmProcessing;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.Panel panel4;

        #endregion

        #endregion

        #region プロパティ

        /// <summary>
        /// 
        /// SkipProcessingPanel
        /// 
        /// スキップ実行パネルを設定する
        /// 
        /// 
        /// 設定内容の処理を行うパネルが存在しないときに
        /// これを設定します。
        /// 
        /// 
        /// </summary>
        public bool SkipProcessingPanel { get; set; }

        #endregion

        #region コントローラ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="mng">ウィザード管理側</param>
        public NgWizardDialog(NgWizardManager mng)
        {
            // 画面設計に従ってコンポーネントを生成
            this.InitializeComponent();

            // ウィザードマネージャ情報を設定
            this.wzdManager = mng;

            // 「アルト＋F4」で閉じることを抑制する。
            IntPtr hMenu = GetSystemMenu(this.Handle, 0);
            // Reading this.Handle forces the window handle to exist inside the constructor. Once
            // the Close item is gone from the system menu, any SC_CLOSE that still arrives is
            // handled in WndProc.
            RemoveMenu(hMenu, SC_CLOSE, MF_BYCOMMAND);
        }

        /// <summary>
        /// コンストラクタ（旧形式）
        /// 
        /// 親フォームは使用されません。
        /// </summary>
        /// <param name="mng">ウィザード管理側</param>
        /// <param name="parent">親フォーム</param>
        [Obsolete("親フォームを指定した呼び出しは古い呼び出し形式です。本コンストラクタによる親フォームは使用されません。")]
        public NgWizardDialog(NgWizardManager mng, Form parent) : this(mng)
        {
        }
        #endregion

        #region パブリック メソッド

        /// <summary>
        /// ウィザードの情報を設定する
        /// </summary>
        public void SetupWizardInformation ()
        {
            // タイトルを張る
            this.Text = wzdManager.WizardWindowTitle;
            // Call after construction and before the first SelectSetupPanel. The side buttons
            // built here are what SelectSideSubTitle searches by name.
            this.labelWizardTitle.Text = wzdManager.WizardTitle;

            // こいつらが既に配置されているときは、背景を透明にしてよい
            labelWizardTitle.BackColor = System.Drawing.Color.Transparent;

            // こいつらは使わないので透明にせず、明示的にクリアする
            labelStepTitle.Text   = "";
            // The step labels start empty; SelectSetupPanel fills them for each panel.
            labelStepComment.Text = "";
            labelStepTitle.BackColor   = System.Drawing.Color.Transparent;
            labelStepComment.BackColor = System.Drawing.Color.Transparent;

            // 見本のボタンは表示しない。
            this.btmSideNorm.Visible = false;
            // Hidden only. ReconstructionSidePanel's Controls.Clear drops both templates from the
            // side column, but the fields still hold them as style sources.
            this.btmSideNormActive.Visible = false;

            // サイドの進捗状況を張る。。
            ReconstructionSidePanel();

            // A splitter distance of 0 leaves the side column no width, and OnScaling also skips
            // its width adjustments when this flag is false.
            if (! wzdManager.IsSideSubTitlePanel)
            {
                // 非表示。
                scCenter.SplitterDistance = 0;
            }
        }

        /// <summary>
        /// タイトルイメージを設定する
        /// </summary>
        /// <param name="img"></param>
        public void SetTitleImage (Image img)
        {
            // Stretch resizes the image to the exact bounds of the title band rather than tiling
            // it.
            scBase.Panel1.BackgroundImageLayout = ImageLayout.Stretch;
            scBase.Panel1.BackgroundImage = img;
        }

        /// <summary>
        /// サイドパネルを作成する
        /// </summary>
        public void ReconstructionSidePanel ()
        {
            // 抑制
            this.panelProgressSide.SuspendLayout();

            // サイドに張る見出しボタンを構成をクリア
            this.panelProgressSide.Controls.Clear();

            // Builds one button per panel, in list order, each named with the panel's PanelName.
            // If two panels share a name, the name lookup finds two matches and selecting either
            // heading fails with a warning.
            List<NgWizardSetupPanel> wzdPanelList = wzdManager.GetSetupPanelListOfDisplayPanels();

            // 対象のパネルの数だけボタンを張る
            foreach (NgWizardSetupPanel wsp in wzdPanelList)
            {
                // ボタンを作成して貼り付け
                this.panelProgressSide.Controls.Add(NewSideSubtitleComponent(wsp));
            }

            // 選択状況を復元する
            if (currentSideSubTitle != null)
            {
                // Runs after the new buttons are added, so the lookup finds the rebuilt button
                // with the same name. If that name is no longer listed, nothing is highlighted.
                SelectSideSubTitle(currentSideSubTitle.Name);
            }

            // 抑制解除
            this.panelProgressSide.ResumeLayout();
        }

        /// <summary>
        /// WizardSetupPanel を選択して表示する
        /// </summary>
        /// <param name="wspanel">選択する WizardSetupPanel</param>
        public void SelectSetupPanel(NgWizardSetupPanel wspanel)
        {
            // Calls from outside always count as forward moves; only PreviousPanel passes
            // PreviousMove.
            this.SelectSetupPanel(wspanel, NgWizardSetupPanel.Direction.NextMove);
        }

        /// <summary>
        /// WizardSetupPanel を選択して表示する
        /// </summary>
        /// <param name="wspanel">選択する WizardSetupPanel</param>
        /// <param name="dct">次へ／戻る</param>
        void SelectSetupPanel (NgWizardSetupPanel wspanel, NgWizardSetupPanel.Direction dct)
        {
            // The order of the steps matters. ReviewSidePanel first resets every heading's status
            // icon, and SelectSideSubTitle then overrides the image and font of the selected
            // heading. The current panel is assigned before RegulationButtons, which reads it.
            var methodBase = System.Reflection.MethodBase.GetCurrentMethod();

            // ウエイトカーソルを設定
            this.StartWaitCursor();

            // 進捗状況サイドパネルを最新化
            ReviewSidePanel();

            // 見出しを選択
            this.SelectSideSubTitle(wspanel.PanelName);

            // 設定パネルを選択
            this.SetSetupPanel(wspanel, dct);
            // Must be assigned before RegulationButtons runs, since that method sets the buttons
            // from this panel's Kind and TotalTabstopCount.
            this.currentSetupPanel = wspanel;

            // ボタンを設定
            this.RegulationButtons();

            // ウイザードのタイトルを表示
            if (wspanel.SetupStatus == NgWizardSetupPanel.SetupStatusEnumeration.Incompletion)
            {
                // A panel in the Incompletion state shows an empty step title and comment.
                this.labelStepTitle.Text   = "";
                this.labelStepComment.Text = "";
            }
            else
            {
                String s = wspanel.WizardTitle;
                // A null or zero-length title is written as an empty string, so the label never
                // receives null.
                if (s == null || s.Length <= 0)
                {
                    this.labelStepTitle.Text = "";
                }
                else
                {
                    this.labelStepTitle.Text = s;
                }
                // The comment text gets the same null and empty handling as the title above.
                s = wspanel.SetupComment;
                if (s == null || s.Length <= 0)
                {
                    this.labelStepComment.Text = "";
                }
                else
                {
                    this.labelStepComment.Text = s;
                }
            }

            // ウイザードの設定パネルにフォーカスしたいコンポーネントがあるときは移動
            Control focusView;
            // A panel may return null. In that case focus stays on the bottom button that
            // RegulationButtons just focused.
            focusView = wspanel.GetWantFocusComponent();
            if (focusView != null)
            {
                focusView.Focus();
            }

            // ウエイトカーソルを解除
            this.StopWaitCursor();
        }

        #region 処理結果

        /// <summary>
        /// ウィザード結果（解析開始/エラー/キャンセルコード）
        /// </summary>
        public NgWizardManager.WizardResult Result { get; set; }

        /// <summary>
        /// 設定処理終了通知
        /// 
        /// 最終パネルへ進む処理
        /// </summary>
        /// <param name="result">最終結果</param>
        public void TerminationSetupProcess(bool result)
        {
            // Control.Invoke runs NextPanel on the UI thread and blocks until it returns, so this
            // can be called from a worker thread. Result is assigned only after the move has
            // finished. The 500 ms Sleep blocks the calling thread before the move.
            NcLogger.Trace (System.Reflection.MethodBase.GetCurrentMethod(), "TerminationSetupProcess開始");

            // 同期のため、短少スリープを入れる
            System.Threading.Thread.Sleep (500);

            // 現在が完了パネルでなければ「完了」まで飛ばす
            if (currentSetupPanel.Kind != NgWizardSetupPanel.PanelKind.Completion)
            {
                // 「次へ」を呼んでパネルを移動する
                this.Invoke (new MethodInvoker(this.NextPanel));
            }

            // 戻りコード設定
            if (result)
            {
                // true maps to Complete and false maps to Error. Nothing here closes the dialog;
                // the completion panel's Finish button does that.
                Result = NgWizardManager.WizardResult.Complete;
            }
            else
            {
                Result = NgWizardManager.WizardResult.Error;
            }

            NcLogger.Trace (System.Reflection.MethodBase.GetCurrentMethod(), "TerminationSetupProcess終了");
        }

        public void DoCancel()
        {
            // Result is set before the form closes, so whoever reads Result after the dialog ends
            // sees Cancel. Calls from another thread are marshalled with Invoke.
            Result = NgWizardManager.WizardResult.Cancel;
            if (this.InvokeRequired)
            {
                // これに対して Close を呼び出すと、スレッド間の排他がうまく機能しない。
                this.Invoke( new System.Windows.Forms.MethodInvoker (this.Close));
            }
            else
            {
                Close();
            }
        }

        #endregion
        #endregion

        #region 各種イベント

        /// <summary>
        /// キャンセルを押下時のイベント
        /// </summary>
        private void btmCancel_Click(object sender, EventArgs e)
        {
            System.Reflection.MethodBase methodBase = System.Reflection.MethodBase.GetCurrentMethod();

            // Asks for confirmation with OK/Cancel buttons. The message and caption come from
            // message IDs looked up in NcMessage.
            DialogResult result = NgMessageBox.Show ( NcMessage.GetMessage ("NNW-4022")
                                                    , NcMessage.GetMessage ("NNW-4096")
                                                    , MessageBoxButtons.OKCancel
                                                    , MessageBoxIcon.Question);
            NcLogger.Trace (methodBase, "キャンセル：{0}", result);

            // Only OK ends the wizard. WndProc also routes the title-bar close command through
            // here, so it gets the same confirmation.
            if (result == DialogResult.OK)
            {
                // ユーザによる終了 
                DoCancel();
            }
            else
            {
                // A DialogResult of None keeps a modally shown form open after the click.
                this.DialogResult = DialogResult.None;
            }
        }

        /// <summary>
        /// 次へ押下時のイベント
        /// </summary>
        private void btmNext_Click(object sender, EventArgs e)
        {
            // 次へ
            this.NextPanel();
        }

        /// <summary>
        /// 戻るを押下時のイベント
        /// </summary>
        private void btmPrev_Click(object sender, EventArgs e)
        {
            // 戻る
            this.PreviousPanel();
        }

        /// <summary>
        /// 実行ボタン押下時のイベント
        /// </summary>
        private void btmProcessing_Click(object sender, EventArgs e)
        {
            // Outside skip mode, NextPanel validates the Config panel and moves to the Processing
            // panel, and the check below expects that move to have happened. In skip mode the
            // Config panel stays current while processing runs.
            System.Reflection.MethodBase methodBase = System.Reflection.MethodBase.GetCurrentMethod();

            // 設定パネルを表示していない場合：設定パネルへ移動して、チェック
            if (this.SkipProcessingPanel == false)
            {
                // パネルを１枚進める
                this.NextPanel();
            }

            // 実行中の画面を表示していない場合
            if (this.SkipProcessingPanel == false && this.currentSetupPanel.Kind != NgWizardSetupPanel.PanelKind.Processing)
            {
                BugException.ThrowBugException (methodBase, "実行開始したのにパネルが「実行」でない！");
                this.btmNext_Click(sender, e);
                return;
            }

            // Repaints before DoProcessing, so the new panel and button states are visible while
            // processing starts.
            this.Refresh();

            // 解析を開始
            this.wzdManager.DoProcessing();

            // 実行画面表示無しモードの場合は、解析スレッドの終了を待って次へ
            if (this.SkipProcessingPanel)
            {
                // Skip mode only: the UI thread blocks in Join until the processing thread ends,
                // then advances one panel. If the thread is null or has already finished, no move
                // happens here.
                if (this.wzdManager.Processing.RunProcessingThread != null)
                {
                    if (this.wzdManager.Processing.RunProcessingThread.IsAlive)
                    {
                        NcLogger.Debug (System.Reflection.MethodBase.GetCurrentMethod(), "プログレスダイアログを表示しない場合は実行スレッドの終了を待つ");
                        this.wzdManager.Processing.RunProcessingThread.Join();
                        NextPanel();
                    }
                }
            }
            // Repaints once more after the possible move.
            this.Refresh();
        }

        /// <summary>
        /// 終了ボタン押下時のイベント
        /// </summary>
        private void btmFinish_Click(object sender, EventArgs e)
        {
            // サブパネルの処理の内容によらず終了する
            Close ();
        }

        /// <summary>
        /// ウイザードダイアログロード時のイベント
        /// </summary>
        private void NgWizardDialog_Load(object sender, EventArgs e)
        {
            // デザイナで設定したものを貼り付けるとLabelが有効にならないと判断されるので、
            // わざわざ操作する。泣
            this.tableLayoutPanel1.BackColor = System.Drawing.Color.Transparent;
            // A transparent BackColor makes these title-band controls paint their parent's
            // background, so the image from SetTitleImage shows behind the labels.
            this.tableLayoutPanel2.BackColor = System.Drawing.Color.Transparent;
            this.labelWizardTitle.BackColor = System.Drawing.Color.Transparent;
            this.tableLayoutPanel2.BackColor = System.Drawing.Color.Transparent;
            this.panel2.BackColor = System.Drawing.Color.Transparent;
            this.panel4.BackColor = System.Drawing.Color.Transparent;
            this.panel3.BackColor = System.Drawing.Color.Transparent;
            this.panel4.BackColor = System.Drawing.Color.Transparent;
        }

        /// <summary>
        /// 進捗状況ボタン押下時のイベント
        /// </summary>
        private void btmSideNorm_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// サイド見出しボタン
        /// （押されたボタン項目をログに記録する）
        /// </summary>
        private void ClickSideSubTitle(object sender, EventArgs e)
        {
            // Clicking a heading only logs the button's name; it never changes the panel.
            var methodBase = System.Reflection.MethodBase.GetCurrentMethod();
            if ( ! (sender is Button))
            {
                return;
            }

            Button ssb = (Button) sender;
            NcLogger.Trace (methodBase, "選択されたサイド見出しボタン：{0}", ssb.Name);
        }

        #endregion

        #region プライベート メソッド

        /// <summary>
        /// マウスカーソルをウエイトカーソルにする
        /// </summary>
        private void StartWaitCursor ()
        {
            // Already waiting: the cursor and flag stay as they are.
            if (this.isWaitting)
            {
                return;
            }
            Cursor.Current = Cursors.WaitCursor;
            this.isWaitting = true;
        }
        /// <summary>
        /// マウスカーソルのウエイトカーソルを解除、通常に戻す。
        /// </summary>
        private void StopWaitCursor ()
        {
            // Clears the flag no matter how many StartWaitCursor calls came before.
            Cursor.Current = Cursors.Default;
            this.isWaitting = false;
        }

        /// <summary>
        /// 設定パネル側のボタンを調整する
        /// </summary>
        void RegulationButtons ()
        {
            // Arranges the five bottom buttons by the current panel's kind. Hidden buttons get
            // TabIndex int.MaxValue, and shown ones get consecutive indexes from the panel's
            // TotalTabstopCount.
            var methodBase = System.Reflection.MethodBase.GetCurrentMethod();
            if (currentSetupPanel == null)
            {
                BugException.ThrowBugException (methodBase, "ボタンの表示設定するためにはパネルが一回でも設定されている必要がある！");
                return;
            }

            // 今のウィザードページでのタブストップカウンタを使用して、連番を変えられるようにする。
            this.currentTabStopIndex = this.currentSetupPanel.TotalTabstopCount;

            // Config panel: Processing, Back and Cancel are shown and enabled. Enter triggers
            // Processing and Esc triggers Cancel. Example: with TotalTabstopCount 5, Processing
            // gets TabIndex 5, Back 6 and Cancel 7.
            if (currentSetupPanel.Kind == NgWizardSetupPanel.PanelKind.Config)
            {
                UseButton (btmProcessing, true, true);
                UseButton (btmPrev      , true, true);
                UseButton (btmCancel    , true, true);
                UseButton (btmNext      , false, false);
                UseButton (btmFinish    , false, false);

                SetFormControlButton (btmProcessing, btmCancel, null);
                btmProcessing.Focus ();
            }
            else if (currentSetupPanel.Kind == NgWizardSetupPanel.PanelKind.Processing)
            {
                // Processing panel: only the Processing button is shown, and it is disabled, so no
                // navigation is possible while the work runs.
                UseButton (btmProcessing, true, false);
                UseButton (btmPrev      , false, false);
                UseButton (btmNext      , false, false);
                UseButton (btmCancel    , false, false);
                UseButton (btmFinish    , false, false);

                SetFormControlButton (btmProcessing, null, null);
                btmProcessing.Focus ();
            }
            else if (currentSetupPanel.Kind == NgWizardSetupPanel.PanelKind.Completion)
            {
                // Completion panel: only Finish is shown and enabled, and Enter triggers it.
                UseButton (btmFinish    , true, true);
                UseButton (btmPrev      , false, false);
                UseButton (btmNext      , false, false);
                UseButton (btmCancel    , false, false);
                UseButton (btmProcessing, false, false);

                SetFormControlButton (btmFinish, null, null);
                btmFinish.Focus ();
            }
            else
            {
                // 進む：使用
                UseButton (btmNext      , true, true);
                // 戻る：使用
                UseButton (btmPrev      , true, true);
                // キャンセル：使用
                UseButton (btmCancel    , true, true);
                // 実行：未使用
                UseButton (btmProcessing, false, false);
                // 終了：未使用
                UseButton (btmFinish    , false, false);

                // 戻り先のパネルの有無を確認し、戻るボタンの使用可否を判定
                if (wzdManager.HasPrevSetupPanel ())
                {
                    // ある場合：戻るボタン使用可能
                    this.btmPrev.Enabled = true;
                }
                else
                {
                    // ない場合：戻るボタン使用不可
                    this.btmPrev.Enabled = false;
                }

                // 進み先のパネルの有無を確認し、「進む／終了」ボタンの使用可否を判定
                if (wzdManager.HasNextSetupPanel ())
                {
                    // ある場合：進むボタン使用可能
                    this.btmNext.Enabled = true;
                    // ・進むボタンを設定
                    SetFormControlButton (btmNext, btmCancel, null);
                    // The next button takes focus after the Enter/Esc mapping is set, so pressing
                    // Enter right away moves forward.
                    btmNext.Focus ();
                }
                else
                {
                    // ない場合：終了ボタン表示
                    // ・進む
                    this.btmNext.Visible = false;
                    // ・戻る
                    this.btmPrev.Visible = false;
                    // ・終了
                    this.btmFinish.Visible = true;

                    // ない場合：キャンセルボタン非表示
                    this.btmCancel.Visible = false;

                    // ・終了ボタンを設定
                    SetFormControlButton (btmFinish, null, null);
                    // No next panel exists: the Next, Back and Cancel buttons are hidden and
                    // Finish becomes visible, keeping the Enabled value the UseButton call above
                    // gave it.
                    btmFinish.Focus ();
                }

                // キャンセルボタンの設定
                if (wzdManager.EnabelCancelBtn)
                {
                    // This runs after the branch above, so Cancel ends up visible in both cases
                    // with a fresh TabIndex. It is enabled only when EnabelCancelBtn is true.
                    UseButton (btmCancel, true, true);
                }
                else
                {
                    // Cancel stays visible but disabled.
                    UseButton (btmCancel, true, false);
                }
            }
        }

        /// <summary>
        /// ボタンを使用不使用設定する。
        /// </summary>
        /// <param name="b">ボタン</param>
        /// <param name="isUse">使用するか</param>
        /// <param name="isEnable">使用可能とする場合は活性か</param>
        private void UseButton (Button b, bool isUse, bool isEnable)
        {
            // Enabled is applied even to hidden buttons, so a later direct Visible = true shows
            // the button with this Enabled value.
            if (isUse)
            {
                b.Visible = true;
                b.Enabled = isEnable;
                // タブ可能とし、レイアウトを更新する
                b.TabStop = true;
                // Post-increment: this button takes the current counter value and the next shown
                // button takes one more.
                b.TabIndex = this.currentTabStopIndex ++;
            }
            else
            {
                b.Visible = false;
                b.Enabled = isEnable;
                // タブ不可とし、レイアウトを最後にする
                b.TabStop = false;
                // int.MaxValue places hidden buttons after every other control in tab order.
                b.TabIndex = int.MaxValue;
            }
        }

        /// <summary>
        /// ボタンを定型で変更する。
        /// </summary>
        /// <param name="acpt">Enter押下時に強制なアクションを実行するボタン</param>
        /// <param name="can">Escape押下時に強制なアクションを実行するボタン</param>
        /// <param name="atv">フォーカスが当たっているコンポーネント</param>
        private void SetFormControlButton (Button acpt, Button can, Button atv)
        {
            // A null argument removes the Enter or Esc mapping. Every caller passes null for the
            // active control, so focus is set by the Focus call that follows.
            AcceptButton = acpt;
            CancelButton = can;
            ActiveControl = atv;
        }

        #region 見出しボタン

        /// <summary>
        /// 指定した見出しボタンコンポーネントを取得する
        /// 
        /// サイドパネルボタンの配置と論理状態の整合が取れていることが前提
        /// </summary>
        /// <param name="wpname">見出しボタンタイトル名＝「NgWizardSetupPanel.PanelName」</param>
        /// <returns>見出しラベル</returns>
        private Button GetSideSubTitleComponent (String wpname)
        {
            var methodBase = System.Reflection.MethodBase.GetCurrentMethod();

            // Because searchAllChildren is false, only direct children of the side column are
            // searched. Zero matches or more than one match logs a warning and returns null.
            Control[] s = this.panelProgressSide.Controls.Find(wpname, false);
            if (s.Length != 1)
            {
                NcLogger.Warning (methodBase, "指定された名({0})のラベルは進捗状況サイドパネルにありません。", wpname);
                return null;
            }
            // Every child added by ReconstructionSidePanel is a Button, so the cast holds for
            // names produced from the panel list.
            return (Button)s[0];
        }

        /// <summary>
        /// サイド見出しを選択する
        /// </summary>
        /// <param name="wpname">見出しラベルタイトル名</param>
        private void SelectSideSubTitle (String wpname)
        {
            Button wsb = this.GetSideSubTitleComponent(wpname);
            if (wsb == null)
                return;

            // The Tag holds the panel assigned in NewSideSubtitleComponent, which is where the
            // status and kind are read from.
            NgWizardSetupPanel wzdSetupPanel = (NgWizardSetupPanel)wsb.Tag;

            // コンポーネント側のフォントを変更
            wsb.Font = this.btmSideNormActive.Font;
            // A selected heading whose setup is incomplete gets the Processing image for a
            // Processing panel and the Run image for any other kind. Any other status gets
            // ActivePhase.
            if (wzdSetupPanel.SetupStatus == NgWizardSetupPanel.SetupStatusEnumeration.Incompletion)
            {
                // 設定が未完了の場合は「処理」か「設定」のアニメーションPNG
                if (wzdSetupPanel.Kind == NgWizardSetupPanel.PanelKind.Processing)
                {
                    wsb.Image = global::Melvato.Gui.Properties.Resources.Processing;
                }
                else
                {
                    wsb.Image = global::Melvato.Gui.Properties.Resources.Run;
                }
            }
            else
            {
                // 設定が既として完了している場合は「両矢印（↑↓）」のPNG
                wsb.Image = global::Melvato.Gui.Properties.Resources.ActivePhase;
            }
            // Updated only on a successful lookup, so a failed selection leaves the previous
            // heading recorded.
            this.currentSideSubTitle = wsb;
        }

        #region 設定パネル部分の操作

        /// <summary>
        /// 指定したパネルを表示する
        /// </summary>
        /// <param name="p">設定パネル</param>
        void SetSetupPanel (NgWizardSetupPanel p, NgWizardSetupPanel.Direction drc)
        {
            // 古いパネルを消す
            this.scCenter.Panel2.Controls.Clear();

            // 新しいパネルを張る
            this.scCenter.Panel2.Controls.Add (p);
            // Added first and then docked, so the panel fills the whole of scCenter.Panel2.
            // Controls.Clear above only removes the previous panel from the container.
            p.Dock = DockStyle.Fill;

            // 有効状態を初期化
            p.ActivatedSetupPanel (drc);
        }
        #endregion

        #endregion

        #endregion

        #region プライベート メソッド

        #region 進捗状況サイドパネル

        /// <summary>
        /// 見出しボタンを生成する
        /// </summary>
        /// <param name="wspanel">見出しボタン情報を保持している設定パネル</param>
        /// <returns>生成した見出しボタン</returns>
        private Button NewSideSubtitleComponent (NgWizardSetupPanel wspanel)
        {
            // The button's name equals PanelName so it can be found with Controls.Find, and its
            // Tag keeps the panel so status can be re-read.
            Button ssb = new Button ();
            ssb.Name = wspanel.PanelName;
            ssb.Tag = wspanel;

            #region 外見を整える。
            ssb.Margin    = this.btmSideNorm.Margin;
            ssb.Font      = this.btmSideNorm.Font;
            // TabIndex is set to 0 and TabStop is copied from the template, which
            // InitializeComponent sets to false, so headings are not tab stops.
            ssb.TabIndex  = 0;
            ssb.Anchor    = this.btmSideNorm.Anchor;
            ssb.Size      = this.btmSideNorm.Size;
            ssb.TextAlign = this.btmSideNorm.TextAlign;
            ssb.TabStop   = this.btmSideNorm.TabStop;
            ssb.FlatStyle = this.btmSideNorm.FlatStyle;
            ssb.FlatAppearance.BorderColor = this.btmSideNorm.FlatAppearance.BorderColor;
            ssb.FlatAppearance.BorderSize  = this.btmSideNorm.FlatAppearance.BorderSize;
            ssb.UseVisualStyleBackColor    =this.btmSideNorm.UseVisualStyleBackColor;
            ssb.ImageAlign    = this.btmSideNorm.ImageAlign;
            ssb.TextAlign     = this.btmSideNorm.TextAlign;
            ssb.TextImageRelation = this.btmSideNorm.TextImageRelation;
            #endregion

            // サイドのパネルの見出しをクリックした場合のイベントを組み込み
            ssb.Click += new System.EventHandler(ClickSideSubTitle);

            // サイドパネルに張る見出しボタンを生成
            ReviewSideSubtitleComponent (ssb);

            // The returned button already carries the status image and text for the panel's
            // current state.
            return ssb;
        }

        /// <summary>
        /// サイドパネルの表示を刷新する
        /// </summary>
        /// <param name="c"></param>
        private void ReviewSideSubtitleComponent (Button c)
        {
            // Maps status to image: Completion gives Complete, Unestablished gives NoActivePhase,
            // Incompletion gives NotRun, and any other value gives Cancel. Only the Completion
            // branch sets Font, so a heading given the active font keeps it afterwards.
            NgWizardSetupPanel wzdSetupPanel = (NgWizardSetupPanel)c.Tag;
            if (wzdSetupPanel.SetupStatus == NgWizardSetupPanel.SetupStatusEnumeration.Completion)
            {
                c.Image = global::Melvato.Gui.Properties.Resources.Complete;
                c.Font = this.btmSideNormActive.Font;
                // The leading space separates the text from the image.
                c.Text = " " + wzdSetupPanel.WizardTitle;
            }
            else if (wzdSetupPanel.SetupStatus == NgWizardSetupPanel.SetupStatusEnumeration.Unestablished)
            {
                // 未設定の場合：非アクティブ表示
                c.Image = global::Melvato.Gui.Properties.Resources.NoActivePhase;
                c.Text = " " + wzdSetupPanel.WizardTitle;
            }
            else if (wzdSetupPanel.SetupStatus == NgWizardSetupPanel.SetupStatusEnumeration.Incompletion)
            {
                // 未完了（中断）等の場合はクロス×マーク
                c.Image = global::Melvato.Gui.Properties.Resources.NotRun;
                c.Text = " " + wzdSetupPanel.WizardTitle;
            }
            else
            {
                // 完了未設定：入力未完了で次へ進んだ場合はクロスxマーク
                c.Image = global::Melvato.Gui.Properties.Resources.Cancel;
                c.Text = " " + wzdSetupPanel.WizardTitle;
            }
        }

        #endregion

        /// <summary>
        /// ウィザードを次のパネルへ進める。現在がラストパネルの場合はウィザードを終了する。
        /// </summary>
        public void NextPanel ()
        {
            // The step order is: clear the summary, validate against the run mode, mark the
            // current panel Completion, then fetch and select the next panel. A failed validation
            // returns with no move and the status unchanged.
            var methodBase = System.Reflection.MethodBase.GetCurrentMethod();

            this.StartWaitCursor ();
            try
            {
                if (currentSetupPanel == null)
                {
                    BugException.ThrowBugException (methodBase, "「次へ」が選択されたのに現在は何も指定されていない状態を示している！");
                    return;
                }
                // 概要のメッセージを消す
                currentSetupPanel.ClearSummaryText();

                // 現在の設定パネルが正当な値上に入力されているかを確認する。
                if (!currentSetupPanel.ValidateSetupParameter(this.wzdManager.WizardRunMode))
                {
                    // 駄目だったので動作は打ち切る
                    return;
                }

                // 設定完了とする
                this.currentSetupPanel.SetupStatus = NgWizardSetupPanel.SetupStatusEnumeration.Completion;

                // 「続行」ボタンの場合はここで終了
                if (currentSetupPanel.Kind == NgWizardSetupPanel.PanelKind.Completion)
                {
                    // The completion panel is marked Completion and stays current.
                    // TerminationSetupProcess skips this call when that panel is already current.
                    NcLogger.Debug (System.Reflection.MethodBase.GetCurrentMethod(), "/現在が完了パネルの場合は何もしない");
                    return;
                }

                // 次の画面があるか
                NgWizardSetupPanel nextPanel = wzdManager.GetNextSetupPanel();
                // A null next panel is reported as a bug and nothing moves.
                if (nextPanel == null)
                {
                    BugException.ThrowBugException (methodBase, "次の画面が無いのに「次へ」が選択できている！");
                    return;
                }

                // 実行パネルを表示していない場合：実行中パネルへ移動したら、次へ進める
                if (SkipProcessingPanel && nextPanel.Kind == NgWizardSetupPanel.PanelKind.Processing)
                {
                    // In skip mode a Processing panel is never shown. The recursive call validates
                    // the same current panel again and asks the manager for the next panel once
                    // more.
                    NextPanel();
                    return;
                }

                // パネルを移動
                this.SelectSetupPanel(nextPanel, NgWizardSetupPanel.Direction.NextMove);
            }
            finally
            {
                this.StopWaitCursor ();
            }
        }

        /// <summary>
        /// ウィザードを前のパネルへ戻す。
        /// </summary>
        private void PreviousPanel ()
        {
            // Moving back performs no validation and leaves the current panel's status as it is.
            System.Reflection.MethodBase methodBase = System.Reflection.MethodBase.GetCurrentMethod();

            this.StartWaitCursor ();
            try
            {
                if (this.currentSetupPanel == null)
                {
                    BugException.ThrowBugException (methodBase, "「戻る」が選択されたのに現在は何も指定されていない状態を示している！");
                    return;
                }

                // 概要のメッセージを消す
                currentSetupPanel.ClearSummaryText();

                // 前の画面があるか
                NgWizardSetupPanel prevPanel = wzdManager.GetPreviousSetupPanel ();
                if (prevPanel == null)
                {
                    BugException.ThrowBugException (methodBase, "前の画面が無いのに「戻る」が選択できている！");
                    return;
                }

                // 戻り専用処理を呼ぶ
                prevPanel.DoAfterBack ();

                // パネルを移動
                this.SelectSetupPanel(prevPanel, NgWizardSetupPanel.Direction.PreviousMove);
            }
            finally
            {
                this.StopWaitCursor ();
            }
        }
        
        /// <summary>
        /// サイドパネルを最新状態に再描画する
        /// </summary>
        private void ReviewSidePanel ()
        {
            // 抑制
            panelProgressSide.SuspendLayout();

            // Every Button in the side column has its image and text recomputed from its panel's
            // current status.
            foreach (Control c in panelProgressSide.Controls)
            {
                if (c is Button)
                {
                    ReviewSideSubtitleComponent ((Button)c);
                }
            }

            // 抑制解除
            panelProgressSide.ResumeLayout();
        }
        #endregion

        /// <summary>
        /// A WM_SYSCOMMAND carrying SC_CLOSE never reaches the base class. When EnableAltF4S is
        /// true it is simply dropped; otherwise it goes through the cancel confirmation with
        /// btmCancel as sender.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            // WM_SYSCOMMAND
            if (m.Msg == 0x0112)
            {
                // 右上の×ボタンを押下した場合の処理
                if (m.WParam.ToInt32() == SC_CLOSE)
                {
                    if (wzdManager.EnableAltF4S)
                    {
                        return;
                    }
                    btmCancel_Click (this.btmCancel, System.EventArgs.Empty);
                    return;
                }
            }
            // Every other message goes through the normal form handling.
            base.WndProc(ref m);
        }

        #region 実行ラベルの設定

        /// <summary>
        /// [btmProcessing]ラベル設定
        /// </summary>
        /// <param name="label"></param>
        public void SetBtmProcessingLabel(String label)
        {
            // Only the caption changes; visibility and state are still governed by
            // RegulationButtons.
            this.btmProcessing.Text = label;
        }

        #endregion

        #region [btmFinish]ラベル設定

        /// <summary>
        /// 終了ボタンのタイトル
        /// </summary>
        /// <param name="label"></param>
        public void SeBtmFinishLabel(String label)
        {
            // Sets the caption of the Finish button.
            this.btmFinish.Text = label;
        }

        #endregion

        private void NgWizardDialog_Shown(object sender, EventArgs e)
        {
            // Nothing to focus before any panel has been selected.
            if (this.currentSetupPanel == null)
            {
                return;
            }

            // 設定パネルに基いたコンポーネントにフォーカスを合わせる
            Control focusView;
            focusView = this.currentSetupPanel.GetWantFocusComponent();
            if (focusView != null)
            {
                try
                {
                    // Any exception from focusing is swallowed, so a failed focus does not stop
                    // the dialog from showing.
                    focusView.Focus();
                    ActiveControl = focusView;
                }
                catch
                {
                }
            }

            // 前面に出す
            try
            {
                // Activation failures are swallowed as well. For a topmost window without a parent
                // handle, the window is activated through WindowControl before being forced to the
                // foreground.
                this.Activate ();
                if (this.TopMost)
                {
                    if (this.Parent == null || this.Parent.Handle == IntPtr.Zero)
                    {
                        // 親ウィンドウがない場合
                        WindowControl.SetActivateWindow (this.Handle, true);
                    }
                }
                WindowControl.SetForceForegroundWindow (this.Handle);
            }
            catch
            {
            }
        }

        protected override void OnScaling(SizeF scale)
        {
            // The new client size is the current size divided by the scale, plus 60 by 16.
            // Example: 600×400 at scale 1.25 gives 60 + 480 = 540 by 16 + 320 = 336.
            this.ClientSize = new System.Drawing.Size(60 + (int)(this.ClientSize.Width / scale.Width), 16 + (int)(this.ClientSize.Height / scale.Height));
            if (scale != SizeF.Empty)
            {
                // The inverse factors shrink sizes when the scale is above 1. Example: a splitter
                // distance of 100 at scale 1.25 becomes (int)(100 × 0.8) = 80.
                float widthScale = 1 / scale.Width;
                float heightScale = 1 / scale.Height;

                // 横幅が足りないため、縦幅が増加する方向に寄せて、横幅を削る規約で対応する。
                this.scBase.SplitterDistance = (int)(scBase.SplitterDistance * heightScale);
                // こいつらは縦のみ規定する。
                this.tableLayoutPanel1.Height = (int)(this.tableLayoutPanel1.Height * heightScale);
                this.tableLayoutPanel2.Height = (int)(this.tableLayoutPanel2.Height * heightScale);

                // Side-column widths are adjusted only when the side column is in use.
                if (this.wzdManager.IsSideSubTitlePanel)
                {
                    // 進捗状況のパネルの幅を調整する
                    this.scCenter.SplitterDistance = (int)(this.scCenter.SplitterDistance * widthScale);
                    // 進捗状況のボタンの横幅を調整する。
                    foreach (Button c in GuiUtil.GetAllChildrens<Button>(this.panelProgressSide))
                    {
                        if(c.Visible == true)
                        {
                            // Only visible heading buttons are resized. The hidden templates are
                            // resized directly below so that buttons built later, which copy
                            // btmSideNorm's Size, match.
                            c.Width = (int)(c.Width * widthScale);
                        }
                    }
                    this.btmSideNorm.Width = (int)(this.btmSideNorm.Width * widthScale);
                    this.btmSideNormActive.Width = (int)(this.btmSideNormActive.Width * widthScale);
                }
            }

        }

        protected override void Dispose(bool disposing)
        {
            // Disposes the designer container when it exists, then lets the base class dispose the
            // form and its controls.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 画面の生成

        /// <summary>
        /// Creates the nested layout. scBase holds the title band and scMiddle, scMiddle holds
        /// scCenter and the bottom button row, and scCenter holds the side column and the panel
        /// area. Sizes, texts and positions are applied from resources, and AutoScaleMode None
        /// turns off the framework's automatic scaling.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NgWizardDialog));
            this.scBase = new System.Windows.Forms.SplitContainer();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.labelWizardTitle = new System.Windows.Forms.Label();
            this.panel2 = new System.Windows.Forms.Panel();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.panel3 = new System.Windows.Forms.Panel();
            this.labelStepTitle = new System.Windows.Forms.Label();
            this.panel4 = new System.Windows.Forms.Panel();
            this.labelStepComment = new System.Windows.Forms.Label();
            this.scMiddle = new System.Windows.Forms.SplitContainer();
            this.scCenter = new System.Windows.Forms.SplitContainer();
            this.panelProgressSide = new System.Windows.Forms.FlowLayoutPanel();
            this.btmSideNorm = new System.Windows.Forms.Button();
            this.btmSideNormActive = new System.Windows.Forms.Button();
            this.panelBottom = new System.Windows.Forms.FlowLayoutPanel();
            this.btmCancel = new System.Windows.Forms.Button();
            this.btmFinish = new System.Windows.Forms.Button();
            this.btmProcessing = new System.Windows.Forms.Button();
            this.btmNext = new System.Windows.Forms.Button();
            this.btmPrev = new System.Windows.Forms.Button();
            this.scBase.Panel1.SuspendLayout();
            this.scBase.Panel2.SuspendLayout();
            this.scBase.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.panel3.SuspendLayout();
            this.panel4.SuspendLayout();
            this.scMiddle.Panel1.SuspendLayout();
            this.scMiddle.Panel2.SuspendLayout();
            this.scMiddle.SuspendLayout();
            this.scCenter.Panel1.SuspendLayout();
            this.scCenter.SuspendLayout();
            this.panelProgressSide.SuspendLayout();
            this.panelBottom.SuspendLayout();
            this.SuspendLayout();
            // 
            // scBase
            // 
            resources.ApplyResources(this.scBase, "scBase");
            this.scBase.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.scBase.Name = "scBase";
            this.scBase.Panel1.BackColor = System.Drawing.SystemColors.Control;
            this.scBase.Panel1.Controls.Add(this.tableLayoutPanel1);
            this.scBase.Panel2.Controls.Add(this.scMiddle);
            this.scBase.TabStop = false;
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.panel1, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.panel2, 0, 1);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.labelWizardTitle);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // labelWizardTitle
            // 
            resources.ApplyResources(this.labelWizardTitle, "labelWizardTitle");
            this.labelWizardTitle.Name = "labelWizardTitle";
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.tableLayoutPanel2);
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
            this.tableLayoutPanel2.Controls.Add(this.panel3, 1, 0);
            this.tableLayoutPanel2.Controls.Add(this.panel4, 1, 1);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.labelStepTitle);
            resources.ApplyResources(this.panel3, "panel3");
            this.panel3.Name = "panel3";
            // 
            // labelStepTitle
            // 
            resources.ApplyResources(this.labelStepTitle, "labelStepTitle");
            this.labelStepTitle.Name = "labelStepTitle";
            // 
            // panel4
            // 
            this.panel4.Controls.Add(this.labelStepComment);
            resources.ApplyResources(this.panel4, "panel4");
            this.panel4.Name = "panel4";
            // 
            // labelStepComment
            // 
            resources.ApplyResources(this.labelStepComment, "labelStepComment");
            this.labelStepComment.Name = "labelStepComment";
            // 
            // scMiddle
            // 
            resources.ApplyResources(this.scMiddle, "scMiddle");
            this.scMiddle.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.scMiddle.Name = "scMiddle";
            this.scMiddle.Panel1.Controls.Add(this.scCenter);
            this.scMiddle.Panel2.Controls.Add(this.panelBottom);
            this.scMiddle.TabStop = false;
            // 
            // scCenter
            // 
            resources.ApplyResources(this.scCenter, "scCenter");
            this.scCenter.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.scCenter.Name = "scCenter";
            this.scCenter.Panel1.BackColor = System.Drawing.SystemColors.Control;
            this.scCenter.Panel1.Controls.Add(this.panelProgressSide);
            this.scCenter.Panel2.BackColor = System.Drawing.SystemColors.Control;
            this.scCenter.TabStop = false;
            // 
            // panelProgressSide
            // 
            this.panelProgressSide.Controls.Add(this.btmSideNorm);
            this.panelProgressSide.Controls.Add(this.btmSideNormActive);
            resources.ApplyResources(this.panelProgressSide, "panelProgressSide");
            this.panelProgressSide.Name = "panelProgressSide";
            // 
            // btmSideNorm
            // 
            resources.ApplyResources(this.btmSideNorm, "btmSideNorm");
            this.btmSideNorm.FlatAppearance.BorderSize = 0;
            this.btmSideNorm.Image = global::Melvato.Gui.Properties.Resources.NoActivePhase;
            this.btmSideNorm.Name = "btmSideNorm";
            this.btmSideNorm.TabStop = false;
            this.btmSideNorm.UseVisualStyleBackColor = true;
            this.btmSideNorm.Click += new System.EventHandler(this.btmSideNorm_Click);
            // 
            // btmSideNormActive
            // 
            resources.ApplyResources(this.btmSideNormActive, "btmSideNormActive");
            this.btmSideNormActive.FlatAppearance.BorderSize = 0;
            this.btmSideNormActive.Image = global::Melvato.Gui.Properties.Resources.ActivePhase;
            this.btmSideNormActive.Name = "btmSideNormActive";
            this.btmSideNormActive.TabStop = false;
            this.btmSideNormActive.UseVisualStyleBackColor = true;
            // 
            // panelBottom
            // 
            this.panelBottom.BackColor = System.Drawing.SystemColors.Control;
            this.panelBottom.Controls.Add(this.btmCancel);
            this.panelBottom.Controls.Add(this.btmFinish);
            this.panelBottom.Controls.Add(this.btmProcessing);
            this.panelBottom.Controls.Add(this.btmNext);
            this.panelBottom.Controls.Add(this.btmPrev);
            resources.ApplyResources(this.panelBottom, "panelBottom");
            this.panelBottom.Name = "panelBottom";
            // 
            // btmCancel
            // 
            resources.ApplyResources(this.btmCancel, "btmCancel");
            this.btmCancel.Name = "btmCancel";
            this.btmCancel.UseVisualStyleBackColor = true;
            this.btmCancel.Click += new System.EventHandler(this.btmCancel_Click);
            // 
            // btmFinish
            // 
            this.btmFinish.Image = global::Melvato.Gui.Properties.Resources.Complete;
            resources.ApplyResources(this.btmFinish, "btmFinish");
            this.btmFinish.Name = "btmFinish";
            this.btmFinish.UseVisualStyleBackColor = true;
            this.btmFinish.Click += new System.EventHandler(this.btmFinish_Click);
            // 
            // btmProcessing
            // 
            this.btmProcessing.Image = global::Melvato.Gui.Properties.Resources.Run;
            resources.ApplyResources(this.btmProcessing, "btmProcessing");
            this.btmProcessing.Name = "btmProcessing";
            this.btmProcessing.UseVisualStyleBackColor = true;
            this.btmProcessing.Click += new System.EventHandler(this.btmProcessing_Click);
            // 
            // btmNext
            // 
            this.btmNext.Image = global::Melvato.Gui.Properties.Resources.Button_Next;
            resources.ApplyResources(this.btmNext, "btmNext");
            this.btmNext.Name = "btmNext";
            this.btmNext.UseVisualStyleBackColor = true;
            this.btmNext.Click += new System.EventHandler(this.btmNext_Click);
            // 
            // btmPrev
            // 
            this.btmPrev.Image = global::Melvato.Gui.Properties.Resources.Button_Back;
            resources.ApplyResources(this.btmPrev, "btmPrev");
            this.btmPrev.Name = "btmPrev";
            this.btmPrev.UseVisualStyleBackColor = true;
            this.btmPrev.Click += new System.EventHandler(this.btmPrev_Click);
            // 
            // NgWizardDialog
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.AutoScaling = true;
            this.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.scBase);
            this.Name = "NgWizardDialog";
            this.ShowIcon = false;
            this.Load += new System.EventHandler(this.NgWizardDialog_Load);
            this.Shown += new System.EventHandler(this.NgWizardDialog_Shown);
            this.scBase.Panel1.ResumeLayout(false);
            this.scBase.Panel2.ResumeLayout(false);
            this.scBase.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.tableLayoutPanel2.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.panel3.PerformLayout();
            this.panel4.ResumeLayout(false);
            this.panel4.PerformLayout();
            this.scMiddle.Panel1.ResumeLayout(false);
            this.scMiddle.Panel2.ResumeLayout(false);
            this.scMiddle.ResumeLayout(false);
            this.scCenter.Panel1.ResumeLayout(false);
            this.scCenter.ResumeLayout(false);
            this.panelProgressSide.ResumeLayout(false);
            this.panelProgressSide.PerformLayout();
            this.panelBottom.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
