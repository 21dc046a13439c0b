/*
 * Collects the product's shared constants in one class with no methods. It holds short server-kind
 * strings, default ports, numeric ID ranges, function ID codes, registry and setting names, and
 * enums for flags, OS states, ID kinds and server types. Callers compare, store and send these
 * values, so changing any value changes what is written and read elsewhere. Several enums declare
 * two names for one value. For such a value, Enum.ToString may return either name, and switch
 * statements cannot list both. System is imported for the Serializable attribute on OsStateCode.
 */
using System;

namespace Melvato.BzProduct.Common
{
	// BZProduct 固有のDEFINE
	/// <summary>
	/// BzProduct 固有のDEFINE
	/// </summary>
	/// <remarks>
	/// BZ固有のDEFINEを定義しています。
	/// </remarks>
	public class BzDefine
	{
		/*-------------------------------------------------------------------------
		 * 各種文字列Define
		 *-------------------------------------------------------------------------*/
		internal const string StandardServerString = "STDSRV";
		/// <summary>
		/// These short strings pair by name with ServerType members further down, for example
		/// CentralManagementServerString with CentralManagementServer = 20. The class holds no
		/// mapping between the string and the number, so the pairing exists only by name.
		/// </summary>
		internal const string CentralManagementServerString = "CNTSRV";
		internal const string CentralMonitorServerString = "CMNSRV";
		internal const string SubManagementServerString = "SUBSRV";
		internal const string BranchServerString = "BRCSRV";
		internal const string DistributionSubServerString = "SSDSRV";
		internal const string RecoverySubServerString = "SSRSRV";
		internal const string StorageSubServerString = "SSTSRV";
		internal const string HopeMainServerString = "HMAINSRV";
		internal const string HopeSubServerString = "HSUBSRV";

		/// <summary>
		/// Default ports: the server and scheduler server take adjacent values 18210 and 18211. The
		/// agent ports are 18220, 18222 and 18237, and the install agent uses 18300. No two of
		/// these constants share a value. Like the strings above, they are internal, so they are
		/// visible only inside this assembly.
		/// </summary>
		internal const int DEFAULT_BZSERVER_PORT = 18210;
		internal const int DEFAULT_BZSCHSERVER_PORT = 18211;
		internal const int DEFAULT_BZAGENT_PORT = 18220;
		internal const int DEFAULT_PNBZAGENT_PORT = 18237;
		internal const int DEFAULT_INSAGENT_PORT = 18300;
		internal const int DEFAULT_SROAGENT_PORT = 18222;
		/// <summary>
		/// The four START/END pairs rise in order and do not overlap: server 21–2021, category
		/// group 3101–9999, group 10001–20479, machine 20500–524280. Gaps lie between them, for
		/// example 2022–3100. A value such as 15000 therefore falls between only one pair,
		/// IDM_GROUP_START and IDM_GROUP_END.
		/// </summary>
		internal const int IDM_SERVER_START = 21;
		internal const int IDM_SERVER_END = 2021;
		internal const int IDM_CATEGORYGROUP_START = 3101;
		internal const int IDM_CATEGORYGROUP_END = 9999;
		internal const int IDM_GROUP_START = 10001;
		internal const int IDM_GROUP_END = 20479;
		internal const int IDM_MACHINE_START = 20500;
		internal const int IDM_MACHINE_END = 524280;

		// Function ID

		// エディション別ファンクション(20)
		// ''' <summary>評価版</summary>
		public const string FcID_EvaluationVersion = "EST";

		// ファンクション(150)
		// ''' <summary>未照合メッセージ表示機能</summary>
		public const string FcID_MessageNoDisplay = "MSGTITLE";
		// ''' <summary>配付機能</summary>
		public const string FcID_Dispersion = "NFW_DS";

		// 中分類
		// ''' <summary>マスタ管理</summary>
		public const string FcID_MasterManagement = "MAS";

		// 小分類
		// ''' <summary>利用者マスタ管理</summary>
		public const string FcID_UserMasterManagement = "USR";
		// ''' <summary>グループマスタ管理</summary>
		public const string FcID_GroupMasterManagement = "GRP";
		// ''' <summary>一覧登録</summary>
		public const string FcID_ServerMasterManagement = "SRV";

		// 中分類
		// ''' <summary>ホーム画面</summary>
		public const string FcID_ConsoleHomeMenu = "RUC_HOME";

		// ''' <summary>エージェント制御</summary>
		public const string FcID_AgentNetworkControl = "RUA_NET";

		// 中分類
		// ''' <summary>作業設定機能</summary>
		public const string FcID_Scheduler = "SCH";

		// 中分類
		// ''' <summary>実行履歴機能</summary>
		public const string FcID_PracticeRecord = "PRR";

		// 中分類
		// ''' <summary>アラート機能</summary>
		public const string FcID_Alert = "ALT";

