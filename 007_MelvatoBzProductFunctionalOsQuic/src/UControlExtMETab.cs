/*
 * Shows the saved generations of one boot entry as tabs and lets the user roll that entry back to
 * its previous generation. A caller sets FocusItem, DelegateUndo and IsChkBootFlg. Load and
 * UpdateTab rebuild the tabs through DisplayGenerationTab, and tab switches go through SetTab;
 * both paths end in SetTabArea, which fills the labels and sets the undo button from the selected
 * tab. Entry data is read from and written back to clientData.MultiEnv, while meEnable holds
 * enable flags shared with the rest of the dialog.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Reflection;

using Melvato.Gui.Dialog;
using Melvato.Gui.Part;
using Melvato.Common;
using Melvato.BzProduct.Process.Agent.BzConfig;

namespace Melvato.BzProduct.Functional.OsQuickRecovery.BzDlg
{
	/// <summary>
	/// 拡張オプションUIプレゼンタマルチ環境起動履歴クラスです
	/// </summary>
	internal class UControlExtMETab : UControlBaseReference
	{
		/// <summary>
		/// Undoボタンが押された時呼び出されるデリゲートです
		/// </summary>
		/// <param name="isUndo">Undoの状態</param>
		public delegate void DelegateBtnUndo(bool isUndo);

		/// <summary>
		/// Undoのデリゲート
		/// </summary>
		private DelegateBtnUndo		delegateUndo;
		/// <summary>
		/// フォーカスが当たっている起動情報のインデックス
		/// </summary>
		private int					focusItem;
		/// <summary>
		/// 起動情報のコピーFDの状態
		/// </summary>
		private bool				isChkBootFlg;

		/// <summary>
		/// コンポーネントチェンジコレクションデータ
		/// </summary>
		private IContainer components = null;

		/// <summary>
		/// 環境情報のコメント
		/// </summary>
		private NgTextBox		textComment;
		/// <summary>
		/// 環境情報のコメントのラベル
		/// </summary>
		private NgLabel			labelComment;
		/// <summary>
		/// 起動情報の数値のラベル
		/// </summary>
		private NgLabel			labelNowID;
		/// <summary>
		/// 起動情報の環境識別子のラベル
		/// </summary>
		private NgLabel			labelID;
		/// <summary>
		/// 環境情報の作成時間ラベル
		/// </summary>
		private NgLabel			labelMakeDateTime;
		/// <summary>
		/// 環境情報の作成時間のラベル
		/// </summary>
		private NgLabel			labelDateTime;
		/// <summary>
		/// 環境情報名のラベル
		/// </summary>
		private NgLabel			labelNowName;
		/// <summary>
		/// 環境情報名のラベル
		/// </summary>
		private NgLabel			labelName;
		/// <summary>
		/// 環境情報の一覧
		/// </summary>
		private System.Windows.Forms.TabControl tabGeneration;
		/// <summary>
		/// 環境情報のタブ
		/// </summary>
		private System.Windows.Forms.TabPage tabPage1;
		/// <summary>
		/// 環境情報のタブ
		/// </summary>
		private System.Windows.Forms.TabPage tabPage2;
		/// <summary>
		/// この環境に戻すボタン
		/// </summary>
		private NgButton btnUndo;

		#region プロパティ

		/// <summary>
		/// フォーカスが当たっている起動情報のインデックスを設定します
		/// </summary>
		public int FocusItem
		{
			// The value is 1-based: every use passes focusItem - 1 to Get_ME_GenerationData or
			// Set_ME_GenerationData, so 3 selects list position 2. The -1 set by InitializeData
			// means no entry, and DisplayGenerationTab and SetTab then do nothing.
			set{this.focusItem = value;}
		}

		/// <summary>
		/// 起動情報のコピーFDの状態を設定します
		/// </summary>
		public bool IsChkBootFlg
		{
			// Only UpdateDisplay reads this flag, copying it into btnUndo.Enabled.
			set{this.isChkBootFlg = value;}
		}

		/// <summary>
		/// Undoボタンが押された時のデリゲートを設定します
		/// </summary>
		public DelegateBtnUndo DelegateUndo
		{
			// btnUndo_Click invokes this delegate directly after a confirmed undo, so it has to be
			// set before the user can press the button.
			set{this.delegateUndo = value;}
		}

		#endregion // プロパティ

		#region コンストラクタ

		/// <summary>
		/// 初期化を行いUControlExtMETab クラスのインスタンスを初期化します。
		/// </summary>
		public UControlExtMETab()
		{
			NcLogger.Trace(MethodBase.GetCurrentMethod(), "UControlExtMETab");
			
			// InitializeComponent must run first so the controls exist before InitializeData marks
			// the panel as having no focused entry.
			InitializeComponent();
			InitializeData();
			
		} // コンストラクタ

		#endregion // コンストラクタ

		#region イベントメソッド
		
		/// <summary>
		/// ロードイベント(デザイナーで記述)
		/// </summary>
		/// <param name="sender">イベント発行元オブジェクト</param>
		/// <param name="e">イベントのデータ</param>
		private void UControlEnvTab_Load(object sender, System.EventArgs e)
		{
			NcLogger.Trace(MethodBase.GetCurrentMethod());

			DisplayGenerationTab();
		}

		/// <summary>
		/// 各フィールドの初期化を行います
		/// </summary>
		protected override void InitializeData()
		{
			NcLogger.Trace(MethodBase.GetCurrentMethod());

			base.InitializeData();

			this.focusItem		= -1;
			this.UserControlType= 1;
			this.isChkBootFlg	= false;
		}

		/// <summary>
		/// 環境情報の所在のタブを取得します
		/// </summary>
		/// <returns>環境情報の所在のタブ</returns>
		public int GetSelectTab()
		{
			NcLogger.Trace(MethodBase.GetCurrentMethod());

			int retValue = 0;

			// 選択状態のタブの取得
			string strNowTab	= this.tabPage1.Text;
			string strTwiceTab	= this.tabPage2.Text;
			// With no tab selected, or with a selected tab whose text matches neither
			// tabPage1.Text nor tabPage2.Text, the result stays 0, the current environment.
			if(this.tabGeneration.SelectedTab != null)
			{
				if(this.tabGeneration.SelectedTab.Text.Equals(strNowTab))
				{
					retValue = 0;	// 現環境
				}
				else if(this.tabGeneration.SelectedTab.Text.Equals(strTwiceTab))
				{
					retValue = 1;	// ひとつ前環境
				}
			}

			return retValue;
		}
		
		/// <summary>
		/// ひとつ前環境情報のタブを選択します
		/// </summary>
		public void SetSelectTab()
		{
			// When this changes the index, the SelectedIndexChanged handler refreshes the labels
			// for that generation through SetTab.
			this.tabGeneration.SelectedIndex = 1;
		}

		/// <summary>
		/// 環境情報のタブを表示します
		/// </summary>
		private void DisplayGenerationTab()
		{
			MethodBase currentMethod = MethodBase.GetCurrentMethod();
			NcLogger.Trace(currentMethod);

			// The tab set is rebuilt from scratch: existing pages are cleared and one page per
			// generation is added, captioned by GetTabPegeName.
			BzClientData_MultiEnvGeneration	origData		= null;				// BEからもらった元のデータ
			int								generationSize	= 0;				// タブの最大個数

			// 何をフォーカスしてるか
			if(this.focusItem != -1)
			{
				// 該当番地
				origData = this.clientData.MultiEnv.Get_ME_GenerationData(this.focusItem - 1);

				// 環境情報のタブ削除
				this.tabGeneration.TabPages.Clear();

				// タブの最大個数取得
				generationSize = origData.GetGenerationSize();
				// An entry without generations is logged and left with no tabs; SetTabArea is
				// skipped, so the labels keep their previous text.
				if(generationSize == 0)
				{
					NcLogger.Error(currentMethod, "DisplayGenerationTab() no Generation");
					return;
				}
				else
				{
					// すべての世代ループ
					for(int index = 0; index < generationSize; index++)
					{
						// タブ名称取得
						string tabName = this.GetTabPegeName(index);

						// タブ表示追加
						this.tabGeneration.TabPages.Add(tabName);
					}
				}

				// このパネルに合わせて各コントロールの状態を設定
				this.SetTabArea(origData);
			}
		}

		/// <summary>
		/// タブの表示エリアを設定します
		/// </summary>
		/// <param name="generationData">現環境、ひとつ前環境情報</param>
		private void SetTabArea(BzClientData_MultiEnvGeneration generationData)
		{
			// The selected tab index (0 current, 1 previous) decides both the button state and
			// which generation fills the labels.
			NcLogger.Trace(MethodBase.GetCurrentMethod());

			// 選択状態のタブ
			int			selectTab		= this.GetSelectTab();

			// この環境に戻すボタンの有効制御
			this.btnUndo.Enabled = this.meEnable.m_BtnUndo.EnableFlg;

			// 現環境選択時
			if(selectTab == 0)
			{
				// 表示しない
				this.btnUndo.Visible = false;
			}
			else
			{
				// On the previous tab the button is shown. It stays enabled only if meEnable's
				// flag allows it and IsFirstDefaultBootPoint accepts this entry's ID.
				this.btnUndo.Visible = true;

				// 最初から1世代前
				if(!this.meEnable.IsFirstDefaultBootPoint(generationData.ID ))
				{
					this.btnUndo.Enabled = false;
				}
			}

			// 環境情報コントロールの値を再設定
			BzClientData_MultiEnvInfo envInfo = generationData.GetGenerationData(selectTab);
			// GetGenerationData receives the tab index, so tab 1 shows generation 1.
			this.labelNowName.Text		= envInfo.Name ;					// 環境名
			this.labelMakeDateTime.Text	= envInfo.Date ;					// 作成時間
			// ID is shown 1-based: ID 2 is displayed as "3".
			this.labelNowID.Text		= (generationData.ID + 1).ToString();			//フォーカスが当たっている起動情報の名前を設定
			this.textComment.Text		= envInfo.Comment;					// コメント

			// ひとつ前環境選択時
			if( selectTab == 1)
			{
				this.btnUndo.Visible = true;
			}
		}

		/// <summary>
		/// 環境情報のタブ名を設定します
		/// </summary>
		/// <param name="index">タブのインデックス</param>
		/// <returns>タブ名</returns>
		private string GetTabPegeName(int index)
		{
			NcLogger.Trace(MethodBase.GetCurrentMethod());

			string			retValue		= string.Empty;

			// Indexes 0 and 1 have their own captions; every later generation shares the BZD-0039
			// caption.
			switch(index)
			{
				case 0:		// 現環境
					retValue = NcMessage.GetMessage("BZD-0037");
					break;
				case 1:		// ひとつ前環境
					retValue = NcMessage.GetMessage("BZD-0038");
					break;
				default:
					retValue = NcMessage.GetMessage("BZD-0039");
					break;
			}

			return retValue;
		}

		/// <summary>
		/// タブ選択を変更したことを知らせます。
		/// </summary>
		/// <param name="sender">イベント発行元オブジェクト。このイベントから選択したタブの情報を取得する</param>
		/// <param name="e">イベントのデータ</param>
		private void tabGeneration_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			NcLogger.Trace(MethodBase.GetCurrentMethod());

			// パネルを最新に更新します
			this.SetTab();
		}
		
		/// <summary>
		/// パネルを最新に更新します
		/// </summary>
		public void UpdateTab()
		{
			NcLogger.Trace(MethodBase.GetCurrentMethod());

			// Rebuilds the tab pages before SetTab refreshes the labels for the tab now selected.
			this.DisplayGenerationTab();
			this.SetTab();
		}

		/// <summary>
		/// パネルを最新に更新します
		/// </summary>
		private void SetTab()
		{
			NcLogger.Trace(MethodBase.GetCurrentMethod());

			BzClientData_MultiEnvGeneration	origData	= null;

			if(this.focusItem != -1)
			{
				// The entry is re-read on every refresh, so data written back by btnUndo_Click is
				// shown.
				origData = this.clientData.MultiEnv.Get_ME_GenerationData(this.focusItem - 1);

				// タブ表示設定
				this.SetTabArea(origData);
			}
		}

		/// <summary>
		/// このパネルから指示されたイベントを実行したことを知らせます。
		/// </summary>
		/// <param name="sender">イベント発行元オブジェクト。このイベントから実行したイベントの情報を取得する</param>
		/// <param name="e">イベントのデータ</param>
		private void btnUndo_Click(object sender, System.EventArgs e)
		{
			NcLogger.Trace(MethodBase.GetCurrentMethod());

			// 確認メッセージ
			string msg	= NcMessage.GetMessage("BZD-0035");
			string cap	= NcMessage.GetMessage("BZD-0269");
			// Nothing changes unless the user confirms with OK. On OK, generation 0 of the entry
			// is removed, and the modified object is written back at the same position before the
			// locks are set.
			if(NgMessageBox.Show(msg, cap, MessageBoxButtons.OKCancel,
									MessageBoxIcon.Asterisk)== DialogResult.OK )
			{
				// 起動情報に取得
				BzClientData_MultiEnvGeneration	origData	= clientData.MultiEnv.Get_ME_GenerationData(this.focusItem - 1);
				
				// 現環境情報の削除
				origData.DelGenerationData(0);

				// 書き戻し
				clientData.MultiEnv.Set_ME_GenerationData(this.focusItem - 1 , origData);

				// 環境一覧を使用不可に変更
				this.meEnable.m_ListEnv.SetEnableFlg(false);
				// Each locked item gets SetEnableFlg(false) plus FixedFlg = true; the same pair is
				// applied to the add, change and delete buttons and to both check boxes.
				this.meEnable.m_ListEnv.FixedFlg	= true;

				// 追加ボタンを使用不可に変更
				this.meEnable.m_BtnAdd.SetEnableFlg(false);
				this.meEnable.m_BtnAdd.FixedFlg	= true;

				// 変更ボタンを使用不可に変更
				this.meEnable.m_BtnChg.SetEnableFlg(false);
				this.meEnable.m_BtnChg.FixedFlg = true;

				// 削除ボタンを使用不可に変更
				this.meEnable.m_BtnDel.SetEnableFlg(false);
				this.meEnable.m_BtnDel.FixedFlg	= true;

				// 環境情報を保存するチェックボックスを使用不可に変更
				this.meEnable.m_ChkPoint.SetEnableFlg(false);
				this.meEnable.m_ChkPoint.FixedFlg	= true;

				// 環境情報コピー用チェックボックスを使用不可に変更
				this.meEnable.m_ChkSave.SetEnableFlg(false);
				this.meEnable.m_ChkSave.FixedFlg	= true;

				// 表示状態更新
				this.DisplayGenerationTab();

				// この環境に戻すはひとつ前環境情報のインデックスを修正する
				delegateUndo(true);
			}
		}

		/// <summary>
		/// パネルの更新を行います
		/// </summary>
		public void UpdateDisplay()
		{
			NcLogger.Trace(MethodBase.GetCurrentMethod());

			// This overrides the state SetTabArea derived from meEnable; whichever of the two runs
			// last decides it.
			this.btnUndo.Enabled = this.isChkBootFlg;
			
		}

		#endregion // イベントメソッド

		#region Windows Form Designer generated code

		/// <summary>
		/// 使用されているリソースに後処理を実行します。
		/// </summary>
		/// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
		protected override void Dispose(bool disposing)
		{

			if( disposing ) {
				if( this.components != null )
				{
					this.components.Dispose();
				}
			}
			base.Dispose(disposing);
			
		}

		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			this.textComment = new Melvato.Gui.Part.NgTextBox();
			this.labelComment = new Melvato.Gui.Part.NgLabel();
			this.labelNowID = new Melvato.Gui.Part.NgLabel();
			this.labelID = new Melvato.Gui.Part.NgLabel();
			this.labelMakeDateTime = new Melvato.Gui.Part.NgLabel();
			this.labelDateTime = new Melvato.Gui.Part.NgLabel();
			this.labelNowName = new Melvato.Gui.Part.NgLabel();
			this.labelName = new Melvato.Gui.Part.NgLabel();
			this.tabGeneration = new System.Windows.Forms.TabControl();
			this.tabPage1 = new System.Windows.Forms.TabPage();
			this.tabPage2 = new System.Windows.Forms.TabPage();
			this.btnUndo = new Melvato.Gui.Part.NgButton();
			this.tabGeneration.SuspendLayout();
			this.SuspendLayout();
			// 
			// textComment
			// 
			this.textComment.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
				| (System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.textComment.Enabled = false;
			this.textComment.Location = new System.Drawing.Point(84, 104);
			this.textComment.Multiline = true;
			this.textComment.Name = "textComment";
			this.textComment.ReadOnly = true;
			this.textComment.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.textComment.Size = new System.Drawing.Size(108, 96);
			this.textComment.TabIndex = 39;
			// 
			// labelComment
			// 
			this.labelComment.AutoSize = true;
			this.labelComment.BackColor = System.Drawing.SystemColors.Control;
			this.labelComment.Location = new System.Drawing.Point(24, 104);
			this.labelComment.Name = "labelComment";
			this.labelComment.Size = new System.Drawing.Size(38, 12);
			this.labelComment.TabIndex = 38;
			this.labelComment.Text = "コメント";
			// 
			// labelNowID
			// 
			this.labelNowID.AutoSize = true;
			this.labelNowID.BackColor = System.Drawing.SystemColors.Control;
			this.labelNowID.Location = new System.Drawing.Point(288, 72);
			this.labelNowID.Name = "labelNowID";
			this.labelNowID.Size = new System.Drawing.Size(11, 12);
			this.labelNowID.TabIndex = 37;
			this.labelNowID.Text = "1";
			// 
			// labelID
			// 
			this.labelID.AutoSize = true;
			this.labelID.BackColor = System.Drawing.SystemColors.Control;
			this.labelID.Location = new System.Drawing.Point(216, 72);
			this.labelID.Name = "labelID";
			this.labelID.Size = new System.Drawing.Size(65, 12);
			this.labelID.TabIndex = 36;
			this.labelID.Text = "環境識別子";
			// 
			// labelMakeDateTime
			// 
			this.labelMakeDateTime.AutoSize = true;
			this.labelMakeDateTime.BackColor = System.Drawing.SystemColors.Control;
			this.labelMakeDateTime.Location = new System.Drawing.Point(80, 72);
			this.labelMakeDateTime.Name = "labelMakeDateTime";
			this.labelMakeDateTime.Size = new System.Drawing.Size(121, 12);
			this.labelMakeDateTime.TabIndex = 35;
			this.labelMakeDateTime.Text = "2010/05/10　14：00：00";
			// 
			// labelDateTime
			// 
			this.labelDateTime.AutoSize = true;
			this.labelDateTime.BackColor = System.Drawing.SystemColors.Control;
			this.labelDateTime.Location = new System.Drawing.Point(24, 72);
			this.labelDateTime.Name = "labelDateTime";
			this.labelDateTime.Size = new System.Drawing.Size(53, 12);
			this.labelDateTime.TabIndex = 34;
			this.labelDateTime.Text = "作成日時";
			// 
			// labelNowName
			// 
			this.labelNowName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.labelNowName.BackColor = System.Drawing.SystemColors.Control;
			this.labelNowName.Location = new System.Drawing.Point(80, 40);
			this.labelNowName.Name = "labelNowName";
			this.labelNowName.Size = new System.Drawing.Size(224, 12);
			this.labelNowName.TabIndex = 33;
			this.labelNowName.Text = "test";
			// 
			// labelName
			// 
			this.labelName.AutoSize = true;
			this.labelName.BackColor = System.Drawing.SystemColors.Control;
			this.labelName.Location = new System.Drawing.Point(24, 40);
			this.labelName.Name = "labelName";
			this.labelName.Size = new System.Drawing.Size(41, 12);
			this.labelName.TabIndex = 32;
			this.labelName.Text = "環境名";
			// 
			// tabGeneration
			// 
			this.tabGeneration.Controls.Add(this.tabPage1);
			this.tabGeneration.Controls.Add(this.tabPage2);
			this.tabGeneration.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabGeneration.Location = new System.Drawing.Point(0, 0);
			this.tabGeneration.Name = "tabGeneration";
			this.tabGeneration.SelectedIndex = 0;
			this.tabGeneration.Size = new System.Drawing.Size(312, 240);
			this.tabGeneration.TabIndex = 31;
			this.tabGeneration.SelectedIndexChanged += new System.EventHandler(this.tabGeneration_SelectedIndexChanged);
			// 
			// tabPage1
			// 
			this.tabPage1.BackColor = System.Drawing.SystemColors.Control;
			this.tabPage1.Location = new System.Drawing.Point(4, 21);
			this.tabPage1.Name = "tabPage1";
			this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
			this.tabPage1.Size = new System.Drawing.Size(304, 215);
			this.tabPage1.TabIndex = 0;
			this.tabPage1.Text = "現在";
			// 
			// tabPage2
			// 
			this.tabPage2.BackColor = System.Drawing.SystemColors.Control;
			this.tabPage2.Location = new System.Drawing.Point(4, 21);
			this.tabPage2.Name = "tabPage2";
			this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
			this.tabPage2.Size = new System.Drawing.Size(304, 215);
			this.tabPage2.TabIndex = 1;
			this.tabPage2.Text = "ひとつ前";
			// 
			// btnUndo
			// 
			this.btnUndo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnUndo.BackColor = System.Drawing.SystemColors.Control;
			this.btnUndo.Location = new System.Drawing.Point(200, 176);
			this.btnUndo.Name = "btnUndo";
			this.btnUndo.Size = new System.Drawing.Size(104, 23);
			this.btnUndo.TabIndex = 16;
			this.btnUndo.Text = "この環境に戻す(&Z)";
			this.btnUndo.UseVisualStyleBackColor = true;
			this.btnUndo.Click += new System.EventHandler(this.btnUndo_Click);
			// 
			// UControlExtMETab
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.btnUndo);
			this.Controls.Add(this.textComment);
			this.Controls.Add(this.labelComment);
			this.Controls.Add(this.labelNowID);
			this.Controls.Add(this.labelID);
			this.Controls.Add(this.labelMakeDateTime);
			this.Controls.Add(this.labelDateTime);
			this.Controls.Add(this.labelNowName);
			this.Controls.Add(this.labelName);
			this.Controls.Add(this.tabGeneration);
			this.Name = "UControlExtMETab";
			this.Size = new System.Drawing.Size(312, 240);
			this.Load += new System.EventHandler(this.UControlEnvTab_Load);
			this.tabGeneration.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
