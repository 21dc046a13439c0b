/*
 * Shows how many client PCs are selected and lets the user open a dialog that lists them. The form
 * derives from FormBzClient and reads the selection from its clientData.ConsoleDisplay through
 * Get_SW_SelectClients. The Load handler and the link handler each fetch the selection again into
 * a new list, so each one sees the selection as it is at that moment. The constructor builds the
 * designer controls first and then calls InitializeData.
 */
using Melvato.BzProduct.Functional.OsQuickRecovery.BzArea;
using Melvato.Common;
using Melvato.Gui.Part;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Melvato.BzProduct.Functional.OsQuickRecovery.BzDlg
{
    /// <summary>
    /// 管理者機能の、サーバーとの接続完了画面クラスです。<br />
    /// </summary>
    public class FormBzConsole : FormBzClient
    {
        /// <summary>コンポーネント</summary>
        private System.ComponentModel.IContainer components;

        /// <summary>メニュー用イメージリスト</summary>
        private ImageList imageListMenu;

        /// <summary>選択PC数ラベル</summary>
        private NgLabel labelSelectPC;

        /// <summary>選択PC一覧リンク</summary>
        private NgLinkLabel linkSelectPC;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public FormBzConsole()
        {
            NcLogger.Trace(System.Reflection.MethodBase.GetCurrentMethod(), "FormBzConsole");

            InitializeComponent();

            InitializeData();
        }

        /// <summary>
        /// 選択中のクライアントを表示する
        /// </summary>
        private void FormBzConsole_Load(object sender, EventArgs e)
        {

            NcLogger.Trace(System.Reflection.MethodBase.GetCurrentMethod());
            // A new empty list is passed by ref, so Get_SW_SelectClients either fills it or
            // replaces it with the selected client list.
            var clientsList = new List<string>();
            this.clientData.ConsoleDisplay.Get_SW_SelectClients(ref clientsList);
            var count = clientsList.Count;
            // The count is put in front of the label's resource-loaded text, which serves as a
            // suffix. For example, 3 selected PCs gives "3" followed by the existing label text.
            // Because the count is prepended to whatever text is there, it must run only once per
            // form.
            this.labelSelectPC.Text = $"{count}{this.labelSelectPC.Text}";
        }

        /// <summary>
        /// 選択しているPCのリスト表示を行います
        /// </summary>
        private void linkSelectPC_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            NcLogger.Trace(System.Reflection.MethodBase.GetCurrentMethod());
            FormSelectedPC SelectedDlg = new FormSelectedPC();
            var ClientsList = new List<string>();
            //clientData.ConsoleDisplay から 端末選択リストを設定
            this.clientData.ConsoleDisplay.Get_SW_SelectClients(ref ClientsList);
            // The dialog gets the list fetched at click time, not the count shown at Load.
            // ShowDialog blocks until the user closes it.
            SelectedDlg.SelectedPCList = ClientsList;
            SelectedDlg.ShowDialog();
        }

        #region Windows フォーム デザイナーで生成されたコード

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースを破棄する場合は true</param>
        protected override void Dispose(bool disposing)
        {
            // The component container is disposed only on an explicit Dispose (disposing true),
            // not during finalization.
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormBzConsole));
            this.labelSelectPC = new NgLabel();
            this.linkSelectPC = new NgLinkLabel();
            this.SuspendLayout();
            // 
            // labelSelectPC
            // 
            resources.ApplyResources(this.labelSelectPC, "labelSelectPC");
            this.labelSelectPC.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.labelSelectPC.AutoSize = true;
            this.labelSelectPC.Location = new Point(8, 468);
            this.labelSelectPC.Name = "labelSelectPC";
            this.labelSelectPC.Size = new Size(122, 12);
            this.labelSelectPC.TabIndex = 9;
            // 
            // linkSelectPC
            // 
            resources.ApplyResources(this.linkSelectPC, "linkSelectPC");
            this.linkSelectPC.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.linkSelectPC.AutoSize = true;
            this.linkSelectPC.Location = new Point(8, 484);
            this.linkSelectPC.Name = "linkSelectPC";
            this.linkSelectPC.Size = new Size(133, 12);
            this.linkSelectPC.TabIndex = 10;
            this.linkSelectPC.TabStop = true;
            this.linkSelectPC.LinkClicked += new LinkLabelLinkClickedEventHandler(this.linkSelectPC_LinkClicked);
            // 
            // FormBzConsole
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(808, 502);
            this.Controls.Add(this.linkSelectPC);
            this.Controls.Add(this.labelSelectPC);
            this.Icon = (Icon)resources.GetObject("$this.Icon");
            this.Name = "FormBzConsole";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "  ";
            this.Load += new EventHandler(this.FormBzConsole_Load);
            this.Controls.SetChildIndex(this.labelSelectPC, 0);
            this.Controls.SetChildIndex(this.linkSelectPC, 0);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion Windows フォーム デザイナーで生成されたコード
    }
}
