/*
 * Shows a yellow warning window with an NG image and a localized message, and hands the user off
 * to a separate confirmation program. The constructor scales the image by nScale and re-centres
 * the layout, and Load fills the image from a policy-configured icon file. A left click on the
 * form, image or label, or an Enter key press, runs ShowConfirmForm and closes this form only if
 * it returns true. ShowConfirmForm brings forward an existing confirmation process or starts a new
 * one.
 */
using Melvato.BzProduct.Functional.SecurityCheck.Util;
using Melvato.Common;
using Melvato.Gui.Dialog;
using Melvato.Gui.Util;
using Melvato.Util;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using IMessage = Melvato.Common.NcMessage;

namespace Melvato.BzProduct.Functional.SecurityCheck
{
    public class BzSecWarningForm : Form
    {
        private const string PROCESS_NAME = "SecCheckConfirm";
        /// <summary>
        /// Used both to look up a running confirmation process and to build the program path for
        /// launching it.
        /// </summary>
        private const string PROCESS_EXE_NAME = "SecCheckConfirm.exe";

        /// <summary>
        /// 必要なデザイナー変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="nScale"></param>
        public BzSecWarningForm(int nScale)
        {
            this.InitializeComponent();
            this.Text = IMessage.GetMessage("SEC-4201");
            this.labelMessage.Text = IMessage.GetMessage("SEC-4202");
            // Scale 2 sets width 300 and scale 3 sets width 350; any other value keeps the
            // designer width.
            if (nScale == 2)
            {
                this.Width = 300;
            }
            else if (nScale == 3)
            {
                this.Width = 350;
            }
            // The image is enlarged by nScale; for example, a 32-pixel image with scale 2 becomes
            // 64 pixels.
            this.pictNG.Height = pictNG.Height * nScale;
            this.pictNG.Width = pictNG.Width * nScale;
            Point ptPictNG = new Point();
            // Centres on the outer form Width; with width 300 and a 64-pixel image, X is
            // (300-64)/2 = 118.
            ptPictNG.X = (this.Width - pictNG.Width) / 2;
            ptPictNG.Y = this.pictNG.Location.Y;
            this.pictNG.Location = ptPictNG;

            // Client height leaves 10 pixels between image and label and 10 pixels below the
            // label.
            this.ClientSize = new Size(this.ClientSize.Width, this.pictNG.Location.Y + pictNG.Height + labelMessage.Height + 20);
            Point ptMessage = new Point();
            ptMessage.X = (this.Width - labelMessage.Width) / 2;
            ptMessage.Y = this.pictNG.Location.Y + pictNG.Height + 10;
            this.labelMessage.Location = ptMessage;
        }
        /// <summary>
        /// フォームロード
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BzSecWarningForm_Load(object sender, EventArgs e)
        {
            MethodBase method = System.Reflection.MethodBase.GetCurrentMethod();
            try
            {
                // The file name comes from policy; the path is Images, then an en subfolder unless
                // the culture is Japanese, then that name.
                string ImageFile = NcPolicy.GetValue("/SecurityCheck/ImageFiles/ImageFile[@code='RESULT_NG']");
                string ImagePath = FileUtil.JoinPathName(NcEnvironment.ProgramDirectoryPathName, "Images");
                if (NcCultureInfo.CurrentCulture.TwoLetterISOLanguageName != NcCultureInfo.LANG_JA)
                {
                    ImagePath = FileUtil.JoinPathName(ImagePath, "en");
                }
                ImagePath = FileUtil.JoinPathName(ImagePath, ImageFile);
                // The same icon serves as the window icon and, as a bitmap, as the picture; any
                // failure is only logged, and the designer image stays.
                this.Icon = new Icon(ImagePath); //アイコンの設定
                this.pictNG.Image = Icon.ToBitmap();
            }
            catch (Exception exception)
            {
                NcLogger.Error(exception);
            }
        }
        /// <summary>
        /// マウスクリック時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BzSecWarningForm_MouseClick(object sender, MouseEventArgs e)
        {
            // Only the left button triggers the confirmation step.
            if (MouseButtons.Left.Equals(e.Button))
            {
                if (this.ShowConfirmForm())
                {
                    this.Close();
                }
            }
        }
        /// <summary>
        /// マウスクリック時：警告画像押下
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void pictNG_MouseClick(object sender, MouseEventArgs e)
        {
            if (MouseButtons.Left.Equals(e.Button))
            {
                if (this.ShowConfirmForm())
                {
                    this.Close();
                }
            }
        }
        /// <summary>
        /// マウスクリック時：警告メッセージ押下
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void labelMessage_MouseClick(object sender, MouseEventArgs e)
        {
            if (MouseButtons.Left.Equals(e.Button))
            {
                if (this.ShowConfirmForm())
                {
                    this.Close();
                }
            }
        }
        private void BzSecWarningForm_KeyPress(object sender, KeyPressEventArgs e)
        {
            // A carriage return is what the Enter key produces in KeyPress.
            if (e.KeyChar.Equals('\r'))
            {
                if (this.ShowConfirmForm())
                {
                    this.Close();
                }
            }
        }
        private void BzSecWarningForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // The return value is ignored, so closing is never cancelled even if the launch fails.
            if (e.CloseReason.Equals(CloseReason.UserClosing))
            {
                ShowConfirmForm();
            }
        }
        /// <summary>
        /// 確認ダイアログ表示
        /// </summary>
        /// <returns></returns>
        private bool ShowConfirmForm()
        {
            // A process with this exe name that belongs to an active user counts as already open.
            Process process = ProcessUtilEx.GetActiveUsersProcessByName(PROCESS_EXE_NAME);
            if (process != null)
            {
                try
                {
                    // Activation errors are swallowed; the call still returns true, so callers
                    // close this form.
                    WindowControl.SetActiveWindow(process.MainWindowHandle);
                }
                catch (Exception)
                {
                }
                return true;
            }

            try
            {
                // 確認ダイアログ表示
                ProcessUtil.RunWindowProgram(NcEnvironment.MakeProgramFilePath(PROCESS_EXE_NAME), null, false);
                // Returning true lets the caller close this form.
                return true;
            }
            catch (Exception nne)
            {
                NcLogger.Error(nne);
                NgMessageBox.ShowErrorMessage(IMessage.GetMessage("SEC-6271"), IMessage.GetMessage("SEC-6270"));
                // Returning false keeps this form open so the user can try again.
                return false;
            }
        }

