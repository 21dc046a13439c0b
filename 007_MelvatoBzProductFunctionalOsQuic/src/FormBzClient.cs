/*
 * Runs a settings dialog: a menu list on the left picks which one of several settings panels
 * (UControlBase subclasses) is active, and each panel edits a shared BzClientData. Callers
 * configure it before showing through SetBzClientData, SetVisibleMenu, SetDisableMenu and the
 * write-only flag properties, and read the result back through GetBzClientData. The Shown handler
 * runs a fixed setup chain that decides titles, enabled and visible panels from the data's repair
 * type and mode. Switching menu items, OK and uninstall first validate the active panel and copy
 * its BzClientData back into clientData. On close, a confirmation is shown and the next-startup
 * choices are folded into Information.Mode.
 */
using System;

using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Text;
using System.Windows.Forms;

using Melvato.Common;
using Melvato.BzProduct.Process.Agent.BzConfig;
using Melvato.BzProduct.Common;
using Melvato.Gui;
using Melvato.Gui.Dialog;
using Melvato.Gui.Part;

using ic = Melvato.Common;

namespace Melvato.BzProduct.Functional.OsQuickRecovery.BzDlg
{
	//--------------------------------------------------------------------------------
	/// <summary>
	/// Bz新設定ダイアログクラス
	/// </summary>
	//--------------------------------------------------------------------------------
	public partial class FormBzClient : NgForm
	{
		#region フィールド
		/// <summary>BZ設定データ</summary>
		protected BzClientData clientData;

		/// <summary>コントロールベースリスト</summary>
		protected List<UControlBase> baseList;

		//-----
		/// <summary>次の起動時設定ユーザコントロール：初期描画フラグ</summary>
		protected bool isNextSetting_D;
		/// <summary>パスワードユーザコントロール：初期描画フラグ</summary>
		protected bool isPassword_D;
		/// <summary>ログオンパネルユーザコントロール：初期描画フラグ</summary>
		protected bool isLogon_D;
		/// <summary>高速化ユーザコントロール：初期描画フラグ</summary>
		protected bool isPower_D;
		/// <summary>マルチブート修理ユーザコントロール：初期描画フラグ</summary>
		protected bool isMultiBoot_D;
		/// <summary>エラー時高速復旧ユーザコントロール：初期描画フラグ</summary>
		protected bool isHispeed_D;
		/// <summary>エクストラ機能ユーザコントロール：初期描画フラグ</summary>
		protected bool isExtra_D;
		/// <summary>アンインストールユーザコントロール：初期描画フラグ</summary>
		protected bool isUnInstall_D;

		//-----
		/// <summary>次の起動時設定ユーザコントロール：表示フラグ</summary>
		protected bool isNextSetting_V;
		/// <summary>パスワードユーザコントロール：表示フラグ</summary>
		protected bool isPassword_V;
		/// <summary>ログオンパネルユーザコントロール：表示フラグ</summary>
		protected bool isLogon_V;
		/// <summary>高速化ユーザコントロール：表示フラグ</summary>
		protected bool isPower_V;
		/// <summary>マルチブート修理ユーザコントロール：表示フラグ</summary>
		protected bool isMultiBoot_V;
		/// <summary>エラー時高速復旧ユーザコントロール：表示フラグ</summary>
		protected bool isHispeed_V;
		/// <summary>エクストラ機能ユーザコントロール：表示フラグ</summary>
		protected bool isExtra_V;
		/// <summary>アンインストールユーザコントロール：表示フラグ</summary>
		protected bool isUnInstall_V;

		/// <summary>サイレントモードかどうか</summary>
		protected bool isSkSilentEditor;

		/// <summary>初期描画<c>true</c>：クライアント環境、<c>false</c>：コンソール環境</summary>
		protected bool isClient;

		/// <summary>OK/Cancel判定フラグ</summary>
		protected bool isOKCancel;

		/// <summary>「インストール」機能からの起動かを決めるフラグ</summary>
		protected bool installFlg;

		/// <summary>開始時の起動方法</summary>
		protected int startRestoreMode;

		/// <summary>マルチブート修理実行かどうか</summary>
		protected bool installMultiBootFlg;

		/// <summary>添付ファイル消去確認ダイアログを表示するかの判断フラグ</summary>
		protected bool messageFlg;

		/// <summary>高速化機能を有効にしていないと戻す判断</summary>
		protected bool powerPolicyEnableFlg;

		//-----
		// ブートポイントの操作に対してレストアモード以外について不可を統一するためのフィールド
		protected CEnableOption m_optEnable;			// ユーザコントロールから設定される起動ポイント操作の有効無効
		/// <summary>
		/// SetNowType sets fixed disabled states on these menu flags according to the repair type,
		/// and InitializeData starts them all enabled.
		/// </summary>
		protected CEnableControl meEnable;				// メニュー上の起動ポイント操作の有効無効
		#endregion

		#region プロパティ
		/// <summary>初期描画<c>true</c>：クライアント環境、<c>false</c>：コンソール環境</summary>
		public bool IsClient
		{
			// Read during the Shown chain: LoadClientData offsets LogonPoint when this is false,
			// and SetVisibleMenuList passes it to the logon panel, so it must be set before the
			// form is shown.
			set
			{
				isClient = value;
			}
		}

		/// <summary>サイレントモードかどうか</summary>
		public bool IsSkSilentEditor
		{
			set
			{
				isSkSilentEditor = value;
			}
		}

		/// <summary>「インストール」機能からの起動かを決めるフラグ</summary>
		public bool InstallFlg
		{
			// Checked in SetDisableMenuList, where true is one of the conditions that keeps the
			// logon panel enabled.
			set
			{
				installFlg = value;
			}
		}

		/// <summary>マルチブート実行かどうか</summary>
		public bool InstallMultiBootFlg
		{
			// When true, btnOK_Click refuses to accept the dialog while clientData holds no
			// multi-boot entries.
			set
			{
				installMultiBootFlg = value;
			}
		}
		#endregion

		#region コンストラクタ13
		//-----
		#region public FormBzClient()
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public FormBzClient()
		{
			// The order matters: InitializeData wires delegates to the designer-created panels, so
			// InitializeComponent must run first.
			ic.NcLogger.Trace(MethodBase.GetCurrentMethod(), "FormBzClient");
			InitializeComponent();
			InitializeData();

			// For OEM builds or any non-Japanese culture, the Help button is hidden and OK and
			// Cancel are shifted 100 pixels right to fill its space; for example, OK at (300, 400)
			// moves to (400, 400).
			if (ic.NcProperty.IsOEM || !ic.NcCultureInfo.IsLanguageJp())
			{
				this.btnHelp.Visible = false;

				//-----
				Point po = this.btnOK.Location;
				this.btnOK.Location = new Point(po.X + 100, po.Y);

				po = this.btnCancel.Location;
				this.btnCancel.Location = new Point(po.X + 100, po.Y);
			}
		}
		#endregion

