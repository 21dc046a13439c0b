namespace Melvato.BzProduct.Functional.OsQuickRecovery.BzDlg
{
	partial class FormSubMBUefiAdd
	{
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
			this.btnCancel = new Melvato.Gui.Part.NgButton();
			this.btnOK = new Melvato.Gui.Part.NgButton();
			this.labelItem = new Melvato.Gui.Part.NgLabel();
			this.textLabelName = new Melvato.Gui.Part.NgTextBox();
			this.labelName = new Melvato.Gui.Part.NgLabel();
			this.cmbUefiItem = new Melvato.Gui.Part.NgComboBox();
			this.labelUefiItemDescription = new Melvato.Gui.Part.NgLabel();
			this.textUefiItem = new Melvato.Gui.Part.NgTextBox();
			this.labelNameDescription = new Melvato.Gui.Part.NgLabel();
			this.SuspendLayout();
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnCancel.BackColor = System.Drawing.SystemColors.Control;
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(324, 142);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(72, 26);
			this.btnCancel.TabIndex = 10;
			this.btnCancel.Text = "キャンセル";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// btnOK
			// 
			this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnOK.BackColor = System.Drawing.SystemColors.Control;
			this.btnOK.Location = new System.Drawing.Point(245, 142);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(72, 26);
			this.btnOK.TabIndex = 9;
			this.btnOK.Text = "OK";
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// labelItem
			// 
			this.labelItem.AutoSize = true;
			this.labelItem.Location = new System.Drawing.Point(11, 81);
			this.labelItem.Name = "labelItem";
			this.labelItem.Size = new System.Drawing.Size(57, 12);
			this.labelItem.TabIndex = 4;
			this.labelItem.Text = "識別名(&N)";
			// 
			// textLabelName
			// 
			this.textLabelName.ImeMode = System.Windows.Forms.ImeMode.Disable;
			this.textLabelName.Location = new System.Drawing.Point(89, 12);
			this.textLabelName.MaxLength = 64;
			this.textLabelName.Name = "textLabelName";
			this.textLabelName.Size = new System.Drawing.Size(261, 19);
			this.textLabelName.TabIndex = 2;
			// 
			// labelName
			// 
			this.labelName.AutoSize = true;
			this.labelName.Location = new System.Drawing.Point(11, 15);
			this.labelName.Name = "labelName";
			this.labelName.Size = new System.Drawing.Size(47, 12);
			this.labelName.TabIndex = 1;
			this.labelName.Text = "ラベル(&L)";
			// 
			// cmbUefiItem
			// 
			this.cmbUefiItem.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbUefiItem.FormattingEnabled = true;
			this.cmbUefiItem.Location = new System.Drawing.Point(89, 78);
			this.cmbUefiItem.Name = "cmbUefiItem";
			this.cmbUefiItem.Size = new System.Drawing.Size(261, 20);
			this.cmbUefiItem.TabIndex = 5;
			// 
			// labelUefiItemDescription
			// 
			this.labelUefiItemDescription.AutoSize = true;
			this.labelUefiItemDescription.Location = new System.Drawing.Point(87, 101);
			this.labelUefiItemDescription.Name = "labelUefiItemDescription";
			this.labelUefiItemDescription.Size = new System.Drawing.Size(296, 12);
			this.labelUefiItemDescription.TabIndex = 6;
			this.labelUefiItemDescription.Text = "インストールされているOSを識別するための名前を入力します。";
			// 
			// textUefiItem
			// 
			this.textUefiItem.ImeMode = System.Windows.Forms.ImeMode.Disable;
			this.textUefiItem.Location = new System.Drawing.Point(89, 79);
			this.textUefiItem.MaxLength = 64;
			this.textUefiItem.Name = "textUefiItem";
			this.textUefiItem.Size = new System.Drawing.Size(261, 19);
			this.textUefiItem.TabIndex = 5;
			this.textUefiItem.Visible = false;
			// 
			// labelNameDescription
			// 
			this.labelNameDescription.AutoSize = true;
			this.labelNameDescription.Location = new System.Drawing.Point(87, 34);
			this.labelNameDescription.Name = "labelNameDescription";
			this.labelNameDescription.Size = new System.Drawing.Size(245, 24);
			this.labelNameDescription.TabIndex = 3;
			this.labelNameDescription.Text = "起動OS選択画面に表示させる名称を入力します。\r\n64文字までの半角英数記号が使えます。";
			// 
			// FormSubMBUefiAdd
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(408, 180);
			this.Controls.Add(this.cmbUefiItem);
			this.Controls.Add(this.labelUefiItemDescription);
			this.Controls.Add(this.labelNameDescription);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.labelItem);
			this.Controls.Add(this.textUefiItem);
			this.Controls.Add(this.textLabelName);
			this.Controls.Add(this.labelName);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormSubMBUefiAdd";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "マルチブート設定の追加/変更";
			this.Load += new System.EventHandler(this.FormSubMBUefiAdd_Load);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private Melvato.Gui.Part.NgButton btnCancel;
		private Melvato.Gui.Part.NgButton btnOK;
		private Melvato.Gui.Part.NgLabel labelItem;
		private Melvato.Gui.Part.NgTextBox textLabelName;
		private Melvato.Gui.Part.NgLabel labelName;
		private Melvato.Gui.Part.NgComboBox cmbUefiItem;
		private Melvato.Gui.Part.NgLabel labelUefiItemDescription;
		private Melvato.Gui.Part.NgTextBox textUefiItem;
		private Melvato.Gui.Part.NgLabel labelNameDescription;
	}
}
