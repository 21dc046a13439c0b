/*
 * Builds the panel's controls and lays them out from the form's resources. The mode radio buttons
 * sit in grpSelectConfig, and the user, password and domain fields sit in grpSetting. It wires
 * each radio button's and check box's CheckedChanged, plus the Load and VisibleChanged events, to
 * the handlers in the other part of this class. radioNotChange starts checked, and both password
 * boxes mask their input.
 */
using System;
using System.Drawing;

using System.Windows.Forms;
using System.Drawing.Drawing2D;

using Melvato.Gui.Part;

namespace Melvato.BzProduct.Functional.OsQuickRecovery.BzDlg
{
    partial class UControlSubLogonpanel
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        #region Windows Form Designer generated code

        protected override void Dispose(Boolean disposing)
        {
            // Releases the designer component container only on explicit disposal, then lets the
            // base class dispose the child controls.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Layout is suspended while controls are added and configured, then resumed once, so the
        /// panel lays out in a single pass.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UControlSubLogonpanel));
            this.grpSelectConfig = new Melvato.Gui.Part.NgGroupBox();
            this.grpSetting = new Melvato.Gui.Part.NgGroupBox();
            this.labelExp = new Melvato.Gui.Part.NgLabel();
            this.radioNotChange = new Melvato.Gui.Part.NgRadioButton();
            this.textDomainName = new Melvato.Gui.Part.NgTextBox();
            this.textPassword2 = new Melvato.Gui.Part.NgTextBox();
            this.textPassword1 = new Melvato.Gui.Part.NgTextBox();
            this.textUserName = new Melvato.Gui.Part.NgTextBox();
            this.labelDomainName = new Melvato.Gui.Part.NgLabel();
            this.labelPassword2 = new Melvato.Gui.Part.NgLabel();
            this.labelUserName = new Melvato.Gui.Part.NgLabel();
            this.labelPassword1 = new Melvato.Gui.Part.NgLabel();
            this.chkDomainLogon = new Melvato.Gui.Part.NgCheckBox();
            this.chkUserComName = new Melvato.Gui.Part.NgCheckBox();
            this.labelAutoLogon = new Melvato.Gui.Part.NgLabel();
            this.labelOnDisplay = new Melvato.Gui.Part.NgLabel();
            this.radioAutoLogon = new Melvato.Gui.Part.NgRadioButton();
            this.radioOffDisplay = new Melvato.Gui.Part.NgRadioButton();
            this.radioOnDisplay = new Melvato.Gui.Part.NgRadioButton();
            this.grpSelectConfig.SuspendLayout();
            this.grpSetting.SuspendLayout();
            this.SuspendLayout();
            // 
            // grpSelectConfig
            // 
            resources.ApplyResources(this.grpSelectConfig, "grpSelectConfig");
            this.grpSelectConfig.BorderColor = System.Drawing.SystemColors.ControlDark;
            this.grpSelectConfig.Controls.Add(this.labelAutoLogon);
            this.grpSelectConfig.Controls.Add(this.labelOnDisplay);
            this.grpSelectConfig.Controls.Add(this.radioNotChange);
            this.grpSelectConfig.Controls.Add(this.radioAutoLogon);
            this.grpSelectConfig.Controls.Add(this.radioOffDisplay);
            this.grpSelectConfig.Controls.Add(this.radioOnDisplay);
            this.grpSelectConfig.Name = "grpSelectConfig";
            this.grpSelectConfig.TabStop = false;
            // 
            // grpSetting
            // 
            resources.ApplyResources(this.grpSetting, "grpSetting");
            this.grpSetting.BorderColor = System.Drawing.SystemColors.ControlDark;
            this.grpSetting.Controls.Add(this.textDomainName);
            this.grpSetting.Controls.Add(this.textPassword2);
            this.grpSetting.Controls.Add(this.labelDomainName);
            this.grpSetting.Controls.Add(this.chkDomainLogon);
            this.grpSetting.Controls.Add(this.textPassword1);
            this.grpSetting.Controls.Add(this.textUserName);
            this.grpSetting.Controls.Add(this.chkUserComName);
            this.grpSetting.Controls.Add(this.labelPassword2);
            this.grpSetting.Controls.Add(this.labelUserName);
            this.grpSetting.Controls.Add(this.labelPassword1);
            this.grpSetting.Name = "grpSetting";
            this.grpSetting.TabStop = false;
            // 
            // labelExp
            // 
            resources.ApplyResources(this.labelExp, "labelExp");
            this.labelExp.Name = "labelExp";
            // 
            // radioNotChange
            // 
            resources.ApplyResources(this.radioNotChange, "radioNotChange");
            this.radioNotChange.Checked = true;
            this.radioNotChange.Name = "radioNotChange";
            this.radioNotChange.TabStop = true;
            this.radioNotChange.UseVisualStyleBackColor = true;
            this.radioNotChange.CheckedChanged += new System.EventHandler(this.radioNotChange_CheckedChanged);
            // 
            // textDomainName
            // 
            resources.ApplyResources(this.textDomainName, "textDomainName");
            this.textDomainName.Name = "textDomainName";
            // 
            // textPassword2
            // 
            resources.ApplyResources(this.textPassword2, "textPassword2");
            this.textPassword2.Name = "textPassword2";
            this.textPassword2.UseSystemPasswordChar = true;
            // 
            // textPassword1
            // 
            resources.ApplyResources(this.textPassword1, "textPassword1");
            this.textPassword1.Name = "textPassword1";
            this.textPassword1.UseSystemPasswordChar = true;
            // 
            // textUserName
            // 
            resources.ApplyResources(this.textUserName, "textUserName");
            this.textUserName.Name = "textUserName";
            // 
            // labelDomainName
            // 
            resources.ApplyResources(this.labelDomainName, "labelDomainName");
            this.labelDomainName.Name = "labelDomainName";
            // 
            // labelPassword2
            // 
            resources.ApplyResources(this.labelPassword2, "labelPassword2");
            this.labelPassword2.Name = "labelPassword2";
            // 
            // labelUserName
            // 
            resources.ApplyResources(this.labelUserName, "labelUserName");
            this.labelUserName.Name = "labelUserName";
            // 
            // labelPassword1
            // 
            resources.ApplyResources(this.labelPassword1, "labelPassword1");
            this.labelPassword1.Name = "labelPassword1";
            // 
            // chkDomainLogon
            // 
            resources.ApplyResources(this.chkDomainLogon, "chkDomainLogon");
            this.chkDomainLogon.Name = "chkDomainLogon";
            this.chkDomainLogon.UseVisualStyleBackColor = true;
            this.chkDomainLogon.CheckedChanged += new System.EventHandler(this.chkDomainLogon_CheckedChanged);
            // 
            // chkUserComName
            // 
            resources.ApplyResources(this.chkUserComName, "chkUserComName");
            this.chkUserComName.Name = "chkUserComName";
            this.chkUserComName.UseVisualStyleBackColor = true;
            this.chkUserComName.CheckedChanged += new System.EventHandler(this.chkUserComName_CheckedChanged);
            // 
            // labelAutoLogon
            // 
            resources.ApplyResources(this.labelAutoLogon, "labelAutoLogon");
            this.labelAutoLogon.Name = "labelAutoLogon";
            // 
            // labelOnDisplay
            // 
            resources.ApplyResources(this.labelOnDisplay, "labelOnDisplay");
            this.labelOnDisplay.Name = "labelOnDisplay";
            // 
            // radioAutoLogon
            // 
            resources.ApplyResources(this.radioAutoLogon, "radioAutoLogon");
            this.radioAutoLogon.Name = "radioAutoLogon";
            this.radioAutoLogon.UseVisualStyleBackColor = true;
            this.radioAutoLogon.CheckedChanged += new System.EventHandler(this.radioAutoLogon_CheckedChanged);
            // 
            // radioOffDisplay
            // 
            resources.ApplyResources(this.radioOffDisplay, "radioOffDisplay");
            this.radioOffDisplay.Name = "radioOffDisplay";
            this.radioOffDisplay.UseVisualStyleBackColor = true;
            this.radioOffDisplay.CheckedChanged += new System.EventHandler(this.radioOffDisplay_CheckedChanged);
            // 
            // radioOnDisplay
            // 
            resources.ApplyResources(this.radioOnDisplay, "radioOnDisplay");
            this.radioOnDisplay.Name = "radioOnDisplay";
            this.radioOnDisplay.UseVisualStyleBackColor = true;
            this.radioOnDisplay.CheckedChanged += new System.EventHandler(this.radioOnDisplay_CheckedChanged);
            // 
            // UControlSubLogonpanel
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.labelExp);
            this.Controls.Add(this.grpSetting);
            this.Controls.Add(this.grpSelectConfig);
            this.Name = "UControlSubLogonpanel";
            this.Load += new System.EventHandler(this.UControlLogon_Load);
            this.VisibleChanged += new System.EventHandler(this.UControlSubLogonpanel_VisibleChanged);
            this.grpSelectConfig.ResumeLayout(false);
            this.grpSelectConfig.PerformLayout();
            this.grpSetting.ResumeLayout(false);
            this.grpSetting.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
        private NgGroupBox grpSelectConfig;
        private NgGroupBox grpSetting;
        private NgLabel labelExp;
        private NgRadioButton radioNotChange;
        private NgTextBox textDomainName;
        private NgTextBox textPassword2;
        private NgTextBox textPassword1;
        private NgTextBox textUserName;
        private NgLabel labelDomainName;
        private NgLabel labelPassword2;
        private NgLabel labelUserName;
        private NgLabel labelPassword1;
        private NgCheckBox chkDomainLogon;
        private NgCheckBox chkUserComName;
        private NgLabel labelAutoLogon;
        private NgLabel labelOnDisplay;
        private NgRadioButton radioAutoLogon;
        private NgRadioButton radioOffDisplay;
        private NgRadioButton radioOnDisplay;
    }
}
