using System;
using System.Reflection;
using System.Windows.Forms;
using Melvato.BzProduct.Common;
using Melvato.BzProduct.Functional.SecurityCheck.Xml.Inventry;
using Melvato.BzProduct.Functional.SecurityCheck.Xml.Result;
using Melvato.Common;
using Melvato.Gui.Dialog;

namespace Melvato.BzProduct.Functional.SecurityCheck
{
    /// <summary>
    /// e-ラーニングのNG解除画面。解除理由を入力し、OKで elData に解除日時と理由を設定する。
    /// </summary>
    public class ElearningNgCancelDialog : Form
    {
        /// <summary>結果情報XML</summary>
        public SecResultXml ResultXml { get; set; }

        /// <summary>対象e-learning情報</summary>
        public ElearningCourse elData { get; set; }

        /// <summary>エージェントとのセッション</summary>
        public BzAgentSession agentSession = null;

        public ElearningNgCancelDialog()
        {
            InitializeComponent();
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            string reason = this.textReason.Text.Trim();
            if (reason.Length == 0)
            {
                NgMessageBox.Show(this.labelReason.Text, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
            NcLogger.Trace(MethodBase.GetCurrentMethod(), "NG解除：{0}", reason);
            this.elData.NgCancellationDate = DateTime.Now;
            this.elData.NgCancellationReason = reason;
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private System.ComponentModel.IContainer components = null;
        private Melvato.Gui.Part.NgLabel labelReason;
        private TextBox textReason;
        private Melvato.Gui.Part.NgOkButton btnOk;
        private Melvato.Gui.Part.NgCancelButton btnCancel;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ElearningNgCancelDialog));
            this.labelReason = new Melvato.Gui.Part.NgLabel();
            this.textReason = new TextBox();
            this.btnOk = new Melvato.Gui.Part.NgOkButton();
            this.btnCancel = new Melvato.Gui.Part.NgCancelButton();
            this.SuspendLayout();
            resources.ApplyResources(this.labelReason, "labelReason");
            this.labelReason.Name = "labelReason";
            resources.ApplyResources(this.textReason, "textReason");
            this.textReason.Name = "textReason";
            resources.ApplyResources(this.btnOk, "btnOk");
            this.btnOk.Name = "btnOk";
            this.btnOk.Click += new EventHandler(this.btnOk_Click);
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            this.CancelButton = this.btnCancel;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.labelReason);
            this.Controls.Add(this.textReason);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ElearningNgCancelDialog";
            this.ResumeLayout(false);
        }
    }
}
