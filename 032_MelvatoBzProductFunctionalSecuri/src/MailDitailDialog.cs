using System;
using System.Reflection;
using System.Windows.Forms;
using Melvato.Common;
using Melvato.BzProduct.Functional.SecurityCheck.Common;
using Melvato.BzProduct.Functional.SecurityCheck.Xml.Result;

namespace Melvato.BzProduct.Functional.SecurityCheck
{
    /// <summary>
    /// メールソフト設定の詳細結果画面。
    /// Rows use the check code as ImageIndex into the caller's image list.
    /// </summary>
    public class MailDitailDialog : Form
    {
        public SecItemData SecItem { get; set; }

        public MailDitailDialog(ImageList imageList)
        {
            InitializeComponent();
            this.detailListView.SmallImageList = imageList;
        }

        private void MailDitailDialog_Load(object sender, EventArgs e)
        {
            NcLogger.Trace(MethodBase.GetCurrentMethod(), "MailDitailDialog Load");
            this.detailListView.Items.Clear();
            foreach (var it in this.SecItem.detail.MailSoft.item)
            {
                AddRow(it.productName, it.Name, it.code, it.value.ToString(), it.explanation);
            }
        }

        private void AddRow(string product, string name, int code, string value, string explanation)
        {
            var row = new ListViewItem(product ?? string.Empty, code);
            row.SubItems.Add(name ?? string.Empty);
            row.SubItems.Add(SecCommon.GetRstString(code));
            row.SubItems.Add(value ?? string.Empty);
            row.SubItems.Add(explanation ?? string.Empty);
            this.detailListView.Items.Add(row);
        }

        private System.ComponentModel.IContainer components = null;
        private Melvato.Gui.Part.NgOkButton btnClose;
        private Melvato.Gui.Part.NgListView detailListView;
        private ColumnHeader columnProduct;
        private ColumnHeader columnName;
        private ColumnHeader columnResult;
        private ColumnHeader columnValue;
        private ColumnHeader columnExplanation;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MailDitailDialog));
            this.btnClose = new Melvato.Gui.Part.NgOkButton();
            this.detailListView = new Melvato.Gui.Part.NgListView();
            this.columnProduct = new ColumnHeader();
            this.columnName = new ColumnHeader();
            this.columnResult = new ColumnHeader();
            this.columnValue = new ColumnHeader();
            this.columnExplanation = new ColumnHeader();
            this.SuspendLayout();
            // 
            // btnClose
            // 
            resources.ApplyResources(this.btnClose, "btnClose");
            this.btnClose.DialogResult = DialogResult.OK;
            this.btnClose.Name = "btnClose";
            // 
            // detailListView
            // 
            resources.ApplyResources(this.detailListView, "detailListView");
            this.detailListView.Columns.AddRange(new ColumnHeader[] { this.columnProduct, this.columnName, this.columnResult, this.columnValue, this.columnExplanation });
            this.detailListView.FullRowSelect = true;
            this.detailListView.View = View.Details;
            this.detailListView.Name = "detailListView";
            resources.ApplyResources(this.columnProduct, "columnProduct");
            resources.ApplyResources(this.columnName, "columnName");
            resources.ApplyResources(this.columnResult, "columnResult");
            resources.ApplyResources(this.columnValue, "columnValue");
            resources.ApplyResources(this.columnExplanation, "columnExplanation");
            // 
            // MailDitailDialog
            // 
            this.AcceptButton = this.btnClose;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.detailListView);
            this.Controls.Add(this.btnClose);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MailDitailDialog";
            this.Load += new EventHandler(this.MailDitailDialog_Load);
            this.ResumeLayout(false);
        }
    }
}