		// 中分類
		// ''' <summary>資産情報管理</summary>
		public const string FcID_MachineInfoManager = "MCN";

		// 中分類
		// ''' <summary>クイックアタッチメント</summary>
		public const string FcID_QuickUpdate = "QUP";

		// 小分類
		// ''' <summary>エージェントローカルプログラム実行機能</summary>
		public const string FcID_AgentRemotoRunCommand = "RUA_RMCMD";

		// 中分類
		// ''' <summary>サロゲート配信ツール</summary>
		public const string FcID_Installer = "INT";

		// 中分類
		// ''' <summary>OS即応復元</summary>
		public const string FcID_OsQuickRecovery = "OQR";
		// ''' <summary>OS即応復元実行機能</summary>
		public const string FcID_OsQuickRecovery_ML = "OQR_ML";
		/// <summary>
		/// Shares the "OQR_" prefix of the other OS recovery function IDs, although its constant
		/// name does not follow that pattern.
		/// </summary>
		public const string FcID_MultiEnv = "OQR_MP"; // 複数OSModeの際にInitialConfigが読み込まれる
		/// <summary>
		/// Another member of the "OQR_" family, next to FcID_OsQuickRecovery_ML and FcID_MultiEnv.
		/// </summary>
		public const string FcID_OsQuickRecovery_RAM = "OQR_RAM";

		// 中分類
		// ''' <summary>データ積込み機能</summary>
		public const string FcID_DataRecovery = "DTR";

		// 中分類
		// ''' <summary>遠隔監視機能</summary>
		public const string FcID_RemoteMonitoring = "RMC";
		// ''' <summary>ソフトウェア配布機能</summary>
		public const string FcID_SoftwareDistribution = "RES";

		// 中分類
		// ''' <summary>ストレージ利用型復元機能</summary>
		public const string FcID_SystemRecovery = "SRO";
		// ''' <summary>Windows PE機能</summary>
		public const string FcID_SystemRecovery_PE = "SRO_PE";
		// ''' <summary>ステージング機能</summary>
		public const string FcID_SystemRecovery_DD = "SRO_DD";

		// 中分類
		// ''' <summary>Windowsアップデート制御</summary>
		public const string FcID_WindowsUpdate = "WUD";

		// 中分類
		// ''' <summary>利用情報管理</summary>
		public const string FcID_UseInformation = "UIC";

		// 小分類
		// ''' <summary>資産情報管理</summary>
		public const string FcID_InventryManager = "INV";
		// ''' <summary>機器設置場所管理</summary>
		public const string FcID_MachineLocationManager = "LOC";
		// ''' <summary>電源管理</summary>
		public const string FcID_PowerControl = "MCN_ECO";
		// ''' <summary>vPro連携</summary>
		public const string FcID_VPro = "MCN_VPRO";

		// 大分類
		// ''' <summary>OEM</summary>
		public const string FcID_OEM = "OEM";
		// ''' <summary>TEST</summary>
		public const string FcID_TEST = "TEST";
		// ''' <summary>Saas版教育支援機能</summary>
		public const string FcID_EducationSupporter = "EDU";
		// ''' <summary>セキュリティ診断ツール</summary>
		public const string FcID_SecurityCheck = "SEC";
		// ''' <summary>ライセンス管理</summary>
		public const string FcID_LicenseManage = "LIC";
		// ''' <summary>ポリシー配布</summary>
		public const string FcID_ManagePolicy = "PLC";

		// 大分類
		// ''' <summary>配布パッケージ作成</summary>
		public const string FcID_InstallerPacker = "ISP";
		// ''' <summary>デスクトップキーパー</summary>
		public const string FcID_DesktopKeeper = "DTK";

		// 大分類
		// ''' <summary>LapLink</summary>
		public const string FcID_LapLink = "LAP"; // 201011

		// 大分類
		// ''' <summary>Kitting</summary>
		public const string FcID_Kitting = "KIT";

		// 大分類
		// ''' <summary>InfoSecライセンス</summary>
		public const string Fcid_iNetSec = "INS";

		// 大分類
		// '''  <summary>初期情報キャオンセ</summary>
		public const string FcID_InitCancel = "INIT_CANCEL";

		// 大分類
		// '''  <summary>グローバルUI機能</summary>
		public const string FcID_Global = "GLOBAL";

		// 中分類
		// ''' <summary>完全習得UI機能</summary>
		public const string FcID_ITR = "ITR";
        //置き換え用
		public const string FcID_Inssc = "INSSC";

        // 大分類

        // ''' <summary>USBメモリー登録機能</summary>
        public const string FcID_UsbReg = "USBREG";


		// ''' <summary>ITパートナーバージョン用Define</summary>
		public const string MELRIRA_PRODUCT_ID = "30";

