/*
 * Shows the details of an exception and its inner-exception chain in a read-only, two-column grid,
 * along with a link that opens a crash log file in Notepad. The static constructor registers each
 * localized text with NcFixedMessage before any instance exists. The instance constructor builds
 * the controls and then replaces their text with those messages. On Load, the title, the link text
 * and the grid are filled in, with CreateDataGridView calling AddRowToDataGridView once per row. A
 * context menu attached to every cell copies the selected cell's text to the clipboard.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Net.Sockets;
using System.Drawing;
using System.ComponentModel;
using Melvato.Util;

namespace Melvato.Common
{
    /// <summary>
    /// 異常が発生した場合にエラーダイアログの「詳細...」ボタンから起動されるダイアログ。
    /// </summary>
    public class DetailDlg : Form
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.LinkLabel linkClashLog;
        private System.Windows.Forms.Label labelDescription;
        private System.Windows.Forms.DataGridView dataGridView;
        /// <summary>
        /// Root of the chain that CreateDataGridView walks through InnerException; if it is null,
        /// the grid stays empty.
        /// </summary>
        private Exception exceptionData;
        /// <summary>
        /// Used both as the visible link text and as the argument passed to Notepad, so it should
        /// be a path Notepad can open.
        /// </summary>
        private string clashLogPath;
        private System.Windows.Forms.ContextMenuStrip menuCell;
        private System.Windows.Forms.ToolStripMenuItem menuCopyToClipboard;
        private System.Windows.Forms.Label labelApology;
        private System.Windows.Forms.DataGridViewTextBoxColumn itemName;
        private System.Windows.Forms.DataGridViewTextBoxColumn value;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="exceptionData">
        /// 異常データ
        /// </param>
        /// <param name="clashLogPath">
        /// ダンプのファイルパス
        /// </param>
        public DetailDlg(Exception exceptionData, string clashLogPath)
        {
            // Both values are only stored here and are not read until the Load event, so the grid
            // is built once, when the form is first shown.
            this.exceptionData = exceptionData;
            this.clashLogPath = clashLogPath;
            InitializeComponent();

            // Runs after InitializeComponent because the controls must exist first; these texts
            // override whatever ApplyResources set from the form's resources.
            btnClose.Text = NcFixedMessage.GetMessage("DetailDlg-BtnClose");
            labelDescription.Text = NcFixedMessage.GetMessage("DetailDlg-LabelDescription");
            itemName.HeaderText = NcFixedMessage.GetMessage("DetailDlg-ItemName");
            value.HeaderText = NcFixedMessage.GetMessage("DetailDlg-Value");
            menuCopyToClipboard.Text = NcFixedMessage.GetMessage("DetailDlg-CopyToClipboard");
            labelApology.Text = NcFixedMessage.GetMessage("DetailDlg-LabelApology");
        }

        /// <summary>
        /// The static constructor runs before the first instance is created, so every key used by
        /// the instance constructor and by Load is already registered. Each key gets four localized
        /// strings.
        /// </summary>
        static DetailDlg()
        {
            // The {0} placeholder is filled with the executable's file name in DetailDlg_Load.
            NcFixedMessage.AddMessage("DetailDlg-ErrDetail"
                    , "アプリケーションエラー ({0}) - 詳細"
                    , "Application error ({0}) - details"
                    , "應用錯誤 ({0}) - 詳情"
                    , "应用程序错误 ({0}) - 详细内容");
            NcFixedMessage.AddMessage("DetailDlg-ExceptionName"
                    , "例外名"
                    , "Exception name"
                    , "例外名稱"
                    , "例外名称");
            NcFixedMessage.AddMessage("DetailDlg-ErrContent"
                    , "エラー内容"
                    , "Error description"
                    , "錯誤內容"
                    , "错误内容");
            NcFixedMessage.AddMessage("DetailDlg-Module"
                    , "エラー発生モジュール"
                    , "Faulting module"
                    , "錯誤發生模組"
                    , "错误发生模块");
            NcFixedMessage.AddMessage("DetailDlg-AdditionalInfo"
                    , "追加のユーザ定義情報"
                    , "Additional user-defined information"
                    , "新增的用戶定義資訊"
                    , "追加用户定义信息");
            NcFixedMessage.AddMessage("DetailDlg-Link"
                    , "ヘルプファイルへのリンク"
                    , "Link to the help file"
                    , "链接到帮助文件"
                    , "链接到帮助文件");
            NcFixedMessage.AddMessage("DetailDlg-HRESULT"
                    , "エラーのHRESULT値"
                    , "HRESULT value of error"
                    , "錯誤的HRESULT值"
                    , "错误的HRESULT值");
            NcFixedMessage.AddMessage("DetailDlg-ErrCode"
                    , "Win32エラーコード"
                    , "Win32 error code"
                    , "Win32錯誤代碼"
                    , "Win32错误代码");
            NcFixedMessage.AddMessage("DetailDlg-SocketErrCode"
                    , "SocketExceptionのエラーコード"
                    , "SocketException error code"
                    , "SocketException的錯誤代碼"
                    , "SocketException的错误代码");
            NcFixedMessage.AddMessage("DetailDlg-BtnClose"
                    , "閉じる"
                    , "Close"
                    , "關閉"
                    , "关闭");
            NcFixedMessage.AddMessage("DetailDlg-LabelDescription"
                    , "問題が改善しない場合、以下の場所にあるファイルをサポートセンターまでご送付ください。"
                    , "If problem is not resolved, send files under following location to support center. "
                    , "如果問題沒有改善，請將以下位置的檔案發送至支持中心。"
                    , "若问题不改善，请将以下路径的文件发送到支持中心。");
            NcFixedMessage.AddMessage("DetailDlg-ItemName"
                    , "項目名"
                    , "Item name"
                    , "項目名"
                    , "项目名称");
            NcFixedMessage.AddMessage("DetailDlg-Value"
                    , "値"
                    , "Value"
                    , "值"
                    , "值");
            NcFixedMessage.AddMessage("DetailDlg-CopyToClipboard"
                    , "クリップボードにコピー"
                    , "Copy to clipboard"
                    , "复制到剪贴板"
                    , "复制到剪贴板");
            NcFixedMessage.AddMessage("DetailDlg-LabelApology"
                    , "ご迷惑をおかけして申し訳ございません。"
                    , "Sorry for the inconvenience. "
                    , "給您帶來不便，十分抱歉。"
                    , "给您添麻烦了，非常抱歉。");
        }

        /// <summary>
        /// 閉じるボタンのイベントハンドラ。
        /// </summary>
        private void btnClose_Click(object sender, System.EventArgs e)
        {
            // btnClose is also the form's CancelButton with DialogResult.Cancel, so pressing
            // Escape closes the dialog in the same way.
            Close();
        }

        /// <summary>
        /// ダイアログがロードされるときのイベントハンドラ。
        /// </summary>
        private void DetailDlg_Load(object sender, EventArgs e)
        {
            // For example, an executable at C:\app\Foo.exe gives the English title "Application
            // error (Foo.exe) - details".
            this.Text = NcFixedMessage.GetMessage("DetailDlg-ErrDetail", System.IO.Path.GetFileName(Application.ExecutablePath));
            this.linkClashLog.Text = this.clashLogPath;
            CreateDataGridView();
        }

        /// <summary>
        /// ダンプファイルのリンクがクリックされたときのイベントハンドラ。
        /// </summary>
        /// <param name="sender">イベントのトリガーとなった要素</param>
        /// <param name="e">イベント引数</param>
        private void linkClashLog_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // ダンプファイルをメモ帳で開く。
            System.Diagnostics.Process.Start("notepad.exe", this.clashLogPath);
        }

        // 1行追加
        private void AddRowToDataGridView(string itemName, string value)
        {
            // Adds one row to the grid, with the item label in column 0 and its value in column 1.
            System.Windows.Forms.DataGridViewRow row = new System.Windows.Forms.DataGridViewRow();

            // CreateCells makes cells that match the grid's two columns, so indexes 0 and 1 are
            // the item-name and value columns.
            row.CreateCells(this.dataGridView);

            row.Cells[0].Value = itemName;
            row.Cells[1].Value = value;
            // The menu is attached to each cell, not to the grid, so the copy command only appears
            // when a row cell is right-clicked.
            row.Cells[0].ContextMenuStrip = this.menuCell;
            row.Cells[1].ContextMenuStrip = this.menuCell;
            // A case-insensitive match with the localized exception-name label turns the first row
            // of each exception's block pink, which visually separates chained exceptions. Data
            // keys never match, because they are prefixed with two spaces.
            if (String.Compare(itemName, NcFixedMessage.GetMessage("DetailDlg-ExceptionName"), true) == 0)
            {
                row.Cells[0].Style.BackColor = Color.Pink;
                row.Cells[1].Style.BackColor = Color.Pink;
            }
            this.dataGridView.Rows.Add(row);
        }

        // 表を作る。
        private void CreateDataGridView()
        {
            // The outer exception is listed first, then each inner exception in turn. For example,
            // a wrapper exception with one inner exception produces two blocks, each starting with
            // a pink row.
            for (Exception exception = this.exceptionData; exception != null
                    ; exception = exception.InnerException)
            {
                AddRowToDataGridView(NcFixedMessage.GetMessage("DetailDlg-ExceptionName"), StringUtil.GetClassName(exception));
                // The message goes through ReplaceMessageIdToMessageIfPossible before it is shown.
                string message = ExceptionHandlerUtil.ReplaceMessageIdToMessageIfPossible(exception.Message);
                AddRowToDataGridView(NcFixedMessage.GetMessage("DetailDlg-ErrContent"), message);
                // Source can be null; in that case the value cell is left without a value.
                AddRowToDataGridView(NcFixedMessage.GetMessage("DetailDlg-Module"), exception.Source);
                if (exception.Data != null)
                {
                    // A heading row is added only when Data has entries, so an empty dictionary
                    // adds no rows.
                    if (exception.Data.Keys.Count > 0)
                    {
                        AddRowToDataGridView(NcFixedMessage.GetMessage("DetailDlg-AdditionalInfo"), string.Empty);
                    }
                    foreach (DictionaryEntry entry in exception.Data)
                    {
                        // Keys are indented with two spaces to show they belong under the heading,
                        // and null values are shown as empty text.
                        AddRowToDataGridView("  " +entry.Key.ToString(), entry.Value == null ? string.Empty : entry.Value.ToString());
                    }
                }
                // This row is skipped when HelpLink is null or empty.
                if (!string.IsNullOrEmpty(exception.HelpLink))
                {
                    AddRowToDataGridView(NcFixedMessage.GetMessage("DetailDlg-Link"), exception.HelpLink);
                }
                // SocketException derives from Win32Exception, so a socket error passes this test
                // and also the nested one, adding three code rows in all.
                if (exception is Win32Exception)
                {
                    Win32Exception win32Exception = (Win32Exception)exception;
                    // ErrorCode is the HRESULT and NativeErrorCode is the Win32 code; both are
                    // shown as decimal numbers.
                    AddRowToDataGridView(NcFixedMessage.GetMessage("DetailDlg-HRESULT"), win32Exception.ErrorCode.ToString());
                    AddRowToDataGridView(NcFixedMessage.GetMessage("DetailDlg-ErrCode"), win32Exception.NativeErrorCode.ToString());
                    if (win32Exception is SocketException)
                    {
                        SocketException socketException = (SocketException)win32Exception;
                        // SocketErrorCode is an enum, so it is shown by its member name rather
                        // than a number.
                        AddRowToDataGridView(NcFixedMessage.GetMessage("DetailDlg-SocketErrCode"), socketException.SocketErrorCode.ToString());
                    }
                }
            }
        }

        // クリップボードにコピーする。
        private void menuCopyToClipboard_Click(object sender, System.EventArgs e)
        {
            // MultiSelect is false, so at most one cell is selected. If there were more, each
            // non-empty cell would overwrite the clipboard and only the last one would remain.
            foreach (System.Windows.Forms.DataGridViewCell cell in this.dataGridView.SelectedCells)
            {
                string text = cell.Value == null ? string.Empty : cell.Value.ToString();
                // Empty text is skipped because Clipboard.SetText throws on a null or empty
                // string.
                if (text.Length > 0)
                {
                    System.Windows.Forms.Clipboard.SetText(text);
                }
            }
        }

        /// <summary>
        /// 使用されているすべてのリソースをクリーンアップします。
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposing components also disposes menuCell, because it was created with this
            // container.
            if (disposing)
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows フォーム デザイナで生成されたコード 
        /// <summary>
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DetailDlg));
            this.btnClose = new System.Windows.Forms.Button();
            this.linkClashLog = new System.Windows.Forms.LinkLabel();
            this.labelDescription = new System.Windows.Forms.Label();
            this.dataGridView = new System.Windows.Forms.DataGridView();
            this.menuCell = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.menuCopyToClipboard = new System.Windows.Forms.ToolStripMenuItem();
            this.labelApology = new System.Windows.Forms.Label();
            this.itemName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.value = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).BeginInit();
            this.menuCell.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnClose
            // 
            this.btnClose.AccessibleDescription = null;
            this.btnClose.AccessibleName = null;
            resources.ApplyResources(this.btnClose, "btnClose");
            this.btnClose.BackgroundImage = null;
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnClose.Font = null;
            this.btnClose.Name = "btnClose";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // linkClashLog
            // 
            this.linkClashLog.AccessibleDescription = null;
            this.linkClashLog.AccessibleName = null;
            resources.ApplyResources(this.linkClashLog, "linkClashLog");
            this.linkClashLog.Font = null;
            this.linkClashLog.Name = "linkClashLog";
            this.linkClashLog.TabStop = true;
            this.linkClashLog.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkClashLog_LinkClicked);
            // 
            // labelDescription
            // 
            this.labelDescription.AccessibleDescription = null;
            this.labelDescription.AccessibleName = null;
            resources.ApplyResources(this.labelDescription, "labelDescription");
            this.labelDescription.Font = null;
            this.labelDescription.Name = "labelDescription";
            // 
            // dataGridView
            // 
            this.dataGridView.AccessibleDescription = null;
            this.dataGridView.AccessibleName = null;
            this.dataGridView.AllowUserToAddRows = false;
            this.dataGridView.AllowUserToDeleteRows = false;
            resources.ApplyResources(this.dataGridView, "dataGridView");
            this.dataGridView.BackgroundImage = null;
            this.dataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.itemName,
            this.value});
            this.dataGridView.Font = null;
            this.dataGridView.MultiSelect = false;
            this.dataGridView.Name = "dataGridView";
            this.dataGridView.ReadOnly = true;
            this.dataGridView.RowHeadersVisible = false;
            this.dataGridView.RowTemplate.Height = 21;
            // 
            // menuCell
            // 
            this.menuCell.AccessibleDescription = null;
            this.menuCell.AccessibleName = null;
            resources.ApplyResources(this.menuCell, "menuCell");
            this.menuCell.BackgroundImage = null;
            this.menuCell.Font = null;
            this.menuCell.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuCopyToClipboard});
            this.menuCell.Name = "menuCell";
            // 
            // menuCopyToClipboard
            // 
            this.menuCopyToClipboard.AccessibleDescription = null;
            this.menuCopyToClipboard.AccessibleName = null;
            resources.ApplyResources(this.menuCopyToClipboard, "menuCopyToClipboard");
            this.menuCopyToClipboard.BackgroundImage = null;
            this.menuCopyToClipboard.Name = "menuCopyToClipboard";
            this.menuCopyToClipboard.ShortcutKeyDisplayString = null;
            this.menuCopyToClipboard.Click += new System.EventHandler(this.menuCopyToClipboard_Click);
            // 
            // labelApology
            // 
            this.labelApology.AccessibleDescription = null;
            this.labelApology.AccessibleName = null;
            resources.ApplyResources(this.labelApology, "labelApology");
            this.labelApology.Font = null;
            this.labelApology.Name = "labelApology";
            // 
            // itemName
            // 
            this.itemName.Frozen = true;
            resources.ApplyResources(this.itemName, "itemName");
            this.itemName.Name = "itemName";
            this.itemName.ReadOnly = true;
            this.itemName.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // value
            // 
            this.value.Frozen = true;
            resources.ApplyResources(this.value, "value");
            this.value.Name = "value";
            this.value.ReadOnly = true;
            this.value.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // DetailDlg
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.CancelButton = this.btnClose;
            this.Controls.Add(this.dataGridView);
            this.Controls.Add(this.labelApology);
            this.Controls.Add(this.labelDescription);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.linkClashLog);
            this.Font = null;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DetailDlg";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.DetailDlg_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).EndInit();
            this.menuCell.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
