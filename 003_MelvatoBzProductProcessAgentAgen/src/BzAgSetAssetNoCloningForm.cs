/*
 * A WinForms dialog in which an operator enters or confirms the machine's asset management number
 * and registers the agent's initial configuration with the server. On Load it checks the initial
 * activation token and obtains a GUID. It then reads the current asset number and an optional
 * registration date from the registry, gets display data from the server or falls back to the
 * registry and group data, and maps the result onto the form. Execute validates the text and asks
 * the server whether the number can be registered, then confirms with the user. It then copies the
 * form values into _agentIniConfData and submits them through logic; in FIRST_WIN mode it also
 * runs periodic activation. Load must run first, because the execute path reads the config data,
 * numbering flag, prefix, cloning mode and registData that Load and MappingToForm fill.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using Melvato.BzProduct.Common;
using Melvato.BzProduct.Process.Agent.AgentSyncIniConfig;
using Melvato.Common;
using Melvato.Gui.Dialog;
using Melvato.Gui.Part;
using Melvato.Gui.Util;
using Melvato.BzProduct.Functional.ServerInterface.Auth;
using Melvato.BzProduct.Functional.ServerInterface.Interface;
using static Melvato.BzProduct.Common.BzDefine;
using Melvato.Util;

namespace Melvato.BzProduct.Process.Agent.AgentInitConfig
{
    public class BzAgSetAssetNoCloningForm : NgForm
    {

		/// <summary>
		/// Passed on to GUID lookup, display-data lookup, group loading and the final update;
		/// callers can only set it, through TrayMode.
		/// </summary>
		private bool trayMode;
		/// <summary>
		/// Used only to prefill the text box on Load; the execute handler declares its own local of
		/// the same name from the trimmed text.
		/// </summary>
		private String assetNo;
		private String initializeToken;
		/// <summary>
		/// Set on Load from the tenant's service options; when true the asset ID is generated, the
		/// text box is locked and a different duplicate message is shown.
		/// </summary>
		private bool isAssetIdNoUse;
		private int tenantNo;
		private bool menuMode;
		/// <summary>
		/// configMode and acceptMode are handed unchanged to UpdateAgentInitData; acceptMode
		/// FIRST_WIN also adds periodic activation and reason-specific error messages.
		/// </summary>
		private AgentInitConfigMode configMode;
		private AgentInitConfigAcceptMode acceptMode;
		// ロジック処理
		private BzAgIniConfigLogic logic = new BzAgIniConfigLogic();
		// 初回登録時に受した値の格納場所
		private AgentInitConfigData _agentIniConfData;

		/// <summary>
		/// Filled by reference from ExistBzAgIniRegConfData when the registry holds it; later
		/// parsed with the exact format "yyyy/MM/dd HH:mm:ss", and left null otherwise so
		/// RegistDate is not set.
		/// </summary>
		private String registData;

		/// <summary>
		/// 初回GUIDを格納する場所。QA#2517ポカヨケ用
		/// </summary>
		private String guid;

		// 以下は「資産ID自動連番方式」用変数置き場
		private String AssetIdNumberingFlag = "";
		/// <summary>
		/// Set only when the numbering flag is "7"; otherwise it keeps its initial value when
		/// copied into the config data.
		/// </summary>
		private String AssetIdPrefix = "";
		/// <summary>
		/// Set in MappingToForm and copied unchanged into the config data by MappingFromForm.
		/// </summary>
		private String CloningMode = "";

		// 画面部品
		private System.ComponentModel.IContainer components = null;
		private NgButton btnExecute;
		private NgButton btnCancel;
		private NgLabel labelAssetLimit;
		/// <summary>
		/// The form's only input; MappingToForm disables it for some numbering types and when the
		/// asset ID is generated.
		/// </summary>
		private NgTextBox textAssetNumber;
		private NgLabel labelAsset;
		private NgLabel labelAssetDescription;


		public bool TrayMode
		{
			set
			{
				trayMode = value;
			}
		}

		public string AssetNo
		{
			get
			{
				return assetNo;
			}
			set
			{
				assetNo = value;
			}
		}

		public string InitializeToken
		{
			get
			{
				return initializeToken;
			}
			set
			{
				initializeToken = value;
			}
		}

		public int TenantNo
		{
			get
			{
				return tenantNo;
			}
			set
			{
				tenantNo = value;
			}
		}

	 

		public bool MenuMode
		{
			get
			{
				return menuMode;
			}
			set
			{
				menuMode = value;
			}
		}



		/**************************************************
		 * 設定モード 
		 **************************************************/
		public AgentInitConfigMode ConfigMode
		{
			get
			{
				return configMode;
			}
			set
			{
				configMode = value;
			}
		}

		/**************************************************
		 * エージェント反映方式 
		 **************************************************/
		public AgentInitConfigAcceptMode AcceptMode
		{
			get
			{
				return acceptMode;
			}
			set
			{
				acceptMode = value;
			}
		}

		// --------------------------------------------------------
		/// <summary>
		/// -initOptionで初期設定画面を呼び出した際は、本フォームの呼び出し元窓口からエージェント初期情報を渡されてくる。
		/// ロジックはその情報が取得できたか否かで処理を分けているため、外部から渡される情報はなんとしても
		/// ヌルにはしたくない（初期化もしたくない）。
		/// 
		/// さらに、メニューの「自機器の初期設定」を呼び出した際にエージェントから情報を取得しに行った結果NULLが
		/// 返ってきた際は、
		/// </summary>

		public BzAgSetAssetNoCloningForm()
        {
            // Controls must exist before Load writes into textAssetNumber, and logic must be
            // prepared before Load calls into it.
            InitializeComponent();
			logic.SetupAgentLocalControl();
		}

		/// <summary>
		/// 初期化処理
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void BzAgSetAssetNoCloningForm_Load(object sender, EventArgs e)
        {
			MethodBase method = // メソッド情報
				MethodInfo.GetCurrentMethod();

			// This prefill may be replaced by the generated ID when isAssetIdNoUse is true.
			textAssetNumber.Text = assetNo;

			// 資産管理番号が利用できない運用かどうか
			BzResponse bzRes = new AuthIF().IsInitActivationToken(tenantNo, initializeToken);
			// The early return keeps the cast below from running on an error or empty response.
			if (bzRes.IsError() || !bzRes.HasData())
			{
				ServerIFUtil.ShowErrorMessage(bzRes, NcMessage.GetMessage("RUA-8205"), Text);
				NcLogger.Error(method, "初期アクティベーショントークン確認に失敗しました。");
				Close();
				return;
			}
			InitActivationTokenResponse actResInfo = (InitActivationTokenResponse)bzRes.ResultData;

			isAssetIdNoUse = BzTenantOption.IsOptionAvailable(BzTenantOption.Option.NON_ASSIET_NO, actResInfo.ServiceOptionList);

			NcLogger.Information(method, Text + "の初期表示時用のデータ取得を開始します。");

			// When no GUID can be obtained, the user is warned and the form is closed.
			guid = logic.GenerateOrGetGUID(trayMode);
			if (guid == null)
            {
				NgMessageBox.ShowMessage(NcMessage.GetMessage("BZP-5003"), Text, MessageBoxIcon.Warning);
				Close();
			}

			// 現在の資産管理番号取得
			String assetNoFromRegist = RegistryUtil.GetString(RegistryUtil.Hkey.LOCAL_MACHINE, NcEnvironment.AppBaseRegistryKey, "AssetNo");


			// FIX. Hの場合に rgstDateを参照しない問題
			if (logic.ExistBzAgIniRegConfData(ref registData))
			{
				NcLogger.Trace(method, "レジストリにregistDataが存在 値={0}", registData);
				// When the registry holds registData it is passed along; otherwise the lookup on
				// the next branch passes null.
				bzRes = logic.GetDisplayDataFromMachineInitData(tenantNo, initializeToken, assetNoFromRegist, guid, registData, trayMode);
			}
			else
			{
				NcLogger.Trace(method, "レジストリにregistDataが存在しないので機器のデータを検索");
				bzRes = logic.GetDisplayDataFromMachineInitData(tenantNo, initializeToken, assetNoFromRegist, guid, null, trayMode);
			}

			//---サーバの状態の確認
			if (bzRes.IsError())
			{
				ServerIFUtil.ShowErrorMessage(bzRes, NcMessage.GetMessage("RUA-8203"), Text);
				NcLogger.Warning(method, "クライアント初期情報取得に失敗しました。");
				Close();                        //---初期設定ではおそらく，ログインIDがおかしくなっている．
			}

			// The result is kept even if empty; the null or empty AssetId check below decides
			// whether to rebuild it.
			if (bzRes.HasData())
			{
				_agentIniConfData = (AgentInitConfigData)bzRes.ResultData;
			}

			// 検索データがあっても_agentIniConfDataがnullの時があるかもしれない・・・
			// ローカルを見にいって検索結果がnullだったら、_agentIniConfDataがnullの時と同じ扱い
			if (_agentIniConfData == null || String.IsNullOrEmpty(_agentIniConfData.AssetId))
			{
				// The fallback builds a fresh object from the registry AssetNo and this run's
				// GUID, then fills in group data by reference.
				_agentIniConfData = new AgentInitConfigData();
				// 先勝ちオプション時は、機器管理台帳登録で終わり
				_agentIniConfData.AssetId = RegistryUtil.GetString(RegistryUtil.Hkey.LOCAL_MACHINE, NcEnvironment.AppBaseRegistryKey, "AssetNo");
				_agentIniConfData.Guid = guid;

				NcLogger.Information(method, "グループ設定情報を読み込みます");
				logic.LoadInitialGroupData(ref _agentIniConfData, trayMode, tenantNo, initializeToken);
			}
			
			if (isAssetIdNoUse)
            {
				// The generated value overwrites both AssetId and AssetIdUpdate, replacing
				// whatever came from the server or the registry.
				String strTextLength0 = MelvatoCA.GenerateAssetNoForAssetIdNoUseOpt();
				this._agentIniConfData.AssetId = strTextLength0;
				this._agentIniConfData.AssetIdUpdate = strTextLength0;
			}

			// デバッグログ出力
			_agentIniConfData?.OutputDebugData();

			if (_agentIniConfData != null)
            {
				MappingToForm(_agentIniConfData);
            }
            else
            {
				NgMessageBox.ShowMessage(NcMessage.GetMessage("BZP-5004"), Text, MessageBoxIcon.Warning);
				Close();
			}
		}

		/// <summary>
		/// 実行ボタンイベント、このフォームのキモ
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnExecute_Click(object sender, EventArgs e)
		{
			// Marks paths that already restored the cursor, so finally restores it only when this
			// is still false.
			bool proceducerFlag = false;
			CursorControl.WaitCursor();

			try
			{

				// 入力データチェック
				if (InputDataCheck())
                {
					// 資産管理番号はユニーク値。値を問い合わせて「すでにこの値はありますよ」とハネる。
					// エージェント／GUIに機器データが存在しない状態になることも、重複値を使用することも
					// 管理コンポーネントの正解な操作ではないため、エラーとして扱う。
					string assetNo = textAssetNumber.Text.Trim();

					NcLogger.Trace(MethodInfo.GetCurrentMethod(), "資産管理番号が機器データに存在するか確認開始,資産管理番号={0}", assetNo);

                    bool result;
                    
                    // An error response returns before result is read; result false means the
                    // number cannot be registered.
                    BzResponse bzRes = logic.CheckCanRegistAssetNo(tenantNo, initializeToken, assetNo, out result);
                    if (bzRes.IsError())
                    {
                        ServerIFUtil.ShowErrorMessage(bzRes, NcMessage.GetMessage("RUA-8207"), Text);
                        return;
                    }

                    if (result == false)
					{
						// 機器データに同じ値あったとき
						CursorControl.DefaultCursor();
						NcLogger.Trace(MethodInfo.GetCurrentMethod(), "資産管理番号がすでに利用されています。資産管理番号={0}", assetNo);

						// The duplicate message depends on whether the asset ID is generated; the
						// entered text is inserted into it.
						String message = (isAssetIdNoUse) ? "BZP-7010" : "BZP-5034";
						NgMessageBox.ShowMessage(NcMessage.GetMessage(message, textAssetNumber.Text), Text, MessageBoxIcon.Warning);
						textAssetNumber.Focus();
						// After a rejected number, the group numbers and user name in the config
						// data are reset before the user retries.
						ClearNotAssetNoComponent();
						return;
					}


					CursorControl.DefaultCursor();
					// Answering No leaves the config data untouched, because MappingFromForm has
					// not run yet.
					if (NgMessageBox.Show(NcMessage.GetMessage("BZP-5005"), Text, MessageBoxButtons.YesNo, MessageBoxIcon.Information) == System.Windows.Forms.DialogResult.No)
					{
						return;                     //---キャンセルされたのでそのまま抜ける
					}
					CursorControl.WaitCursor();

					//---入力データを設定情報クラスにマッピング
					MappingFromForm();

					//---初期設定情報登録処理
					NcLogger.Trace(MethodInfo.GetCurrentMethod(), "エージェント初期情報の登録をサーバに依頼 trayMode={0}, menuMode={1}", trayMode, menuMode);

					bzRes = logic.UpdateAgentInitData
						(_agentIniConfData,
						configMode,
						acceptMode,
						trayMode,
						initializeToken,
					    isAssetIdNoUse
						);

					if (bzRes.IsSuccess())
					{
						// #²⁷⁹⁷ _period.logの更新は先勝ちの時だけ「初期化メニューのみ利用可能」の運用のため先勝ち限定。
						// 最初に追加したパターン用に先勝ち限定の力技
						if (acceptMode == AgentInitConfigAcceptMode.FIRST_WIN)
						{
							// If periodic activation fails, the error is shown and the form stays
							// open, although the update has already succeeded.
							bzRes = logic.PeriodicActivation();
							if (bzRes.IsError())
							{
								CursorControl.DefaultCursor();
								proceducerFlag = true;
								ServerIFUtil.ShowErrorMessage(bzRes, NcMessage.GetMessage("RUA-8210"), Text);
								return;
							}
						}

						//---------------正常完了終了--------------------
						CursorControl.DefaultCursor();
						proceducerFlag = true;
						NgMessageBox.ShowMessage(NcMessage.GetMessage("BZP-5006"), Text, MessageBoxIcon.Information);
						// OK is set only on full success; the cancel path closes without it.
						DialogResult = System.Windows.Forms.DialogResult.OK;
						Close();
					}

					// この時点ですでにデータがエージェントに登録されているため、先勝ちならばモード的に通らないためメッセージ出力対象外
					else
					{
						CursorControl.DefaultCursor();
						proceducerFlag = true;
						if (acceptMode == AgentInitConfigAcceptMode.FIRST_WIN)
						{
							// In FIRST_WIN mode two reason codes get their own messages; any other
							// failure falls back to the general one.
							if (bzRes.DetailStatusCode == (int)ReasonCode.CAN_NOT_GET_ACTIVATION_TOKEN)
							{
								NgMessageBox.ShowErrorMessage(NcMessage.GetMessage("RUA-8208"), Text);
							}
							else if(bzRes.DetailStatusCode == (int)ReasonCode.NOT_ENOUGH_ACTIVATION)
							{
								NgMessageBox.ShowErrorMessage(NcMessage.GetMessage("RUA-8209"), Text);
							}
							else
							{
								ServerIFUtil.ShowErrorMessage(bzRes, NcMessage.GetMessage("BZP-5007"), Text);
							}
						}
						else
						{
							ServerIFUtil.ShowErrorMessage(bzRes, NcMessage.GetMessage("BZP-5007"), Text);
						}
					}
				}
            }
			catch (Exception ex)
			{
				// Any exception, including a FormatException from parsing registData, is logged
				// and shown as the general failure, and the form stays open.
				NcLogger.WriteException(ex);
				CursorControl.DefaultCursor();
				proceducerFlag = true;
				NgMessageBox.ShowMessage(NcMessage.GetMessage("BZP-5007"), Text, MessageBoxIcon.Exclamation);
			}
			finally
            {
				NcLogger.Trace(MethodInfo.GetCurrentMethod(), "btnExecute_Click StopProcessed start");
                if (!proceducerFlag)
                {
                    CursorControl.DefaultCursor();
				}
				NcLogger.Trace(MethodInfo.GetCurrentMethod(), "btnExecute_Click StopProcessed end");
			}
        }



		/// <summary>
		/// 入力データのチェック
		/// </summary>
		/// <returns>入力データに不適切な文言がある場合はfalse。ない場合はtrue</returns>
		private bool InputDataCheck()
        {
			NcLogger.Trace(MethodInfo.GetCurrentMethod(), "InputDataCheck start");

			try
			{
				string errol = string.Empty;

				// Three checks run in order. The format check reports its detail text. Then text
				// such as "  " (length 2, trimmed length 0) hits the blank message, while "" skips
				// that check and hits the empty message. Each failure focuses the box, restores
				// the cursor and returns false.
				if (!NcLogicChecker.ValidAssetNo(this.textAssetNumber.Text, out errol))
                {
					NcLogger.Warning(MethodInfo.GetCurrentMethod(), "資産管理番号に不適切な文言が含まれています。詳細：{0}", errol);
					BzMessageBox.ShowMessage(
						NcMessage.GetMessage("INT-9121", errol), this.Text, MessageBoxIcon.Exclamation);
					this.textAssetNumber.Focus();
					CursorControl.DefaultCursor();
					return false;
				}

				if (this.textAssetNumber.Text.Trim().Length == 0
					&& this.textAssetNumber.Text.Length != 0)
				{
					NcLogger.Warning(MethodInfo.GetCurrentMethod(), NcMessage.GetMessage("BZP-6061"));
					BzMessageBox.ShowMessage(
						NcMessage.GetMessage("BZP-6061"), this.Text, MessageBoxIcon.Exclamation);
					this.textAssetNumber.Focus();
					CursorControl.DefaultCursor();
					return false;
				}
				if (String.IsNullOrEmpty(textAssetNumber.Text))
				{
					NgMessageBox.ShowMessage(NcMessage.GetMessage("BZP-5008"), Text, MessageBoxIcon.Warning);
					textAssetNumber.Focus();
					CursorControl.DefaultCursor();
					return false;
				}
			}
			finally
			{
				NcLogger.Trace(MethodInfo.GetCurrentMethod(), "InputDataCheck end");
			}
			return true;
        }

		/// <summary>
		///	終了ボタンイベント
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnCancel_Click(object sender, EventArgs e)
        {
			// Closing needs a Yes answer; DialogResult is not set here.
			if (NgMessageBox.Show(NcMessage.GetMessage("RUA-7009", Text), Text, MessageBoxButtons.YesNo, MessageBoxIcon.Information) == System.Windows.Forms.DialogResult.Yes)
			{
				Close();
			}
		}


        #region 共通処理

		/// <summary>
		/// フォームを閉じる際の処理
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
        private void BzAgSetAssetNoCloningForm_FormClosing(object sender, FormClosingEventArgs e)
        {
        }

		#endregion

		/// <summary>
		/// Resets SyGpNo and SeGpNo to 0 and UserName to null in the shared config data.
		/// </summary>
		private void ClearNotAssetNoComponent()
        {
			_agentIniConfData.SyGpNo = 0;
			_agentIniConfData.SeGpNo = 0;
			_agentIniConfData.UserName = null;
		}

		// フォーム入力データを、設定情報に反映（制御コードのみのため、文言には変換しない。ページ表示部分で変換する。）
		private void MappingFromForm()
		{
			// Determine numbering system

			if (!("5".Equals(AssetIdNumberingFlag) || "6".Equals(AssetIdNumberingFlag) || "7".Equals(AssetIdNumberingFlag)))
			{
				_agentIniConfData.AssetId = textAssetNumber.Text.Trim();
				_agentIniConfData.AssetIdUpdate = textAssetNumber.Text.Trim();
			}

			if (!string.IsNullOrEmpty(this.registData))
			{
				// ParseExact with the invariant culture throws if the stored text does not match
				// the pattern exactly.
				_agentIniConfData.RegistDate = DateTime.ParseExact(registData, "yyyy/MM/dd HH:mm:ss", System.Globalization.DateTimeFormatInfo.InvariantInfo);
			}

			// -1 makes the data from the first registration take priority over a manually entered
			// employee number.
			_agentIniConfData.SyGpNo = -1;			// -initOption対応。手入力の社員番号設定があっても、初回登録の内容を優先するため。

			// 念のため
			_agentIniConfData.PcName = System.Environment.MachineName;

			// Stored as the integer value of UnApproved, converted to text.
			_agentIniConfData.AcceptFlag = ((int)BzDefine.AcceptFlag.UnApproved).ToString();

			// These three values come from MappingToForm, so they keep their initial values if it
			// never ran.
			_agentIniConfData.AssetIdNumberingFlag = AssetIdNumberingFlag;
			_agentIniConfData.AssetIdPrefix = AssetIdPrefix;
			_agentIniConfData.CloningMode = CloningMode;
	
		}

		/// <summary>
		/// 表示データを画面に表示
		/// </summary>
		private void MappingToForm(AgentInitConfigData agentIniConfData)
		{
			// メソッド情報取得
			MethodBase method = MethodBase.GetCurrentMethod();
			NcLogger.Trace(method, "MappingToForm start");

			GroupIF groupif = new GroupIF();

			BzResponse bzres = new BzResponse();

			// 資産管理番号
			// Determin the asset id numbering system
			// values are defined in the enum in BzDefine
			String autoNumType = logic.GetAutoNumberingType();

			// CloningMode and AssetIdNumberingFlag are stored for MappingFromForm; the flag is
			// derived from autoNumType by logic.
			CloningMode = this.logic.GetCloningMode();

			// 資産IDフラグ
			this.AssetIdNumberingFlag = this.logic.GetAssetIdNumberingFlag(autoNumType);

			if ("7".Equals(this.AssetIdNumberingFlag)) { this.AssetIdPrefix = logic.GetPlefix(); }

			// When the asset ID is generated, the generated value is shown and the box is locked.
			if (isAssetIdNoUse)
            {
				textAssetNumber.Text = agentIniConfData.AssetId;
				textAssetNumber.Enabled = false;
            }

			// Auto-numbering types "2", "6" and "7" also lock the box, whatever the value of
			// isAssetIdNoUse.
			if ("2".Equals(autoNumType) ||
				"6".Equals(autoNumType) ||
				"7".Equals(autoNumType))
			{
				textAssetNumber.Enabled = false;
			}

			NcLogger.Trace(method, "MappingToForm dnd");
		}

		/// <summary>
		/// 使用中のリソースをすべてクリーンアップします。
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose(bool disposing)
		{
			// components is disposed only on explicit disposal; the base class then releases the
			// form itself.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// 画面部品の初期化
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BzAgSetAssetNoCloningForm));
			this.btnExecute = new NgButton();
			this.btnCancel = new NgButton();
			this.labelAssetLimit = new NgLabel();
			this.textAssetNumber = new NgTextBox();
			this.labelAsset = new NgLabel();
			this.labelAssetDescription = new NgLabel();
			this.SuspendLayout();
			// 
			// btnExecute
			// 
			resources.ApplyResources(this.btnExecute, "btnExecute");
			this.btnExecute.BackColor = System.Drawing.SystemColors.Control;
			this.btnExecute.Name = "btnExecute";
			this.btnExecute.UseVisualStyleBackColor = true;
			this.btnExecute.Click += new System.EventHandler(this.btnExecute_Click);
			// 
			// btnCancel
			// 
			resources.ApplyResources(this.btnCancel, "btnCancel");
			this.btnCancel.BackColor = System.Drawing.SystemColors.Control;
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// labelAssetLimit
			// 
			resources.ApplyResources(this.labelAssetLimit, "labelAssetLimit");
			this.labelAssetLimit.Name = "labelAssetLimit";
			// 
			// textAssetNumber
			// 
			resources.ApplyResources(this.textAssetNumber, "textAssetNumber");
			this.textAssetNumber.EnterSelectAll = true;
			this.textAssetNumber.Name = "textAssetNumber";
			// 
			// labelAsset
			// 
			resources.ApplyResources(this.labelAsset, "labelAsset");
			this.labelAsset.Name = "labelAsset";
			// 
			// labelAssetDescription
			// 
			resources.ApplyResources(this.labelAssetDescription, "labelAssetDescription");
			this.labelAssetDescription.Name = "labelAssetDescription";
			// 
			// BzAgSetAssetNoCloningForm
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.ControlBox = false;
			this.Controls.Add(this.labelAssetLimit);
			this.Controls.Add(this.textAssetNumber);
			this.Controls.Add(this.labelAsset);
			this.Controls.Add(this.labelAssetDescription);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnExecute);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "BzAgSetAssetNoCloningForm";
			this.TopMost = true;
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.BzAgSetAssetNoCloningForm_FormClosing);
			this.Load += new System.EventHandler(this.BzAgSetAssetNoCloningForm_Load);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
