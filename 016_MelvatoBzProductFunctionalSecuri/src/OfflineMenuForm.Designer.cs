namespace Melvato.BzProduct.Functional.SecurityCheck.Offline
{
    partial class OfflineMenuForm
    {
        /// <summary>
        /// 必要なデザイナ変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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

        #region Windows フォーム デザイナで生成されたコード

        /// <summary>
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OfflineMenuForm));
            this.grpSecurityCheck = new Melvato.Gui.Part.NgGroupBox();
            this.btnSecurityCheck = new Melvato.Gui.Part.NgButton();
            this.lblSecurityCheck = new Melvato.Gui.Part.NgLabel();
            this.grpUploadResult = new Melvato.Gui.Part.NgGroupBox();
            this.btnUploadResult = new Melvato.Gui.Part.NgButton();
            this.lblUploadResult = new Melvato.Gui.Part.NgLabel();
            this.btnCancel = new Melvato.Gui.Part.NgCancelButton();
            this.grpProductInfo = new Melvato.Gui.Part.NgGroupBox();
            this.lbCopyright = new Melvato.Gui.Part.NgLabel();
            this.lbProductNameAndVersion = new Melvato.Gui.Part.NgLabel();
            this.picProductLogo = new Melvato.Gui.Part.NgPictureBox();
            this.ngTip = new Melvato.Gui.Part.NgToolTip(this.components);
            this.grpSecurityCheck.SuspendLayout();
            this.grpUploadResult.SuspendLayout();
            this.grpProductInfo.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picProductLogo)).BeginInit();
            this.SuspendLayout();
            // 
            // grpSecurityCheck
            // 
            this.grpSecurityCheck.AccessibleDescription = null;
            this.grpSecurityCheck.AccessibleName = null;
            resources.ApplyResources(this.grpSecurityCheck, "grpSecurityCheck");
            this.grpSecurityCheck.BackgroundImage = null;
            this.grpSecurityCheck.BorderColor = System.Drawing.SystemColors.ControlDark;
            this.grpSecurityCheck.Controls.Add(this.btnSecurityCheck);
            this.grpSecurityCheck.Controls.Add(this.lblSecurityCheck);
            this.grpSecurityCheck.Font = null;
            this.grpSecurityCheck.Name = "grpSecurityCheck";
            this.grpSecurityCheck.TabStop = false;
            this.ngTip.SetToolTip(this.grpSecurityCheck, resources.GetString("grpSecurityCheck.ToolTip"));
            // 
            // btnSecurityCheck
            // 
            this.btnSecurityCheck.AccessibleDescription = null;
            this.btnSecurityCheck.AccessibleName = null;
            resources.ApplyResources(this.btnSecurityCheck, "btnSecurityCheck");
            this.btnSecurityCheck.BackColor = System.Drawing.SystemColors.Control;
            this.btnSecurityCheck.BackgroundImage = null;
            this.btnSecurityCheck.Font = null;
            this.btnSecurityCheck.Name = "btnSecurityCheck";
            this.ngTip.SetToolTip(this.btnSecurityCheck, resources.GetString("btnSecurityCheck.ToolTip"));
            this.btnSecurityCheck.UseVisualStyleBackColor = true;
            this.btnSecurityCheck.Click += new System.EventHandler(this.btnSecurityCheck_Click);
            // 
            // lblSecurityCheck
            // 
            this.lblSecurityCheck.AccessibleDescription = null;
            this.lblSecurityCheck.AccessibleName = null;
            resources.ApplyResources(this.lblSecurityCheck, "lblSecurityCheck");
            this.lblSecurityCheck.Font = null;
            this.lblSecurityCheck.Name = "lblSecurityCheck";
            this.ngTip.SetToolTip(this.lblSecurityCheck, resources.GetString("lblSecurityCheck.ToolTip"));
            // 
            // grpUploadResult
            // 
            this.grpUploadResult.AccessibleDescription = null;
            this.grpUploadResult.AccessibleName = null;
            resources.ApplyResources(this.grpUploadResult, "grpUploadResult");
            this.grpUploadResult.BackgroundImage = null;
            this.grpUploadResult.BorderColor = System.Drawing.SystemColors.ControlDark;
            this.grpUploadResult.Controls.Add(this.btnUploadResult);
            this.grpUploadResult.Controls.Add(this.lblUploadResult);
            this.grpUploadResult.Font = null;
            this.grpUploadResult.Name = "grpUploadResult";
            this.grpUploadResult.TabStop = false;
            this.ngTip.SetToolTip(this.grpUploadResult, resources.GetString("grpUploadResult.ToolTip"));
            // 
            // btnUploadResult
            // 
            this.btnUploadResult.AccessibleDescription = null;
            this.btnUploadResult.AccessibleName = null;
            resources.ApplyResources(this.btnUploadResult, "btnUploadResult");
            this.btnUploadResult.BackColor = System.Drawing.SystemColors.Control;
            this.btnUploadResult.BackgroundImage = null;
            this.btnUploadResult.Font = null;
            this.btnUploadResult.Name = "btnUploadResult";
            this.ngTip.SetToolTip(this.btnUploadResult, resources.GetString("btnUploadResult.ToolTip"));
            this.btnUploadResult.UseVisualStyleBackColor = true;
            this.btnUploadResult.Click += new System.EventHandler(this.btnUploadResult_Click);
            // 
            // lblUploadResult
            // 
            this.lblUploadResult.AccessibleDescription = null;
            this.lblUploadResult.AccessibleName = null;
            resources.ApplyResources(this.lblUploadResult, "lblUploadResult");
            this.lblUploadResult.Font = null;
            this.lblUploadResult.Name = "lblUploadResult";
            this.ngTip.SetToolTip(this.lblUploadResult, resources.GetString("lblUploadResult.ToolTip"));
            // 
            // btnCancel
            // 
            this.btnCancel.AccessibleDescription = null;
            this.btnCancel.AccessibleName = null;
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.BackColor = System.Drawing.SystemColors.Control;
            this.btnCancel.BackgroundImage = null;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Font = null;
            this.btnCancel.Name = "btnCancel";
            this.ngTip.SetToolTip(this.btnCancel, resources.GetString("btnCancel.ToolTip"));
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // grpProductInfo
            // 
            this.grpProductInfo.AccessibleDescription = null;
            this.grpProductInfo.AccessibleName = null;
            resources.ApplyResources(this.grpProductInfo, "grpProductInfo");
            this.grpProductInfo.BackgroundImage = null;
            this.grpProductInfo.BorderColor = System.Drawing.SystemColors.ControlDark;
            this.grpProductInfo.Controls.Add(this.lbCopyright);
            this.grpProductInfo.Controls.Add(this.lbProductNameAndVersion);
            this.grpProductInfo.Controls.Add(this.picProductLogo);
            this.grpProductInfo.Font = null;
            this.grpProductInfo.Name = "grpProductInfo";
            this.grpProductInfo.TabStop = false;
            this.ngTip.SetToolTip(this.grpProductInfo, resources.GetString("grpProductInfo.ToolTip"));
            // 
            // lbCopyright
            // 
            this.lbCopyright.AccessibleDescription = null;
            this.lbCopyright.AccessibleName = null;
            resources.ApplyResources(this.lbCopyright, "lbCopyright");
            this.lbCopyright.AutoEllipsis = true;
            this.lbCopyright.Font = null;
            this.lbCopyright.Name = "lbCopyright";
            this.ngTip.SetToolTip(this.lbCopyright, resources.GetString("lbCopyright.ToolTip"));
            // 
            // lbProductNameAndVersion
            // 
            this.lbProductNameAndVersion.AccessibleDescription = null;
            this.lbProductNameAndVersion.AccessibleName = null;
            resources.ApplyResources(this.lbProductNameAndVersion, "lbProductNameAndVersion");
            this.lbProductNameAndVersion.AutoEllipsis = true;
            this.lbProductNameAndVersion.Font = null;
            this.lbProductNameAndVersion.Name = "lbProductNameAndVersion";
            this.ngTip.SetToolTip(this.lbProductNameAndVersion, resources.GetString("lbProductNameAndVersion.ToolTip"));
            // 
            // picProductLogo
            // 
            this.picProductLogo.AccessibleDescription = null;
            this.picProductLogo.AccessibleName = null;
            resources.ApplyResources(this.picProductLogo, "picProductLogo");
            this.picProductLogo.BackgroundImage = null;
            this.picProductLogo.Font = null;
            this.picProductLogo.ImageLocation = null;
            this.picProductLogo.Name = "picProductLogo";
            this.picProductLogo.TabStop = false;
            this.ngTip.SetToolTip(this.picProductLogo, resources.GetString("picProductLogo.ToolTip"));
            // 
            // OfflineMenuForm
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.grpProductInfo);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.grpUploadResult);
            this.Controls.Add(this.grpSecurityCheck);
            this.Font = null;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "OfflineMenuForm";
            this.ngTip.SetToolTip(this, resources.GetString("$this.ToolTip"));
            this.Load += new System.EventHandler(this.OfflineMenuForm_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.OfflineMenuForm_FormClosing);
            this.grpSecurityCheck.ResumeLayout(false);
            this.grpSecurityCheck.PerformLayout();
            this.grpUploadResult.ResumeLayout(false);
            this.grpUploadResult.PerformLayout();
            this.grpProductInfo.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.picProductLogo)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private Melvato.Gui.Part.NgGroupBox grpSecurityCheck;
        private Melvato.Gui.Part.NgGroupBox grpUploadResult;
        private Melvato.Gui.Part.NgButton btnSecurityCheck;
        private Melvato.Gui.Part.NgLabel lblSecurityCheck;
        private Melvato.Gui.Part.NgButton btnUploadResult;
        private Melvato.Gui.Part.NgLabel lblUploadResult;
        private Melvato.Gui.Part.NgCancelButton btnCancel;
        private Melvato.Gui.Part.NgGroupBox grpProductInfo;
        private Melvato.Gui.Part.NgLabel lbProductNameAndVersion;
        private Melvato.Gui.Part.NgPictureBox picProductLogo;
        private Melvato.Gui.Part.NgLabel lbCopyright;
        private Melvato.Gui.Part.NgToolTip ngTip;
    }
}