		#region ~FormBzClient()
		/// <summary>
		/// デストラクタ
		/// </summary>
		~FormBzClient()
		{
		}
		#endregion
		#endregion

		#region メソッド12
		//-----
		#region public void InitializeData()
		/// <summary>
		/// 各フィールド変数の初期化を行います。
		/// </summary>
		public void InitializeData()
		{
			// Because the constructor calls this, any SetVisibleMenu or SetDisableMenu call must
			// come afterwards, or these defaults will overwrite it.
			ic.NcLogger.Trace(MethodBase.GetCurrentMethod(), "InitializeData");

			// Starts with an empty data object and an empty panel list, which SetBzClientData and
			// SetVisibleMenuList replace or fill later.
			clientData = new BzClientData();
			baseList = new List<UControlBase>();

			// ブートポイントの操作に対してレストアモード以外について不可を統一するためのフィールド
			m_optEnable = new CEnableOption();				// ユーザコントロールから設定される起動ポイント操作の有効無効
			meEnable = new CEnableControl();				// メニュー上の起動ポイント操作の有効無効

			// The uninstall panel's button and the next-setting panel's list-update notification
			// call back into this form through these delegates.
			this.uControlSubUnInstall.DeleBtn = new UControlSubUnInstall.DelegateBtn(ExecuteUninstall);
			this.uControlSubNextSetting.DeleUpdateList = new UControlSubNextSetting.DelegateUpDateList(UpdatelistViewMenu);

			// 初期化処理
			isNextSetting_D = true;
			// Every panel starts enabled (_D) and visible (_V), so a caller that never calls
			// SetDisableMenu or SetVisibleMenu gets all of them.
			isPassword_D = true;
			isLogon_D = true;
			isPower_D = true;
			isMultiBoot_D = true;
			isHispeed_D = true;
			isExtra_D = true;
			isUnInstall_D = true;

			isNextSetting_V = true;
			isPassword_V = true;
			isLogon_V = true;
			isPower_V = true;
			isMultiBoot_V = true;
			isHispeed_V = true;
			isExtra_V = true;
			isUnInstall_V = true;

			// isClient defaults to true, so LoadClientData applies no LogonPoint offset unless
			// IsClient is set to false.
			isSkSilentEditor = false;
			isClient = true;
			isOKCancel = false;
			installFlg = false;
			startRestoreMode = 0;
			installMultiBootFlg = false;
			messageFlg = false;
			// InitializeMenu may later clear this flag, and SetVisibleMenuList then passes the
			// result to the power panel.
			powerPolicyEnableFlg = true;

			// Every boot-point menu operation starts enabled, and SetNowType then disables and
			// fixes some of them for the reserve and boot-point repair types.
			meEnable.m_ListEnv.SetEnableFlg(true);
			meEnable.m_BtnAdd.SetEnableFlg(true);
			meEnable.m_BtnChg.SetEnableFlg(true);
			meEnable.m_BtnDel.SetEnableFlg(true);
			meEnable.m_BtnUndo.SetEnableFlg(true);
			meEnable.m_ChkPoint.SetEnableFlg(true);
			meEnable.m_ChkSave.SetEnableFlg(true);

			// メッセージの初期化
			NcMessage.Initialize();
		}
		#endregion

		#region public BzClientData GetBzClientData()
		/// <summary>
		/// BzClientDataクラスを取得します。
		/// </summary>
		/// <returns>BzClientDataクラス</returns>
		public BzClientData GetBzClientData()
		{
			// Returns the form's own instance rather than a copy, so the caller sees the latest
			// value assigned by a panel switch, OK or uninstall.
			ic.NcLogger.Trace(MethodBase.GetCurrentMethod(), "GetBzClientData");
			return clientData;
		}
		#endregion

		#region public void SetBzClientData(BzClientData fromData)
		/// <summary>
		/// BzClientDataクラスを登録します。
		/// </summary>
		/// <param name="fromData">BzClientDataクラス</param>
		public void SetBzClientData(BzClientData fromData)
		{
			ic.NcLogger.Trace(MethodBase.GetCurrentMethod(), "SetBzClientData");
			// Stores a Clone rather than the caller's reference, so edits made in the dialog do
			// not act on fromData directly.
			clientData = (BzClientData)fromData.Clone();
		}
		#endregion

		#region public void SetVisibleMenu(bool isNextSetting, bool isPassword, bool isLogon, bool isPower, bool isMultiBoot, bool isHispeed, bool isExtra, bool isUnInstall)
		/// <summary>
		/// メニューの項目の表示をするかどうかを制御します。
		/// </summary>
		/// <param name="isNextSetting">NextSetting</param>
		/// <param name="isPassword">Password</param>
		/// <param name="isLogon">Logon</param>
		/// <param name="isPower">Power</param>
		/// <param name="isMultiBoot">MultiBoot</param>
		/// <param name="isHispeed">Hispeed</param>
		/// <param name="isExtra">Extra</param>
		/// <param name="isUnInstall">UnInstall</param>
		public void SetVisibleMenu(bool isNextSetting, bool isPassword, bool isLogon, bool isPower, bool isMultiBoot, bool isHispeed, bool isExtra, bool isUnInstall)
		{
			// Only stores the flags; they take effect when SetVisibleMenuList runs in the Shown
			// handler, and InitializeMenu may still override some of them.
			ic.NcLogger.Trace(MethodBase.GetCurrentMethod(), "SetVisibleMenu");
			isNextSetting_V = isNextSetting;
			isPassword_V = isPassword;
			isLogon_V = isLogon;
			isPower_V = isPower;
			isMultiBoot_V = isMultiBoot;
			isHispeed_V = isHispeed;
			isExtra_V = isExtra;
			isUnInstall_V = isUnInstall;
		}
		#endregion

		#region public void SetDisableMenu(bool isNextSetting, bool isPassword, bool isLogon, bool isPower, bool isMultiBoot, bool isHispeed, bool isExtra, bool isUnInstall)
		/// <summary>
		/// メニューの項目の有効、無効を制御します。
		/// </summary>
		/// <param name="isNextSetting">NextSetting</param>
		/// <param name="isPassword">Password</param>
		/// <param name="isLogon">Logon</param>
		/// <param name="isPower">Power</param>
		/// <param name="isMultiBoot">MultiBoot</param>
		/// <param name="isHispeed">Hispeed</param>
		/// <param name="isExtra">Extra</param>
		/// <param name="isUnInstall">UnInstall</param>
		public void SetDisableMenu(bool isNextSetting, bool isPassword, bool isLogon, bool isPower, bool isMultiBoot, bool isHispeed, bool isExtra, bool isUnInstall)
		{
			// Only stores the flags; SetDisableMenuList applies them to the panels at Shown, after
			// InitializeMenu has possibly cleared isMultiBoot_D.
			ic.NcLogger.Trace(MethodBase.GetCurrentMethod(), "SetDisableMenu");
			isNextSetting_D = isNextSetting;
			isPassword_D = isPassword;
			isLogon_D = isLogon;
			isPower_D = isPower;
			isMultiBoot_D = isMultiBoot;
			isHispeed_D = isHispeed;
			isExtra_D = isExtra;
			isUnInstall_D = isUnInstall;
		}
		#endregion

