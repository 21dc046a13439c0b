/*
 * Edits the logon-panel settings held in clientData.LogonPanel through a set of radio buttons,
 * text boxes and check boxes. On Load, and each time the control becomes visible, InitDialog
 * copies the stored values into the controls and then calls EnableControl. Every CheckedChanged
 * handler calls EnableControl to recompute which fields are usable, unless controlEnableIgnore is
 * raised while InitDialog is filling the controls. GetSettingData validates the input and warns on
 * the first error it finds. When the input passes, it clears LogonPanel and writes it again. The
 * selected radio button becomes a mode number from GetChangeMode: 0, 1 or 2.
 */
using System;
using System.Reflection;
using System.Windows.Forms;

using Melvato.Common;
using Melvato.Gui.Dialog;

namespace Melvato.BzProduct.Functional.OsQuickRecovery.BzDlg
{
    internal partial class UControlSubLogonpanel : UControlBase
    {
        private bool isClient = false;

        #region プロパティ
        /// <summary>
        /// Setter only; a value set here replaces the true that InitializeData assigns during
        /// construction.
        /// </summary>
        public bool IsClient
        {
            set
            {
                this.isClient = value;
            }
        }
        #endregion

        public UControlSubLogonpanel()
        {
            NcLogger.Trace(MethodBase.GetCurrentMethod(), "UControlSubLogonpanel");

            // Controls are built before InitializeData runs, so the base initialisation sees a
            // fully constructed control.
            this.InitializeComponent();

            this.InitializeData();

        }

        ~UControlSubLogonpanel()
        {
        }

        /// <summary>
        /// 基本データの初期化
        /// </summary>
        protected override void InitializeData()
        {
            NcLogger.Trace(MethodBase.GetCurrentMethod());
            base.InitializeData();

            // Runs after the base initialisation, so this default always applies.
            this.isClient = true;
        }

        private void UControlLogon_Load(object sender, EventArgs e)
        {
            NcLogger.Trace(MethodBase.GetCurrentMethod());
            // Fills the controls from the stored settings when the control is first loaded.
            this.InitDialog();
        }

