/*
 * A dialog that shows one web-browser security-check setting in six read-only text boxes: product,
 * item, status, explanation, value and policy. The caller sets the six string properties after
 * construction and before the form loads. The Load handler then copies them into the text boxes
 * once, so changes made after loading are not shown. The constructor builds the controls and then
 * replaces the window title and label captions with messages looked up by key for the current
 * culture. The single close button is both the Accept and the Cancel button, so Enter and Escape
 * close the form too.
 */
using System.ComponentModel;
using System.Reflection;
using Melvato.Common;
using Melvato.Gui.Part;

namespace Melvato.BzProduct.Functional.SecurityCheck
{
    public class WebBrowserAdvancedSettingDialog : System.Windows.Forms.Form
    {

        #region プロパティ

        /// <summary>
        /// 製品名を取得または設定します。
        /// </summary>
        public string productName { get; set; }

        /// <summary>
        /// 項目名を取得または設定します。
        /// </summary>
        public string itemName { get; set; }

        /// <summary>
        /// ステータスを取得または設定します。
        /// </summary>
        public string status { get; set; }

        /// <summary>
        /// 説明を取得または設定します。
        /// </summary>
        public string explanation { get; set; }

        /// <summary>
        /// 値を取得または設定します。
        /// </summary>
        public string value { get; set; }

        /// <summary>
        /// 推奨設定（ポリシー）を取得または設定します。
        /// </summary>
        public string policy { get; set; }

        #endregion

        #region コンストラクタ
        public WebBrowserAdvancedSettingDialog()
        {
            // This must run first, because it creates the label fields that the lines below write
            // to. It also applies resource captions, which the message lookups then overwrite.
            this.InitializeComponent();

            // The culture is read once and used for all seven lookups, so the title and labels
            // always share one language.
            var culture = NcCultureInfo.CurrentCulture;
            this.Text = NcMessage.GetMessage(culture, "SEC-4306");
            this.labelProductName.Text = NcMessage.GetMessage(culture, "SEC-4307");
            this.labelItemName.Text = NcMessage.GetMessage(culture, "SEC-4308");
            this.labelStatus.Text = NcMessage.GetMessage(culture, "SEC-4309");
            this.labelExplanation.Text = NcMessage.GetMessage(culture, "SEC-4310");
            this.labelValue.Text = NcMessage.GetMessage(culture, "SEC-4311");
            this.labelPolicy.Text = NcMessage.GetMessage(culture, "SEC-4312");
        }
        #endregion

        #region イベントハンドラ

        /// <summary>
        /// 画面ロード時処理
        /// </summary>
        /// <param name="sender">イベント発生元</param>
        /// <param name="e">イベントデータ</param>
        private void WebBrowserAdvancedSettingDialog_Load(object sender, System.EventArgs e)
        {
            var method = MethodBase.GetCurrentMethod();
            NcLogger.Trace(method, "詳細設定情報（Webブラウザの設定）画面ロード時処理 開始");

            // The Load event is wired in InitializeComponent, so the copy happens once when the
            // form is first shown. It reads whatever the properties hold at that moment.
            this.SetWebBrowserAdvancedSettingInfo();

            NcLogger.Trace(method, "詳細設定情報（Webブラウザの設定）画面ロード時処理 終了");
        }

        /// <summary>
        /// Each text box takes its property as is. A null property gives an empty box, since
        /// WinForms treats a null Text as an empty string.
        /// </summary>
        private void SetWebBrowserAdvancedSettingInfo() {
            this.textProductName.Text = this.productName;

            this.textItemName.Text = this.itemName;

            this.textStatus.Text = this.status;

            this.textExplanation.Text = this.explanation;

            this.textValue.Text = this.value;

            this.textPolicy.Text = this.policy;
        }

        private void btnClose_Click(object sender, System.EventArgs e)
        {
            // The button's DialogResult is Cancel, so a caller that used ShowDialog gets Cancel
            // back, whichever way the form was closed.
            this.Close();
        }

        #endregion

        #region UI定義

        #region デザイナで生成したコードらしき部分
        /// <summary> 
        /// 必要なデザイナ変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージリソースを破棄する場合は true を指定し、その他の場合は false を指定します。</param>
        protected override void Dispose(bool disposing)
        {
            // Nothing in InitializeComponent assigns components, so it stays null here and only
            // the base disposal runs.
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            // The base Form disposal also disposes the child controls added to Controls.
            base.Dispose(disposing);
        }