		//-----
		#region private void FormBzClient_Load(object sender, EventArgs e)
		/// <summary>
		/// フォームロードイベント
		/// </summary>
		/// <param name="sender">this</param>
		/// <param name="e">イベントが発生時のデータを格納</param>
		private void FormBzClient_Load(object sender, EventArgs e)
		{
			ic.NcLogger.Trace(MethodBase.GetCurrentMethod(), "FormBzClient_Load");
			// Clears any items before Shown binds the menu through DataSource in
			// SetVisibleMenuList.
			listViewMenu.Items.Clear();
		}
		#endregion

		#region protected void InitView()
		/// <summary>
		/// View初期化処理
		/// </summary>
		protected void InitView()
		{
			// Skips setup in the designer, where no real clientData or panel list exists.
			if (DesignMode)
			{
				return;
			}

			ic.NcLogger.Trace(MethodBase.GetCurrentMethod(), "InitView");

			// 選択するアイテムの初期化
			listViewMenu.SelectedIndex = 0;

			BzDlgFunc bls = new BzDlgFunc();
			// Selects the first menu entry and asks BzDlgFunc to activate panel 0 of baseList with
			// the current data, which assumes SetVisibleMenuList added at least one panel.
			bls.EnableUserControl(0, clientData, ref baseList);
		}
		#endregion

		#region protected bool isChangeListSetting(int focusIndex)
		/// <summary>
		/// ListControlの状況を判断し、
		/// 現状のユーザコントロールのチェックや、
		/// ユーザコントロールの切り替えを行うかを判断
		/// </summary>
		/// <returns>true:ユーザコントロールの切り替えを行う、false:行わない</returns>
		protected bool isChangeListSetting(int focusIndex)
		{
			// Returns true at the first visible panel whose position differs from focusIndex. For
			// example, with panel 1 visible, focusIndex 1 gives false (no switch) and focusIndex 2
			// gives true; with no visible panel the result is false.
			ic.NcLogger.Trace(MethodBase.GetCurrentMethod(), "isChangeListSetting");

			for (int i = 0; i < baseList.Count; i++)
			{
				if (baseList[i].Visible && focusIndex != i)
				{
					return true;
				}
			}
			return false;
		}
		#endregion

		#region protected bool GetSettingData()
		/// <summary>
		/// 画面上の情報を<c>BzClientData</c>形式で取得します。
		/// </summary>
		/// <returns>入力チェック結果</returns>
		protected bool GetSettingData()
		{
			ic.NcLogger.Trace(MethodBase.GetCurrentMethod(), "GetSettingData");

			BzDlgFunc bls = new BzDlgFunc();
			// The active panel is found through BzDlgFunc, not through the list selection, so this
			// reads the panel the user actually edited.
			int enableIndex = bls.GetEnableUserControlIndex(baseList);

			// The panel validates and collects its input; clientData is replaced only on success,
			// so a failed check leaves the previous data in place.
			bool ret = baseList[enableIndex].GetSettingData();
			if (ret)
			{
				clientData = baseList[enableIndex].GetBzClientData();
			}
			return ret;
		}
		#endregion

		#region protected void SetVisibleMenuList()
		/// <summary>
		/// コントロールの表示制御を行います。
		/// </summary>
		protected void SetVisibleMenuList()
		{
			if (DesignMode)
			{
				return;
			}

			ic.NcLogger.Trace(MethodBase.GetCurrentMethod(), "SetVisibleMenuList");

			// Rebuilds both the panel list and the menu from scratch, with the same positions in
			// each, because ChangeItemList and btnHelp_Click use the menu's SelectedIndex directly
			// as an index into baseList.
			bool ret = false;
			string enableFunction = clientData.EnvInfo.EnableFunction;
			string useFunctional = String.Empty;

			// Clearing baseList first keeps a repeated call from adding duplicate panels.
			baseList.Clear();
			listViewMenu.BeginUpdate();
			listViewMenu.Items.Clear();

			// Each entry pairs a panel's Index string (Key, bound as the image key) with its Title
			// (Value, the displayed text).
			List<KeyValuePair<string, string>> list = new List<KeyValuePair<string, string>>();

			// 次の起動時設定
			if (isNextSetting_V)
			{
				uControlSubNextSetting.UserControlType = UControlBase.UCONTROL_BZ_NEXTSETTING;
				uControlSubNextSetting.Title = NcMessage.GetMessage("BZD-0261");
				uControlSubNextSetting.Index = "0";
				this.baseList.Add(uControlSubNextSetting);

				list.Add(new KeyValuePair<string, string>(uControlSubNextSetting.Index, uControlSubNextSetting.Title));
			}

			// パスワード設定
			if (isPassword_V)
			{
				uControlSubPassword.UserControlType = UControlBase.UCONTROL_BZ_PASSWORD;
				uControlSubPassword.SetDisplayMessage();
				uControlSubPassword.Title = NcMessage.GetMessage("BZD-0262");
				uControlSubPassword.Index = "1";
				this.baseList.Add(uControlSubPassword);

				list.Add(new KeyValuePair<string, string>(uControlSubPassword.Index, uControlSubPassword.Title));
			}

			// ログオンパネル設定
			if (isLogon_V)
			{
				uControlSubLogonpanel.UserControlType = UControlBase.UCONTROL_BZ_LOGON;
				uControlSubLogonpanel.IsClient = this.isClient;
				uControlSubLogonpanel.Title = NcMessage.GetMessage("BZD-0263");
				uControlSubLogonpanel.Index = "2";
				this.baseList.Add(uControlSubLogonpanel);

				list.Add(new KeyValuePair<string, string>(uControlSubLogonpanel.Index, uControlSubLogonpanel.Title));
			}

			//-----
			// 高速化設定
			useFunctional = "MCN_ECO";
			// The power panel is listed only when both its visibility flag is set and
			// UseFunctional accepts "MCN_ECO" against the environment's EnableFunction string.
			ret = BzEnvironment.UseFunctional(enableFunction, useFunctional);
			if (isPower_V)
			{
				if (ret)
				{
					uControlSubPowerPolicyList.UserControlType = UControlBase.UCONTROL_BZ_POWER;
					// Passes the flag that InitializeMenu may have cleared, so that InitializeMenu
					// must run before this method.
					uControlSubPowerPolicyList.PowerPolicyEnableFlg = this.powerPolicyEnableFlg;
					uControlSubPowerPolicyList.Title = NcMessage.GetMessage("BZD-0264");
					uControlSubPowerPolicyList.Index = "3";
					this.baseList.Add(uControlSubPowerPolicyList);

					list.Add(new KeyValuePair<string, string>(uControlSubPowerPolicyList.Index, uControlSubPowerPolicyList.Title));
				}
			}

			//-----
			// マルチブート修理設定
			useFunctional = "OQR_ML";
			// As with the power panel, the multi-boot panel needs both its visibility flag and a
			// UseFunctional match for "OQR_ML".
			ret = BzEnvironment.UseFunctional(enableFunction, useFunctional);
			if (isMultiBoot_V)
			{
				if (ret)
				{
					uControlSubMBList.UserControlType = UControlBase.UCONTROL_APPDLG_MULTIBOOT;
					uControlSubMBList.Title = NcMessage.GetMessage("BZD-0265");
					uControlSubMBList.Index = "4";
					this.baseList.Add(uControlSubMBList);

					list.Add(new KeyValuePair<string, string>(uControlSubMBList.Index, uControlSubMBList.Title));
				}
			}

			// エクストラ機能設定
			if (isExtra_V)
			{
				// The extra panel receives m_optEnable by reference and the startup mode saved at
				// Shown, so it can work with the form's own option object.
				uControlSubExtra.SetCEnableOption(ref m_optEnable);
				uControlSubExtra.UserControlType = UControlBase.UCONTROL_BZ_EXTRA;
				uControlSubExtra.StartMode = startRestoreMode;
				uControlSubExtra.Title = NcMessage.GetMessage("BZD-0267");
				uControlSubExtra.Index = "6";
				this.baseList.Add(uControlSubExtra);

				list.Add(new KeyValuePair<string, string>(uControlSubExtra.Index, uControlSubExtra.Title));
			}

			// アンインストール設定
			if (isUnInstall_V)
			{
				uControlSubUnInstall.UserControlType = UControlBase.UCONTROL_BZ_UNINSTALL;
				uControlSubUnInstall.Title = NcMessage.GetMessage("BZD-0268");
				uControlSubUnInstall.Index = "7";
				this.baseList.Add(uControlSubUnInstall);

				list.Add(new KeyValuePair<string, string>(uControlSubUnInstall.Index, uControlSubUnInstall.Title));
			}

			listViewMenu.DisplayMember = "Value";
			listViewMenu.ImageKeyMember = "Key";
			// DisplayMember and ImageKeyMember are set before DataSource so that binding uses them
			// from the start; EndUpdate then repaints once.
			listViewMenu.DataSource = list;
			listViewMenu.EndUpdate();
		}
		#endregion

