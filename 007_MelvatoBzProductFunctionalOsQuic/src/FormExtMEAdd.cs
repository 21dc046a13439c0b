/*
 * A dialog collects a name, a comment and an environment identifier for an environment, either a
 * new one or one given by its ID. The caller constructs it, then sets EnvID, FreeIDList and
 * EnvNameList before showing it, because the constructor resets them. On load the combo gets
 * either the one given ID, locked, or the free IDs. On OK the inputs are checked in a fixed order
 * and only the first failure is reported. On success the values are copied back, so the caller
 * reads EnvID, EnvName and EnvComment after an OK result.
 */
using Melvato.Common;
using Melvato.Gui.Dialog;
using Melvato.Gui.Part;
using System;
using System.Collections.Generic;
using System.Windows.Forms;


namespace Melvato.BzProduct.Functional.OsQuickRecovery.BzDlg
{
	/// <summary>
	/// OS状態追加。
	/// </summary>
	internal class FormExtMEAdd : NgForm
	{
		#region メンバ

		/// <summary>環境ID</summary>
		private int envID;
		/// <summary>空き環境ID</summary>
		private List<int> freeIDList;
		/// <summary>環境名</summary>
		private string envName;
		/// <summary>環境コメント</summary>
		private string envComment;

		/// <summary>環境名配列</summary>
		private List<string> envNameList;

		/// <summary>コンポーネント</summary>
		private System.ComponentModel.IContainer components;
		private NgLabel labelNew;
		private NgLabel labelName;
		private NgTextBox textName;
		private NgLabel labelComment;
		private NgTextBox textComment;
		private NgLabel labelEnvID;
		private NgComboBox comboEnvID;
		private NgLabel labelExp;
		private NgButton btnOK;
		private NgButton btnCancel;

		#endregion

		#region プロパティ
		/// <summary>
		/// 空き環境ID。
		/// </summary>
		public List<int> FreeIDList
		{
			// Write-only; the IDs are zero-based and InitDialog shows each one plus one.
			set
			{
				this.freeIDList = value;
			}
		}

		/// <summary>
		/// 環境ID。
		/// </summary>
		public int EnvID
		{
			get
			{
				return this.envID;
			}
			set
			{
				this.envID = value;
			}
		}

		/// <summary>
		/// 環境名。
		/// </summary>
		public string EnvName
		{
			get
			{
				return this.envName;
			}
			set
			{
				this.envName = value;
			}
		}

		/// <summary>
		/// 環境コメント。
		/// </summary>
		public string EnvComment
		{
			get
			{
				return this.envComment;
			}
			set
			{
				this.envComment = value;
			}
		}


		/// <summary>
		/// 環境名配列。
		/// </summary>
		public List<string> EnvNameList
		{
			get
			{
				return this.envNameList;
			}
			set
			{
				this.envNameList = value;
			}
		}
		#endregion

		#region コンストラクタ

		/// <summary>
		/// OSメンテナンス状態追加ダイアログのコンストラクタ。
		/// </summary>
		public FormExtMEAdd()
		{
			NcLogger.Trace(System.Reflection.MethodInfo.GetCurrentMethod(), "FormExtMEAdd");

			this.InitializeComponent();
			// This runs after the controls are built and resets every field to its default, so
			// property values set before this point would be lost.
			this.InitializeData();
		}

		/// <summary>
		/// finalize。
		/// </summary>
		~FormExtMEAdd()
		{
		}
		#endregion

		#region 公開メソッド
		/// <summary>
		/// データ初期化処理。
		/// </summary>
		public void InitializeData()
		{
			NcLogger.Trace(System.Reflection.MethodInfo.GetCurrentMethod(), "InitializeData");

			// -1 means no existing environment. InitDialog then offers the free IDs, and
			// IsSameName treats every list index as a different environment.
			this.envID = -1;
			this.freeIDList = new List<int>();
			this.envName = string.Empty;
			this.envComment = string.Empty;
			this.envNameList = new List<string>();
		}

		#endregion

		#region プライベートメソッド

		/// <summary>
		/// キャンセル押下処理。
		/// </summary>
		/// <param name="sender">送信通知オブジェクト。</param>
		/// <param name="e">イベントデータ。</param>
		private void btnCancel_Click(object sender, EventArgs e)
		{
			NcLogger.Trace(System.Reflection.MethodInfo.GetCurrentMethod(), "btnCancel_Click");

			//閉じる
			this.Close();
		}