        /// <summary> 
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を 
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WebBrowserAdvancedSettingDialog));
            this.labelProductName = new Melvato.Gui.Part.NgLabel();
            this.labelItemName = new Melvato.Gui.Part.NgLabel();
            this.labelStatus = new Melvato.Gui.Part.NgLabel();
            this.labelExplanation = new Melvato.Gui.Part.NgLabel();
            this.labelValue = new Melvato.Gui.Part.NgLabel();
            this.labelPolicy = new Melvato.Gui.Part.NgLabel();
            this.textItemName = new Melvato.Gui.Part.NgTextBox();
            this.textStatus = new Melvato.Gui.Part.NgTextBox();
            this.textValue = new Melvato.Gui.Part.NgTextBox();
            this.textExplanation = new Melvato.Gui.Part.NgTextBox();
            this.textProductName = new Melvato.Gui.Part.NgTextBox();
            this.textPolicy = new Melvato.Gui.Part.NgTextBox();
            this.btnClose = new Melvato.Gui.Part.NgOkButton();
            this.SuspendLayout();
            // 
            // labelProductName
            // 
            resources.ApplyResources(this.labelProductName, "labelProductName");
            this.labelProductName.Name = "labelProductName";
            // 
            // labelItemName
            // 
            resources.ApplyResources(this.labelItemName, "labelItemName");
            this.labelItemName.Name = "labelItemName";
            // 
            // labelStatus
            // 
            resources.ApplyResources(this.labelStatus, "labelStatus");
            this.labelStatus.Name = "labelStatus";
            // 
            // labelExplanation
            // 
            resources.ApplyResources(this.labelExplanation, "labelExplanation");
            this.labelExplanation.Name = "labelExplanation";
            // 
            // labelValue
            // 
            resources.ApplyResources(this.labelValue, "labelValue");
            this.labelValue.Name = "labelValue";
            // 
            // labelPolicy
            // 
            resources.ApplyResources(this.labelPolicy, "labelPolicy");
            this.labelPolicy.Name = "labelPolicy";
            // 
            // textItemName
            // 
            resources.ApplyResources(this.textItemName, "textItemName");
            this.textItemName.Name = "textItemName";
            this.textItemName.ReadOnly = true;
            this.textItemName.TabStop = false;
            // 
            // textStatus
            // 
            resources.ApplyResources(this.textStatus, "textStatus");
            this.textStatus.Name = "textStatus";
            this.textStatus.ReadOnly = true;
            this.textStatus.TabStop = false;
            // 
            // textValue
            // 
            resources.ApplyResources(this.textValue, "textValue");
            this.textValue.Name = "textValue";
            this.textValue.ReadOnly = true;
            this.textValue.TabStop = false;
            // 
            // textExplanation
            // 
            resources.ApplyResources(this.textExplanation, "textExplanation");
            this.textExplanation.Name = "textExplanation";
            this.textExplanation.ReadOnly = true;
            this.textExplanation.Required = true;
            this.textExplanation.TabStop = false;
            // 
            // textProductName
            // 
            resources.ApplyResources(this.textProductName, "textProductName");
            this.textProductName.Name = "textProductName";
            this.textProductName.ReadOnly = true;
            this.textProductName.TabStop = false;
            // 
            // textPolicy
            // 
            resources.ApplyResources(this.textPolicy, "textPolicy");
            this.textPolicy.Name = "textPolicy";
            this.textPolicy.ReadOnly = true;
            this.textPolicy.Required = true;
            this.textPolicy.TabStop = false;
            // 
            // btnClose
            // 
            resources.ApplyResources(this.btnClose, "btnClose");
            this.btnClose.BackColor = System.Drawing.SystemColors.Control;
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnClose.Name = "btnClose";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // WebBrowserAdvancedSettingDialog
            // 
            this.AcceptButton = this.btnClose;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnClose;
            this.Controls.Add(this.textPolicy);
            this.Controls.Add(this.textExplanation);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.textValue);
            this.Controls.Add(this.textStatus);
            this.Controls.Add(this.textItemName);
            this.Controls.Add(this.textProductName);
            this.Controls.Add(this.labelPolicy);
            this.Controls.Add(this.labelValue);
            this.Controls.Add(this.labelExplanation);
            this.Controls.Add(this.labelStatus);
            this.Controls.Add(this.labelItemName);
            this.Controls.Add(this.labelProductName);
            this.MinimizeBox = false;
            this.Name = "WebBrowserAdvancedSettingDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.Load += new System.EventHandler(this.WebBrowserAdvancedSettingDialog_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        /// <summary>ラベル「<see cref="productName">製品名</see>」。</summary>
        private NgLabel labelProductName;

        /// <summary>ラベル「<see cref="itemName">項目名</see>」。</summary>
        private NgLabel labelItemName;

        /// <summary>ラベル「<see cref="status">ステータス</see>」。</summary>
        private NgLabel labelStatus;

        /// <summary>ラベル「<see cref="explanation">説明</see>」。</summary>
        private NgLabel labelExplanation;

        /// <summary>ラベル「<see cref="value">値</see>」。</summary>
        private NgLabel labelValue;

        /// <summary>ラベル「<see cref="policy">推奨設定</see>」。</summary>
        private NgLabel labelPolicy;

        /// <summary>テキストボックス「<see cref="itemName">項目名</see>」。</summary>
        private NgTextBox textItemName;

        /// <summary>テキストボックス「<see cref="status">ステータス</see>」。</summary>
        private NgTextBox textStatus;

        /// <summary>テキストボックス「<see cref="value">値</see>」。</summary>
        private NgTextBox textValue;

        /// <summary>ボタン「<see cref="btnClose_Click">閉じる</see>」。</summary>
        private NgOkButton btnClose;

        /// <summary>テキストボックス「<see cref="explanation">説明</see>」。</summary>
        private NgTextBox textExplanation;

        /// <summary>テキストボックス「<see cref="productName">製品名</see>」。</summary>
        private NgTextBox textProductName;

        /// <summary>テキストボックス「<see cref="policy">推奨設定</see>」。</summary>
        private NgTextBox textPolicy;

        #endregion
    }
}