		#region protected void SetDisableMenuList()
		/// <summary>
		/// コントロールの活性化の制御を行います。
		/// </summary>
		protected void SetDisableMenuList()
		{
			// Applies each _D flag to its panel's Enabled property; the logon panel alone has an
			// extra condition taken from the data.
			ic.NcLogger.Trace(MethodBase.GetCurrentMethod(), "SetDisableMenuList");

			// 次の起動時設定の制御
			if (isNextSetting_D)
			{
				uControlSubNextSetting.Enabled = true;
			}
			else
			{
				uControlSubNextSetting.Enabled = false;
			}

			// パスワード設定の制御
			if (isPassword_D)
			{
				uControlSubPassword.Enabled = true;
			}
			else
			{
				uControlSubPassword.Enabled = false;
			}

			//-----
			// ログオンパネル設定の制御
			bool sgcFlg = false;
			// Runs before InitializeModeSelect, so it tests the repair type as it was passed in,
			// not the one rewritten there.
			if ((clientData.Information.RepairType == BzClientData.RESTORE_TYPE_RECOVERY_RESERVE) || (clientData.Information.RepairType == BzClientData.RESTORE_TYPE_LAST_RITEM_RECOVERY))
			{
				sgcFlg = true;
			}
			if (clientData.Information.Mode == BzClientData.RESTORE_MODE_RECOVERY_NORMAL)
			{
				sgcFlg = true;
			}
			if (installFlg == true)
			{
				sgcFlg = true;
			}
			if ((isLogon_D) && (sgcFlg != false))
			{
				uControlSubLogonpanel.Enabled = true;
			}
			else
			{
				uControlSubLogonpanel.Enabled = false;
			}

			//-----

			// 高速化設定の制御
			if (isPower_D)
			{
				uControlSubPowerPolicyList.Enabled = true;
			}
			else
			{
				uControlSubPowerPolicyList.Enabled = false;
			}

			// マルチブート修理設定の制御
			if (isMultiBoot_D)
			{
				uControlSubMBList.Enabled = true;
			}
			else
			{
				uControlSubMBList.Enabled = false;
			}

			// エラー時高速復旧設定の制御
			if (isHispeed_D)
			{
				uControlSubHiSpeed.Enabled = true;
			}
			else
			{
				uControlSubHiSpeed.Enabled = false;
			}

			// エクストラ機能設定の制御
			if (isExtra_D)
			{
				uControlSubExtra.Enabled = true;
			}
			else
			{
				uControlSubExtra.Enabled = false;
			}

			// アンインストール設定の制御
			if (isUnInstall_D)
			{
				uControlSubUnInstall.Enabled = true;
			}
			else
			{
				uControlSubUnInstall.Enabled = false;
			}
		}
		#endregion

