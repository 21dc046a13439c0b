namespace Melvato.Gui.Dialog
{
	partial class NgSelectUserDialog
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows フォーム デザイナで生成されたコード

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NgSelectUserDialog));
			this.btnCancel = new Melvato.Gui.Part.NgCancelButton();
			this.btnOk = new Melvato.Gui.Part.NgOkButton();
			this.lbUserName = new Melvato.Gui.Part.NgLabel();
			this.listBoxUserName = new Melvato.Gui.Part.NgListBox();
			this.lbAffiliation = new Melvato.Gui.Part.NgLabel();
			this.listBoxAffiliation = new Melvato.Gui.Part.NgListBox();
			this.SuspendLayout();
			// 
			// btnCancel
			// 
			this.btnCancel.AccessibleDescription = null;
			this.btnCancel.AccessibleName = null;
			resources.ApplyResources(this.btnCancel, "btnCancel");
			this.btnCancel.BackColor = System.Drawing.SystemColors.Control;
			this.btnCancel.BackgroundImage = null;
			this.btnCancel.Font = null;
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// btnOk
			// 
			this.btnOk.AccessibleDescription = null;
			this.btnOk.AccessibleName = null;
			resources.ApplyResources(this.btnOk, "btnOk");
			this.btnOk.BackColor = System.Drawing.SystemColors.Control;
			this.btnOk.BackgroundImage = null;
			this.btnOk.Font = null;
			this.btnOk.Name = "btnOk";
			this.btnOk.UseVisualStyleBackColor = true;
			this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
			// 
			// lbUserName
			// 
			this.lbUserName.AccessibleDescription = null;
			this.lbUserName.AccessibleName = null;
			resources.ApplyResources(this.lbUserName, "lbUserName");
			this.lbUserName.Font = null;
			this.lbUserName.Name = "lbUserName";
			// 
			// listBoxUserName
			// 
			this.listBoxUserName.AccessibleDescription = null;
			this.listBoxUserName.AccessibleName = null;
			resources.ApplyResources(this.listBoxUserName, "listBoxUserName");
			this.listBoxUserName.BackgroundImage = null;
			this.listBoxUserName.Font = null;
			this.listBoxUserName.FormattingEnabled = true;
			this.listBoxUserName.Name = "listBoxUserName";
			// 
			// lbAffiliation
			// 
			this.lbAffiliation.AccessibleDescription = null;
			this.lbAffiliation.AccessibleName = null;
			resources.ApplyResources(this.lbAffiliation, "lbAffiliation");
			this.lbAffiliation.Font = null;
			this.lbAffiliation.Name = "lbAffiliation";
			// 
			// listBoxAffiliation
			// 
			this.listBoxAffiliation.AccessibleDescription = null;
			this.listBoxAffiliation.AccessibleName = null;
			resources.ApplyResources(this.listBoxAffiliation, "listBoxAffiliation");
			this.listBoxAffiliation.BackgroundImage = null;
			this.listBoxAffiliation.Font = null;
			this.listBoxAffiliation.FormattingEnabled = true;
			this.listBoxAffiliation.Name = "listBoxAffiliation";
			this.listBoxAffiliation.SelectedIndexChanged += new System.EventHandler(this.listBoxAffiliation_SelectedIndexChanged);
			// 
			// NgSelectUserDialog
			// 
			this.AccessibleDescription = null;
			this.AccessibleName = null;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackgroundImage = null;
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOk);
			this.Controls.Add(this.lbUserName);
			this.Controls.Add(this.listBoxUserName);
			this.Controls.Add(this.lbAffiliation);
			this.Controls.Add(this.listBoxAffiliation);
			this.Font = null;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = null;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "NgSelectUserDialog";
			this.ShowIcon = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.Shown += new System.EventHandler(this.SelectUserDialog_Shown);
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		private Melvato.Gui.Part.NgLabel lbAffiliation;
		private Melvato.Gui.Part.NgLabel lbUserName;
		private Melvato.Gui.Part.NgListBox listBoxUserName;
		private Melvato.Gui.Part.NgOkButton btnOk;
		private Melvato.Gui.Part.NgCancelButton btnCancel;
		private Melvato.Gui.Part.NgListBox listBoxAffiliation;
	}
}
