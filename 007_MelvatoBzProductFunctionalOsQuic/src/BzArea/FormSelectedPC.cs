using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Melvato.BzProduct.Functional.OsQuickRecovery.BzArea
{
    /// <summary>
    /// 選択中の端末一覧を表示するフォーム
    /// </summary>
    public class FormSelectedPC : Form
    {
        private ListBox listPC;
        private Button btnClose;
        private List<string> selectedPCList = new List<string>();

        public FormSelectedPC()
        {
            this.listPC = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false };
            this.btnClose = new Button { Text = "OK", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
            this.Text = "Selected PCs";
            this.ClientSize = new Size(320, 360);
            this.StartPosition = FormStartPosition.CenterParent;
            this.MinimizeBox = false;
            this.MaximizeBox = false;
            this.ShowInTaskbar = false;
            this.Controls.Add(this.listPC);
            this.Controls.Add(this.btnClose);
            this.AcceptButton = this.btnClose;
            this.CancelButton = this.btnClose;
        }

        /// <summary>選択中の端末名の一覧</summary>
        public List<string> SelectedPCList
        {
            get { return this.selectedPCList; }
            set
            {
                this.selectedPCList = value ?? new List<string>();
                this.listPC.BeginUpdate();
                this.listPC.Items.Clear();
                foreach (string pc in this.selectedPCList)
                {
                    this.listPC.Items.Add(pc);
                }
                this.listPC.EndUpdate();
            }
        }
    }
}