		// OS識別番号
		public const int OSID_HARD = 0;
		/// <summary>
		/// After OSID_HARD = 0, the main OS and three sub OSes are numbered consecutively, so sub
		/// OS n has the value n + 1. For example, OSID_SUB2 is 3.
		/// </summary>
		public const int OSID_MAIN = 1;
		public const int OSID_SUB1 = 2;
		public const int OSID_SUB2 = 3;
		public const int OSID_SUB3 = 4;

		// エージェント初期構成情報 設定項目名称
		public const string BZ_AGINICONF_USER_NAME = "BzAgIniConfUserName";
		/// <summary>
		/// These strings are setting names, not values. The upgrade, accept and run settings take
		/// their values from the AgentInitUpgradeFlag, AgentInitAcceptFlag and AgentInitRunFlag
		/// enums below.
		/// </summary>
		public const string BZ_AGINICONF_REGIST_DATE = "BzAgIniConfRegistDate";
		public const string BZ_AGINICONF_UPGRADE_FLAG = "BzAgIniConfUpgradeFlag";
		public const string BZ_AGINICONF_ACCEPT_FLAG = "BzAgIniConfAcceptFlag";
		public const string BZ_AGINICONF_RUN_FLAG = "BzAgIniConfRunFlag";
		public const string BZ_AGINICONF_GPID_ORGANIZATION = "InitialGpidOrganization";
		public const string BZ_AGINICONF_GP_DIST_NAME_ORGANIZATION = "GpDistName";
		/// <summary>
		/// Unlike the names above, these two lack the BzAgIniConf prefix. The AcceptFlag enums
		/// below list BzAcceptFlag as one of the names that hold accept flag values.
		/// </summary>
		public const string BZ_ACCEPT_FLAG = "BzAcceptFlag";
		public const string BZ_ACCEPT_FLAG_MESSAGE = "BzAcceptFlagMessage";
		/// <summary>
		/// Stands apart from both the BzAgIniConf and the BzAccept name groups.
		/// </summary>
		public const string BZ_CLONING_AUTO_NUM_ERR_FLAG = "CloningAutoNumErrFlag";

		// エージェント初期構成情報 使用項目フラグ
		public const uint AG_INIT_USE_PLACE = 1u;
		/// <summary>
		/// Each flag is a distinct power of two, so several flags combine into one uint with
		/// bitwise OR. For example, PLACE | USER | DESCRIPTION = 1 + 2 + 16 = 19, and (19 &amp;
		/// AG_INIT_USE_USER) != 0 is true while (19 &amp; AG_INIT_USE_EXECUTER) is 0.
		/// </summary>
		public const uint AG_INIT_USE_USER = 2u;
		public const uint AG_INIT_USE_EXECUTER = 4u;
		public const uint AG_INIT_USE_USE_STATE = 8u;
		public const uint AG_INIT_USE_DESCRIPTION = 16u;


		// 旧コード
		#region "OldProductCode"
		public enum OldProductCode : int
		{
			/// <summary>
			/// Apart from SK and LCM at 0 and 1, the codes are multiples of 0x10 from 0x80 (128) up
			/// to 0xF0 (240), so every member fits in one byte.
			/// </summary>
			SK = 0, // SECONDARY-K

			LCM = 1, // Light Client Management Premium

			F0 = 0xF0, // FILSTART  Client Dispatcher

			E0 = 0xE0, // FIMDIS Client Dispatcher

			D0 = 0xD0, // PC Resource Control

			C0 = 0xC0, // Consumer Client Management

			B0 = 0xB0, // DCD Medical

			A0 = 0xA0, // Client Resorce Management  Asset

			/// <summary>
			/// IN = 0x90 fills the step between JB (0x80) and A0 (0xA0).
			/// </summary>
			IN = 0x90,

			JB = 0x80 // Job Card
			
		}

		#endregion


		#region "OnOfFlag Kind"
		/// <summary>
		/// OTHER is placed at int.MaxValue, far from 0 and 1, so it cannot collide with either of
		/// them.
		/// </summary>
		public enum OnOfFlag : int
		{
			ON = 1, // 1 → ON

			OFF = 0, // 0 → OFF

			OTHER = int.MaxValue
		}
		#endregion


		// 端末種別
		#region "MchineType Kind"
		public enum MachineType : int
		{
			/// <summary>
			/// The three kinds are numbered 0–2 with no gaps. The default value of the enum, 0, is
			/// PHYSICAL_MACHINE.
			/// </summary>
			PHYSICAL_MACHINE = 0, // 物理

			VIRTUAL_MACHINE = 1, // 仮想

			MASTER_IMAGE = 2 // マスター
		}
		#endregion


		// DNS登録
		#region "DnsDhcpFlag Kind"
		public enum DnsDhcpFlag : int
		{
			/// <summary>
			/// DnsDhcpFlag and IpDhcpFlag use the same numbers and names but are separate types.
			/// Moving a value from one to the other needs an explicit cast through int.
			/// </summary>
			MANUAL = 0, // 手動

			AUTO = 1 // 自動
		}
		#endregion