        public override Boolean GetSettingData()
        {
            // Returns true if the settings were accepted or "not change" is selected. Returns
            // false after a warning on invalid input, or if the user cancels the final
            // confirmation.
            NcLogger.Trace(MethodBase.GetCurrentMethod());
            //-----
            string MsgTitle = "";
            // The title string is shared by every message box shown below.
            MsgTitle = NcMessage.GetMessage("BZD-0269");
            string MsgErrNoUName = "";
            MsgErrNoUName = NcMessage.GetMessage("BZD-0080");
            string MsgErrSamePass = "";
            MsgErrSamePass = NcMessage.GetMessage("BZD-0081");
            string MsgErrNoDomain = "";
            MsgErrNoDomain = NcMessage.GetMessage("BZD-0082");
            string MsgAutoLogon = "";
            MsgAutoLogon = NcMessage.GetMessage("BZD-0083");
            //-----

            BzDlgFunc bzdlgFunc = new BzDlgFunc();
            int logonMode;
            Boolean useCompName;
            //-----

            string UserName = this.textUserName.Text;
            string PassWord1 = this.textPassword1.Text;
            string PassWord2 = this.textPassword2.Text;
            string DomainName = this.textDomainName.Text;


            int logonPoint = 0;

            if (this.radioNotChange.Checked == true)
            {
                // "Not change" resets LogonPanel (LogonPanelFlg becomes 0) and skips all
                // validation.
                this.ClearSettingData();
                return (true);
            }

            logonMode = this.GetChangeMode();

            Boolean bUName = false;
            Boolean bPwd = false;

            // Mode 0 needs a user name, mode 1 needs a user name and a password, and mode 2 needs
            // neither.
            switch (logonMode)
            {
                case 0:
                    bUName = true;
                    break;
                case 1:
                    bUName = true;
                    bPwd = true;
                    break;
                case 2:
                    break;
                default:
                    break;
            }

            if (bUName == true)
            {
                // A checked computer-name box replaces the user name: the name is neither required
                // nor stored. For example, mode 1 with the box checked gives useCompName true,
                // bUName false and bPwd true, so only the password is saved.
                if (this.chkUserComName.Checked == true)
                {
                    useCompName = true;
                    bUName = false;
                }
                else
                {
                    useCompName = false;
                }
            }
            else
            {
                useCompName = false;
            }

            if ((bUName == true) && (string.IsNullOrEmpty(UserName) == true))
            {
                NgMessageBox.ShowMessage(MsgErrNoUName, MsgTitle, MessageBoxIcon.Warning);
                this.textUserName.Focus();
                return (false);
            }

            // IsNotSamePass - BzDlgFunc.cs
            if ((bPwd == true) && (bzdlgFunc.IsNotSamePass(PassWord1, PassWord2) == true))
            {
                // On a mismatch both password boxes are emptied, so the user must type the pair
                // again.
                NgMessageBox.ShowMessage(MsgErrSamePass, MsgTitle, MessageBoxIcon.Warning);

                this.textPassword1.Text = string.Empty;
                this.textPassword2.Text = string.Empty;

                this.textPassword1.Focus();
                return (false);
            }

            Boolean IsDomain = this.chkDomainLogon.Checked;
            // An unchecked domain box sets logonPoint to 1 and requires a domain name. A checked
            // box leaves logonPoint at 0, and the domain name is neither checked nor stored.
            if (IsDomain == false)
            {
                logonPoint = 1;
                if (string.IsNullOrEmpty(DomainName) == true)
                {
                    NgMessageBox.ShowMessage(MsgErrNoDomain, MsgTitle, MessageBoxIcon.Warning);
                    this.textDomainName.Focus();
                    return (false);
                }
            }

            // *** クライアントセットアップ、データを、保存 ***
            this.ClearSettingData();
            this.clientData.LogonPanel.LogonPanelFlg = 1;
            this.clientData.LogonPanel.ModeFlg = logonMode;
            if (useCompName == true)
            {
                this.clientData.LogonPanel.UseComName = 1;
            }
            else
            {
                this.clientData.LogonPanel.UseComName = 0;
            }
            if (bUName == true)
            {
                this.clientData.LogonPanel.UserName = UserName;
            }
            if (bPwd == true)
            {
                this.clientData.LogonPanel.Password = PassWord1;
            }
            this.clientData.LogonPanel.LogonPoint = logonPoint;
            if (logonPoint == 1)
            {
                this.clientData.LogonPanel.DomainName = DomainName;
            }

            // On OS major version 6 and above, mode 0 with the domain box checked asks for
            // OK/Cancel. Cancel, or a box closed without a result, returns false, but LogonPanel
            // has already been rewritten above.
            if (Environment.OSVersion.Version.Major >= 6)
            {

                logonMode = this.GetChangeMode();
                IsDomain = this.chkDomainLogon.Checked;
                if (logonMode == 0)
                {
                    if (IsDomain == true)
                    {


                        DialogResult dlgResult = DialogResult.None;

                        dlgResult = NgMessageBox.Show(MsgAutoLogon, MsgTitle,
                                              MessageBoxButtons.OKCancel, MessageBoxIcon.Information);
                        if ((dlgResult == System.Windows.Forms.DialogResult.Cancel) ||
                            (dlgResult == System.Windows.Forms.DialogResult.None))
                        {
                            return (false);
                        }
                    }
                }
            }

            return (true);
        }

