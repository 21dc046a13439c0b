using System;
using Melvato.Gui.Part;

namespace Melvato.BzProduct.Functional.OsQuickRecovery.BzDlg {
    partial class FormSubMBAdd {
        /// <summary>
        /// 必要なデザイナー変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows フォーム デザイナーで生成されたコード

        /// <summary>
        /// デザイナー サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディターで変更しないでください。
        /// </summary>
        private void InitializeComponent() {
            this.labelName = new NgLabel();
            this.textLabelName = new NgTextBox();
            this.labelPartition = new NgLabel();
            this.comboPartition = new NgComboBox();
            this.btnOK = new NgButton();
            this.btnCancel = new NgButton();
            this.SuspendLayout();
            // 
            // labelName
            // 
            this.labelName.AutoSize = true;
            this.labelName.Location = new System.Drawing.Point(8, 11);
            this.labelName.Name = "labelName";
            this.labelName.Size = new System.Drawing.Size(47, 12);
            this.labelName.TabIndex = 0;
            this.labelName.Text = "ラベル(&L)";
            // 
            // textLabelName
            // 
            this.textLabelName.ImeMode = System.Windows.Forms.ImeMode.Disable;
            this.textLabelName.Location = new System.Drawing.Point(128, 8);
            this.textLabelName.MaxLength = 64;
            this.textLabelName.Name = "textLabelName";
            this.textLabelName.Size = new System.Drawing.Size(176, 19);
            this.textLabelName.TabIndex = 1;
            // 
            // labelPartition
            // 
            this.labelPartition.AutoSize = true;
            this.labelPartition.Location = new System.Drawing.Point(8, 44);
            this.labelPartition.Name = "labelPartition";
            this.labelPartition.Size = new System.Drawing.Size(105, 12);
            this.labelPartition.TabIndex = 2;
            this.labelPartition.Text = "パーティション番号(&P)";
            // 
            // comboPartition
            // 
            this.comboPartition.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboPartition.FormattingEnabled = true;
            this.comboPartition.Items.AddRange(new object[] {
            "0",
            "1",
            "2",
            "3"});
            this.comboPartition.Location = new System.Drawing.Point(128, 40);
            this.comboPartition.Name = "comboPartition";
            this.comboPartition.Size = new System.Drawing.Size(56, 20);
            this.comboPartition.TabIndex = 3;
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(152, 72);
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
            this.btnCancel.Location = new System.Drawing.Point(232, 72);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(72, 24);
            this.btnCancel.TabIndex = 5;
            this.btnCancel.Text = "キャンセル";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // FormSubMBAdd
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(314, 108);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.comboPartition);
            this.Controls.Add(this.labelPartition);
            this.Controls.Add(this.textLabelName);
            this.Controls.Add(this.labelName);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormSubMBAdd";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "マルチブート設定の追加/変更";
            this.Load += new System.EventHandler(this.FormMultiBoot_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private NgLabel labelName;
        private NgTextBox textLabelName;
        private NgLabel labelPartition;
        private NgComboBox comboPartition;
        private NgButton btnOK;
        private NgButton btnCancel;
    }
}
