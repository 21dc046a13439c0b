using System;
using System.Windows.Forms;

namespace Melvato.BzProduct.Functional.SecurityCheck
{
    /// <summary>
    /// 型番設定の詳細画面（端末情報のモデルが取得できない時の案内）。
    /// </summary>
    public class ModelSettingsDitailDialog : Form
    {
        public ModelSettingsDitailDialog()
        {
            InitializeComponent();
        }

        private System.ComponentModel.IContainer components = null;
        private Melvato.Gui.Part.NgLabel labelMessage;
        private Melvato.Gui.Part.NgOkButton btnClose;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ModelSettingsDitailDialog));
            this.labelMessage = new Melvato.Gui.Part.NgLabel();
            this.btnClose = new Melvato.Gui.Part.NgOkButton();
            this.SuspendLayout();
            resources.ApplyResources(this.labelMessage, "labelMessage");
            this.labelMessage.Name = "labelMessage";
            resources.ApplyResources(this.btnClose, "btnClose");
            this.btnClose.DialogResult = DialogResult.OK;
            this.btnClose.Name = "btnClose";
            this.AcceptButton = this.btnClose;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.labelMessage);
            this.Controls.Add(this.btnClose);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ModelSettingsDitailDialog";
            this.ResumeLayout(false);
        }
    }
}