        /// <summary>
        /// ダイアログに初期設定値をセットする。
        /// </summary>
        private void InitDialog()
        {
            // Raises controlEnableIgnore while setting Checked, so the handlers do not run
            // EnableControl for each change. It then lowers the flag and runs EnableControl once.
            NcLogger.Trace(MethodBase.GetCurrentMethod());
            //-----
            this.controlEnableIgnore = true;
            //-----

            if (this.clientData.LogonPanel.LogonPanelFlg == 0)
            {
                // LogonPanelFlg 0 means "not change". An unknown ModeFlg falls back to the mode 0
                // radio button.
                this.radioNotChange.Checked = true;
            }
            else
            {
                switch (clientData.LogonPanel.ModeFlg)
                {
                    case 0:
                        this.radioOnDisplay.Checked = true;
                        break;
                    case 1:
                        this.radioAutoLogon.Checked = true;
                        break;
                    case 2:
                        this.radioOffDisplay.Checked = true;
                        break;
                    default:
                        this.radioOnDisplay.Checked = true;
                        break;
                }
            }


            this.textUserName.Text = clientData.LogonPanel.UserName;
            // Both boxes get the same stored password, so a reopened panel passes the mismatch
            // check unless the user edits one box.
            this.textPassword1.Text = clientData.LogonPanel.Password;
            this.textPassword2.Text = clientData.LogonPanel.Password;

            int logonPoint = clientData.LogonPanel.LogonPoint;
            // Values above 9 are reduced by 9, so 10 becomes 1 and unchecks the domain box, while
            // 11 becomes 2 and checks it. Only a final value of 1 leaves the box unchecked.
            if (logonPoint > 9)
            {
                logonPoint = logonPoint - 9;
            }

            if (logonPoint == 1)
            {
                this.chkDomainLogon.Checked = false;
            }
            else
            {
                this.chkDomainLogon.Checked = true;
            }
            this.textDomainName.Text = clientData.LogonPanel.DomainName;

            // Any nonzero value counts as checked.
            if (clientData.LogonPanel.UseComName != 0)
            {
                this.chkUserComName.Checked = true;
            }
            else
            {
                this.chkUserComName.Checked = false;
            }

            this.controlEnableIgnore = false;
            this.EnableControl();
        }

        /// <summary>
        /// ダイアログのコントロールをEnableの設定を行う。
        /// </summary>
        private void EnableControl()
        {
            // For example, mode 2 with the domain box checked leaves only chkDomainLogon enabled
            // inside grpSetting.
            NcLogger.Trace(MethodBase.GetCurrentMethod());


            // *** 設定を変更しないの場合は、すべて非活性とする ***
            if (this.radioNotChange.Checked == true)
            {
                // Disabling the group disables every field inside it and leaves their own Enabled
                // values unchanged.
                this.grpSetting.Enabled = false;
                return;
            }
            else
            {
                // Everything is enabled first, so restrictions from a previously selected mode are
                // undone before the current mode applies its own.
                this.grpSetting.Enabled = true;

                this.labelUserName.Enabled = true;
                this.textUserName.Enabled = true;

                this.labelPassword1.Enabled = true;
                this.textPassword1.Enabled = true;

                this.labelPassword2.Enabled = true;
                this.textPassword2.Enabled = true;

                this.chkUserComName.Enabled = true;
                this.chkDomainLogon.Enabled = true;

                this.labelDomainName.Enabled = true;
                this.textDomainName.Enabled = true;
            }

            switch (this.GetChangeMode())
            {
                case 0:
                    this.labelPassword1.Enabled = false;
                    this.textPassword1.Enabled = false;

                    this.labelPassword2.Enabled = false;
                    this.textPassword2.Enabled = false;
                    break;
                case 1:
                    break;
                case 2:
                    this.labelUserName.Enabled = false;
                    this.textUserName.Enabled = false;

                    this.labelPassword1.Enabled = false;
                    this.textPassword1.Enabled = false;

                    this.labelPassword2.Enabled = false;
                    this.textPassword2.Enabled = false;

                    this.chkUserComName.Enabled = false;
                    break;
                default:
                    return;
            }

            // Applied after the mode switch, so a checked computer-name box disables the user name
            // in any mode.
            if (this.chkUserComName.Checked == true)
            {
                this.labelUserName.Enabled = false;
                this.textUserName.Enabled = false;
            }

            if (this.chkDomainLogon.Checked == true)
            {
                this.labelDomainName.Enabled = false;
                this.textDomainName.Enabled = false;
            }
        }