		// IP設定
		#region "IpDhcpFlag Kind"
		public enum IpDhcpFlag : int
		{
			/// <summary>
			/// The numbers match DnsDhcpFlag, so MANUAL = 0 is the default value of this enum as
			/// well.
			/// </summary>
			MANUAL = 0, // 手動

			AUTO = 1 // 自動
		}
		#endregion

		//-------------------------------------------------------------------------
		//' 関数名:AutoNumberingType（自動採番種別定義）
		//' 概  要: 自動採番種別を定義する
		//-------------------------------------------------------------------------
		#region "AutoNumberingType Kind"
		public enum AutoNumberingType : int
		{
			/// <summary>
			/// The numbering is sequential 0–8, unlike AutoNumberingFlagForDeviceService below.
			/// That enum uses the same names with different numbers, so values must be converted
			/// between the two by name, not by casting.
			/// </summary>
			PCNAME = 0,

			DTP = 1,

			PREFIX = 2,

			/// <summary>
			/// INFO_MACADDRESS is 3 here but 2 in AutoNumberingFlagForDeviceService, so casting 3
			/// across the enums would yield INFO_HDDSERIAL there.
			/// </summary>
			INFO_MACADDRESS = 3,

			INFO_HDDSERIAL = 4,

			REGISTRY = 5,

			USERDIC_MACADDRESS = 6,

			USERDIC_HDDSERIAL = 7,

			/// <summary>
			/// ANY is the only member other than PCNAME and DTP that keeps the same number, 8, in
			/// both enums.
			/// </summary>
			ANY = 8
		}
		#endregion
		#region "AutoNumberingFlagForDeviceService Kind"
		/// <summary>
		/// PREFIX is moved to 7, and INFO_MACADDRESS through USERDIC_HDDSERIAL are shifted down to
		/// 2–6. The values 0–9 are all used, counting the error flag.
		/// </summary>
		public enum AutoNumberingFlagForDeviceService : int
		{

			PCNAME = 0, // PCNAME = InformationPCName,

			DTP = 1, //  DTP = InformationDTP

			/// <summary>
			/// PREFIX = 7 here, compared with 2 in AutoNumberingType, is the clearest case where
			/// the two enums differ.
			/// </summary>
			PREFIX = 7, //  Prefix = InformationPrefix, MasterSettingList#PrefexProhibitionに登録する仕様としたので、不要

			INFO_MACADDRESS = 2, //  MacAddress = InformationMacAddress

			INFO_HDDSERIAL = 3, //  HddSerialNo = InformationHDD

			REGISTRY = 4, //  Registry = InformationRegistry

			USERDIC_MACADDRESS = 5, //  UserDictionaryMacAddress = UserDictionaryMacAddress

			USERDIC_HDDSERIAL = 6, //  UserDictionaryHDD = UserDictionaryHDD

			ANY = 8, //  任意

			// Other names used by callers: numbering with a prefix and a numbered suffix, and the
			// flag sent when the numbering failed.
			SUFFIX_NUMBERING = PREFIX,

			/// <summary>
			/// 9 lies just above the largest numbering kind (ANY = 8), so this error value stays
			/// apart from all of them.
			/// </summary>
			NUMBERING_ERROR = 9

		}
		#endregion


		//-------------------------------------------------------------------------
		//' 関数名:AgentInitConfigMode（エージェント初期構成情報有無定義）
		//' 概  要: エージェント初期構成情報の有無を定義する
		//'         → 情報が存在する場合は2、存在しない場合は1
		//-------------------------------------------------------------------------
		#region "AgentInitConfigMode Kind"
		public enum AgentInitConfigMode : int
		{
			/// <summary>
			/// No member is 0, so default(AgentInitConfigMode) and an unset int field both hold a
			/// value with no name.
			/// </summary>
			NOT_USE = 1, // 情報無し

			USE = 2 // 情報有り
		}
		#endregion
		//-------------------------------------------------------------------------
		//' 関数名:AgentInitConfigAcceptMode（エージェント初期構成情報自動承認定義）
		//' 概  要: エージェント初期構成情報の自動承認可否を定義する
		//'         → 自動承認する場合は0、自動承認しない場合は1
		//-------------------------------------------------------------------------
		#region "AgentInitConfigAcceptMode Kind"
		public enum AgentInitConfigAcceptMode : int
		{
			/// <summary>
			/// Automatic acceptance is 0 and required acceptance is 1. The aliases below add no new
			/// values.
			/// </summary>
			NOT_NEED_ACCEPT = 0, // 自動承認する

			NEED_ACCEPT = 1, // 自動承認しない

