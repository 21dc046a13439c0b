/*
 * Dialog that edits a ProxySetting supplied by the caller. On load it copies the setting into the
 * controls. The check box and radio handlers then enable or disable the nested panels as the user
 * toggles them. OK validates the manual-proxy fields, writes the controls back into the same
 * object and closes with DialogResult.OK. The caller must assign ProxySetting before the form
 * loads, since Load reads it without a null check. Cancel closes through the button's
 * DialogResult, and nothing is written back until OK.
 */
using Melvato.BzProduct.Functional.SecurityCheck.Gui.Data;
using Melvato.Common;
using Melvato.Gui.Dialog;
using Melvato.Gui.Part;
using Melvato.Util.Security;
using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;

namespace Melvato.BzProduct.Functional.SecurityCheck.Gui
{
    public class ProxyConfigForm : NgForm
    {
        /// <summary>
        /// Texts loaded once in the constructor and swapped into the read-only option box: the
        /// first for the IE choice, the second for the user-entered choice.
        /// </summary>
        private string _confirmIE;
        private string _confirmNonIE;

        private IContainer components;

        private NgButton btnCancel;

        internal NgButton btnOK;

        private NgCheckBox cbUseProxy;

        private NgPanel pnlProxyDetail;

        private NgGroupBox ngGroupBoxOption;

        private NgRadioButton ngRBtnIE;

        private NgTextBox ngTextBoxComplainOption;

        private NgRadioButton ngRBtnUser;

        private NgGroupBox ngGroupProxySetting;

        private NgCheckBox cbAuthRequired;

        private NgLabel lblAddress;

        private NgTextBox tbAddress;

        private NgLabel lblPort;

        private NgPanel pnlAuthDetail;

        private NgTextBox tbPassword;

        private NgLabel lblPassword;

        private NgTextBox tbUsername;

        private NgLabel lblUsername;

        private NgNumericUpDown udPort;

        /// <summary>
        /// Edited in place, so the caller sees OK's changes through its own reference to the
        /// object.
        /// </summary>
        public ProxySetting ProxySetting { get; set; }

        public ProxyConfigForm()
        {
            InitializeComponent();
            _confirmIE = NcMessage.GetMessage("NNW-3015");
            _confirmNonIE = NcMessage.GetMessage("NNW-3016");
        }

        private void ProxyConfigForm_Load(object sender, EventArgs e)
        {
            MethodBase.GetCurrentMethod();
            // Each branch sets both the check state and the panel state, because assigning Checked
            // raises CheckedChanged only when the value actually changes.
            if (ProxySetting.UseProxy)
            {
                cbUseProxy.Checked = true;
                pnlProxyDetail.Enabled = true;
            }
            else
            {
                cbUseProxy.Checked = false;
                pnlProxyDetail.Enabled = false;
            }
            if (ProxySetting.UseIE)
            {
                ngRBtnIE.Checked = true;
                ngGroupProxySetting.Enabled = false;
                ngTextBoxComplainOption.Text = _confirmIE;
            }
            else
            {
                ngRBtnUser.Checked = true;
                ngGroupProxySetting.Enabled = true;
                ngTextBoxComplainOption.Text = _confirmNonIE;
            }
            tbAddress.Text = ProxySetting.Url;
            // NumericUpDown throws ArgumentOutOfRangeException if Port lies outside the control's
            // Minimum–Maximum range, where Maximum is 65535.
            udPort.Value = ProxySetting.Port;
            if (ProxySetting.UserCertify)
            {
                cbAuthRequired.Checked = true;
                pnlAuthDetail.Enabled = true;
                tbUsername.Text = ProxySetting.UserName;
                // A stored empty password is left undecrypted and the box keeps its text; the
                // return just ends the method.
                if (!string.IsNullOrEmpty(ProxySetting.Password))
                {
                    tbPassword.Text = NcCoding.DecryptString(ProxySetting.Password);
                    return;
                }
            }
            else
            {
                cbAuthRequired.Checked = false;
                pnlAuthDetail.Enabled = false;
            }
        }
        private void cbUseProxy_CheckedChanged(object sender, EventArgs e)
        {
            pnlProxyDetail.Enabled = cbUseProxy.Checked;
        }

