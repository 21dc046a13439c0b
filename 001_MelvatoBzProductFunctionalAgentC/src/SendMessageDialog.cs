using System;
using System.Drawing;
using System.Windows.Forms;
using Melvato.Gui.Dialog;
using Melvato.Common;

namespace Melvato.BzProduct.Functional.AgentController
{
    /// <summary>
    /// メッセージ送信フォーム。エージェントに表示させるメッセージ、表示方法 (<see cref="SendMessageType"/>)、
    /// 待機時間を入力する。
    /// </summary>
    internal class SendMessageDialog : Gui.Part.NgForm
    {
        private TextBox tbMessage;
        private NumericUpDown nupSecond;
        private RadioButton[] rbTypes;
        private Button btnOk;
        private Button btnCancel;

        private static readonly SendMessageType[] Types =
        {
            SendMessageType.CloseAfterSpecifiedTime,
            SendMessageType.CloseManualOperation,
            SendMessageType.ShutDown,
            SendMessageType.CancelableShutDown,
            SendMessageType.Reboot,
            SendMessageType.CancelableReboot,
        };

        private static readonly string[] TypeTexts =
        {
            "指定時間後に消す",
            "手動で消す",
            "シャットダウンする",
            "シャットダウンする (キャンセル可能)",
            "再起動する",
            "再起動する (キャンセル可能)",
        };

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SendMessageDialog()
        {
            InitializeComponent();
            this.WaitTimeValue = 60;
            this.nupSecond.Value = this.WaitTimeValue;
            this.SendMessageTypeValue = SendMessageType.CloseAfterSpecifiedTime;
            this.rbTypes[0].Checked = true;
        }

        /// <summary>メッセージ</summary>
        public string Message { get; set; }

        /// <summary>待機時間 (秒)</summary>
        public int WaitTimeValue { get; set; }

        /// <summary>メッセージ送信種別</summary>
        public SendMessageType SendMessageTypeValue { get; set; }

        /// <summary>
        /// 入力値の妥当性チェック (ShutdownRequestForm と同じ規則)
        /// </summary>
        public bool ValidAllValue()
        {
            this.Message = this.tbMessage.Text.Trim();
            if (System.Text.RegularExpressions.Regex.IsMatch(this.Message, @"[/\""\\]+"))
            {
                NgMessageBox.ShowErrorMessage(NcMessage.GetMessage("MCN-8089"), NcMessage.GetMessage("MCN-8088"));
                return false;
            }
            if (this.Message.Length > 256)
            {
                NgMessageBox.ShowErrorMessage(NcMessage.GetMessage("MCN-8098"), NcMessage.GetMessage("MCN-8088"));
                return false;
            }
            this.WaitTimeValue = (int)this.nupSecond.Value;
            for (int i = 0; i < this.rbTypes.Length; i++)
            {
                if (this.rbTypes[i].Checked)
                {
                    this.SendMessageTypeValue = Types[i];
                }
            }
            return true;
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.Text = "メッセージ送信";
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.ClientSize = new Size(420, 360);

            Label lblMessage = new Label { Text = "メッセージ", Location = new Point(12, 12), AutoSize = true };
            this.tbMessage = new TextBox { Location = new Point(12, 32), Size = new Size(396, 90), Multiline = true, MaxLength = 1024, ScrollBars = ScrollBars.Vertical };

            Label lblSecond = new Label { Text = "待機時間 (秒)", Location = new Point(12, 134), AutoSize = true };
            this.nupSecond = new NumericUpDown { Location = new Point(120, 131), Size = new Size(80, 20), Minimum = 1, Maximum = 9999 };

            GroupBox grpType = new GroupBox { Text = "表示方法", Location = new Point(12, 162), Size = new Size(396, 150) };
            this.rbTypes = new RadioButton[Types.Length];
            for (int i = 0; i < Types.Length; i++)
            {
                this.rbTypes[i] = new RadioButton { Text = TypeTexts[i], Location = new Point(12 + (i % 2) * 190, 22 + (i / 2) * 40), Size = new Size(185, 32) };
                grpType.Controls.Add(this.rbTypes[i]);
            }

            this.btnOk = new Button { Text = "OK", Location = new Point(252, 322), Size = new Size(75, 26) };
            this.btnOk.Click += new EventHandler(this.btnOk_Click);
            this.btnCancel = new Button { Text = "キャンセル", Location = new Point(333, 322), Size = new Size(75, 26), DialogResult = DialogResult.Cancel };
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);

            this.Controls.AddRange(new Control[] { lblMessage, this.tbMessage, lblSecond, this.nupSecond, grpType, this.btnOk, this.btnCancel });
            this.AcceptButton = this.btnOk;
            this.CancelButton = this.btnCancel;
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            if (ValidAllValue())
            {
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }
    }
}