			// Other spellings used by callers.
			FIRST_WIN = NOT_NEED_ACCEPT, // 先勝ち
			/// <summary>
			/// FIRST_WIN equals NOT_NEED_ACCEPT (0) and ACCEPT_MODE_YES equals NEED_ACCEPT (1). A
			/// switch cannot have case labels for both an alias and its original name, because
			/// duplicate constants do not compile.
			/// </summary>
			ACCEPT_MODE_YES = NEED_ACCEPT // 承認のみ
		}
		#endregion
		//-------------------------------------------------------------------------
		//' 関数名:AgentInitUpgradeFlag（エージェント初期構成情報アップグレード要求有無定義）
		//' 概  要: エージェント初期構成情報アップグレード要求の有無を定義する
		//'         → アップグレードを行う場合は1、行わない場合は0
		//-------------------------------------------------------------------------
		#region "AgentInitUpgradeFlag Kind"
		public enum AgentInitUpgradeFlag : int
		{
			/// <summary>
			/// 0 means no upgrade, so a zero or default value of this enum means no upgrade.
			/// </summary>
			NotUpgrade = 0, // アップグレードを行わない

			Upgrade = 1 // アップグレードを行う
		}
		#endregion

		//-------------------------------------------------------------------------
		//' 関数名:AgentInitAcceptFlag（エージェント初期構成情報承認要求有無定義）
		//' 概  要: エージェント初期構成情報承認要求の有無を定義する
		//'                → 初期化の場合は0、承認の場合は1、拒否の場合は2
		//-------------------------------------------------------------------------
		#region "AgentInitAcceptFlag Kind"
		public enum AgentInitAcceptFlag : int
		{
			/// <summary>
			/// The values run from 0 to 3: Init, Accepted, Reject, NotRun. AssetAcceptFlag and
			/// AcceptFlag below take their single values from Init and Accepted.
			/// </summary>
			Init = 0, // 初期化

			Accepted = 1, // 承認

			/// <summary>
			/// ACCEPTED is the same value 1 as Accepted, so the two names compare equal.
			/// </summary>
			ACCEPTED = Accepted, // other spelling used by callers

			Reject = 2, // 拒否

			/// <summary>
			/// This NotRun is 3, while AgentInitRunFlag.NotRun is 0. The same name carries
			/// different numbers in the two enums.
			/// </summary>
			NotRun = 3 // 実行前
		}
		#endregion

		//-------------------------------------------------------------------------
		//' 関数名:AssetAcceptFlag / AcceptFlag（承認フラグ：レジストリ BzAcceptFlag / BzAgIniConfAcceptFlag の値）
		//' 概  要: AgentInitAcceptFlag と同じ値を別名で参照する
		//-------------------------------------------------------------------------
		#region "AssetAcceptFlag / AcceptFlag Kind"
		public enum AssetAcceptFlag : int
		{
			/// <summary>
			/// The value comes from AgentInitAcceptFlag.Accepted (1), so changing that member also
			/// changes this one.
			/// </summary>
			ACCEPTED_PREADD = AgentInitAcceptFlag.Accepted // 承認済み（資産管理番号の事前登録あり）
		}

		/// <summary>
		/// UnApproved takes AgentInitAcceptFlag.Init, so it is 0 and also the default value of
		/// AcceptFlag.
		/// </summary>
		public enum AcceptFlag : int
		{
			UnApproved = AgentInitAcceptFlag.Init // 未承認
		}
		#endregion

		//-------------------------------------------------------------------------
		//' 関数名:AgentInitRunFlag（エージェント初期構成実行要求有無定義）
		//' 概  要: エージェント初期構成情報実行要求の有無を定義する
		//'                → 実行済みの場合は0、実行要求ありの場合は1
		//-------------------------------------------------------------------------
		#region "AgentInitRunFlag Kind"
		public enum AgentInitRunFlag : int
		{
			/// <summary>
			/// NotRun = 0 and Run = 1. NOT_ALIVE repeats 0, so code checking for NotRun also
			/// matches NOT_ALIVE.
			/// </summary>
			NotRun = 0, // 実行前

			Run = 1, // 実行中

			NOT_ALIVE = NotRun // other spelling used by callers
		}
		#endregion
		//-------------------------------------------------------------------------
		//' Define名: AgentInitAssetidAutoAssignmentFlag
		//' 概　要: 資産番号自動採番フラグ定義
		//-------------------------------------------------------------------------
		#region "AgentInitAssetidAutoAssignmentFlag Kind"
		public enum AgentInitAssetidAutoAssignmentFlag : int
		{
			/// <summary>
			/// Disable is 0, so a zero or default value means automatic numbering is off.
			/// </summary>
			Disable = 0,

			Enable = 1
		}
		#endregion