		/// <summary>
		/// OK押下処理。
		/// </summary>
		/// <param name="sender">送信通知オブジェクト</param>
		/// <param name="e">イベントデータ</param>
		private void btnOK_Click(object sender, EventArgs e)
		{
			NcLogger.Trace(System.Reflection.MethodInfo.GetCurrentMethod(), "btnOK_Click");

			bool errorFlag = false;

			//ダイアログのタイトル
			string boxTitle = NcMessage.GetMessage("BZD-0269");
			//ダイアログオブジェクト生成
			BzDlgFunc bzDlgFunc = new BzDlgFunc();

			//名前入力チェック
			if(String.IsNullOrEmpty(this.textName.Text))
			{
				//メッセージ表示
				NgMessageBox.ShowMessage(NcMessage.GetMessage("BZD-0050"), boxTitle, MessageBoxIcon.Exclamation);
				this.textName.Focus();
				errorFlag = true;
			}
			else
			{
				//名前重複チェック
				errorFlag = this.IsSameName();
				// envID still holds the value the caller passed, because GetSettingData has not
				// run yet. So in edit mode the entry's own name does not count as a clash.
				if(errorFlag)
				{
					//違う名前を入力してください
					NgMessageBox.ShowMessage(NcMessage.GetMessage("BZD-0051"), boxTitle, MessageBoxIcon.Exclamation);
					this.textName.Focus();
					errorFlag = true;
				}

			}

			//コメント入力チェック
			if(String.IsNullOrEmpty(this.textComment.Text) && !errorFlag)
			{
				//コメントを入力してください
				NgMessageBox.ShowMessage(NcMessage.GetMessage("BZD-0053"), boxTitle, MessageBoxIcon.Exclamation);
				this.textComment.Focus();
				errorFlag = true;
			}

			//環境ID選択チェック
			if(this.comboEnvID.SelectedIndex == -1 && !errorFlag)
			{
				//環境識別子を指定してください
				NgMessageBox.ShowMessage(NcMessage.GetMessage("BZD-0055") , boxTitle, MessageBoxIcon.Exclamation);
				this.comboEnvID.Focus();
				errorFlag = true;
			}

			//ダイアログ情報取得
			if(!errorFlag)
			{
				// DialogResult is set only when every check passes, and setting it closes the
				// modally shown form. btnOK has no DialogResult of its own, so a failed check
				// leaves the dialog open.
				this.GetSettingData();
				this.DialogResult = DialogResult.OK;
			}
		}

		/// <summary>
		/// 画面情報を取得する
		/// </summary>
		private void GetSettingData()
		{
			NcLogger.Trace(System.Reflection.MethodInfo.GetCurrentMethod(), "GetSettingData");

			this.envName = this.textName.Text;
			this.envComment = this.textComment.Text;
			// The combo shows one-based numbers that were added as ints, so this parse matches
			// them. Selecting "3" stores 2 after the decrement.
			this.envID = int.Parse(this.comboEnvID.Text);
			//UIに表示する状況番号は1から開始しているため
			//UI側の環境IDから1減らしたものを内部変数に保持する。
			this.envID--;
		}
		/// <summary>
		/// ダイアログ初期化処理。
		/// </summary>
		private void InitDialog()
		{
			NcLogger.Trace(System.Reflection.MethodInfo.GetCurrentMethod(), "InitDialog");

			//環境ID選択コンボ初期化
			this.comboEnvID.Items.Clear();
			// Edit mode: the combo holds only the existing ID and is disabled, so the name and
			// comment can change but the ID cannot.
			if(this.envID != -1)
			{
				//環境情報が指定されていれば、環境情報を表示する。
				this.textName.Text = this.envName;
				this.textComment.Text = this.envComment;

				this.comboEnvID.Items.Add(this.envID + 1);
				this.comboEnvID.SelectedIndex = 0;
				this.comboEnvID.Enabled = false;

			}
			else
			{
				//コンボに空き環境IDを追加。
				for(int index = 0; index < this.freeIDList.Count; index++)
				{
					int temp = this.freeIDList[index];
					// Free IDs {0, 2} appear as the choices 1 and 3.
					this.comboEnvID.Items.Add(temp + 1);
				}
			}

			//説明文言
			this.labelExp.Text = NcMessage.GetMessage("BZD-0056");

		}

		/// <summary>
		/// 起動時処理。
		/// </summary>
		/// <param name="sender">送信通知オブジェクト</param>
		/// <param name="e">イベントデータ</param>
		private void FormMakeEnv_Load(object sender, EventArgs e)
		{
			NcLogger.Trace(System.Reflection.MethodInfo.GetCurrentMethod(), "FormMakeEnv_Load");

			//画面初期化処理
			this.InitDialog();
		}


		/// <summary>
		/// 名前が同じかどうか比較する
		/// </summary>
		/// <returns> true : 同じもの</returns>
		private bool IsSameName()
		{
			NcLogger.Trace(System.Reflection.MethodInfo.GetCurrentMethod(), "CheckSameName");

			// Each index of envNameList is taken as the environment ID of that name.
			int totalNameNum = this.envNameList.Count;
			for(int index = 0; index < totalNameNum; index++)
			{
				//既存の環境名で選択したIDと違うものだったら
				if(this.textName.Text.Equals(this.envNameList[index]) && this.envID != index)
				{
					//OSメンテナンス状態名が既存の環境名と重複します。他の名前を入力して下さい
					return true;
				}
			}

			return false;
		}

