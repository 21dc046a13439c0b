/*
 * Coordinates a Windows Forms wizard: callers register an ordered list of setup panels, then
 * either show them in a modal dialog through RunWizard or validate them and run the processing
 * step with no dialog through RunProcessing. Before RunWizard shows the dialog, it appends
 * built-in confirmation, processing and completion panels according to the Is* flags. The dialog
 * then walks the list with GetNextSetupPanel and GetPreviousSetupPanel, which track the current
 * panel by name. Layout settings stay in properties until RunWizard copies them onto the dialog.
 * The Processing object is rewired to the current processing panel, dialog and manager on every
 * access.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Melvato.Common;

namespace Melvato.Gui.WizardDialog
{
    /// <summary>
    /// ウィザードマネージャークラス
    /// </summary>
    public class NgWizardManager : NcObject, IDisposable
    {
        /// <summary>実行モード</summary>
        public enum RunMode
        {
            /// <summary>ダイアログモード</summary>
            DialogMode = 0,
            /// <summary>サイレントモード(非対応)</summary>
            SilentMode = 1,
        }

        /// <summary>ウィザード実行結果</summary>
        public enum WizardResult
        {
            /// <summary>キャンセル</summary>
            Cancel = 0,
            /// <summary>完了(プロセス成功)</summary>
            Complete = 1,
            /// <summary>エラー(プロセス失敗)</summary>
            Error = 2,
        }
        /// <summary>ウィザード設定の現在のパネル</summary>
        private NgWizardSetupPanel currentSetupPanel;
        /// <summary>ウィンドウのタイトル</summary>
        private string wizardWindowTitle;
        /// <summary>ウィンドウ内タイトル</summary>
        private string wizardTitle;
        /// <summary>ウィザードプロセスクラス</summary>
        private NgWizardProcessing wzdProcessing;
        /// <summary>ウィザードダイアログクラス</summary>
        private NgWizardDialog wzdDialog;
        /// <summary>サマリーテキストリスト</summary>
        private List<string> summaryTextList;
        /// <summary>プロセスプログレスパネルをスキップ状態</summary>
        private bool skipProcessingPanel;

        /// <summary>ウィザードダイアログ</summary>
        public NgWizardDialog WzdDialog {
            // Null until RunWizard creates the dialog; the panel insert and remove methods and
            // DoCancelDialog check for null before touching it.
            get { return wzdDialog; }
            set { wzdDialog = value; }
        }

        /// <summary>
        /// ウィザードのオーナーウィンドウ
        /// </summary>
        public Form Owner { get; set; } 

        /// <summary>
        /// プロセス開始ボタンに表示するテキスト<br/>
        /// 設定しない場合は既定値( "開始" )が使用されます
        /// </summary>
        public string BtnProcessingLabel { get; set; }

        /// <summary>
        /// 完了ボタンまたは終了ボタンに表示するテキスト<br/>
        /// 設定しない場合は既定値( "完了" )が使用されます
        /// </summary>
        public string BtnFinishLabel { get; set; }

        /// <summary>
        /// ウィザードウィンドウの表示位置<br/>
        /// 設定しない場合は既定値( CenterScreen )が使用されます
        /// </summary>
        public FormStartPosition StartPosition { get; set; }

        /// <summary>
        /// プロセス開始を示すパネルをスキップする状態
        /// </summary>
        public bool SkipProcessingPanel {
            get { return skipProcessingPanel; }
            // Setting this also sets IsProcessing to the opposite value, so setting skip to true
            // stops RunWizard from appending a WsProcessingPanel. Setting IsProcessing later
            // overrides that effect.
            set {
                skipProcessingPanel = value;
                IsProcessing = !value;
            }
        }

        /// <summary>
        /// ウィザード設定パネルリスト
        /// </summary>
        private List<NgWizardSetupPanel> wzdSetupPanelList = new List<NgWizardSetupPanel>();

        /// <summary>
        /// コンストラクター
        /// </summary>
        public NgWizardManager()
        {
            // Every flag, size and position gets its default here, so a manager that is never
            // configured still shows all optional panels, centred and resizable.
            SetDefaults();
        }

        /// <summary>
        /// コンストラクター<br/>
        /// ※このコンストラクターは古い形式です<br/>
        /// 親フォームをコンストラクター時点で引き渡す必要はありません<br/>
        /// ウィザード呼び出し時の親フォーム指定が優先されます
        /// </summary>
        /// <param name="parent">親フォーム</param>
        [Obsolete("このコンストラクタは古い形式です。親フォームをコンストラクタ時点で引き渡す必要はありません。ウィザード呼び出し時の親フォーム指定が優先されます。")]
        public NgWizardManager(Form parent) : this()
        {
            // Runs after the parameterless constructor, so defaults are already set; RunWizard
            // overwrites Owner with its own argument, even when that argument is null.
            Owner = parent;
        }

        /// <summary>
        /// 既定値での初期化<br/>
        /// 使用者が明示的に状態を変更するまでは既定値が使われます<br/>
        /// </summary>
        private void SetDefaults()
        {
            // Owner is reset here before the constructor with a parent assigns it, so the order of
            // these two constructors matters.
            Owner = null;                                 // ランチャーオーナー　※既定値はnull(ほかウンドウと見なさない)

            // The three panel flags below are read only by RunWizard, when it appends the built-in
            // panels.
            IsSideSubTitlePanel = true;                   // サイドパネル表示
            IsCompletionPanel = true;                     // 完了パネル表示
            IsConfirmationPanel = true;                   // 設定確認パネル表示
            // SkipProcessingPanel's setter also writes this flag, so whichever of the two is set
            // last decides.
            IsProcessing = true;                          // プロセス開始パネル表示

            EnableAltF4S = false;                         // [Alt + F4]キー抑止
            IsTopWindow = false;                          // 他ウィンドウより上にはならない
            // A zero width or height means "not specified", because RunWizard copies a size only
            // when both parts are greater than zero.
            WindowSize = new Size(0, 0);                  // 大きさ指定なし
            MinimumWindowSize = new Size(0, 0);           // 最小値指定なし
            MaximumWindowSize = new Size(0, 0);           // 最大値指定なし
            IsChangeWindowsSize = true;                   // 大きさ変更可能
            EnabelCancelBtn = true;                       // キャンセルボタン有効
            StartPosition = FormStartPosition.CenterScreen; // 位置は中央
        }

        /// <summary>
        /// ウィザードのタイトル画像を取得および設定します<br/>
        /// 未指定時　： 既定値(ウィザード背景画像)
        /// </summary>
        public Image TitleImage { get; set; }

        /// <summary>
        /// ウィザードの稼働モードを取得<br/> 
        /// ※RunWizard()メソッドが呼ばれた時点でモードが確定します<br/>
        /// DialogMode ： RunWizard()メソッドがダイアログ表示で呼ばれた
        /// SilentMode ： RunWizard()メソッドがサイレント稼働で呼ばれた
        /// </summary>
        public RunMode WizardRunMode { get; internal set; }

        /// <summary>
        /// ウィザードが他のウィンドウより上に表示されるか<br/>
        /// 未指定時　： 既定値(false)
        /// </summary>
        public bool IsTopWindow { get; set; }

        /// <summary>
        /// ウィザードウィンドウの最小サイズ<br/>
        /// 未指定時　： 制限なし
        /// </summary>
        public Size MinimumWindowSize { get; set; }

        /// <summary>
        /// ウィザードウィンドウの最大サイズ<br/>
        /// 未指定時　： 制限なし
        /// </summary>
        public Size MaximumWindowSize { get; set; }

        /// <summary>
        /// ウィザードウィンドウのサイズ<br/>
        /// 未指定時　： 既定値(フォームデザイナ値)
        /// </summary>
        public Size WindowSize { get; set; }

        /// <summary>
        /// ウィザードウィンドウの大きさ変更可、不可指定<br/>
        /// true ： 大きさ変更可
        /// false： 大きさ変更不可
        /// 未指定時　：　true(大きさ変更可)
        /// </summary>
        public bool IsChangeWindowsSize { get; set; }

        /// <summary>
        /// ウィザードのキャンセルボタンを押したときの動作指定<br/>
        /// true ： ウィザード終了後にキャンセルを通知<br/>
        /// false：［保留］
        /// </summary>
        public bool EnabelCancelBtn { get; set; }

        /// <summary>
        /// ウィザードのプロセスクラスを取得<br/>
        /// ウィザードで親クラスから取得したり子クラスで設定される<br/>
        /// プロセス実行クラス
        /// </summary>
        public NgWizardProcessing Processing {
            get {
                // Created lazily on first access, so RunProcessing works without ever setting a
                // processing object.
                if (wzdProcessing == null) {    // 未設定なら新規作成
                    wzdProcessing = new NgWizardProcessing();
                }
                // ウィザードマネージャー→プロセスインスタンスへアクセスする際の上書き時、
                // 既にプロセス進行パネルは取得しているので、プロセスインスタンスに対してプロセス進行パネルのプロパティを更新するように
                wzdProcessing.SetProcessingPanel((WsProcessingPanel)GetSetupPanel("ProcessingPanel"));
                wzdProcessing.SetWizardDialog(wzdDialog);
                wzdProcessing.SetWizardManager(this);
                return wzdProcessing;
            }
            set { wzdProcessing = value; }
        }

        /// <summary>
        /// ウィザードのウィンドウタイトルを取得<br/>
        /// ※戻り値を""とあわせて「null」で判定しないでください<br/>
        /// ※「nullもしくは「なし」」で判定してください
        /// </summary>
        public string WizardWindowTitle {
            // Converts a stored null to "", so readers never get null from this property.
            get {                                       // ウィンドウタイトルを取得
                if (wizardWindowTitle == null) {
                    return "";                          // nullから""に差し替えて返戻
                }
                return wizardWindowTitle;
            }
            set { wizardWindowTitle = value; }          // ウィンドウタイトルを設定
        }

        /// <summary>
        /// ウィザードのウィンドウ内タイトルを取得<br/>
        /// ※戻り値を""とあわせて「null」で判定しないでください<br/>
        /// ※「nullもしくは「なし」」で判定してください
        /// </summary>
        public string WizardTitle {
            get {                                       // ウィンドウ内タイトルを取得
                if (wizardTitle == null) {
                    return "";                          // nullから""に差し替えて返戻
                }
                return wizardTitle;
            }
            set { wizardTitle = value; }                // ウィンドウ内タイトルを設定
        }

        /// <summary>
        /// [Alt + F4]キーの「通知する」「抑止する」指定を取得または設定
        /// </summary>
        public bool EnableAltF4S { get; set; }

        /// <summary>
        /// サイドサイトルパネルを表示するか<br/>
        /// 未指定時　： 既定値( true (表示))
        /// </summary>
        public bool IsSideSubTitlePanel { get; set; }

        /// <summary>
        /// 設定確認パネルを表示するか<br/>
        /// 未指定時　： 既定値( true (表示))
        /// </summary>
        public bool IsConfirmationPanel { get; set; }

        /// <summary>
        /// 完了パネルを表示するか<br/>
        /// 未指定時　： 既定値( true (表示))
        /// </summary>
        public bool IsCompletionPanel { get; set; }

        /// <summary>
        /// プロセス開始パネルを表示するか<br/>
        /// 未指定時　： 既定値( true (表示))
        /// </summary>
        public bool IsProcessing { get; set; }

        /// <summary>
        /// サマリーテキストを追加
        /// </summary>
        /// <param name="m">追加するサマリーテキスト</param>
        public void AddSummaryText(string m)
        {
            // The list is created on the first add, so GetSummaryText can tell "never added" from
            // "added" without an empty list existing beforehand.
            if (summaryTextList == null) {                  // サマリーテキスト未初期化
                summaryTextList = new List<string>();       // リスト初期化
            }
            summaryTextList.Add(m);                         // 設定
        }

        /// <summary>
        /// サマリーテキストを追加
        /// </summary>
        /// <param name="fmt">追加するサマリーテキストのフォーマット</param>
        /// <param name="args">追加するサマリーテキストの引数</param>
        public void AddSummaryText(string fmt, params object[] args)
        {
            if (summaryTextList == null) {                  // サマリーテキスト未初期化
                summaryTextList = new List<string>();       // リスト初期化
            }
            // string.Format runs here at add time, so a format string that does not match args
            // throws at this call, not when the summary is shown.
            summaryTextList.Add(string.Format(fmt, args));  // 設定
        }

        /// <summary>
        /// サマリーテキストを取得
        /// </summary>
        /// <returns>未設定時はnull</returns>
        public List<string> GetSummaryText()
        {
            // An empty list is reported as null just like an unset one, so callers need only a
            // null check. Otherwise the stored list itself is returned, and changes made by the
            // caller change the manager's summary.
            if (summaryTextList == null || summaryTextList.Count <= 0) {    // サマリーテキスト未設定時
                return null;                        // nullで返戻
            } else {
                return summaryTextList;             // 設定
            }
        }

        /// <summary>
        /// ウィザード設定パネルをウィザード設定パネルリストから削除
        /// </summary>
        /// <param name="wpname">削除するウィザード設定パネルのパネル名</param>
        public void RemoveSetupPanel(string wpname)
        {
            var mb = MethodBase.GetCurrentMethod();
            // The name is matched case-insensitively, and only the first matching panel is
            // removed.
            int idx = GetSetupPanelIndex(wpname);
            if (idx < 0) {                                                  // 設定パネルがなければ
                NcLogger.Warning(mb, "存在しないパネル名({0})をウィザード設定パネルリストから削除しようとしています。", wpname);
            } else {                                                        // 設定パネルが有れば
                wzdSetupPanelList.RemoveAt(idx);                            // 設定パネルリストから削除
            }
            // The side panel is rebuilt even when nothing was removed; once the dialog exists, the
            // visible panel list is kept in step with wzdSetupPanelList.
            if (wzdDialog == null) {                                        // ダイアログ未作成なら関与はしない
                return;
            }
            wzdDialog.ReconstructionSidePanel();
        }

        /// <summary>
        /// PanelNameに指定された名の(ウィザード設定パネルの次の)1つを<br/>
        ///　ウィザード設定パネルリストから削除
        /// </summary>
        /// <param name="baseWpname">ウィザード設定パネルのパネル名</param>
        /// <returns>削除したウィザード設定パネルクラスを返戻</returns>
        public NgWizardSetupPanel RemoveNextSetupPanel(string baseWpname)
        {
            var mb = MethodBase.GetCurrentMethod();
            // delIdx is worked out before the check for -1; with a missing base name the method
            // returns before delIdx is used.
            int baseIdx = GetSetupPanelIndex(baseWpname);               // ウィザード設定パネルのインデックスを取得
            int delIdx = baseIdx + 1;                                   // 削除するのはベースの設定パネルの次のパネル
            if (baseIdx < 0) {                                          // 設定パネルがなければ
                NcLogger.Warning(mb, "存在しないパネル名({0})の次のウィザード設定パネルを削除しようとしています。", baseWpname);
                return null;
            }
            // Example: with panels [A, B] and base "B", baseIdx is 1 and delIdx is 2; Count 2 <=
            // 2, so a warning is logged and null is returned.
            if(wzdSetupPanelList.Count <= delIdx) {                     // リストの要素が無ければ
                NcLogger.Warning(mb, "パネル名({0})の次のウィザード設定パネルは存在しません。", baseWpname);
                return null;
            }
            // Unlike RemoveSetupPanel, this does not rebuild the dialog's side panel, and the
            // removed panel is returned to the caller without being disposed.
            NgWizardSetupPanel p = wzdSetupPanelList[delIdx];           // 退避
            wzdSetupPanelList.RemoveAt(delIdx);                         // 設定パネルリストから削除
            return p;                                                   // 削除した設定パネルを返戻
        }

        /// <summary>
        /// ウィザード設定パネルを登録しているかチェック
        /// </summary>
        /// <param name="wpname">チェックするウィザード設定パネルのパネル名</param>
        /// <returns>true : 追加済み。 false : 未追加</returns>
        public bool HasSetupPanel(string wpname)
        {
            var mb = MethodBase.GetCurrentMethod();
            int idx = GetSetupPanelIndex(wpname);
            return 0 <= idx;
        }

        /// <summary>
        /// ウィザード設定パネルをウィザード設定パネルリストの最後に追加
        /// </summary>
        /// <param name="wspanel">追加するウィザード設定パネル</param>
        public void AddSetupPanel(NgWizardSetupPanel wspanel)
        {
            // A null name makes InsertSetupPanel append, so this also sets the panel's manager
            // reference and rebuilds the side panel once the dialog exists.
            InsertSetupPanel(null, wspanel);                            // 最後に追加
        }

        /// <summary>
        /// ウィザード設定パネルをウィザード設定パネルリストの最初に追加
        /// </summary>
        /// <param name="wspanel">挿入するウィザード設定パネル</param>
        public void InsertSetupPanelFirst(NgWizardSetupPanel wspanel)
        {
            var mb = MethodBase.GetCurrentMethod();
            // Every insert path sets the back-reference so panels can reach the manager; unlike
            // InsertSetupPanel, this does not rebuild the side panel.
            wspanel.WizardManager = this;                               // ウィザードマネージャ参照
            wzdSetupPanelList.Insert(0, wspanel);                       // ウィザード設定パネルリストの最初に挿入
        }

        /// <summary>
        /// ウィザード設定パネルを、wpnameに指定された名の次に挿入
        /// </summary>
        /// <param name="wpname">挿入する直前にあるウィザード設定パネルのパネル名</param>
        /// <param name="wspanel">挿入するウィザード設定パネル</param>
        public void InsertSetupPanel(string wpname, NgWizardSetupPanel wspanel)
        {
            var mb = MethodBase.GetCurrentMethod();
            wspanel.WizardManager = this;                               // ウィザードマネージャ参照
            // A null name is the "append" signal used by AddSetupPanel, not an error.
            if (wpname == null) {                                       // 挿入位置の指名がなければ
                wzdSetupPanelList.Add(wspanel);                         // 最後に追加
            } else {
                int i = GetSetupPanelIndex(wpname);                     // 挿入部分を取得
                if (i < 0) {                                            // 挿入部分が無い場合
                    NcLogger.Warning(mb, "存在しないパネル名({0})の位置にウィザード設定パネルを挿入しようとしています。最後に追加しました。", wpname);
                    wzdSetupPanelList.Add(wspanel);                     // 最後に追加
                } else {
                    // Example: with [A, B, C] and wpname "b", the case-insensitive match gives
                    // index 1 and the panel goes in at 2, giving [A, B, X, C].
                    wzdSetupPanelList.Insert(i + 1, wspanel);           // 指定位置の次に挿入
                }
            }
            // Panels added before RunWizard need no rebuild, because the dialog reads the list
            // when it is created.
            if (wzdDialog == null) {                                    // ダイアログ未作成なら関与はしない
                return;
            }
            wzdDialog.ReconstructionSidePanel();
        }


        /// <summary>
        /// パネル名に設定されているウィザード設定パネルのウィザード設定パネルリストインデックスを取得<br/>
        /// インデックスは0からです 見つからない場合は-1
        /// </summary>
        /// <param name="wpname">パネル名</param>
        /// <returns>-1は失敗</returns>
        private int GetSetupPanelIndex(string wpname)
        {
            // A linear scan that returns the first match, so with duplicate names (compared
            // case-insensitively) all lookups and navigation resolve to the earliest panel.
            for (int i = 0; i < wzdSetupPanelList.Count; i++) {         // 設定パネルの数だけ繰り返し
                // A null wpname compares unequal to every name, so the result is -1; a panel whose
                // PanelName is null would throw here.
                if (wzdSetupPanelList[i].PanelName.Equals(wpname, StringComparison.OrdinalIgnoreCase) == true) {   // パネル名チェック
                    return i;
                }
            }
            return -1;
        }
        
        /// <summary>
        /// 全てのウィザード設定パネルリストを取得
        /// </summary>
        /// <returns>ウィザード設定パネルクラスのリスト</returns>
        public List<NgWizardSetupPanel> GetAllSetupPanelList()
        {
            return wzdSetupPanelList;
        }

        /// <summary>
        /// パネル種別が「完了」「不明」「プロセス」「設定」のウィザード設定パネルリストを取得
        /// </summary>
        /// <returns>ウィザード設定パネルクラスのリスト</returns>
        public List<NgWizardSetupPanel> GetSetupPanelListOfDisplayPanels()
        {
            List<NgWizardSetupPanel> retList = new List<NgWizardSetupPanel>();      // 返戻用
            // Keeps list order and drops every kind other than the four listed, such as
            // NoPanelSetup.
            foreach(var p in wzdSetupPanelList) {
                if(p.Kind != NgWizardSetupPanel.PanelKind.Completion &&
                    p.Kind != NgWizardSetupPanel.PanelKind.Unknown &&
                    p.Kind != NgWizardSetupPanel.PanelKind.Processing &&
                    p.Kind != NgWizardSetupPanel.PanelKind.Setup) {
                    continue;
                }
                retList.Add(p);
            }
            return retList;
        }

        /// <summary>
        /// ウィザード設定パネルリストから、パネル名で指定された属性内容の<br/>
        /// ウィザード設定パネルクラスを取得
        /// </summary>
        /// <param name="wpname">取得したいウィザード設定パネルの属性パネル名</param>
        /// <returns>見つからないときは null</returns>
        public NgWizardSetupPanel GetSetupPanel(string wpname)
        {
            int i = GetSetupPanelIndex(wpname);
            if (i < 0) {
                return null;            // 見つからない
            }
            return wzdSetupPanelList[i];// 見つかった設定パネルを取得
        }

        /// <summary>
        /// ウィザード設定パネルリストの次の１つを取得
        /// </summary>
        /// <returns>最後の場合はnull</returns>
        public NgWizardSetupPanel GetNextSetupPanel()
        {
            // Checked first, so the end of the list returns null and currentSetupPanel is left
            // unchanged.
            if(HasNextSetupPanel() == false) {
                return null;
            }
            // On the first call the first list entry is taken as is; the NoPanelSetup skip below
            // applies only to later steps. The list must not be empty, because HasNextSetupPanel
            // reports true while nothing is current.
            if (currentSetupPanel == null) {    // 初期化直後なら
                currentSetupPanel = wzdSetupPanelList[0];   // まずは最初のパネルを取得
            } else {
                // The current position is found again by name, so the step goes from the first
                // panel with that name.
                currentSetupPanel = wzdSetupPanelList[GetSetupPanelIndex(currentSetupPanel.PanelName) + 1]; // 指定パネルの次を取得
                // Panels of kind NoPanelSetup stay in the list but are stepped over by calling
                // this method again, which starts from the skipped panel's position.
                if(currentSetupPanel.Kind == NgWizardSetupPanel.PanelKind.NoPanelSetup) {                // ウィザードには現れないパネルの場合
                    return GetNextSetupPanel();                                         // さらに１つ進める
                }
            }
            return currentSetupPanel;
        }

        /// <summary>
        /// ウィザード設定パネルリストの前の１つを取得
        /// </summary>
        /// <returns> 無い場合はnull</returns>
        public NgWizardSetupPanel GetPreviousSetupPanel()
        {
            // While no panel is current, HasPrevSetupPanel returns false, so a backward step
            // before any forward step returns null.
            if (HasPrevSetupPanel() == false) {
                return null;
            }
            if (currentSetupPanel == null) {    // 初期化直後なら
                currentSetupPanel = wzdSetupPanelList[0];   // まずは最初のパネルを取得
            } else {
                // Example: if the current panel is at index 2 and index 1 is NoPanelSetup,
                // currentSetupPanel becomes index 1 and the recursive call moves on to index 0.
                currentSetupPanel = wzdSetupPanelList[GetSetupPanelIndex(currentSetupPanel.PanelName) -1 ]; // 指定パネルの前(-1)を取得
                if (currentSetupPanel.Kind == NgWizardSetupPanel.PanelKind.NoPanelSetup) {                // ウィザードには現れないパネルの場合
                    return GetPreviousSetupPanel();                                                     // さらに１つ戻す
                }
            }
            return currentSetupPanel;
        }

        /// <summary>
        /// 処理中の設定ウィザードパネルクラスの次の設定ウィザードパネルがあるかを確認
        /// </summary>
        /// <returns>true ： 次ウィザードパネルがある  false ： 無い</returns>
        public bool HasNextSetupPanel()
        {
            // Before the first step the answer is true without looking at the list, which is why
            // GetNextSetupPanel can index [0] directly.
            if (currentSetupPanel == null) {    // 初期化直後なら
                return true;                    // 必ずある
            }
            // If the current panel has since been removed, the lookup gives -1 and i becomes 0, so
            // the next step lands on the first panel.
            int i = GetSetupPanelIndex(currentSetupPanel.PanelName) + 1;        // 処理中ウィザードの次のインデックスを取得
            return (wzdSetupPanelList.Count > i);                               // インデックスよりカウントが大きいときがあること
        }

        /// <summary>
        /// 処理中の設定ウィザードパネルクラスの前の設定ウィザードパネルがあるかを確認
        /// </summary>
        /// <returns>true ： 前ウィザードパネルがある  false ： 無い</returns>
        public bool HasPrevSetupPanel()
        {
            // With no current panel there is nothing to go back to; this also makes the null
            // branch in GetPreviousSetupPanel unreachable through that method.
            if (currentSetupPanel == null) {    // 初期化直後なら
                return false;                   // その前はない
            }
            int i = GetSetupPanelIndex(currentSetupPanel.PanelName) - 1;        // 処理中ウィザードの前のインデックスを取得
            return (0 <= i);                                 // インデックスが0以上であること
        }

        /// <summary>
        /// ダイアログのキャンセルメソッドを外部から呼ばれたときの<br/>
        /// 挙動呼び出し
        /// </summary>
        internal void DoCancelDialog()
        {
            // Calls made before RunWizard, or after Dispose has cleared the dialog, do nothing.
            if (wzdDialog != null) { // ダイアログ未作成なら呼ばない
                wzdDialog.DoCancel();
            }
        }



        /// <summary>
        /// ウィザードダイアログ表示
        /// </summary>
        public WizardResult RunWizard()
        {
            return RunWizard((Form)null);
        }

        /// <summary>
        /// ウィザードダイアログ表示
        /// </summary>
        public WizardResult RunWizard(Form owner)
        {
            // The mode is fixed here for the whole run; nothing in this class sets SilentMode,
            // which RunProcessingBody passes only as an argument.
            WizardRunMode = RunMode.DialogMode;     // ダイアログで実行
            // The built-in panels are appended after all user panels, in the order confirmation,
            // processing, completion, and AddSetupPanel sets their manager reference.
            if (IsConfirmationPanel == true) {      // 設定確認パネル表示指定時
                AddSetupPanel(new WsConfirmationPanel());   // ウィザードパネルに追加
            }
            if (IsProcessing == true) {             // プロセス開始パネル指定時
                AddSetupPanel(new WsProcessingPanel());     // ウィザードパネルに追加
            }
            if (IsCompletionPanel == true) {        // 完了パネル表示指定時
                AddSetupPanel(new WsCompletionPanel());     // ウィザードパネルに追加
            }

            // The call-time owner replaces any owner given to the constructor, including when it
            // is null.
            Owner = owner;

            // The dialog is built after the panel list is complete, so it starts with the whole
            // list and the insert methods need not rebuild its side panel before this point.
            wzdDialog = new NgWizardDialog(this);   // ウィザードダイアロククラスの初期化＆呼出し

            if (TitleImage != null) {               // ウィザードのタイトル画像指定時
                wzdDialog.SetTitleImage(TitleImage);    // 設定
            }
            // Wizard information is set before the first panel is selected.
            wzdDialog.SetupWizardInformation();     // ウィザード情報を設定
            // This is the first navigation step, so the first panel in the list is shown.
            wzdDialog.SelectSetupPanel(GetNextSetupPanel());    // ウィザード設定パネルをセット
            wzdDialog.StartPosition = this.StartPosition;   // フォームの起動時位置
            if (!string.IsNullOrEmpty(BtnProcessingLabel)) {
                wzdDialog.SetBtmProcessingLabel(BtnProcessingLabel);
                var mb = MethodBase.GetCurrentMethod();
                NcLogger.Debug(mb, "btmProcessingのラベルを={0}に変更", this.BtnProcessingLabel);
            }
            if (!string.IsNullOrEmpty(BtnFinishLabel)) {
                wzdDialog.SeBtmFinishLabel(BtnFinishLabel);
                var mb = MethodBase.GetCurrentMethod();
                NcLogger.Debug(mb, "btmFinishLのラベルを={0}に変更", this.BtnFinishLabel);
            }
            // Passes the field directly; any IsProcessing value set after SkipProcessingPanel has
            // already decided whether a processing panel was appended.
            wzdDialog.SkipProcessingPanel = skipProcessingPanel;

            wzdDialog.TopMost = this.IsTopWindow;           // TopMostをIsTopWindowにあわせる
            // A size is applied only when both parts are greater than zero: Size(800, 0) is
            // ignored and the designer size stays.
            if (0 < WindowSize.Width) {                     // ウィザードのサイズ指定がある場合
                if (0 < WindowSize.Height) {                // 幅と高さのどちらにも数値がある場合
                    wzdDialog.Size = this.WindowSize;       // 設定してあるサイズに変更
                }
            }
            if (0 < MinimumWindowSize.Width) {              // ウィザードの最小サイズ指定がある場合
                if (0 < MinimumWindowSize.Height) {         // 幅と高さのどちらにも数値がある場合
                    wzdDialog.MinimumSize = this.MinimumWindowSize;     // 設定してある最小値に変更
                }
            }
            if (0 < MaximumWindowSize.Width) {              // ウィザードの最大サイズ指定がある場合
                if (0 < MaximumWindowSize.Height) {         // 幅と高さのどちらにも数値がある場合
                    wzdDialog.MaximumSize = this.MaximumWindowSize;     // 設定してある最大値に変更
                }
            }
            // FixedSingle stops resizing by border, and the maximize box is disabled as well,
            // because maximizing would still change the size.
            if (IsChangeWindowsSize == true) {              // 大きさ変更可
                wzdDialog.FormBorderStyle = FormBorderStyle.Sizable;    // 大きさ変更可能に
            } else {                                        // 大きさ変更不可
                wzdDialog.FormBorderStyle = FormBorderStyle.FixedSingle;// 大きさ変更不可能に
                wzdDialog.MaximizeBox = false;              // フォームのメニューバーの[最大化]ボタンを無効
            }
            // ShowDialog blocks until the dialog closes; a null owner uses the overload without an
            // owner.
            if (owner == null) {
                wzdDialog.ShowDialog();
            } else {
                wzdDialog.ShowDialog(owner);
            }
            // The result comes from the dialog after it has closed; the dialog object stays
            // referenced until Dispose.
            return wzdDialog.Result;                        // 実行結果を返す
        }

        /// <summary>
        /// ウィザードプロセス呼び出し　※ダイアログを呼ばない！
        /// </summary>
        /// <param name="parameters">指定パラメータ</param>
        public WizardResult RunProcessing(Dictionary<string, object> parameters)
        {
            var mb = MethodBase.GetCurrentMethod();
            // The Processing getter creates and rewires the object first; wzdDialog is null here
            // unless RunWizard ran earlier.
            Processing.Parameters = parameters;
            var execList = new List<string>();                          // 実行実績記録用
            // All panels must pass silent validation before any processing starts; one failure
            // ends the call with Error, and nothing is processed.
            if (RunProcessingBody(execList) < 0) {                      // エラー時
                NcLogger.Error(mb, "RunProcessing() Error.");
                return WizardResult.Error;
            }
            this.Processing.DoProcessing();                             // プロセス呼び出し ※処理はパネル毎のパネルが担当
            // Any result other than NormalityEnd or Cancel is reported as Error.
            if (Processing.Result == NgWizardProcessing.ProcessResult.NormalityEnd) {      // プロセス正常終了
                return WizardResult.Complete;                           // 戻り値は「完了」
            } else if (Processing.Result == NgWizardProcessing.ProcessResult.Cancel) {     // プロセスキャンセル終了
                return WizardResult.Cancel;                             // 戻り値は「キャンセル」
            } else {
                return WizardResult.Error;                              // 戻り値は「エラー」
            }
        }

        /// <summary>
        /// 各ウィザード設定パネルパネルのValidateSetupParameter(バリデート処理)を呼び出しでパネルのバリデートを行う<br/>
        /// ※パネルの性質上サイレントモードで動かないパネルだった場合に失敗する可能性があります
        /// </summary>
        /// <param name="executedPanel">実行実績を格納するリスト</param>
        /// <returns>エラー時は-1  次の呼び出しがないなら0。他の場合ならこのメソッドを再帰呼び出しして結果を返戻</returns>
        private int RunProcessingBody(List<string> executedPanel)
        {
            var mb = MethodBase.GetCurrentMethod();             // デバッグのためのメソッド情報
            // The panels are copied first because a List that changes during foreach throws
            // InvalidOperationException; the copy lets validation add panels to the manager
            // without breaking this loop.
            var arrayDest = new List<NgWizardSetupPanel>();     // 伝搬先を取得
            foreach(var p in GetAllSetupPanelList()) {          // 登録されているパネルの数だけ繰り返し
                arrayDest.Add(p);                               // 配列化
            }

            // The record holds names, so a name that was already validated is not validated again,
            // and a second panel with an identical name is treated as already done.
            foreach (var d in arrayDest) {                      // 登録されているパネルの数だけ繰り返し
                if(executedPanel.Contains(d.PanelName)== false) { // 実行されていないパネルのみ
                    if (d.ValidateSetupParameter(RunMode.SilentMode) == true) {         // サイレントモードでパネルのバリデート
                        executedPanel.Add(d.PanelName);         // パネルのバリデートが正常終了したら実行済みを記録
                    } else {
                        return -1;      // エラー終了
                    }
                }
            }
            // The live list is recounted, so panels added during the pass above are found and
            // validated by the recursive call.
            int i = 0;
            foreach (var p in GetAllSetupPanelList()) {             // 登録されているパネルの数だけ繰り返し
                if (executedPanel.Contains(p.PanelName) == false) { // 実行されていないパネルの数をカウント
                    i++;
                }
            }
            NcLogger.Trace(mb, "RunProcessingBody(): 残件数={0}", i);
            // Example: with [A, B], if validating A adds C, the copy held only A and B, the
            // recount gives 1, and the recursion validates only C before returning 0.
            if (0 < i) {
                return RunProcessingBody(executedPanel);    // 次を呼び出す
            } else {
                return 0;       // 呼び出しがないので、処理完結
            }
        }
        /// <summary>
        /// ウィザードパネル稼働内容のウィザードプロセスを表示してプロセス実行
        /// </summary>
        internal void DoProcessing()
        {
            // Goes through the Processing getter, so the processing panel, dialog and manager are
            // rewired just before the run.
            this.Processing.DoProcessingOnPanel();    // パネルに依存したプロセス実行
        }


        /// <summary>
        /// リソースの解放
        /// </summary>
        public void Dispose()
        {
            if (wzdSetupPanelList != null) {
                // Each panel gets its own cleanup and then Dispose, in that order.
                foreach(var d in GetAllSetupPanelList()) {      // 登録されているパネルの数だけ繰り返し
                    d.DisposeSetupPanel();
                    d.Dispose();
                }
                wzdSetupPanelList.Clear();                      // 設定パネルリストは削除(削除するパネル自体は、上記Disposeメソッド呼び出しにより削除実行)
                // Nulling the list makes a second Dispose skip this block, but every panel method
                // used after Dispose throws because the list is gone.
                wzdSetupPanelList = null;
            }
            if (wzdDialog != null) {
                wzdDialog.Dispose();
                wzdDialog = null;
            }
            if (summaryTextList != null) {
                summaryTextList.Clear();
                summaryTextList = null;
            }
            // The processing object is only released, not disposed; a later Processing access
            // creates a new one.
            wzdProcessing = null;
        }
    }
}
