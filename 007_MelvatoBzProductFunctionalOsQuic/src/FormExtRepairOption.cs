/*
 * Shows a dialog for editing the restore type and repair schedule held in a BzClientData. The
 * caller constructs the form, passes data through SetBzClientData and the SelectType setter, and
 * shows it. On DialogResult.OK the caller reads the edited object back through GetBzClientData;
 * because the Load handler reads both inputs, they must be set before showing. InitDialog maps the
 * stored RepairType (or PrevRepairType as a fallback) and Mode onto the radio buttons. Every radio
 * CheckedChanged event goes through EnableControl, which keeps the schedule controls, week combo
 * and details button in step with the selection; OK writes the selection back into clientData
 * through GetSettingData.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Melvato.Common;
using Melvato.Gui;
using Melvato.Gui.Part;
using Melvato.BzProduct.Process.Agent.BzConfig;
using Melvato.BzProduct.Common;

namespace Melvato.BzProduct.Functional.OsQuickRecovery.BzDlg
{
	//------------------------------------------------------------------------
	//	【修復オプション（拡張版）】
	//------------------------------------------------------------------------
	internal class FormExtRepairOption : NgForm
	{
		/// <summary>
		/// BzClientData
		/// </summary>
		private BzClientData clientData = null;
		/// <summary>
		/// 設定画面へ渡された行の種別
		/// </summary>
		private int selectType = 0;

		//--------------------------------------
		/// <summary>
		/// selectType属性
		/// </summary>
		public int SelectType
		{
			// Read only by InitDialog during Load, so it must be assigned after construction,
			// since InitializeData resets it to 0, and before the form is shown.
			set { this.selectType = value; }
		}

		//--------------------------------------
		/// <summary>
		/// コンストラクター（デフォルト）
		/// 『復元タイプ設定』設定画面をインスタンス化。
		/// </summary>
		public FormExtRepairOption()
		{
			NcLogger.Trace(MethodBase.GetCurrentMethod());
			InitializeComponent();
			// Runs after InitializeComponent because it sets comboWeek.SelectedIndex, which needs
			// the seven designer items to exist.
			InitializeData();
		}
		//--------------------------------------
		/// <summary>
		/// デストラクター
		/// </summary>
		~FormExtRepairOption()
		{
		}
		//--------------------------------------
		/// <summary>
		/// プロパティの初期値。
		/// </summary>
		public void InitializeData()
		{
			NcLogger.Trace(MethodBase.GetCurrentMethod());

			// Gives clientData a non-null value even if SetBzClientData is never called; calling
			// InitializeData again later discards any data already set.
			clientData = new BzClientData();

			this.comboWeek.SelectedIndex = 0;
			this.selectType = 0;
		}

		//--------------------------------------
		/// <summary>
		/// BzClientDataの値を取得。
		/// </summary>
		/// <returns>BzClientData</returns>
		public BzClientData GetBzClientData()
		{
			NcLogger.Trace(MethodBase.GetCurrentMethod());
			// Returns the form's own field, so values written by GetSettingData or replaced by the
			// details dialog are what the caller receives.
			return this.clientData;
		}
		//--------------------------------------
		/// <summary>
		/// BzClientDataの値を設定。
		/// </summary>
		/// <param name="fromData">BzClientData</param>
		public void SetBzClientData(BzClientData fromData)
		{
			NcLogger.Trace(MethodBase.GetCurrentMethod());
			// Works on a clone rather than the caller's instance; a null argument throws here
			// because Clone is called on it.
			this.clientData = (BzClientData)fromData.Clone();
		}

		//--------------------------------------
		#region ウィンドウイベント処理
		//--------------------------------------
		/// <summary>
		/// 修復オプション画面の表示イベントを処理します。
		/// </summary>
		private void FormRepairOption_Load(object sender, EventArgs e)
		{
			NcLogger.Trace(MethodBase.GetCurrentMethod());
			// InitDialog runs at Load rather than in the constructor because it needs the data and
			// SelectType supplied after construction.
			this.InitDialog();
		}
		//--------------------------------------
		#endregion

		//--------------------------------------
		#region メソッド
		//--------------------------------------
		/// <summary>
		/// 初期化設定
		/// </summary>
		private void InitDialog()
		{
			NcLogger.Trace(MethodBase.GetCurrentMethod());

			// 復元タイプ設定のグループボックスの有効状態を設定します。
			if (clientData.Information.RepairTypeDefault != 2)
			{
				this.grpRestoreType.Enabled = false;	// 無効
			}
			else
			{
				this.grpRestoreType.Enabled = true;		// 有効
			}

			// [復元タイプ]
			switch (clientData.Information.RepairType)
			{
				case BzRepairType.OsPartitionRepair:
					this.radioPT.Checked = true;
					this.labelMulti.Text = string.Empty;
					break;
				case BzRepairType.OsPartitionMultiDisReal:
					this.radioPT.Checked = true;
					this.labelMulti.Text = NcMessage.GetMessage("BZD-0650");
					break;
				case BzRepairType.OsFolderRepair:
					this.radioFF.Checked = true;
					this.labelMulti.Text = string.Empty;
					break;
				// Any other RepairType falls back to PrevRepairType, and an unrecognised previous
				// type selects file/folder.
				default:
					// 上記以外の復元タイプは前回の復元タイプで判定
					switch (clientData.Information.PrevRepairType)
					{
						case BzRepairType.OsPartitionRepair:
							this.radioPT.Checked = true;
							this.labelMulti.Text = string.Empty;
							break;
						case BzRepairType.OsPartitionMultiDisReal:
							this.radioPT.Checked = true;
							this.labelMulti.Text = NcMessage.GetMessage("BZD-0650");
							break;
						case BzRepairType.OsFolderRepair:
							this.radioFF.Checked = true;
							this.labelMulti.Text = string.Empty;
							break;
						default:
							this.radioFF.Checked = true;
							this.labelMulti.Text = string.Empty;
							break;
					}
					break;
			}

			// [修復スケジュール設定]の選択
			switch (selectType)
			{
				case BzRestoreFileType.Schedule:
					this.grpSchedule.Enabled = true;
					break;
				case BzRestoreFileType.MultiDisk:
					this.grpSchedule.Enabled = false;
					this.comboWeek.Items.Clear();
					break;
				case BzRestoreFileType.MultiNet:
					this.grpSchedule.Enabled = false;
					this.comboWeek.Items.Clear();
					break;
				default:
					this.grpSchedule.Enabled = false;
					this.comboWeek.Items.Clear();
					break;
			}

			// [修復スケジュール]復元タイプがファイル/フォルダの場合は毎回修復以外を無効に
			if (clientData.Information.RepairType == BzRepairType.OsFolderRepair)
			{
				this.radioEveryTime.Checked = true;
				EnableControlSchedule(false);
			}
			else if (this.radioFF.Checked == true)
			{
				this.radioEveryTime.Checked = true;
				EnableControlSchedule(false);
			}
			else
			{
				// Only partition types get their stored Mode restored into the schedule radios.
				this.SetSchedule(clientData.Information.Mode);
			}

			// 機能のチェック
			if (BzEnvironment.UseFunctional(clientData.EnvInfo.EnableFunction, "OQR_MP") == false)
			{
				// 『詳細設定』を非表示
				this.btnDetails.Visible = false;
			}
		}

		/// <summary>
		/// 詳細設定ボタンを押し、詳細設定画面を表示
		/// </summary>
		private void btnDetails_Click(object sender, EventArgs e)
		{
			NcLogger.Trace(MethodBase.GetCurrentMethod());

			FormExtRepairOptionSelect dlg = new FormExtRepairOptionSelect();
			dlg.SetBzClientData(this.clientData);

			// On OK the object returned by the details dialog replaces clientData and labelMulti
			// is refreshed from its RepairType; on any other result clientData keeps the same
			// reference.
			if (dlg.ShowDialog() == DialogResult.OK)
			{
				this.clientData = dlg.GetBzClientData();

				if (this.clientData.Information.RepairType == BzRepairType.OsPartitionMultiDisReal)
				{
					this.labelMulti.Text = NcMessage.GetMessage("BZD-0650");
				}
				else
				{
					this.labelMulti.Text = string.Empty;
				}
			}

			// ShowDialog does not dispose the form when it closes, so it is disposed explicitly
			// here.
			dlg.Dispose();
		}

		/// <summary>
		/// キャンセルボタンを押し、修復オプション画面を閉じます。
		/// </summary>
		private void btnCancel_Click(object sender, EventArgs e)
		{
			NcLogger.Trace(MethodBase.GetCurrentMethod());
			// The designer also sets this button's DialogResult to Cancel, so the caller sees
			// Cancel, and GetSettingData never runs on this path.
			this.Close();
		}
		/// <summary>
		/// OKボタンを押し、選択した情報をBzClientDataに設定します。
		/// </summary>
		private void btnOK_Click(object sender, EventArgs e)
		{
			NcLogger.Trace(MethodBase.GetCurrentMethod());

			// [修復スケジュール]
			this.GetSettingData();

			// Setting DialogResult closes the form; it follows GetSettingData, so a caller reading
			// GetBzClientData after OK sees the updated values.
			this.DialogResult = DialogResult.OK;
		}

		/// <summary>
		/// 各コントロールの有効・無効をセットします。
		/// </summary>
		private void EnableControl()
		{
			NcLogger.Trace(MethodBase.GetCurrentMethod());

			// [復元スケジュール]
			if (this.radioFF.Checked == true)
			{
				// [復元タイプ]
				// 詳細設定ボタンの有効・無効の処理
				this.btnDetails.Enabled = false;

				// [復元スケジュール]
				this.radioEveryTime.Checked = true;
				// Checking radioEveryTime may re-enter EnableControl through its own handler; the
				// nested call takes this same branch and ends in the same state.
				this.EnableControlSchedule(false);
			}

			// Enabling the schedule rebuilds comboWeek and resets it to index 0, so any radio
			// event while radioPT is checked drops a chosen weekday; SetSchedule therefore sets
			// the index only after checking radioWeek.
			if (this.radioPT.Checked == true)
			{
				// [復元スケジュール]
				this.EnableControlSchedule(true);

				// [復元タイプ]
				// 詳細設定ボタンの有効・無効の処理
				this.btnDetails.Enabled = true;
			}

			// The week combo is usable only while radioWeek is checked, whatever the restore type.
			if (this.radioWeek.Checked == true)
			{
				// コンボを活性化
				this.comboWeek.Enabled = true;
			}
			else
			{
				// コンボを非活性化
				this.comboWeek.Enabled = false;
			}
		}

		/// <summary>
		/// 選択した情報をBzClientDataに設定。（OK押下時）
		/// </summary>
		private void GetSettingData()
		{
			NcLogger.Trace(MethodBase.GetCurrentMethod());

			// [復元タイプ]
			if (this.grpRestoreType.Enabled == true)
			{
				// A disabled group skips this block entirely, so a locked RepairType passes
				// through OK unchanged.
				if (this.radioFF.Checked == true)
				{
					// ファイル
					clientData.Information.RepairType = BzRepairType.OsFolderRepair;
				}
				else
				{
					// With partition chosen, OsFolderRepair or the literal 2 become
					// OsPartitionRepair; other values, such as OsPartitionMultiDisReal set through
					// the details dialog, are kept.
					switch (clientData.Information.RepairType)
					{
						case BzRepairType.OsFolderRepair:
						case 2:
							clientData.Information.RepairType = BzRepairType.OsPartitionRepair;
							break;
					}
				}
			}

			// [復元スケジュール]
			if (this.grpSchedule.Enabled == true)
			{
				// When grpSchedule is disabled none of these assignments runs and Mode keeps its
				// earlier value.
				if (this.radioEveryTime.Checked == true)
				{
					clientData.Information.Mode = BzRepairMode.EveryTime;
				}

				if (this.radioByDay.Checked == true)
				{
					clientData.Information.Mode = BzRepairMode.Day;
				}

				if (this.radioManual.Checked == true)
				{
					clientData.Information.Mode = BzRepairMode.Manual;
				}

				if (this.radioWeek.Checked == true)
				{
					// Indexes 0 to 6 map to Sunday through Saturday; any other index, including -1
					// from an emptied combo, falls back to Sunday.
					switch (this.comboWeek.SelectedIndex)
					{
						case 0:
							clientData.Information.Mode = BzRepairMode.Sunday;
							break;
						case 1:
							clientData.Information.Mode = BzRepairMode.Monday;
							break;
						case 2:
							clientData.Information.Mode = BzRepairMode.Tuesday;
							break;
						case 3:
							clientData.Information.Mode = BzRepairMode.Wednesday;
							break;
						case 4:
							clientData.Information.Mode = BzRepairMode.Thursday;
							break;
						case 5:
							clientData.Information.Mode = BzRepairMode.Friday;
							break;
						case 6:
							clientData.Information.Mode = BzRepairMode.Saturday;
							break;
						default:
							clientData.Information.Mode = BzRepairMode.Sunday;
							break;
					}
				}
			}
		}

		//--------------------------------------
		#region ラジオボタン選択イベント
		//--------------------------------------
		/// <summary>
		/// OS復元タイプ：パーティションごとに修復：選択
		/// </summary>
		private void radioPT_CheckedChanged(object sender, EventArgs e)
		{
			NcLogger.Trace(MethodBase.GetCurrentMethod());
			this.EnableControl();
		}
		/// <summary>
		/// OS復元タイプ：ファイルやフォルダごとに修復：選択
		/// </summary>
		private void radioFF_CheckedChanged(object sender, EventArgs e)
		{
			NcLogger.Trace(MethodBase.GetCurrentMethod(),"");
			this.EnableControl();
		}
		/// <summary>
		/// 起動時に毎回修復する：選択
		/// </summary>
		private void radioEveryTime_CheckedChanged(object sender, EventArgs e)
		{
			NcLogger.Trace(MethodBase.GetCurrentMethod());
			this.EnableControl();
		}
		/// <summary>
		/// 1日1回修復する：選択
		/// </summary>
		private void radioByDay_CheckedChanged(object sender, EventArgs e)
		{
			NcLogger.Trace(MethodBase.GetCurrentMethod());
			this.EnableControl();
		}
		/// <summary>
		/// 手動修復する：選択
		/// </summary>
		private void radioManual_CheckedChanged(object sender, EventArgs e)
		{
			NcLogger.Trace(MethodBase.GetCurrentMethod());
			this.EnableControl();
		}
		/// <summary>
		/// 曜日指定修復する：選択
		/// </summary>
		private void radioWeek_CheckedChanged(object sender, EventArgs e)
		{
			NcLogger.Trace(MethodBase.GetCurrentMethod());
			this.EnableControl();
		}

		/// <summary>
		/// 修復モードに応じて「修復スケジュール」の選択状態を設定。
		/// </summary>
		private void SetSchedule(int mode)
		{
			NcLogger.Trace(MethodBase.GetCurrentMethod());

			// This is the inverse of the Mode mapping in GetSettingData. For example, Mode
			// Wednesday checks radioWeek, whose handler may rebuild the combo at index 0, and then
			// selects index 3. An unknown mode selects every-time.
			switch (mode)
			{
				case BzRepairMode.EveryTime:
					this.radioEveryTime.Checked = true;
					this.radioEveryTime.Focus();
					break;
				case BzRepairMode.Day:
					this.radioByDay.Checked = true;
					this.radioByDay.Focus();
					break;
				case BzRepairMode.Sunday:
					this.radioWeek.Checked = true;
					this.comboWeek.SelectedIndex = 0;
					this.radioWeek.Focus();
					break;
				case BzRepairMode.Monday:
					this.radioWeek.Checked = true;
					this.comboWeek.SelectedIndex = 1;
					this.radioWeek.Focus();
					break;
				case BzRepairMode.Tuesday:
					this.radioWeek.Checked = true;
					this.comboWeek.SelectedIndex = 2;
					this.radioWeek.Focus();
					break;
				case BzRepairMode.Wednesday:
					this.radioWeek.Checked = true;
					this.comboWeek.SelectedIndex = 3;
					this.radioWeek.Focus();
					break;
				case BzRepairMode.Thursday:
					this.radioWeek.Checked = true;
					this.comboWeek.SelectedIndex = 4;
					this.radioWeek.Focus();
					break;
				case BzRepairMode.Friday:
					this.radioWeek.Checked = true;
					this.comboWeek.SelectedIndex = 5;
					this.radioWeek.Focus();
					break;
				case BzRepairMode.Saturday:
					this.radioWeek.Checked = true;
					this.comboWeek.SelectedIndex = 6;
					this.radioWeek.Focus();
					break;
				case BzRepairMode.Manual:
					this.radioManual.Checked = true;
					this.radioManual.Focus();
					break;
				default:
					this.radioEveryTime.Checked = true;
					this.radioEveryTime.Focus();
					break;
			}
		}
		//--------------------------------------
		#endregion

		/// <summary>
		/// 復元スケジュールのコントロールの有効・無効処理
		/// </summary>
		private void EnableControlSchedule(bool enableFlg)
		{
			NcLogger.Trace(MethodBase.GetCurrentMethod());

			// radioEveryTime and its label are never disabled here, so the every-time option stays
			// selectable while the group is enabled.
			if (enableFlg == true)
			{
				// 修復スケジュールの有効化
				this.radioByDay.Enabled = true;
				this.radioManual.Enabled = true;
				this.radioWeek.Enabled = true;
				this.labelByDay.Enabled = true;
				this.labelManual.Enabled = true;
				this.labelWeek.Enabled = true;

				// Rebuilding the items also resets the selection to index 0.
				SettingComboItem();
			}
			else
			{
				// 修復スケジュールの無効化
				this.radioByDay.Enabled = false;
				this.radioManual.Enabled = false;
				this.radioWeek.Enabled = false;
				this.labelByDay.Enabled = false;
				this.labelManual.Enabled = false;
				this.labelWeek.Enabled = false;

				// Clearing leaves SelectedIndex at -1, which GetSettingData would map to Sunday if
				// radioWeek were checked.
				this.comboWeek.Items.Clear();
			}
		}

		/// <summary>
		/// 修復スケジュールの曜日指定復元へのコンボボックスの要素を入れる
		/// </summary>
		private void SettingComboItem()
		{
			NcLogger.Trace(MethodBase.GetCurrentMethod());

			// アイテム初期化
			this.comboWeek.Items.Clear();

			// Positions 0 through 6 must match BzRepairMode.Sunday through Saturday as used by
			// SetSchedule and GetSettingData; these messages replace the designer's fixed item
			// texts.
			this.comboWeek.Items.Add(NcMessage.GetMessage("BZD-0651"));
			this.comboWeek.Items.Add(NcMessage.GetMessage("BZD-0652"));
			this.comboWeek.Items.Add(NcMessage.GetMessage("BZD-0653"));
			this.comboWeek.Items.Add(NcMessage.GetMessage("BZD-0654"));
			this.comboWeek.Items.Add(NcMessage.GetMessage("BZD-0655"));
			this.comboWeek.Items.Add(NcMessage.GetMessage("BZD-0656"));
			this.comboWeek.Items.Add(NcMessage.GetMessage("BZD-0657"));

			// The selection is reset to the first position, so a previously chosen weekday is lost
			// on every rebuild.
			this.comboWeek.SelectedIndex = 0;
		}
		//--------------------------------------
		#endregion

		//--------------------------------------
		#region Windows フォーム デザイナーで生成されたコード
		//--------------------------------------
		/// <summary>
		/// 必要なデザイナー変数です。
		/// </summary>
		private IContainer components = null;
		private NgLabel labelPTExp;
		private NgRadioButton radioPT;
		/// <summary>
		/// radioFF starts checked in the designer, so at load only a switch to radioPT raises
		/// CheckedChanged.
		/// </summary>
		private NgRadioButton radioFF;
		private NgLabel labelRestorType;
		private NgGroupBox grpRestoreType;
		private NgGroupBox grpSchedule;
		/// <summary>
		/// The items are cleared and refilled at run time, so SelectedIndex, not item text, carries
		/// the weekday.
		/// </summary>
		private NgComboBox comboWeek;
		private NgRadioButton radioWeek;
		private NgRadioButton radioManual;
		private NgRadioButton radioByDay;
		private NgRadioButton radioEveryTime;
		private NgLabel labelSchedule;
		private NgButton btnOK;
		private NgButton btnCancel;
		private NgLabel labelEveryTime;
		private NgLabel labelWeek;
		private NgLabel labelManual;
		private NgLabel labelByDay;
		private NgLabel labelFFExp;
		private NgButton btnDetails;
		/// <summary>
		/// Shows message BZD-0650 only while the repair type is OsPartitionMultiDisReal, and is
		/// blank otherwise.
		/// </summary>
		private NgLabel labelMulti;

		/// <summary>
		/// 使用中のリソースをすべてクリーンアップします。
		/// </summary>
		/// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
		protected override void Dispose(bool disposing)
		{
			// components is never assigned in InitializeComponent, so it stays null and
			// base.Dispose releases the child controls.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// デザイナー サポートに必要なメソッドです。
		/// </summary>
		private void InitializeComponent()
		{
			this.labelPTExp = new NgLabel();
			this.radioPT = new NgRadioButton();
			this.radioFF = new NgRadioButton();
			this.labelRestorType = new NgLabel();
			this.grpRestoreType = new NgGroupBox();
			this.labelMulti = new NgLabel();
			this.btnDetails = new NgButton();
			this.labelFFExp = new NgLabel();
			this.grpSchedule = new NgGroupBox();
			this.labelWeek = new NgLabel();
			this.labelManual = new NgLabel();
			this.labelByDay = new NgLabel();
			this.labelEveryTime = new NgLabel();
			this.comboWeek = new NgComboBox();
			this.radioWeek = new NgRadioButton();
			this.radioManual = new NgRadioButton();
			this.labelSchedule = new NgLabel();
			this.radioByDay = new NgRadioButton();
			this.radioEveryTime = new NgRadioButton();
			this.btnOK = new NgButton();
			this.btnCancel = new NgButton();
			this.grpRestoreType.SuspendLayout();
			this.grpSchedule.SuspendLayout();
			this.SuspendLayout();
			// 
			// labelPTExp
			// 
			this.labelPTExp.AutoSize = true;
			this.labelPTExp.Location = new Point(32, 136);
			this.labelPTExp.Name = "labelPTExp";
			this.labelPTExp.Size = new Size(354, 36);
			this.labelPTExp.TabIndex = 6;
			this.labelPTExp.Text = "パーティションごと(ドライブごと)に修復する対象を指定できます。\r\nファイル・フォルダ単位の場合に正常に動作しないソフトウェアがある場合は、\r\nこちらの復元タイプに変更すると、正常に動作する場合があります。";
			// 
			// radioPT
			// 
			this.radioPT.AutoSize = true;
			this.radioPT.Location = new Point(16, 108);
			this.radioPT.Name = "radioPT";
			this.radioPT.Size = new Size(99, 16);
			this.radioPT.TabIndex = 4;
			this.radioPT.Text = "パーティション(&P)";
			this.radioPT.UseVisualStyleBackColor = true;
			this.radioPT.CheckedChanged += new EventHandler(this.radioPT_CheckedChanged);
			// 
			// radioFF
			// 
			this.radioFF.AutoSize = true;
			this.radioFF.Checked = true;
			this.radioFF.Location = new Point(16, 44);
			this.radioFF.Name = "radioFF";
			this.radioFF.Size = new Size(113, 16);
			this.radioFF.TabIndex = 1;
			this.radioFF.TabStop = true;
			this.radioFF.Text = "ファイル・フォルダ(&F)";
			this.radioFF.UseVisualStyleBackColor = true;
			this.radioFF.CheckedChanged += new EventHandler(this.radioFF_CheckedChanged);
			// 
			// labelRestorType
			// 
			this.labelRestorType.AutoSize = true;
			this.labelRestorType.Location = new Point(16, 24);
			this.labelRestorType.Name = "labelRestorType";
			this.labelRestorType.Size = new Size(197, 12);
			this.labelRestorType.TabIndex = 0;
			this.labelRestorType.Text = "瞬間復元を行う単位を選択してください。";
			// 
			// grpRestoreType
			// 
			this.grpRestoreType.Controls.Add(this.labelMulti);
			this.grpRestoreType.Controls.Add(this.btnDetails);
			this.grpRestoreType.Controls.Add(this.labelFFExp);
			this.grpRestoreType.Controls.Add(this.labelRestorType);
			this.grpRestoreType.Controls.Add(this.radioFF);
			this.grpRestoreType.Controls.Add(this.radioPT);
			this.grpRestoreType.Controls.Add(this.labelPTExp);
			this.grpRestoreType.Location = new Point(8, 8);
			this.grpRestoreType.Name = "grpRestoreType";
			this.grpRestoreType.Size = new Size(536, 184);
			this.grpRestoreType.TabIndex = 0;
			this.grpRestoreType.TabStop = false;
			this.grpRestoreType.Text = "復元タイプ設定";
			// 
			// labelMulti
			// 
			this.labelMulti.AutoSize = true;
			this.labelMulti.Location = new Point(120, 110);
			this.labelMulti.Name = "labelMulti";
			this.labelMulti.Size = new Size(0, 12);
			this.labelMulti.TabIndex = 7;
			// 
			// btnDetails
			// 
			this.btnDetails.Enabled = false;
			this.btnDetails.Location = new Point(432, 104);
			this.btnDetails.Name = "btnDetails";
			this.btnDetails.Size = new Size(88, 24);
			this.btnDetails.TabIndex = 5;
			this.btnDetails.Text = "詳細設定(&S)...";
			this.btnDetails.UseVisualStyleBackColor = true;
			this.btnDetails.Click += new EventHandler(this.btnDetails_Click);
			// 
			// labelFFExp
			// 
			this.labelFFExp.AutoSize = true;
			this.labelFFExp.Location = new Point(32, 72);
			this.labelFFExp.Name = "labelFFExp";
			this.labelFFExp.Size = new Size(337, 24);
			this.labelFFExp.TabIndex = 3;
			this.labelFFExp.Text = "ファイルやフォルダごとに修復する対象を細かく指定できます。\r\nウイルス対策ソフト連携機能はこちらの復元タイプの場合に動作します。\r\n";
			// 
			// grpSchedule
			// 
			this.grpSchedule.Controls.Add(this.labelWeek);
			this.grpSchedule.Controls.Add(this.labelManual);
			this.grpSchedule.Controls.Add(this.labelByDay);
			this.grpSchedule.Controls.Add(this.labelEveryTime);
			this.grpSchedule.Controls.Add(this.comboWeek);
			this.grpSchedule.Controls.Add(this.radioWeek);
			this.grpSchedule.Controls.Add(this.radioManual);
			this.grpSchedule.Controls.Add(this.labelSchedule);
			this.grpSchedule.Controls.Add(this.radioByDay);
			this.grpSchedule.Controls.Add(this.radioEveryTime);
			this.grpSchedule.Location = new Point(8, 200);
			this.grpSchedule.Name = "grpSchedule";
			this.grpSchedule.Size = new Size(536, 248);
			this.grpSchedule.TabIndex = 1;
			this.grpSchedule.TabStop = false;
			this.grpSchedule.Text = "修復スケジュール設定";
			// 
			// labelWeek
			// 
			this.labelWeek.AutoSize = true;
			this.labelWeek.Location = new Point(64, 220);
			this.labelWeek.Name = "labelWeek";
			this.labelWeek.Size = new Size(315, 12);
			this.labelWeek.TabIndex = 8;
			this.labelWeek.Text = "指定した曜日の最初にWindowsを起動したときだけ修復されます。";
			// 
			// labelManual
			// 
			this.labelManual.AutoSize = true;
			this.labelManual.Location = new Point(56, 176);
			this.labelManual.Name = "labelManual";
			this.labelManual.Size = new Size(211, 12);
			this.labelManual.TabIndex = 6;
			this.labelManual.Text = "「強制修復」を選んだときだけ修復されます。";
			// 
			// labelByDay
			// 
			this.labelByDay.AutoSize = true;
			this.labelByDay.Location = new Point(56, 128);
			this.labelByDay.Name = "labelByDay";
			this.labelByDay.Size = new Size(283, 12);
			this.labelByDay.TabIndex = 4;
			this.labelByDay.Text = "1日のうち最初にWindowsを起動したときだけ修復されます。";
			// 
			// labelEveryTime
			// 
			this.labelEveryTime.AutoSize = true;
			this.labelEveryTime.Location = new Point(56, 80);
			this.labelEveryTime.Name = "labelEveryTime";
			this.labelEveryTime.Size = new Size(223, 12);
			this.labelEveryTime.TabIndex = 2;
			this.labelEveryTime.Text = "Windowsを起動するたびに毎回修復されます。";
			// 
			// comboWeek
			// 
			this.comboWeek.DropDownStyle = ComboBoxStyle.DropDownList;
			this.comboWeek.Enabled = false;
			this.comboWeek.FormattingEnabled = true;
			this.comboWeek.ImeMode = ImeMode.Off;
			this.comboWeek.Items.AddRange(new object[] {
			"日曜日",
			"月曜日",
			"火曜日",
			"水曜日",
			"木曜日",
			"金曜日",
			"土曜日"});
			this.comboWeek.Location = new Point(399, 216);
			this.comboWeek.Name = "comboWeek";
			this.comboWeek.Size = new Size(121, 20);
			this.comboWeek.TabIndex = 9;
			this.comboWeek.Tag = "";
			// 
			// radioWeek
			// 
			this.radioWeek.AutoSize = true;
			this.radioWeek.Location = new Point(32, 200);
			this.radioWeek.Name = "radioWeek";
			this.radioWeek.Size = new Size(111, 16);
			this.radioWeek.TabIndex = 7;
			this.radioWeek.Text = "曜日指定修復(&D)";
			this.radioWeek.UseVisualStyleBackColor = true;
			this.radioWeek.CheckedChanged += new EventHandler(this.radioWeek_CheckedChanged);
			// 
			// radioManual
			// 
			this.radioManual.AutoSize = true;
			this.radioManual.Location = new Point(32, 152);
			this.radioManual.Name = "radioManual";
			this.radioManual.Size = new Size(88, 16);
			this.radioManual.TabIndex = 5;
			this.radioManual.Text = "手動修復(&M)";
			this.radioManual.UseVisualStyleBackColor = true;
			this.radioManual.CheckedChanged += new EventHandler(this.radioManual_CheckedChanged);
			// 
			// labelSchedule
			// 
			this.labelSchedule.AutoSize = true;
			this.labelSchedule.Location = new Point(16, 24);
			this.labelSchedule.Name = "labelSchedule";
			this.labelSchedule.Size = new Size(327, 24);
			this.labelSchedule.TabIndex = 0;
			this.labelSchedule.Text = "修復を行いたいタイミングを指定してください。\r\nこの設定は復元タイプがパーティション単位の場合のみ変更できます。";
			// 
			// radioByDay
			// 
			this.radioByDay.AutoSize = true;
			this.radioByDay.Location = new Point(32, 104);
			this.radioByDay.Name = "radioByDay";
			this.radioByDay.Size = new Size(99, 16);
			this.radioByDay.TabIndex = 3;
			this.radioByDay.Text = "1日1回修復(&O)";
			this.radioByDay.UseVisualStyleBackColor = true;
			this.radioByDay.CheckedChanged += new EventHandler(this.radioByDay_CheckedChanged);
			// 
			// radioEveryTime
			// 
			this.radioEveryTime.AutoSize = true;
			this.radioEveryTime.Checked = true;
			this.radioEveryTime.Location = new Point(32, 56);
			this.radioEveryTime.Name = "radioEveryTime";
			this.radioEveryTime.Size = new Size(122, 16);
			this.radioEveryTime.TabIndex = 1;
			this.radioEveryTime.TabStop = true;
			this.radioEveryTime.Text = "毎回起動時修復(&E)";
			this.radioEveryTime.UseVisualStyleBackColor = true;
			this.radioEveryTime.CheckedChanged += new EventHandler(this.radioEveryTime_CheckedChanged);
			// 
			// btnOK
			// 
			this.btnOK.Location = new Point(392, 456);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new Size(72, 24);
			this.btnOK.TabIndex = 2;
			this.btnOK.Text = "OK";
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = DialogResult.Cancel;
			this.btnCancel.Location = new Point(472, 456);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new Size(72, 24);
			this.btnCancel.TabIndex = 3;
			this.btnCancel.Text = "キャンセル";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
			// 
			// FormExtRepairOption
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleDimensions = new SizeF(6F, 12F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new Size(554, 492);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.grpSchedule);
			this.Controls.Add(this.grpRestoreType);
			this.FormBorderStyle = FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormExtRepairOption";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "修復オプション";
			this.Load += new EventHandler(this.FormRepairOption_Load);
			this.grpRestoreType.ResumeLayout(false);
			this.grpRestoreType.PerformLayout();
			this.grpSchedule.ResumeLayout(false);
			this.grpSchedule.PerformLayout();
			this.ResumeLayout(false);
		}
		//--------------------------------------
		#endregion
	}
}
