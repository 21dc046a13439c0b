namespace Melvato.BzProduct.Functional.SecurityCheck
{
    partial class DeleteConfirmDialog
    {
        /// <summary>
        /// 必要なデザイナー変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private Melvato.Gui.Part.NgLabel ngLabel1;
        private Melvato.Gui.Part.NgLabel ngLabel3;
        private Melvato.Gui.Part.NgLabel ngLabel4;
        private Melvato.Gui.Part.NgLabel ngLabel2;
        private Melvato.Gui.Part.NgOkButton btnOK;
        private Melvato.Gui.Part.NgCancelButton btnCancel;

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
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

        #region Windows フォーム デザイナーで生成されたコード

        /// <summary>
        /// デザイナー サポートに必要なメソッドです。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DeleteConfirmDialog));
            this.ngLabel1 = new Melvato.Gui.Part.NgLabel();
            this.ngLabel3 = new Melvato.Gui.Part.NgLabel();
            this.ngLabel4 = new Melvato.Gui.Part.NgLabel();
            this.ngLabel2 = new Melvato.Gui.Part.NgLabel();
            this.btnOK = new Melvato.Gui.Part.NgOkButton();
            this.btnCancel = new Melvato.Gui.Part.NgCancelButton();
            this.SuspendLayout();
            // ngLabel1
            this.ngLabel1.AccessibleDescription = null;
            this.ngLabel1.AccessibleName = null;
            resources.ApplyResources(this.ngLabel1, "ngLabel1");
            this.ngLabel1.Font = null;
            this.ngLabel1.Name = "ngLabel1";
            // ngLabel3
            this.ngLabel3.AccessibleDescription = null;
            this.ngLabel3.AccessibleName = null;
            resources.ApplyResources(this.ngLabel3, "ngLabel3");
            this.ngLabel3.Font = null;
            this.ngLabel3.Name = "ngLabel3";
            // ngLabel4
            this.ngLabel4.AccessibleDescription = null;
            this.ngLabel4.AccessibleName = null;
            resources.ApplyResources(this.ngLabel4, "ngLabel4");
            this.ngLabel4.Font = null;
            this.ngLabel4.Name = "ngLabel4";
            // ngLabel2
            this.ngLabel2.AccessibleDescription = null;
            this.ngLabel2.AccessibleName = null;
            resources.ApplyResources(this.ngLabel2, "ngLabel2");
            this.ngLabel2.Font = null;
            this.ngLabel2.Name = "ngLabel2";
            // btnOK
            this.btnOK.AccessibleDescription = null;
            this.btnOK.AccessibleName = null;
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.BackColor = System.Drawing.SystemColors.Control;
            this.btnOK.BackgroundImage = null;
            this.btnOK.Font = null;
            this.btnOK.Name = "btnOK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // btnCancel
            this.btnCancel.AccessibleDescription = null;
            this.btnCancel.AccessibleName = null;
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.BackColor = System.Drawing.SystemColors.Control;
            this.btnCancel.BackgroundImage = null;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Font = null;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // DeleteConfirmDialog
            this.AcceptButton = this.btnOK;
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.ngLabel2);
            this.Controls.Add(this.ngLabel4);
            this.Controls.Add(this.ngLabel3);
            this.Controls.Add(this.ngLabel1);
            this.Font = null;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DeleteConfirmDialog";
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
