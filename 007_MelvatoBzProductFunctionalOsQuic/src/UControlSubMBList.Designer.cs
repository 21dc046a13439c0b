namespace Melvato.BzProduct.Functional.OsQuickRecovery.BzDlg
{
    partial class UControlSubMBList
    {
        /// <summary>
        /// 必要なデザイナー変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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

        #region コンポーネント デザイナーで生成されたコード

        /// <summary>
        /// デザイナー サポートに必要なメソッドです。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UControlSubMBList));
            this.chkMultiBoot = new Melvato.Gui.Part.NgCheckBox();
            this.listMultiBoot = new Melvato.Gui.Part.NgListView();
            this.columnNo = new System.Windows.Forms.ColumnHeader();
            this.columnLabel = new System.Windows.Forms.ColumnHeader();
            this.columnPartition = new System.Windows.Forms.ColumnHeader();
            this.imageListBootDrive = new System.Windows.Forms.ImageList(this.components);
            this.btnAdd = new Melvato.Gui.Part.NgButton();
            this.btnEdit = new Melvato.Gui.Part.NgButton();
            this.btnDel = new Melvato.Gui.Part.NgButton();
            this.chkStartMenu = new Melvato.Gui.Part.NgCheckBox();
            this.labelWaitTime = new Melvato.Gui.Part.NgLabel();
            this.labelSecond = new Melvato.Gui.Part.NgLabel();
            this.numericWaitTime = new Melvato.Gui.Part.NgNumericUpDown();
            this.grpOption = new Melvato.Gui.Part.NgGroupBox();
            this.btnUp = new System.Windows.Forms.Button();
            this.btnDown = new System.Windows.Forms.Button();
            this.labelDescription = new System.Windows.Forms.Label();
            this.labelBootKindPrefix = new Melvato.Gui.Part.NgLabel();
            this.labelBootKind = new Melvato.Gui.Part.NgLabel();
            ((System.ComponentModel.ISupportInitialize)(this.numericWaitTime)).BeginInit();
            this.grpOption.SuspendLayout();
            this.SuspendLayout();
            // 
            // chkMultiBoot
            // 
            this.chkMultiBoot.AutoSize = true;
            this.chkMultiBoot.Location = new System.Drawing.Point(0, 0);
            this.chkMultiBoot.Name = "chkMultiBoot";
            this.chkMultiBoot.Size = new System.Drawing.Size(181, 16);
            this.chkMultiBoot.TabIndex = 0;
            this.chkMultiBoot.Text = "マルチブート環境の設定を行う(&O)";
            this.chkMultiBoot.UseVisualStyleBackColor = true;
            this.chkMultiBoot.CheckedChanged += new System.EventHandler(this.chkMultiBoot_CheckedChanged);
            // 
            // listMultiBoot
            // 
            this.listMultiBoot.AutoSizeColumnsMode = Melvato.Gui.Part.NgListView.AutoSizeColumnsModeStyle.Fill;
            this.listMultiBoot.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnNo,
            this.columnLabel,
            this.columnPartition});
            this.listMultiBoot.DefaultFillColumn = 1;
            this.listMultiBoot.Enabled = false;
            this.listMultiBoot.FullRowSelect = true;
            this.listMultiBoot.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.listMultiBoot.HideSelection = false;
            this.listMultiBoot.Location = new System.Drawing.Point(0, 53);
            this.listMultiBoot.MultiSelect = false;
            this.listMultiBoot.Name = "listMultiBoot";
            this.listMultiBoot.Size = new System.Drawing.Size(552, 112);
            this.listMultiBoot.SmallImageList = this.imageListBootDrive;
            this.listMultiBoot.TabIndex = 1;
            this.listMultiBoot.UseCompatibleStateImageBehavior = false;
            this.listMultiBoot.View = System.Windows.Forms.View.Details;
            this.listMultiBoot.MouseDown += new System.Windows.Forms.MouseEventHandler(this.listMultiBoot_MouseDown);
            // 
            // columnNo
            // 
            this.columnNo.Text = "No";
            this.columnNo.Width = 80;
            // 
            // columnLabel
            // 
            this.columnLabel.Text = "ラベル";
            this.columnLabel.Width = 388;
            // 
            // columnPartition
            // 
            this.columnPartition.Text = "Partition";
            this.columnPartition.Width = 80;
            // 
            // imageListBootDrive
            // 
            this.imageListBootDrive.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListBootDrive.ImageStream")));
            this.imageListBootDrive.TransparentColor = System.Drawing.Color.Transparent;
            this.imageListBootDrive.Images.SetKeyName(0, "Radio_Drive_Off.bmp");
            this.imageListBootDrive.Images.SetKeyName(1, "Radio_Drive_Red.bmp");
            this.imageListBootDrive.Images.SetKeyName(2, "Radio_Drive_Blue.bmp");
            // 
            // btnAdd
            // 
            this.btnAdd.BackColor = System.Drawing.SystemColors.Control;
            this.btnAdd.Enabled = false;
            this.btnAdd.Location = new System.Drawing.Point(0, 173);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(72, 24);
            this.btnAdd.TabIndex = 5;
            this.btnAdd.Text = "追加(&A)...";
            this.btnAdd.UseVisualStyleBackColor = true;
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // btnEdit
            // 
            this.btnEdit.BackColor = System.Drawing.SystemColors.Control;
            this.btnEdit.Enabled = false;
            this.btnEdit.Location = new System.Drawing.Point(80, 173);
            this.btnEdit.Name = "btnEdit";
            this.btnEdit.Size = new System.Drawing.Size(72, 24);
            this.btnEdit.TabIndex = 6;
            this.btnEdit.Text = "変更(&E)...";
            this.btnEdit.UseVisualStyleBackColor = true;
            this.btnEdit.Click += new System.EventHandler(this.btnEdit_Click);
            // 
            // btnDel
            // 
            this.btnDel.BackColor = System.Drawing.SystemColors.Control;
            this.btnDel.Enabled = false;
            this.btnDel.Location = new System.Drawing.Point(160, 173);
            this.btnDel.Name = "btnDel";
            this.btnDel.Size = new System.Drawing.Size(72, 24);
            this.btnDel.TabIndex = 7;
            this.btnDel.Text = "削除(&D)";
            this.btnDel.UseVisualStyleBackColor = true;
            this.btnDel.Click += new System.EventHandler(this.btnDel_Click);
            // 
            // chkStartMenu
            // 
            this.chkStartMenu.AutoSize = true;
            this.chkStartMenu.Location = new System.Drawing.Point(16, 25);
            this.chkStartMenu.Name = "chkStartMenu";
            this.chkStartMenu.Size = new System.Drawing.Size(234, 16);
            this.chkStartMenu.TabIndex = 0;
            this.chkStartMenu.Text = "PCの起動時のOS選択画面を表示させる(&V)";
            this.chkStartMenu.UseVisualStyleBackColor = true;
            this.chkStartMenu.CheckedChanged += new System.EventHandler(this.chkStartTime_CheckedChanged);
            // 
            // labelWaitTime
            // 
            this.labelWaitTime.AutoSize = true;
            this.labelWaitTime.Enabled = false;
            this.labelWaitTime.Location = new System.Drawing.Point(415, 26);
            this.labelWaitTime.Name = "labelWaitTime";
            this.labelWaitTime.Size = new System.Drawing.Size(68, 12);
            this.labelWaitTime.TabIndex = 1;
            this.labelWaitTime.Text = "表示時間(&T)";
            // 
            // labelSecond
            // 
            this.labelSecond.AutoSize = true;
            this.labelSecond.Enabled = false;
            this.labelSecond.Location = new System.Drawing.Point(551, 26);
            this.labelSecond.Name = "labelSecond";
            this.labelSecond.Size = new System.Drawing.Size(17, 12);
            this.labelSecond.TabIndex = 3;
            this.labelSecond.Text = "秒";
            // 
            // numericWaitTime
            // 
            this.numericWaitTime.Enabled = false;
            this.numericWaitTime.Location = new System.Drawing.Point(495, 23);
            this.numericWaitTime.Maximum = new decimal(new int[] {
            999,
            0,
            0,
            0});
            this.numericWaitTime.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericWaitTime.Name = "numericWaitTime";
            this.numericWaitTime.Size = new System.Drawing.Size(56, 19);
            this.numericWaitTime.TabIndex = 2;
            this.numericWaitTime.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.numericWaitTime.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // grpOption
            // 
            this.grpOption.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.grpOption.BorderColor = System.Drawing.SystemColors.ControlDark;
            this.grpOption.Controls.Add(this.numericWaitTime);
            this.grpOption.Controls.Add(this.chkStartMenu);
            this.grpOption.Controls.Add(this.labelSecond);
            this.grpOption.Controls.Add(this.labelWaitTime);
            this.grpOption.Enabled = false;
            this.grpOption.Location = new System.Drawing.Point(0, 261);
            this.grpOption.Name = "grpOption";
            this.grpOption.Size = new System.Drawing.Size(589, 56);
            this.grpOption.TabIndex = 8;
            this.grpOption.TabStop = false;
            this.grpOption.Text = "オプション";
            // 
            // btnUp
            // 
            this.btnUp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnUp.Location = new System.Drawing.Point(560, 53);
            this.btnUp.Name = "btnUp";
            this.btnUp.Size = new System.Drawing.Size(30, 23);
            this.btnUp.TabIndex = 2;
            this.btnUp.Text = "▲";
            this.btnUp.UseVisualStyleBackColor = true;
            this.btnUp.Click += new System.EventHandler(this.btnUp_Click);
            // 
            // btnDown
            // 
            this.btnDown.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnDown.Location = new System.Drawing.Point(560, 85);
            this.btnDown.Name = "btnDown";
            this.btnDown.Size = new System.Drawing.Size(30, 23);
            this.btnDown.TabIndex = 3;
            this.btnDown.Text = "▼";
            this.btnDown.UseVisualStyleBackColor = true;
            this.btnDown.Click += new System.EventHandler(this.btnDown_Click);
            // 
            // labelDescription
            // 
            this.labelDescription.AutoSize = true;
            this.labelDescription.Enabled = false;
            this.labelDescription.Location = new System.Drawing.Point(0, 205);
            this.labelDescription.Name = "labelDescription";
            this.labelDescription.Size = new System.Drawing.Size(0, 12);
            this.labelDescription.TabIndex = 4;
            // 
            // labelBootKindPrefix
            // 
            this.labelBootKindPrefix.AutoSize = true;
            this.labelBootKindPrefix.Location = new System.Drawing.Point(3, 28);
            this.labelBootKindPrefix.Name = "labelBootKindPrefix";
            this.labelBootKindPrefix.Size = new System.Drawing.Size(62, 12);
            this.labelBootKindPrefix.TabIndex = 9;
            this.labelBootKindPrefix.Text = "ブート種別：";
            // 
            // labelBootKind
            // 
            this.labelBootKind.AutoSize = true;
            this.labelBootKind.Location = new System.Drawing.Point(71, 28);
            this.labelBootKind.Name = "labelBootKind";
            this.labelBootKind.Size = new System.Drawing.Size(71, 12);
            this.labelBootKind.TabIndex = 10;
            this.labelBootKind.Text = "レガシーブート";
            // 
            // UControlSubMBList
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.labelBootKind);
            this.Controls.Add(this.labelBootKindPrefix);
            this.Controls.Add(this.labelDescription);
            this.Controls.Add(this.btnDown);
            this.Controls.Add(this.btnUp);
            this.Controls.Add(this.grpOption);
            this.Controls.Add(this.btnDel);
            this.Controls.Add(this.btnEdit);
            this.Controls.Add(this.btnAdd);
            this.Controls.Add(this.listMultiBoot);
            this.Controls.Add(this.chkMultiBoot);
            this.Name = "UControlSubMBList";
            this.Size = new System.Drawing.Size(592, 448);
            this.Load += new System.EventHandler(this.UControlMultiBootList_Load);
            this.VisibleChanged += new System.EventHandler(this.UControlSubMBList_VisibleChanged);
            ((System.ComponentModel.ISupportInitialize)(this.numericWaitTime)).EndInit();
            this.grpOption.ResumeLayout(false);
            this.grpOption.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ColumnHeader columnNo;
        private System.Windows.Forms.ColumnHeader columnLabel;
        private System.Windows.Forms.ColumnHeader columnPartition;
        private Melvato.Gui.Part.NgCheckBox chkMultiBoot;
        private Melvato.Gui.Part.NgListView listMultiBoot;
        private Melvato.Gui.Part.NgButton btnAdd;
        private Melvato.Gui.Part.NgButton btnEdit;
        private Melvato.Gui.Part.NgButton btnDel;
        private Melvato.Gui.Part.NgCheckBox chkStartMenu;
        private Melvato.Gui.Part.NgLabel labelWaitTime;
        private Melvato.Gui.Part.NgLabel labelSecond;
        private Melvato.Gui.Part.NgNumericUpDown numericWaitTime;
        private Melvato.Gui.Part.NgGroupBox grpOption;
        private System.Windows.Forms.ImageList imageListBootDrive;
        private System.Windows.Forms.Button btnUp;
        private System.Windows.Forms.Button btnDown;
        private System.Windows.Forms.Label labelDescription;
        private Melvato.Gui.Part.NgLabel labelBootKindPrefix;
        private Melvato.Gui.Part.NgLabel labelBootKind;
    }
}
