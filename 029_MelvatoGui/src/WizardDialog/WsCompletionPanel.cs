/*
 * Shows the wizard's last panel, which reports how processing ended. On activation, SetIconImage
 * first draws the icon chosen by the processing object onto a 32x32 bitmap. ActivatedSetupPanel
 * then sets the headline and detail text from the processing result. A normal end shows expanded
 * messages when detail display is enabled, an abnormal end shows error messages, and any other
 * result clears the label and hides the detail box. Validation and processing always return true,
 * so this panel adds no work of its own.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Melvato.Gui;
using Melvato.Gui.Part;
using Melvato.Gui.CompoundPart;
using Melvato.Common;

namespace Melvato.Gui.WizardDialog {
	/// <summary>
	/// 完了画面
	/// </summary>
	internal class WsCompletionPanel : NgWizardSetupPanel {

		private IContainer components;
		private NgLabel labelMessage;
		private NgDescriptionTextBox textDetailMessage;
		private Panel panel3;
		private NgPictureBox pictureIcon;
		private FlowLayoutPanel flowLayoutPanel1;

		/// <summary>
		/// 表示しているメッセージ
		/// </summary>
		public string LabelMessage {
			// Holds the text set by ActivatedSetupPanel, which is empty when the result was
			// neither a normal nor an abnormal end.
			get { return (this.labelMessage.Text); }
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public WsCompletionPanel() {
			InitializeComponent();
		}

		/// <summary>
		/// 初期化
		/// </summary>
		protected override void InitializeSetupPanel() {
			this.PanelName = "CompletionPanel";
			this.WizardTitle = NcMessage.GetMessage("NNW-4026");
			this.SetupComment = NcMessage.GetMessage("NNW-4027");
			this.Kind = PanelKind.Completion;
			this.SetupStatus = SetupStatusEnumeration.Internal;
			this.ProcessStatus = ProcessStatusEnumeration.Internal;
		}

		/// <summary>
		/// パネルのアクティブ化。次へ、戻る
		/// </summary>
		/// <param name="direction">遷移の方向</param>
		public override void ActivatedSetupPanel(Direction direction) {

			// 状態アイコン
			SetIconImage();

			// WizardManager.Processing is dereferenced in every branch, so it must be set before
			// this panel is activated.
			if (this.WizardManager.Processing.Result
					== NgWizardProcessing.ProcessResult.NormalityEnd) {
				// 正常終了

				// メッセージ
				this.labelMessage.Text = NcMessage.GetMessage("NNW-4028",
						WizardManager.WizardTitle);

				// テキストボックスを表示するかどうか
				this.textDetailMessage.Visible = 
						this.WizardManager.Processing.IsEnableDetailMessage;

				// The text is only replaced when there is something to show, so otherwise the box
				// keeps whatever text it already had.
				if ((this.WizardManager.Processing.IsEnableDetailMessage) 
						&& (this.WizardManager.Processing.HasExpandMessage())) {
					// テキストボックスにメッセージを表示する
					this.textDetailMessage.Text = 
							WizardManager.Processing.GetExpandMessage("\r\n");
				}

			} else if (this.WizardManager.Processing.Result
					== NgWizardProcessing.ProcessResult.AbnormalityEnd) {
				// 異常終了

				// メッセージ
				this.labelMessage.Text = NcMessage.GetMessage("NNW-4029",
						WizardManager.WizardTitle);

				// テキストボックスにメッセージを表示する
				if (this.WizardManager.Processing.HasErrorMessage()) {
					// This branch does not change Visible, so the detail box keeps the visibility
					// it had before.
					this.textDetailMessage.Text = 
							WizardManager.Processing.GetErrorMessage("\r\n");
				}
			} else {
				// 処理していない場合

				this.labelMessage.Text = "";
				this.textDetailMessage.Visible = false;
			}
		}

		/// <summary>
		/// 完了メッセージのアイコンを表示する
		/// </summary>
		private void SetIconImage() {

			Icon icon = null;
			// Values equal to the four listed cases get a system icon, including aliases such as
			// Information or Warning. Any other value, such as None, shrinks the picture box to
			// 0x0, hides it and returns before a bitmap is created.
			switch (this.WizardManager.Processing.CompleteMsgIcon) {
				case MessageBoxIcon.Error:
					icon = SystemIcons.Error;
					break;
				case MessageBoxIcon.Asterisk:
					icon = SystemIcons.Asterisk;
					break;
				case MessageBoxIcon.Exclamation:
					icon = SystemIcons.Exclamation;
					break;
				case MessageBoxIcon.Question:
					icon = SystemIcons.Question;
					break;
				default:
					this.pictureIcon.Size = new Size(0, 0);
					this.pictureIcon.Visible = false;
					return;
			}

			// アイコンの表示
			Bitmap errorIconBitmap = new Bitmap(32, 32);
			// The icon is drawn at its own size at the top-left of a fixed 32x32 bitmap. The
			// Graphics is disposed once the image is assigned, while the bitmap stays with the
			// picture box.
			Graphics errorGraphics = Graphics.FromImage(errorIconBitmap);
			errorGraphics.DrawIcon(icon, 0, 0);

			// ビットマップを表示してグラフィックを破棄する
			this.pictureIcon.Image = errorIconBitmap;
			errorGraphics.Dispose();
		}

		/// <summary>
		/// 設定情報の確認
		/// </summary>
		/// <param name="runMode">実行モード</param>
		/// <returns>設定情報が正しい場合はtrue</returns>
		public override bool ValidateSetupParameter(NgWizardManager.RunMode runMode) {
			return (true);
		}

		/// <summary>
		/// 処理
		/// </summary>
		/// <param name="wp">処理オブジェクト</param>
		/// <returns>正常に処理が完了した場合はtrue</returns>
		public override bool DoProcessing(NgWizardProcessing wp) {
			return (true);
		}

		/// <summary>
		/// 使用中のリソースをすべてクリーンアップします。
		/// </summary>
		/// <param name="disposing">マネージ リソースが破棄される場合 true</param>
		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// flowLayoutPanel1 holds the icon followed by the label, so the icon sits to the left of
		/// the message. panel3 is fixed at 40 pixels high and flowLayoutPanel1 at 52.
		/// </summary>
		private void InitializeComponent() {
			ComponentResourceManager resources = new ComponentResourceManager(typeof(WsCompletionPanel));
			this.labelMessage = new NgLabel();
			this.textDetailMessage = new NgDescriptionTextBox();
			this.panel3 = new Panel();
			this.flowLayoutPanel1 = new FlowLayoutPanel();
			this.pictureIcon = new NgPictureBox();
			this.flowLayoutPanel1.SuspendLayout();
			((ISupportInitialize)(this.pictureIcon)).BeginInit();
			this.SuspendLayout();
			// 
			// labelMessage
			// 
			this.labelMessage.AccessibleDescription = null;
			this.labelMessage.AccessibleName = null;
			resources.ApplyResources(this.labelMessage, "labelMessage");
			this.labelMessage.Font = null;
			this.labelMessage.Name = "labelMessage";
			// 
			// textDetailMessage
			// 
			this.textDetailMessage.AccessibleDescription = null;
			this.textDetailMessage.AccessibleName = null;
			resources.ApplyResources(this.textDetailMessage, "textDetailMessage");
			this.textDetailMessage.BackgroundImage = null;
			this.textDetailMessage.Font = null;
			this.textDetailMessage.Name = "textDetailMessage";
			this.textDetailMessage.ReadOnly = true;
			this.textDetailMessage.ShortcutsEnabled = false;
			this.textDetailMessage.TabStop = false;
			// 
			// panel3
			// 
			this.panel3.AccessibleDescription = null;
			this.panel3.AccessibleName = null;
			resources.ApplyResources(this.panel3, "panel3");
			this.panel3.BackgroundImage = null;
			this.panel3.Font = null;
			this.panel3.MaximumSize = new Size(0, 40);
			this.panel3.MinimumSize = new Size(0, 40);
			this.panel3.Name = "panel3";
			// 
			// flowLayoutPanel1
			// 
			this.flowLayoutPanel1.AccessibleDescription = null;
			this.flowLayoutPanel1.AccessibleName = null;
			resources.ApplyResources(this.flowLayoutPanel1, "flowLayoutPanel1");
			this.flowLayoutPanel1.BackgroundImage = null;
			this.flowLayoutPanel1.Controls.Add(this.pictureIcon);
			this.flowLayoutPanel1.Controls.Add(this.labelMessage);
			this.flowLayoutPanel1.Font = null;
			this.flowLayoutPanel1.MaximumSize = new Size(0, 52);
			this.flowLayoutPanel1.MinimumSize = new Size(0, 52);
			this.flowLayoutPanel1.Name = "flowLayoutPanel1";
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
			// WsCompletionPanel
			// 
			this.AccessibleDescription = null;
			this.AccessibleName = null;
			this.AutoScaleMode = AutoScaleMode.Inherit;
			resources.ApplyResources(this, "$this");
			this.BackgroundImage = null;
			this.Controls.Add(this.textDetailMessage);
			this.Controls.Add(this.flowLayoutPanel1);
			this.Controls.Add(this.panel3);
			this.Font = null;
			this.Name = "WsCompletionPanel";
			this.flowLayoutPanel1.ResumeLayout(false);
			this.flowLayoutPanel1.PerformLayout();
			((ISupportInitialize)(this.pictureIcon)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