        /// <summary>
        /// 使用されているリソースに後処理を実行します。
        /// </summary>
        /// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region コンポーネント デザイナーで生成されたコード

        /// <summary>
        /// デザイナー サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディターで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BzSecWarningForm));
            this.pictNG = new Melvato.Gui.Part.NgPictureBox();
            this.labelMessage = new Melvato.Gui.Part.NgLabel();
            ((System.ComponentModel.ISupportInitialize)(this.pictNG)).BeginInit();
            this.SuspendLayout();
            // 
            // pictNG
            // 
            resources.ApplyResources(this.pictNG, "pictNG");
            this.pictNG.Name = "pictNG";
            this.pictNG.TabStop = false;
            this.pictNG.MouseClick += new System.Windows.Forms.MouseEventHandler(this.pictNG_MouseClick);
            // 
            // labelMessage
            // 
            resources.ApplyResources(this.labelMessage, "labelMessage");
            this.labelMessage.Name = "labelMessage";
            this.labelMessage.MouseClick += new System.Windows.Forms.MouseEventHandler(this.labelMessage_MouseClick);
            // 
            // BzSecWarningForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Yellow;
            this.ControlBox = false;
            this.Controls.Add(this.labelMessage);
            this.Controls.Add(this.pictNG);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "BzSecWarningForm";
            this.Load += new System.EventHandler(this.BzSecWarningForm_Load);
            this.MouseClick += new System.Windows.Forms.MouseEventHandler(this.BzSecWarningForm_MouseClick);
            this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.BzSecWarningForm_KeyPress);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.BzSecWarningForm_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.pictNG)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private Melvato.Gui.Part.NgPictureBox pictNG;
        private Melvato.Gui.Part.NgLabel labelMessage;
    }
}