		#region protected void SetNowType()
		/// <summary>
		/// ダイアログのTitleバーへ宣言文字列を出力するための処理を行います。
		/// </summary>
		protected void SetNowType()
		{
			ic.NcLogger.Trace(MethodBase.GetCurrentMethod(), "SetNowType");

			// Builds the window title from the repair type and mode, and also sets the menu's
			// boot-point operation flags as a side effect; it must run before InitializeModeSelect
			// changes RepairType.
			string clientName = clientData.ConsoleDisplay.ClientName;
			string restoreType = string.Empty;
			string restoreMode;

			switch (clientData.Information.RepairType)
			{
				case BzClientData.RESTORE_TYPE_OS_RECOVERY: restoreType = NcMessage.GetMessage("BZD-0200"); break;
				case BzClientData.RESTORE_TYPE_USER_INITIALIZE: restoreType = NcMessage.GetMessage("BZD-0202"); break;
				case BzClientData.RESTORE_TYPE_RECOVERY_RESERVE: restoreType = NcMessage.GetMessage("BZD-0203");
					// For the reserve type, Add, Change, Delete and both check options are
					// disabled and marked fixed.
					meEnable.m_BtnAdd.SetEnableFlg(false);
					meEnable.m_BtnAdd.FixedFlg = true;
					meEnable.m_BtnChg.SetEnableFlg(false);
					meEnable.m_BtnChg.FixedFlg = true;
					meEnable.m_BtnDel.SetEnableFlg(false);
					meEnable.m_BtnDel.FixedFlg = true;
					meEnable.m_ChkPoint.SetEnableFlg(false);
					meEnable.m_ChkPoint.FixedFlg = true;
					meEnable.m_ChkSave.SetEnableFlg(false);
					meEnable.m_ChkSave.FixedFlg = true;
					break;
				case BzClientData.RESTORE_TYPE_BOOTPOINT_RESTORE:
					// For a boot-point restore the title shows the default environment's name in
					// 「」 brackets, and DefaultBootPointIndex records which environment that is.
					meEnable.DefaultBootPointIndex = clientData.MultiEnv.DefaultEnv;
					StringBuilder restorePoint = new StringBuilder(NcMessage.GetMessage("BZD-0201"));

					restorePoint.Append("「");

					// When DefaultEnv is -1 there is no default environment, so a fallback message
					// replaces the name and the point check is disabled instead of Add.
					if (clientData.MultiEnv.DefaultEnv != -1)
					{
						int envListSize = clientData.MultiEnv.Get_ME_EnvListSize();
						// Finds the generation whose ID matches DefaultEnv and appends the name of
						// its first entry; if none matches, the brackets stay empty but Add is
						// still disabled.
						for (int i = 0; i < envListSize; ++i)
						{
							BzClientData_MultiEnvGeneration gdata = clientData.MultiEnv.Get_ME_GenerationData(i);
							if (gdata.ID == clientData.MultiEnv.DefaultEnv)
							{
								BzClientData_MultiEnvInfo meInfo = new BzClientData_MultiEnvInfo();
								meInfo = gdata.GetGenerationData(0);
								restorePoint.Append(meInfo.Name);
								break;
							}
						}
						meEnable.m_BtnAdd.SetEnableFlg(false);
						meEnable.m_BtnAdd.FixedFlg = true;
					}
					else
					{
						restorePoint.Append(NcMessage.GetMessage("BZD-0036"));
						meEnable.m_ChkPoint.SetEnableFlg(false);
						meEnable.m_ChkPoint.FixedFlg = true;
					}

					restorePoint.Append("」");

					restoreType = restorePoint.ToString();

					break;
				case BzClientData.RESTORE_TYPE_LAST_RITEM_RECOVERY: restoreType = NcMessage.GetMessage("BZD-0216");
					break;
				default: break;
			}

			restoreMode = string.Empty;

			// The mode text is skipped for the reserve type, and for last-item recovery it is
			// computed but left out of the title further down.
			if (clientData.Information.RepairType != BzClientData.RESTORE_TYPE_RECOVERY_RESERVE)
			{
				switch (clientData.Information.Mode)
				{
					case BzClientData.RESTORE_MODE_NORMAL: restoreMode = NcMessage.GetMessage("BZD-0206"); break;
					case BzClientData.RESTORE_MODE_RECOVERY_NORMAL: restoreMode = NcMessage.GetMessage("BZD-0205"); break;
					case BzClientData.RESTORE_MODE_RECOVERY_QUICK: restoreMode = NcMessage.GetMessage("BZD-0207"); break;
					case BzClientData.RESTORE_MODE_RECOVERY_HOMECUSTOM: restoreMode = NcMessage.GetMessage("BZD-0208"); break;
					case BzClientData.RESTORE_MODE_RECOVERY_SANITIZE: restoreMode = NcMessage.GetMessage("BZD-0209"); break;
					case BzClientData.RESTORE_MODE_RECOVERY_SANITIZE_INI: restoreMode = NcMessage.GetMessage("BZD-0210"); break;
					case BzClientData.RESTORE_MODE_RECOVERY_FORMAT: restoreMode = NcMessage.GetMessage("BZD-0211"); break;
					case BzClientData.RESTORE_MODE_RECOVERY_FORMAT_INI: restoreMode = NcMessage.GetMessage("BZD-0212"); break;
					case BzClientData.RESTORE_MODE_RECOVERY_PARTITION: restoreMode = NcMessage.GetMessage("BZD-0213"); break;
					case BzClientData.RESTORE_MODE_RECOVERY_MASTER: restoreMode = NcMessage.GetMessage("BZD-0214"); break;
					case BzClientData.RESTORE_MODE_RECOVERY_MASTER_INI: restoreMode = NcMessage.GetMessage("BZD-0215"); break;
					default: break;
				}
			}
			StringBuilder sb = new StringBuilder();

			sb.Append(NcMessage.GetMessage("BZD-0269"));
			sb.Append(" ");

			// The client name is included only when the console component is running.
			if (ic.NcManager.IsRunConsoleComponent)
			{
				sb.Append(clientName);
				sb.Append(" ");
			}

			sb.Append(restoreType);
			if (clientData.Information.RepairType != BzClientData.RESTORE_TYPE_RECOVERY_RESERVE)
			{
				if (clientData.Information.RepairType != BzClientData.RESTORE_TYPE_LAST_RITEM_RECOVERY)
				{
					sb.Append(restoreMode);
				}
			}

			this.Text = sb.ToString();
		}
		#endregion

		#region protected void InitializeMenu()
		/// <summary>
		/// メニューの持つユーザコントロールの表示、非表示を行います
		/// 再インストールはパスワードのみの機能になる
		/// </summary>
		protected void InitializeMenu()
		{
			ic.NcLogger.Trace(MethodBase.GetCurrentMethod(), "InitializeMenu");
			// Sets the menu rules from the default repair type and the current mode; it runs first
			// in the Shown chain because the disable, visible and power flags it changes are
			// applied by later steps.
			int runRestoreMode = clientData.Information.Mode;

			if (clientData.Information.RepairTypeDefault != BzClientData.RESTORE_TYPE_RECOVERY_RESERVE)
			{
				// Outside reserve, the power panel's enable flag is cleared unless the mode is
				// recovery-normal, and last-item recovery then sets it back to true whatever the
				// mode.
				if (runRestoreMode != BzClientData.RESTORE_MODE_RECOVERY_NORMAL)
				{
					powerPolicyEnableFlg = false;
				}
				// 過去参照起動時はOSに依存しないPowerPolicy機能にして復元実施を可能にする。
				if (clientData.Information.RepairTypeDefault == BzClientData.RESTORE_TYPE_LAST_RITEM_RECOVERY)
				{
					powerPolicyEnableFlg = true;
				}
			}
			else
			{
				// 再インストールかどうかならマルチブート修理は触らせない
				if (clientData.Information.PrevRepairType == BzClientData.RESTORE_TYPE_BOOTPOINT_RESTORE)
				{
					// In reserve mode reached from a boot-point restore, the multi-boot panel is
					// disabled.
					isMultiBoot_D = false;
				}
			}

			// マルチブート修理からの起動は触らせない
			if (clientData.Information.RepairTypeDefault == BzClientData.RESTORE_TYPE_BOOTPOINT_RESTORE)
			{
				// When started from a boot-point restore, the multi-boot panel is disabled in any
				// mode.
				isMultiBoot_D = false;
			}

			// 過去参照起動橋渡し起動時は"一時的な振る舞いの変更"、"マルチブート修理"、"エラー時高速復旧"を無効とする
			if (clientData.Information.RepairTypeDefault == BzClientData.RESTORE_TYPE_LAST_RITEM_RECOVERY)
			{
				// These visibility changes override any values from SetVisibleMenu, because this
				// step runs at Shown.
				isNextSetting_V = false;
				isMultiBoot_V = false;
				isHispeed_V = false;
			}
		}
		#endregion

