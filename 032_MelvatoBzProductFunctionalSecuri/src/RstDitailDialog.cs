/*
 * Displays the details of one security check result in a list. The caller supplies an ImageList to
 * the constructor and sets Title and SecItem before the form is shown. On Load, Title is matched
 * against several localized titles (through SecCheckConfirmDialog.CheckTitle or NcMessage) and a
 * few fixed English titles, and the first group that matches picks one filler method. Each filler
 * sets the window caption, adds its own column headers, and adds one row per entry from the
 * matching section of SecItem.detail, giving each row an icon index into the caller's image list.
 * A title that matches no group leaves the list empty.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Melvato.Common;
using Melvato.Gui;
using Melvato.BzProduct.Functional.SecurityCheck.Xml.Result;
using Melvato.BzProduct.Functional.SecurityCheck.Xml.Inventry;
using Melvato.BzProduct.Functional.SecurityCheck.Common;

namespace Melvato.BzProduct.Functional.SecurityCheck
{
    public class RstDitailDialog : Form
    {
        //=====================================
        //導出プロパティ
        //=====================================
        private String m_title;
        /// <summary>
        /// Selects which filler Load runs. It must be set before the form loads, because Load reads
        /// it without a null check; a null title that reaches the last branch would throw on
        /// Contains.
        /// </summary>
        public String Title
        {
            get { return m_title; }
            set { m_title = value; }
        }

        /// <summary>
        /// Result data for the selected check. Each filler reads only its own section of detail,
        /// such as RequiredApplication, Password, Wsus or GaibuRenkei.
        /// </summary>
        private SecItemData m_secItem;
        /// <summary>
        /// Must be set before Load. Most fillers read SecItem.detail directly, so the section that
        /// Title selects has to be populated.
        /// </summary>
        public SecItemData SecItem
        {
            get { return m_secItem; }
            set { m_secItem = value; }
        }

        private System.ComponentModel.IContainer components = null;
        private Melvato.Gui.Part.NgOkButton btnClose;
        private Melvato.Gui.Part.NgListView detailListView;

        /// <summary>
        /// The image list is owned by the caller and may be shared between dialogs. It is attached
        /// here, before any rows exist, so that the ImageIndex values set by the fillers resolve
        /// against it.
        /// </summary>
        public RstDitailDialog(ImageList imageList)
        {
            InitializeComponent();
            this.detailListView.SmallImageList = imageList;
        }


        /// <summary>
        /// ロード時処理
        /// </summary>
        private void RstDitailDialog_Load(object sender, EventArgs e)
        {
            MethodBase method = MethodBase.GetCurrentMethod();
            NcLogger.Trace(method, "詳細結果画面（必須・利用禁止ソフト・スクリーンセーバー・WSUS）ロード時処理 開始");

            // ListView.Clear removes columns as well as items. If Load ever runs again, the
            // headers added by a filler start from an empty list instead of piling up.
            this.detailListView.Clear();

            //必須ソフト
            if ((SecCheckConfirmDialog.CheckTitle("SEC-6384", m_title)) ||
                (SecCheckConfirmDialog.CheckTitle("SEC-6385", m_title)) ||
                (SecCheckConfirmDialog.CheckTitle("SEC-6184", m_title)) || 
                (SecCheckConfirmDialog.CheckTitle("SEC-6360", m_title)) ||
                ("Essential software" == m_title) ||
                ("Essential applications" == m_title))
            {
                // 必須ソフトタイトル
                SetRequiredSoftInfo();

            }
            //利用禁止ソフト
            else if ((SecCheckConfirmDialog.CheckTitle("SEC-6386", m_title)) ||
                     (SecCheckConfirmDialog.CheckTitle("SEC-6387", m_title)) ||
                     (SecCheckConfirmDialog.CheckTitle("SEC-6185", m_title)) ||
                     (SecCheckConfirmDialog.CheckTitle("SEC-6361", m_title)) ||
                     ("Prohibited software" == m_title) ||
                     ("Prohibited application" == m_title))
            {
                // 利用禁止ソフトタイトル
                SetProhibitedSoftInfo();

            }
            //スクリーンセーバー
            else if ((SecCheckConfirmDialog.CheckTitle("SEC-6390", m_title)) ||
                     (SecCheckConfirmDialog.CheckTitle("SEC-6176", m_title)) ||
                     ("Screen saver password" == m_title))
            {
                // スクリーンセーバータイトル
                SetScreenPasswordInfo();

            }
            //WSUS
            else if ((SecCheckConfirmDialog.CheckTitle("SEC-6391", m_title)) ||
                     (SecCheckConfirmDialog.CheckTitle("SEC-6180", m_title)) ||
                     ("Microsoft product updates" == m_title))
            {
                // WSUSタイトル
                SetWsusInfo();

            }
            //共有フォルダ
            else if ((SecCheckConfirmDialog.CheckTitle("SEC-6392", m_title)) ||
                     (SecCheckConfirmDialog.CheckTitle("SEC-6182", m_title)) ||
                     ("Shared folder" == m_title))
            {
                // 共有フォルダ
                SetShareFolderInfo();
            }

            else if (m_title.Contains(NcMessage.GetMessage("SEC-6415")))
            {
                // 外部連携プログラム結果
                SetGaibuRenkeiInfo();
            }

            // Runs after whichever branch was taken, including when no title matched and the list
            // stays empty.
            NcLogger.Trace(method, "詳細結果画面（必須・利用禁止ソフト・スクリーンセーバー・WSUS）ロード時処理 終了");
        }

        //**********************************************
        //必須ソフトタイトル
        //**********************************************
        private void SetRequiredSoftInfo()
        {
            // The caption embeds the text of a fixed message key rather than m_title, so all six
            // matching titles produce the same caption.
            String secName = NcMessage.GetMessage("SEC-6184");

            this.Text = NcMessage.GetMessage("SEC-6278", secName);

            ColumnHeader col1 = new ColumnHeader();
            ColumnHeader col2 = new ColumnHeader();
            col1.Text = NcMessage.GetMessage("SEC-6279");
            col1.Width = 150;
            col2.Text = NcMessage.GetMessage("SEC-6280");
            col2.Width = 200;

            ColumnHeader[] colHeader =  { col1, col2 };
            this.detailListView.Columns.AddRange(colHeader);

            // When detail or RequiredApplication is null, the dialog still shows the two headers,
            // but it has no rows and its columns are not auto-resized.
            SecDetailData detailInfo = m_secItem.detail;
            if (detailInfo != null)
            {

                DetailRequiredApplication required = detailInfo.RequiredApplication;
                if (required != null)
                {
                    foreach (DetailRequiredApplicationIns item in required.Application)
                    {
                        // The application title fills the first column, and the install status
                        // text fills the second.
                        ListViewItem li = this.detailListView.Items.Add(item.Title);

                        //ImageIndex
                        li.SubItems.Add(SecCommon.GetInstallStatusString(
                            Int32.Parse(item.Status)));
                        // A valid alarm level is used directly as the icon index. Otherwise the
                        // icon depends on Status: "1" gives index 0, and any other number gives 3
                        // (for example, "2" gives 3). Int32.Parse throws if Status is not numeric.
                        if (item.ValidAlarmLvl)
                        {
                            li.ImageIndex = item.AlarmLevel;
                        }
                        else
                        {
                            if (Int32.Parse(item.Status) == 1)
                            {
                                li.ImageIndex = 0;
                            }
                            else
                            {
                                li.ImageIndex = 3;
                            }
                        }
                    }

                    // Sizing to content replaces the fixed widths of 150 and 200 set above
                    // whenever rows exist.
                    this.detailListView.AutoResizeColumns(ColumnHeaderAutoResizeStyle.ColumnContent);
                }
            }
        }

        //**********************************************
        //利用禁止ソフトタイトル
        //**********************************************
        private void SetProhibitedSoftInfo()
        {
            this.Text = NcMessage.GetMessage("SEC-6281");

            ColumnHeader col1 = new ColumnHeader();
            ColumnHeader col2 = new ColumnHeader();
            // An exact string comparison with one localized title picks the alternate header pair.
            // Every other title that reached this branch gets the default pair.
            if (m_title == NcMessage.GetMessage("SEC-6387"))
            {
                col1.Text = NcMessage.GetMessage("SEC-6282");
                col1.Width = 150;
                col2.Text = NcMessage.GetMessage("SEC-6283");
                col2.Width = 200;

            }
            else
            {
                col1.Text = NcMessage.GetMessage("SEC-6284");
                col1.Width = 150;
                col2.Text = NcMessage.GetMessage("SEC-6285");
                col2.Width = 200;
            }

            ColumnHeader[] colHeader = { col1, col2 };
            this.detailListView.Columns.AddRange(colHeader);

            SecDetailData detailInfo = m_secItem.detail;
            if (detailInfo != null)
            {
                DetailProhibitApplication prohibited = detailInfo.ProhibitApplication;
                if (prohibited != null)
                {
                    foreach (DetailProhibitApplicationIns item in prohibited.Application)
                    {
                        ListViewItem li = this.detailListView.Items.Add(item.Title);

                        li.SubItems.Add(item.FileName);
                        // Prohibited entries always use icon 3, whatever their data holds.
                        li.ImageIndex = 3;
                    }

                    this.detailListView.AutoResizeColumns(ColumnHeaderAutoResizeStyle.ColumnContent);
                }
            }
        }

        //**********************************************
        //スクリーンセーバー
        //**********************************************
        private void SetScreenPasswordInfo()
        {
            this.Text = NcMessage.GetMessage("SEC-6286");

            ColumnHeader col1 = new ColumnHeader();
            ColumnHeader col2 = new ColumnHeader();
            ColumnHeader col3 = new ColumnHeader();
            ColumnHeader col4 = new ColumnHeader();
            col1.Text = NcMessage.GetMessage("SEC-6280");
            col1.Width = 60;
            col2.Text = NcMessage.GetMessage("SEC-6287");
            col2.Width = 330;
            col3.Text = NcMessage.GetMessage("SEC-6288");
            col3.Width = 100;
            col4.Text = NcMessage.GetMessage("SEC-6289");
            col4.Width = 100;

            ColumnHeader[] colHeader = { col1, col2, col3};
            this.detailListView.Columns.AddRange(colHeader);


            DetailPassword password = m_secItem.detail.Password;
            if (password != null)
            {
                DetailPWScreenSaver screenSaver = password.ScreenSaver;
                if (screenSaver != null)
                {
                    // Each screen saver item becomes one row, and its code is turned into result
                    // text for the first column.
                    foreach (DetailPWScreenSaverItem item in screenSaver.item)
                    {
                        //ImageIndex
                        ListViewItem li = this.detailListView.Items.Add(SecCommon.GetRstString(item.code));
                        li.SubItems.Add(item.explanation);
                        li.SubItems.Add(item.information);
                        li.SubItems.Add(item.policy);         
                        // Code 99 is the undeterminable case and is shown with icon 3. Any other
                        // code is used directly as the icon index, so codes must stay within the
                        // range of the image list.
                        if (item.code == 99)
                        {
                            //判定不能の場合
                            li.ImageIndex = 3;
                        }
                        else
                        {
                            li.ImageIndex = item.code;
                        }
                    }

                    this.detailListView.AutoResizeColumns(ColumnHeaderAutoResizeStyle.ColumnContent);

                    //結果列の幅
                    if (this.detailListView.Columns[2].Width < 100)
                    {
                        // Auto-sizing can make the third column narrower than its header. This
                        // step restores a minimum width of 100 pixels.
                        this.detailListView.Columns[2].Width = 100;
                    }
                }
            }
        }

        //**********************************************
        //WSUS
        //**********************************************
        private void SetWsusInfo()
        {
            this.Text = NcMessage.GetMessage("SEC-6290");

            ColumnHeader col1 = new ColumnHeader();
            ColumnHeader col2 = new ColumnHeader();
            ColumnHeader col3 = new ColumnHeader();
            ColumnHeader col4 = new ColumnHeader();
            col1.Text = NcMessage.GetMessage("SEC-6291");
            col1.Width = 80;
            col2.Text = NcMessage.GetMessage("SEC-6292");
            col2.Width = 200;
            col3.Text = NcMessage.GetMessage("SEC-6293");
            col3.Width = 80;
            col4.Text = NcMessage.GetMessage("SEC-6294");
            col4.Width = 100;

            ColumnHeader[] colHeader = { col1, col2, col3, col4 };          
            this.detailListView.Columns.AddRange(colHeader);


            DetailWsus wsus = m_secItem.detail.Wsus;
            if (wsus != null)
            {
                // Each WSUS patch becomes one row, keyed by its KB article id. The severity value
                // is turned into text and the KB title goes last.
                foreach (PatchInfo item in wsus.PatchInfo)
                {
                    ListViewItem li = this.detailListView.Items.Add(item.kb_article_id);
                    li.SubItems.Add(item.category);
                    li.SubItems.Add(SecCommon.GetMSSeverityString(item.msrc_severity));
                    li.SubItems.Add(item.kb_title);
                    // Patch rows always use icon 3.
                    li.ImageIndex = 3;
                }

                this.detailListView.AutoResizeColumns(ColumnHeaderAutoResizeStyle.ColumnContent);
            }
        }

        //**********************************************
        //共有フォルダ
        //**********************************************
        private void SetShareFolderInfo()
        {
            this.Text = NcMessage.GetMessage("SEC-6295");

            ColumnHeader col1 = new ColumnHeader();
            ColumnHeader col2 = new ColumnHeader();
            ColumnHeader col3 = new ColumnHeader();
            col1.Text = NcMessage.GetMessage("SEC-6296");
            col1.Width = 60;
            col2.Text = NcMessage.GetMessage("SEC-6297");
            col2.Width = 330;
            col3.Text = NcMessage.GetMessage("SEC-6298");
            col3.Width = 100;

            ColumnHeader[] colHeader = { col1, col2, col3 };
            this.detailListView.Columns.AddRange(colHeader);


            DetailShareFolder shareFolder = m_secItem.detail.ShareFolder;
            if (shareFolder != null)
            {
                // A null settings list leaves only the three headers, and the columns keep their
                // fixed widths.
                List<ShereFolderSetting> list = shareFolder.ShareFolderSetting;
                if (list != null)
                {
                    foreach (ShereFolderSetting item in list)
                    {
                        ListViewItem li = this.detailListView.Items.Add(item.ShareName);
                        li.SubItems.Add(item.FolderName);
                        li.SubItems.Add(item.UserName);

                        // Shared folder rows always use icon 3.
                        li.ImageIndex = 3;
                    }

                    this.detailListView.AutoResizeColumns(ColumnHeaderAutoResizeStyle.ColumnContent);
                }
            }
        }

         /// <summary>
        /// 外部連携プログラム実行確認ディテール情報を作成
        /// </summary>
        private void SetGaibuRenkeiInfo()
        {
            // Unlike the other fillers, the caption is built from the item's own title_name.
            this.Text = NcMessage.GetMessage("SEC-6278", m_secItem.title_name);
            // When any information_list entries exist, the column layout depends on the data, so
            // building is handed off completely. The return stops the fixed headers below from
            // being added as well.
            if (m_secItem.detail.GaibuRenkei.information_list.Count > 0)
            {
                SetGaibuRenkeiInfoForInformationList();
                return;
            }

            ColumnHeader col1 = new ColumnHeader();
            ColumnHeader col2 = new ColumnHeader();
            ColumnHeader col3 = new ColumnHeader();
            ColumnHeader col4 = new ColumnHeader();
            col1.Text = NcMessage.GetMessage("SEC-6280");       //判定
            col1.Width = 60;
            col2.Text = NcMessage.GetMessage("SEC-6287");       //説明
            col2.Width = 330;
            col3.Text = NcMessage.GetMessage("SEC-6417");       //結果
            col3.Width = 100;
            col4.Text = "";      // 項目4
            col4.Width = 10;

            ColumnHeader[] colHeader = { col1, col2, col3 };
            this.detailListView.Columns.AddRange(colHeader);


            DetailGaibuProgramRenkei gaibuRenkei = m_secItem.detail.GaibuRenkei;
            if (gaibuRenkei != null)
            {
                // Each item becomes one row with result text, explanation and information. The
                // icon rule is the same as for the screen saver rows.
                foreach (DetailGaibuRenkeiItem item in gaibuRenkei.item)
                {
                    //ImageIndex
                    ListViewItem li = this.detailListView.Items.Add(SecCommon.GetRstString(item.code));
                    li.SubItems.Add(item.explanation);
                    li.SubItems.Add(item.information);
                    if (item.code == 99)
                    {
                        //判定不能の場合
                        li.ImageIndex = 3;
                    }
                    else
                    {
                        // Any code other than 99 is used as the icon index as it stands.
                        li.ImageIndex = item.code;
                    }
                }
                 // Runs only when GaibuRenkei is present, so a missing section leaves the fixed
                 // widths in place.
                 this.detailListView.AutoResizeColumns(ColumnHeaderAutoResizeStyle.ColumnContent);
            }
        }

        /// <summary>
        /// 外部連携プログラム実行確認ディテール情報(information_list有)を作成
        /// </summary>
        private void SetGaibuRenkeiInfoForInformationList()
        {
            // This is the fallback header text, used when an information entry has an empty
            // remark.
            String informationTitle = NcMessage.GetMessage("SEC-6417"); //結果情報
            DetailGaibuProgramRenkei gaibuRenkei = m_secItem.detail.GaibuRenkei;

            //ヘッダを作成
            ColumnHeader col1 = new ColumnHeader();
            ColumnHeader col2 = new ColumnHeader();
            col1.Text = NcMessage.GetMessage("SEC-6280");       //判定
            col1.Width = 60;
            col2.Text = NcMessage.GetMessage("SEC-6287");       //説明
            col2.Width = 330;

            ColumnHeader[] colHeader = { col1, col2 };
            this.detailListView.Columns.AddRange(colHeader);

            // Holds the information numbers in header order. Column N+2 of every row corresponds
            // to entry N in this list, which keeps the cells aligned with the dynamic headers.
            List<int> renkeiDetailList = new List<int>();

            foreach (GaibuRenkeiInformation item in gaibuRenkei.information_list)
            {
                //ヘッダの残りを追加
                ColumnHeader headerItem = new ColumnHeader();
                // A non-empty remark becomes the header of the column. An empty remark falls back
                // to the generic result title.
                headerItem.Text = item.remark.Length > 0 ? item.remark : informationTitle;
                headerItem.Width = 100;        //結果
                this.detailListView.Columns.Add(headerItem);

                renkeiDetailList.Add(item.number);
            }

            if (gaibuRenkei != null)
            {
                foreach (DetailGaibuRenkeiItem item in gaibuRenkei.item)
                {
                    //ImageIndex
                    ListViewItem itemInfo = this.detailListView.Items.Add(SecCommon.GetRstString(item.code));
                    itemInfo.SubItems.Add(item.explanation);
                    //結果情報取得
                    foreach (int detailItem in renkeiDetailList)
                    {
                        bool isInfo = false;
                        // Looks up the row's own information entry with the same number and puts
                        // its remark in the cell. If an item lists a number twice, only the first
                        // match is used.
                        foreach (GaibuRenkeiInformation detailNum in item.information_list)
                        {
                            if (detailItem == detailNum.number)
                            {
                                itemInfo.SubItems.Add(detailNum.remark);
                                isInfo = true;
                                break;
                            }
                        }
                        // A row with no entry for this number gets an empty cell. Without it,
                        // later values would shift left; for example, with header numbers [1, 3]
                        // and a row holding only number 3, the cells read "" and then the remark
                        // for 3.
                        if (!isInfo)
                        {
                            itemInfo.SubItems.Add("");
                        }
                    }
                    // The icon rule is the same as elsewhere: 99 maps to icon 3, and any other
                    // code is used directly as the index.
                    if (item.code == 99)
                    {
                        //判定不能の場合
                        itemInfo.ImageIndex = 3;
                    }
                    else
                    {
                        itemInfo.ImageIndex = item.code;
                    }
                }
                // Sizes every column, including the added result columns, to fit its content.
                this.detailListView.AutoResizeColumns(ColumnHeaderAutoResizeStyle.ColumnContent);
            }
        }

        /// <summary>
        /// Closes the form. Because the button's DialogResult is Cancel, a caller using ShowDialog
        /// receives Cancel.
        /// </summary>
        private void btnClose_Click(object sender, System.EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Disposes the designer container when it exists, then lets the base form release its
        /// controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: sizes, positions and texts come from the form's resources. The list
        /// uses Details view and full-row selection so that the columns added by the fillers are
        /// visible. Setting the close button as both AcceptButton and CancelButton lets Enter and
        /// Esc close the dialog. Load is wired here, so the fillers run when the form is first
        /// shown.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RstDitailDialog));
            this.detailListView = new Melvato.Gui.Part.NgListView();
            this.btnClose = new Melvato.Gui.Part.NgOkButton();
            this.SuspendLayout();
            // 
            // detailListView
            // 
            this.detailListView.AccessibleDescription = null;
            this.detailListView.AccessibleName = null;
            resources.ApplyResources(this.detailListView, "detailListView");
            this.detailListView.BackgroundImage = null;
            this.detailListView.Font = null;
            this.detailListView.FullRowSelect = true;
            this.detailListView.Name = "detailListView";
            this.detailListView.UseCompatibleStateImageBehavior = false;
            this.detailListView.View = System.Windows.Forms.View.Details;
            // 
            // btnClose
            // 
            this.btnClose.AccessibleDescription = null;
            this.btnClose.AccessibleName = null;
            resources.ApplyResources(this.btnClose, "btnClose");
            this.btnClose.BackColor = System.Drawing.SystemColors.Control;
            this.btnClose.BackgroundImage = null;
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnClose.Font = null;
            this.btnClose.Name = "btnClose";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // RstDitailDialog
            // 
            this.AcceptButton = this.btnClose;
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.CancelButton = this.btnClose;
            this.Controls.Add(this.detailListView);
            this.Controls.Add(this.btnClose);
            this.Font = null;
            this.Icon = null;
            this.MinimizeBox = false;
            this.Name = "RstDitailDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.RstDitailDialog_Load);
            this.ResumeLayout(false);
        }
    }
}