		/*-------------------------------------------------------------------------
		 * ブラウザ起動機能：FunctionID
		 *-------------------------------------------------------------------------*/
		#region "FunctionID Kind"
		public enum FunctionID
		{
			/// <summary>
			/// Values are grouped by hundreds, with sub-functions at +10 or +20 under a parent. For
			/// example, BusinessPolicy 1810 sits under PolicyManage 1800, and 9510 and 9520 sit
			/// under 9500. With no base type given, the underlying type is int.
			/// </summary>
			BzProduct = 1000,
			ServerProcess = 1100,
			ConsoleProcess = 1200,
			AgentProcess = 1300,
			UserManage = 1500, /* ユーザ管理機能 */
			GroupManage = 1600, /* グループ管理機能 */
			ServerManage = 1700, /* サーバー管理機能 */
			PolicyManage = 1800, /* ポリシー管理機能 */
			BusinessPolicy = 1810, /* BzBusiness pool policy   *** 電源効果レポート 2011/09/05 Add*/
			InstallerPacker = 1900, /* インストーラ制作機能 */
			Scheduler = 2200, /* 作業設定機能 */
			PracticeRecord = 2300, /* 実施記録機能 */
			Alert = 2400, /* アラート機能 */
			MachineInfoManager = 3100, /* 端末情報管理(構成情報管理)機能 */
			OsQuickRecovery = 4100, /* OS即応復元機能(旧社内復元クイック) */
			DataRecovery = 4200, /* データ積込み機能(旧リストア+新規) */
			RemoteMonitoring = 4300, /* 遠隔機器管理機能 */
			SoftwareDistribution = 4400, /* ソフトウェア配布機能 */
			/// <summary>
			/// WindowsUpdateController (4600) and WindowsUpdateControl (9500) are separate values
			/// despite their similar names.
			/// </summary>
			WindowsUpdateController = 4600, /* Windows Update 制御機能 */
			ClientUpdate = 4700, /* クライアント更新制御機能 */
			UseInformation = 5100, /* 利用履歴管理機能 */
			InventryManager = 5200, /* 棚卸管理 */
			AgentUnInstall = 5400, /* エージェント削除機能 */
			SecurityOperation = 5500, /* セキュリティ管理機能 */
			AssetNoChange = 5700, /* 資産番号変更（自動再配置）機能 */
			CourseInfoAllocation = 5800, /* コース配置機能 */
			SecurityCheck = 6200, /* セキュリティ診断機能 */
			LicenseManage = 6300, /* ライセンス管理機能 */
			EducationSupporter = 6500, /* 教育支援機能 */

			// 7000 番台
			XMPP = 7000, /* XMPP */

			// 7100 番台
			APN = 7100, /* BAN管理 */

			// 9500 番台    
			WindowsUpdateControl = 9500, /* Windows Update制御機能 */
			/// <summary>
			/// Quality and feature update control follow WindowsUpdateControl at 9510 and 9520, in
			/// steps of ten.
			/// </summary>
			QualityWindowsUpdateControl = 9510, /* 品質更新プログラム配信制御機能 */
			ForceWindowsUpdateControl = 9520, /* 機能更新同期機能 */
			// 9600 番台
			FileOperationLog = 9600, /* ファイル操作ログ管理機能 */

			// 10000 番台
			SOFT_INV = 10000 /* ソフトウェア一覧情報管理機能 */

		}
		#endregion


		/*-------------------------------------------------------------------------
		 * エージェント識別子種別：AGENT_TYPE
		 *-------------------------------------------------------------------------*/
		#region "AgentType Kind"
		public enum AgentType
		{
			/// <summary>
			/// The values step by ten; 0 marks an unknown agent and is also the default value.
			/// </summary>
			UnKnown = 0, /* 不明                                 */
			Standard = 10, /* 標準エージェント                     */
			ServerAgent = 20 /* 統合管理用エージェント               */
		}


		#endregion



		/*-------------------------------------------------------------------------
		 * 製品コード：BZ_ProductCode*
		 *-------------------------------------------------------------------------*/
		#region "ProductCode Kind"
		public enum ProductCode
		{
			/// <summary>
			/// The three codes are consecutive, 130–132, with the server agent and remote console
			/// following the base code.
			/// </summary>
			HOPE = 130,
			HOPE_ServerAgent = 131,
			HOPE_RemoteConsole = 132
		}
		#endregion

		/*-------------------------------------------------------------------------
		 * リリースタイプ設定値：RELEASE_TYPE*
		 *-------------------------------------------------------------------------*/
		#region "ProductReleaseType Kind"
		public enum ProductReleaseType
		{
			/// <summary>
			/// The values step by ten from 0, so Test is also the default value of the enum.
			/// </summary>
			Test = 0, /* 社内検証用                                     */
			Normal = 10, /* 一般リリース                                   */
			Freemium = 20, /* 機能制限版（フリーミアム）リリース             */
			NotForRelease = 30 /* 出荷不要 */
		}
		#endregion



		/*-------------------------------------------------------------------------
		 * 接続名設定値：BZ_ConnectNameConfig*
		 *-------------------------------------------------------------------------*/
		#region "ConnectNameConfigCode Kind"
		public enum ConnectNameConfigCode
		{
			/// <summary>
			/// The values step by ten from 10, and no member is 0, so
			/// default(ConnectNameConfigCode) has no name.
			/// </summary>
			Hostname = 10,
			ConnectNameAndHostName = 20,
			IP = 30,
			FullUse = 40
		}
		#endregion