		//-----
		#region protected void btnCancel_Click(object sender, EventArgs e)
		/// <summary>
		/// Cancelボタン押下時イベントです。
		/// </summary>
		/// <param name="sender">this</param>
		/// <param name="e">イベントが発生時のデータを格納</param>
		protected void btnCancel_Click(object sender, EventArgs e)
		{
			ic.NcLogger.Trace(MethodBase.GetCurrentMethod(), "btnCancel_Click");

			// Clearing the flag makes FormClosing show the cancel-style confirmation rather than
			// the OK one.
			isOKCancel = false;
			this.Close();
		}
		#endregion

		#region protected void btnOK_Click(object sender, EventArgs e)
		/// <summary>
		/// OKボタン押下時イベントです。
		/// </summary>
		/// <param name="sender">this</param>
		/// <param name="e">イベントが発生時のデータを格納</param>
		protected void btnOK_Click(object sender, EventArgs e)
		{
			ic.NcLogger.Trace(MethodBase.GetCurrentMethod(), "btnOK_Click");

			bool ret = true;
			// Collects the active panel first, so the checks below see the panel's latest data.
			ret = GetSettingData();
			string cap = NcMessage.GetMessage("BZD-0269");
			string message = string.Empty;

			//-----
			// マルチブート修理でボタンが押されたのにマルチブートが登録されていない
			if (installMultiBootFlg && clientData.MultiBoot.Get_MB_MBInfoSize() == 0)
			{
				// メッセージ表示
				NgMessageBox.ShowMessage(NcMessage.GetMessage("BZD-0454"), cap, MessageBoxIcon.Exclamation);
				// Returning without setting DialogResult keeps the dialog open.
				ret = false;
				return;
			}

			//-----
			// 再インストール
			if (clientData.Information.RepairType == BzClientData.RESTORE_TYPE_RECOVERY_RESERVE)
			{
				// 再インストールでマルチブート修理からの起動
				if (clientData.Information.PrevRepairType == BzClientData.RESTORE_TYPE_BOOTPOINT_RESTORE)
				{
					// マルチブートからの起動だった場合は、次回起動時に二つのレストアが実行されるメッセージを表示する。
					message = NcMessage.GetMessage("BZD-0453");
					// Choosing Cancel here aborts OK and keeps the dialog open; choosing OK sets
					// messageFlg so that FormClosing skips its own confirmation.
					if (NgMessageBox.Show(message, cap, MessageBoxButtons.OKCancel, MessageBoxIcon.Information) == DialogResult.Cancel)
					{
						ret = false;
						return;
					}
					messageFlg = true;
				}

				// 再インストールでマルチブート修理以外で「完了時に高速化機能を有効にする」を走行した場合には再起動が発生することをメッセージ表示する。
				bool restoreFlg = true;
				// The restart notice applies only when the mode saved at Shown was
				// recovery-normal; it is suppressed when OneTimeAction is 1 or when the default
				// repair type is reserve.
				if (startRestoreMode == BzClientData.RESTORE_MODE_RECOVERY_NORMAL)
				{
					if (clientData.Information.OneTimeAction == 1)		// 「一時的な振る舞いの変更」が実施される場合は「完了時に高速化機能を有効にする」が実施されないので再起動が発生しない。
					{
						restoreFlg = false;
					}
					if (clientData.Information.RepairTypeDefault == BzClientData.RESTORE_TYPE_RECOVERY_RESERVE)		// 再インストールからの起動の場合は再起動が発生しない。
					{
						restoreFlg = false;
					}
					if (restoreFlg)
					{
						message = NcMessage.GetMessage("BZD-0451");
						if (NgMessageBox.Show(message, cap, MessageBoxButtons.OKCancel, MessageBoxIcon.Information) == DialogResult.Cancel)
						{
							ret = false;
							return;
						}
						messageFlg = true;
					}
				}
			}
			//-----

			// 入力チェックOK
			if (ret)
			{
				// Setting DialogResult to OK closes a modal dialog and raises FormClosing, where
				// isOKCancel chooses the OK confirmation text.
				isOKCancel = true;
				this.DialogResult = DialogResult.OK;
			}
		}
		#endregion

		#region protected void LoadClientData()
		/// <summary>
		/// クライアントの <c>clientData</c> を読み込みます。
		/// </summary>
		protected void LoadClientData()
		{
			ic.NcLogger.Trace(MethodBase.GetCurrentMethod(), "LoadClientData");

			// In the console environment LogonPoint is offset by 9; for example, a stored 2
			// becomes 11. FormClosing later clamps any value above 9 back down to 9.
			if (isClient == false)
			{
				int logonPoint = clientData.LogonPanel.LogonPoint;
				logonPoint += 9;
				clientData.LogonPanel.LogonPoint = logonPoint;
			}
		}
		#endregion

		#region protected void listViewMenu_KeyUp(object sender, KeyEventArgs e)
		/// <summary>
		/// リストボックスの上で文字キーを離したときやカーソルを移動したとき発生するイベントです。
		/// </summary>
		/// <param name="sender">this</param>
		/// <param name="e">イベントが発生時のデータを格納</param>
		protected void listViewMenu_KeyUp(object sender, KeyEventArgs e)
		{
			ic.NcLogger.Trace(MethodBase.GetCurrentMethod(), "listViewMenu_KeyUp");

			// Both keyboard and mouse release go through ChangeItemList, so validation applies
			// however the selection changed.
			ChangeItemList();
		}
		#endregion

		#region protected void listViewMenu_MouseUp(object sender, MouseEventArgs e)
		/// <summary>
		/// リストボックスの上でマウスのボタンを離したとき発生するイベントです。
		/// </summary>
		/// <param name="sender">this</param>
		/// <param name="e">イベントが発生時のデータを格納</param>
		protected void listViewMenu_MouseUp(object sender, MouseEventArgs e)
		{
			ic.NcLogger.Trace(MethodBase.GetCurrentMethod(), "listViewMenu_MouseUp");

			ChangeItemList();
		}
		#endregion

