/*
 * Shows a message dialog with an icon, a message label, a chosen set of buttons and an optional
 * extra control, and reports the pressed button through clickButtonResult. The constructor runs in
 * a fixed order. InitializeComponent builds the controls, SetIconImage and PlacementButton set the
 * icon and buttons, the text is resolved (a '#'-prefixed id is looked up through NcMessage), then
 * AddContextMenu attaches the copy menu and DoLayout sizes the split container and form around the
 * measured label. An extra control is either shown permanently or hidden behind buttonToggle,
 * which grows or shrinks the form by the height stored in its Tag.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Melvato.Common;
using Melvato.Gui.Util;
using Melvato.Util;
using Melvato.Util.Text;

namespace Melvato.Gui.Dialog
{
	/// <summary>
	/// 標準メッセージダイアログ
	/// </summary>
	internal class NgMessageDialog : Form
	{
		/// <summary>
		/// メッセージ部分とボタン部分を区切る点線の幅
		/// VS展開時にコントロールが大幅にずれるのを防ぐため定数とする。
		/// </summary>
		private const int splitterW = 1;

		/// <summary>
		/// クリックされたボタンの戻り値
		/// </summary>
		internal DialogResult clickButtonResult;

		/// <summary>
		/// 言語増強機能が有効か
		/// </summary>
		private bool enableLanguageProduct;

		/// <summary>
		/// 現在のTabStopIndex
		/// </summary>
		private int currentTabStopIndex;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="message">MSGIDを#付で指定可能</param>
		/// <param name="title">タイトル</param>
		/// <param name="button"></param>
		/// <param name="icon"></param>
		public NgMessageDialog(string message, string title, MessageBoxButtons button, MessageBoxIcon icon)
			: this(message, title, button, icon, null)
		{
		}

		/// <summary>
		/// <para>付加的windowを表示できる引数のあるコンストラクタ</para>
		/// <para>付加的windowのTagに文字列が指定されていた場合FormBorderStyleを上書きする</para>
		/// <para>付加的windowのTagが"Expandable"で始まる指定の場合は縮小と拡大を可能にする</para>
		/// </summary>
		/// <param name="message">MSGIDを#付で指定可能</param>
		/// <param name="title">タイトル</param>
		/// <param name="button"></param>
		/// <param name="icon"></param>
		/// <param name="additional"></param>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		public NgMessageDialog(string message, string title, MessageBoxButtons button, MessageBoxIcon icon, Control additional)
		{
			// Must run first, because every later step reads or writes the controls created here.
			this.InitializeComponent();

			// Only non-Japanese cultures get the Complete image on OK and Yes. The language
			// product flag can only become true inside this branch, so DoLayout never widens the
			// label for a Japanese culture.
			if (!this.DesignMode && !NcCultureInfo.IsLanguageJp())
			{
				this.buttonOK.Image = Properties.Resources.Complete;
				this.buttonYes.Image = Properties.Resources.Complete;
				if (NcEnvironment.IsLanguageProductEnabled())
				{
					this.enableLanguageProduct = true;
				}
			}

			if (message == null)
			{
				message = string.Empty;
			}

			// A null title becomes an empty caption rather than being passed to Text.
			this.Text = title != null ? title : string.Empty;

			// Icon and buttons are set before the text so that DoLayout, which runs last, sees the
			// final icon size; SetIconImage shrinks the icon to 0x0 when there is none.
			this.SetIconImage(icon);
			this.PlacementButton(button, icon);

			// Stays None until one of the four button handlers overwrites it right before Close.
			this.clickButtonResult = DialogResult.None;

			// Only a '#' followed by exactly eight more characters counts as a message id; the
			// eight characters after '#' are passed to NcMessage.GetMessage. Any other string,
			// including a longer '#' string, is shown as it is.
			if (message.StartsWith("#", StringComparison.Ordinal) && message.Length == 9)
			{
				try
				{
					// If the lookup throws, the catch below shows the raw text, leading '#'
					// included.
					this.textMessage.Text = NcMessage.GetMessage(message.Substring(1));
				}
				catch
				{
					this.textMessage.Text = message;
				}
			}
			else
			{
				this.textMessage.Text = message;
			}

			// Runs after the text is final, because the menu offers text copy only for a non-empty
			// label.
			this.AddContextMenu(this.textMessage.Text);
			// Runs last, since it measures the label's current size and the icon placement to size
			// the form.
			this.DoLayout(additional);
		}

		/// <summary>
		/// 展開と縮小の切り替えを可能にする処理
		/// </summary>
		/// <param name="value">オンオフ</param>
		/// <param name="height">切り替えの高さ</param>
		public void SetExpandable(bool value, int height)
		{
			// When value is false, only visibility, enabling and tab stop are switched off; the
			// stored Tag height and the toggle text are kept.
			if (value)
			{
				// The designer list already holds the menu image at index 0, so the two keyed
				// images are added at most once, even if this is called more than once.
				if (this.imgToggle.Images.Count < 2)
				{
					this.imgToggle.Images.Add("Expand", Properties.Resources.Button_Expand);
					this.imgToggle.Images.Add("Shrink", Properties.Resources.Button_Shrink);
				}

				if (!this.buttonPanel.AutoSize)
				{
					this.buttonPanel.AutoSize = true;
				}

				if (this.buttonToggle.ImageList == null)
				{
					this.buttonToggle.ImageList = this.imgToggle;
				}

				// Text, Checked and the Expand image are set only on the first enabling. Later
				// calls keep the current expanded or collapsed state and just replace the height
				// in Tag.
				if (string.IsNullOrEmpty(this.buttonToggle.Text))
				{
					this.buttonToggle.Text = NcMessage.GetMessage("NNW-4013");
					this.buttonToggle.Checked = true;
					this.buttonToggle.ImageKey = "Expand";
				}

				// Negative heights are clamped to 0. buttonToggle_Click parses this boxed int back
				// through ToString.
				this.buttonToggle.Tag = Math.Max(0, height);
			}

			this.buttonToggle.Enabled = value;
			this.buttonToggle.Visible = value;
			this.buttonToggle.TabStop = value;
		}

		/// <summary>
		/// はいボタンの有効/無効を設定する
		/// </summary>
		/// <param name="enabled">有効か</param>
		public void SetYesEnabled(bool enabled)
		{
			// Can be called after construction, e.g. to block Yes until the caller allows it;
			// nothing in this class re-enables it.
			this.buttonYes.Enabled = enabled;
		}

		/// <summary>
		/// OKを"閉じる"に変更
		/// </summary>
		/// <param name="isOKToClose">OK->"閉じる"の変更を行うかどうか</param>
		public void SetOKTextToClose(bool isOKToClose)
		{
			if (isOKToClose)
			{
				// Passing false leaves the current OK text unchanged; it does not restore an
				// earlier text.
				this.buttonOK.Text = NcMessage.GetMessage(NcCultureInfo.CurrentCulture, "RUA-0427");
			}
		}

		/// <summary>
		/// 右クリックメニューの追加
		/// </summary>
		/// <param name="message">メッセージテキスト有無判定</param>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		private void AddContextMenu(string message)
		{
			try
			{
				ContextMenuStrip cms = new ContextMenuStrip();

				cms.RenderMode = ToolStripRenderMode.System;

				cms.SuspendLayout();

				// The first image of imgToggle, loaded from the resource stream in
				// InitializeComponent, is used as the menu icon.
				ToolStripMenuItem mi = new ToolStripMenuItem(NcMessage.GetMessage("NNW-4010"), this.imgToggle.Images[0]);
				if (!string.IsNullOrEmpty(message))
				{
					mi.DropDownItems.Add(NcMessage.GetMessage("NNW-4011"), null, new EventHandler(this.CopyTextToClipboard));
				}

				// The screenshot entry is always added, even for an empty message.
				mi.DropDownItems.Add(NcMessage.GetMessage("NNW-4012"), null, new EventHandler(this.CopyImageToClipboard));
				cms.Items.Add(mi);

				cms.ResumeLayout(false);

				this.ContextMenuStrip = cms;
			}
			catch
			{
				//ここでの失敗はダイアログ表示には影響はないのでスルー
			}
		}

		/// <summary>
		/// <para>レイアウトの決定</para>
		/// <para>付加的windowが無い場合は通常のダイアログの大きさがサイズ</para>
		/// <para>付加的windowは左上を基準にサイズを決める</para>
		/// <para>付加的windowのDockStyle.Fillは、レイアウト完了後に設定し、ネストした2つ目のMessageDialog表示の問題を回避する</para>
		/// </summary>
		/// <param name="additional"><see cref="NgMessageDialog(string, string, MessageBoxButtons, MessageBoxIcon, Control)"/>を参照</param>
		private void DoLayout(Control additional)
		{
			// スクリーンサイズの取得
			Size screenSize = GuiUtil.GetScreenSize(this);

			// フォームとSplitContainerの大きさの差異
			Size diffSplitter = new Size(this.Width - this.splitContainer.Width, this.Height - this.splitContainer.Height);

			// メッセージ部分の余白
			Size diffMessage = new Size(this.pictureIcon.Left * 3, this.pictureIcon.Top * 2);

			bool isWrapped = false; // 言語増強機能有効時のサイズ算出時に折り返しをしているかどうか
			// Example: on a 1920-pixel-wide screen, a label wider than 1728 pixels is rewrapped,
			// and WordWrap receives 193, which is 10 percent of the width plus one.
			if (textMessage.Size.Width > (int)(screenSize.Width * 0.9))
			{
				// isWrapped makes the language-product branch below enlarge the height by 1.5
				// instead of 2, because the wrapped text is already taller.
				textMessage.Text = this.textMessage.Text.WordWrap((int)(screenSize.Width * 0.1) + 1); // 指定幅で折り返し
				isWrapped = true;
			}

			this.SuspendLayout();

			// 言語増強用
			// 文字切れが起こらないようにメッセージ枠の文字列領域を広げる
			if (this.enableLanguageProduct)
			{
				// The label is made at least as wide as the space to the panel's right edge minus
				// a 20-pixel margin. AutoSize is switched off so the enlarged size is not measured
				// back down.
				int textmessageW = Math.Max(this.textMessage.Width, this.messagePanel.Width - this.textMessage.Location.X - 20);
				// Example: a 40-pixel label becomes 80 pixels high, or 60 pixels if it was wrapped
				// above.
				int textmessageH = (int)(this.textMessage.Height * (isWrapped ? 1.5 : 2));
				this.textMessage.AutoSize = false;
				this.textMessage.Width = textmessageW;
				this.textMessage.Height = textmessageH;
			}

			// ダイアログ標準サイズ//最低限の大きさ
			int messageW = this.messagePanel.Padding.Left + this.messagePanel.Padding.Right + this.pictureIcon.Width + this.textMessage.Width + diffMessage.Width;
			// The taller of icon and label sets the content height. diffMessage adds three
			// icon-left margins across and two icon-top margins down, e.g. icon at (12,12) adds 36
			// and 24.
			int messageH = this.messagePanel.Padding.Top + this.messagePanel.Padding.Bottom + Math.Max(this.pictureIcon.Height, this.textMessage.Height) + diffMessage.Height;


			// 付加的window付きの場合のサイズ
			if (additional != null)
			{
				// Additional画面のサイズ
				int additionalH = 0;

				// 展開と縮小の切り替えを行わないか
				bool isToggle = true;
				// A Tag starting with "Expandable" (in any letter case) makes isToggle false,
				// which leads to SetExpandable below. Any other Tag keeps the extra control always
				// visible and may give a border style.
				if (additional.Tag != null && additional.Tag.ToString().StartsWith("Expandable", StringComparison.OrdinalIgnoreCase))
				{
					// In this case the panel docking and border style are left as designed.
					isToggle = false;
				}
				else
				{
					// messageDialogとadditionalを合わせてダイアログボックスができる
					this.messagePanel.Dock = DockStyle.None;

					// FormBorderStyleの指定があるかつ既存のFormBorderStyleと異なる場合に適用
					FormBorderStyle formBorder = EnumUtil.Parse<FormBorderStyle>(additional.Tag, this.FormBorderStyle);
					// EnumUtil.Parse is given the current style as its second argument. A
					// different result switches the border and lets the size grip appear.
					if (formBorder != this.FormBorderStyle)
					{
						// The Sizable check near the end of DoLayout reads this value to fix the
						// minimum size.
						this.FormBorderStyle = formBorder;
						this.SizeGripStyle = SizeGripStyle.Auto;
					}
				}

				if (!additional.MinimumSize.IsEmpty)
				{
					// Each axis is the larger of the form and control minimums, capped at the
					// screen size but never below 640x480. Example: screen 1280x720, control
					// minimum 800x900 and form minimum 300x200 give 800x720.
					if (this.MinimumSize.Width < additional.MinimumSize.Width || this.MinimumSize.Height < additional.MinimumSize.Height)
					{
						// as Form
						this.MinimumSize = new Size(
							Math.Min(Math.Max(screenSize.Width, 640), Math.Max(this.MinimumSize.Width, additional.MinimumSize.Width)),
							Math.Min(Math.Max(screenSize.Height, 480), Math.Max(this.MinimumSize.Height, additional.MinimumSize.Height)));
					}
				}

				// additionalの調節ののち、順番に足していけばダイアログボックスができる
				this.messagePanel.SuspendLayout();

				// Docking is removed so that Location and Size below take effect. Fill is applied
				// only later, in MessagePanel_Load.
				additional.Dock = DockStyle.None;

				// additionalのロケーションでAnchorStyle設定を利用可能にする
				const AnchorStyles paramAnchorStyle = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
				// Anchoring all four sides makes the control stretch with the panel once the form
				// is resized or the panel is docked.
				additional.Anchor = paramAnchorStyle;

				// 合体作成点を決定
				additional.Location = new Point(this.pictureIcon.Left, Math.Max(this.pictureIcon.Height, this.textMessage.Height) + (this.pictureIcon.Top * 2));

				// A wider extra control widens the dialog to its width plus its left margin on
				// both sides and the panel padding.
				if (messageW < additional.Width)
				{
					// additionalの横幅に合わせる
					messageW = this.messagePanel.Padding.Left + this.messagePanel.Padding.Right + additional.Width + (additional.Left * 2);
				}

				// Controls shorter than 16 pixels are given 60. Example: with an icon top of 12, a
				// 10-pixel control adds 60+24=84 and a 200-pixel one adds 224.
				additionalH = (additional.Height < 16 ? 60 : additional.Height) + (this.pictureIcon.Top * 2);

				// messagePanelをadditionalを含む大きさまで拡大
				this.messagePanel.Width = messageW;
				// The panel always has room for the control. In the toggle case, though, the split
				// distance below uses only messageH, so the form first opens with the control
				// hidden below the button area.
				this.messagePanel.Height = messageH + additionalH;
				// The isToggle true branch is the always-visible case, so its height counts toward
				// the initial split distance.
				if (isToggle)
				{
					// フォーム未拡張時の高さ
					messageH += additionalH;
				}
				else
				{
					// 展開と縮小の切り替えを有効にする
					SetExpandable(true, additionalH);
				}

				// additionalをmessagePanelに合わせた大きさにする
				additional.Width = Math.Max(0, this.messagePanel.Width - additional.Left - this.pictureIcon.Left);
				// The size is clamped to 0 so a panel smaller than the offsets cannot give a
				// negative size.
				additional.Height = Math.Max(0, this.messagePanel.Height - additional.Top - this.pictureIcon.Top);

				// ボタンを除く上部分の大きさが決定したのでpanel追加
				this.messagePanel.Controls.Add(additional);

				this.messagePanel.ResumeLayout(false);

				// Docking to Fill is put off until Load, after this size calculation is complete.
				this.Load += new EventHandler(this.MessagePanel_Load);
			}

			// 縦横の大きさ
			this.splitContainer.Width = Math.Max(messageW, this.buttonPanel.Width);
			// Adds splitterW so that the message part gets exactly messageH once SplitterDistance
			// is set.
			this.splitContainer.Height = messageH + this.buttonPanel.Height + splitterW;

			// SplitContainerSplitterWidthが大幅にずれる対策(FixedPanel.Panel2は有効)
			this.splitContainer.SplitterWidth = splitterW;
			// FixedPanel.Panel2 keeps the button area's height fixed, so later resizing, including
			// the toggle, changes only the message part.
			this.splitContainer.SplitterDistance = messageH;

			// フォームの大きさ
			this.Size = new System.Drawing.Size(this.splitContainer.Width + diffSplitter.Width, this.splitContainer.Height + diffSplitter.Height);
			// Matches both Sizable and SizableToolWindow. It stops the user from dragging a
			// sizable dialog smaller than its computed size.
			if (this.FormBorderStyle.ToString().StartsWith("Sizable", StringComparison.OrdinalIgnoreCase))
			{
				this.MinimumSize = new System.Drawing.Size(Math.Max(this.Width, this.MinimumSize.Width), Math.Max(this.Height, this.MinimumSize.Height));
			}

			this.ResumeLayout();
			// Forces the layout that was suspended above to be applied at once with the new sizes.
			this.PerformLayout();
		}

		/// <summary>
		/// ロード時に最前面表示にする
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="e">eventargs</param>
		private void NgMessageBox_load(object sender, EventArgs e)
		{
			// Wired to Load in InitializeComponent, so the dialog is raised above other windows
			// before it first appears.
			this.TopMost = true;
		}

		/// <summary>
		/// DoLayoutで付加的windowを追加した場合
		/// レイアウト完了後にDockStyle.Fillに書き変え
		/// ネストした2つ目のNgMessageDialogの表示の問題を回避する
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="e">eventargs</param>
		private void MessagePanel_Load(object sender, EventArgs e)
		{
			// Runs only for dialogs with an extra control, because DoLayout subscribes it only
			// then. The Dock check keeps a repeated Load from relaying out.
			if (this.messagePanel.Dock != System.Windows.Forms.DockStyle.Fill)
			{
				this.messagePanel.Dock = DockStyle.Fill;
				this.PerformLayout();
			}
		}

		/// <summary>
		/// メッセージボックスの表示時にアクティブにする
		/// </summary>
		/// <param name="sender">Form</param>
		/// <param name="e">成立イベント</param>
		private void NgMessageDialog_Shown(object sender, EventArgs e)
		{
			// Runs on Shown, after the window handle exists and is visible, so the activation
			// request has a real window.
			WindowControl.SetActivateWindow(this.Handle, true);
		}

		/// <summary>
		/// OKボタンがクリックされたときの処理
		/// MessageDialog閉じてClickButtonResult.=Okを
		/// ButtonClickを渡してDialogResult.Okを呼び出し元に渡す
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="e">eventargs</param>
		private void buttonOK_Click(object sender, EventArgs e)
		{
			// Formクラスにおいてユーザに確認したボタン
			this.clickButtonResult = System.Windows.Forms.DialogResult.OK;
			// Close goes through WM_CLOSE, not the system close command, so WndProc does not block
			// it.
			this.Close();
		}

		/// <summary>
		/// CancelボタンがクリックされたときにMessageDialog閉じて
		/// ClickButtonResultに=Cancelを代入し呼出し元に渡す
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="e">eventargs</param>
		private void buttonCancel_Click(object sender, EventArgs e)
		{
			// Formクラスにおいてユーザに確認したボタン
			this.clickButtonResult = System.Windows.Forms.DialogResult.Cancel;
			// For OK-only dialogs Esc is also bound to OK, so this handler is reached only where
			// Cancel is shown.
			this.Close();
		}

		/// <summary>
		/// YesボタンがクリックされたときにMessageDialog閉じて ClickButtonResultに
		/// =Yesを代入し呼出し元に渡す
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="e">eventargs</param>
		private void buttonYes_Click(object sender, EventArgs e)
		{
			// Formクラスにおいてユーザに確認したボタン
			this.clickButtonResult = System.Windows.Forms.DialogResult.Yes;
			this.Close();
		}

		/// <summary>
		/// NoがクリックされたときにMessageDialog 閉じてClickButtonResultに
		/// =Noを代入し呼出し元に渡す
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="e">eventargs</param>
		private void buttonNo_Click(object sender, EventArgs e)
		{
			// Formクラスにおいてユーザに確認したボタン
			this.clickButtonResult = System.Windows.Forms.DialogResult.No;
			// Like the other three handlers, the result is stored before Close, so the caller sees
			// it once the form has closed.
			this.Close();
		}

		/// <summary>
		/// アイコンイメージ反映
		/// </summary>
		/// <param name="icon">MessageBoxIcon</param>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		private void SetIconImage(MessageBoxIcon icon)
		{
			Icon image = null;
			// Information has the same enum value as Asterisk, and Hand and Stop the same as
			// Error, so they match these branches too.
			if (icon == MessageBoxIcon.Asterisk)
			{
				image = SystemIcons.Asterisk;
			}
			else if (icon == MessageBoxIcon.Error)
			{
				image = SystemIcons.Error;
			}
			else if (icon == MessageBoxIcon.Exclamation)
			{
				image = SystemIcons.Exclamation;
			}
			else if (icon == MessageBoxIcon.Question)
			{
				image = SystemIcons.Question;
			}
			else
			{
				// None, and any value not matched above, hides the icon and makes it 0x0, so
				// DoLayout sizes the dialog as text only.
				this.pictureIcon.Size = new Size(0, 0);
				this.pictureIcon.Visible = false;
				return;
			}

			try
			{
				// The bitmap copy is shown in the PictureBox. A conversion failure just leaves the
				// icon empty.
				this.pictureIcon.Image = image.ToBitmap();
				image.Dispose();
			}
			catch
			{
				// unknown icon...
			}
		}

		/// <summary>
		/// 表示ボタンの判定と配置，
		/// ダイアログのDialogResult.に関するイベント指示を受け持つ
		/// </summary>
		/// <param name="button">表示ボタン</param>
		/// <param name="icon">アイコンの色</param>
		private void PlacementButton(MessageBoxButtons button, MessageBoxIcon icon)
		{
			// OKボタンを表示したいとき
			if (button == MessageBoxButtons.OKCancel)
			{
				// Stop has the same enum value as Error, and Warning the same as Exclamation. For
				// these, Enter triggers OK while the Cancel button starts with focus.
				if (icon == MessageBoxIcon.Stop || icon == MessageBoxIcon.Warning || icon == MessageBoxIcon.Error)
				{
					this.UseButton(this.buttonOK, true);
					this.UseButton(this.buttonCancel, true);
					this.UseButton(this.buttonYes, false);
					this.UseButton(this.buttonNo, false);
					// The order of the UseButton calls sets the tab order: the first visible
					// button gets index 0.
					this.SetFormControlButton(this.buttonOK, this.buttonCancel, this.buttonCancel);
				}
				else
				{
					this.UseButton(this.buttonOK, true);
					this.UseButton(this.buttonCancel, true);
					this.UseButton(this.buttonYes, false);
					this.UseButton(this.buttonNo, false);
					this.SetFormControlButton(this.buttonOK, this.buttonCancel, this.buttonOK);
				}

				return;
			}

			// YesNo
			if (button == MessageBoxButtons.YesNo)
			{
				this.UseButton(this.buttonYes, true);
				this.UseButton(this.buttonNo, true);
				this.UseButton(this.buttonOK, false);
				this.UseButton(this.buttonCancel, false);
				// Esc triggers No, Enter triggers Yes.
				this.SetFormControlButton(this.buttonYes, this.buttonNo, this.buttonYes);
				return;
			}

			// YesNoCancel
			if (button == MessageBoxButtons.YesNoCancel)
			{
				this.UseButton(this.buttonYes, true);
				this.UseButton(this.buttonNo, true);
				this.UseButton(this.buttonCancel, true);
				this.UseButton(this.buttonOK, false);
				// With three buttons, Esc maps to Cancel rather than No.
				this.SetFormControlButton(this.buttonYes, this.buttonCancel, this.buttonYes);
				return;
			}

			// OK only (don't display cancel button)
			this.UseButton(this.buttonOK, true);
			this.UseButton(this.buttonCancel, false);
			this.UseButton(this.buttonYes, false);
			this.UseButton(this.buttonNo, false);
			this.SetFormControlButton(this.buttonOK, this.buttonOK, this.buttonOK);
		}

		/// <summary>
		/// 指定したボタンならレイアウトに置く
		/// TabStopIndexを設定しタブにも置く
		/// </summary>
		/// <param name="b">対象Button</param>
		/// <param name="isUse">登録するかどうか</param>
		private void UseButton(Button b, bool isUse)
		{
			if (isUse)
			{
				b.Visible = true;
				b.TabStop = true;
				// The counter is never reset, and it is only used during construction, so visible
				// buttons are numbered 0, 1, 2 in call order.
				b.TabIndex = this.currentTabStopIndex++;
			}
			else
			{
				b.Visible = false;
				b.TabStop = false;
				// Hidden buttons are pushed to the end of the tab order and skipped as tab stops.
				b.TabIndex = int.MaxValue;
			}
		}

		/// <summary>
		/// Enter押したときアクティブになるボタンとその動作（OKを押すか，Cancelを押すか等）を決定
		/// </summary>
		/// <param name="ent">決定ボタン</param>
		/// <param name="can">取消ボタン</param>
		/// <param name="act">アクティブのボタン</param>
		private void SetFormControlButton(Button ent, Button can, Button act)
		{
			// AcceptButton and CancelButton bind Enter and Esc to the given buttons' Click, so
			// keyboard use goes through the same handlers as the mouse.
			this.AcceptButton = ent;
			this.CancelButton = can;
			this.ActiveControl = act;
		}

		/// <summary>
		/// テキスト => クリップボード
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="e">eventargs</param>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		private void CopyTextToClipboard(object sender, EventArgs e)
		{
			try
			{
				if (!string.IsNullOrEmpty(this.textMessage.Text))
				{
					// The pieces from SplitLines are rejoined with Environment.NewLine before
					// copying.
					string s = string.Join(Environment.NewLine, this.textMessage.Text.SplitLines());

					// Clipboard calls are marshalled to the form's thread when this is reached
					// from another thread.
					if (this.InvokeRequired)
					{
						this.Invoke(new System.Windows.Forms.MethodInvoker(delegate() { Clipboard.SetText(s); }));
					}
					else
					{
						Clipboard.SetText(s);
					}
				}
			}
			catch
			{
				//ここでの失敗はダイアログ表示には影響はないのでスルー
			}
		}

		/// <summary>
		/// 画像 => クリップボード
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="e">eventargs</param>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		private void CopyImageToClipboard(object sender, EventArgs e)
		{
			try
			{
				// 右クリックメニューが残らないようにクローズしメニューが含まれない画像作成する
				if (this.ContextMenuStrip != null)
				{
					this.ContextMenuStrip.Close();
					// The loop runs once so the closed menu is erased from the screen before the
					// capture reads it back.
					Application.DoEvents();
				}

				Bitmap bmp = new Bitmap(this.Width, this.Height);

				Graphics g = Graphics.FromImage(bmp);
				// Copies the screen area at the form's location and size. Anything drawn over the
				// dialog there at that moment ends up in the image.
				g.CopyFromScreen(this.Location, new Point(0, 0), bmp.Size);
				g.Dispose();

				if (this.InvokeRequired)
				{
					this.Invoke(new System.Windows.Forms.MethodInvoker(delegate() { Clipboard.SetImage(bmp); }));
				}
				else
				{
					Clipboard.SetImage(bmp);
				}

				bmp.Dispose();
			}
			catch
			{
				//ここでの失敗はダイアログ表示には影響はないのでスルー
			}
		}

		/// <summary>
		/// 展開/縮小ボタンを押したときの処理
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="e">eventargs</param>
		private void buttonToggle_Click(object sender, EventArgs e)
		{
			// Guards against clicks while the toggle is disabled or hidden by SetExpandable(false,
			// ...).
			if (!this.buttonToggle.Visible || !this.buttonToggle.Enabled)
			{
				return;
			}

			if (this.buttonToggle.Tag == null)
			{
				return;
			}

			int toggleHeight = 0;
			// AutoCheck is off in the designer, so Checked changes only in this method: true means
			// collapsed and the next click expands.
			if (int.TryParse(this.buttonToggle.Tag.ToString(), out toggleHeight))
			{
				if (!this.buttonToggle.Checked)
				{
					this.Size = new Size(this.Size.Width, this.Size.Height - Math.Max(0, toggleHeight));
					this.buttonToggle.Text = NcMessage.GetMessage("NNW-4013");
					this.buttonToggle.ImageKey = "Expand";
				}
				else
				{
					// Example: with Tag 84, a 300-pixel form grows to 384. The fixed button panel
					// keeps its size, so the extra control is revealed.
					this.Size = new Size(this.Size.Width, this.Size.Height + Math.Max(0, toggleHeight));
					this.buttonToggle.Text = NcMessage.GetMessage("NNW-4014");
					this.buttonToggle.ImageKey = "Shrink";
				}

				this.buttonToggle.Checked = !this.buttonToggle.Checked;
			}
		}

		/// <summary>
		/// システムメニューからのクローズ(Alt+F4等)を抑止
		/// </summary>
		/// <param name="m"></param>
		protected override void WndProc(ref Message m)
		{
			// WM_SYSCOMMAND / SC_CLOSE
			if (m.Msg == 0x0112 && m.WParam.ToInt32() == 0xF060)
			{
				// The message is dropped without calling base. ControlBox is false, and this also
				// catches Alt+F4; the button Close calls are not affected.
				return;
			}

			base.WndProc(ref m);
		}

		/// <summary>
		/// Dispose
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (this.components != null))
			{
				// components owns imgToggle, which is not a child control, so it is disposed here
				// rather than through the control tree.
				this.components.Dispose();
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// InitializeComponents
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NgMessageDialog));
			this.splitContainer = new System.Windows.Forms.SplitContainer();
			this.messagePanel = new System.Windows.Forms.Panel();
			this.textMessage = new System.Windows.Forms.Label();
			this.pictureIcon = new System.Windows.Forms.PictureBox();
			this.buttonToggle = new System.Windows.Forms.RadioButton();
			this.imgToggle = new System.Windows.Forms.ImageList(this.components);
			this.buttonPanel = new System.Windows.Forms.FlowLayoutPanel();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonNo = new System.Windows.Forms.Button();
			this.buttonYes = new System.Windows.Forms.Button();
			this.splitContainer.Panel1.SuspendLayout();
			this.splitContainer.Panel2.SuspendLayout();
			this.splitContainer.SuspendLayout();
			this.messagePanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureIcon)).BeginInit();
			this.buttonPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// splitContainer
			// 
			this.splitContainer.AccessibleDescription = null;
			this.splitContainer.AccessibleName = null;

			resources.ApplyResources(this.splitContainer, "splitContainer");
			this.splitContainer.BackgroundImage = null;
			this.splitContainer.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
			this.splitContainer.Font = null;
			this.splitContainer.Name = "splitContainer";
			// 
			// splitContainer.Panel1
			// 
			this.splitContainer.Panel1.AccessibleDescription = null;
			this.splitContainer.Panel1.AccessibleName = null;

			resources.ApplyResources(this.splitContainer.Panel1, "splitContainer.Panel1");
			this.splitContainer.Panel1.BackgroundImage = null;
			this.splitContainer.Panel1.Controls.Add(this.messagePanel);
			this.splitContainer.Panel1.Font = null;
			// 
			// splitContainer.Panel2
			// 
			this.splitContainer.Panel2.AccessibleDescription = null;
			this.splitContainer.Panel2.AccessibleName = null;

			resources.ApplyResources(this.splitContainer.Panel2, "splitContainer.Panel2");
			this.splitContainer.Panel2.BackgroundImage = null;
			this.splitContainer.Panel2.Controls.Add(this.buttonToggle);
			this.splitContainer.Panel2.Controls.Add(this.buttonPanel);
			this.splitContainer.Panel2.Font = null;
			this.splitContainer.TabStop = false;
			// 
			// messagePanel
			// 
			this.messagePanel.AccessibleDescription = null;
			this.messagePanel.AccessibleName = null;
			resources.ApplyResources(this.messagePanel, "messagePanel");
			this.messagePanel.BackgroundImage = null;
			this.messagePanel.Controls.Add(this.textMessage);
			this.messagePanel.Controls.Add(this.pictureIcon);
			this.messagePanel.Font = null;
			this.messagePanel.Name = "messagePanel";
			// 
			// textMessage
			// 
			this.textMessage.AccessibleDescription = null;
			this.textMessage.AccessibleName = null;

			resources.ApplyResources(this.textMessage, "textMessage");
			this.textMessage.BackColor = System.Drawing.Color.Transparent;
			this.textMessage.Font = null;
			this.textMessage.Name = "textMessage";
			this.textMessage.UseMnemonic = false;

			// 
			// pictureIcon
			// 
			this.pictureIcon.AccessibleDescription = null;
			this.pictureIcon.AccessibleName = null;

			resources.ApplyResources(this.pictureIcon, "pictureIcon");
			this.pictureIcon.BackgroundImage = null;
			this.pictureIcon.Font = null;
			this.pictureIcon.ImageLocation = null;
			this.pictureIcon.Name = "pictureIcon";
			this.pictureIcon.TabStop = false;
			// 
			// buttonToggle
			// 
			this.buttonToggle.AccessibleDescription = null;
			this.buttonToggle.AccessibleName = null;
			resources.ApplyResources(this.buttonToggle, "buttonToggle");
			this.buttonToggle.AutoCheck = false;
			this.buttonToggle.BackgroundImage = null;
			this.buttonToggle.FlatAppearance.BorderSize = 0;
			this.buttonToggle.FlatAppearance.CheckedBackColor = System.Drawing.Color.Transparent;
			this.buttonToggle.Font = null;
			this.buttonToggle.ImageList = this.imgToggle;
			this.buttonToggle.Name = "buttonToggle";
			this.buttonToggle.UseVisualStyleBackColor = true;
			this.buttonToggle.Click += new System.EventHandler(this.buttonToggle_Click);
			// 
			// imgToggle
			// 
			this.imgToggle.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imgToggle.ImageStream")));
			this.imgToggle.TransparentColor = System.Drawing.Color.Transparent;
			this.imgToggle.Images.SetKeyName(0, "clipImage.png");
			// 
			// buttonPanel
			// 
			this.buttonPanel.AccessibleDescription = null;
			this.buttonPanel.AccessibleName = null;

			resources.ApplyResources(this.buttonPanel, "buttonPanel");
			this.buttonPanel.BackgroundImage = null;
			this.buttonPanel.Controls.Add(this.buttonCancel);
			this.buttonPanel.Controls.Add(this.buttonOK);
			this.buttonPanel.Controls.Add(this.buttonNo);
			this.buttonPanel.Controls.Add(this.buttonYes);
			this.buttonPanel.Font = null;
			this.buttonPanel.Name = "buttonPanel";
			// 
			// buttonCancel
			// 
			this.buttonCancel.AccessibleDescription = null;
			this.buttonCancel.AccessibleName = null;

			resources.ApplyResources(this.buttonCancel, "buttonCancel");
			this.buttonCancel.BackgroundImage = null;
			this.buttonCancel.Font = null;
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
			// 
			// buttonOK
			// 
			this.buttonOK.AccessibleDescription = null;
			this.buttonOK.AccessibleName = null;

			resources.ApplyResources(this.buttonOK, "buttonOK");
			this.buttonOK.BackgroundImage = null;
			this.buttonOK.Font = null;
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.UseVisualStyleBackColor = true;
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			// 
			// buttonNo
			// 
			this.buttonNo.AccessibleDescription = null;
			this.buttonNo.AccessibleName = null;

			resources.ApplyResources(this.buttonNo, "buttonNo");
			this.buttonNo.BackgroundImage = null;
			this.buttonNo.Font = null;
			this.buttonNo.Name = "buttonNo";
			this.buttonNo.UseVisualStyleBackColor = true;
			this.buttonNo.Click += new System.EventHandler(this.buttonNo_Click);
			// 
			// buttonYes
			// 
			this.buttonYes.AccessibleDescription = null;
			this.buttonYes.AccessibleName = null;

			resources.ApplyResources(this.buttonYes, "buttonYes");
			this.buttonYes.BackgroundImage = null;
			this.buttonYes.Font = null;
			this.buttonYes.Name = "buttonYes";
			this.buttonYes.UseVisualStyleBackColor = true;
			this.buttonYes.Click += new System.EventHandler(this.buttonYes_Click);
			// 
			// NgMessageDialog
			// 
			this.AcceptButton = this.buttonOK;
			this.AccessibleDescription = null;
			this.AccessibleName = null;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackgroundImage = null;
			this.ControlBox = false;
			this.Controls.Add(this.splitContainer);
			this.Font = null;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = null;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "NgMessageDialog";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;

			this.Load += new System.EventHandler(this.NgMessageBox_load);
			this.Shown += new System.EventHandler(this.NgMessageDialog_Shown);

			this.splitContainer.Panel1.ResumeLayout(false);
			this.splitContainer.Panel2.ResumeLayout(false);
			this.splitContainer.Panel2.PerformLayout();
			this.splitContainer.ResumeLayout(false);
			this.messagePanel.ResumeLayout(false);
			this.messagePanel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureIcon)).EndInit();
			this.buttonPanel.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		/// <summary>
		/// ダイアログ構成コンポーネント
		/// </summary>
		private System.Windows.Forms.SplitContainer splitContainer;

		/// <summary>
		/// MessageDialogMessagePanel
		/// </summary>
		private System.Windows.Forms.Panel messagePanel;

		/// <summary>
		/// アイコン表示
		/// </summary>
		private System.Windows.Forms.PictureBox pictureIcon;

		/// <summary>
		/// ボタン
		/// </summary>
		private System.Windows.Forms.Button buttonOK;
		/// <summary>
		/// Bound to CancelButton for OKCancel and YesNoCancel, so Esc reports Cancel there.
		/// </summary>
		private System.Windows.Forms.Button buttonCancel;
		/// <summary>
		/// Its width bounds the minimum dialog width, and its height is the fixed lower part of the
		/// split container; SetExpandable switches on its AutoSize.
		/// </summary>
		private System.Windows.Forms.FlowLayoutPanel buttonPanel;
		private System.Windows.Forms.Button buttonNo;
		private System.Windows.Forms.Button buttonYes;
		/// <summary>
		/// A RadioButton with AutoCheck off, used as a two-state expand/shrink button. Its Tag
		/// holds the height in pixels that each click adds or removes.
		/// </summary>
		private System.Windows.Forms.RadioButton buttonToggle;
		/// <summary>
		/// UseMnemonic is off so an '&amp;' in the message is drawn literally. Its measured size
		/// drives the whole dialog size in DoLayout.
		/// </summary>
		private System.Windows.Forms.Label textMessage;
		/// <summary>
		/// Index 0 comes from the resource stream and is used for the menu icon; SetExpandable adds
		/// the "Expand" and "Shrink" keys.
		/// </summary>
		private System.Windows.Forms.ImageList imgToggle;

		/// <summary>
		/// コンポーネント
		/// </summary>
		private System.ComponentModel.IContainer components;
	}
}
