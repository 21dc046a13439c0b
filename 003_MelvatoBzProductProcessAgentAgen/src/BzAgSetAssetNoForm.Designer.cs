using Melvato.Gui.Part;
using Melvato.Gui.Util;
namespace Melvato.BzProduct.Process.Agent.AgentInitConfig
{
	partial class BzAgSetAssetNoForm
	{
		/// <summary> 
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		
		/// <summary> 
		/// 使用中のリソースをすべてクリーンアップします。
		/// </summary>
		/// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		
		#region デザイナで生成されたコード

		/// <summary> 
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を 
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BzAgSetAssetNoForm));
			this.btnExecute = new Melvato.Gui.Part.NgButton();
			this.btnCancel = new Melvato.Gui.Part.NgButton();
			this.labelAssetLimit = new Melvato.Gui.Part.NgLabel();
			this.textAssetNumber = new Melvato.Gui.Part.NgTextBox();
			this.labelAsset = new Melvato.Gui.Part.NgLabel();
			this.labelAssetDescription = new Melvato.Gui.Part.NgLabel();
			this.SuspendLayout();
			// 
			// btnExecute
			// 
			this.btnExecute.AccessibleDescription = null;
			this.btnExecute.AccessibleName = null;
			resources.ApplyResources(this.btnExecute, "btnExecute");
			this.btnExecute.BackColor = System.Drawing.SystemColors.Control;
			this.btnExecute.BackgroundImage = null;
			this.btnExecute.Font = null;
			this.btnExecute.Name = "btnExecute";
			this.btnExecute.UseVisualStyleBackColor = true;
			this.btnExecute.Click += new System.EventHandler(this.btnExecute_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.AccessibleDescription = null;
			this.btnCancel.AccessibleName = null;
			resources.ApplyResources(this.btnCancel, "btnCancel");
			this.btnCancel.BackColor = System.Drawing.SystemColors.Control;
			this.btnCancel.BackgroundImage = null;
			this.btnCancel.Font = null;
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// labelAssetLimit
			// 
			this.labelAssetLimit.AccessibleDescription = null;
			this.labelAssetLimit.AccessibleName = null;
			resources.ApplyResources(this.labelAssetLimit, "labelAssetLimit");
			this.labelAssetLimit.Font = null;
			this.labelAssetLimit.Name = "labelAssetLimit";
			// 
			// textAssetNumber
			// 
			this.textAssetNumber.AccessibleDescription = null;
			this.textAssetNumber.AccessibleName = null;
			resources.ApplyResources(this.textAssetNumber, "textAssetNumber");
			this.textAssetNumber.BackgroundImage = null;
			this.textAssetNumber.EnterSelectAll = true;
			this.textAssetNumber.Font = null;
			this.textAssetNumber.Name = "textAssetNumber";
			// 
			// labelAsset
			// 
			this.labelAsset.AccessibleDescription = null;
			this.labelAsset.AccessibleName = null;
			resources.ApplyResources(this.labelAsset, "labelAsset");
			this.labelAsset.Font = null;
			this.labelAsset.Name = "labelAsset";
			// 
			// labelAssetDescription
			// 
			this.labelAssetDescription.AccessibleDescription = null;
			this.labelAssetDescription.AccessibleName = null;
			resources.ApplyResources(this.labelAssetDescription, "labelAssetDescription");
			this.labelAssetDescription.Font = null;
			this.labelAssetDescription.Name = "labelAssetDescription";
			// 
			// BzAgSetAssetNoForm
			// 
			this.AccessibleDescription = null;
			this.AccessibleName = null;
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			resources.ApplyResources(this, "$this");
			this.BackgroundImage = null;
			this.ControlBox = false;
			this.Controls.Add(this.labelAssetLimit);
			this.Controls.Add(this.textAssetNumber);
			this.Controls.Add(this.labelAsset);
			this.Controls.Add(this.labelAssetDescription);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnExecute);
			this.Font = null;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "BzAgSetAssetNoForm";
			this.TopMost = true;
			this.Load += new System.EventHandler(this.BzAgSetAssetNoForm_Load);
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.BzAgSetAssetNoForm_FormClosing);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
		private NgButton btnExecute;
		private NgButton btnCancel;
		private NgLabel labelAssetLimit;
		private NgTextBox textAssetNumber;
		private NgLabel labelAsset;
		private NgLabel labelAssetDescription;
	}
}