		#region protected void ChangeItemList()
		/// <summary>
		/// 現状のチェックを入力チェック後に保持し、
		/// ListControlで選択された値に対応するユーザコントロールを表示させます。
		/// </summary>
		protected void ChangeItemList()
		{
			ic.NcLogger.Trace(MethodBase.GetCurrentMethod(), "ChangeItemList");

			// A negative index means nothing is selected, so there is no panel to switch to.
			if (listViewMenu.SelectedIndex < 0)
			{
				return;
			}

			bool isChangeSetting = isChangeListSetting(listViewMenu.SelectedIndex);
			BzDlgFunc bls = new BzDlgFunc();

			// ユーザコントロールの切り替え
			if (isChangeSetting)
			{
				// The panel currently shown has to pass validation before it may be left.
				int enableIndex = bls.GetEnableUserControlIndex(baseList);
				// 入力チェック
				if (false == baseList[enableIndex].GetSettingData())
				{
					// 入力NGの場合は保持中のメニューから切り替えを行わない
					listViewMenu.SelectedIndex = enableIndex;
					// Puts the selection back on the panel that failed, so the menu and the shown
					// panel stay in step.
					return;
				}
				// 設定値を保持する
				clientData = baseList[enableIndex].GetBzClientData();

				// The new panel is activated with the data just collected, so edits carry from
				// panel to panel without OK.
				bls.EnableUserControl(listViewMenu.SelectedIndex, clientData, ref baseList);
			}
		}
		#endregion

		#region protected override void OnScaling(SizeF scale)
		/// <summary>
		/// フォームがスケールされたとき発生します。
		/// </summary>
		/// <param name="scale">加わったdpiに対してスケール</param>
		protected override void OnScaling(SizeF scale)
		{
			// Scales the form first and then every UControlBase child found by GuiUtil, because
			// those panels need their own OnScaling call.
			base.OnScaling(new SizeF(scale.Width, scale.Height));

			// ユーザーコントロールをスケールする。
			foreach (Control c in GuiUtil.GetAllChildrens<UControlBase>(this))
			{
				((UControlBase)c).OnScaling(scale);
			}

			// 最小サイズをフォームに記憶させる。
			this.MinimumSize = new System.Drawing.Size(this.Width, this.Height);
		}
		#endregion

		#region protected void FormBzClient_Shown(object sender, EventArgs e)
		/// <summary>
		/// Shownイベント (フォームが表示された直後に発生)
		/// </summary>
		/// <param name="sender">呼び出し側</param>
		/// <param name="e">イベント引数</param>
		protected void FormBzClient_Shown(object sender, EventArgs e)
		{
			// The Shown steps depend on their order: flags are decided before they are applied,
			// SetNowType and SetDisableMenuList read RepairType before InitializeModeSelect
			// rewrites it, and InitView needs the list that SetVisibleMenuList builds.
			ic.NcLogger.Trace(MethodBase.GetCurrentMethod(), "FormBzClient_Shown");

			// 開始時の起動方法の退避をする。
			startRestoreMode = clientData.Information.Mode;

			// メニュー初期化
			InitializeMenu();

			// メニューのタイトル初期化
			SetNowType();

			// 無効となるコントロールの整理
			SetDisableMenuList();

			// 事前に引き継いだ情報を整理する
			InitializeModeSelect();

			// 非表示となるコントロールの整理
			SetVisibleMenuList();

			// Bz設定値の読み込み
			LoadClientData();

			// 描画のみ
			InitView();
		}
		#endregion

		#region protected void FormBzClient_FormClosing(object sender, FormClosingEventArgs e)
		/// <summary>
		/// フォームが閉じられる前に発生するイベントです。
		/// </summary>
		/// <param name="sender">this</param>
		/// <param name="e">イベントが発生時のデータを格納</param>
		protected void FormBzClient_FormClosing(object sender, FormClosingEventArgs e)
		{
			ic.NcLogger.Trace(MethodBase.GetCurrentMethod(), "FormBzClient_FormClosing");

			// A shutdown or an application exit call closes at once, with no prompt and no folding
			// of mode values.
			if (e.CloseReason == CloseReason.WindowsShutDown ||
				e.CloseReason == CloseReason.ApplicationExitCall)
			{
				e.Cancel = false;
				return;
			}

			// アンインストール機能のフラグが「1」となっていたら
			if (clientData.Information.Uninstall == 1)
			{
				// When Uninstall is 1 the form closes with no prompt, and the LogonPoint clamp and
				// the isOKCancel reset below are skipped.
				return;
			}

			string message = string.Empty;
			string caption = NcMessage.GetMessage("BZD-0269");

			if (isOKCancel)
			{
				message = NcMessage.GetMessage("BZD-0260");
			}
			else
			{
				message = NcMessage.GetMessage("BZD-0270");
			}

			DialogResult result;
			// messageFlg set by a confirmation in btnOK_Click counts as an OK answer, so the user
			// is not asked twice.
			if (!messageFlg)
			{
				result = NgMessageBox.Show(message, caption, MessageBoxButtons.OKCancel, MessageBoxIcon.Information);
			}
			else
			{
				result = DialogResult.OK;
			}

			// Cancel or None keeps the form open; the LogonPoint clamp and the isOKCancel reset
			// below still run.
			if ((result == DialogResult.Cancel) || (result == DialogResult.None))
			{
				e.Cancel = true;
			}
			else
			{
				// ユーザコントロールの引継ぎ
				for (int i = 0; i < baseList.Count; ++i)
				{
					if (baseList[i].UserControlType == UControlBase.UCONTROL_BZ_NEXTSETTING)
					{
						UControlSubNextSetting con = (UControlSubNextSetting)baseList[i];

						List<bool> nextCheckItems = new List<bool>();
						// GetNextMode returns three flags in the order failure, individual,
						// restore.
						nextCheckItems = con.GetNextMode();

						bool failureFlg = nextCheckItems[0];
						bool individualFlg = nextCheckItems[1];
						bool restoreFlg = nextCheckItems[2];

						// Restore sets the mode to recovery-normal, then failure or individual
						// turn recovery-normal into normal. For example, all three true ends in
						// normal mode, and restore alone ends in recovery-normal.
						if (restoreFlg)
						{
							clientData.Information.Mode = BzClientData.RESTORE_MODE_RECOVERY_NORMAL;
						}
						if (failureFlg || individualFlg)
						{
							if (clientData.Information.Mode == BzClientData.RESTORE_MODE_RECOVERY_NORMAL)
							{
								// 一つでもチェックされた時は起動方法を通常モードにする。
								clientData.Information.Mode = BzClientData.RESTORE_MODE_NORMAL;
							}
						}
						break;
					}
				}

				//-----
				// ユーザーコントロールの引継ぎを行った結果、起動方法が標準モードになっていた場合はメッセージを表示する。
				if ((clientData.Information.RepairType != BzClientData.RESTORE_TYPE_RECOVERY_RESERVE) && (clientData.Information.RepairType != BzClientData.RESTORE_TYPE_LAST_RITEM_RECOVERY) && (clientData.Information.Mode == BzClientData.RESTORE_MODE_RECOVERY_NORMAL) && isOKCancel)
				{
					string cap = NcMessage.GetMessage("BZD-0269");
					string mes = NcMessage.GetMessage("BZD-0452");
					NgMessageBox.ShowMessage(mes, cap, MessageBoxIcon.Information);
				}
			}

			// ログオンポイントの制御
			if (clientData.LogonPanel.LogonPoint > 9)
			{
				// Clamps LogonPoint to at most 9, which undoes the console offset added by
				// LoadClientData.
				clientData.LogonPanel.LogonPoint = 9;
			}
			// Reset on every path that reaches here, including a close that was cancelled, so a
			// later close without OK uses the cancel text.
			isOKCancel = false;
		}
		#endregion

