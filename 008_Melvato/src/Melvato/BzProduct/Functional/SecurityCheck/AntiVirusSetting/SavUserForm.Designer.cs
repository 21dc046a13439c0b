namespace Melvato.BzProduct.Functional.SecurityCheck.AntiVirusSetting
{
    partial class SavUserForm
    {
        /// <summary>
        /// 必要なデザイナー変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースを破棄する場合は true を指定し、その他の場合は false を指定します。</param>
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SavUserForm));
            this.ngRegistrationButton = new Melvato.Gui.Part.NgOkButton();
            this.ngCancelButton = new Melvato.Gui.Part.NgCancelButton();
            this.ngLabel1 = new Melvato.Gui.Part.NgLabel();
            this.ngLabel2 = new Melvato.Gui.Part.NgLabel();
            this.ngLabel3 = new Melvato.Gui.Part.NgLabel();
            this.ngLabel4 = new Melvato.Gui.Part.NgLabel();
            this.ngLabel5 = new Melvato.Gui.Part.NgLabel();
            this.ngLabel6 = new Melvato.Gui.Part.NgLabel();
            this.ngUserNameTextBox = new Melvato.Gui.Part.NgTextBox();
            this.ngPasswordTextBox = new Melvato.Gui.Part.NgTextBox();
            this.ngPasswordCheckTextBox = new Melvato.Gui.Part.NgTextBox();
            this.ngCheckBox1 = new Melvato.Gui.Part.NgCheckBox();
            this.SuspendLayout();
            // 
            // ngRegistrationButton
            // 
            this.ngRegistrationButton.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.ngRegistrationButton, "ngRegistrationButton");
            this.ngRegistrationButton.Name = "ngRegistrationButton";
            this.ngRegistrationButton.UseVisualStyleBackColor = true;
            this.ngRegistrationButton.Click += new System.EventHandler(this.ngRegistrationButton_Click);
            // 
            // ngCancelButton
            // 
            this.ngCancelButton.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.ngCancelButton, "ngCancelButton");
            this.ngCancelButton.Name = "ngCancelButton";
            this.ngCancelButton.UseVisualStyleBackColor = true;
            this.ngCancelButton.Click += new System.EventHandler(this.ngCancelButton_Click);
            // 
            // ngLabel1
            // 
            resources.ApplyResources(this.ngLabel1, "ngLabel1");
            this.ngLabel1.Name = "ngLabel1";
            // 
            // ngLabel2
            // 
            resources.ApplyResources(this.ngLabel2, "ngLabel2");
            this.ngLabel2.Name = "ngLabel2";
            // 
            // ngLabel3
            // 
            resources.ApplyResources(this.ngLabel3, "ngLabel3");
            this.ngLabel3.Name = "ngLabel3";
            // 
            // ngLabel4
            // 
            resources.ApplyResources(this.ngLabel4, "ngLabel4");
            this.ngLabel4.Name = "ngLabel4";
            // 
            // ngLabel5
            // 
            resources.ApplyResources(this.ngLabel5, "ngLabel5");
            this.ngLabel5.Name = "ngLabel5";
            // 
            // ngLabel6
            // 
            resources.ApplyResources(this.ngLabel6, "ngLabel6");
            this.ngLabel6.Name = "ngLabel6";
            // 
            // ngUserNameTextBox
            // 
            this.ngUserNameTextBox.EnterSelectAll = true;
            resources.ApplyResources(this.ngUserNameTextBox, "ngUserNameTextBox");
            this.ngUserNameTextBox.Name = "ngUserNameTextBox";
            // 
            // ngPasswordTextBox
            // 
            this.ngPasswordTextBox.EnterSelectAll = true;
            resources.ApplyResources(this.ngPasswordTextBox, "ngPasswordTextBox");
            this.ngPasswordTextBox.Name = "ngPasswordTextBox";
            // 
            // ngPasswordCheckTextBox
            // 
            this.ngPasswordCheckTextBox.EnterSelectAll = true;
            resources.ApplyResources(this.ngPasswordCheckTextBox, "ngPasswordCheckTextBox");
            this.ngPasswordCheckTextBox.Name = "ngPasswordCheckTextBox";
            // 
            // ngCheckBox1
            // 
            resources.ApplyResources(this.ngCheckBox1, "ngCheckBox1");
            this.ngCheckBox1.Name = "ngCheckBox1";
            this.ngCheckBox1.UseVisualStyleBackColor = true;
            this.ngCheckBox1.CheckedChanged += new System.EventHandler(this.ngCheckBox1_CheckedChanged);
            // 
            // SavUserForm
            // 
            this.AcceptButton = this.ngRegistrationButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.ngCheckBox1);
            this.Controls.Add(this.ngPasswordCheckTextBox);
            this.Controls.Add(this.ngPasswordTextBox);
            this.Controls.Add(this.ngUserNameTextBox);
            this.Controls.Add(this.ngLabel6);
            this.Controls.Add(this.ngLabel5);
            this.Controls.Add(this.ngLabel4);
            this.Controls.Add(this.ngLabel3);
            this.Controls.Add(this.ngLabel2);
            this.Controls.Add(this.ngLabel1);
            this.Controls.Add(this.ngCancelButton);
            this.Controls.Add(this.ngRegistrationButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SavUserForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.SavUserForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private Melvato.Gui.Part.NgOkButton ngRegistrationButton;
        private Melvato.Gui.Part.NgCancelButton ngCancelButton;
        private Melvato.Gui.Part.NgLabel ngLabel1;
        private Melvato.Gui.Part.NgLabel ngLabel2;
        private Melvato.Gui.Part.NgLabel ngLabel3;
        private Melvato.Gui.Part.NgLabel ngLabel4;
        private Melvato.Gui.Part.NgLabel ngLabel5;
        private Melvato.Gui.Part.NgLabel ngLabel6;
        private Melvato.Gui.Part.NgTextBox ngUserNameTextBox;
        private Melvato.Gui.Part.NgTextBox ngPasswordTextBox;
        private Melvato.Gui.Part.NgTextBox ngPasswordCheckTextBox;
        private Melvato.Gui.Part.NgCheckBox ngCheckBox1;
    }
}
