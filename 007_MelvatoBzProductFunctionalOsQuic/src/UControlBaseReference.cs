/*
 * Base UserControl for the reference panels of the administrator and client dialogs, which display
 * settings but do not edit them. It keeps a BzClientData, an enable-control object, a type code
 * and an ignore flag, and InitializeData, which this constructor does not call, sets their
 * defaults. SetReference stores the caller's data as it is, without the Clone that
 * UControlBase.SetBzClientData uses, so the panel reads the same data as its owner.
 * IsCheckSettingData is the validation hook and accepts by default. OnScaling rescales only this
 * panel's own font, and a containing UControlBase reaches it through its own OnScaling.
 */
using Melvato.BzProduct.Process.Agent.BzConfig;
using Melvato.Common;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Melvato.BzProduct.Functional.OsQuickRecovery.BzDlg
{
    /// <summary>
    /// 管理者／端末設定ダイアログ用のユーザーコントロールの基本クラスです。<br />
    /// 参照用ユーザーコントロールのため、親クラスのみの参照を行う他表示デザインのみの変更とする。
    /// </summary>
    public class UControlBaseReference : UserControl
    {
        #region 変数

        /// <summary>クライアント設定用変数</summary>
        protected BzClientData clientData;

        /// <summary>ユーザーコントロールの種類</summary>
        protected int userControlType;

        /// <summary>使用制御情報</summary>
        protected CEnableControl meEnable;

        /// <summary>入力可否チェック除外</summary>
        protected bool controlEnableIgnore;

        /// <summary>コンポーネント</summary>
        private IContainer components;

        #endregion 変数

        #region プロパティ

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

        #region コンストラクタ

        /// <summary>
        /// UControlBaseReferenceクラスのコンストラクタ
        /// </summary>
        public UControlBaseReference()
        {
            NcLogger.Trace(System.Reflection.MethodBase.GetCurrentMethod(), "UControlBaseReference");
            // The constructor only sets up the container and font autoscaling. The data fields
            // stay null until InitializeData or SetReference runs.
            InitializeComponent();
        }

        #endregion コンストラクタ

        #region パブリックメソッド

        /// <summary>
        /// 基本的な値を設定
        /// </summary>
        protected virtual void InitializeData()
        {
            NcLogger.Trace(System.Reflection.MethodBase.GetCurrentMethod());

            this.clientData = new BzClientData();
            // The type code starts as BASE, and derived reference panels may replace it.
            this.userControlType = BzCommonEvent.UserControlType.BASE;
            this.controlEnableIgnore = false;
            this.meEnable = new CEnableControl();
        }

        /// <summary>
        /// 参照用クライアント設定情報をセットする
        /// </summary>
        /// <param name="fromData">参照用クライアント設定情報</param>
        public virtual void SetReference(ref BzClientData fromData)
        {
            NcLogger.Trace(System.Reflection.MethodBase.GetCurrentMethod());
            // The passed value is assigned directly, with no clone. Unlike UControlBase, there is
            // no separate copy to read back.
            this.clientData = fromData;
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
            // Replaces the enable-control object created by InitializeData with the one the caller
            // supplies.
            this.meEnable = fromData;
        }

        /// <summary>
        ///  データチェック処理
        ///  データチェック(必須入力、フォーマットのチェック)
        ///  falseの場合は表示上の不備を解消しない限り、次画面へ進めることができません。継承クラスにてオーバーライドが必要です。
        /// </summary>
        /// <returns>true:次画面表示許可、false:次画面表示拒否</returns>
        public virtual bool IsCheckSettingData()
        {
            NcLogger.Trace(System.Reflection.MethodBase.GetCurrentMethod());

            // The default accepts, so a derived panel blocks the next screen only if it overrides
            // this.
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
            this.SuspendLayout();
            // Automatic scaling is disabled so the font set below is not rescaled again. Only
            // scale.Width is applied: a 9pt font with a Width of 1.5 becomes 13.5pt. This method
            // does not recurse into child controls.
            this.AutoScaleMode = AutoScaleMode.None;

            // コントロール自身の設定を変更する（フォントはスケール変更をきかせている間で使用せず、独自に設定）
            this.Font = new Font(this.Font.FontFamily, this.Font.Size * scale.Width, this.Font.Style);
            // Resuming with true runs the deferred layout at once, using the new font size.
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
            // The container is disposed only on an explicit Dispose, then the base control is
            // disposed.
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
