/*
 * A progress dialog that shows a message label and animates trailing dots every 500 ms while
 * IsRunning is true. Load centers it over a visible owner, or else the dialog is centered on
 * screen, and then sets IsRunning. Stop clears IsRunning and halts the timer. Once shown, the
 * dialog activates itself and refreshes the owner whenever it is moved. System-menu close requests
 * are swallowed, so the dialog closes only when code closes it, and closing disposes the timer.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Melvato.Common;
using Melvato.Gui.Util;

namespace Melvato.Gui.Dialog
{
	/// <summary>
	/// NgDuringProcessingDialog の概要の説明です。
	/// </summary>
	internal class NgDuringProcessingDialog : Form
	{
		private System.ComponentModel.IContainer components;		/// 必要なデザイナ変数です。
        private System.Windows.Forms.Label labelProcessing;
        private System.Windows.Forms.Timer timer;
        private System.Windows.Forms.PictureBox pictureBox2;

        private const string END_STRING = "・・・";
        private const string END_CHARACTER = "・";

        public bool IsRunning
        {
            get;
            set;
        }

        private Form _Owner
        {
            get;
            set;
        }


        /// <summary>
        /// コンストラクタ
        /// </summary>
        protected NgDuringProcessingDialog()
        {
            //
            // Windows フォーム デザイナ サポートに必要です。
            //
            InitializeComponent();
            
            // Default title and label text, which the public constructor replaces only with
            // non-empty arguments.
            this.Text = NcMessage.GetMessage("NNW-4007");
            labelProcessing.Text = NcMessage.GetMessage("NNW-4008");
        }

        // NgDuringProcessingDialog に必要なメソッド
        public NgDuringProcessingDialog(Form parent, string title, string text )
            :this()
		{
            this._Owner = parent;

			if( string.IsNullOrEmpty( title ) == false )
			{
				this.Text = title;
			}

			if (string.IsNullOrEmpty(text) == false)
			{
				labelProcessing.Text = text;
			}

            // Manual start position lets FormProcessing_Load set Location over the owner; without
            // a usable owner the form centers on the screen.
            if (_Owner != null && _Owner.IsHandleCreated && _Owner.Visible)
			{
				this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			}
			else
			{
				this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			}
            // Stays false until Load, so timer ticks that fire before the form is loaded leave the
            // label unchanged.
            IsRunning = false;

            // ダイアログ表示
            Shown += delegate
            {
                try
                {
                    // Activation failure is ignored so showing the dialog never throws.
                    WindowControl.SetActivateWindow(this.Handle, true);
                }
                catch
                {
                }
                
                // Subscribed only after Shown, so moves made during setup do not trigger owner
                // refreshes.
                this.Move += delegate
                {
                    try
                    {
                        // 親をリフレッシュ
                        if (_Owner != null && _Owner.IsHandleCreated && _Owner.Visible )
                        {
                            _Owner.Refresh();
                            // Pumps pending messages so the owner repaints behind the dialog while
                            // it is being dragged.
                            System.Windows.Forms.Application.DoEvents();
                        }
                    }
                    catch
                    {
                    }
                };
            };
		}

        protected override void WndProc(ref Message m)
        {
            if (m.Msg == 0x112)          // WM_SYSCOMMAND
            {
                if (m.WParam.ToInt32() == 0xF060)   // SC_CLOSE
                {
                    // Swallowing SC_CLOSE blocks Alt+F4 and the system menu, but a call to Close
                    // from code still closes the form.
                    return;               // do nothing, no close possible
                }
            }
            base.WndProc(ref m);
        }

        // NgDuringProcessingDialog に必要なイベント
        private void FormProcessing_Load(object sender, EventArgs e)
        {
            try
			{
                // 親フォームの上に出す
				if( _Owner != null && _Owner.IsHandleCreated && _Owner.Visible )
				{
					// Example: owner at (100,100) sized 800x600 with a 300x100 dialog gives
					// (100+250, 100+250) = (350,350).
					Location = new Point(_Owner.Location.X + (_Owner.Width - this.Width) / 2, _Owner.Location.Y + (_Owner.Height - this.Height) / 2);
				}
			}catch{}

            IsRunning = true;
        }

        /// <summary>
        /// タイマーイベント
        /// 文字を動的に変える
        /// </summary>
        private void timer_Tick(object sender, EventArgs e)
        {
            // Ticks after Stop, or before Load, do nothing.
            if (!IsRunning)
            {
                return;
            }

            // 非同期用
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(RedrawLabelText));
                return;
            }

            // 非同期ではないなら直接描画する
            RedrawLabelText();
        }

        /// <summary>
        /// 描画処理
        /// </summary>
        private void RedrawLabelText()
        {
            // Example: "Processing" becomes "Processing・", then "Processing・・", then
            // "Processing・・・", and the next tick strips the three dots back to "Processing".
            if (labelProcessing.Text.EndsWith(END_STRING))
            {
                labelProcessing.Text = labelProcessing.Text.Replace(END_STRING, string.Empty);
            }
            else
            {
                labelProcessing.Text += END_CHARACTER;
            }

            labelProcessing.Invalidate();
        }

        void DuringProcessing_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
			{
				if(timer != null)
				{
					// The field is nulled so Stop skips the disposed timer after closing.
					timer.Dispose();
					timer = null;
				}
			}
			catch{}
        }

        public void Stop()
		{
			// Cleared first so any tick already queued returns without redrawing.
			IsRunning = false;

			if(timer != null && timer.Enabled == true)
			{
				timer.Stop();
				timer.Enabled = false;
			}
		}

        /// <summary>
		/// 使用中のリソースをすべてクリーンアップします。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

        /// <summary>
        /// デザイナ サポートに必要なメソッドです。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NgDuringProcessingDialog));
            this.labelProcessing = new System.Windows.Forms.Label();
            this.timer = new System.Windows.Forms.Timer(this.components);
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            this.SuspendLayout();
            // 
            // labelProcessing
            // 
            this.labelProcessing.AccessibleDescription = null;
            this.labelProcessing.AccessibleName = null;
            resources.ApplyResources(this.labelProcessing, "labelProcessing");
            this.labelProcessing.AutoEllipsis = true;
            this.labelProcessing.Name = "labelProcessing";
            // 
            // timer
            // 
            this.timer.Enabled = true;
            this.timer.Interval = 500;
            this.timer.Tick += new System.EventHandler(this.timer_Tick);
            // 
            // pictureBox2
            // 
            this.pictureBox2.AccessibleDescription = null;
            this.pictureBox2.AccessibleName = null;
            resources.ApplyResources(this.pictureBox2, "pictureBox2");
            this.pictureBox2.BackgroundImage = null;
            this.pictureBox2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.pictureBox2.Font = null;
            this.pictureBox2.ImageLocation = null;
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.TabStop = false;
            // 
            // NgDuringProcessingDialog
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.ControlBox = false;
            this.Controls.Add(this.pictureBox2);
            this.Controls.Add(this.labelProcessing);
            this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
            this.Font = null;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = null;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "NgDuringProcessingDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.FormProcessing_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.DuringProcessing_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
