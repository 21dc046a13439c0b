using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Melvato.BzProduct.Functional.OsQuickRecovery.BzArea
{
    /// <summary>
    /// ファイル/フォルダ復元の対象フォルダ一覧。復元対象 (マウント) と作業フォルダ (復元対象外) の二つの一覧を編集する。
    /// 端末側ではフォルダ選択ダイアログで、管理側では入力したパスで追加する。
    /// </summary>
    public class UControlFFTreeList : UserControl
    {
        private ListBox listMount;
        private ListBox listWork;
        private TextBox textPath;
        private Button btnAddMount;
        private Button btnAddWork;
        private Button btnDelete;
        private Label labelMessage;

        private bool isDisplayTree;
        private List<BzArea_SimpleSetting> simpleList = new List<BzArea_SimpleSetting>();

        public UControlFFTreeList()
        {
            this.labelMessage = new Label { Dock = DockStyle.Top, Height = 20 };
            this.textPath = new TextBox { Location = new Point(0, 24), Width = 300 };
            this.btnAddMount = new Button { Text = "+1", Location = new Point(306, 22), Width = 40 };
            this.btnAddWork = new Button { Text = "+0", Location = new Point(350, 22), Width = 40 };
            this.btnDelete = new Button { Text = "-", Location = new Point(394, 22), Width = 40 };
            this.listMount = new ListBox { Location = new Point(0, 52), Size = new Size(290, 200), IntegralHeight = false };
            this.listWork = new ListBox { Location = new Point(296, 52), Size = new Size(290, 200), IntegralHeight = false };
            this.btnAddMount.Click += (s, e) => AddPath(this.listMount);
            this.btnAddWork.Click += (s, e) => AddPath(this.listWork);
            this.btnDelete.Click += new EventHandler(this.btnDelete_Click);
            this.Controls.AddRange(new Control[] { this.labelMessage, this.textPath, this.btnAddMount, this.btnAddWork, this.btnDelete, this.listMount, this.listWork });
            this.Size = new Size(592, 272);
            this.IsEnableSimple = true;
        }

        /// <summary>簡易設定 (アンチウイルス・除外項目) を使用するか</summary>
        [DefaultValue(true)]
        public bool IsEnableSimple { get; set; }

        /// <summary>アンチウイルスの設定</summary>
        [Browsable(false)]
        public BzArea_SimpleSetting SimpleAntivirus { get; set; }

        /// <summary>除外項目の設定</summary>
        [Browsable(false)]
        public List<BzArea_SimpleSetting> SimpleList
        {
            get { return this.simpleList; }
            set { this.simpleList = value ?? new List<BzArea_SimpleSetting>(); }
        }

        /// <summary>追加ボタンの使用可否</summary>
        public void SetAddSelect(bool enable)
        {
            this.btnAddMount.Enabled = enable || this.isDisplayTree || this.textPath.Enabled;
            this.btnAddWork.Enabled = this.btnAddMount.Enabled;
        }

        /// <summary>一覧の編集可否</summary>
        public void SetDisplay(bool enable)
        {
            this.listMount.Enabled = enable;
            this.listWork.Enabled = enable;
            this.btnDelete.Enabled = enable;
        }

        /// <summary>端末のフォルダを選択して追加するか (false のときは入力したパスを追加する)</summary>
        public void SetIsDisplayTree(bool isDisplayTree)
        {
            this.isDisplayTree = isDisplayTree;
            this.textPath.Enabled = !isDisplayTree;
        }

        /// <summary>一覧を設定する</summary>
        public void SetRepairList(List<string> mntList, List<string> workList)
        {
            Fill(this.listMount, mntList);
            Fill(this.listWork, workList);
        }

        /// <summary>一覧を取得する</summary>
        public void GetRepairList(ref List<string> mntList, ref List<string> workList)
        {
            mntList = Items(this.listMount);
            workList = Items(this.listWork);
        }

        /// <summary>表示メッセージを設定する</summary>
        public void SetDisplayMessage()
        {
            this.labelMessage.Text = string.Empty;
        }

        private static void Fill(ListBox list, List<string> items)
        {
            list.BeginUpdate();
            list.Items.Clear();
            if (items != null)
            {
                foreach (string item in items)
                {
                    list.Items.Add(item);
                }
            }
            list.EndUpdate();
        }

        private static List<string> Items(ListBox list)
        {
            List<string> items = new List<string>();
            foreach (object item in list.Items)
            {
                items.Add(item.ToString());
            }
            return items;
        }

        private void AddPath(ListBox list)
        {
            string path = null;
            if (this.isDisplayTree)
            {
                using (FolderBrowserDialog dialog = new FolderBrowserDialog())
                {
                    if (dialog.ShowDialog(this) == DialogResult.OK)
                    {
                        path = dialog.SelectedPath;
                    }
                }
            }
            else
            {
                path = this.textPath.Text.Trim();
            }
            if (!string.IsNullOrEmpty(path) && !list.Items.Contains(path))
            {
                list.Items.Add(path);
                this.textPath.Text = string.Empty;
            }
        }

        private void btnDelete_Click(object sender, EventArgs e)
        {
            foreach (ListBox list in new[] { this.listMount, this.listWork })
            {
                if (list.SelectedIndex >= 0)
                {
                    list.Items.RemoveAt(list.SelectedIndex);
                }
            }
        }
    }
}
