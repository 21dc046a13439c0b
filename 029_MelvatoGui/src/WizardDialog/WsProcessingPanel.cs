/*
 * Shows a wizard panel of kind Processing, with a progress bar and a status label that
 * long-running work updates. The caller sets the total with SetTotalCount, reports each finished
 * step with CountUpFurtherProcessing, changes the text with DisplayProgressMessage, and ends with
 * Termination, which fills the bar and shows the completion message. The update methods call
 * themselves again on the UI thread through Invoke when called from another thread, so the calling
 * thread waits until the control is updated. For totals under three, the bar range is scaled by
 * five and each step advances in five timed increments.
 */
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

using Melvato.Common;

namespace Melvato.Gui.WizardDialog
{
    /// <summary>
    /// 実行セットアップ共通パネル
    /// </summary>
    class WsProcessingPanel : NgWizardSetupPanel
    {
        /// <summary>処理パネルの名前</summary>
        public const string ProcessingPanelName = "ProcessingPanel";

        /// <summary>
        /// プログレスバーの表示数が上限を超える場合はプログレスバー精度を変更する閾値\n
        /// 処理数がこの値を下回る場合に対応する
        /// </summary>
        private const int OverActionModeThreshold = 3;

        /// <summary>プログレスバーを閾値以下で表現する場合の分解数</summary>
        private const int OverActionCount = 5;

        /// <summary>処理数が閾値を下回ると処理数に実処理数が格納される</summary>
        private int realTotalCount;

        // 以下部品の宣言
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// All of these controls are created in InitializeComponent, which runs after the base
        /// constructor, so they are still null while InitializeSetupPanel runs.
        /// </summary>
        private Melvato.Gui.Part.NgLabel ngLabel1;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private Melvato.Gui.Part.NgLabel labelProcessing;
        private Melvato.Gui.Part.NgLabel ngLabel2;
        private Melvato.Gui.Part.NgProgressBar pbProcessing;

        /// <summary>実行前のセットアップ内容確認\n実行中の表示</summary>
        public WsProcessingPanel()
        {
            // Must run before DisplayProgressMessage, because labelProcessing only exists after
            // this call.
            InitializeComponent();
            DisplayProgressMessage(NcMessage.GetMessage("NNW-4032"));
        }

        /// <summary>
        /// 総処理数の設定
        /// </summary>
        /// <param name="cnt">総処理数</param>
        /// <remarks>
        /// 閾値以下の場合の挙動について\n
        /// プログレスバーがサクサク動くような最小単位を与えるようにする\n
        /// そのため、最大値を５倍しておいて総処理数はそのまま使用し、
        /// 時間調整でサクサク動かすようにする
        /// </remarks>
        public void SetTotalCount(int cnt)
        {
            MethodBase m = MethodInfo.GetCurrentMethod();
            // Example: cnt=2 gives Maximum=10 and realTotalCount=2, while cnt=7 gives Maximum=7
            // and leaves realTotalCount untouched, which is 0 on a new panel.
            if (cnt < OverActionModeThreshold)
            {
                realTotalCount = cnt;
                cnt = cnt * OverActionCount;
            }

            // Value is reset to 0 so a panel reused for a second run starts from an empty bar.
            pbProcessing.Minimum = 0;
            pbProcessing.Maximum = cnt;
            pbProcessing.Value = 0;
            NcLogger.Debug(m, "処理数：Min={0},Max={1}", pbProcessing.Minimum,
                pbProcessing.Maximum);
        }

        /// <summary>処理ステップを１つ進める</summary>
        public void CountUpFurtherProcessing()
        {
            // Invoke is synchronous, so a worker thread blocks here until the UI thread has moved
            // the bar.
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(CountUpFurtherProcessing));
                return;
            }