		// OSアイコン設置用定数

		/// <summary>OS種別</summary>
		public enum OsKind
		{
			/// <summary>
			/// Real kinds take 0–7 and Others 90. OS_UNKNOWN (-1) and ALL (99) lie outside that
			/// span and are filter values, not kinds a device reports.
			/// </summary>
			Windows = 0,
			Linux = 1,
			Android = 2,
			MacOS = 3,
			iOS = 4,
			NAS = 5,
			Printer = 6,
			Router = 7,
			Others = 90,
			/// <summary>OS種別未指定（検索条件で絞り込まない）</summary>
			OS_UNKNOWN = -1,
			/// <summary>全OS種別</summary>
			ALL = 99
		}

		/// <summary>OS状態</summary>
		[Serializable()]
		public enum OsStateCode
		{
			/// <summary>
			/// The numbers are grouped by phase: registration states 1–12, power states 100–110,
			/// startup 210, shutdown 290–291, running and logon states 300–380.
			/// </summary>
			None = 0,
			Unauthorized = 1,//未認証
			InterimRegistration = 10,//仮登録
			/// <summary>
			/// The jump from 10 to 12 leaves 11 unnamed.
			/// </summary>
			Authorized = 12,//承認

			// ''' <summary>Power OFFのOS状態を表す定数</summary>
			PowerOFF = 100,

			// ''' <summary>Sleepの状態を表す定数</summary>
			Sleep = 110,

			// ''' <summary>起動中のOS状態を表す定数</summary>
			OsStartupProcessing = 210,

			// ''' <summary>終了処理中のOS状態を表す定数</summary>
			OsTerminationProcessing = 290,

			// ''' <summary>終了処理中のOS状態を表す定数<br/>
			// ''' サービスが終了処理済みの場合</summary>
			StopedService = 291,

			// ''' <summary>OS動作中のOS状態を表す定数</summary>
			OsRunning = 300,

			// ''' <summary>ログオン待ちの状態を表す定数</summary>
			ShowingLogonPanel = 301,

			// ''' <summary>ログオン処理中の状態を表す定数</summary>
			DuringLogonProcess = 302,

			// ''' <summary>ログオフ処理中の状態を表す定数</summary>
			DuringLogoffProcess = 309,

			// ''' <summary>デスクトップ表示中の状態を表す定数</summary>
			ShowingDesktop = 310,

			// ''' <summary>スクリーンセーバー実行中の状態を表す定数</summary>
			RunningScreensaver = 380,

			// ''' <summary>ログオン済み（デスクトップ表示中）：呼び出し側の別名</summary>
			LoggedInState = ShowingDesktop
		}

		/// <summary>
		/// 資産管理PK保持クラス用値
		/// </summary>
		public enum IDKind : int
		{
			/// <summary>
			/// The tens digit groups the kinds: 1x for the server, category group, group and
			/// machine hierarchy whose ranges appear in the IDM constants, then 2x user, 3x
			/// container and resource, 4x inventory and policy, 6x log, schedule, alert and patch,
			/// and 70–91 for the rest.
			/// </summary>
			None = 0,
			ServerID = 10,
			CategoryGroupID = 11,
			GroupID = 12,
			MachineID = 13,
			UserID = 21,
			ContainerID = 31,
			ResourceID = 32,
			InventoryID = 41,
			SRID = 42,
			PolicyID = 43,
			SoftDID = 44,
			LogID = 61,
			ScheduleID = 62,
			ExecScheduleID = 63,
			AlertID = 64,
			PatchID = 65,
			AssetID = 70,
			ManagePolicyID = 80,
			MELRIRA_ResourceID = 90,
			/// <summary>
			/// The trailing comma after the last member is allowed in C# and adds no value.
			/// </summary>
			KittingID = 91,
		}


		/// <summary>レジストリ設定値定数</summary>
		/// <remarks>使用しているレジストリ項目の名称</remarks>
		public const string GUID = "GUID";

		/// <summary>デバイスIDレジストリ設定項目名称</summary>
		public const string REGISTRY_DEVICE_ID = "DeviceID";

		/// <summary>資産番号レジストリ設定項目名称</summary>
		public const string REGISTRY_ASSET_NO = "AssetNo";
		/// <summary>
		/// The value is all capitals, unlike the mixed-case names around it, so a case-sensitive
		/// lookup must match it exactly.
		/// </summary>
		public const string REGISTRY_OLD_ASSET_NO = "OLDASSETNO";

		/// <summary>アクセストークンレジストリ設定項目名称</summary>
		public const string REGISTRY_ACCESS_TOKEN = "AccessToken";

		/// <summary>管理者番号レジストリ設定項目名称</summary>
		public const string REGISTRY_TENANT_NO = "TenantNo";

