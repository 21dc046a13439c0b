namespace Melvato.BzProduct.Functional.OsQuickRecovery.BzDlg {
	partial class FormPeakShiftSetting {
		/// <summary>
		/// 必要なデザイナ変数
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// 使用中のリソースをすべてクリーンアップする
		/// </summary>
		/// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false</param>
		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows フォーム デザイナで生成されたコード

		/// <summary>
		/// デザイナ サポートに必要なメソッド
		/// </summary>
		private void InitializeComponent() {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormPeakShiftSetting));
			this.dateTimeStartTime = new Melvato.Gui.Part.NgDateTimePicker();
			this.labelStartTime = new Melvato.Gui.Part.NgLabel();
			this.labelEndTime = new Melvato.Gui.Part.NgLabel();
			this.dateTimeEndTime = new Melvato.Gui.Part.NgDateTimePicker();
			this.grpBoxPeakShift = new Melvato.Gui.Part.NgGroupBox();
			this.radioStopCharge = new Melvato.Gui.Part.NgRadioButton();
			this.radioBatteryDriven = new Melvato.Gui.Part.NgRadioButton();
			this.btnOK = new Melvato.Gui.Part.NgOkButton();
			this.btnCancel = new Melvato.Gui.Part.NgCancelButton();
			this.grpBoxPeakShift.SuspendLayout();
			this.SuspendLayout();
			// 
			// dateTimeStartTime
			// 
			this.dateTimeStartTime.CustomFormat = "HH:mm";
			this.dateTimeStartTime.Enabled = false;
			this.dateTimeStartTime.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
			this.dateTimeStartTime.Location = new System.Drawing.Point(103, 72);
			this.dateTimeStartTime.MinDate = new System.DateTime(2010, 5, 27, 0, 0, 0, 0);
			this.dateTimeStartTime.Name = "dateTimeStartTime";
			this.dateTimeStartTime.ShowUpDown = true;
			this.dateTimeStartTime.Size = new System.Drawing.Size(68, 19);
			this.dateTimeStartTime.TabIndex = 24;
			this.dateTimeStartTime.Value = new System.DateTime(2010, 8, 3, 0, 0, 0, 0);
			// 
			// labelStartTime
			// 
			this.labelStartTime.AutoSize = true;
			this.labelStartTime.Location = new System.Drawing.Point(38, 77);
			this.labelStartTime.Name = "labelStartTime";
			this.labelStartTime.Size = new System.Drawing.Size(59, 12);
			this.labelStartTime.TabIndex = 14;
			this.labelStartTime.Text = "開始時刻：";
			// 
			// labelEndTime
			// 
			this.labelEndTime.AutoSize = true;
			this.labelEndTime.Location = new System.Drawing.Point(191, 77);
			this.labelEndTime.Name = "labelEndTime";
			this.labelEndTime.Size = new System.Drawing.Size(59, 12);
			this.labelEndTime.TabIndex = 15;
			this.labelEndTime.Text = "終了時刻：";
			// 
			// dateTimeEndTime
			// 
			this.dateTimeEndTime.CustomFormat = "HH:mm";
			this.dateTimeEndTime.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
			this.dateTimeEndTime.Location = new System.Drawing.Point(257, 72);
			this.dateTimeEndTime.MinDate = new System.DateTime(2010, 5, 27, 0, 0, 0, 0);
			this.dateTimeEndTime.Name = "dateTimeEndTime";
			this.dateTimeEndTime.ShowUpDown = true;
			this.dateTimeEndTime.Size = new System.Drawing.Size(68, 19);
			this.dateTimeEndTime.TabIndex = 25;
			this.dateTimeEndTime.Value = new System.DateTime(2010, 8, 3, 0, 0, 0, 0);
			// 
			// grpBoxPeakShift
			// 
			this.grpBoxPeakShift.Controls.Add(this.radioStopCharge);
			this.grpBoxPeakShift.Controls.Add(this.radioBatteryDriven);
			this.grpBoxPeakShift.Controls.Add(this.labelStartTime);
			this.grpBoxPeakShift.Controls.Add(this.dateTimeStartTime);
			this.grpBoxPeakShift.Controls.Add(this.labelEndTime);
			this.grpBoxPeakShift.Controls.Add(this.dateTimeEndTime);
			this.grpBoxPeakShift.Location = new System.Drawing.Point(12, 12);
			this.grpBoxPeakShift.Name = "grpBoxPeakShift";
			this.grpBoxPeakShift.Size = new System.Drawing.Size(403, 99);
			this.grpBoxPeakShift.TabIndex = 23;
			this.grpBoxPeakShift.TabStop = false;
			this.grpBoxPeakShift.Text = "ピークシフト機能に関する設定を行います。";
			// 
			// radioStopCharge
			// 
			this.radioStopCharge.AutoSize = true;
			this.radioStopCharge.Location = new System.Drawing.Point(21, 18);
			this.radioStopCharge.Name = "radioStopCharge";
			this.radioStopCharge.Size = new System.Drawing.Size(184, 16);
			this.radioStopCharge.TabIndex = 23;
			this.radioStopCharge.TabStop = true;
			this.radioStopCharge.Text = "バッテリーの充電を抑止します。(&S)";
			this.radioStopCharge.UseVisualStyleBackColor = true;
			// 
			// radioBatteryDriven
			// 
			this.radioBatteryDriven.AutoSize = true;
			this.radioBatteryDriven.Location = new System.Drawing.Point(21, 40);
			this.radioBatteryDriven.Name = "radioBatteryDriven";
			this.radioBatteryDriven.Size = new System.Drawing.Size(363, 16);
			this.radioBatteryDriven.TabIndex = 22;
			this.radioBatteryDriven.TabStop = true;
			this.radioBatteryDriven.Text = "AC電源からの電力供給を抑止し、バッテリー駆動のみで動作します。(&B)";
			this.radioBatteryDriven.UseVisualStyleBackColor = true;
			// 
			// btnOK
			// 
			this.btnOK.Image = ((System.Drawing.Image)(resources.GetObject("btnOK.Image")));
			this.btnOK.Location = new System.Drawing.Point(249, 117);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(80, 25);
			this.btnOK.TabIndex = 26;
			this.btnOK.Text = "OK";
			this.btnOK.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.btnOK.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Image = ((System.Drawing.Image)(resources.GetObject("btnCancel.Image")));
			this.btnCancel.Location = new System.Drawing.Point(335, 117);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(80, 25);
			this.btnCancel.TabIndex = 27;
			this.btnCancel.Text = "キャンセル";
			this.btnCancel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.btnCancel.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// FormPeakShiftSetting
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(428, 150);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.grpBoxPeakShift);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.Name = "FormPeakShiftSetting";
			this.ShowIcon = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "ピークシフト設定";
			this.grpBoxPeakShift.ResumeLayout(false);
			this.grpBoxPeakShift.PerformLayout();
			this.ResumeLayout(false);
		}

		#endregion

		private Melvato.Gui.Part.NgDateTimePicker dateTimeStartTime;
		private Melvato.Gui.Part.NgLabel labelStartTime;
		private Melvato.Gui.Part.NgLabel labelEndTime;
		private Melvato.Gui.Part.NgDateTimePicker dateTimeEndTime;
		private Melvato.Gui.Part.NgGroupBox grpBoxPeakShift;
		private Melvato.Gui.Part.NgRadioButton radioStopCharge;
		private Melvato.Gui.Part.NgRadioButton radioBatteryDriven;
		private Melvato.Gui.Part.NgOkButton btnOK;
		private Melvato.Gui.Part.NgCancelButton btnCancel;
	}
}
