namespace Melvato.BzProduct.Functional.SecurityCheck
{
    partial class ElearningDetailDialog
    {
        /// <summary>
        /// 必要なデザイナー変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private Melvato.Gui.Part.NgDataGridView dataGridView;
        private Melvato.Gui.Part.NgButton btnNgCancel;
        private Melvato.Gui.Part.NgOkButton btnClose;
        private System.Windows.Forms.DataGridViewImageColumn columnImage;
        private System.Windows.Forms.DataGridViewTextBoxColumn columnCode;
        private System.Windows.Forms.DataGridViewTextBoxColumn columnCourse;
        private System.Windows.Forms.DataGridViewTextBoxColumn columnExplanation;
        private System.Windows.Forms.DataGridViewTextBoxColumn columnLearningStartDate;
        private System.Windows.Forms.DataGridViewTextBoxColumn columnLearningEndDate;
        private System.Windows.Forms.DataGridViewTextBoxColumn columnProgressRate;
        private System.Windows.Forms.DataGridViewTextBoxColumn columnTestPassOrFail;
        private System.Windows.Forms.DataGridViewTextBoxColumn columnScore;
        private System.Windows.Forms.DataGridViewTextBoxColumn columnQuestionAnswerState;
        private System.Windows.Forms.DataGridViewTextBoxColumn columnNgCancellationDate;
        private System.Windows.Forms.DataGridViewTextBoxColumn columnNgCancellationReason;

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows フォーム デザイナーで生成されたコード

