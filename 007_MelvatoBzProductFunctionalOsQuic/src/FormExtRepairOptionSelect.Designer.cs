namespace Melvato.BzProduct.Functional.OsQuickRecovery.BzDlg {
	partial class FormExtRepairOptionSelect {
		/// <summary>
		/// 必要なデザイナ変数
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		#region Windows フォーム デザイナで生成されたコード

		/// <summary>
		/// デザイナ サポートに必要なメソッド
		/// </summary>
		private void InitializeComponent() {
			this.radioMulti = new Melvato.Gui.Part.NgRadioButton();
			this.radioSingle = new Melvato.Gui.Part.NgRadioButton();
			this.btnOK = new Melvato.Gui.Part.NgButton();
			this.btnCancel = new Melvato.Gui.Part.NgButton();
			this.labelPT = new Melvato.Gui.Part.NgLabel();
			this.labelME = new Melvato.Gui.Part.NgLabel();
			this.SuspendLayout();
			// 
			// radioMulti
			// 
			this.radioMulti.AutoSize = true;
			this.radioMulti.Location = new System.Drawing.Point(8, 48);
			this.radioMulti.Name = "radioMulti";
			this.radioMulti.Size = new System.Drawing.Size(88, 16);
			this.radioMulti.TabIndex = 2;
			this.radioMulti.Text = "複数環境(&M)";
			this.radioMulti.UseVisualStyleBackColor = true;
			// 
			// radioSingle
			// 
			this.radioSingle.AutoSize = true;
			this.radioSingle.Checked = true;
			this.radioSingle.Location = new System.Drawing.Point(8, 8);
			this.radioSingle.Name = "radioSingle";
			this.radioSingle.Size = new System.Drawing.Size(86, 16);
			this.radioSingle.TabIndex = 0;
			this.radioSingle.TabStop = true;
			this.radioSingle.Text = "単一環境(&S)";
			this.radioSingle.UseVisualStyleBackColor = true;
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point(344, 112);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(72, 24);
			this.btnOK.TabIndex = 4;
			this.btnOK.Text = "OK";
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(424, 112);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(72, 24);
			this.btnCancel.TabIndex = 5;
			this.btnCancel.Text = "キャンセル";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// labelPT
			// 
			this.labelPT.Location = new System.Drawing.Point(104, 8);
			this.labelPT.Name = "labelPT";
			this.labelPT.Size = new System.Drawing.Size(394, 24);
			this.labelPT.TabIndex = 1;
			this.labelPT.Text = "通常のパーティション単位の瞬間復元機能を利用する場合はこちらを選択してください（推奨）";
			// 
			// labelME
			// 
			this.labelME.Location = new System.Drawing.Point(104, 48);
			this.labelME.Name = "labelME";
			this.labelME.Size = new System.Drawing.Size(392, 56);
			this.labelME.TabIndex = 3;
			this.labelME.Text = "ベースとなるオリジナル環境から派生した環境を、最大8個作成することができ、それぞれの環境でパーティション単位の瞬間復元機能を利用することができます。複数環境の構築には専門知識が必要となりますので、利用時にはマニュアルをご参照の上、ご使用ください。";
			// 
			// FormExtRepairOptionSelect
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(506, 148);
			this.Controls.Add(this.labelME);
			this.Controls.Add(this.labelPT);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.radioMulti);
			this.Controls.Add(this.radioSingle);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormExtRepairOptionSelect";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "復元タイプの変更(詳細)";
			this.Load += new System.EventHandler(this.FormSubRepairOptionSelect);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		private Melvato.Gui.Part.NgRadioButton radioMulti;
		private Melvato.Gui.Part.NgRadioButton radioSingle;
		private Melvato.Gui.Part.NgButton btnOK;
		private Melvato.Gui.Part.NgButton btnCancel;
		private Melvato.Gui.Part.NgLabel labelPT;
		private Melvato.Gui.Part.NgLabel labelME;
	}
}
