/*
 * A WinForms panel with two button-style radio choices that reads and writes the repair type in
 * clientData.Information, where the value 2 pairs with radioBackup. Load and VisibleChanged pick
 * the starting choice, and IsCheckSettingData writes the choice back through GetSettingData,
 * keeping the replaced value in PrevRepairType so a later radioRepair choice can restore it.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using Melvato.Common;

namespace Melvato.BzProduct.Functional.OsQuickRecovery.BzDlg
{
    internal class UControlExtConfig : UControlBaseReference
    {
        /// <summary>
        /// Read only in the Load handler, so the setter must run before the control is first shown.
        /// </summary>
        private bool installFlg;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ImageList imageButton;
        private Melvato.Gui.Part.NgGroupBox grpNextType;
        private Melvato.Gui.Part.NgLabel labelModeSelect;
        private Melvato.Gui.Part.NgRadioButton radioBackup;
        private Melvato.Gui.Part.NgRadioButton radioRepair;

        public bool InstallFlg { set { installFlg = value; } }

        public UControlExtConfig()
        {
            NcLogger.Trace(MethodBase.GetCurrentMethod());

            InitializeComponent();
            InitializeData();
        }

        ~UControlExtConfig()
        {
        }

        /// <summary>
        /// Writes the selection into clientData and returns false in every case.
        /// </summary>
        public override bool IsCheckSettingData()
        {
            NcLogger.Trace(MethodBase.GetCurrentMethod());

            GetSettingData();

            return false;
        }

        /// <summary>
        /// Example: with RepairType 1 and RepairTypeDefault 2, choosing radioBackup stores 1 in
        /// PrevRepairType and sets RepairType to 2. Choosing radioRepair afterwards finds 2 and
        /// restores 1. When the default is not 2, radioBackup leaves PrevRepairType unchanged.
        /// </summary>
        private void GetSettingData()
        {
            NcLogger.Trace(MethodBase.GetCurrentMethod());

            if(radioBackup.Checked)
            {
                if(2 == clientData.Information.RepairTypeDefault)
                {
                    if(2 != clientData.Information.RepairType)
                    {
                        clientData.Information.PrevRepairType = clientData.Information.RepairType;
                    }
                }

                if(2 != clientData.Information.RepairType)
                {
                    clientData.Information.RepairType = 2;
                }
            }
            else
            {
                // A value other than 2 is kept and also recorded as the one to restore.
                if(2 != clientData.Information.RepairType)
                {
                    clientData.Information.PrevRepairType = clientData.Information.RepairType;
                }
                else
                {
                    clientData.Information.RepairType = clientData.Information.PrevRepairType;
                }
            }
        }

        private void radioRepair_CheckedChanged(object sender, EventArgs e)
        {
            NcLogger.Trace(MethodBase.GetCurrentMethod());

            if(radioRepair.Checked)
            {
                this.labelModeSelect.Text = NcMessage.GetMessage("BZD-0001");
            }
        }

        private void radioBackup_CheckedChanged(object sender, EventArgs e)
        {
            NcLogger.Trace(MethodBase.GetCurrentMethod());

            if(radioBackup.Checked)
            {
                this.labelModeSelect.Text = NcMessage.GetMessage("BZD-0003");
            }
        }

        private void UControlExtConfig_Load(object sender, EventArgs e)
        {
            NcLogger.Trace(MethodBase.GetCurrentMethod());

            // Without the flag, radioBackup is preselected only when the default is 2. With the
            // flag, a RepairType of 2 checks radioRepair. In any other case, radioRepair stays
            // checked as set in InitializeComponent.
            if(!installFlg)
            {
                if(2 == clientData.Information.RepairTypeDefault)
                {
                    radioBackup.Checked = true;
                }
            }
            else if(2 == clientData.Information.RepairType)
            {
                radioRepair.Checked = true;
            }

            // Runs after the choice is made, and styles the button for the default rather than for
            // the current selection.
            TypeTextChange();
        }

        /// <summary>
        /// Sets the radioRepair message even when radioBackup is checked.
        /// </summary>
        public override void SetDisplayMessage()
        {
            NcLogger.Trace(MethodBase.GetCurrentMethod());
            this.labelModeSelect.Text = NcMessage.GetMessage("BZD-0001");
        }

        private void UControlExtConfig_VisibleChanged(object sender, EventArgs e)
        {
            NcLogger.Trace(MethodBase.GetCurrentMethod());

            // Runs on every show, so a RepairType of 2 reselects radioBackup each time.
            if(Visible)
            {
                if(2 == clientData.Information.RepairType)
                {
                    radioBackup.Checked = true;
                }
            }
        }


        /// <summary>
        /// Styles one button per call, chosen by RepairTypeDefault alone.
        /// </summary>
        private void TypeTextChange()
        {
            NcLogger.Trace(MethodBase.GetCurrentMethod());
            if(clientData.Information.RepairTypeDefault == 2)
            {
                radioBackup.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Bold);
                radioBackup.ForeColor = System.Drawing.Color.Red;
            }
            else
            {
                radioRepair.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Bold);
                radioRepair.ForeColor = System.Drawing.Color.Red;
            }
        }

        /// <summary>
        /// Disposes the components container, which owns imageButton, before the base cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if(disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the controls with radioRepair checked, and attaches the CheckedChanged, Load and
        /// VisibleChanged handlers.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UControlExtConfig));
            this.imageButton = new System.Windows.Forms.ImageList(this.components);
            this.grpNextType = new Melvato.Gui.Part.NgGroupBox();
            this.labelModeSelect = new Melvato.Gui.Part.NgLabel();
            this.radioBackup = new Melvato.Gui.Part.NgRadioButton();
            this.radioRepair = new Melvato.Gui.Part.NgRadioButton();
            this.grpNextType.SuspendLayout();
            this.SuspendLayout();
            // 
            // imageButton
            // 
            this.imageButton.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageButton.ImageStream")));
            this.imageButton.TransparentColor = System.Drawing.Color.Transparent;
            this.imageButton.Images.SetKeyName(0, "Radio_Repair.ico");
            this.imageButton.Images.SetKeyName(1, "Radio_Backup.ico");
            // 
            // grpNextType
            // 
            this.grpNextType.BorderColor = System.Drawing.SystemColors.ControlDark;
            this.grpNextType.Controls.Add(this.labelModeSelect);
            this.grpNextType.Controls.Add(this.radioBackup);
            this.grpNextType.Controls.Add(this.radioRepair);
            this.grpNextType.Location = new System.Drawing.Point(0, 0);
            this.grpNextType.Name = "grpNextType";
            this.grpNextType.Size = new System.Drawing.Size(312, 160);
            this.grpNextType.TabIndex = 0;
            this.grpNextType.TabStop = false;
            this.grpNextType.Text = "次回起動時の動作モード";
            // 
            // labelModeSelect
            // 
            this.labelModeSelect.Location = new System.Drawing.Point(8, 88);
            this.labelModeSelect.Name = "labelModeSelect";
            this.labelModeSelect.Size = new System.Drawing.Size(296, 64);
            this.labelModeSelect.TabIndex = 2;
            this.labelModeSelect.Text = "【修復無効モード】\r\n修復無効モードでは、瞬間復元機能を無効にし、修復対象に指定した領域に変更を行うためのモードです。ソフトウェアの追加などをするときに使用します。このモードは更新モードとは異なり、変更した内容を強制修復することはできません。";
            // 
            // radioBackup
            // 
            this.radioBackup.Appearance = System.Windows.Forms.Appearance.Button;
            this.radioBackup.Image = ((System.Drawing.Image)(resources.GetObject("radioBackup.Image")));
            this.radioBackup.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.radioBackup.Location = new System.Drawing.Point(160, 16);
            this.radioBackup.Name = "radioBackup";
            this.radioBackup.Size = new System.Drawing.Size(144, 64);
            this.radioBackup.TabIndex = 1;
            this.radioBackup.Text = "\r\n\r\n\r\n\u3000\u3000修復無効モード(&I)\u3000\u3000";
            this.radioBackup.UseVisualStyleBackColor = true;
            this.radioBackup.CheckedChanged += new System.EventHandler(this.radioBackup_CheckedChanged);
            // 
            // radioRepair
            // 
            this.radioRepair.Appearance = System.Windows.Forms.Appearance.Button;
            this.radioRepair.Checked = true;
            this.radioRepair.Image = ((System.Drawing.Image)(resources.GetObject("radioRepair.Image")));
            this.radioRepair.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.radioRepair.Location = new System.Drawing.Point(8, 16);
            this.radioRepair.Name = "radioRepair";
            this.radioRepair.Size = new System.Drawing.Size(144, 64);
            this.radioRepair.TabIndex = 0;
            this.radioRepair.TabStop = true;
            this.radioRepair.Text = "\r\n\r\n\r\n\u3000\u3000 \u3000修復モード(&R) \u3000 \u3000";
            this.radioRepair.UseVisualStyleBackColor = true;
            this.radioRepair.CheckedChanged += new System.EventHandler(this.radioRepair_CheckedChanged);
            // 
            // UControlExtConfig
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.grpNextType);
            this.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.Name = "UControlExtConfig";
            this.Size = new System.Drawing.Size(312, 160);
            this.Load += new System.EventHandler(this.UControlExtConfig_Load);
            this.VisibleChanged += new System.EventHandler(this.UControlExtConfig_VisibleChanged);
            this.grpNextType.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