        /// <summary>
        /// デザイナー サポートに必要なメソッドです。
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ElearningDetailDialog));
            this.dataGridView = new Melvato.Gui.Part.NgDataGridView();
            this.columnImage = new System.Windows.Forms.DataGridViewImageColumn();
            this.columnCode = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.columnCourse = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.columnExplanation = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.columnLearningStartDate = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.columnLearningEndDate = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.columnProgressRate = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.columnTestPassOrFail = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.columnScore = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.columnQuestionAnswerState = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.columnNgCancellationDate = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.columnNgCancellationReason = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.btnNgCancel = new Melvato.Gui.Part.NgButton();
            this.btnClose = new Melvato.Gui.Part.NgOkButton();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).BeginInit();
            this.SuspendLayout();
            // dataGridView
            this.dataGridView.AllowUserToAddRows = false;
            this.dataGridView.AllowUserToDeleteRows = false;
            this.dataGridView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dataGridView.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dataGridView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.dataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.columnImage,
            this.columnCode,
            this.columnCourse,
            this.columnExplanation,
            this.columnLearningStartDate,
            this.columnLearningEndDate,
            this.columnProgressRate,
            this.columnTestPassOrFail,
            this.columnScore,
            this.columnQuestionAnswerState,
            this.columnNgCancellationDate,
            this.columnNgCancellationReason});
            this.dataGridView.Location = new System.Drawing.Point(12, 12);
            this.dataGridView.MultiSelect = false;
            this.dataGridView.Name = "dataGridView";
            this.dataGridView.ReadOnly = true;
            this.dataGridView.RowHeadersVisible = false;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.ControlText;
            this.dataGridView.RowsDefaultCellStyle = dataGridViewCellStyle1;
            this.dataGridView.RowTemplate.Height = 21;
            this.dataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView.Size = new System.Drawing.Size(887, 219);
            this.dataGridView.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.dataGridView.StandardTab = true;
            this.dataGridView.TabIndex = 1;
            this.dataGridView.RowEnter += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView_RowEnter);
            this.dataGridView.RowLeave += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView_RowLeave);
            // columnImage
            this.columnImage.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.columnImage.FillWeight = 30.78197F;
            this.columnImage.HeaderText = "";
            this.columnImage.MinimumWidth = 24;
            this.columnImage.Name = "columnImage";
            this.columnImage.ReadOnly = true;
            this.columnImage.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.columnImage.Width = 32;
            // columnCode
            this.columnCode.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.columnCode.FillWeight = 50F;
            this.columnCode.HeaderText = "状態";
            this.columnCode.MinimumWidth = 50;
            this.columnCode.Name = "columnCode";
            this.columnCode.ReadOnly = true;
            this.columnCode.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.columnCode.Width = 50;
            // columnCourse
            this.columnCourse.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.columnCourse.FillWeight = 150F;
            this.columnCourse.HeaderText = "コース名";
            this.columnCourse.MinimumWidth = 120;
            this.columnCourse.Name = "columnCourse";
            this.columnCourse.ReadOnly = true;
            this.columnCourse.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.columnCourse.Width = 120;
            // columnExplanation
            this.columnExplanation.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.columnExplanation.FillWeight = 150F;
            this.columnExplanation.HeaderText = "説明";
            this.columnExplanation.MinimumWidth = 150;
            this.columnExplanation.Name = "columnExplanation";
            this.columnExplanation.ReadOnly = true;
            this.columnExplanation.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.columnExplanation.Width = 150;
            // columnLearningStartDate
            this.columnLearningStartDate.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.columnLearningStartDate.FillWeight = 68.27003F;
            this.columnLearningStartDate.HeaderText = "受講開始日";
            this.columnLearningStartDate.MinimumWidth = 80;
            this.columnLearningStartDate.Name = "columnLearningStartDate";
            this.columnLearningStartDate.ReadOnly = true;
            this.columnLearningStartDate.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.columnLearningStartDate.Width = 80;
            // columnLearningEndDate
            this.columnLearningEndDate.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.columnLearningEndDate.FillWeight = 65.97032F;
            this.columnLearningEndDate.HeaderText = "受講終了日";
            this.columnLearningEndDate.MinimumWidth = 80;
            this.columnLearningEndDate.Name = "columnLearningEndDate";
            this.columnLearningEndDate.ReadOnly = true;
            this.columnLearningEndDate.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.columnLearningEndDate.Width = 80;
            // columnProgressRate
            this.columnProgressRate.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            this.columnProgressRate.DefaultCellStyle = dataGridViewCellStyle2;
            this.columnProgressRate.FillWeight = 79.85722F;
            this.columnProgressRate.HeaderText = "教育進捗状況(%)";
            this.columnProgressRate.MinimumWidth = 100;
            this.columnProgressRate.Name = "columnProgressRate";
            this.columnProgressRate.ReadOnly = true;
            this.columnProgressRate.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // columnTestPassOrFail
            this.columnTestPassOrFail.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.columnTestPassOrFail.FillWeight = 68.06462F;
            this.columnTestPassOrFail.HeaderText = "テスト合否";
            this.columnTestPassOrFail.MinimumWidth = 80;
            this.columnTestPassOrFail.Name = "columnTestPassOrFail";
            this.columnTestPassOrFail.ReadOnly = true;
            this.columnTestPassOrFail.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.columnTestPassOrFail.Width = 80;
            // columnScore
            this.columnScore.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            this.columnScore.DefaultCellStyle = dataGridViewCellStyle3;
            this.columnScore.FillWeight = 65.49907F;
            this.columnScore.HeaderText = "テスト点数（点）";
            this.columnScore.MinimumWidth = 90;
            this.columnScore.Name = "columnScore";
            this.columnScore.ReadOnly = true;
            this.columnScore.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.columnScore.Width = 90;
            // columnQuestionAnswerState
            this.columnQuestionAnswerState.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.columnQuestionAnswerState.FillWeight = 77.24883F;
            this.columnQuestionAnswerState.HeaderText = "アンケート提出状況";
            this.columnQuestionAnswerState.MinimumWidth = 110;
            this.columnQuestionAnswerState.Name = "columnQuestionAnswerState";
            this.columnQuestionAnswerState.ReadOnly = true;
            this.columnQuestionAnswerState.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.columnQuestionAnswerState.Width = 110;
            // columnNgCancellationDate
            this.columnNgCancellationDate.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.columnNgCancellationDate.FillWeight = 66.3014F;
            this.columnNgCancellationDate.HeaderText = "NG解除日時";
            this.columnNgCancellationDate.MinimumWidth = 80;
            this.columnNgCancellationDate.Name = "columnNgCancellationDate";
            this.columnNgCancellationDate.ReadOnly = true;
            this.columnNgCancellationDate.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.columnNgCancellationDate.Width = 80;
            // columnNgCancellationReason
            this.columnNgCancellationReason.FillWeight = 150F;
            this.columnNgCancellationReason.HeaderText = "NG解除理由";
            this.columnNgCancellationReason.MinimumWidth = 80;
            this.columnNgCancellationReason.Name = "columnNgCancellationReason";
            this.columnNgCancellationReason.ReadOnly = true;
            this.columnNgCancellationReason.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // btnNgCancel
            this.btnNgCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnNgCancel.BackColor = System.Drawing.SystemColors.Control;
            this.btnNgCancel.Location = new System.Drawing.Point(12, 250);
            this.btnNgCancel.Name = "btnNgCancel";
            this.btnNgCancel.Size = new System.Drawing.Size(100, 27);
            this.btnNgCancel.TabIndex = 2;
            this.btnNgCancel.Text = "NG解除(&D)";
            this.btnNgCancel.UseVisualStyleBackColor = true;
            this.btnNgCancel.Click += new System.EventHandler(this.btnNgCancel_Click);
            // btnClose
            this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClose.BackColor = System.Drawing.SystemColors.Control;
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnClose.Image = ((System.Drawing.Image)(resources.GetObject("btnClose.Image")));
            this.btnClose.Location = new System.Drawing.Point(799, 250);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(100, 27);
            this.btnClose.TabIndex = 0;
            this.btnClose.Text = "閉じる(&C)";
            this.btnClose.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnClose.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // ElearningDetailDialog
            this.AcceptButton = this.btnClose;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnClose;
            this.ClientSize = new System.Drawing.Size(913, 289);
            this.Controls.Add(this.dataGridView);
            this.Controls.Add(this.btnNgCancel);
            this.Controls.Add(this.btnClose);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(600, 300);
            this.Name = "ElearningDetailDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "詳細結果情報（教育）";
            this.Load += new System.EventHandler(this.ElearningDetailDialog_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