		/// <summary>管理者言語レジストリ設定項目名称</summary>
		public const string REGISTRY_TENANT_LANGUAGE = "TenantLanguage";

		/// <summary>遠隔サポート判別コードレジストリ設定項目名称</summary>
		public const string REGISTRY_LAPLINK_CODE = "LLCODE";

		/// <summary>遠隔サポート判別モードレジストリ設定項目名称</summary>
		public const string REGISTRY_LAPLINK_MODE = "LLTYPE";

		/// <summary>リモートオペレーターレジストリ設定項目名称</summary>
		public const string REGISTRY_REMOTEOPERATOR_CODE = "ROCODE";

		/// <summary>エージェントバージョンレジストリ設定項目名称</summary>
		public const string REGISTRY_AGENT_VERSION = "AgentVersion";

		/// <summary>端末登録設定レジストリ設定項目名称</summary>
		public const string REGISTRY_DEVICE_REGIST = "DeviceRegist";

		/// <summary>エージェント起動レジストリ設定項目名称 2011/11/16 Add</summary>
		public const string REGISTRY_START = "Start";
        
        /// <summary>ファイル操作ログ設定有無レジストリ設定項目名称 20200722 追加</summary>
        public const string REGISTRY_FILE_OPERATION_LOG_SETTING = "FileOperationLogSetting";

        /// <summary>デスクトップキーパーログ送信先URLレジストリ設定項目名称</summary>
        public const string REGISTRY_DTL_LOG_UPLOAD_URL = "DtkLogUploadUrl";

        /// <summary>ファイル操作ログ最新インストール状態レジストリ設定項目名称 20210426 追加</summary>
        public const string REGISTRY_FILE_OPERATION_INSTALL_STATUS = "FileOperationInstallStatus";

        /// <summary>リソース種別定義</summary>
        /// <remarks>取り扱いのある[リソース]の種別を定義する。</remarks>
        public enum RESOURCE_TYPE
		{
			/// <summary>Android アプリケーション</summary>
			ANDROID_APP = 0,

			/// <summary>ファイル／フォルダ（OS横断型）</summary>
			FILE_FOLDER = 1,

			/// <summary>Windows アプリケーション</summary>
			WINDOWS_APP = 2,

			/// <summary>IOS アプリケーション</summary>
			IOS_APP = 3,

			/// <summary>ファイル／フォルダ（Windows専用）</summary>
			WINDOWS_FILE_FOLDER = 4,

			/// <summary>
			/// The value jumps from 4 to 9, leaving 5–8 unused.
			/// </summary>
			WINDOWS_LEARNING_CONTENTS = 9,

		}

		/// <summary>サーバー種別定数</summary>
		/// <remarks>サーバー種別定数
		/// 　 サーバー種別を示す
		/// </remarks>
		public enum ServerType
		{
			/// <summary>
			/// The members match the server-kind string constants at the top by name. Sub servers
			/// take 64–66 and the Hope servers 67 and 68.
			/// </summary>
			Unknown = 0,
			StandardServer = 10,
			CentralManagementServer = 20,
			CentralMonitorServer = 21,
			SubManagementServer = 50,
			BranchServer = 51,
			DistributionSubServer = 64,
			RecoverySubServer = 65,
			StorageSubServer = 66,
			HopeMainServer = 67,
			HopeSubServer = 68
		}

        // 2020/07/22 FileOperationLog Add
        /// <summary> ファイル操作ログ設置有無種別定数</summary>
        /// <summary> HOPEサーバからファイル操作ログ用レジストリ値にて使用する値定数[FileOperationLogSetting]。
        ///         0:オプション機能無し　ドライバ無し
        ///         1:オプション機能無し　ドライバ有り ※　トレース用
        ///         2:オプション機能有り　ドライバ無し
        ///         3:オプション機能有り　ドライバ有り
        /// </summary>        
        public enum FileOperationLogSetting
        {
            /// <summary> オプション機能無し ドライバ無し </summary>
            OptionDisable_DriverDisable = 0,

            /// <summary> オプション機能無し ドライバ有り</summary>
            OptionDisable_DriverEnable = 1,

            /// <summary> オプション機能有り ドライバ無し</summary>
            OptionEnable_DriverDisable = 2,

            /// <summary> オプション機能有り ドライバ有り</summary>
            OptionEnable_DriverEnable = 3,
        }

        /// <summary>
        /// A separate enum beside the REGISTRY_FILE_OPERATION_INSTALL_STATUS name constant. It has
        /// no zero member, so default(FileOperationInstallStatus) has no name.
        /// </summary>
        public enum FileOperationInstallStatus
        {
            /// <summary>
            /// 1 marks a fresh install.
            /// </summary>
            NewlyInstalled = 1,

            /// <summary>
            /// 2 marks an update install.
            /// </summary>
            UpdateInstalled = 2,
        }
    }
}
