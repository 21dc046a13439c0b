using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Melvato.Gui.WizardDialog
{
    /// <summary>
    /// ウィザードダイヤログ・セットアップ雛形クラス
    ///
    /// 【動き保証】
    /// コンストラクタ → InitializeSetupPanel() → ActivatedSetupPanel() → [作業利用者Panel] → ValidateSetupParameter() →
    /// オプションでDoProcessing() のワンセット。オプションとは、実行に移行する確認ダイアログであり、その
    /// 行き先処理して、Completion ダイアログとProcessing ダイアログが存在する。
    /// 
    /// </summary>
    public class NgWizardSetupPanel : UserControl, IEqualityComparer<NgWizardSetupPanel>, IEqualityComparer<string>
    {
        /// <summary>
        /// ウィザードダイヤログ・Next/Back移動方向
        /// </summary>
        public enum Direction
        {
            NextMove,               //< Next選択移動
            PreviousMove            //< Back選択移動
        }

        /// <summary>
        /// ウィザードダイヤログ・パネル種別
        /// </summary>
        public enum PanelKind
        {
            Confirmation,           //< 確認ダイアログパネル
            Processing,             //< 実行中ダイアログパネル
            Completion,             //< 実行完了ダイアログパネル
            Setup,                  //< セットアップパネル
            NoPanelSetup,           //< セットアップかつ、後続にパネルがない
            Unknown,                //< 不明
            Config = Confirmation,  //< 実行前の設定確認パネル
        }

        /// <summary>
        /// ウィザードダイヤログ・セットアップ完了状態
        /// </summary>
        public enum SetupStatusEnumeration
        {
            Internal,               //< 種別属性用なので、内部値
            Unestablished,          //< セットアップ未完了
            Completion,             //< セットアップ完了
            Incompletion,           //< 未完了（中断）
            None                    //< 設定なし（処理対象外）
        }

        /// <summary>
        /// 処理状態
        /// </summary>
        public enum ProcessStatusEnumeration
        {
            Internal,               //< 種別属性用なので、内部値
            DoNotRun,               //< 処理しない
            StillNotRunning,        //< 実行未実施
            CurrentlyRunning,       //< 実行中
            BeenRxecuted            //< 実行済
        }

        /// <summary>
        /// Summaryテキストエントリー
        /// </summary>
        private List<string>    summaryTextList;

        /// <summary>
        /// 部品コンテナ
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Defaults are assigned before InitializeSetupPanel is called so that a subclass override
        /// can replace them. The override runs from this base constructor, before the subclass
        /// constructor body, so the subclass's own controls do not exist yet.
        /// </summary>
        public NgWizardSetupPanel()
        {
            InitializeComponent();

            WizardTitle = null;
            SetupComment = null;
            SubtitleIcon = null;

            // Both counts start at 1, not 0, for a panel that never sets them.
            PracticeStepCount = 1;
            TotalTabstopCount = 1;

            Kind = PanelKind.Setup;
            SetupStatus = SetupStatusEnumeration.Unestablished;
            ProcessStatus = ProcessStatusEnumeration.StillNotRunning;

            // セットアップパネルの初期化
            InitializeSetupPanel();
        }

        /// <summary>
        /// パネル識別名
        /// </summary>
        public string   PanelName { get; set; }

        /// <summary>
        /// パネルの種別
        /// </summary>
        public PanelKind Kind { get; set; }

        /// <summary>
        /// ウィザードマネージャ
        /// </summary>
        public NgWizardManager WizardManager { get; set; }

        /// <summary>
        /// ウィザードの全工程数
        /// </summary>
        public int PracticeStepCount { get; set; }

        /// <summary>
        /// Wizardタイトル
        /// </summary>
        public string   WizardTitle { get; set; }

        /// <summary>
        /// セットアップパネルのイメージ
        /// </summary>
        public Image    SubtitleIcon { get; set; }

        /// <summary>
        /// セットアップパネル上段の説明文
        /// </summary>
        public string   SetupComment { get; set; }

        /// <summary>
        /// TABストップ個数（デザイナで手動設定する必要あり）
        /// </summary>
        public int TotalTabstopCount { get; set; }

        /// <summary>
        /// セットアップ状態フラグ
        /// </summary>
        public SetupStatusEnumeration SetupStatus { get; set; }

        /// <summary>
        /// 処理状態
        /// </summary>
        public ProcessStatusEnumeration ProcessStatus { get; set; }

        /// <summary>
        /// サマリーテキスト情報をクリアする
        /// </summary>
        public void ClearSummaryText()
        {
            // A null list means no summary text was ever added, so there is nothing to clear.
            if (summaryTextList == null)
            {
                return;
            }

            summaryTextList.Clear();
        }

        /// <summary>
        /// Parameterに引渡しデータを搬入
        /// </summary>
        /// <param name="sp">rgument param</param>
        protected void EntryParameters(Dictionary<string, object> sp)
        {
            // All parameter helpers go through WizardManager.Processing, so WizardManager must be
            // assigned before any of them is called, or they throw NullReferenceException.
            WizardManager.Processing.EntryParameters(sp);
        }

        /// <summary>
        /// Parameter リストからパラメータを取り出す
        /// </summary>
        ///
        /// <param name="key">取り出すバラメータキー</param>
        ///
        /// <returns>取り出すバラメータ</returns>
        protected object GetParameter(string key)
        {
            return WizardManager.Processing.GetParameter(key);
        }

        /// <summary>
        /// Parameter リストにパラメータがあるかどうかを検査
        /// </summary>
        /// <param name="key">検索キー</param>
        /// <returns>Parameter リスト中の存在判定</returns>
        protected bool HasParameter(string key)
        {
            return WizardManager.Processing.HasParameter(key);
        }

        /// <summary>
        /// Parameter リストにパラメータを登録する
        /// </summary>
        ///
        /// <param name="key">登録キー</param>
        /// <param name="value">登録バラメータキー</param>
        protected void EntryParameter(string key, object value)
        {
            WizardManager.Processing.EntryParameter(key, value);
        }

        /// <summary>
        /// Parameter リストからパラメータを取り外す
        /// </summary>
        /// <param name="key">取り出すバラメータキー</param>
        protected void RemoveParameter(string key)
        {
            WizardManager.Processing.RemoveParameter(key);
        }

        /// <summary>
        /// ダイアログからのキャンセル呼び出し
        /// </summary>
        protected void DoCancel()
        {
            // Cancellation is handed to the manager. This panel does not close or reset anything
            // itself.
            WizardManager.DoCancelDialog();
        }

        /// <summary>
        /// セットアップパネルが開始される時点の初期化
        /// </summary>
        ///
        /// <remarks>
        /// このメソッド利用時
        /// (ア)部品の属性・プロパティー設定ができない
        /// (イ)デバイス系にアクセスしたらダメ
        /// </remarks>
        protected virtual void InitializeSetupPanel()
        {
        }

        /// <summary>
        /// ウィザード工程が最初に開始されると動作するメソッド（抽象的）
        /// </summary>
        /// <param name="direction">次工程への移行情報</param>
        public virtual void ActivatedSetupPanel(Direction direction)
        {
        }

        /// <summary>
        /// セットアップ工程の入力オブジェクトの吸上げ（抽象的）
        /// </summary>
        /// <param name="runMode">実行モード</param>
        /// <returns>true:正常, false:例外発生</returns>
        public virtual bool ValidateSetupParameter(NgWizardManager.RunMode runMode)
        {
            // The default accepts the step, so a panel with no inputs needs no override.
            return true;
        }

        /// <summary>
        /// 処理中工程のデバイス系アクセス処理
        /// </summary>
        /// <param name="wp">NgWizardProcessing クラスへの参照情報</param>
        /// 
        /// <returns>処理実行結果</returns>
        /// <remarks>
        /// 処理成功だげfalseはUI的に動作がわからない）
        /// </remarks>
        public virtual bool DoProcessing(NgWizardProcessing wp)
        {
            // The default reports success, so a panel with no device work passes through the
            // processing stage.
            return true;
        }

        /// <summary>
        /// ウィザードセットアップパネル専用の終了処理
        /// </summary>
        /// <remarks>
        /// セットアップ中にメモリを確保して使うものがあったら作る.
        /// DoProcessingの補助
        /// その他設計：保全を細かく実装する必要があり、内容を理解して間違いなく
        /// 保全する環境が整わないためやめた
        /// </remarks>
        public virtual void DisposeSetupPanel()
        {
        }

        /// <summary>
        /// 標準フォーカスコントロールの返却
        /// </summary>
        /// <remarks>
        /// 設定パネル移行時に、フォーカスを強制的に与えるコントロールを返却する際
        /// にオーバーライドされて、目的パーツの参照情報が返却される
        /// </remarks>
        ///
        /// <returns>目的パーツの参照情報</returns>
        public virtual Control GetWantFocusComponent()
        {
            // Null means no control is given focus when this panel is shown.
            return null;
        }

        /// <summary>
        /// Summaryテキストの追加
        /// </summary>
        /// <param name="m">残すサマリーメッセージ</param>
        protected void AddSummaryText(string m)
        {
            if (summaryTextList == null)
            {
                // The list is created only on the first add, so it stays null for a panel with no
                // summary.
                summaryTextList = new List<string>();
            }
            summaryTextList.Add(m);
        }

        /// <summary>
        /// Summaryテキストの追加
        /// </summary>
        /// <param name="fmt">サマリー書式</param>
        /// <param name="args">フィールド以下</param>
        protected void AddSummaryText(string fmt, params object[] args)
        {
            if (summaryTextList == null)
            {
                summaryTextList = new List<string>();
            }
            // string.Format throws FormatException when fmt refers to more arguments than args
            // supplies.
            summaryTextList.Add ( string.Format ( fmt, args));
        }

        /// <summary>
        /// Summaryテキストの入手
        /// </summary>
        /// <remarks>
        /// サマリーテキストはエントリーの度に積み重ねられることに注意。
        /// ClearSummaryTextでNullかクリアすること。
        /// </remarks>
        ///
        /// <returns>サマリー情報のリスト</returns>
        public List<string> GetSummaryText()
        {
            // A list that was never created and an empty list both return null, so callers test
            // for null rather than Count. A non-empty result is the stored list itself, so changes
            // made by the caller change the summary.
            if (summaryTextList == null || summaryTextList.Count <= 0)
            {
                return null;
            }
            return summaryTextList;
        }

        /// <summary>
        /// パネル識別名によるパネルの等価判定
        /// </summary>
        /// <param name="src"></param>
        /// <param name="dst"></param>
        /// <returns></returns>
        bool IEqualityComparer<NgWizardSetupPanel>.Equals(NgWizardSetupPanel src, NgWizardSetupPanel dst)
        {
            // Panels are equal when their PanelName values are equal. This is a culture-sensitive,
            // case-sensitive compare, and two null names count as equal. A null panel argument
            // throws.
            return (string.Compare(src.PanelName, dst.PanelName) == 0);
        }

        /// <summary>
        /// パネル識別名によるハッシュ値の算出
        /// </summary>
        /// <param name="wsf"></param>
        /// <returns></returns>
        int IEqualityComparer<NgWizardSetupPanel>.GetHashCode(NgWizardSetupPanel wsf)
        {
            // PanelName must not be null here, or hashing throws.
            return wsf.PanelName.GetHashCode();
        }

        /// <summary>
        /// パネル識別名の等価判定
        /// </summary>
        /// <param name="src"></param>
        /// <param name="dst"></param>
        /// <returns></returns>
        bool IEqualityComparer<string>.Equals(string src, string dst)
        {
            // Two null names compare equal.
            return (string.Compare ( src, dst) == 0);
        }

        /// <summary>
        /// パネル識別名のハッシュ値の算出
        /// </summary>
        /// <param name="wspanel"></param>
        int IEqualityComparer<string>.GetHashCode(string wspanel)
        {
            // A null key throws here.
            return wspanel.GetHashCode();
        }

        /// <summary>
        /// Back遷移後の処理
        /// </summary>
        public virtual void DoAfterBack()
        {
        }

        /// <summary>
        /// 使用リソースの破棄
        /// </summary>
        /// <param name="disposing">true:保全オブジェクトは破棄,false:保全オブジェクトは破棄しない</param>
        protected override void Dispose(bool disposing)
        {
            // components stays null when no designer components were added.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// パネルの初期化
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // NgWizardSetupPanel
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.AutoScroll = true;
            this.Margin = new System.Windows.Forms.Padding(10);
            this.Name = "NgWizardSetupPanel";
            this.Size = new System.Drawing.Size(450, 280);
            this.ResumeLayout(false);
        }
    }
}
