/*
 * Panel whose button requests uninstallation. A click first asks for OK/Cancel confirmation. It
 * then checks two conditions through BzEnvironment, and if either holds it shows an error, logs it
 * and stops. Otherwise it shows a notice, sets clientData.Information.Uninstall to Start and calls
 * the delegate that the owner supplied through DeleBtn. GetSettingData always accepts, because
 * this panel has no input to validate.
 */
using Melvato.BzProduct.Common;
using Melvato.BzProduct.Process.Agent.BzConfig;
using Melvato.Common;
using Melvato.Gui.Dialog;
using Melvato.Gui.Part;
using System;
using System.Windows.Forms;

namespace Melvato.BzProduct.Functional.OsQuickRecovery.BzDlg
{
    /// <summary>
    /// アンインストールを行うためのユーザーコントロールです。<br />
    /// </summary>
    internal class UControlSubUnInstall : UControlBase
    {
        #region クラスおよび構造体定義

        /// <summary> デリゲート </summary>
        public delegate void DelegateBtn();

        #endregion クラスおよび構造体定義

        #region 変数

        /// <summary> デリゲート用変数 </summary>
        private DelegateBtn deleBtn;

        /// <summary>コンポーネント</summary>
        private System.ComponentModel.IContainer components;

        /// <summary>説明ラベル1</summary>
        private NgLabel labelUnInstall1;

        /// <summary>説明ラベル2</summary>
        private NgLabel labelUnInstall2;

        /// <summary>アンインストールボタン</summary>
        private NgButton btnUnInstall;

        /// <summary>説明ラベル3</summary>
        private NgLabel labelUnInstall3;

        /// <summary>説明ラベル4</summary>
        private NgLabel labelUnInstall4;

        #endregion 変数

        #region プロパティ

        /// <summary>
        /// デリゲート用プロパティ
        /// </summary>
        public DelegateBtn DeleBtn
        {
            // The property is write-only. The owner must set it before the button is clicked,
            // because the click handler invokes deleBtn without a null check, and a null delegate
            // throws NullReferenceException.
            set { this.deleBtn = value; }
        }

        #endregion プロパティ

        #region コンストラクタ、デストラクタ

        /// <summary>
        /// UControlSubUnInstallクラスのコンストラクタ
        /// </summary>
        public UControlSubUnInstall()
        {
            NcLogger.Trace(System.Reflection.MethodBase.GetCurrentMethod(), "UControlSubUnInstall");

            InitializeComponent();

            // InitializeData creates the clientData whose Uninstall flag the click handler sets.
            InitializeData();
        }

        /// <summary>
        ///  UControlSubUnInstallクラスのデストラクタ
        /// </summary>
        ~UControlSubUnInstall()
        {
        }

        #endregion コンストラクタ、デストラクタ

        #region パブリックメソッド

        /// <summary>
        ///  データチェック処理
        ///  データチェック(必須入力、フォーマットのチェック)
        ///  falseの場合は表示上の不備を解消しない限り、次画面へ進めることができません。
        /// </summary>
        /// <returns>true:次画面表示許可、false:次画面表示拒否</returns>
        public override bool GetSettingData()
        {
            NcLogger.Trace(System.Reflection.MethodBase.GetCurrentMethod());

            // There is no input field here, so moving on is never blocked.
            return true;
        }

        /// <summary>
        /// アンインストール用ボタン処理
        /// </summary>
        private void btnUnInstall_Click(object sender, EventArgs e)
        {
            NcLogger.Trace(System.Reflection.MethodBase.GetCurrentMethod());

            const string FORMAT_TITLE = "BZD-0269";

            string title = NcMessage.GetMessage(FORMAT_TITLE);

            // 確認ダイアログ表示
            if (NgMessageBox.Show(NcMessage.GetMessage("BZD-0450"), title, MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk) != DialogResult.OK)
            {
                // Cancel or closing the box returns before any check, and no flag or delegate is
                // touched.
                return;
            }

            // The first condition takes precedence. If both conditions hold, only INT-1341 is
            // shown and logged.
            if (BzEnvironment.IsExistBzAgLmsUninstallRegistry() == true)
            {
                NgMessageBox.ShowErrorMessage(NcMessage.GetMessage("INT-1341"), title);
                NcLogger.Error(System.Reflection.MethodBase.GetCurrentMethod(), NcMessage.GetMessage("INT-1341"));
                return;
            }
            else if (BzEnvironment.IsExistBzAgHelpUninstallRegistry() == true)
            {
                NgMessageBox.ShowErrorMessage(NcMessage.GetMessage("INT-1349"), NcMessage.GetMessage("BZD-0269"));
                NcLogger.Error(System.Reflection.MethodBase.GetCurrentMethod(), NcMessage.GetMessage("INT-1349"));
                return;
            }

            // アンインストールするか否かを表すアンインストールフラグを「実行」にセットする
            NgMessageBox.ShowMessage(NcMessage.GetMessage("INT-1319"), title, MessageBoxIcon.Asterisk);
            // The flag is set in this panel's own clientData, which is a clone when the data
            // arrived through SetBzClientData.
            this.clientData.Information.Uninstall = (int)BzCommonEvent.Uninstall.Start;

            // The delegate is called after the flag is set, so any code it runs already sees
            // Uninstall as Start.
            deleBtn();
        }

        #endregion パブリックメソッド

        #region コンポーネント デザイナーで生成されたコード

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースを破棄する場合は true</param>
        protected override void Dispose(bool disposing)
        {
            // The container is disposed only on an explicit Dispose, then the base panel is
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UControlSubUnInstall));
            this.labelUnInstall1 = new NgLabel();
            this.labelUnInstall2 = new NgLabel();
            this.btnUnInstall = new NgButton();
            this.labelUnInstall3 = new NgLabel();
            this.labelUnInstall4 = new NgLabel();
            this.SuspendLayout();
            // 
            // labelUnInstall1
            // 
            resources.ApplyResources(this.labelUnInstall1, "labelUnInstall1");
            this.labelUnInstall1.Name = "labelUnInstall1";
            // 
            // labelUnInstall2
            // 
            resources.ApplyResources(this.labelUnInstall2, "labelUnInstall2");
            this.labelUnInstall2.Name = "labelUnInstall2";
            // 
            // btnUnInstall
            // 
            resources.ApplyResources(this.btnUnInstall, "btnUnInstall");
            this.btnUnInstall.BackColor = System.Drawing.SystemColors.Control;
            this.btnUnInstall.Name = "btnUnInstall";
            this.btnUnInstall.UseVisualStyleBackColor = true;
            this.btnUnInstall.Click += new EventHandler(this.btnUnInstall_Click);
            // 
            // labelUnInstall3
            // 
            resources.ApplyResources(this.labelUnInstall3, "labelUnInstall3");
            this.labelUnInstall3.Name = "labelUnInstall3";
            // 
            // labelUnInstall4
            // 
            resources.ApplyResources(this.labelUnInstall4, "labelUnInstall4");
            this.labelUnInstall4.Name = "labelUnInstall4";
            // 
            // UControlSubUnInstall
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.labelUnInstall4);
            this.Controls.Add(this.labelUnInstall3);
            this.Controls.Add(this.btnUnInstall);
            this.Controls.Add(this.labelUnInstall2);
            this.Controls.Add(this.labelUnInstall1);
            this.Name = "UControlSubUnInstall";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion コンポーネント デザイナーで生成されたコード
    }
}
