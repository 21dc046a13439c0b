/*
 * Base UserControl for the settings panels of the administrator and client dialogs. It holds a
 * BzClientData, enable-option and enable-control objects, a control type code and an ignore flag.
 * InitializeData fills these with defaults and is not called by this constructor, so derived
 * panels call it after their own InitializeComponent. SetBzClientData keeps a clone of the
 * caller's data, and GetBzClientData returns that held object, so edits made in the panel reach
 * the caller only when it reads the data back. GetSettingData is the validation hook that decides
 * whether the next screen may open. OnScaling rescales the panel's font and passes the scale on to
 * nested reference panels.
 */
using Melvato.BzProduct.Process.Agent.BzConfig;
using Melvato.Common;
using Melvato.Gui;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Melvato.BzProduct.Functional.OsQuickRecovery.BzDlg
{
    /// <summary>
    /// 管理者／端末設定ダイアログ用のユーザーコントロールの基本クラスです。<br />
    /// 新たにユーザーコントロールを作る場合はこのクラスを継承させて機能を作成していきます。<br />
    /// また、クラスを派生させる場合はUserControlエディタが正しく動作しなくなるため、
    /// 新規派生クラスを基本クラス化はしないでください。
    /// </summary>
    public class UControlBase : UserControl
    {
        #region 定数
        /// <summary>次回起動時設定</summary>
        public const int UCONTROL_BZ_NEXTSETTING = BzDlgFunc.UC_SUBNEXTSETTING;
        /// <summary>パスワード</summary>
        public const int UCONTROL_BZ_PASSWORD = BzDlgFunc.UC_SUBPASSWORD;
        /// <summary>ログオンパネル</summary>
        public const int UCONTROL_BZ_LOGON = BzDlgFunc.UC_SUBLOGONPANEL;
        /// <summary>電源ポリシー</summary>
        public const int UCONTROL_BZ_POWER = BzDlgFunc.UC_SUBPOWERPOLICYLIST;
        /// <summary>マルチブート</summary>
        public const int UCONTROL_APPDLG_MULTIBOOT = BzDlgFunc.UC_SUBMBLIST;
        /// <summary>ハイスピード</summary>
        public const int UCONTROL_BZ_HISPEED = BzDlgFunc.UC_SUBHISPEED;
        /// <summary>その他</summary>
        public const int UCONTROL_BZ_EXTRA = BzDlgFunc.UC_SUBEXTRA;
        /// <summary>アンインストール</summary>
        public const int UCONTROL_BZ_UNINSTALL = BzDlgFunc.UC_SUBUNINSTALL;
        #endregion 定数

        #region 変数

        /// <summary>クライアント設定用変数</summary>
        protected BzClientData clientData;

        /// <summary>ユーザーコントロールの種類</summary>
        protected int userControlType;

        /// <summary>使用選択オプション</summary>
        protected CEnableOption m_optEnable;

        /// <summary>使用制御情報</summary>
        protected CEnableControl meEnable;

        /// <summary>入力可否チェック除外</summary>
        protected bool controlEnableIgnore;

        /// <summary>コンポーネント</summary>
        private IContainer components;

        #endregion 変数

        #region プロパティ

        /// <summary>親ツリーにおける自分のグループ名称</summary>
        [Browsable(false)]
        public string Title { get; set; }

        /// <summary>親ツリーにおける自分のIndex</summary>
        [Browsable(false)]
        public string Index { get; set; }

        /// <summary>
        /// ユーザーコントロールの種類
        /// </summary>
        public int UserControlType
        {
            get { return this.userControlType; }
            set { this.userControlType = value; }
        }

        /// <summary>
        /// 入力可否チェック除外
        /// </summary>
        protected bool ControlEnableIgnore
        {
            get { return this.controlEnableIgnore; }
            set { this.controlEnableIgnore = value; }
        }

        #endregion プロパティ

        #region コンストラクタ、デストラクタ

        /// <summary>
        /// UControlBaseクラスのコンストラクタ
        /// </summary>
        public UControlBase()
        {
            NcLogger.Trace(System.Reflection.MethodBase.GetCurrentMethod(), "UControlBase");
            // This only creates the component container and sets font-based autoscaling. The data
            // fields stay null until a derived class calls InitializeData.
            InitializeComponent();
        }

        #endregion コンストラクタ、デストラクタ

        #region パブリックメソッド

        /// <summary>
        /// 使用可能情報を返す
        /// </summary>
        /// <returns>true/false</returns>
        public CEnableOption GetCEnableOption()
        {
            NcLogger.Trace(System.Reflection.MethodBase.GetCurrentMethod());
            return this.m_optEnable;
        }

        /// <summary>
        /// 使用可能情報を設定する
        /// </summary>
        /// <param name="fromData"></param>
        public void SetCEnableOption(ref CEnableOption fromData)
        {
            NcLogger.Trace(System.Reflection.MethodBase.GetCurrentMethod());
            this.m_optEnable = fromData;
        }

        /// <summary>
        /// 使用制御情報を返す
        /// </summary>
        /// <returns></returns>
        public CEnableControl GetCEnableControl()
        {
            NcLogger.Trace(System.Reflection.MethodBase.GetCurrentMethod());
            return this.meEnable;
        }

        /// <summary>
        /// 使用制御情報を設定する
        /// </summary>
        /// <param name="fromData"></param>
        public void SetCEnableControl(ref CEnableControl fromData)
        {
            NcLogger.Trace(System.Reflection.MethodBase.GetCurrentMethod());
            this.meEnable = fromData;
        }


        /// <summary>
        /// 基本的な値を設定
        /// </summary>
        protected virtual void InitializeData()
        {
            NcLogger.Trace(System.Reflection.MethodBase.GetCurrentMethod());

            // These defaults are replaced when SetBzClientData or
            // SetCEnableOption/SetCEnableControl are called later.
            this.clientData = new BzClientData();
            this.m_optEnable = new CEnableOption();
            this.meEnable = new CEnableControl();
            this.controlEnableIgnore = false;
            // Derived panels may assign their own type code after calling this.
            this.userControlType = BzCommonEvent.UserControlType.BASE;
        }

        /// <summary>
        /// クライアント設定情報を取得する
        /// </summary>
        /// <returns>クライアント設定情報</returns>
        public virtual BzClientData GetBzClientData()
        {
            NcLogger.Trace(System.Reflection.MethodBase.GetCurrentMethod());

            // Returns the held object itself. After SetBzClientData, that is the clone, which
            // carries any values a derived panel's GetSettingData or event handlers wrote into it.
            return this.clientData;
        }

        /// <summary>
        /// クライアント設定情報をセットする
        /// </summary>
        /// <param name="fromData">クライアント設定情報</param>
        public virtual void SetBzClientData(BzClientData fromData)
        {
            NcLogger.Trace(System.Reflection.MethodBase.GetCurrentMethod());
            // Cloning keeps the panel's edits off the caller's object until it is read back with
            // GetBzClientData. A null fromData throws NullReferenceException here.
            this.clientData = (BzClientData)fromData.Clone();
        }

        /// <summary>
        ///  データチェック処理
        ///  データチェック(必須入力、フォーマットのチェック)
        ///  falseの場合は表示上の不備を解消しない限り、次画面へ進めることができません。継承クラスにてオーバーライドが必要です。
        /// </summary>
        /// <returns>true:次画面表示許可、false:次画面表示拒否</returns>
        public virtual bool GetSettingData()
        {
            NcLogger.Trace(System.Reflection.MethodBase.GetCurrentMethod());

            // The default accepts, so a panel that does not override this never blocks moving to
            // the next screen.
            return true;
        }

        /// <summary>
        /// 説明用のメッセージ設定
        /// </summary>
        public virtual void SetDisplayMessage()
        {
            // なにもしない
        }

        /// <summary>
        /// 画面要素のスケーリングを行います。
        /// </summary>
        /// <param name="scale"></param>
        public new virtual void OnScaling(SizeF scale)
        {
            // Layout is suspended so the font change and all child rescaling cause a single layout
            // pass at ResumeLayout.
            this.SuspendLayout();
            // Automatic scaling is turned off so that the font change below is not scaled a second
            // time by the framework. Only scale.Width is used: a 9pt font with a Width of 1.25
            // becomes 11.25pt.
            this.AutoScaleMode = AutoScaleMode.None;

            // コントロール自身の設定を変更する（フォントはスケール変更をきかせている間で使用せず、独自に設定）
            this.Font = new Font(this.Font.FontFamily, this.Font.Size * scale.Width, this.Font.Style);

            // コントロールの配下に他のコントロールを持っている場合はその処理を呼ぶ
            foreach (Control c in GuiUtil.GetAllChildrens<UControlBaseReference>(this))
            {
                UControlBaseReference ub = c as UControlBaseReference;
                // The null-conditional call skips any returned control that is not a
                // UControlBaseReference. Each nested reference panel scales its own font with the
                // same factor.
                ub?.OnScaling(scale);
            }

            // Passing true applies the layout that was deferred while suspended, straight away.
            this.ResumeLayout(true);
        }

        #endregion パブリックメソッド

        #region コンポーネント デザイナーで生成されたコード

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースを破棄する場合は true</param>
        protected override void Dispose(bool disposing)
        {
            // This is the standard dispose pattern: the container is released only on an explicit
            // Dispose, and then the base control is always disposed.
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
            this.components = new Container();
            this.AutoScaleMode = AutoScaleMode.Font;
        }

        #endregion コンポーネント デザイナーで生成されたコード

    }
}
