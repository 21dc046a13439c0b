/*
 * Shows a modal dialog where the user edits one asset number and gets it checked before the dialog
 * accepts it. The caller passes in the numbers already in use and the current number, then shows
 * the dialog. On load, the current number is placed in the text box. OK runs three checks in turn
 * (not empty, not already in use, valid format) and closes with DialogResult.OK only if all pass.
 * Enter triggers OK and Escape triggers Cancel, which closes without checks; the caller then reads
 * the result with GetChangeAssetNo.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Melvato.Gui.Part;
using Melvato.Gui.Dialog;
using Melvato.Common;

namespace Melvato.BzProduct.Functional.SecurityCheck.Offline
{
    /// <summary>
    /// 管理番号変更Dialogクラス。
    /// </summary>
    public class ChangeAssetNoDialog : Form
    {
        /// <summary>
        /// 管理番号のリスト。
        /// </summary>
        private List<string> AssetNoList;

        private IContainer components;
        private NgOkButton ngOk;
        private NgCancelButton ngCancel;
        private NgLabel ngLblAssetNo;
        private NgTextBox ngTxtAssetNo;
        private NgLabel ngLblNote;

        /// <summary>
        /// 管理番号を取得、設定する。
        /// </summary>
        private string AssetNo { get; set; }

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        public ChangeAssetNoDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 管理番号のリストを設定する。
        /// </summary>
        /// <param name="assetNoList">管理番号のリスト</param>
        public void SetAssetNoList(List<string> assetNoList)
        {
            // Only the reference is stored, so the duplicate check uses the list as it is when OK
            // is clicked. It must be set before OK is clicked, since ngOk_Click loops over it.
            AssetNoList = assetNoList;
        }

        /// <summary>
        /// 変更前の管理番号を設定する。
        /// </summary>
        /// <param name="assetNo">変更前の管理番号</param>
        public void SetChangeAssetNo(string assetNo)
        {
            // Call before the dialog loads, because the Load handler copies this value into the
            // text box.
            AssetNo = assetNo;
        }

        /// <summary>
        /// 変更後の管理番号を取得する。
        /// </summary>
        /// <returns>変更後の管理番号</returns>
        public string GetChangeAssetNo()
        {
            // Reads the text box directly; after a successful OK it equals AssetNo.
            return ngTxtAssetNo.Text;
        }

        /// <summary>
        /// ロード処理。
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">e</param>
        private void ChangeAssetNoDialog_Load(object sender, EventArgs e)
        {
            ngTxtAssetNo.Text = AssetNo;
            ngTxtAssetNo.Focus();
        }

        /// <summary>
        /// OKクリックイベント。
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">e</param>
        private void ngOk_Click(object sender, EventArgs e)
        {
            // Only a truly empty string fails here; input of only spaces goes on to the later
            // checks.
            if (ngTxtAssetNo.Text == "")
            {
                //「管理番号」が入力されていません。
                NgMessageBox.ShowErrorMessage(NcMessage.GetMessage("SEC-0116", new object[1] { NcMessage.GetMessage("SEC-6095") }), Text);
                ngTxtAssetNo.Focus();
                return;
            }
            foreach (string str in AssetNoList)
            {
                // The match is exact and case-sensitive, so "A001" does not count as a duplicate
                // of "a001".
                if (str == ngTxtAssetNo.Text)
                {
                    //管理番号がすでに登録されています。
                    NgMessageBox.ShowErrorMessage(NcMessage.GetMessage("SEC-0138"), NcMessage.GetMessage("SEC-6095"));
                    ngTxtAssetNo.Focus();
                    return;
                }
            }
            string str1;
            // On failure the checker supplies its own message in str1, which is shown as it is.
            if (!NcLogicChecker.ValidAssetNo(ngTxtAssetNo.Text, out str1))
            {
                NgMessageBox.ShowErrorMessage(str1, Text);
                ngTxtAssetNo.Focus();
                return;
            }
            AssetNo = ngTxtAssetNo.Text;
            // Setting DialogResult on a modal form ends ShowDialog with OK.
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップする。
        /// </summary>
        /// <param name="disposing">マネージリソースを破棄する場合は true</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// 画面部品を初期化する。
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ChangeAssetNoDialog));
            ngOk = new NgOkButton();
            ngCancel = new NgCancelButton();
            ngLblAssetNo = new NgLabel();
            ngTxtAssetNo = new NgTextBox();
            ngLblNote = new NgLabel();
            SuspendLayout();
            // 
            // ngOk
            // 
            ngOk.AccessibleDescription = null;
            ngOk.AccessibleName = null;
            resources.ApplyResources(ngOk, "ngOk");
            ngOk.BackColor = SystemColors.Control;
            ngOk.BackgroundImage = null;
            ngOk.Font = null;
            ngOk.Name = "ngOk";
            ngOk.UseVisualStyleBackColor = true;
            ngOk.Click += new EventHandler(ngOk_Click);
            // 
            // ngCancel
            // 
            ngCancel.AccessibleDescription = null;
            ngCancel.AccessibleName = null;
            resources.ApplyResources(ngCancel, "ngCancel");
            ngCancel.BackColor = SystemColors.Control;
            ngCancel.BackgroundImage = null;
            ngCancel.DialogResult = DialogResult.Cancel;
            ngCancel.Font = null;
            ngCancel.Name = "ngCancel";
            ngCancel.UseVisualStyleBackColor = true;
            // 
            // ngLblAssetNo
            // 
            ngLblAssetNo.AccessibleDescription = null;
            ngLblAssetNo.AccessibleName = null;
            resources.ApplyResources(ngLblAssetNo, "ngLblAssetNo");
            ngLblAssetNo.Font = null;
            ngLblAssetNo.Name = "ngLblAssetNo";
            // 
            // ngTxtAssetNo
            // 
            ngTxtAssetNo.AccessibleDescription = null;
            ngTxtAssetNo.AccessibleName = null;
            resources.ApplyResources(ngTxtAssetNo, "ngTxtAssetNo");
            ngTxtAssetNo.BackgroundImage = null;
            ngTxtAssetNo.Font = null;
            ngTxtAssetNo.Name = "ngTxtAssetNo";
            // 
            // ngLblNote
            // 
            ngLblNote.AccessibleDescription = null;
            ngLblNote.AccessibleName = null;
            resources.ApplyResources(ngLblNote, "ngLblNote");
            ngLblNote.Font = null;
            ngLblNote.Name = "ngLblNote";
            // 
            // ChangeAssetNoDialog
            // 
            AcceptButton = ngOk;
            AccessibleDescription = null;
            AccessibleName = null;
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            BackgroundImage = null;
            CancelButton = ngCancel;
            ControlBox = false;
            Controls.Add(ngTxtAssetNo);
            Controls.Add(ngLblNote);
            Controls.Add(ngLblAssetNo);
            Controls.Add(ngCancel);
            Controls.Add(ngOk);
            Font = null;
            Icon = null;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "ChangeAssetNoDialog";
            ShowIcon = false;
            ShowInTaskbar = false;
            Load += new EventHandler(ChangeAssetNoDialog_Load);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