            MethodBase m = MethodInfo.GetCurrentMethod();
            // A value of 0 means SetTotalCount took the normal branch, so one call equals one unit
            // of Maximum.
            if ( realTotalCount <= 0)
            {
                pbProcessing.Value += 1;
            }
            else
            {
                // In the scaled mode one step fills five units, with a 100 ms pause after each
                // one. With cnt=2, two calls reach Maximum=10, and each call holds the UI thread
                // for about 500 ms.
                for (int i = 0; i < OverActionCount; ++i)
                {
                    pbProcessing.Value += 1;
                    Thread.Sleep(100);
                }
            }
            NcLogger.Debug(m, "処理ステップ：Value={0}", pbProcessing.Value);
        }

        /// <summary>デリゲート</summary>
        private delegate void DisplayMessage(string mess);
        /// <summary>プログレスバーの説明文</summary>
        public void DisplayProgressMessage(string mess)
        {
            // The message goes into the object array because Invoke passes its arguments to the
            // delegate in that form.
            if (InvokeRequired)
            {
                Invoke(new DisplayMessage(DisplayProgressMessage), new object[]{mess});
                return;
            }

            MethodBase m = MethodInfo.GetCurrentMethod();
            // Trailing spaces are appended to the text before it is shown.
            labelProcessing.Text = mess + "             ";
            NcLogger.Debug(m, "処理内容：{0}", mess);
        }

        /// <summary>終了時処理\n処理完了表示で終了する</summary>
        public void Termination()
        {
            // The log call comes before the thread check, so a call from a worker thread writes
            // this debug line and then writes it again when it runs on the UI thread.
            MethodBase m = MethodInfo.GetCurrentMethod();
            if (InvokeRequired)
            {
                NcLogger.Debug(m, "InvokeRequiredなのでスレッドで実行");
                Invoke(new MethodInvoker(Termination));
                return;
            }
            // Setting Value to Maximum completes the bar even when fewer steps were counted than
            // SetTotalCount announced.
            pbProcessing.Value = pbProcessing.Maximum;
            labelProcessing.Text = NcMessage.GetMessage("NNW-4026") + "               ";
            // The UI thread pauses for 300 ms with the full bar and the completion text showing.
            Thread.Sleep(300);
            NcLogger.Debug(m, "処理完了");
        }

        /// <summary>
        /// セットアップパネル初期化Virtual
        /// </summary>
        protected override void InitializeSetupPanel()
        {
            // This runs from the base constructor, before the controls exist, so it sets only
            // plain properties.
            PanelName = ProcessingPanelName;

            WizardTitle = NcMessage.GetMessage("NNW-4033");
            SetupComment = NcMessage.GetMessage("NNW-4034");

            Kind = PanelKind.Processing;
            // Both statuses are Internal, the value these enums keep for internal use, marking
            // this panel as different from the user setup panels.
            SetupStatus = SetupStatusEnumeration.Internal;
            ProcessStatus = ProcessStatusEnumeration.Internal;
        }

        /// <summary>
        /// ウィザード工程が最初に開始されると動作するメソッド
        ///
        /// Virtualを再定義する
        /// </summary>
        /// <param name="direction">移動方向</param>
        public override void ActivatedSetupPanel(Direction direction)
        {
            // Each time the panel is activated, the bar width is set to the panel width minus 30,
            // whatever the direction.
            pbProcessing.Size = new Size(this.Size.Width - 30, pbProcessing.Size.Height);
        }

        /// <summary>
        /// セットアップ工程の入力オブジェクトの吸上げ
        ///
        /// Virtualを再定義する
        /// </summary>
        /// <returns>true:正常</returns>
        public override bool ValidateSetupParameter(NgWizardManager.RunMode runMode)
        {
            return true;
        }

        /// <summary>
        /// セットアップ工程最終の処理動作
        ///
        /// Virtualを再定義する
        /// </summary>
        /// <returns>true:正常</returns>
        public override bool DoProcessing(NgWizardProcessing wp)
        {
            return true;
        }

        /// <summary>
        /// 使用リソースの破棄
        /// </summary>
        /// <param name="disposing">trueならマネージリソースを破棄する</param>
        protected override void Dispose(bool disposing)
        {
            // This class has its own components field, separate from the base class's private one,
            // and base.Dispose releases the base container.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// パネルの初期化の指定
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WsProcessingPanel));
            this.ngLabel1 = new Melvato.Gui.Part.NgLabel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.labelProcessing = new Melvato.Gui.Part.NgLabel();
            this.ngLabel2 = new Melvato.Gui.Part.NgLabel();
            this.pbProcessing = new Melvato.Gui.Part.NgProgressBar();
            this.panel1.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // ngLabel1
            // 
           resources.ApplyResources(this.ngLabel1, "ngLabel1");
            this.ngLabel1.Name = "ngLabel1";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.ngLabel1);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.MaximumSize = new System.Drawing.Size(0, 52);
            this.panel1.MinimumSize = new System.Drawing.Size(0, 52);
            this.panel1.Name = "panel1";
            // 
            // panel2
            // 
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.MaximumSize = new System.Drawing.Size(0, 40);
            this.panel2.MinimumSize = new System.Drawing.Size(0, 40);
            this.panel2.Name = "panel2";
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Controls.Add(this.labelProcessing);
            this.flowLayoutPanel1.Controls.Add(this.ngLabel2);
            this.flowLayoutPanel1.Controls.Add(this.pbProcessing);
            resources.ApplyResources(this.flowLayoutPanel1, "flowLayoutPanel1");
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            // 
            // labelProcessing
            // 
            resources.ApplyResources(this.labelProcessing, "labelProcessing");
            this.labelProcessing.Name = "labelProcessing";
            // 
            // ngLabel2
            // 
            resources.ApplyResources(this.ngLabel2, "ngLabel2");
            this.ngLabel2.Name = "ngLabel2";
            // 
            // pbProcessing
            // 
            resources.ApplyResources(this.pbProcessing, "pbProcessing");
            this.pbProcessing.Name = "pbProcessing";
            this.pbProcessing.Step = 1;
            this.pbProcessing.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            // 
            // WsProcessingPanel
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.flowLayoutPanel1);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.Name = "WsProcessingPanel";
            resources.ApplyResources(this, "$this");
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);

        }
    }
}
