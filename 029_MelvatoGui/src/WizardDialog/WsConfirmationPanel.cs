/*
 * Shows a read-only summary of the whole wizard. On activation it starts from the manager's own
 * summary lines and appends each setup panel's lines in the order GetAllSetupPanelList returns
 * them. It then joins all the lines with newlines into the text box. Entering the box moves focus
 * to the previous tab-stop control, and validation and processing always return true.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Melvato.Gui;
using Melvato.Gui.Part;
using Melvato.Common;

namespace Melvato.Gui.WizardDialog {
	/// <summary>
	/// 確認画面
	/// </summary>
	internal class WsConfirmationPanel : NgWizardSetupPanel {

		private IContainer components;
		private NgLabel ngLabel1;
		private NgTextBox textDescription;
		private Panel panel1;
		private Panel panel2;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public WsConfirmationPanel() {
			InitializeComponent();
		}

		/// <summary>
		/// 初期化
		/// </summary>
		protected override void InitializeSetupPanel() {
			this.PanelName = "ConfirmationPanel";
			this.WizardTitle = NcMessage.GetMessage("NNW-4030");
			this.SetupComment = NcMessage.GetMessage("NNW-4031");
			this.Kind = PanelKind.Confirmation;
			this.SetupStatus = SetupStatusEnumeration.Internal;
			this.ProcessStatus = ProcessStatusEnumeration.Internal;
		}

		/// <summary>
		///  パネルのアクティブ化。次へ、戻る
		/// </summary>
		/// <param name="direction">遷移の方向</param>
		public override void ActivatedSetupPanel(Direction direction) {

			// ウィザード全体のサマリ
			this.textDescription.Clear();
			// Panel lines are appended to the list object the manager returned.
			List<string> summaryText = this.WizardManager.GetSummaryText();

			// A null manager summary becomes an empty list, so the panel lines can still be added.
			if (summaryText == null) {
				summaryText = new List<string>();
			}

			// Panels returning null are skipped. For example, manager lines ["A"] and panels
			// giving ["B","C"] and null produce "A", "B" and "C" on three lines.
			foreach (NgWizardSetupPanel obj in this.WizardManager.GetAllSetupPanelList()) {
				List<string> list = obj.GetSummaryText();
				if (list != null) {
					summaryText.AddRange(list);
				}
			}

			// ここで表示する
			this.textDescription.Text =
					string.Join(Environment.NewLine, summaryText.ToArray());
		}

		/// <summary>
		/// パラメータのチェック
		/// </summary>
		/// <param name="runMode">実行モード</param>
		/// <returns>正しい場合はtrueを返す</returns>
		public override bool ValidateSetupParameter(NgWizardManager.RunMode runMode) {
			return (true);
		}

		/// <summary>
		/// 処理
		/// </summary>
		/// <param name="wp">処理を行うオブジェクト</param>
		/// <returns>処理を正常に完了した場合はtrue</returns>
		public override bool DoProcessing(NgWizardProcessing wp) {
			return (true);
		}

		/// <summary>
		/// 文章の入力ボックスにフォーカスが入った
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="e">EventArgs</param>
		private void textDescription_Enter(object sender, EventArgs e) {

			/* 次のコントロールにフォーカスを移す */
			this.SelectNextControl(this.textDescription, false, true, false, true);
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
		/// textDescription is read-only and out of tab order, and its Enter handler calls
		/// SelectNextControl with forward false and wrap true. panel1, which holds the label, is
		/// fixed at 52 pixels high and panel2 at 40.
		/// </summary>
		private void InitializeComponent() {
			ComponentResourceManager resources = new ComponentResourceManager(typeof(WsConfirmationPanel));
			this.ngLabel1 = new NgLabel();
			this.textDescription = new NgTextBox();
			this.panel1 = new Panel();
			this.panel2 = new Panel();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// ngLabel1
			// 
			resources.ApplyResources(this.ngLabel1, "ngLabel1");
			this.ngLabel1.Name = "ngLabel1";
			// 
			// textDescription
			// 
			resources.ApplyResources(this.textDescription, "textDescription");
			this.textDescription.Name = "textDescription";
			this.textDescription.ReadOnly = true;
			this.textDescription.TabStop = false;
			this.textDescription.Enter += new EventHandler(this.textDescription_Enter);
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.ngLabel1);
			resources.ApplyResources(this.panel1, "panel1");
			this.panel1.MaximumSize = new Size(0, 52);
			this.panel1.MinimumSize = new Size(0, 52);
			this.panel1.Name = "panel1";
			// 
			// panel2
			// 
			resources.ApplyResources(this.panel2, "panel2");
			this.panel2.MaximumSize = new Size(0, 40);
			this.panel2.MinimumSize = new Size(0, 40);
			this.panel2.Name = "panel2";
			// 
			// WsConfirmationPanel
			// 
			this.AutoScaleMode = AutoScaleMode.Inherit;
			this.Controls.Add(this.textDescription);
			this.Controls.Add(this.panel2);
			this.Controls.Add(this.panel1);
			this.Name = "WsConfirmationPanel";
			resources.ApplyResources(this, "$this");
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
