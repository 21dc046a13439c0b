/*
 * Asks the user to confirm deleting one saved web authentication entry, then deletes it. The
 * caller must set authInfo before OK is pressed. OK passes authInfo's SiteName and AuthName to
 * IEWebAuth.DeleteWebAuthData, reports success or failure in a message box, and closes the form.
 * Cancel closes the form without touching stored data.
 */
using System;
using System.Windows.Forms;
using Melvato.Common;
using Melvato.Gui.Dialog;
using Melvato.Gui.Part;
using Melvato.BzProduct.Functional.SecurityCheck.Xml.Inventry;

namespace Melvato.BzProduct.Functional.SecurityCheck
{
    /// <summary>
    /// 認証情報消去ダイアログクラス
    /// </summary>
    public partial class DeleteConfirmDialog : Form
    {
        #region プロパティ

        /// <summary>
        /// 認証情報
        /// </summary>
        public WebAuthSaveState authInfo { get; set; }

        #endregion

        /// <summary>
        /// コンストラクター
        /// </summary>
        public DeleteConfirmDialog()
        {
            // InitializeComponent makes btnOK the accept button and btnCancel the cancel button,
            // so Enter and Escape reach the handlers below.
            this.InitializeComponent();
        }

        /// <summary>
        /// キャンセルボタンのクリック操作メソッド
        /// </summary>
        /// <param name="sender">イベントの発生元(NgNavigateButton)</param>
        /// <param name="e">イベントデータ(EventArgs)</param>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Closing here deletes nothing, and authInfo stays as the caller set it.
            this.Close();
        }

        /// <summary>
        /// OKボタンのクリック操作メソッド
        /// </summary>
        /// <param name="sender">イベントの発生元(NgNavigateButton)</param>
        /// <param name="e">イベントデータ(EventArgs)</param>
        private void btnOK_Click(object sender, EventArgs e)
        {
            // authInfo is dereferenced without a check, so it must not be null here. Both outcomes
            // use the title message SEC-6274 and differ only in body text and icon. The form
            // closes in either case.
            if (BzProduct.Functional.SecurityCheck.AppSetting.IEWebAuth.DeleteWebAuthData(this.authInfo.SiteName, this.authInfo.AuthName))
            {
                //メッセージボックスを表示する(認証情報削除成功)。
                NgMessageBox.Show(
                                    NcMessage.GetMessage("SEC-6273")
                                    , NcMessage.GetMessage("SEC-6274")
                                    , MessageBoxButtons.OK
                                    , MessageBoxIcon.Asterisk
                                );
            }
            else
            {
                //メッセージボックスを表示する(認証情報削除失敗)。
                NgMessageBox.Show(
                                    NcMessage.GetMessage("SEC-6275")
                                    , NcMessage.GetMessage("SEC-6274")
                                    , MessageBoxButtons.OK
                                    , MessageBoxIcon.Warning
                                 );
            }

            //パラメータ設定ダイアログを終了する
            this.Close();
        }
    }
}
