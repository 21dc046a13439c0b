using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Melvato.BzProduct.Functional.SecurityCheck.Offline.Xml;
using Melvato.Common;
using Melvato.Gui.Dialog;
using Melvato.Gui.Part;
using Melvato.Util;

namespace Melvato.BzProduct.Functional.SecurityCheck.Offline
{
    /// <summary>
    /// 診断結果送信Dialogクラス。
    /// 検査済みのマシンを一覧し、チェックしたマシンの診断結果を BzSecUpload.exe でサーバーへ送信する。
    /// </summary>
    public class UploadResultDialog : Form
    {
        /// <summary>送信対象フォルダのリストファイル(UTF-16、1行1フォルダ)</summary>
        private const string UPLOAD_TARGET_FILE = "UploadTarget.txt";
        /// <summary>BzSecUpload.exe がリストファイルの横に書く結果ファイル</summary>
        private const string UPLOAD_RESULT_FILE = "UploadResultFile.tmp";
        /// <summary>送信プログラム</summary>
        private const string UPLOAD_PROGRAM = "BzSecUpload.exe";

        private LansaTraXml configXml;
        private ComponentResourceManager resources;

        private IContainer components;
        private NgLabel lblTop;
        private NgDataGridView dataGridView;
        private NgButton btnUpload;
        private NgCancelButton btnClose;

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        /// <param name="configXml">オフライン実行設定ファイルクラス</param>
        public UploadResultDialog(LansaTraXml configXml)
        {
            InitializeComponent();
            this.configXml = configXml;
            dataGridView.AllowUserToAddRows = false;
            dataGridView.AllowUserToDeleteRows = false;
            dataGridView.RowHeadersVisible = false;
            dataGridView.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dataGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            LansaTraUtil.InitializeDataGridView(dataGridView, true, configXml.OfflineTarget, configXml.UseFunctional.Virtual);
            LansaTraUtil.AppendMachineDataToDataGridView(dataGridView, configXml, true);
        }

        /// <summary>
        /// チェックされた行の診断結果フォルダを集める。
        /// </summary>
        /// <returns>送信対象フォルダ</returns>
        private List<string> GetCheckedResultFolders()
        {
            List<string> folders = new List<string>();
            foreach (DataGridViewRow row in dataGridView.Rows)
            {
                if (!true.Equals(row.Cells[LansaTraUtil.COLUMN_CHECK].Value))
                {
                    continue;
                }
                string mcid = Convert.ToString(row.Cells[LansaTraUtil.COLUMN_MCID].Value);
                string assetNo = Convert.ToString(row.Cells[LansaTraUtil.COLUMN_ASSETNO].Value);
                folders.AddRange(LansaTraUtil.GetResultFilePath(mcid, assetNo, false));
            }
            return folders;
        }

        /// <summary>
        /// 送信クリックイベント。
        /// </summary>
        private void btnUpload_Click(object sender, EventArgs e)
        {
            MethodBase method = MethodBase.GetCurrentMethod();
            dataGridView.EndEdit();

            List<string> folders = GetCheckedResultFolders();
            if (folders.Count == 0)
            {
                NgMessageBox.ShowErrorMessage(resources.GetString("msgNoTarget"), Text);
                return;
            }

            // 送信対象リストを作業フォルダに書き、BzSecUpload.exe に渡す
            string workPath = LansaTraUtil.GetOfflineTempPath();
            string targetFile = FileUtil.JoinPathName(workPath, UPLOAD_TARGET_FILE);
            string resultFile = FileUtil.JoinPathName(workPath, UPLOAD_RESULT_FILE);
            // BzSecUpload splits the list's path and each folder in it at backslashes (as BzSecClient writes them)
            FileUtil.CreateFile(targetFile, string.Join("\r\n", folders.ToArray()).Replace(Path.DirectorySeparatorChar, '\\') + "\r\n", Encoding.Unicode);
            if (FileUtil.ExistFile(resultFile))
            {
                FileUtil.DeleteFile(resultFile);
            }

            string programFile = FileUtil.JoinPathName(LansaTraUtil.GetCurrentProcessPath(), UPLOAD_PROGRAM);
            int ret;
            NgDuringProcessing.Start(Text, resources.GetString("msgUploading"), this);
            try
            {
                ret = ProcessUtil.RunConsoleProgram(programFile, string.Format("/target \"{0}\"", targetFile.Replace(Path.DirectorySeparatorChar, '\\')), true);
            }
            finally
            {
                NgDuringProcessing.Stop();
            }
            NcLogger.Information(method, "診断結果送信: ret={0}, target={1}", ret, targetFile);

            // 結果ファイル: MCID,資産管理番号,結果コード,ユーザー,ポリシーID,ポリシー名,ポリシーバージョン
            Dictionary<string, string> status = new Dictionary<string, string>();
            if (FileUtil.ExistFile(resultFile))
            {
                foreach (string line in File.ReadAllLines(resultFile, Encoding.Unicode))
                {
                    string[] fields = line.Split(',');
                    if (fields.Length >= 3)
                    {
                        status[fields[1]] = resources.GetString("status" + fields[2]) ?? fields[2];
                    }
                }
            }
            FileUtil.DeleteFile(targetFile);

            // 一覧を読み直して、送信結果を表示する
            dataGridView.Rows.Clear();
            LansaTraUtil.AppendMachineDataToDataGridView(dataGridView, configXml, true);
            foreach (DataGridViewRow row in dataGridView.Rows)
            {
                string assetNo = Convert.ToString(row.Cells[LansaTraUtil.COLUMN_ASSETNO].Value);
                if (status.ContainsKey(assetNo))
                {
                    row.Cells[LansaTraUtil.COLUMN_ASSETNO_REGIST_STATUS].Value = status[assetNo];
                }
            }

            if (ret == 0)
            {
                NgMessageBox.ShowMessage(resources.GetString("msgUploaded"), Text, MessageBoxIcon.Information);
            }
            else
            {
                NgMessageBox.ShowErrorMessage(resources.GetString("msgUploadFailed"), Text);
            }
        }

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップする。
        /// </summary>
        /// <param name="disposing">マネージリソースを破棄する場合は true</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// 画面部品を初期化する。
        /// </summary>
        private void InitializeComponent()
        {
            resources = new ComponentResourceManager(typeof(UploadResultDialog));
            lblTop = new NgLabel();
            dataGridView = new NgDataGridView();
            btnUpload = new NgButton();
            btnClose = new NgCancelButton();
            ((ISupportInitialize)dataGridView).BeginInit();
            SuspendLayout();
            resources.ApplyResources(lblTop, "lblTop");
            lblTop.Name = "lblTop";
            resources.ApplyResources(dataGridView, "dataGridView");
            dataGridView.Name = "dataGridView";
            resources.ApplyResources(btnUpload, "btnUpload");
            btnUpload.Name = "btnUpload";
            btnUpload.UseVisualStyleBackColor = true;
            btnUpload.Click += new EventHandler(btnUpload_Click);
            resources.ApplyResources(btnClose, "btnClose");
            btnClose.DialogResult = DialogResult.Cancel;
            btnClose.Name = "btnClose";
            btnClose.UseVisualStyleBackColor = true;
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = btnClose;
            Controls.Add(lblTop);
            Controls.Add(dataGridView);
            Controls.Add(btnUpload);
            Controls.Add(btnClose);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "UploadResultDialog";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ((ISupportInitialize)dataGridView).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
