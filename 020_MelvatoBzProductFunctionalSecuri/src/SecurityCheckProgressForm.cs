using System;
using System.Windows.Forms;

namespace Melvato.BzProduct.Functional.SecurityCheck
{
    /// <summary>
    /// セキュリティチェックの進捗ダイアログ。
    /// BzSecClient から RemoteSecurityCollector 経由で表示・更新・非表示される。
    /// </summary>
    public class SecurityCheckProgressForm : Form
    {
        /// <summary>中止ボタンが押されたか</summary>
        private volatile bool isSuspend = false;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="policyName">ポリシー名</param>
        /// <param name="policyVersion">ポリシーVer</param>
        /// <param name="foreground">前面表示フラグ</param>
        public SecurityCheckProgressForm(string policyName, string policyVersion, bool foreground)
        {
            this.InitializeComponent();
            this.labelPolicy.Text = string.Format(this.labelPolicy.Text, policyName, policyVersion);
            this.TopMost = foreground;
        }

        /// <summary>
        /// 進捗を更新する（別スレッドからも呼ばれる）
        /// </summary>
        /// <param name="label">メッセージ</param>
        /// <param name="className">チェック項目名</param>
        /// <param name="progress">進捗度(0-100)</param>
        public void UpdateProgress(string label, string className, int progress)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new Action<string, string, int>(this.UpdateProgress), label, className, progress);
                return;
            }
            this.labelMessage.Text = label;
            this.labelClass.Text = className;
            this.progressBar.Value = Math.Max(this.progressBar.Minimum, Math.Min(this.progressBar.Maximum, progress));
        }

        /// <summary>
        /// 中止されたか
        /// </summary>
        public bool IsSuspend()
        {
            return this.isSuspend;
        }

        /// <summary>
        /// 中止ボタンの表示設定
        /// </summary>
        public void SetVisibleSuspend(bool visible)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new Action<bool>(this.SetVisibleSuspend), visible);
                return;
            }
            this.buttonSuspend.Visible = visible;
        }

        /// <summary>
        /// 中止ボタンの有効設定
        /// </summary>
        public void SetEnableSuspend(bool enable)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new Action<bool>(this.SetEnableSuspend), enable);
                return;
            }
            this.buttonSuspend.Enabled = enable;
        }

        /// <summary>
        /// 中止ボタン押下
        /// </summary>
        private void buttonSuspend_Click(object sender, EventArgs e)
        {
            this.isSuspend = true;
            this.buttonSuspend.Enabled = false;
        }

        private System.ComponentModel.IContainer components = null;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SecurityCheckProgressForm));
            this.labelPolicy = new Melvato.Gui.Part.NgLabel();
            this.labelMessage = new Melvato.Gui.Part.NgLabel();
            this.labelClass = new Melvato.Gui.Part.NgLabel();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.buttonSuspend = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // labelPolicy
            // 
            resources.ApplyResources(this.labelPolicy, "labelPolicy");
            this.labelPolicy.Name = "labelPolicy";
            // 
            // labelMessage
            // 
            resources.ApplyResources(this.labelMessage, "labelMessage");
            this.labelMessage.Name = "labelMessage";
            // 
            // labelClass
            // 
            resources.ApplyResources(this.labelClass, "labelClass");
            this.labelClass.Name = "labelClass";
            // 
            // progressBar
            // 
            resources.ApplyResources(this.progressBar, "progressBar");
            this.progressBar.Name = "progressBar";
            // 
            // buttonSuspend
            // 
            resources.ApplyResources(this.buttonSuspend, "buttonSuspend");
            this.buttonSuspend.Name = "buttonSuspend";
            this.buttonSuspend.Click += new System.EventHandler(this.buttonSuspend_Click);
            // 
            // SecurityCheckProgressForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ControlBox = false;
            this.Controls.Add(this.labelPolicy);
            this.Controls.Add(this.labelMessage);
            this.Controls.Add(this.labelClass);
            this.Controls.Add(this.progressBar);
            this.Controls.Add(this.buttonSuspend);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SecurityCheckProgressForm";
            this.ResumeLayout(false);
        }

        private Melvato.Gui.Part.NgLabel labelPolicy;
        private Melvato.Gui.Part.NgLabel labelMessage;
        private Melvato.Gui.Part.NgLabel labelClass;
        private System.Windows.Forms.ProgressBar progressBar;
        private System.Windows.Forms.Button buttonSuspend;
    }
}
