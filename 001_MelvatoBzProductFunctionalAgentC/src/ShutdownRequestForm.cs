/*
 * Shows a modal dialog that gathers a timed power-control request for a client PC: a message, a
 * delay in seconds, power-off or reboot, and whether the client may cancel. The constructor
 * prefills the message from the registry value AgCtrlShutdownMessage. The Execute button runs
 * ValidAllValue, which copies the controls into the public properties and saves the message back
 * to the registry. Only after that does the dialog close with OK, so callers should read Message,
 * WaitTimeValue, ShutdownKind and SendMessage only when ShowDialog returns OK.
 */
using System;
using System.Windows.Forms;
using Melvato.Gui.Dialog;
using Melvato.Common;
using Melvato.Util;
using System.Text.RegularExpressions;


namespace Melvato.BzProduct.Functional.AgentController
{
    /// <summary>
    /// シャットダウンセットフォーム
    /// </summary>
    internal partial class ShutdownRequestForm : Gui.Part.NgForm
    {
        /// <summary>
        /// シャットダウン種別コード
        /// </summary>
        public enum ShutdownKindCode
        {
            /// <summary>電源OFF</summary>
            PowerOff = 1,

            /// <summary>再起動</summary>
            Reboot = 2
        }


        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ShutdownRequestForm()
        {
            InitializeComponent();

            // メッセージが設定されていない場合には以前設定したやつを表示する。
            if (StringUtil.IsNull(this.Message))
            {
                // Message has no initializer and nothing sets it before this point, so it still
                // holds its default here.
                this.Message = GetRegistMessage();
            }

            this.tbMessage.Text = this.Message;
            // This 60 replaces the designer's initial 30 in nupSecond, whose range is 1 to 9999.
            this.WaitTimeValue = 60;
            this.nupSecond.Value = this.WaitTimeValue;
            // ShutdownKind is not set here, so it stays at the enum default 0, which is neither
            // member, until ValidAllValue runs.
            this.SendMessage = SendMessageType.CloseAfterSpecifiedTime;
        }

        #endregion


        #region 公開プロパティ

        /// <summary>
        /// メッセージ
        /// </summary>
        public string Message
        {
            get;
            set;
        }

        /// <summary>
        /// 指定時間
        /// </summary>
        public int WaitTimeValue
        {
            get;
            set;
        }

        /// <summary>
        /// シャットダウン種別
        /// </summary>
        public ShutdownKindCode ShutdownKind
        {
            get;
            set;
        }

        /// <summary>
        /// メッセージ送信種別
        /// </summary>
        public SendMessageType SendMessage
        {
            get;
            set;
        }

        #endregion

        #region 公開メソッド

        /// <summary>
        /// シャットダウン入力値の妥当性チェック
        /// </summary>
        public bool ValidAllValue()
        {
            // メッセージ内容チェック
            this.Message = this.tbMessage.Text.Trim();

            // The regex rejects any message containing '/', '"' or '\'. Any exception in this
            // block is swallowed, and validation then carries on with the remaining fields.
            try
            {
                // 入力されたメッセージをパスに使いたいので使用できない文字列が入っているかチェックする
                if (System.Text.RegularExpressions.Regex.IsMatch(this.Message, @"[/\""\\]+"))
                {
                    NgMessageBox.ShowErrorMessage(NcMessage.GetMessage("MCN-8089"), NcMessage.GetMessage("MCN-8088"));
                    return false;
                }

                // 入力されたメッセージが最大の256文字を超えているか
                if (this.Message.Length > 256)
                {
                    // The length is counted in characters after trimming.
                    NgMessageBox.ShowErrorMessage(NcMessage.GetMessage("MCN-8098"), NcMessage.GetMessage("MCN-8088"));
                    return false;
                }

                // メッセージは値を保存しておく。
                SetRegistMessage(this.Message);
            }
            catch (System.Exception)
            {
            }

            // 待機時間
            this.WaitTimeValue = (int)this.nupSecond.Value;

            // シャットダウン区分
            if (this.rbPowerOff.Checked)
            {
                // There are only two radio buttons, so an unchecked rbPowerOff means Reboot.
                this.ShutdownKind = ShutdownKindCode.PowerOff;
            }
            else
            {
                this.ShutdownKind = ShutdownKindCode.Reboot;
            }

            // シャットダウンのキャンセル
            if (this.rbCancelButton.Checked)
            {
                // Allowing cancel on the client selects manual close; otherwise the client closes
                // after the set time.
                this.SendMessage = SendMessageType.CloseManualOperation;
            }
            else
            {
                this.SendMessage = SendMessageType.CloseAfterSpecifiedTime;
            }

            // This is also reached when the message block threw, so the dialog can still return
            // OK.
            return true;
        }

        #endregion

        #region プライベートメソッド

        /// <summary>
        /// 前回シャットダウンメッセージ取得
        /// </summary>
        private static string GetRegistMessage()
        {
            try
            {
                // Reads the value under HKEY_LOCAL_MACHINE at the application's base key.
                string mess = RegistryUtil.GetString(RegistryUtil.Hkey.HkeyLocalMachine, NcEnvironment.AppBaseRegistryKey, "AgCtrlShutdownMessage");

                // Reverses the escaping done in SetRegistMessage. For example, the stored text
                // "a\nb" (a backslash followed by n) becomes "a", a newline, then "b". Messages
                // saved through ValidAllValue cannot contain a backslash, so this round trip is
                // unambiguous.
                return StringUtil.IsNull(mess) ? string.Empty : mess.Replace("\\n", "\n").Replace("\\r", "\r");
            }
            catch (System.Exception)
            {
                // Any read failure yields an empty message instead of an error.
                return string.Empty;
            }
        }

        /// <summary>
        /// 前回シャットダウンメッセージ設定
        /// </summary>
        private static void SetRegistMessage(string mess)
        {
            try
            {
                if (StringUtil.IsNotNull(mess))
                {
                    // Escapes line breaks before the value is stored. For example, "L1\r\nL2" with
                    // real CR and LF characters is stored as the literal text "L1\r\nL2".
                    mess = mess.Replace("\n", "\\n").Replace("\r", "\\r");
                    RegistryUtil.SetString(RegistryUtil.Hkey.HkeyLocalMachine, NcEnvironment.AppBaseRegistryKey, "AgCtrlShutdownMessage", mess);
                }
                else
                {
                    // When there is no message, the value is removed instead of stored.
                    RegistryUtil.DeleteReg(RegistryUtil.Hkey.HkeyLocalMachine, NcEnvironment.AppBaseRegistryKey, "AgCtrlShutdownMessage");
                }
            }
            catch (System.Exception)
            {
            }
        }
        #endregion

        #region イベント処理

        /// <summary>
        /// [実行]ボタンクリックイベント
        /// </summary>
        private void btmOk_Click(object sender, EventArgs e)
        {
            if (ValidAllValue())
            {
                // If validation fails, the form stays open with the user's input intact.
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
        }

        /// <summary>
        /// [キャンセル]ボタンクリックイベント
        /// </summary>
        private void btmCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// フォームロードイベント
        /// </summary>
        private void ShutdownRequestForm_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// フォーム表示イベント
        /// </summary>
        private void ShutdownRequestForm_Shown(object sender, EventArgs e)
        {
            // Gives the message box focus once the form is visible, since focus set before it is
            // shown may not take effect.
            this.tbMessage.Focus();
        }
        #endregion
    }
}