        /// <summary>
        /// どのタイプの自動ログオン設定をしているかを判断し値を取得する。
        /// </summary>
        private int GetChangeMode()
        {
            // radioOnDisplay maps to 0 and radioOffDisplay to 2. Any other state maps to 1,
            // including "not change", which is why callers test radioNotChange before using this
            // value.
            NcLogger.Trace(MethodBase.GetCurrentMethod());
            //-----

            int rtnLogonMode;

            if (this.radioOnDisplay.Checked == true)
            {
                rtnLogonMode = 0;
            }
            else if (this.radioOffDisplay.Checked == true)
            {
                rtnLogonMode = 2;
            }
            else
            {
                rtnLogonMode = 1;
            }
            return (rtnLogonMode);
        }

        private void ClearSettingData()
        {
            // Resets every LogonPanel field. LogonPanelFlg 0 is what InitDialog reads back as "not
            // change".
            NcLogger.Trace(MethodBase.GetCurrentMethod());
            //-----

            this.clientData.LogonPanel.LogonPanelFlg = 0;
            this.clientData.LogonPanel.ModeFlg = 0;
            this.clientData.LogonPanel.UseComName = 0;
            this.clientData.LogonPanel.Password = string.Empty;
            this.clientData.LogonPanel.UserName = string.Empty;
            this.clientData.LogonPanel.LogonPoint = 0;
            this.clientData.LogonPanel.DomainName = string.Empty;
        }

        #region イベントメソッド

        private void radioNotChange_CheckedChanged(object sender, EventArgs e)
        {
            NcLogger.Trace(MethodBase.GetCurrentMethod());
            //-----
            if (this.controlEnableIgnore == true)
            {
                return;
            }
            this.EnableControl();
        }

        private void chkChangeLogon_CheckedChanged(object sender, EventArgs e)
        {
            NcLogger.Trace(MethodBase.GetCurrentMethod());
            //-----
            if (this.controlEnableIgnore == true)
            {
                return;
            }
            this.EnableControl();
        }

        private void radioOffDisplay_CheckedChanged(object sender, EventArgs e)
        {
            // Switching radio buttons raises CheckedChanged on both the old and the new button.
            // EnableControl then runs twice, and each run recomputes from the current control
            // state.
            NcLogger.Trace(MethodBase.GetCurrentMethod());
            //-----
            if (this.controlEnableIgnore == true)
            {
                return;
            }
            this.EnableControl();
        }

        private void radioOnDisplay_CheckedChanged(object sender, EventArgs e)
        {
            NcLogger.Trace(MethodBase.GetCurrentMethod());
            //-----
            if (this.controlEnableIgnore == true)
            {
                return;
            }
            this.EnableControl();
        }

        private void radioAutoLogon_CheckedChanged(object sender, EventArgs e)
        {
            NcLogger.Trace(MethodBase.GetCurrentMethod());
            //-----
            if (this.controlEnableIgnore == true)
            {
                return;
            }
            this.EnableControl();
        }

        private void chkUserComName_CheckedChanged(object sender, EventArgs e)
        {
            NcLogger.Trace(MethodBase.GetCurrentMethod());
            //-----
            if (this.controlEnableIgnore == true)
            {
                return;
            }
            this.EnableControl();
        }

        private void chkDomainLogon_CheckedChanged(object sender, EventArgs e)
        {
            NcLogger.Trace(MethodBase.GetCurrentMethod());
            //-----
            if (this.controlEnableIgnore == true)
            {
                return;
            }
            this.EnableControl();
        }

        private void UControlSubLogonpanel_VisibleChanged(Object sender, EventArgs e)
        {
            NcLogger.Trace(MethodBase.GetCurrentMethod(), "UControlLogon_VisibleChanged");
            //-----

            if (this.Visible == true)
            {
                // Reloads from clientData every time the control is shown, so edits not saved
                // through GetSettingData are replaced.
                this.InitDialog();
            }
        }
        #endregion
    }
}