        /// <summary>
        /// Also runs when the user radio is chosen, since that unchecks IE, so ngRBtnUser needs no
        /// handler of its own.
        /// </summary>
        private void ngRBtnIE_CheckedChanged(object sender, EventArgs e)
        {
            ngGroupProxySetting.Enabled = !ngRBtnIE.Checked;
            if (ngRBtnIE.Checked)
            {
                ngTextBoxComplainOption.Text = _confirmIE;
                return;
            }
            ngTextBoxComplainOption.Text = _confirmNonIE;
        }

        private void cbAuthRequired_CheckedChanged(object sender, EventArgs e)
        {
            pnlAuthDetail.Enabled = cbAuthRequired.Checked;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Required fields are checked only on the manual proxy path; with the proxy off or IE
            // chosen, an empty address or user name is accepted.
            if (cbUseProxy.Checked && ngRBtnUser.Checked)
            {
                if (string.IsNullOrEmpty(tbAddress.Text))
                {
                    NgMessageBox.ShowMessage(NcMessage.GetMessage("SEC-0126"), Text, MessageBoxIcon.Exclamation);
                    tbAddress.Focus();
                    return;
                }
                if (cbAuthRequired.Checked && string.IsNullOrEmpty(tbUsername.Text))
                {
                    NgMessageBox.ShowMessage(NcMessage.GetMessage("SEC-0127"), Text, MessageBoxIcon.Exclamation);
                    tbUsername.Focus();
                    return;
                }
            }
            ProxySetting.UseProxy = cbUseProxy.Checked;
            // Both flags are forced false when the proxy is off; e.g. proxy unchecked with IE
            // still selected stores UseProxy=false, UseIE=false.
            ProxySetting.UseIE = cbUseProxy.Checked && ngRBtnIE.Checked;
            ProxySetting.UserCertify = (cbUseProxy.Checked && ngRBtnUser.Checked && cbAuthRequired.Checked);
            // Address and port are saved in every case, so typed values survive turning the proxy
            // off.
            ProxySetting.Url = tbAddress.Text;
            ProxySetting.Port = decimal.ToInt32(udPort.Value);
            // Outside this branch UserName and Password keep whatever the setting already held.
            if (cbUseProxy.Checked && ngRBtnUser.Checked && cbAuthRequired.Checked)
            {
                ProxySetting.UserName = tbUsername.Text;
                if (!string.IsNullOrEmpty(tbPassword.Text))
                {
                    // An empty box stores string.Empty unencrypted, which Load's empty check then
                    // skips decrypting.
                    ProxySetting.Password = NcCoding.EncryptString(tbPassword.Text);
                }
                else
                {
                    ProxySetting.Password = string.Empty;
                }
            }
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// The components container is released only on explicit disposal, not from a finalizer.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        
        /// <summary>
        /// Builds the control tree, applies localized resources, wires the CheckedChanged, Click
        /// and Load handlers, caps the port at 65535, and maps Enter to OK and Escape to Cancel.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProxyConfigForm));
            this.btnCancel = new Melvato.Gui.Part.NgButton();
            this.btnOK = new Melvato.Gui.Part.NgButton();
            this.cbUseProxy = new Melvato.Gui.Part.NgCheckBox();
            this.pnlProxyDetail = new Melvato.Gui.Part.NgPanel();
            this.ngGroupBoxOption = new Melvato.Gui.Part.NgGroupBox();
            this.ngRBtnIE = new Melvato.Gui.Part.NgRadioButton();
            this.ngTextBoxComplainOption = new Melvato.Gui.Part.NgTextBox();
            this.ngRBtnUser = new Melvato.Gui.Part.NgRadioButton();
            this.ngGroupProxySetting = new Melvato.Gui.Part.NgGroupBox();
            this.cbAuthRequired = new Melvato.Gui.Part.NgCheckBox();
            this.lblAddress = new Melvato.Gui.Part.NgLabel();
            this.tbAddress = new Melvato.Gui.Part.NgTextBox();
            this.lblPort = new Melvato.Gui.Part.NgLabel();
            this.pnlAuthDetail = new Melvato.Gui.Part.NgPanel();
            this.tbPassword = new Melvato.Gui.Part.NgTextBox();
            this.lblPassword = new Melvato.Gui.Part.NgLabel();
            this.tbUsername = new Melvato.Gui.Part.NgTextBox();
            this.lblUsername = new Melvato.Gui.Part.NgLabel();
            this.udPort = new Melvato.Gui.Part.NgNumericUpDown();
            this.pnlProxyDetail.SuspendLayout();
            this.ngGroupBoxOption.SuspendLayout();
            this.ngGroupProxySetting.SuspendLayout();
            this.pnlAuthDetail.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.udPort)).BeginInit();
            this.SuspendLayout();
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
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnOK
            // 
            this.btnOK.AccessibleDescription = null;
            this.btnOK.AccessibleName = null;
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.BackColor = System.Drawing.SystemColors.Control;
            this.btnOK.BackgroundImage = null;
            this.btnOK.Font = null;
            this.btnOK.Name = "btnOK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // cbUseProxy
            // 
            this.cbUseProxy.AccessibleDescription = null;
            this.cbUseProxy.AccessibleName = null;
            resources.ApplyResources(this.cbUseProxy, "cbUseProxy");
            this.cbUseProxy.BackgroundImage = null;
            this.cbUseProxy.Font = null;
            this.cbUseProxy.ForeColor = System.Drawing.SystemColors.ControlText;
            this.cbUseProxy.Name = "cbUseProxy";
            this.cbUseProxy.UseVisualStyleBackColor = true;
            this.cbUseProxy.CheckedChanged += new System.EventHandler(this.cbUseProxy_CheckedChanged);
            // 
            // pnlProxyDetail
            // 
            this.pnlProxyDetail.AccessibleDescription = null;
            this.pnlProxyDetail.AccessibleName = null;
            resources.ApplyResources(this.pnlProxyDetail, "pnlProxyDetail");
            this.pnlProxyDetail.BackgroundImage = null;
            this.pnlProxyDetail.BorderColor = System.Drawing.SystemColors.ControlDark;
            this.pnlProxyDetail.Controls.Add(this.ngGroupBoxOption);
            this.pnlProxyDetail.Controls.Add(this.ngGroupProxySetting);
            this.pnlProxyDetail.Font = null;
            this.pnlProxyDetail.GradientColor = System.Drawing.Color.Empty;
            this.pnlProxyDetail.Name = "pnlProxyDetail";
            this.pnlProxyDetail.PanelColor = System.Drawing.Color.Empty;
            // 
            // ngGroupBoxOption
            // 
            this.ngGroupBoxOption.AccessibleDescription = null;
            this.ngGroupBoxOption.AccessibleName = null;
            resources.ApplyResources(this.ngGroupBoxOption, "ngGroupBoxOption");
            this.ngGroupBoxOption.BackgroundImage = null;
            this.ngGroupBoxOption.BorderColor = System.Drawing.SystemColors.ControlDark;
            this.ngGroupBoxOption.Controls.Add(this.ngRBtnIE);
            this.ngGroupBoxOption.Controls.Add(this.ngTextBoxComplainOption);
            this.ngGroupBoxOption.Controls.Add(this.ngRBtnUser);
            this.ngGroupBoxOption.Font = null;
            this.ngGroupBoxOption.ForeColor = System.Drawing.SystemColors.HotTrack;
            this.ngGroupBoxOption.Name = "ngGroupBoxOption";
            this.ngGroupBoxOption.TabStop = false;
            // 
            // ngRBtnIE
            // 
            this.ngRBtnIE.AccessibleDescription = null;
            this.ngRBtnIE.AccessibleName = null;
            resources.ApplyResources(this.ngRBtnIE, "ngRBtnIE");
            this.ngRBtnIE.BackgroundImage = null;
            this.ngRBtnIE.Font = null;
            this.ngRBtnIE.ForeColor = System.Drawing.SystemColors.ControlText;
            this.ngRBtnIE.Name = "ngRBtnIE";
            this.ngRBtnIE.UseVisualStyleBackColor = true;
            this.ngRBtnIE.CheckedChanged += new System.EventHandler(this.ngRBtnIE_CheckedChanged);
            // 
            // ngTextBoxComplainOption
            // 
            this.ngTextBoxComplainOption.AccessibleDescription = null;
            this.ngTextBoxComplainOption.AccessibleName = null;
            resources.ApplyResources(this.ngTextBoxComplainOption, "ngTextBoxComplainOption");
            this.ngTextBoxComplainOption.BackgroundImage = null;
            this.ngTextBoxComplainOption.Font = null;
            this.ngTextBoxComplainOption.Name = "ngTextBoxComplainOption";
            this.ngTextBoxComplainOption.ReadOnly = true;
            this.ngTextBoxComplainOption.TabStop = false;
            // 
            // ngRBtnUser
            // 
            this.ngRBtnUser.AccessibleDescription = null;
            this.ngRBtnUser.AccessibleName = null;
            resources.ApplyResources(this.ngRBtnUser, "ngRBtnUser");
            this.ngRBtnUser.BackgroundImage = null;
            this.ngRBtnUser.Font = null;
            this.ngRBtnUser.ForeColor = System.Drawing.SystemColors.ControlText;
            this.ngRBtnUser.Name = "ngRBtnUser";
            this.ngRBtnUser.TabStop = true;
            this.ngRBtnUser.UseVisualStyleBackColor = true;
            // 
            // ngGroupProxySetting
            // 
            this.ngGroupProxySetting.AccessibleDescription = null;
            this.ngGroupProxySetting.AccessibleName = null;
            resources.ApplyResources(this.ngGroupProxySetting, "ngGroupProxySetting");
            this.ngGroupProxySetting.BackgroundImage = null;
            this.ngGroupProxySetting.BorderColor = System.Drawing.SystemColors.ControlDark;
            this.ngGroupProxySetting.Controls.Add(this.cbAuthRequired);
            this.ngGroupProxySetting.Controls.Add(this.lblAddress);
            this.ngGroupProxySetting.Controls.Add(this.tbAddress);
            this.ngGroupProxySetting.Controls.Add(this.lblPort);
            this.ngGroupProxySetting.Controls.Add(this.pnlAuthDetail);
            this.ngGroupProxySetting.Controls.Add(this.udPort);
            this.ngGroupProxySetting.Font = null;
            this.ngGroupProxySetting.ForeColor = System.Drawing.SystemColors.HotTrack;
            this.ngGroupProxySetting.Name = "ngGroupProxySetting";
            this.ngGroupProxySetting.TabStop = false;
            // 
            // cbAuthRequired
            // 
            this.cbAuthRequired.AccessibleDescription = null;
            this.cbAuthRequired.AccessibleName = null;
            resources.ApplyResources(this.cbAuthRequired, "cbAuthRequired");
            this.cbAuthRequired.BackgroundImage = null;
            this.cbAuthRequired.Font = null;
            this.cbAuthRequired.ForeColor = System.Drawing.SystemColors.ControlText;
            this.cbAuthRequired.Name = "cbAuthRequired";
            this.cbAuthRequired.UseVisualStyleBackColor = true;
            this.cbAuthRequired.CheckedChanged += new System.EventHandler(this.cbAuthRequired_CheckedChanged);
            // 
            // lblAddress
            // 
            this.lblAddress.AccessibleDescription = null;
            this.lblAddress.AccessibleName = null;
            resources.ApplyResources(this.lblAddress, "lblAddress");
            this.lblAddress.Font = null;
            this.lblAddress.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblAddress.Name = "lblAddress";
            // 
            // tbAddress
            // 
            this.tbAddress.AccessibleDescription = null;
            this.tbAddress.AccessibleName = null;
            resources.ApplyResources(this.tbAddress, "tbAddress");
            this.tbAddress.BackgroundImage = null;
            this.tbAddress.EnterSelectAll = true;
            this.tbAddress.Font = null;
            this.tbAddress.Name = "tbAddress";
            // 
            // lblPort
            // 
            this.lblPort.AccessibleDescription = null;
            this.lblPort.AccessibleName = null;
            resources.ApplyResources(this.lblPort, "lblPort");
            this.lblPort.Font = null;
            this.lblPort.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblPort.Name = "lblPort";
            // 
            // pnlAuthDetail
            // 
            this.pnlAuthDetail.AccessibleDescription = null;
            this.pnlAuthDetail.AccessibleName = null;
            resources.ApplyResources(this.pnlAuthDetail, "pnlAuthDetail");
            this.pnlAuthDetail.BackgroundImage = null;
            this.pnlAuthDetail.BorderColor = System.Drawing.SystemColors.ControlDark;
            this.pnlAuthDetail.Controls.Add(this.tbPassword);
            this.pnlAuthDetail.Controls.Add(this.lblPassword);
            this.pnlAuthDetail.Controls.Add(this.tbUsername);
            this.pnlAuthDetail.Controls.Add(this.lblUsername);
            this.pnlAuthDetail.Font = null;
            this.pnlAuthDetail.GradientColor = System.Drawing.Color.Empty;
            this.pnlAuthDetail.Name = "pnlAuthDetail";
            this.pnlAuthDetail.PanelColor = System.Drawing.Color.Empty;
            // 
            // tbPassword
            // 
            this.tbPassword.AccessibleDescription = null;
            this.tbPassword.AccessibleName = null;
            resources.ApplyResources(this.tbPassword, "tbPassword");
            this.tbPassword.BackgroundImage = null;
            this.tbPassword.Font = null;
            this.tbPassword.Name = "tbPassword";
            // 
            // lblPassword
            // 
            this.lblPassword.AccessibleDescription = null;
            this.lblPassword.AccessibleName = null;
            resources.ApplyResources(this.lblPassword, "lblPassword");
            this.lblPassword.Font = null;
            this.lblPassword.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblPassword.Name = "lblPassword";
            // 
            // tbUsername
            // 
            this.tbUsername.AccessibleDescription = null;
            this.tbUsername.AccessibleName = null;
            resources.ApplyResources(this.tbUsername, "tbUsername");
            this.tbUsername.BackgroundImage = null;
            this.tbUsername.Font = null;
            this.tbUsername.Name = "tbUsername";
            // 
            // lblUsername
            // 
            this.lblUsername.AccessibleDescription = null;
            this.lblUsername.AccessibleName = null;
            resources.ApplyResources(this.lblUsername, "lblUsername");
            this.lblUsername.Font = null;
            this.lblUsername.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblUsername.Name = "lblUsername";
            // 
            // udPort
            // 
            this.udPort.AccessibleDescription = null;
            this.udPort.AccessibleName = null;
            resources.ApplyResources(this.udPort, "udPort");
            this.udPort.Font = null;
            this.udPort.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this.udPort.Name = "udPort";
            // 
            // ProxyConfigForm
            // 
            this.AcceptButton = this.btnOK;
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.cbUseProxy);
            this.Controls.Add(this.pnlProxyDetail);
            this.Font = null;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = null;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ProxyConfigForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.ProxyConfigForm_Load);
            this.pnlProxyDetail.ResumeLayout(false);
            this.ngGroupBoxOption.ResumeLayout(false);
            this.ngGroupBoxOption.PerformLayout();
            this.ngGroupProxySetting.ResumeLayout(false);
            this.ngGroupProxySetting.PerformLayout();
            this.pnlAuthDetail.ResumeLayout(false);
            this.pnlAuthDetail.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.udPort)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
