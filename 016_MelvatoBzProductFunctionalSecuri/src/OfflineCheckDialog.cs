/*
 * Runs a modal dialog in which the user picks or enters an asset number for an offline check,
 * views or deletes stored results per machine row, and edits proxy settings. The constructor
 * shapes the grid and controls from the config XML's OfflineTarget value and UseFunctional flags,
 * then loads the proxy, and the Load handler fills the grid and attaches the row handlers.
 * Entering a row copies its asset number and machine type into the text box and checkbox and
 * toggles View and Delete. OK validates the number (taking it from an external preset module when
 * Itr is set), asks for confirmation and sets DialogResult.OK, after which callers read
 * GetAssetNo, GetMachineType, GetMCID and GetSelectedRow. The proxy field is shared by
 * LoadProxyFile and the proxy button, which saves it to a proxy file.
 */
using Melvato.BzProduct.Functional.SecurityCheck.Gui;
using Melvato.BzProduct.Functional.SecurityCheck.Gui.Data;
using Melvato.BzProduct.Functional.SecurityCheck.Offline.Common;
using Melvato.BzProduct.Functional.SecurityCheck.Offline.Xml;
using Melvato.Common;
using Melvato.Gui.Dialog;
using Melvato.Gui.Part;
using Melvato.Util;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace Melvato.BzProduct.Functional.SecurityCheck.Offline
{
    public class OfflineCheckDialog : Form
    {
        /// <summary>
        /// Port written back whenever the proxy is switched off or set to use IE, so the stored
        /// port is 8080 in both cases.
        /// </summary>
        private const int PROXY_PORT_DEFAULT = 8080;

        /// <summary>
        /// Text of the placeholder row added in Itr mode; isItrNewRow recognises that row only by
        /// comparing its ASSETNO cell with this string.
        /// </summary>
        private readonly string NEW_ADD_TITLE = NcMessage.GetMessage("SEC-6432");

        /// <summary>
        /// Working proxy settings, filled by LoadProxyFile in the constructor and edited and saved
        /// by btnProxySetting_Click.
        /// </summary>
        private LansaTraXmlProxy proxy;

        private LansaTraXml configXml;

        /// <summary>
        /// Created on the first View click and reused for later clicks.
        /// </summary>
        private OfflineCheckManager offlineCheckManager;

        private IContainer components;

        private NgLabel lblTop;

        private NgGroupBox grpTargetMachine;

        private NgGroupBox grpProxySetting;

        private NgButton btnProxySetting;

        private NgLabel labelProxySetting;

        private NgCancelButton btnCancel;

        private NgOkButton btkOK;

        private NgDataGridView dataGridView;

        private NgLabel ngLblAssetNo;

        private NgLabel ngLblPolicyNameLbl;

        private NgLabel ngLblPolicyVersionLbl;

        private NgLabel ngLblPolicyName;

        private NgLabel ngLblPolicyVersion;

        private NgButton btnView;

        private NgButton btnDelete;

        private NgTextBox ngTxtAssetNo;

        private CheckBox ngChkUseFunctinal;

        private NgLabel lblDescription;

        public OfflineCheckDialog(LansaTraXml configXml)
        {
            InitializeComponent();
            dataGridView.AllowUserToAddRows = false;
            dataGridView.AllowUserToDeleteRows = false;
            dataGridView.ReadOnly = true;
            dataGridView.RowHeadersVisible = false;
            dataGridView.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dataGridView.MultiSelect = false;
            dataGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            bool isVirtualize = configXml.UseFunctional.Virtual;
            // The grid receives its read-only, single-row selection settings first, then
            // InitializeDataGridView is given OfflineTarget and the Virtual flag.
            LansaTraUtil.InitializeDataGridView(dataGridView, addCheckbox: false, configXml.OfflineTarget, isVirtualize);
            this.configXml = configXml;
            // When OfflineTarget is 2 the policy name and version are shown; for any other value
            // they are hidden and the asset box is disabled, so its text arrives only from row
            // selection.
            if (configXml.OfflineTarget == 2)
            {
                ngLblPolicyName.Text = configXml.PolicyName;
                ngLblPolicyVersion.Text = configXml.PolicyVersion;
                lblTop.Text = NcMessage.GetMessage("SEC-6406");
                lblDescription.Text = NcMessage.GetMessage("SEC-6442");
                grpTargetMachine.Text = NcMessage.GetMessage("SEC-6407");
            }
            else
            {
                ngLblPolicyNameLbl.Visible = false;
                ngLblPolicyName.Visible = false;
                ngLblPolicyVersionLbl.Visible = false;
                ngLblPolicyVersion.Visible = false;
                ngTxtAssetNo.Enabled = false;
                lblTop.Text = NcMessage.GetMessage("SEC-6408");
                lblDescription.Text = NcMessage.GetMessage("SEC-6443");
                grpTargetMachine.Text = NcMessage.GetMessage("SEC-6409");
            }
            if (configXml.UseFunctional.Itr)
            {
                // In Itr mode the asset box is hidden because the number comes from the preset
                // module, and a placeholder row with blank MCID and EXEC_TIME is added for a
                // machine not yet in the grid.
                ngLblAssetNo.Visible = false;
                ngTxtAssetNo.Visible = false;
                dataGridView.Rows.Add();
                int rowidx = dataGridView.Rows.Count - 1;
                dataGridView.Rows[rowidx].Cells["ASSETNO"].Value = NEW_ADD_TITLE;
                dataGridView.Rows[rowidx].Cells["MCID"].Value = "";
                dataGridView.Rows[rowidx].Cells["EXEC_TIME"].Value = "";
            }
            if (configXml.UseFunctional.Virtual)
            {
                ngChkUseFunctinal.Visible = true;
                // With Virtual set the checkbox is shown, but when OfflineTarget is 1 the user
                // cannot change it; it then follows only the selected row's MACHINE_TYPE.
                if (configXml.OfflineTarget == 1)
                {
                    ngChkUseFunctinal.Enabled = false;
                }
            }
            else
            {
                ngChkUseFunctinal.Visible = false;
            }
            // LoadProxyFile falls back to configXml.Proxy, so it must run after the configXml
            // field is assigned.
            LoadProxyFile();
        }

        [SuppressMessage("Style", "IDE0060", Justification = "")]
        private void OfflineCheckDialog_Load(object sender, EventArgs e)
        {
            // Rows are appended before RowEnter and RowLeave are attached, so filling the grid
            // does not run those handlers.
            LansaTraUtil.AppendMachineDataToDataGridView(dataGridView, configXml, false);
            dataGridView.RowEnter += dataGridView_RowEnter;
            dataGridView.RowLeave += dataGridView_RowLeave;
            // Only when OfflineTarget is 1 can View and Delete start enabled, and then only if the
            // first selected row has a non-null EXEC_TIME; otherwise they wait for a row to be
            // entered.
            if (configXml.OfflineTarget == 1)
            {
                // This reads the first selected row, if any row is selected once loading is
                // done.
                if (dataGridView.SelectedRows.Count > 0 && dataGridView.SelectedRows[0].Cells["EXEC_TIME"].Value != null)
                {
                    btnDelete.Enabled = true;
                    btnView.Enabled = true;
                }
                else
                {
                    btnDelete.Enabled = false;
                    btnView.Enabled = false;
                }
            }
            else
            {
                btnDelete.Enabled = false;
                btnView.Enabled = false;
            }
        }

        [SuppressMessage("Style", "IDE0060", Justification = "")]
        private void btnProxySetting_Click(object sender, EventArgs e)
        {
            using (ProxyConfigForm frm = new ProxyConfigForm())
            {
                ProxySetting setting = new ProxySetting();
                if (proxy.UseProxy == 1)
                {
                    setting.UseProxy = true;
                    if (proxy.UseIE == 1)
                    {
                        setting.UseIE = true;
                    }
                    else
                    {
                        setting.Url = proxy.ProxyURL;
                        if (!string.IsNullOrEmpty(proxy.ProxyUser))
                        {
                            setting.UserCertify = true;
                            setting.UserName = proxy.ProxyUser;
                            setting.Password = proxy.ProxyPassword;
                        }
                    }
                }
                // The port is passed to the form even when the proxy is off.
                setting.Port = proxy.ProxyURLPort;
                frm.ProxySetting = setting;
                if (frm.ShowDialog(this) != DialogResult.OK)
                {
                    return;
                }
                setting = frm.ProxySetting;
                // Switching the proxy off or choosing IE clears URL, user and password and resets
                // the port; a manual proxy keeps URL and port, and keeps credentials only when
                // UserCertify is set.
                if (setting.UseProxy)
                {
                    proxy.UseProxy = 1;
                    if (setting.UseIE)
                    {
                        proxy.UseIE = 1;
                        proxy.ProxyURL = string.Empty;
                        proxy.ProxyURLPort = PROXY_PORT_DEFAULT;
                        proxy.ProxyUser = string.Empty;
                        proxy.ProxyPassword = string.Empty;
                    }
                    else
                    {
                        proxy.UseIE = 0;
                        proxy.ProxyURL = setting.Url;
                        proxy.ProxyURLPort = setting.Port;
                        if (setting.UserCertify)
                        {
                            proxy.ProxyUser = setting.UserName;
                            proxy.ProxyPassword = setting.Password;
                        }
                        else
                        {
                            proxy.ProxyUser = string.Empty;
                            proxy.ProxyPassword = string.Empty;
                        }
                    }
                }
                else
                {
                    proxy.UseProxy = 0;
                    proxy.UseIE = 0;
                    proxy.ProxyURL = string.Empty;
                    proxy.ProxyURLPort = PROXY_PORT_DEFAULT;
                    proxy.ProxyUser = string.Empty;
                    proxy.ProxyPassword = string.Empty;
                }
                // A fresh LansaTraXml holding only the proxy is saved to the offline env path, the
                // same place LoadProxyFile reads on the next open.
                LansaTraXml xml = new LansaTraXml();
                xml.Proxy = proxy;
                OfflineXmlUtil.SaveProxyFile(LansaTraUtil.GetOfflineEnvPath(), xml);
            }
        }

        [SuppressMessage("Style", "IDE0060", Justification = "")]
        private void btkOK_Click(object sender, EventArgs e)
        {
            OfflinePersetControlUtil persetCtrl = new OfflinePersetControlUtil(configXml);
            string assetNo;
            if (configXml.UseFunctional.Itr)
            {
                NcLogger.Trace(MethodBase.GetCurrentMethod(), "IT-R連携 IT-R連携を行うテナントです");
                assetNo = getItrAssetNo(persetCtrl);
                // An empty number from the preset module returns silently, without the error
                // message shown below.
                if (StringUtil.IsNull(assetNo))
                {
                    persetCtrl.DeleteTempItrInfFile();
                    ngTxtAssetNo.Text = "";
                    return;
                }
                ngTxtAssetNo.Text = assetNo;
            }
            string message;
            if (ngTxtAssetNo.Text == "")
            {
                NgMessageBox.ShowErrorMessage(NcMessage.GetMessage("SEC-0116", new string[1]
                {
                    NcMessage.GetMessage("SEC-6095")
                }), Text);
                if (configXml.UseFunctional.Itr)
                {
                    persetCtrl.DeleteTempItrInfFile();
                    ngTxtAssetNo.Text = "";
                }
                else
                {
                    ngTxtAssetNo.Focus();
                }
            }
            else if (!NcLogicChecker.ValidAssetNo(ngTxtAssetNo.Text, out message))
            {
                NgMessageBox.ShowErrorMessage(message, Text);
                if (configXml.UseFunctional.Itr)
                {
                    persetCtrl.DeleteTempItrInfFile();
                    ngTxtAssetNo.Text = "";
                }
                else
                {
                    ngTxtAssetNo.Focus();
                }
            }
            else
            {
                assetNo = ngTxtAssetNo.Text;
                bool isRecheck = false;
                foreach (DataGridViewRow row in dataGridView.Rows)
                {
                    // A row counts as already checked only if its ASSETNO matches and EXEC_TIME is
                    // non-null; a matching row with null EXEC_TIME gets the first-check prompt.
                    if (assetNo == row.Cells["ASSETNO"].Value.ToString() && row.Cells["EXEC_TIME"].Value != null)
                    {
                        isRecheck = true;
                        break;
                    }
                }
                if (isRecheck)
                {
                    if (NgMessageBox.Show(NcMessage.GetMessage("SEC-4105"), Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                    {
                        if (configXml.UseFunctional.Itr)
                        {
                            persetCtrl.DeleteTempItrInfFile();
                            ngTxtAssetNo.Text = "";
                        }
                        return;
                    }
                }
                else if (NgMessageBox.Show(NcMessage.GetMessage("SEC-4104"), Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                {
                    if (configXml.UseFunctional.Itr)
                    {
                        persetCtrl.DeleteTempItrInfFile();
                        ngTxtAssetNo.Text = "";
                    }
                    return;
                }
                NcLogger.Trace(MethodBase.GetCurrentMethod(), "資産管理番号 {0} の診断を開始します", new object[1]
                {
                    assetNo
                });
                // Setting DialogResult closes the modally shown form, and the caller then reads
                // the getters.
                DialogResult = DialogResult.OK;
            }
        }

        /// <summary>
        /// Hides the dialog while the preset module runs and shows it again in finally, even if the
        /// module call throws. The box is first filled from the selected real row (and the checkbox
        /// from MACHINE_TYPE), or cleared for the placeholder or no selection. A nonzero result
        /// from ExecPersetModul gives "", which btkOK_Click treats as cancel.
        /// </summary>
        private string getItrAssetNo(OfflinePersetControlUtil persetCtrl)
        {
            NcLogger.Trace(MethodBase.GetCurrentMethod(), "IT-R連携 Presetモジュールを起動します");
            Hide();
            try
            {
                if (!isSelectItrNewRow() && dataGridView.SelectedRows.Count > 0)
                {
                    ngTxtAssetNo.Text = dataGridView.SelectedRows[0].Cells["ASSETNO"].Value.ToString();
                    if (ngChkUseFunctinal.Visible)
                    {
                        string machineType = dataGridView.SelectedRows[0].Cells["MACHINE_TYPE"].Value.ToString();
                        changeNgChkUseFunctinal(machineType);
                    }
                }
                else
                {
                    ngTxtAssetNo.Text = "";
                }
                // isReCheck matches on ASSETNO alone, ignoring EXEC_TIME; on a match the backup
                // inf for that row's MCID is copied to the temp file before the module runs.
                if (isReCheck())
                {
                    NcLogger.Trace(MethodBase.GetCurrentMethod(), "IT-R連携 診断済み行が選択されています");
                    string mcId = GetMCID();
                    persetCtrl.CopyInfBackupToTemp(mcId);
                }
                if (persetCtrl.ExecPersetModul() != 0)
                {
                    return "";
                }
                return persetCtrl.GetAssetNoFromInfFile();
            }
            finally
            {
                Show();
            }
        }

        [SuppressMessage("Style", "IDE0060", Justification = "")]
        private void btnCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Returns the first selected row or null; with MultiSelect off there is at most one.
        /// </summary>
        public DataGridViewRow GetSelectedRow()
        {
            if (dataGridView.SelectedRows.Count > 0)
            {
                return dataGridView.SelectedRows[0];
            }
            return null;
        }

        /// <summary>
        /// Prefers the user proxy file in the offline env path; if that load returns null, each
        /// field of configXml.Proxy is copied into a new object, so edits in the proxy dialog leave
        /// configXml.Proxy as it was.
        /// </summary>
        private void LoadProxyFile()
        {
            LansaTraXml tmpConfigXml = OfflineXmlUtil.LoadUserProxyXml(LansaTraUtil.GetOfflineEnvPath());
            if (tmpConfigXml != null)
            {
                proxy = tmpConfigXml.Proxy;
                return;
            }
            proxy = new LansaTraXmlProxy();
            proxy.UseProxy = configXml.Proxy.UseProxy;
            proxy.UseIE = configXml.Proxy.UseIE;
            proxy.ProxyURL = configXml.Proxy.ProxyURL;
            proxy.ProxyURLPort = configXml.Proxy.ProxyURLPort;
            proxy.ProxyUser = configXml.Proxy.ProxyUser;
            proxy.ProxyPassword = configXml.Proxy.ProxyPassword;
        }

        public string GetAssetNo()
        {
            return ngTxtAssetNo.Text;
        }

        /// <summary>
        /// "2" here is the same value changeNgChkUseFunctinal treats as checked, so a row's
        /// MACHINE_TYPE round-trips through the checkbox.
        /// </summary>
        public string GetMachineType()
        {
            if (ngChkUseFunctinal.Checked)
            {
                return "2";
            }
            return "0";
        }

        /// <summary>
        /// Returns the MCID of the first non-placeholder row whose ASSETNO equals the box text;
        /// rows after that match are not scanned. With no match it returns one more than the
        /// largest numeric MCID, with non-numeric MCIDs counted as 0. Example: rows "00000003" and
        /// "00000007" give "00000008"; an empty grid gives "00000001".
        /// </summary>
        public string GetMCID()
        {
            int mcIdNum = 0;
            int maxMcId = 0;
            string insertAssetNo = ngTxtAssetNo.Text;
            foreach (DataGridViewRow row in dataGridView.Rows)
            {
                if (isItrNewRow(row))
                {
                    continue;
                }
                string mcId = row.Cells["MCID"].Value.ToString();
                if (insertAssetNo == row.Cells["ASSETNO"].Value.ToString())
                {
                    return mcId;
                }
                if (!int.TryParse(mcId, out mcIdNum))
                {
                    mcIdNum = 0;
                }
                if (mcIdNum > maxMcId)
                {
                    maxMcId = mcIdNum;
                }
            }
            // D8 pads to at least eight digits and does not shorten longer numbers.
            return $"{maxMcId + 1:D8}";
        }

        private bool isReCheck()
        {
            string insertAssetNo = ngTxtAssetNo.Text;
            foreach (DataGridViewRow row in dataGridView.Rows)
            {
                if (insertAssetNo == row.Cells["ASSETNO"].Value.ToString())
                {
                    return true;
                }
            }
            return false;
        }

        [SuppressMessage("Style", "IDE0060", Justification = "")]
        private void dataGridView_RowEnter(object sender, DataGridViewCellEventArgs e)
        {
            // The row is read by e.RowIndex rather than from SelectedRows.
            int rowIndex = e.RowIndex;
            if (!isItrNewRow(dataGridView.Rows[rowIndex]))
            {
                ngTxtAssetNo.Text = dataGridView.Rows[rowIndex].Cells["ASSETNO"].Value.ToString();
                if (ngChkUseFunctinal.Visible)
                {
                    string machineType = dataGridView.Rows[rowIndex].Cells["MACHINE_TYPE"].Value.ToString();
                    changeNgChkUseFunctinal(machineType);
                }
            }
            else
            {
                ngTxtAssetNo.Text = "";
            }
            // View and Delete are enabled only for a real row with a non-null EXEC_TIME, the same
            // rule the Load handler applies.
            if (!isItrNewRow(dataGridView.Rows[rowIndex]) && dataGridView.Rows[rowIndex].Cells["EXEC_TIME"].Value != null)
            {
                btnDelete.Enabled = true;
                btnView.Enabled = true;
            }
            else
            {
                btnDelete.Enabled = false;
                btnView.Enabled = false;
            }
        }

        [SuppressMessage("Style", "IDE0060", Justification = "")]
        private void dataGridView_RowLeave(object sender, DataGridViewCellEventArgs e)
        {
            // Acts only when no row stays selected; the box is cleared only when OfflineTarget is
            // 1 or Itr is set, where the box is disabled or hidden and its text came from a row.
            if (dataGridView.SelectedRows.Count == 0)
            {
                btnDelete.Enabled = false;
                btnView.Enabled = false;
                if (configXml.OfflineTarget == 1 || configXml.UseFunctional.Itr)
                {
                    ngTxtAssetNo.Text = "";
                }
            }
        }

        [SuppressMessage("Style", "IDE0060", Justification = "")]
        private void btnDelete_Click(object sender, EventArgs e)
        {
            // The || short-circuits, so the confirmation appears only when a real row is selected;
            // answering No returns.
            if (dataGridView.SelectedRows.Count == 0 || isSelectItrNewRow() || NgMessageBox.Show(NcMessage.GetMessage("SEC-0139", new string[1]
            {
                dataGridView.SelectedRows[0].Cells["ASSETNO"].Value.ToString()
            }), Text, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.No)
            {
                return;
            }
            DeleteDiagnosisResult(dataGridView.SelectedRows[0].Cells["ASSETNO"].Value.ToString());
            // When OfflineTarget is 1 the row stays and only EXEC_TIME is nulled, so it reads as
            // unchecked; otherwise the row is removed.
            if (configXml.OfflineTarget == 1)
            {
                dataGridView.SelectedRows[0].Cells["EXEC_TIME"].Value = null;
                btnDelete.Enabled = false;
                btnView.Enabled = false;
                return;
            }
            dataGridView.Rows.Remove(dataGridView.SelectedRows[0]);
            // Buttons are disabled here only when the grid is empty.
            if (dataGridView.Rows.Count == 0)
            {
                btnDelete.Enabled = false;
                btnView.Enabled = false;
            }
        }

        /// <summary>
        /// Removes the asset's whole result directory, only if it exists.
        /// </summary>
        private void DeleteDiagnosisResult(string assetNo)
        {
            string directory = LansaTraUtil.GetOfflineResultPath(assetNo);
            if (FileUtil.ExistDirectory(directory))
            {
                FileUtil.DeleteDirectory(directory);
            }
        }

        [SuppressMessage("Style", "IDE0060", Justification = "")]
        private void btnView_Click(object sender, EventArgs e)
        {
            if (dataGridView.SelectedRows.Count == 0 || isSelectItrNewRow())
            {
                return;
            }
            if (offlineCheckManager == null)
            {
                offlineCheckManager = new OfflineCheckManager();
            }
            string mcId = dataGridView.SelectedRows[0].Cells["MCID"].Value.ToString();
            string assetNo = dataGridView.SelectedRows[0].Cells["ASSETNO"].Value.ToString();
            string[] array = Directory.GetDirectories(LansaTraUtil.GetOfflineResultPath(assetNo));
            foreach (string path in array)
            {
                string id = new DirectoryInfo(path).Name.Split('_')[0];
                if (mcId == id)
                {
                    NcLogger.Trace(MethodBase.GetCurrentMethod(), "AssetNo={0}", new object[1]
                    {
                        assetNo
                    });
                    if (!offlineCheckManager.ShowSecurityCheckResult(path, mcId, assetNo))
                    {
                        break;
                    }
                    offlineCheckManager.Terminate();
                    return;
                }
            }
        }

        /// <summary>
        /// Outside Itr mode always false; in Itr mode no selection counts as the placeholder, so
        /// View and Delete treat it as nothing to act on.
        /// </summary>
        private bool isSelectItrNewRow()
        {
            if (!configXml.UseFunctional.Itr)
            {
                return false;
            }
            if (dataGridView.SelectedRows.Count == 0)
            {
                return true;
            }
            return isItrNewRow(dataGridView.SelectedRows[0]);
        }

        /// <summary>
        /// Outside Itr mode no row is a placeholder; inside it the test is the ASSETNO text alone.
        /// </summary>
        private bool isItrNewRow(DataGridViewRow row)
        {
            if (!configXml.UseFunctional.Itr)
            {
                return false;
            }
            return row.Cells["ASSETNO"].Value.ToString().Equals(NEW_ADD_TITLE);
        }

        /// <summary>
        /// Only the exact string "2" checks the box; any other value, including "", unchecks it.
        /// </summary>
        private void changeNgChkUseFunctinal(string machineType)
        {
            if ("2".Equals(machineType))
            {
                ngChkUseFunctinal.Checked = true;
            }
            else
            {
                ngChkUseFunctinal.Checked = false;
            }
        }

        /// <summary>
        /// Disposes the designer container before the base form.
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
        /// Creates the controls, applies localized layout and text from the form's resources,
        /// attaches the button and Load handlers and sets OK and Cancel as accept and cancel
        /// buttons. btnCancel also carries DialogResult.Cancel; RowEnter and RowLeave are attached
        /// in the Load handler instead.
        /// </summary>
        [SuppressMessage("Style", "IDE0069", Justification = "")]
        [DebuggerStepThrough]
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Melvato.BzProduct.Functional.SecurityCheck.Offline.OfflineCheckDialog));
            this.lblTop = new Melvato.Gui.Part.NgLabel();
            this.grpTargetMachine = new Melvato.Gui.Part.NgGroupBox();
            this.dataGridView = new Melvato.Gui.Part.NgDataGridView();
            this.btnView = new Melvato.Gui.Part.NgButton();
            this.btnDelete = new Melvato.Gui.Part.NgButton();
            this.grpProxySetting = new Melvato.Gui.Part.NgGroupBox();
            this.btnProxySetting = new Melvato.Gui.Part.NgButton();
            this.ngLblPolicyName = new Melvato.Gui.Part.NgLabel();
            this.labelProxySetting = new Melvato.Gui.Part.NgLabel();
            this.btnCancel = new Melvato.Gui.Part.NgCancelButton();
            this.btkOK = new Melvato.Gui.Part.NgOkButton();
            this.ngLblAssetNo = new Melvato.Gui.Part.NgLabel();
            this.ngLblPolicyNameLbl = new Melvato.Gui.Part.NgLabel();
            this.ngLblPolicyVersionLbl = new Melvato.Gui.Part.NgLabel();
            this.ngLblPolicyVersion = new Melvato.Gui.Part.NgLabel();
            this.ngTxtAssetNo = new Melvato.Gui.Part.NgTextBox();
            this.ngChkUseFunctinal = new System.Windows.Forms.CheckBox();
            this.lblDescription = new Melvato.Gui.Part.NgLabel();
            this.grpTargetMachine.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).BeginInit();
            this.grpProxySetting.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblTop
            // 
            this.lblTop.AccessibleDescription = null;
            this.lblTop.AccessibleName = null;
            resources.ApplyResources(this.lblTop, "lblTop");
            this.lblTop.Font = null;
            this.lblTop.Name = "lblTop";
            // 
            // grpTargetMachine
            // 
            this.grpTargetMachine.AccessibleDescription = null;
            this.grpTargetMachine.AccessibleName = null;
            resources.ApplyResources(this.grpTargetMachine, "grpTargetMachine");
            this.grpTargetMachine.BackgroundImage = null;
            this.grpTargetMachine.BorderColor = System.Drawing.SystemColors.ControlDark;
            this.grpTargetMachine.Controls.Add(this.dataGridView);
            this.grpTargetMachine.Controls.Add(this.btnView);
            this.grpTargetMachine.Controls.Add(this.btnDelete);
            this.grpTargetMachine.Font = null;
            this.grpTargetMachine.Name = "grpTargetMachine";
            this.grpTargetMachine.TabStop = false;
            // 
            // dataGridView
            // 
            this.dataGridView.AccessibleDescription = null;
            this.dataGridView.AccessibleName = null;
            resources.ApplyResources(this.dataGridView, "dataGridView");
            this.dataGridView.BackgroundImage = null;
            this.dataGridView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.dataGridView.Font = null;
            this.dataGridView.Name = "dataGridView";
            this.dataGridView.RowTemplate.Height = 21;
            this.dataGridView.StandardTab = true;
            // 
            // btnView
            // 
            this.btnView.AccessibleDescription = null;
            this.btnView.AccessibleName = null;
            resources.ApplyResources(this.btnView, "btnView");
            this.btnView.BackColor = System.Drawing.SystemColors.Control;
            this.btnView.BackgroundImage = null;
            this.btnView.Font = null;
            this.btnView.Name = "btnView";
            this.btnView.UseVisualStyleBackColor = true;
            this.btnView.Click += new System.EventHandler(btnView_Click);
            // 
            // btnDelete
            // 
            this.btnDelete.AccessibleDescription = null;
            this.btnDelete.AccessibleName = null;
            resources.ApplyResources(this.btnDelete, "btnDelete");
            this.btnDelete.BackColor = System.Drawing.SystemColors.Control;
            this.btnDelete.BackgroundImage = null;
            this.btnDelete.Font = null;
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.UseVisualStyleBackColor = true;
            this.btnDelete.Click += new System.EventHandler(btnDelete_Click);
            // 
            // grpProxySetting
            // 
            this.grpProxySetting.AccessibleDescription = null;
            this.grpProxySetting.AccessibleName = null;
            resources.ApplyResources(this.grpProxySetting, "grpProxySetting");
            this.grpProxySetting.BackgroundImage = null;
            this.grpProxySetting.BorderColor = System.Drawing.SystemColors.ControlDark;
            this.grpProxySetting.Controls.Add(this.btnProxySetting);
            this.grpProxySetting.Font = null;
            this.grpProxySetting.Name = "grpProxySetting";
            this.grpProxySetting.TabStop = false;
            // 
            // btnProxySetting
            // 
            this.btnProxySetting.AccessibleDescription = null;
            this.btnProxySetting.AccessibleName = null;
            resources.ApplyResources(this.btnProxySetting, "btnProxySetting");
            this.btnProxySetting.BackColor = System.Drawing.SystemColors.Control;
            this.btnProxySetting.BackgroundImage = null;
            this.btnProxySetting.Font = null;
            this.btnProxySetting.Name = "btnProxySetting";
            this.btnProxySetting.UseVisualStyleBackColor = true;
            this.btnProxySetting.Click += new System.EventHandler(btnProxySetting_Click);
            // 
            // ngLblPolicyName
            // 
            this.ngLblPolicyName.AccessibleDescription = null;
            this.ngLblPolicyName.AccessibleName = null;
            resources.ApplyResources(this.ngLblPolicyName, "ngLblPolicyName");
            this.ngLblPolicyName.AutoEllipsis = true;
            this.ngLblPolicyName.Font = null;
            this.ngLblPolicyName.Name = "ngLblPolicyName";
            // 
            // labelProxySetting
            // 
            this.labelProxySetting.AccessibleDescription = null;
            this.labelProxySetting.AccessibleName = null;
            resources.ApplyResources(this.labelProxySetting, "labelProxySetting");
            this.labelProxySetting.Font = null;
            this.labelProxySetting.Name = "labelProxySetting";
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
            this.btnCancel.Click += new System.EventHandler(btnCancel_Click);
            // 
            // btkOK
            // 
            this.btkOK.AccessibleDescription = null;
            this.btkOK.AccessibleName = null;
            resources.ApplyResources(this.btkOK, "btkOK");
            this.btkOK.BackColor = System.Drawing.SystemColors.Control;
            this.btkOK.BackgroundImage = null;
            this.btkOK.Font = null;
            this.btkOK.Name = "btkOK";
            this.btkOK.UseVisualStyleBackColor = true;
            this.btkOK.Click += new System.EventHandler(btkOK_Click);
            // 
            // ngLblAssetNo
            // 
            this.ngLblAssetNo.AccessibleDescription = null;
            this.ngLblAssetNo.AccessibleName = null;
            resources.ApplyResources(this.ngLblAssetNo, "ngLblAssetNo");
            this.ngLblAssetNo.Font = null;
            this.ngLblAssetNo.Name = "ngLblAssetNo";
            // 
            // ngLblPolicyNameLbl
            // 
            this.ngLblPolicyNameLbl.AccessibleDescription = null;
            this.ngLblPolicyNameLbl.AccessibleName = null;
            resources.ApplyResources(this.ngLblPolicyNameLbl, "ngLblPolicyNameLbl");
            this.ngLblPolicyNameLbl.Font = null;
            this.ngLblPolicyNameLbl.Name = "ngLblPolicyNameLbl";
            // 
            // ngLblPolicyVersionLbl
            // 
            this.ngLblPolicyVersionLbl.AccessibleDescription = null;
            this.ngLblPolicyVersionLbl.AccessibleName = null;
            resources.ApplyResources(this.ngLblPolicyVersionLbl, "ngLblPolicyVersionLbl");
            this.ngLblPolicyVersionLbl.Font = null;
            this.ngLblPolicyVersionLbl.Name = "ngLblPolicyVersionLbl";
            // 
            // ngLblPolicyVersion
            // 
            this.ngLblPolicyVersion.AccessibleDescription = null;
            this.ngLblPolicyVersion.AccessibleName = null;
            resources.ApplyResources(this.ngLblPolicyVersion, "ngLblPolicyVersion");
            this.ngLblPolicyVersion.Font = null;
            this.ngLblPolicyVersion.Name = "ngLblPolicyVersion";
            // 
            // ngTxtAssetNo
            // 
            this.ngTxtAssetNo.AccessibleDescription = null;
            this.ngTxtAssetNo.AccessibleName = null;
            resources.ApplyResources(this.ngTxtAssetNo, "ngTxtAssetNo");
            this.ngTxtAssetNo.BackgroundImage = null;
            this.ngTxtAssetNo.Font = null;
            this.ngTxtAssetNo.Name = "ngTxtAssetNo";
            // 
            // ngChkUseFunctinal
            // 
            this.ngChkUseFunctinal.AccessibleDescription = null;
            this.ngChkUseFunctinal.AccessibleName = null;
            resources.ApplyResources(this.ngChkUseFunctinal, "ngChkUseFunctinal");
            this.ngChkUseFunctinal.BackgroundImage = null;
            this.ngChkUseFunctinal.Font = null;
            this.ngChkUseFunctinal.Name = "ngChkUseFunctinal";
            this.ngChkUseFunctinal.UseVisualStyleBackColor = true;
            // 
            // lblDescription
            // 
            this.lblDescription.AccessibleDescription = null;
            this.lblDescription.AccessibleName = null;
            resources.ApplyResources(this.lblDescription, "lblDescription");
            this.lblDescription.Font = null;
            this.lblDescription.Name = "lblDescription";
            // 
            // OfflineCheckDialog
            // 
            this.AcceptButton = this.btkOK;
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.lblDescription);
            this.Controls.Add(this.ngLblPolicyName);
            this.Controls.Add(this.ngChkUseFunctinal);
            this.Controls.Add(this.labelProxySetting);
            this.Controls.Add(this.ngTxtAssetNo);
            this.Controls.Add(this.ngLblPolicyVersionLbl);
            this.Controls.Add(this.ngLblPolicyVersion);
            this.Controls.Add(this.ngLblPolicyNameLbl);
            this.Controls.Add(this.ngLblAssetNo);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btkOK);
            this.Controls.Add(this.grpProxySetting);
            this.Controls.Add(this.grpTargetMachine);
            this.Controls.Add(this.lblTop);
            this.Font = null;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = null;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "OfflineCheckDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(OfflineCheckDialog_Load);
            this.grpTargetMachine.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).EndInit();
            this.grpProxySetting.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