		#endregion

		#region コンポーネント

		/// <summary>
		/// 使用中のリソースを解放する。
		/// </summary>
		/// <param name="disposing">マネージリソースを破棄する場合は true</param>
		protected override void Dispose(bool disposing)
		{
			if(disposing && (this.components != null))
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// コンポーネント初期化処理。
		/// </summary>
		private void InitializeComponent()
		{
			this.labelNew = new NgLabel();
			this.labelName = new NgLabel();
			this.textName = new NgTextBox();
			this.labelComment = new NgLabel();
			this.textComment = new NgTextBox();
			this.labelEnvID = new NgLabel();
			this.comboEnvID = new NgComboBox();
			this.labelExp = new NgLabel();
			this.btnOK = new NgButton();
			this.btnCancel = new NgButton();
			this.SuspendLayout();
			// 
			// labelNew
			// 
			this.labelNew.AutoSize = true;
			this.labelNew.Location = new System.Drawing.Point(8, 8);
			this.labelNew.Name = "labelNew";
			this.labelNew.Size = new System.Drawing.Size(213, 12);
			this.labelNew.TabIndex = 0;
			this.labelNew.Text = "現在の状態を新しい環境として追加します。";
			// 
			// labelName
			// 
			this.labelName.AutoSize = true;
			this.labelName.Location = new System.Drawing.Point(16, 35);
			this.labelName.Name = "labelName";
			this.labelName.Size = new System.Drawing.Size(45, 12);
			this.labelName.TabIndex = 1;
			this.labelName.Text = "名前(&N)";
			// 
			// textName
			// 
			this.textName.Location = new System.Drawing.Point(104, 32);
			this.textName.MaxLength = 63;
			this.textName.Name = "textName";
			this.textName.Size = new System.Drawing.Size(344, 19);
			this.textName.TabIndex = 2;
			// 
			// labelComment
			// 
			this.labelComment.AutoSize = true;
			this.labelComment.Location = new System.Drawing.Point(16, 64);
			this.labelComment.Name = "labelComment";
			this.labelComment.Size = new System.Drawing.Size(54, 12);
			this.labelComment.TabIndex = 3;
			this.labelComment.Text = "コメント(&C)";
			// 
			// textComment
			// 
			this.textComment.AcceptsReturn = true;
			this.textComment.Location = new System.Drawing.Point(104, 64);
			this.textComment.MaxLength = 255;
			this.textComment.Multiline = true;
			this.textComment.Name = "textComment";
			this.textComment.ScrollBars = ScrollBars.Both;
			this.textComment.Size = new System.Drawing.Size(344, 59);
			this.textComment.TabIndex = 4;
			// 
			// labelEnvID
			// 
			this.labelEnvID.AutoSize = true;
			this.labelEnvID.Location = new System.Drawing.Point(16, 140);
			this.labelEnvID.Name = "labelEnvID";
			this.labelEnvID.Size = new System.Drawing.Size(76, 12);
			this.labelEnvID.TabIndex = 5;
			this.labelEnvID.Text = "環境識別子(&I)";
			// 
			// comboEnvID
			// 
			this.comboEnvID.DropDownStyle = ComboBoxStyle.DropDownList;
			this.comboEnvID.FormattingEnabled = true;
			this.comboEnvID.Location = new System.Drawing.Point(104, 136);
			this.comboEnvID.Name = "comboEnvID";
			this.comboEnvID.Size = new System.Drawing.Size(56, 20);
			this.comboEnvID.TabIndex = 6;
			// 
			// labelExp
			// 
			this.labelExp.Location = new System.Drawing.Point(168, 136);
			this.labelExp.Name = "labelExp";
			this.labelExp.Size = new System.Drawing.Size(274, 48);
			this.labelExp.TabIndex = 7;
			this.labelExp.Text = "環境識別子の説明\r\n";
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point(296, 192);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(72, 24);
			this.btnOK.TabIndex = 8;
			this.btnOK.Text = "OK";
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(376, 192);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(72, 24);
			this.btnCancel.TabIndex = 9;
			this.btnCancel.Text = "キャンセル";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
			// 
			// FormExtMEAdd
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(458, 228);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.labelExp);
			this.Controls.Add(this.comboEnvID);
			this.Controls.Add(this.labelEnvID);
			this.Controls.Add(this.textComment);
			this.Controls.Add(this.labelComment);
			this.Controls.Add(this.textName);
			this.Controls.Add(this.labelName);
			this.Controls.Add(this.labelNew);
			this.FormBorderStyle = FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormExtMEAdd";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "新しい環境の追加";
			this.Load += new EventHandler(this.FormMakeEnv_Load);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion
	}
}