		#region protected void ExecuteUninstall()
		/// <summary>
		/// アンインストール処理機能です
		/// </summary>
		protected void ExecuteUninstall()
		{
			ic.NcLogger.Trace(MethodBase.GetCurrentMethod(), "ExecuteUninstall");

			// Called through the uninstall panel's delegate; it saves the active panel's data
			// without checking the validation result.
			GetSettingData();
			this.Close();
			this.DialogResult = DialogResult.OK;
		}
		#endregion

		#region protected int GetUserControlType(int userControlType)
		/// <summary>
		/// 最初に指定したIDを探し返還して返します。
		/// </summary>
		/// <param name="userControlType">ユーザコントロールタイプ</param>
		/// <returns>userControlType</returns>
		protected int GetUserControlType(int userControlType)
		{
			ic.NcLogger.Trace(MethodBase.GetCurrentMethod(), "GetUserControlType");

			// Returns the position of the first panel of the given type, or baseList.Count when
			// none matches. For example, in [NextSetting, Password, MultiBoot], a search for
			// MultiBoot gives 2, and a search for a missing type gives 3.
			int idx = 0;
			foreach (UControlBase ucontrol in baseList)
			{
				if (userControlType == ucontrol.UserControlType)
				{
					return idx;
				}
				++idx;
			}
			return idx;
		}
		#endregion

		#region protected void UpdatelistViewMenu(int type)
		/// <summary>
		/// メニューの更新処理を行います(次の起動時設定のデリゲート処理)
		/// </summary>
		/// <param name="type">デリゲートの情報</param>
		protected void UpdatelistViewMenu(int type)
		{
			ic.NcLogger.Trace(MethodBase.GetCurrentMethod(), "UpdatelistViewMenu");

			int idx = GetUserControlType(UControlBase.UCONTROL_APPDLG_MULTIBOOT);
			// When the multi-boot panel is not in the menu, there is nothing to enable or disable.
			if (idx == baseList.Count)
			{
				return;
			}

			// The next-setting panel's value 3 disables the multi-boot panel, and any other value
			// enables it.
			if (type == 3)
			{
				baseList[idx].Enabled = false;
			}
			else
			{
				baseList[idx].Enabled = true;
			}
		}
		#endregion

		#region protected void InitializeModeSelect()
		/// <summary>
		/// BZ実行モードの初期化を行います
		/// </summary>
		protected void InitializeModeSelect()
		{
			ic.NcLogger.Trace(MethodBase.GetCurrentMethod(), "InitializeModeSelect");

			// For reserve the previous repair type is restored; for example, reserve with
			// PrevRepairType -1 first becomes -1, and the next check then turns both fields into
			// user-initialize.
			if (clientData.Information.RepairType == BzClientData.RESTORE_TYPE_RECOVERY_RESERVE)
			{
				// 再インストールから処理する
				clientData.Information.RepairType = clientData.Information.PrevRepairType;
			}

			// 前回の修復タイプが未設定なら、初期値を代入しておく
			if (clientData.Information.PrevRepairType == -1)
			{
				clientData.Information.RepairType = BzClientData.RESTORE_TYPE_USER_INITIALIZE;
				clientData.Information.PrevRepairType = BzClientData.RESTORE_TYPE_USER_INITIALIZE;
			}

			// 過去参照起動橋渡し起動
			if (clientData.Information.RepairTypeDefault == BzClientData.RESTORE_TYPE_LAST_RITEM_RECOVERY)
			{
				// Last-item recovery as the default overrides the results of both steps above.
				clientData.Information.RepairType = BzClientData.RESTORE_TYPE_LAST_RITEM_RECOVERY;
				return;
			}
		}
		#endregion

		#region protected void btnHelp_Click(object sender, EventArgs e)
		/// <summary>
		/// Helpボタン押下時イベントです。
		/// </summary>
		/// <param name="sender">this</param>
		/// <param name="e">イベントが発生時のデータを格納</param>
		protected void btnHelp_Click(object sender, EventArgs e)
		{
			ic.NcLogger.Trace(MethodBase.GetCurrentMethod(), "btnHelp_Click");

			if (this.listViewMenu.SelectedIndex < 0)
			{
				return;
			}

			int index = this.listViewMenu.SelectedIndex;
			// Relies on menu positions matching baseList positions, as SetVisibleMenuList builds
			// them.
			int userControlType = this.baseList[index].UserControlType;

			string helpId = String.Empty;
			// A panel type with no case leaves helpId empty, and the help call still runs with it.
			switch (userControlType)
			{
				case UControlBase.UCONTROL_BZ_NEXTSETTING: helpId = NcMessage.GetMessage("BZD-0271"); break;
				case UControlBase.UCONTROL_BZ_PASSWORD: helpId = NcMessage.GetMessage("BZD-0272"); break;
				case UControlBase.UCONTROL_BZ_LOGON: helpId = NcMessage.GetMessage("BZD-0273"); break;
				case UControlBase.UCONTROL_BZ_POWER: helpId = NcMessage.GetMessage("BZD-0274"); break;
				case UControlBase.UCONTROL_APPDLG_MULTIBOOT: helpId = NcMessage.GetMessage("BZD-0275"); break;
				case UControlBase.UCONTROL_BZ_HISPEED: helpId = NcMessage.GetMessage("BZD-0276"); break;
				case UControlBase.UCONTROL_BZ_EXTRA: helpId = NcMessage.GetMessage("BZD-0277"); break;
				case UControlBase.UCONTROL_BZ_UNINSTALL: helpId = NcMessage.GetMessage("BZD-0278"); break;
			}

			StringBuilder helpFile = new StringBuilder();
			// The help file path is the install directory joined with a file name taken from the
			// message table.
			helpFile.Append(ic.NcEnvironment.InstallDirectoryPathName);
			helpFile.Append("\\");
			helpFile.Append(NcMessage.GetMessage("BZD-0279"));
			try
			{
				Control tmp = new Control();
				// A temporary Control serves as the parent for ShowHelp, and any exception from
				// opening help is shown as a warning instead of being rethrown.
				Help.ShowHelp(tmp, helpFile.ToString(), HelpNavigator.TopicId, helpId);
			}
			catch (Exception)
			{
				string message = NcMessage.GetMessage("BZD-0455");
				string caption = NcMessage.GetMessage("BZD-0269");
				NgMessageBox.ShowMessage(message, caption, MessageBoxIcon.Exclamation);
			}
		}
		#endregion
		#endregion
	}
}
