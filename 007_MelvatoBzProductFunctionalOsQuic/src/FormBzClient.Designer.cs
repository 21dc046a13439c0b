using System;
using System.Windows.Forms;

using Melvato.Gui.Part;

namespace Melvato.BzProduct.Functional.OsQuickRecovery.BzDlg
{
	//--------------------------------------------------------------------------------
	/// <summary>
	/// Boot Zero設定画面
	/// </summary>
	//--------------------------------------------------------------------------------
	partial class FormBzClient
	{	
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}	

		//--------------------------------------------------------------------------------
		// コントロールレイアウト用関数
		//--------------------------------------------------------------------------------
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormBzClient));
			this.imageListMenu = new ImageList(this.components);
			this.labelMenu = new NgLabel();
			this.uControlSubPowerPolicyList = new UControlSubPowerPolicyList();
			this.uControlSubLogonpanel = new UControlSubLogonpanel();
			this.uControlSubPassword = new UControlSubPassword();
			this.uControlSubHiSpeed = new UControlSubHiSpeed();
			this.uControlSubUnInstall = new UControlSubUnInstall();
			this.uControlSubExtra = new UControlSubExtra();
			this.uControlSubNextSetting = new UControlSubNextSetting();
			this.uControlSubMBList = new UControlSubMBList();
			this.listViewMenu = new NgListBox();
			this.btnOK = new NgButton();
			this.btnCancel = new NgButton();
			this.btnHelp = new NgButton();
			this.SuspendLayout();
			// 
			// imageListMenu
			// 
			this.imageListMenu.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListMenu.ImageStream")));
			this.imageListMenu.TransparentColor = System.Drawing.Color.Transparent;
			this.imageListMenu.Images.SetKeyName(0, "NextSetting.ico");
			this.imageListMenu.Images.SetKeyName(1, "ChangePassword.ico");
			this.imageListMenu.Images.SetKeyName(2, "Logon.ico");
			this.imageListMenu.Images.SetKeyName(3, "PowerPolicy.ico");
			this.imageListMenu.Images.SetKeyName(4, "MultiBoot.ico");
			this.imageListMenu.Images.SetKeyName(5, "HiSpeed.ico");
			this.imageListMenu.Images.SetKeyName(6, "Exstra.ico");
			this.imageListMenu.Images.SetKeyName(7, "UnInstall.ico");
			this.imageListMenu.Images.SetKeyName(8, "icon.ico");
			// 
			// labelMenu
			// 
			this.labelMenu.AccessibleDescription = null;
			this.labelMenu.AccessibleName = null;
			resources.ApplyResources(this.labelMenu, "labelMenu");
			this.labelMenu.Font = null;
			this.labelMenu.Name = "labelMenu";
			// 
			// uControlSubPowerPolicyList
			// 
			this.uControlSubPowerPolicyList.AccessibleDescription = null;
			this.uControlSubPowerPolicyList.AccessibleName = null;
			resources.ApplyResources(this.uControlSubPowerPolicyList, "uControlSubPowerPolicyList");
			this.uControlSubPowerPolicyList.BackgroundImage = null;
			this.uControlSubPowerPolicyList.Font = null;
			this.uControlSubPowerPolicyList.Index = null;
			this.uControlSubPowerPolicyList.Name = "uControlSubPowerPolicyList";
			this.uControlSubPowerPolicyList.Title = null;
			this.uControlSubPowerPolicyList.UserControlType = 0;
			// 
			// uControlSubLogonpanel
			// 
			this.uControlSubLogonpanel.AccessibleDescription = null;
			this.uControlSubLogonpanel.AccessibleName = null;
			resources.ApplyResources(this.uControlSubLogonpanel, "uControlSubLogonpanel");
			this.uControlSubLogonpanel.BackgroundImage = null;
			this.uControlSubLogonpanel.Font = null;
			this.uControlSubLogonpanel.Index = null;
			this.uControlSubLogonpanel.Name = "uControlSubLogonpanel";
			this.uControlSubLogonpanel.Title = null;
			this.uControlSubLogonpanel.UserControlType = 0;
			// 
			// uControlSubPassword
			// 
			this.uControlSubPassword.AccessibleDescription = null;
			this.uControlSubPassword.AccessibleName = null;
			resources.ApplyResources(this.uControlSubPassword, "uControlSubPassword");
			this.uControlSubPassword.BackgroundImage = null;
			this.uControlSubPassword.Font = null;
			this.uControlSubPassword.Index = null;
			this.uControlSubPassword.Name = "uControlSubPassword";
			this.uControlSubPassword.Title = null;
			this.uControlSubPassword.UserControlType = 0;
			// 
			// uControlSubHiSpeed
			// 
			this.uControlSubHiSpeed.AccessibleDescription = null;
			this.uControlSubHiSpeed.AccessibleName = null;
			resources.ApplyResources(this.uControlSubHiSpeed, "uControlSubHiSpeed");
			this.uControlSubHiSpeed.BackgroundImage = null;
			this.uControlSubHiSpeed.Font = null;
			this.uControlSubHiSpeed.Index = null;
			this.uControlSubHiSpeed.Name = "uControlSubHiSpeed";
			this.uControlSubHiSpeed.Title = null;
			this.uControlSubHiSpeed.UserControlType = 0;
			// 
			// uControlSubUnInstall
			// 
			this.uControlSubUnInstall.AccessibleDescription = null;
			this.uControlSubUnInstall.AccessibleName = null;
			resources.ApplyResources(this.uControlSubUnInstall, "uControlSubUnInstall");
			this.uControlSubUnInstall.BackgroundImage = null;
			this.uControlSubUnInstall.Font = null;
			this.uControlSubUnInstall.Index = null;
			this.uControlSubUnInstall.Name = "uControlSubUnInstall";
			this.uControlSubUnInstall.Title = null;
			this.uControlSubUnInstall.UserControlType = 0;
			// 
			// uControlSubExtra
			// 
			this.uControlSubExtra.AccessibleDescription = null;
			this.uControlSubExtra.AccessibleName = null;
			resources.ApplyResources(this.uControlSubExtra, "uControlSubExtra");
			this.uControlSubExtra.BackgroundImage = null;
			this.uControlSubExtra.Font = null;
			this.uControlSubExtra.Index = null;
			this.uControlSubExtra.Name = "uControlSubExtra";
			this.uControlSubExtra.Title = null;
			this.uControlSubExtra.UserControlType = 0;
			// 
			// uControlSubNextSetting
			// 
			this.uControlSubNextSetting.AccessibleDescription = null;
			this.uControlSubNextSetting.AccessibleName = null;
			resources.ApplyResources(this.uControlSubNextSetting, "uControlSubNextSetting");
			this.uControlSubNextSetting.BackgroundImage = null;
			this.uControlSubNextSetting.Font = null;
			this.uControlSubNextSetting.Index = null;
			this.uControlSubNextSetting.Name = "uControlSubNextSetting";
			this.uControlSubNextSetting.Title = null;
			this.uControlSubNextSetting.UserControlType = 0;
			// 
			// uControlSubMBList
			// 
			this.uControlSubMBList.AccessibleDescription = null;
			this.uControlSubMBList.AccessibleName = null;
			resources.ApplyResources(this.uControlSubMBList, "uControlSubMBList");
			this.uControlSubMBList.BackgroundImage = null;
			this.uControlSubMBList.Font = null;
			this.uControlSubMBList.Index = null;
			this.uControlSubMBList.IsSilentEditor = false;
			this.uControlSubMBList.Name = "uControlSubMBList";
			this.uControlSubMBList.Title = null;
			this.uControlSubMBList.UserControlType = 0;
			// 
			// listViewMenu
			// 
			this.listViewMenu.AccessibleDescription = null;
			this.listViewMenu.AccessibleName = null;
			this.listViewMenu.AllowDrop = true;
			resources.ApplyResources(this.listViewMenu, "listViewMenu");
			this.listViewMenu.AutoOwnerDraw = true;
			this.listViewMenu.BackgroundImage = null;
			this.listViewMenu.DrawMode = DrawMode.OwnerDrawVariable;
			this.listViewMenu.Font = null;
			this.listViewMenu.FormattingEnabled = true;
			this.listViewMenu.ImageList = this.imageListMenu;
			this.listViewMenu.Name = "listViewMenu";
			this.listViewMenu.MouseUp += new MouseEventHandler(this.listViewMenu_MouseUp);
			this.listViewMenu.KeyUp += new KeyEventHandler(this.listViewMenu_KeyUp);
			// 
			// btnOK
			// 
			this.btnOK.AccessibleDescription = null;
			this.btnOK.AccessibleName = null;
			resources.ApplyResources(this.btnOK, "btnOK");
			this.btnOK.BackColor = System.Drawing.SystemColors.Control;
			this.btnOK.BackgroundImage = null;
			this.btnOK.Font = null;
			this.btnOK.Image = global::Melvato.BzProduct.Functional.OsQuickRecovery.BzDlg.Properties.Resources.confirm_16;
			this.btnOK.Name = "btnOK";
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new EventHandler(this.btnOK_Click);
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
			this.btnCancel.Image = global::Melvato.BzProduct.Functional.OsQuickRecovery.BzDlg.Properties.Resources.cancel_16;
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
			// 
			// btnHelp
			// 
			this.btnHelp.AccessibleDescription = null;
			this.btnHelp.AccessibleName = null;
			resources.ApplyResources(this.btnHelp, "btnHelp");
			this.btnHelp.BackColor = System.Drawing.SystemColors.Control;
			this.btnHelp.BackgroundImage = null;
			this.btnHelp.Font = null;
			this.btnHelp.Image = global::Melvato.BzProduct.Functional.OsQuickRecovery.BzDlg.Properties.Resources.information_16;
			this.btnHelp.Name = "btnHelp";
			this.btnHelp.UseVisualStyleBackColor = true;
			this.btnHelp.Click += new EventHandler(this.btnHelp_Click);
			// 
			// FormBzClient
			// 
			this.AcceptButton = this.btnOK;
			this.AccessibleDescription = null;
			this.AccessibleName = null;
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.AutoScaling = true;
			resources.ApplyResources(this, "$this");
			this.BackgroundImage = null;
			this.CancelButton = this.btnCancel;
			this.Controls.Add(this.listViewMenu);
			this.Controls.Add(this.labelMenu);
			this.Controls.Add(this.btnHelp);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.uControlSubPowerPolicyList);
			this.Controls.Add(this.uControlSubLogonpanel);
			this.Controls.Add(this.uControlSubPassword);
			this.Controls.Add(this.uControlSubHiSpeed);
			this.Controls.Add(this.uControlSubUnInstall);
			this.Controls.Add(this.uControlSubExtra);
			this.Controls.Add(this.uControlSubNextSetting);
			this.Controls.Add(this.uControlSubMBList);
			this.Font = null;
			this.Name = "FormBzClient";
			this.Load += new EventHandler(this.FormBzClient_Load);
			this.Shown += new EventHandler(this.FormBzClient_Shown);
			this.FormClosing += new FormClosingEventHandler(this.FormBzClient_FormClosing);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
        
        #region UI
		private UControlSubHiSpeed uControlSubHiSpeed;
		private UControlSubPassword uControlSubPassword;
		private UControlSubLogonpanel uControlSubLogonpanel;
		private UControlSubPowerPolicyList uControlSubPowerPolicyList;
		private UControlSubMBList uControlSubMBList;
		private UControlSubNextSetting uControlSubNextSetting;
		private UControlSubExtra uControlSubExtra;
		private UControlSubUnInstall uControlSubUnInstall;
		private System.ComponentModel.IContainer components;
		private ImageList imageListMenu;
		private NgLabel labelMenu;
		private NgButton btnOK;
		private NgButton btnCancel;
		private NgButton btnHelp;
		private NgListBox listViewMenu;
        #endregion

	}
}
