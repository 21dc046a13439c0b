/*
 * Shows the result of a security check in a window: the header labels show the asset, user and
 * policy values the caller sets, and the grid gets one row for each checked item in the result
 * XML. Each row's Tag holds a key into a dictionary of items, and the selection, detail and help
 * handlers all use that key to decide what they can show. The detail button opens a detail dialog
 * chosen by item type. The help button opens a help file found through the policy, with reflection
 * over title constants as a fallback. The re-check button asks the local agent to start a new
 * check and then closes the window. Callers set the public properties before showing the form and
 * read IsReCheck, IsShowWarning, IsUpdateResult and agentSession after it closes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Melvato.BzProduct.Common;
using Melvato.BzProduct.Functional.SecurityCheck.Common;
using Melvato.BzProduct.Functional.SecurityCheck.Xml.Result;
using Melvato.BzProduct.Process.Agent;
using Melvato.Common;
using Melvato.Gui;
using Melvato.Gui.CompoundPart;
using Melvato.Gui.Dialog;
using Melvato.Gui.Part;
using Melvato.Gui.Util;
using Melvato.Util;

namespace Melvato.BzProduct.Functional.SecurityCheck
{
    public class SecCheckConfirmDialog : Form
    {
        /// <summary>
        /// Check result that fills the grid. It must be set before the form loads; if it is null,
        /// Load fills no labels or rows. The e-learning detail dialog can replace it when it
        /// reports an update.
        /// </summary>
        public SecResultXml _resultXml { get; set; }

        public string _assetNo { get; set; }

        public string _policyName { get; set; }

        public string _policyVersion { get; set; }

        public string _userName { get; set; }

        /// <summary>
        /// Set to true only by btnExecute_Click, just before it closes the form. Load resets it to
        /// false, and FormClosing reads it to derive IsShowWarning.
        /// </summary>
        public bool IsReCheck { get; set; }

        /// <summary>
        /// Output for the caller, set in FormClosing. It is true only when the user closed the
        /// window without starting a re-check.
        /// </summary>
        public bool IsShowWarning { get; set; }

        /// <summary>
        /// When false, Load hides the link label and gives its width to the policy name label. When
        /// true, the link is shown only if ShowURLString is not empty.
        /// </summary>
        public bool IsShowURL { get; set; }

        public string ShowURLTitle { get; set; }

        public string ShowURLString { get; set; }

        /// <summary>
        /// Becomes true after the e-learning detail dialog reports a change to the result. Load
        /// resets it to false, so it covers only the current showing.
        /// </summary>
        public bool IsUpdateResult { get; set; }

        /// <summary>
        /// English titles that HasDetailInfo and btnDetail_Click accept alongside message-code
        /// matches. A row Tag holding one of these exact strings selects the same branch as the
        /// matching codes.
        /// </summary>
        public const string TITLE_REQUIREDSOFT = "Essential software";

        public const string TITLE_REQUIREDAPP = "Essential applications";

        public const string TITLE_PROHIBITSOFT = "Prohibited software";

        public const string TITLE_PROHIBITAPP = "Prohibited application";

        public const string TITLE_APPSETTINGS = "setting of Web Browser";

        public const string TITLE_MAILSOFT = "E-mail software setting";

        public const string TITLE_SCREENPASSWORD = "Screen saver password";

        public const string TITLE_WSUS = "Microsoft product updates";

        public const string TITLE_SHAREFOLDER = "Shared folder";

        public const string TITLE_OFFICEXP = "Office XP";

        private const string PREF_SEC_PATH = "\\Pref\\CheckResult\\";

        /// <summary>
        /// Session handed back by the e-learning detail dialog after it closes, for the caller to
        /// use. This form does not open or close it itself.
        /// </summary>
        public BzAgentSession agentSession;

        private ToolStripMenuItem ToolStripMenuItemDetail;

        private ToolStripMenuItem ToolStripMenuItemHelp;

        /// <summary>
        /// Maps each row's Tag to the item it shows. It is rebuilt on every Load. Keys must be
        /// unique across all categories, because Dictionary.Add throws on a duplicate key.
        /// </summary>
        private Dictionary<string, SecItemData> _secItemDictionary;

        /// <summary>
        /// Direction the next SortByResultCodeColumn call will use. That method flips the value
        /// after each sort, so repeated calls alternate between descending and ascending.
        /// </summary>
        private ListSortDirection ResColumnSortOrder;

        private IContainer components;

        private NgLabel ngLabel1;

        private NgLabel ngLabel2;

        private NgLabel ngLabel3;

        private NgLabel ngLabel4;

        private ImageList imageList1;

        private NgOkButton btnClose;

        private NgContextMenuStrip contextMenuStrip;

        private NgButton btnDetail;

        private NgButton btnScheduleSetting;

        private NgButton btnExecute;

        private Label label1;

        private Label label2;

        private NgLabel ngLabel5;

        private NgLabel labelAssetNo;

        private NgLabel labelUserName;

        private NgLabel labelPolicyName;

        private NgLabel labelPolicyVersion;

        private NgLabel labelLastCheckDate;

        private NgDataGridView dataGridView;

        private NgButton btnExplanation;

        private NgLabel ngLabel6;

        private NgLabel labelLastUploadDate;

        private NgLinkLabel ngLinkLabel;

        private NgButton btnModelSetting;

        private NgLabel labelStartCheckDate;

        private NgLabel ngLabel8;

        private ImageList imageListDetail;

        private DataGridViewTextBoxColumn RESCODE;

        private DataGridViewImageColumn Image;

        private DataGridViewIconTextColumn Column1;

        private DataGridViewTextBoxColumn Column2;

        private DataGridViewTextBoxColumn Column3;

        private DataGridViewTextBoxColumn Column4;

        private DataGridViewTextBoxColumn Column5;

        /// <summary>
        /// Shows or hides the re-check button. This and the next three setters are meant to be
        /// called by the owner before showing the dialog.
        /// </summary>
        public void VisibleCheckButton(bool isVisible)
        {
            btnExecute.Visible = isVisible;
        }

        public void VisibleInputModelButton(bool isVisible)
        {
            btnModelSetting.Visible = isVisible;
        }

        /// <summary>
        /// Sets Enabled, not Visible, of the model button, despite the parameter name.
        /// </summary>
        public void EnableInputModelButton(bool isVisible)
        {
            btnModelSetting.Enabled = isVisible;
        }

        public void VisibleSceduleButton(bool isVisible)
        {
            btnScheduleSetting.Visible = isVisible;
        }

        public SecCheckConfirmDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// btnClose is also the form's AcceptButton and CancelButton with DialogResult.Cancel, so
        /// Enter and Esc reach this close path as well.
        /// </summary>
        private void btnClose_Click(object sender, EventArgs e)
        {
            NcLogger.Trace(MethodBase.GetCurrentMethod(), "閉じるボタンクリック");
            Close();
        }

        /// <summary>
        /// Fills the window from the values the caller set. The context menu is built before any
        /// row is added, the rows are built from every item of every category, and then the
        /// background, sort order and selection are settled. The status flags are reset at the end
        /// whether or not a result was given.
        /// </summary>
        private void SecCheckConfirmDialog_Load(object sender, EventArgs e)
        {
            MethodBase currentMethod = MethodBase.GetCurrentMethod();
            NcLogger.Trace(currentMethod, "セキュリティ診断結果確認画面ロード時処理 開始");
            // On these server OS versions the policy label drops its trailing ellipsis; the full
            // policy name is still available in the tooltip set below.
            if (OsInformation.IsWindowsServer2003() || OsInformation.IsWindowsServer2003R2())
            {
                labelPolicyName.AutoEllipsis = false;
            }
            _secItemDictionary = new Dictionary<string, SecItemData>();
            if (_resultXml != null)
            {
                // Three layouts are possible. With a URL, the link is shown and its whole text is
                // one link whose data is the URL. With IsShowURL set but no URL, the link is
                // hidden and nothing is resized. With IsShowURL false, the link is hidden and the
                // policy label grows by 200 pixels into the freed space.
                if (IsShowURL)
                {
                    if (!string.IsNullOrEmpty(ShowURLString))
                    {
                        if (string.IsNullOrEmpty(ShowURLTitle))
                        {
                            ngLinkLabel.Text = NcMessage.GetMessage("SEC-6397");
                        }
                        else
                        {
                            ngLinkLabel.Text = ShowURLTitle;
                        }
                        // The link covers the text from index 0 to its full length.
                        // ngLinkLabel_LinkClicked later reads the URL back from LinkData.
                        ngLinkLabel.Links.Add(0, ngLinkLabel.Text.Length, ShowURLString);
                    }
                    else
                    {
                        ngLinkLabel.Visible = false;
                    }
                }
                else
                {
                    ngLinkLabel.Visible = false;
                    labelPolicyName.Width += 200;
                }
                ToolTip toolTip = new ToolTip();
                toolTip.SetToolTip(labelPolicyName, _policyName);
                labelAssetNo.Text = _assetNo;
                labelUserName.Text = _userName;
                labelPolicyName.Text = _policyName;
                labelPolicyVersion.Text = _policyVersion;
                if (_resultXml.Common != null)
                {
                    string datePattern = NcCultureInfo.GetDateTimeFormat(NcCultureInfo.DatePattern.Medium, NcCultureInfo.TimePattern.Long);
                    labelLastCheckDate.Text = _resultXml.Common.ExecTime.ToString(datePattern);
                    // A StartTime equal to default(DateTime) means no start time was recorded. In
                    // that case the start-date caption and value are cleared and ngLabel4 gets the
                    // SEC-6420 caption instead of SEC-6419.
                    if (_resultXml.Common.StartTime.CompareTo(default(DateTime)) != 0)
                    {
                        ngLabel8.Text = NcMessage.GetMessage("SEC-6418");
                        labelStartCheckDate.Text = _resultXml.Common.StartTime.ToString(datePattern);
                        ngLabel4.Text = NcMessage.GetMessage("SEC-6419");
                    }
                    else
                    {
                        ngLabel8.Text = "";
                        labelStartCheckDate.Text = "";
                        ngLabel4.Text = NcMessage.GetMessage("SEC-6420");
                    }
                }
                else
                {
                    // With no Common section, both dates show "-". The captions set in the branch
                    // above are left as designed.
                    labelLastCheckDate.Text = "-";
                    labelStartCheckDate.Text = "-";
                }
                // The last upload time is read from the HKLM application key only when the agent
                // component runs. A missing key or any read error shows "-" instead of failing the
                // load.
                if (NcManager.IsRunAgentComponent)
                {
                    try
                    {
                        labelLastUploadDate.Text = RegistryUtil.GetString(RegistryUtil.Hkey.LocalMachine, NcEnvironment.AppBaseRegistryKey, "SecResultUploadTime");
                    }
                    catch
                    {
                        labelLastUploadDate.Text = "-";
                    }
                }
                else
                {
                    labelLastUploadDate.Text = "-";
                }
                // Must run before rows are added. Adding rows can raise SelectionChanged, and that
                // handler uses the menu items without a null check.
                CreateContextMenu();
                // With no categories, a single placeholder row shows message SEC-6300 with the
                // info icon (image index 1) and code 1. Its Tag is not a dictionary key, so
                // HasDetailInfo returns false for it, and help is disabled.
                if (_resultXml.CategoryList.Count == 0)
                {
                    DataGridViewRow dataGridViewRow = new DataGridViewRow();
                    dataGridViewRow.CreateCells(dataGridView);
                    dataGridViewRow.Height = 24;
                    dataGridViewRow.Cells[0].Value = 1;
                    dataGridViewRow.Cells[1].Value = (dataGridViewRow.Cells[1].Value = imageList1.Images[1]);
                    dataGridViewRow.Cells[2].Value = NcMessage.GetMessage("SEC-6300");
                    dataGridViewRow.Cells[3].Value = "";
                    dataGridViewRow.Cells[4].Value = "";
                    dataGridViewRow.Cells[5].Value = "";
                    dataGridViewRow.Cells[6].Value = "";
                    dataGridViewRow.Tag = NcMessage.GetMessage("SEC-6300");
                    dataGridView.Rows.Add(dataGridViewRow);
                    ToolStripMenuItemHelp.Enabled = false;
                }
                else
                {
                    foreach (SecCategoryData category in _resultXml.CategoryList)
                    {
                        foreach (SecItemData item in category.Item)
                        {
                            DataGridViewRow dataGridViewRow2 = new DataGridViewRow();
                            dataGridViewRow2.CreateCells(dataGridView);
                            dataGridViewRow2.Height = 24;
                            // Column 0 holds the numeric code, which SortByResultCodeColumn sorts
                            // on. Codes 0 to 3 index imageList1 directly (OK, info, warning, NG).
                            // Code 99 reuses the NG icon at index 3.
                            dataGridViewRow2.Cells[0].Value = item.code;
                            if (item.code == 99)
                            {
                                dataGridViewRow2.Cells[1].Value = imageList1.Images[3];
                            }
                            else
                            {
                                dataGridViewRow2.Cells[1].Value = imageList1.Images[item.code];
                            }
                            dataGridViewRow2.Cells[2].Value = item.title_name;
                            dataGridViewRow2.Cells[3].Value = SecCommon.GetRstString(item.code);
                            dataGridViewRow2.Cells[4].Value = item.explanation;
                            dataGridViewRow2.Cells[5].Value = item.information;
                            dataGridViewRow2.Cells[6].Value = item.policy;
                            // Items of category "GR" are keyed as "<item_key>/<SEC-6415 text>",
                            // unless their resultcode is SEC-1005. showHelp and HasDetailInfo
                            // recognise these keys by the SEC-6415 text they contain. For example,
                            // item_key "A1" gives the key "A1/" followed by that text.
                            if (category.id.ToString().Equals("GR") && item.resultcode != "SEC-1005")
                            {
                                string text2 = $"{item.detail.GaibuRenkei.item_key}/{NcMessage.GetMessage("SEC-6415")}";
                                dataGridViewRow2.Tag = text2;
                                _secItemDictionary.Add(text2, item);
                            }
                            else
                            {
                                // Every other row is keyed by its title_code when one is present
                                // and by title_name otherwise. The checks in HasDetailInfo and
                                // btnDetail_Click therefore accept either a message code or a
                                // translated title.
                                string text4 = item.title_name;
                                if (!string.IsNullOrEmpty(item.title_code))
                                {
                                    text4 = item.title_code;
                                }
                                dataGridViewRow2.Tag = text4;
                                _secItemDictionary.Add(text4, item);
                            }
                            // For title codes SEC-6177 and SEC-6178, the information column (cell
                            // 5) is blanked after the row is built. The item in the dictionary
                            // keeps its value.
                            if ("SEC-6177" == item.title_code || "SEC-6178" == item.title_code)
                            {
                                NcLogger.Trace(MethodBase.GetCurrentMethod(), "{0}:シリアル番号は表示しません", item.title_name);
                                dataGridViewRow2.Cells[5].Value = string.Empty;
                            }
                            dataGridView.Rows.Add(dataGridViewRow2);
                        }
                    }
                }
                // Runs only after all rows exist, because it sorts the grid and clears the
                // selection that adding rows may have created.
                UpdateSecurityCheckResult();
            }
            // Turns off repaint on resize and turns on double buffering, probably to reduce
            // flicker when the background image is redrawn.
            SetStyle(ControlStyles.ResizeRedraw, value: false);
            DoubleBuffered = true;
            IsReCheck = false;
            IsShowWarning = true;
            IsUpdateResult = false;
            // Brings the window to the foreground once it has a handle.
            WindowControl.SetForceForegroundWindow(Handle);
            NcLogger.Trace(currentMethod, "セキュリティ診断結果確認画面ロード時処理 終了");
        }

        /// <summary>
        /// Sets the background to the NG image when at least one item has code 3, and to the OK
        /// image otherwise. Only code 3 is counted, so rows with code 99 do not change the
        /// background even though they show the NG icon. Example: items with codes 0, 2 and 3 give
        /// NG; codes 0 and 2 give OK.
        /// </summary>
        private void UpdateSecurityCheckResult()
        {
            int num = 0;
            foreach (SecCategoryData category in _resultXml.CategoryList)
            {
                foreach (SecItemData item in category.Item)
                {
                    if (item.code == 3)
                    {
                        num++;
                    }
                }
            }
            if (num > 0)
            {
                BackgroundImage = Functional.SecurityCheck.Properties.Resources.NG;
            }
            else
            {
                BackgroundImage = Functional.SecurityCheck.Properties.Resources.OK;
            }
            // The detail and help buttons stay disabled until the user selects a row, because the
            // selection is cleared below and SelectionChanged only enables them for a selected
            // row.
            btnDetail.Enabled = false;
            btnExplanation.Enabled = false;
            // Forces the first sort to be descending, so higher codes come first (for example 99,
            // 3, 2, 1, 0). The next click on the icon header then sorts ascending.
            ResColumnSortOrder = ListSortDirection.Descending;
            SortByResultCodeColumn();
            dataGridView.ClearSelection();
        }

        /// <summary>
        /// Finds the RESCODE column by name, so the sort does not depend on its position. It sorts
        /// on that column and then flips the stored direction for the next call. If no column has
        /// that name, nothing is sorted and the direction stays as it was.
        /// </summary>
        private void SortByResultCodeColumn()
        {
            for (int i = 0; i < dataGridView.Columns.Count; i++)
            {
                if (dataGridView.Columns[i].Name.Equals("RESCODE"))
                {
                    dataGridView.Sort(dataGridView.Columns[i], ResColumnSortOrder);
                    if (ResColumnSortOrder == ListSortDirection.Descending)
                    {
                        ResColumnSortOrder = ListSortDirection.Ascending;
                    }
                    else
                    {
                        ResColumnSortOrder = ListSortDirection.Descending;
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Rebuilds the two context menu items on each call; the items are cleared first, so
        /// entries are not added twice. The detail item shares btnDetail_Click, and the help item
        /// calls showHelp directly.
        /// </summary>
        private void CreateContextMenu()
        {
            MethodBase currentMethod = MethodBase.GetCurrentMethod();
            NcLogger.Trace(currentMethod, "コンテキストメニュー作成処理 開始");
            ToolStripMenuItemDetail = new ToolStripMenuItem();
            ToolStripMenuItemDetail.Text = NcMessage.GetMessage("SEC-6301");
            ToolStripMenuItemDetail.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
            ToolStripMenuItemDetail.Click += btnDetail_Click;
            ToolStripMenuItemHelp = new ToolStripMenuItem();
            ToolStripMenuItemHelp.Text = NcMessage.GetMessage("SEC-6302");
            ToolStripMenuItemHelp.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
            ToolStripMenuItemHelp.Click += showHelp;
            contextMenuStrip.Items.Clear();
            contextMenuStrip.Items.Add(ToolStripMenuItemDetail);
            contextMenuStrip.Items.Add(ToolStripMenuItemHelp);
            dataGridView.ContextMenuStrip = contextMenuStrip;
            NcLogger.Trace(currentMethod, "コンテキストメニュー作成処理 終了");
        }

        /// <summary>
        /// Opens the detail dialog that matches the selected row. Web browser, mail and e-learning
        /// rows each get their own dialog, and all other rows go to the generic dialog when
        /// HasDetailInfo allows it. When the needed detail section is missing, message SEC-0110 is
        /// shown instead. The closing trace line is reached only after a dialog has been shown.
        /// </summary>
        private void btnDetail_Click(object sender, EventArgs e)
        {
            MethodBase currentMethod = MethodBase.GetCurrentMethod();
            NcLogger.Trace(currentMethod, "詳細結果情報を表示ボタンクリック時処理 開始");
            int count = dataGridView.SelectedRows.Count;
            if (count == 0)
            {
                NgMessageBox.Show(NcMessage.GetMessage("SEC-0101", NcMessage.GetMessage("SEC-6303")), NcMessage.GetMessage("SEC-6299"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }
            else
            {
                // The Tag is the dictionary key set in Load, so this lookup finds the item that
                // the row displays.
                string title = dataGridView.SelectedRows[0].Tag.ToString();
                SecItemData secItemData = _secItemDictionary[title];
                // The branch order matches HasDetailInfo for browser and mail rows. A title is
                // tested against the message code, its translations and the fixed English
                // constant.
                if (CheckTitle("SEC-6388", title) || CheckTitle("SEC-6187", title) || TITLE_APPSETTINGS == title)
                {
                    if (secItemData.detail.WebBrowser == null)
                    {
                        NgMessageBox.Show(NcMessage.GetMessage("SEC-0110"), NcMessage.GetMessage("SEC-6299"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        return;
                    }
                    else
                    {
                        new AppSettingsDitailDialog(imageListDetail)
                        {
                            SecItem = secItemData
                        }.ShowDialog();
                    }
                }
                else if (CheckTitle("SEC-6389", title) || CheckTitle("SEC-6186", title) || TITLE_MAILSOFT == title)
                {
                    if (secItemData.detail.MailSoft == null)
                    {
                        NgMessageBox.Show(NcMessage.GetMessage("SEC-0110"), NcMessage.GetMessage("SEC-6299"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        return;
                    }
                    else
                    {
                        new MailDitailDialog(imageListDetail)
                        {
                            SecItem = secItemData
                        }.ShowDialog();
                    }
                }
                else if (CheckTitle("SEC-6500", title))
                {
                    if (secItemData.detail.Elearning == null)
                    {
                        NgMessageBox.Show(NcMessage.GetMessage("SEC-0110"), NcMessage.GetMessage("SEC-6299"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        return;
                    }
                    // The e-learning dialog gets the whole result and the current update flag,
                    // because it can change the result. After it closes, its update flag and agent
                    // session are copied back into this form.
                    ElearningDetailDialog elearningDetailDialog = new ElearningDetailDialog(imageListDetail);
                    elearningDetailDialog.ResultXml = _resultXml;
                    elearningDetailDialog.SecItem = secItemData;
                    elearningDetailDialog.IsUpdate = IsUpdateResult;
                    elearningDetailDialog.ShowDialog();
                    IsUpdateResult = elearningDetailDialog.IsUpdate;
                    agentSession = elearningDetailDialog.agentSession;
                    if (IsUpdateResult)
                    {
                        NcLogger.Information(currentMethod, "教育データが変更されたため、診断結果を更新");
                        _resultXml = elearningDetailDialog.ResultXml;
                        // The selected row's code, icon, result text and explanation are refreshed
                        // in place. This must happen before UpdateSecurityCheckResult, which
                        // clears the selection and re-sorts the rows.
                        dataGridView.SelectedRows[0].Cells[0].Value = elearningDetailDialog.SecItem.code;
                        dataGridView.SelectedRows[0].Cells[1].Value = imageList1.Images[elearningDetailDialog.SecItem.code == 99 ? 3 : elearningDetailDialog.SecItem.code];
                        dataGridView.SelectedRows[0].Cells[3].Value = SecCommon.GetRstString(elearningDetailDialog.SecItem.code);
                        dataGridView.SelectedRows[0].Cells[4].Value = elearningDetailDialog.SecItem.explanation;
                        UpdateSecurityCheckResult();
                    }
                }
                else if (HasDetailInfo())
                {
                    new RstDitailDialog(imageListDetail)
                    {
                        SecItem = secItemData,
                        Title = title
                    }.ShowDialog();
                }
                else
                {
                    NgMessageBox.Show(NcMessage.GetMessage("SEC-0110"), NcMessage.GetMessage("SEC-6299"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }
            }
            NcLogger.Trace(currentMethod, "詳細結果情報を表示ボタンクリック時処理 終了");
        }

        /// <summary>
        /// Double-clicking a data row opens help. Header clicks have RowIndex -1 and are ignored,
        /// and rows whose Tag starts with the Elearning category name do not open help.
        /// </summary>
        private void dataGridView_CellMouseDoubleClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.RowIndex >= 0 && !dataGridView.Rows[e.RowIndex].Tag.ToString().StartsWith(BzSecCommonDefine.TypeCategory.Elearning.ToString()))
            {
                showHelp(sender, e);
            }
        }

        private void btnScheduleSetting_Click(object sender, EventArgs e)
        {
            MethodBase currentMethod = MethodBase.GetCurrentMethod();
            NcLogger.Trace(currentMethod, "スケジュール設定ボタンクリック時処理 開始");
            NcLogger.Trace(currentMethod, "スケジュール設定ボタンクリック時処理 終了");
        }

        /// <summary>
        /// Opens the model-number settings dialog modally. Nothing from it is read back.
        /// </summary>
        private void btnModelSetting_Click(object sender, EventArgs e)
        {
            MethodBase currentMethod = MethodBase.GetCurrentMethod();
            NcLogger.Trace(currentMethod, "型番設定ボタンクリック時処理 開始");
            ModelSettingsDitailDialog modelSettingsDitailDialog = new ModelSettingsDitailDialog();
            modelSettingsDitailDialog.ShowDialog();
            NcLogger.Trace(currentMethod, "型番設定ボタンクリック時処理 終了");
        }

        /// <summary>
        /// Opens help for the selected row. GR rows use the help_path stored in their detail; all
        /// other rows use a file name from the policy, placed inside the program's Security folder.
        /// If there are no categories it returns at once, so the placeholder row never opens help.
        /// </summary>
        private void showHelp(object sender, EventArgs e)
        {
            MethodBase currentMethod = MethodBase.GetCurrentMethod();
            if (_resultXml.CategoryList.Count <= 0)
            {
                return;
            }
            string text = dataGridView.SelectedRows[0].Tag.ToString();
            string text2 = "";
            if (text.Contains(NcMessage.GetMessage("SEC-6415")))
            {
                SecItemData secItemData = _secItemDictionary[text];
                if (secItemData.detail.GaibuRenkei != null)
                {
                    // If the GR detail is missing, the path stays empty and Process.Start below
                    // fails into the SEC-6304 message.
                    text2 = secItemData.detail.GaibuRenkei.help_path;
                }
            }
            else
            {
                string text3 = NcEnvironment.ProgramDirectoryPathName + "\\Security";
                // For any culture other than ja-JP, a culture subfolder is used when it exists.
                // For example, en-US gives "Security\en_US". If the folder is missing, the base
                // Security folder is kept and a warning is logged.
                if (NcCultureInfo.CurrentCulture != NcCultureInfo.CULTURE_JA_JP)
                {
                    string text4 = FileUtil.JoinPathName(text3, NcCultureInfo.CurrentCulture.Name.Replace("-", "_"));
                    if (FileUtil.ExistDirectory(text4))
                    {
                        text3 = text4;
                    }
                    else
                    {
                        NcLogger.Warning(currentMethod, "ヘルプファイルのパスがありません：{0}", text4);
                    }
                }
                // First tries the policy entry whose attr equals the row Tag itself.
                string text5 = NcPolicy.GetValue("/SecurityCheck/Help/HelpFile", "attr", text);
                if (string.IsNullOrEmpty(text5))
                {
                    // Fallback that scans the public static fields of SecurityCheckDefine in
                    // reflection order and stops at the first match. A TITLE_CODE_ field matches
                    // when the Tag equals its code or that code's local or English text, and the
                    // policy is then queried by the code. A TITLE_NAME_ field matches when the Tag
                    // equals its value exactly.
                    FieldInfo[] fields = typeof(SecurityCheckDefine).GetFields(BindingFlags.Static | BindingFlags.Public);
                    foreach (FieldInfo fieldInfo in fields)
                    {
                        NcLogger.Trace(currentMethod, "f.Name={0}", fieldInfo.Name);
                        if (fieldInfo.Name.Contains("TITLE_CODE_"))
                        {
                            string text6 = fieldInfo.GetValue(string.Empty).ToString();
                            string message = NcMessage.GetMessage(text6);
                            string messageEn = NcMessage.GetMessageEn(text6);
                            NcLogger.Trace(currentMethod, "title={0}", text);
                            NcLogger.Trace(currentMethod, "msgcode={0}, msgJp={1}, msgEn={2}", text6, message, messageEn);
                            if (!(text == text6) && !(text == message) && !(text == messageEn))
                            {
                                continue;
                            }
                            text5 = NcPolicy.GetValue("/SecurityCheck/Help/HelpFile", "attr", text6);
                            break;
                        }
                        if (!fieldInfo.Name.Contains("TITLE_NAME_"))
                        {
                            continue;
                        }
                        NcLogger.Trace(currentMethod, "f.GetValue(string.Empty).ToString()={0}", fieldInfo.GetValue(null).ToString());
                        if (text != fieldInfo.GetValue(null).ToString())
                        {
                            continue;
                        }
                        NcLogger.Trace(currentMethod, "title={0}", text);
                        // This one English title is looked up under code SEC-6189 instead of under
                        // its own text.
                        if (text == "Tool for preventing wrong e-mail transmission to the outside of the company.")
                        {
                            text5 = NcPolicy.GetValue("/SecurityCheck/Help/HelpFile", "attr", "SEC-6189");
                        }
                        else
                        {
                            text5 = NcPolicy.GetValue("/SecurityCheck/Help/HelpFile", "attr", text);
                        }
                        break;
                    }
                }
                // When no help file name was found, the path is the folder followed by a trailing
                // backslash.
                text2 = text3 + "\\" + text5;
            }
            try
            {
                NcLogger.Trace(currentMethod, "helpFileFullName={0}", text2);
                System.Diagnostics.Process.Start(text2);
            }
            catch
            {
                NgMessageBox.Show(NcMessage.GetMessage("SEC-6304"), NcMessage.GetMessage("SEC-6299"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }

        /// <summary>
        /// Connects to the local agent and asks it to run the security check client without
        /// waiting. It then marks a re-check and closes the form. The processing indicator is
        /// stopped and the session is disconnected in finally, which also covers the early return
        /// when the connection fails; in that case the dialog stays open.
        /// </summary>
        private void btnExecute_Click(object sender, EventArgs e)
        {
            NcLogger.Trace(MethodBase.GetCurrentMethod(), "再チェックボタンクリック");
            BzAgentSession bzAgentSession = null;
            AgentLocalControl agentLocalControl = null;
            try
            {
                GuiUtil.StartProcessing(this);
                try
                {
                    bzAgentSession = BzCommunication.ConnectLocalAgent();
                    agentLocalControl = new AgentLocalControl(bzAgentSession);
                }
                catch (Exception ex)
                {
                    if (bzAgentSession != null)
                    {
                        bzAgentSession.Disconnect();
                    }
                    NcLogger.Error(MethodBase.GetCurrentMethod(), "エージェントのセッション取得に失敗しました。詳細【{0}】", ex.Message);
                    return;
                }
                bool flag = false;
                flag = AgentManager.IsEnableOption(BlibDataManger.OptionName.InstallSelfSignedCertificate);
                // Builds arguments such as "/showdetail /sessionID 1 /inssc 0". The flag becomes 1
                // or 0 from the self-signed certificate option, and the session id is that of the
                // current process.
                string args = $"/showdetail /sessionID {ProcessUtil.GetCurrentProsess().SessionId} /inssc {Convert.ToInt32(flag)}";
                agentLocalControl.RL_ExecSecClientNoWaitParent(args);
                // Set before Close, so FormClosing sees the re-check and sets IsShowWarning to
                // false.
                IsReCheck = true;
                Close();
            }
            finally
            {
                if (bzAgentSession != null)
                {
                    bzAgentSession.Disconnect();
                }
                GuiUtil.StopProcessed();
            }
        }

        /// <summary>
        /// Keeps the detail and help controls in line with the selected row. An empty selection
        /// returns early and leaves their state unchanged; MouseDown and UpdateSecurityCheckResult
        /// handle disabling. Detail follows HasDetailInfo, and help is disabled for e-learning
        /// rows, matching the double-click rule.
        /// </summary>
        private void dataGridView_SelectionChanged(object sender, EventArgs e)
        {
            if (dataGridView.SelectedRows.Count <= 0)
            {
                return;
            }
            bool flag = HasDetailInfo();
            btnDetail.Enabled = flag;
            ToolStripMenuItemDetail.Enabled = flag;
            if (dataGridView.SelectedRows[0].Tag.ToString().StartsWith(BzSecCommonDefine.TypeCategory.Elearning.ToString()))
            {
                btnExplanation.Enabled = false;
                ToolStripMenuItemHelp.Enabled = false;
            }
            else
            {
                btnExplanation.Enabled = true;
                ToolStripMenuItemHelp.Enabled = true;
            }
        }

        /// <summary>
        /// Returns whether the selected row has a detail section that a dialog can show. The row
        /// Tag is matched against groups of message codes and English titles, and the first
        /// matching group decides the result. List-based details also need at least one application
        /// or GR item, while the other details only need their section to be present. A Tag that is
        /// not in the dictionary, such as the placeholder row's Tag, gives false.
        /// </summary>
        private bool HasDetailInfo()
        {
            bool result = false;
            string text = dataGridView.SelectedRows[0].Tag.ToString();
            if (_secItemDictionary.ContainsKey(text))
            {
                SecItemData secItemData = _secItemDictionary[text];
                if (CheckTitle("SEC-6384", text) || CheckTitle("SEC-6385", text) || CheckTitle("SEC-6184", text) || CheckTitle("SEC-6360", text) || TITLE_REQUIREDSOFT == text || TITLE_REQUIREDAPP == text)
                {
                    if (secItemData.detail.RequiredApplication != null && secItemData.detail.RequiredApplication.Application.Count != 0)
                    {
                        result = true;
                    }
                }
                else if (CheckTitle("SEC-6386", text) || CheckTitle("SEC-6387", text) || CheckTitle("SEC-6185", text) || CheckTitle("SEC-6361", text) || TITLE_PROHIBITSOFT == text || TITLE_PROHIBITAPP == text)
                {
                    if (secItemData.detail.ProhibitApplication != null && secItemData.detail.ProhibitApplication.Application.Count != 0)
                    {
                        result = true;
                    }
                }
                else if (CheckTitle("SEC-6390", text) || CheckTitle("SEC-6176", text) || TITLE_SCREENPASSWORD == text)
                {
                    if (secItemData.detail.Password != null)
                    {
                        result = true;
                    }
                }
                else if (CheckTitle("SEC-6391", text) || CheckTitle("SEC-6180", text) || TITLE_WSUS == text)
                {
                    if (secItemData.detail.Wsus != null)
                    {
                        result = true;
                    }
                }
                else if (CheckTitle("SEC-6388", text) || CheckTitle("SEC-6187", text) || TITLE_APPSETTINGS == text)
                {
                    if (secItemData.detail.WebBrowser != null)
                    {
                        result = true;
                    }
                }
                else if (CheckTitle("SEC-6389", text) || CheckTitle("SEC-6186", text) || TITLE_MAILSOFT == text)
                {
                    if (secItemData.detail.MailSoft != null)
                    {
                        result = true;
                    }
                }
                else if (CheckTitle("SEC-9906", text) || text == TITLE_OFFICEXP)
                {
                    if (secItemData.detail.OfficeXP != null)
                    {
                        result = true;
                    }
                }
                else if (CheckTitle("SEC-6392", text) || CheckTitle("SEC-6182", text) || TITLE_SHAREFOLDER == text)
                {
                    if (secItemData.detail.ShareFolder != null)
                    {
                        result = true;
                    }
                }
                else if (text.Contains(NcMessage.GetMessage("SEC-6415")))
                {
                    if (secItemData.detail.GaibuRenkei != null && secItemData.detail.GaibuRenkei.item.Count != 0)
                    {
                        result = true;
                    }
                }
                else if (CheckTitle("SEC-6500", text) && secItemData.detail.Elearning != null)
                {
                    result = true;
                }
            }
            else
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Column index 1 is the icon column (second in the column list). Clicking its header sorts
        /// by the hidden code column and alternates the direction with each click.
        /// </summary>
        private void dataGridView_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.ColumnIndex == 1)
            {
                SortByResultCodeColumn();
            }
        }

        private void btnExplanation_Click(object sender, EventArgs e)
        {
            if (dataGridView.SelectedRows.Count > 0)
            {
                showHelp(sender, e);
            }
            else
            {
                NgMessageBox.Show(NcMessage.GetMessage("SEC-6305"), NcMessage.GetMessage("SEC-6299"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }

        /// <summary>
        /// A click on empty grid space clears the selection and disables the detail and help
        /// controls. A right-click with nothing selected disables them too, so the context menu
        /// opens with its items greyed out. The menu items exist only after CreateContextMenu,
        /// which Load skips when there is no result, so they are null-checked here.
        /// </summary>
        private void dataGridView_MouseDown(object sender, MouseEventArgs e)
        {
            DataGridView.HitTestInfo hitTestInfo = dataGridView.HitTest(e.X, e.Y);
            NcLogger.Debug(MethodBase.GetCurrentMethod(), "HitTestInfo X:{0},Y:{1} => {2}", e.X, e.Y, hitTestInfo.Type);
            if (hitTestInfo.Type == DataGridViewHitTestType.None)
            {
                dataGridView.ClearSelection();
                btnDetail.Enabled = false;
                btnExplanation.Enabled = false;
                if (ToolStripMenuItemDetail != null)
                {
                    ToolStripMenuItemDetail.Enabled = false;
                    ToolStripMenuItemHelp.Enabled = false;
                }
            }
            if (e.Button == MouseButtons.Right && dataGridView.SelectedRows.Count == 0)
            {
                btnDetail.Enabled = false;
                btnExplanation.Enabled = false;
                if (ToolStripMenuItemDetail != null)
                {
                    ToolStripMenuItemDetail.Enabled = false;
                    ToolStripMenuItemHelp.Enabled = false;
                }
            }
        }

        /// <summary>
        /// Derives IsShowWarning for the caller. A user-initiated close warns only when no re-check
        /// was started. Any other close reason, such as shutdown or the owner closing the form,
        /// never warns.
        /// </summary>
        private void SecCheckConfirmDialog_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (e.CloseReason == CloseReason.UserClosing)
            {
                if (IsReCheck)
                {
                    IsShowWarning = false;
                }
                else
                {
                    IsShowWarning = true;
                }
            }
            else
            {
                IsShowWarning = false;
            }
        }

        /// <summary>
        /// Opens the URL that Load stored as the link's LinkData. If the start fails, message
        /// SEC-0144 is shown with the form's title and the exception is logged.
        /// </summary>
        private void ngLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            ngLinkLabel.LinkVisited = true;
            try
            {
                System.Diagnostics.Process.Start(e.Link.LinkData as string);
            }
            catch (Exception exception)
            {
                string message = NcMessage.GetMessage("SEC-0144");
                NgMessageBox.Show(message, Text, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                NcLogger.Error(MethodBase.GetCurrentMethod(), message);
                NcLogger.Error(exception);
            }
        }

        /// <summary>
        /// Returns true when the title equals the message code itself or that code's text in the
        /// current, English, Chinese or Simplified Chinese catalogue. Tags keyed by code and tags
        /// keyed by a translated name therefore both match. For example, a Tag of "SEC-6384"
        /// matches CheckTitle("SEC-6384", ...) directly.
        /// </summary>
        public static bool CheckTitle(string msgcode, string title)
        {
            MethodBase currentMethod = MethodBase.GetCurrentMethod();
            string message = NcMessage.GetMessage(msgcode);
            string messageEn = NcMessage.GetMessageEn(msgcode);
            string messageZh = NcMessage.GetMessageZh(msgcode);
            string messageZh_CN = NcMessage.GetMessageZh_CN(msgcode);
            NcLogger.Trace(currentMethod, "CheckTitle: msgcode = {0}, title = {1}, msgJp = {2}, msgEn = {3}, msgZhCn = {4}", msgcode, title, message, messageEn, messageZh_CN);
            return title == msgcode || title == message || title == messageEn || title == messageZh || title == messageZh_CN;
        }

        /// <summary>
        /// Disposes the designer container, which owns the image lists and the context menu strip,
        /// before the base form cleanup.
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
        /// Builds the designer layout. The column order fixes the cell indices used in Load: 0
        /// holds the code, 1 the icon, 2 the title, 3 the result text, 4 the explanation, 5 the
        /// information and 6 the policy. imageList1 is named with four images, at indices 0 to 3,
        /// that the item codes index into. The grid is read-only, allows single selection only, and
        /// selects full rows.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(SecCheckConfirmDialog));
            DataGridViewCellStyle headerCellStyle = new DataGridViewCellStyle();
            ngLabel1 = new NgLabel();
            ngLabel2 = new NgLabel();
            ngLabel3 = new NgLabel();
            ngLabel4 = new NgLabel();
            imageList1 = new ImageList(components);
            btnClose = new NgOkButton();
            contextMenuStrip = new NgContextMenuStrip(components);
            btnDetail = new NgButton();
            btnScheduleSetting = new NgButton();
            btnExecute = new NgButton();
            label1 = new Label();
            label2 = new Label();
            ngLabel5 = new NgLabel();
            labelAssetNo = new NgLabel();
            labelUserName = new NgLabel();
            labelPolicyName = new NgLabel();
            labelPolicyVersion = new NgLabel();
            labelLastCheckDate = new NgLabel();
            dataGridView = new NgDataGridView();
            RESCODE = new DataGridViewTextBoxColumn();
            Image = new DataGridViewImageColumn();
            Column1 = new DataGridViewIconTextColumn();
            Column2 = new DataGridViewTextBoxColumn();
            Column3 = new DataGridViewTextBoxColumn();
            Column4 = new DataGridViewTextBoxColumn();
            Column5 = new DataGridViewTextBoxColumn();
            btnExplanation = new NgButton();
            ngLabel6 = new NgLabel();
            labelLastUploadDate = new NgLabel();
            ngLinkLabel = new NgLinkLabel();
            btnModelSetting = new NgButton();
            labelStartCheckDate = new NgLabel();
            ngLabel8 = new NgLabel();
            imageListDetail = new ImageList(components);
            ((ISupportInitialize)dataGridView).BeginInit();
            SuspendLayout();
            ngLabel1.BackColor = Color.Transparent;
            ngLabel1.ForeColor = Color.White;
            resources.ApplyResources(ngLabel1, "ngLabel1");
            ngLabel1.Name = "ngLabel1";
            resources.ApplyResources(ngLabel2, "ngLabel2");
            ngLabel2.BackColor = Color.Transparent;
            ngLabel2.ForeColor = Color.White;
            ngLabel2.Name = "ngLabel2";
            ngLabel3.BackColor = Color.Transparent;
            ngLabel3.ForeColor = Color.White;
            resources.ApplyResources(ngLabel3, "ngLabel3");
            ngLabel3.Name = "ngLabel3";
            resources.ApplyResources(ngLabel4, "ngLabel4");
            ngLabel4.BackColor = Color.Transparent;
            ngLabel4.ForeColor = Color.White;
            ngLabel4.Name = "ngLabel4";
            imageList1.ImageStream = (ImageListStreamer)resources.GetObject("imageList1.ImageStream");
            imageList1.TransparentColor = Color.Transparent;
            imageList1.Images.SetKeyName(0, "OK.ico");
            imageList1.Images.SetKeyName(1, "info_16.png");
            imageList1.Images.SetKeyName(2, "warning_16.png");
            imageList1.Images.SetKeyName(3, "NG.ico");
            resources.ApplyResources(btnClose, "btnClose");
            btnClose.BackColor = SystemColors.Control;
            btnClose.DialogResult = DialogResult.Cancel;
            btnClose.Name = "btnClose";
            btnClose.UseVisualStyleBackColor = true;
            btnClose.Click += btnClose_Click;
            contextMenuStrip.ImageScalingSize = new Size(20, 20);
            contextMenuStrip.Name = "contextMenuStrip";
            resources.ApplyResources(contextMenuStrip, "contextMenuStrip");
            resources.ApplyResources(btnDetail, "btnDetail");
            btnDetail.BackColor = SystemColors.Control;
            btnDetail.Name = "btnDetail";
            btnDetail.UseVisualStyleBackColor = true;
            btnDetail.Click += btnDetail_Click;
            resources.ApplyResources(btnScheduleSetting, "btnScheduleSetting");
            btnScheduleSetting.BackColor = SystemColors.Control;
            btnScheduleSetting.Name = "btnScheduleSetting";
            btnScheduleSetting.UseVisualStyleBackColor = true;
            btnScheduleSetting.Click += btnScheduleSetting_Click;
            resources.ApplyResources(btnExecute, "btnExecute");
            btnExecute.BackColor = SystemColors.Control;
            btnExecute.Name = "btnExecute";
            btnExecute.UseVisualStyleBackColor = true;
            btnExecute.Click += btnExecute_Click;
            resources.ApplyResources(label1, "label1");
            label1.BackColor = Color.Transparent;
            label1.ForeColor = Color.White;
            label1.Name = "label1";
            resources.ApplyResources(label2, "label2");
            label2.BackColor = Color.Transparent;
            label2.ForeColor = Color.White;
            label2.Name = "label2";
            resources.ApplyResources(ngLabel5, "ngLabel5");
            ngLabel5.BackColor = Color.Transparent;
            ngLabel5.ForeColor = Color.White;
            ngLabel5.Name = "ngLabel5";
            labelAssetNo.AutoEllipsis = true;
            labelAssetNo.BackColor = Color.Transparent;
            labelAssetNo.ForeColor = Color.White;
            resources.ApplyResources(labelAssetNo, "labelAssetNo");
            labelAssetNo.Name = "labelAssetNo";
            labelUserName.AutoEllipsis = true;
            labelUserName.BackColor = Color.Transparent;
            labelUserName.ForeColor = Color.White;
            resources.ApplyResources(labelUserName, "labelUserName");
            labelUserName.Name = "labelUserName";
            labelPolicyName.AutoEllipsis = true;
            labelPolicyName.BackColor = Color.Transparent;
            labelPolicyName.ForeColor = Color.White;
            resources.ApplyResources(labelPolicyName, "labelPolicyName");
            labelPolicyName.Name = "labelPolicyName";
            resources.ApplyResources(labelPolicyVersion, "labelPolicyVersion");
            labelPolicyVersion.BackColor = Color.Transparent;
            labelPolicyVersion.ForeColor = Color.White;
            labelPolicyVersion.Name = "labelPolicyVersion";
            resources.ApplyResources(labelLastCheckDate, "labelLastCheckDate");
            labelLastCheckDate.BackColor = Color.Transparent;
            labelLastCheckDate.ForeColor = Color.White;
            labelLastCheckDate.Name = "labelLastCheckDate";
            dataGridView.AllowUserToAddRows = false;
            dataGridView.AllowUserToDeleteRows = false;
            dataGridView.AllowUserToResizeRows = false;
            resources.ApplyResources(dataGridView, "dataGridView");
            dataGridView.BackgroundColor = SystemColors.Window;
            dataGridView.BorderStyle = BorderStyle.None;
            dataGridView.CellBorderStyle = DataGridViewCellBorderStyle.None;
            headerCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            headerCellStyle.BackColor = SystemColors.Control;
            headerCellStyle.Font = new Font("MS UI Gothic", 9f, FontStyle.Regular, GraphicsUnit.Point, 128);
            headerCellStyle.ForeColor = SystemColors.WindowText;
            headerCellStyle.SelectionBackColor = SystemColors.Highlight;
            headerCellStyle.SelectionForeColor = SystemColors.HighlightText;
            headerCellStyle.WrapMode = DataGridViewTriState.False;
            dataGridView.ColumnHeadersDefaultCellStyle = headerCellStyle;
            dataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridView.Columns.AddRange(new DataGridViewColumn[] { RESCODE, Image, Column1, Column2, Column3, Column4, Column5 });
            dataGridView.MultiSelect = false;
            dataGridView.Name = "dataGridView";
            dataGridView.ReadOnly = true;
            dataGridView.RowHeadersVisible = false;
            dataGridView.RowTemplate.Height = 32;
            dataGridView.RowTemplate.ReadOnly = true;
            dataGridView.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dataGridView.StandardTab = true;
            dataGridView.CellMouseDoubleClick += dataGridView_CellMouseDoubleClick;
            dataGridView.ColumnHeaderMouseClick += dataGridView_ColumnHeaderMouseClick;
            dataGridView.SelectionChanged += dataGridView_SelectionChanged;
            dataGridView.MouseDown += dataGridView_MouseDown;
            resources.ApplyResources(RESCODE, "RESCODE");
            RESCODE.Name = "RESCODE";
            RESCODE.ReadOnly = true;
            resources.ApplyResources(Image, "Image");
            Image.Name = "Image";
            Image.ReadOnly = true;
            Image.Resizable = DataGridViewTriState.False;
            resources.ApplyResources(Column1, "Column1");
            Column1.Name = "Column1";
            Column1.ReadOnly = true;
            Column1.TextImageRelation = TextImageRelation.ImageBeforeText;
            resources.ApplyResources(Column2, "Column2");
            Column2.Name = "Column2";
            Column2.ReadOnly = true;
            resources.ApplyResources(Column3, "Column3");
            Column3.Name = "Column3";
            Column3.ReadOnly = true;
            resources.ApplyResources(Column4, "Column4");
            Column4.Name = "Column4";
            Column4.ReadOnly = true;
            resources.ApplyResources(Column5, "Column5");
            Column5.Name = "Column5";
            Column5.ReadOnly = true;
            resources.ApplyResources(btnExplanation, "btnExplanation");
            btnExplanation.BackColor = SystemColors.Control;
            btnExplanation.Name = "btnExplanation";
            btnExplanation.UseVisualStyleBackColor = true;
            btnExplanation.Click += btnExplanation_Click;
            resources.ApplyResources(ngLabel6, "ngLabel6");
            ngLabel6.BackColor = Color.Transparent;
            ngLabel6.ForeColor = Color.White;
            ngLabel6.Name = "ngLabel6";
            resources.ApplyResources(labelLastUploadDate, "labelLastUploadDate");
            labelLastUploadDate.BackColor = Color.Transparent;
            labelLastUploadDate.ForeColor = Color.White;
            labelLastUploadDate.Name = "labelLastUploadDate";
            resources.ApplyResources(ngLinkLabel, "ngLinkLabel");
            ngLinkLabel.BackColor = Color.Transparent;
            ngLinkLabel.Name = "ngLinkLabel";
            ngLinkLabel.TabStop = true;
            ngLinkLabel.LinkClicked += ngLinkLabel_LinkClicked;
            resources.ApplyResources(btnModelSetting, "btnModelSetting");
            btnModelSetting.BackColor = SystemColors.Control;
            btnModelSetting.Name = "btnModelSetting";
            btnModelSetting.UseVisualStyleBackColor = true;
            btnModelSetting.Click += btnModelSetting_Click;
            resources.ApplyResources(labelStartCheckDate, "labelStartCheckDate");
            labelStartCheckDate.BackColor = Color.Transparent;
            labelStartCheckDate.ForeColor = Color.White;
            labelStartCheckDate.Name = "labelStartCheckDate";
            resources.ApplyResources(ngLabel8, "ngLabel8");
            ngLabel8.BackColor = Color.Transparent;
            ngLabel8.ForeColor = Color.White;
            ngLabel8.Name = "ngLabel8";
            imageListDetail.ImageStream = (ImageListStreamer)resources.GetObject("imageListDetail.ImageStream");
            imageListDetail.TransparentColor = Color.Transparent;
            imageListDetail.Images.SetKeyName(0, "");
            imageListDetail.Images.SetKeyName(1, "");
            imageListDetail.Images.SetKeyName(2, "");
            imageListDetail.Images.SetKeyName(3, "");
            AcceptButton = btnClose;
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            BackgroundImage = Functional.SecurityCheck.Properties.Resources.OK;
            CancelButton = btnClose;
            Controls.Add(dataGridView);
            Controls.Add(ngLinkLabel);
            Controls.Add(labelLastUploadDate);
            Controls.Add(btnExplanation);
            Controls.Add(labelPolicyName);
            Controls.Add(ngLabel6);
            Controls.Add(labelStartCheckDate);
            Controls.Add(btnModelSetting);
            Controls.Add(labelUserName);
            Controls.Add(labelLastCheckDate);
            Controls.Add(labelPolicyVersion);
            Controls.Add(labelAssetNo);
            Controls.Add(ngLabel5);
            Controls.Add(ngLabel8);
            Controls.Add(label1);
            Controls.Add(label2);
            Controls.Add(btnExecute);
            Controls.Add(btnDetail);
            Controls.Add(btnClose);
            Controls.Add(ngLabel3);
            Controls.Add(ngLabel2);
            Controls.Add(ngLabel1);
            Controls.Add(btnScheduleSetting);
            Controls.Add(ngLabel4);
            Name = "SecCheckConfirmDialog";
            FormClosing += SecCheckConfirmDialog_FormClosing;
            Load += SecCheckConfirmDialog_Load;
            ((ISupportInitialize)dataGridView).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
