/*
 * Holds the database table names and column names for the machine-ledger data as string constants,
 * one region per table, each table-name constant followed by its columns. Nothing here runs and no
 * state is shared, so call order does not matter. Because they are `const`, each value is copied
 * into every assembly that uses it at compile time, so changing one means rebuilding those callers
 * too. The stored strings matter, not the constant names. `KITINFO` is "SETTINGDATAINFO",
 * `MACHINEINFOIMP` is "MACHINEINFO_IMP" and `GROUPINFO_MNGPLSETID` is "DSCRMFLG3". Several tables
 * reuse the same column string, such as "MCID", "ASSET_ID" and "SYNCFLAG", so search by table
 * constant as well as by value.
 */
namespace Melvato.BzProduct.Functional.ServerInterface.Machine
{
    /// <summary>
    ///     テーブル項目定義
    /// </summary>
    /// <remarks>
    ///     2013.02.15
    ///     @V5.6 テーブル名/フィールド名の定義場所を一か所で管理
    /// </remarks>
    public class TableDefines
    {
        #region IDMNG
        /// <summary>トランザクションID採番管理テーブル名</summary>
        public const string IDMNG = "IDMNG";

        /// <summary>ID名</summary>
        public const string IDMNG_IDNAME = "IDNAME";
        // IDMNG.IDNAME.値
        /// <summary>ID名-台帳ID</summary>
        public const string IDMNG_IDNAME_MCID = "MachineID";
        /// <summary>ID名-資産ID</summary>
        public const string IDMNG_IDNAME_ASSETID = "AssetID";
        /// <summary>ID名-キッティングID</summary>
        public const string IDMNG_IDNAME_KITTINGID = "KitttingID";

        /// <summary>開始値</summary>
        public const string IDMNG_INITVAL = "INITVAL";

        /// <summary>現在値</summary>
        public const string IDMNG_IDCURRENT = "IDCURRENT";

        /// <summary>増加値</summary>
        public const string IDMNG_INCVAL = "INCVAL";

        /// <summary>最大値</summary>
        public const string IDMNG_MAXVAL = "MAXVAL";
        #endregion

        #region MACHINEINFO
        /// <summary>台帳情報テーブル名</summary>
        public const string MACHINEINFO = "MACHINEINFO";

        /// <summary>台帳ID</summary>
        public const string MACHINEINFO_MCID = "MCID";

        /// <summary>台帳番号</summary>
        public const string MACHINEINFO_MCNO = "MCNO";

        /// <summary>資産ID</summary>
        public const string MACHINEINFO_ASSETID = "ASSET_ID";

        /// <summary>管理プランID</summary>
        public const string MACHINEINFO_MNGPL_ID = "MNGPL_ID";

        /// <summary>管理者ユーザーID</summary>
        public const string MACHINEINFO_MC_ADMIN_USID = "MC_ADMIN_USID";

        /// <summary>使用者ユーザーID</summary>
        public const string MACHINEINFO_MC_USER_USID = "MC_USER_USID";

        /// <summary>所属グループID</summary>
        public const string MACHINEINFO_GPID = "LOCGPID";

        /// <summary>使用状況ステータスコード</summary>
        public const string MACHINEINFO_HOW_TO_USE = "HOW_TO_USE";

        /// <summary>更新日時</summary>
        public const string MACHINEINFO_UPDATE_DATE = "UPDATE_DATE";

        /// <summary>更新者</summary>
        public const string MACHINEINFO_UPDATE_USID = "UPDATE_USID";

        /// <summary>削除フラグ</summary>
        public const string MACHINEINFO_CLT_DEL_FLG = "CLT_DEL_FLG";

        /// <summary>登録者</summary>
        public const string MACHINEINFO_REGISTRANT = "REGISTRANT";

        /// <summary>マルチOSフラグ</summary>
        public const string MACHINEINFO_MULTIBOOT_FLG = "MULTIBOOT_FLG";

        /// <summary>マルチOSデバイス名</summary>
        public const string MACHINEINFO_MULTIBOOTNAME = "MULTIBOOTNAME";

        /// <summary>オフライン管理対象フラグ</summary>
        public const string MACHINEINFO_MC_OFFLINE_FLG = "MC_OFFLINE_FLG";

        /// <summary>使用者ユーザー名</summary>
        public const string MACHINEINFO_MC_USER_NAME = "MC_USER_NAME";

        /// <summary>使用状況ステータスコード</summary>
        public const string USE_STATUS_CODE = "USE_STATUS_CODE";

        /// <summary>使用状況</summary>
        public const string USE_STATUS = "USE_STATUS";
        #endregion

        #region ASSETINFO
        /// <summary>資産情報テーブル名</summary>
        public const string ASSETINFO = "ASSETINFO";

        /// <summary>資産ID</summary>
        public const string ASSETINFO_ASSETID = "ASSET_ID";

        /// <summary>資産番号</summary>
        public const string ASSETINFO_ASSETNO = "ASSET_NO";

        /// <summary>ワークシート：資産番号</summary>
        public const string ASSETINFO_ASSETNO_W = "ASSET_NO_W";

        /// <summary>登録日</summary>
        public const string ASSETINFO_REGIST_DATE = "REGIST_DATE";

        /// <summary>導入部署</summary>
        public const string ASSETINFO_INTRODUCE_USER = "INTRODUCE_USER";

        /// <summary>資産種別</summary>
        public const string ASSETINFO_ASSET_TYPE = "ASSET_TYPE";

        /// <summary>購入日</summary>
        public const string ASSETINFO_PURCHASE_DATE = "PURCHASE_DATE";

        /// <summary>購入先</summary>
        public const string ASSETINFO_PURCHASE_COM = "PURCHASE_COMPANY";

        /// <summary>購入金額</summary>
        public const string ASSETINFO_PURCHASE_AMOUNT = "PURCHASE_AMOUNT";

        /// <summary>リース開始日</summary>
        public const string ASSETINFO_RENT_START = "RENT_START";

        /// <summary>リース終了日</summary>
        public const string ASSETINFO_RENT_END = "RENT_END";

        /// <summary>リース会社</summary>
        public const string ASSETINFO_RENT_COM = "RENT_COMPANY";

        /// <summary>リース金額</summary>
        public const string ASSETINFO_RENT_AMOUNT = "RENT_AMOUNT";

        /// <summary>管理番号</summary>
        public const string ASSETINFO_RENT_MCNO = "RENT_MCNO";

        /// <summary>契約書管理番号</summary>
        public const string ASSETINFO_RENT_AGREEMENTNO = "RENT_AGREEMENTNO";

        /// <summary>備考</summary>
        public const string ASSETINFO_MEMO = "MEMO";

        /// <summary>以前の資産番号</summary>
        public const string ASSETINFO_ASSETNO_OLD = "ASSET_NO_OLD";

        /// <summary>管理者</summary>
        public const string ASSETINFO_USER_NAME = "USER_NAME";

        /// <summary>管理者</summary>
        public const string INICONF_USER_NAME = "INICONF_USER_NAME";
        #endregion

        #region ASSETINFO_EX
        /// <summary>資産情報拡張テーブル名</summary>
        public const string ASSETINFO_EX = "ASSETINFO_EX";
        
        /// <summary>資産ID</summary>
        public const string ASSETINFO_EX_ASSETID = "ASSET_ID";
        
        /// <summary>キー</summary>
        public const string ASSETINFO_EX_KEY = "ASSET_KEY";
        
        /// <summary>キー名</summary>
        public const string ASSETINFO_EX_KEYNAME = "ASSET_KEYNAME";
        
        /// <summary>値</summary>
        public const string ASSETINFO_EX_VALUE = "ASSET_VALUE";
        #endregion

        #region VPRO_SETTING_INFO
        /// <summary>vProセッティング情報テーブル名</summary>
        public const string VPRO_SETTING_INFO = "VPRO_SETTING_INFO";

        /// <summary>台帳ID</summary>
        public const string VPRO_SETTING_INFO_MCID = "MCID";

        /// <summary>TCPIP設定有無</summary>
        public const string VPRO_SETTING_INFO_TCPIP_FLAG = "TCPIP_FLAG";

        /// <summary>ME特権情報利用フラグ</summary>
        public const string VPRO_SETTING_INFO_USE_MCINFO = "USE_MCINFO";

        /// <summary>システムアカウント利用フラグ</summary>
        public const string VPRO_SETTING_INFO_USE_SYS_ACCOUNT = "USE_SYS_ACCOUNT";

        /// <summary>ホスト名</summary>
        public const string VPRO_SETTING_INFO_ME_HOSTNAME = "ME_HOSTNAME";

        /// <summary>IPアドレス</summary>
        public const string VPRO_SETTING_INFO_ME_IPADDRESS = "ME_IPADDRESS";

        /// <summary>ユーザー名</summary>
        public const string VPRO_SETTING_INFO_ME_USERNAME = "ME_USERNAME";

        /// <summary>パスワード</summary>
        public const string VPRO_SETTING_INFO_ME_PASSWORD = "ME_PASSWORD";

        /// <summary>ドメイン名</summary>
        public const string VPRO_SETTING_INFO_ME_DOMAINNAME = "ME_DOMAINNAME";

        /// <summary>MACアドレス</summary>
        public const string VPRO_SETTING_INFO_ME_MACADDRESS = "ME_MACADDRESS";

        /// <summary>同期フラグ</summary>
        public const string VPRO_SETTING_INFO_SYNCFLAG = "SYNCFLAG";

        /// <summary>同期日時</summary>
        public const string VPRO_SETTING_INFO_SYNCDATE = "SYNCDATE " ;

        #endregion

        #region GROUPLINK
        /// <summary>グループリンク情報テーブル名</summary>
        public const string GROUPLINK = "GROUPLINK";

        /// <summary>台帳ID</summary>
        public const string GROUPLINK_MCID = "MCID";

        /// <summary>グループID</summary>
        public const string GROUPLINK_GPID = "GPID";

        /// <summary>グループカテゴリID</summary>
        public const string GROUPLINK_GPCATID = "GPCATID";

        /// <summary>X軸情報（0単位）</summary>
        public const string GROUPLINK_X_AXIS = "X_AXIS";

        /// <summary>Y軸情報（0単位）</summary>
        public const string GROUPLINK_Y_AXIS = "Y_AXIS";

        /// <summary>レイヤー</summary>
        public const string GROUPLINK_LAYER = "LAYER";

        /// <summary>同期フラグ</summary>
        public const string GROUPLINK_SYNCFLAG = "SYNCFLAG";

        /// <summary>同期日時</summary>
        public const string GROUPLINK_SYNCDATE = "SYNCDATE " ;
        #endregion

        #region OSINFO
        /// <summary>OS情報テーブル名</summary>
        public const string OSINFO = "OSINFO";

        /// <summary>台帳ID</summary>
        public const string OSINFO_MCID = "MCID";

        /// <summary>OSID</summary>
        public const string OSINFO_OSID = "OSID";

        /// <summary>OS種別</summary>
        public const string OSINFO_OS_KIND = "OSKIND";
        
        /// <summary>OS名</summary>
        public const string OSINFO_OSNAME = "OSNAME";

        /// <summary>PC名</summary>
        public const string OSINFO_PCNAME = "PCNAME";

        /// <summary>ワークシート：PC名</summary>
        public const string OSINFO_PCNAME_W = "PCNAME_W";
        
        /// <summary>起動パーティションナンバー</summary>
        public const string OSINFO_BOOT_PTNO = "BOOT_PTNO";

        /// <summary>接続名</summary>
        public const string OSINFO_CONNECT_NAME = "CONNECT_NAME";

        /// <summary>サーバー情報ID</summary>
        public const string OSINFO_SRO_ID = "SROID";

        /// <summary>同期フラグ</summary>
        public const string OSINFO_SYNCFLAG = "SYNCFLAG";

        /// <summary>同期日時</summary>
        public const string OSINFO_SYNCDATE = "SYNCDATE " ;

        /// <summary>IMEI</summary>
        public const string OSINFO_IMEI = "IMEI";

        /// <summary>シリアル番号</summary>
        public const string OSINFO_SERIAL_NO = "SERIALNO";

        /// <summary>電話番号</summary>
        public const string OSINFO_TEL_NO = "TELNO";
        #endregion

        #region NICINFO
        /// <summary>NIC情報テーブル名</summary>
        public const string NICINFO = "NICINFO";

        /// <summary>台帳ID</summary>
        public const string NICINFO_MCID = "MCID";

        /// <summary>OSID</summary>
        public const string NICINFO_OSID = "OSID";

        /// <summary>NICID</summary>
        public const string NICINFO_NICID = "NICID";

        /// <summary>優先度</summary>
        public const string NICINFO_PRIORITY_FLG = "PRIORITY_FLG";

        /// <summary>ネットワークタイプ</summary>
        public const string NICINFO_NETWORK_TYPE = "NETWORK_TYPE";

        /// <summary>MACアドレス</summary>
        public const string NICINFO_MACADDRESS = "MACADDRESS";

        /// <summary>ネットワーク名</summary>
        public const string NICINFO_NETWORK_NAME = "NETWORK_NAME";

        /// <summary>IPアドレス</summary>
        public const string NICINFO_IPV4_ADDRESS = "IPV4_ADDRESS";

        /// <summary>IPアドレスv6</summary>
        public const string NICINFO_IPV6_ADDRESS = "IPV6_ADDRESS";

        /// <summary>サブネットマスク</summary>
        public const string NICINFO_SUBNETMASK = "SUBNETMASK";

        /// <summary>ゲートウェイ</summary>
        public const string NICINFO_GATEWAY = "GATEWAY";

        /// <summary>優先DNSアドレス</summary>
        public const string NICINFO_PREFERRED_DNS = "PREFERRED_DNS";

        /// <summary>代替DNSアドレス</summary>
        public const string NICINFO_ALTERNATE_DNS = "ALTERNATE_DNS";

        /// <summary>DNSサフィックス</summary>
        public const string NICINFO_DNS_SUFFIX = "DNS_SUFFIX";

        /// <summary>IPアドレス自動取得フラグ</summary>
        public const string NICINFO_IP_DHCP_FLG = "IP_DHCP_FLG";

        /// <summary>DNSアドレス自動取得フラグ</summary>
        public const string NICINFO_DNS_DHCP_FLG = "DNS_DHCP_FLG";
        
        /// <summary>ゲートウェイ転送制限</summary>
        public const string NICINFO_FORWARD_LIMIT = "FORWARD_LIMIT";

        /// <summary>WLAN_PROFILE</summary>
        public const string NICINFO_WLAN_PROFILE = "WLAN_PROFILE";

        /// <summary>WLAN_SSID</summary>
        public const string NICINFO_WLAN_SSID = "WLAN_SSID";

        /// <summary>WLAN_PASSWORD</summary>
        public const string NICINFO_WLAN_PASS = "WLAN_PASSWORD";

        /// <summary>WLAN_SECURITY_TYPE</summary>
        public const string NICINFO_WLAN_SECURITY_TYPE = "WLAN_SECURITY_TYPE";

        /// <summary>SETTING_FLG</summary>
        public const string NICINFO_SETTING_FLG = "SETTING_FLG";
        #endregion

        #region MCSTATUS
        /// <summary>OSステータステーブル名</summary>
        public const string MCSTATUS = "MCSTATUS";

        /// <summary>台帳ID</summary>
        public const string MCSTATUS_MCID = "MCID";

        /// <summary>OSID</summary>
        public const string MCSTATUS_OSID = "OSID";

        /// <summary>リモートログオン時のOS</summary>
        public const string MCSTATUS_BOOTOS_FLG = "BOOTOS_FLG";

        /// <summary>OSステータス</summary>
        public const string MCSTATUS_OS_STATUS = "OS_STATUS";

        /// <summary>台帳ステータス</summary>
        public const string MCSTATUS_MC_STATUS = "MC_STATUS";

        /// <summary>台帳ステータス(救済用インベントリにて使用)</summary>
        public const string MCSTATUS_MC_CONTENT = "MC_CONTENT";

        /// <summary>エージェントステータス</summary>
        public const string MCSTATUS_AGENT_STATUS = "AGENT_STATUS";

        /// <summary>ビデオモード</summary>
        public const string MCSTATUS_VWMODECODE = "VWMODECODE";

        /// <summary>ネットワーク種別</summary>
        public const string MCSTATUS_NS_LAN_TYPE = "NS_LAN_TYPE";

        /// <summary>IPアドレス</summary>
        public const string MCSTATUS_NS_IPV4_ADDRESS = "NS_IPV4_ADDRESS";

        /// <summary>IPv4設定方法</summary>
        public const string MCSTATUS_NS_IPV4_TYPE = "NS_IPV4_TYPE";

        /// <summary>IPv6アドレス</summary>
        public const string MCSTATUS_NS_IPV6_ADDRESS = "NS_IPV6_ADDRESS";

        /// <summary>サブネットマスク</summary>
        public const string MCSTATUS_NS_SUBNETMASK = "NS_SUBNETMASK";

        /// <summary>ゲートウェイ</summary>
        public const string MCSTATUS_NS_GW_ADDRESS = "NS_GW_ADDRESS";

        /// <summary>DNSサフィックス</summary>
        public const string MCSTATUS_NS_DNSSUFFIX = "NS_DNSSUFFIX";

        /// <summary>MACアドレス</summary>
        public const string MCSTATUS_NS_MACADDRESS = "NS_MACADDRESS";

        /// <summary>正規化NIC名</summary>
        public const string MCSTATUS_NS_NICNAME = "NS_NICNAME";

        /// <summary>NIC情報</summary>
        public const string MCSTATUS_NS_NICINFO = "NS_NICINFO";

        /// <summary>NetBIOS名</summary>
        public const string MCSTATUS_NS_NETBIOS_NAME = "NS_NETBIOS_NAME";

        /// <summary>DNS名</summary>
        public const string MCSTATUS_NS_DNS_NAME = "NS_DNS_NAME";

        /// <summary>復元方法</summary>
        public const string MCSTATUS_SD_RTYPE = "SD_RTYPE";

        /// <summary>起動方法</summary>
        public const string MCSTATUS_SD_OMODE = "SD_OMODE";

        /// <summary>最終保存構成</summary>
        public const string MCSTATUS_SD_CONFIGNAME = "SD_CONFIGNAME";

        /// <summary>装置状態</summary>
        public const string MCSTATUS_SD_STATUS = "SD_STATUS";

        /// <summary>復元方法名</summary>
        public const string MCSTATUS_SD_RTYPE_NAME = "SD_RTYPE_NAME";

        /// <summary>起動方法名</summary>
        public const string MCSTATUS_SD_OMODE_NAME = "SD_OMODE_NAME";

        /// <summary>電源設定</summary>
        public const string MCSTATUS_SD_POWERSETTING = "SD_POWERSETTING";

        /// <summary>差分モードの構成名</summary>
        public const string MCSTATUS_DR_CONFIG = "DR_CONFIG";

        /// <summary>物理メモリサイズ</summary>
        public const string MCSTATUS_RI_PHYSICAL_MEMORY = "RI_PHYSICAL_MEMORY";

        /// <summary>仮想メモリサイズ</summary>
        public const string MCSTATUS_RI_VIRTUAL_MEMORY = "RI_VIRTUAL_MEMORY";

        /// <summary>空き物理メモリサイズ</summary>
        public const string MCSTATUS_RI_FREE_PHYSICAL_MEMORY = "RI_FREE_PHYSICAL_MEMORY";

        /// <summary>空き仮想メモリサイズ</summary>
        public const string MCSTATUS_RI_FREE_VIRTUAL_MEMORY = "RI_FREE_VIRTUAL_MEMORY";

        /// <summary>AVAILABLE_SPACE</summary>
        public const string MCSTATUS_RI_USE_DISK = "RI_USE_DISK";
        /// <summary>AVAILABLE_SPACE</summary>
        public const string MCSTATUS_RI_FREE_DISK = "RI_FREE_DISK";
       
        /// <summary>ディスク使用量</summary>
        public const string MCSTATUS_RI_DISK_USAGE = "RI_DISK_USAGE";

        /// <summary>ドライブ情報</summary>
        public const string MCSTATUS_RI_DRIVES = "RI_DRIVES";
        
        /// <summary>CPU名</summary>
        public const string MCSTATUS_RI_CPU_INFO = "RI_CPU_INFO";

        /// <summary>筐体番号</summary>
        public const string MCSTATUS_RI_HADERNUMBER = "RI_HADERNUMBER";
        
        /// <summary>バッテリー残量</summary>
        public const string MCSTATUS_RI_BATTERY_LEVEL = "RI_BATTERY_LEVEL";
                
        /// <summary>製造元名</summary>
        public const string MCSTATUS_MANUFACTURERNAME = "MANUFACTURERNAME";
        
        /// <summary>ウィルス対策ソフト名</summary>
        public const string MCSTATUS_RI_VIRUS_SOFT_NAME = "RI_VIRUS_SOFT_NAME";

        /// <summary>ウィルス対策パターンファイル名</summary>
        public const string MCSTATUS_RI_VIRUS_PATTERN = "RI_VIRUS_PATTERN";

        /// <summary>ログオンユーザー</summary>
        public const string MCSTATUS_RI_LOGINUSER = "RI_LOGINUSER";

        /// <summary>ログオンユーザー名称</summary>
        public const string MCSTATUS_RI_LOGINNAME = "RI_LOGINNAME";

        /// <summary>アーキテクチャ</summary>
        public const string MCSTATUS_RI_OS_ARCHCODE = "RI_OS_ARCHCODE";

        /// <summary>バージョン</summary>
        public const string MCSTATUS_RI_OS_CODE = "RI_OS_CODE";

        /// <summary>名称</summary>
        public const string MCSTATUS_RI_OS_NAME = "RI_OS_NAME";

        /// <summary>SP情報</summary>
        public const string MCSTATUS_RI_SP_NAME = "RI_SP_NAME";

        /// <summary>プロダクトキー</summary>
        public const string MCSTATUS_RI_OS_ACTIVATION_CODE = "RI_OS_ACTIVATION_CODE";

        /// <summary>ドメイン情報</summary>
        public const string MCSTATUS_RI_DOMAINNAME = "RI_DOMAINNAME";

        /// <summary>Webバージョン</summary>
        public const string MCSTATUS_RI_AUVERSION = "RI_AUVERSION";
        /// <summary>バージョン情報：常駐プロセス</summary>
        public const string MCSTATUS_RI_ACT_PROGRAM = "RI_ACT_PROGRAM";
        /// <summary>バージョン情報：常駐ウィンドウ</summary>
        public const string MCSTATUS_RI_ACT_WINDOW = "RI_ACT_WINDOW";
        /// <summary>バージョン情報：IEのバージョン</summary>
        public const string MCSTATUS_RI_IE_VERSION = "RI_IE_VERSION";

        /// <summary>ロックステータス</summary>
        public const string MCSTATUS_RI_LOCKSTATUS = "RI_LOCKSTATUS";
        /// <summary>遠隔操作日時：ワイプ</summary>
        public const string MCSTATUS_RI_WIPESTATUS = "RI_WIPESTATUS";
        /// <summary>遠隔操作日時：消去</summary>
        public const string MCSTATUS_RI_DELETESTATUS = "RI_DELETESTATUS";

        /// <summary>ロック日時</summary>
        public const string MCSTATUS_RI_LOCKDATE = "RI_LOCKDATE";
        /// <summary>ワイプ日時</summary>
        public const string MCSTATUS_RI_WIPEDATE = "RI_WIPEDATE";
        /// <summary>消去日時</summary>
        public const string MCSTATUS_RI_DELETEDATE = "RI_DELETEDATE";

        /// <summary>リクエスト依頼日時</summary>
        public const string MCSTATUS_RI_RQ_REQDATE = "RI_RQ_REQDATE";
        /// <summary>リクエスト応答日時</summary>
        public const string MCSTATUS_RI_RQ_ANSWERDATE = "RI_RQ_ANSWERDATE";
        /// <summary>リクエスト応答状態</summary>
        public const string MCSTATUS_RI_RQ_ANSWER = "RI_RQ_ANSWER";

        /// <summary>銘柄</summary>
        public const string MCSTATUS_PD_DNAME = "PD_DNAME";

        /// <summary>分類</summary>
        public const string MCSTATUS_PD_GNAME = "PD_GNAME";

        /// <summary>エディション情報</summary>
        public const string MCSTATUS_PD_GRADE = "PD_GRADE";

        /// <summary>エージェントバージョン</summary>
        public const string MCSTATUS_PD_VERSION = "PD_VERSION";

        /// <summary>エージェントバージョン(表示用)</summary>
        public const string MCSTATUS_PD_VERSION_DISPNAME = "PD_VERSION_DISPNAME";

        /// <summary>エージェントバージョン(コード値)</summary>
        public const string MCSTATUS_PD_VERSION_CODE = "PD_VERSION_CODE";
        
        /// <summary>エージェントオプション情報</summary>
        public const string MCSTATUS_PD_OPTION = "PD_OPTION";

        /// <summary>管理プランＩＤ</summary>
        public const string MCSTATUS_PD_MNGPL_ID = "PD_MNGPL_ID";

        /// <summary>管理プランバージョン</summary>
        public const string MCSTATUS_PD_MNGPL_VERSION = "PD_MNGPL_VERSION";

        /// <summary>デバックモード</summary>
        public const string MCSTATUS_FR_DEBUGMODE = "FR_DEBUGMODE";

        /// <summary>エージェントポート</summary>
        public const string MCSTATUS_FR_AGENTPORT = "FR_AGENTPORT";
        
        /// <summary>インターバル</summary>
        public const string MCSTATUS_FR_INTERVAL = "FR_INTERVAL";

        /// <summary>転送レート</summary>
        public const string MCSTATUS_FR_TRANSFER_RATE = "FR_TRANSFER_RATE";

        /// <summary>転送モード</summary>
        public const string MCSTATUS_FR_TRANSFER_MODE = "FR_TRANSFER_MODE";

        /// <summary>転送バッファサイズ</summary>
        public const string MCSTATUS_FR_TRANSFER_BUFFSIZE = "FR_TRANSFER_BUFFSIZE";

        /// <summary>QuickUpdate利用</summary>
        public const string MCSTATUS_FR_QUP_FLAG = "FR_QUP_FLAG";

        /// <summary>QuickUpdate適用方法</summary>
        public const string MCSTATUS_FR_QUP_APPLYSHOWMODE = "FR_QUP_APPLYSHOWMODE";

        /// <summary>QuickUpdate name</summary>
        public const string MCSTATUS_FR_QUP_URL = "FR_QUP_URL";

        /// <summary>QuickUpdate port</summary>
        public const string MCSTATUS_FR_QUP_PORT = "FR_QUP_PORT";

        /// <summary>エージェント起動日時</summary>
        public const string MCSTATUS_RC_START_DATE = "RC_START_DATE";

        /// <summary>エージェント最終起動日時</summary>
        public const string MCSTATUS_RC_LASTSTART_DATE = "RC_LASTSTART_DATE";

        /// <summary>エージェント最終終了日時</summary>
        public const string MCSTATUS_RC_LASTSHUTDOWN_DATE = "RC_LASTSHUTDOWN_DATE";

        /// <summary>最終リカバリ日時</summary>
        public const string MCSTATUS_RC_LASTRECOVARY_DATE = "RC_LASTRECOVARY_DATE";

        /// <summary>最終リカバリ設定日時</summary>
        public const string MCSTATUS_RC_LASTSETRECOVARY_DATE = "RC_LASTSETRECOVARY_DATE";

        /// <summary>最終接続日時</summary>
        public const string MCSTATUS_RC_LASTCONNECT_DATE = "RC_LASTCONNECT_DATE";

        /// <summary>最終接続IPアドレス</summary>
        public const string MCSTATUS_RC_LASTCONNECT_IPADDR = "RC_LASTCONNECT_IPADDR";

        /// <summary>最終接続アクセスポイント</summary>
        public const string MCSTATUS_RC_LASTCONNECT_ACPOINT = "RC_LASTCONNECT_ACPOINT";

        /// <summary>クライアントレポート日時</summary>
        public const string MCSTATUS_RC_REPORT_DATE = "RC_REPORT_DATE";

        /// <summary>論理削除フラグ</summary>
        public const string MCSTATUS_RC_LCM_CLT_DEL_FLG = "RC_LCM_CLT_DEL_FLG";

        /// <summary>最終リカバリポイント保存日時</summary>
        public const string MCSTATUS_RC_LCM_CLT_LAST_BACKUP_DATE = "RC_LCM_CLT_LAST_BACKUP_DATE";

        /// <summary>最終接続サーバ</summary>
        public const string MCSTATUS_RC_LASTCONNECT_SERVER = "RC_LASTCONNECT_SERVER";

        /// <summary>vPro操作日時</summary>
        public const string MCSTATUS_RC_VPRO_CONNECT_DATE = "RC_VPRO_CONNECT_DATE";

        /// <summary>OS更新日時</summary>
        public const string MCSTATUS_RC_WINUP_DATE = "RC_WINUP_DATE";

        /// <summary>QuickUpdate開始日時</summary>
        public const string MCSTATUS_RC_QUP_STARTDATE = "RC_QUP_STARTDATE";

        /// <summary>QuickUpdate完了日時</summary>
        public const string MCSTATUS_RC_QUP_ENDDATE = "RC_QUP_ENDDATE";

        /// <summary>QuickUpdate状態</summary>
        public const string MCSTATUS_RC_QUP_STATE = "RC_QUP_STATE";

        /// <summary>認証処理日時</summary>
        public const string MCSTATUS_RC_AUTH_DATE = "RC_AUTH_DATE";

        /// <summary>同期フラグ</summary>
        public const string MCSTATUS_SYNCFLAG = "SYNCFLAG";

        /// <summary>同期日時</summary>
        public const string MCSTATUS_SYNCDATE = "SYNCDATE";

        /// <summary>Android OSバージョンコード</summary>
        public const string MCSTATUS_AND_VER_CODE = "AND_VERSIONCODE";

        /// <summary>Android OSバージョン名</summary>
        public const string MCSTATUS_AND_VER_NAME = "AND_VERSIONNAME";

        /// <summary>Android ボード名</summary>
        public const string MCSTATUS_AND_BOARD_NAME = "AND_BOARDNAME";

        /// <summary>Android ブートローダーバージョン</summary>
        public const string MCSTATUS_AND_BOOTLOADER_VER = "AND_BOOTLOADERVERSION";

        /// <summary>Android キャリア名</summary>
        public const string MCSTATUS_AND_CARRIER_NAME = "AND_CARRIERNAME";

        /// <summary>Android 命令セット</summary>
        public const string MCSTATUS_AND_INST_SET = "AND_INSTRUCTIONSET";

        /// <summary>Android 次に実行する命令セット</summary>
        public const string MCSTATUS_AND_INST_SET_2 = "AND_SECONDINSTRUCTIONSET";

        /// <summary>Android デバイス名</summary>
        public const string MCSTATUS_AND_DEVICE_NAME = "AND_DEVICENAME";

        /// <summary>Android ビルドID</summary>
        public const string MCSTATUS_AND_BUILD_ID = "AND_BUILDID";

        /// <summary>Android ビルドID</summary>
        public const string MCSTATUS_AND_BUILD_UID = "AND_BUILDUID";

        /// <summary>Android ハードウェア名</summary>
        public const string MCSTATUS_AND_HARDWARE_NAME = "AND_HARDWARENAME";

        /// <summary>Android ホスト名</summary>
        public const string MCSTATUS_AND_HOST_NAME = "AND_HOSTNAME";

        /// <summary>Android ID</summary>
        public const string MCSTATUS_AND_ID = "AND_ID";

        /// <summary>Android 製造メーカー名</summary>
        public const string MCSTATUS_AND_MFR_NAME = "AND_MANUFACTURERNAME";

        /// <summary>Android モデル名</summary>
        public const string MCSTATUS_AND_MODEL_NAME = "AND_MODELNAME";

        /// <summary>Android 製品名</summary>
        public const string MCSTATUS_AND_PRODUCT_NAME = "AND_PRODUCTNAME";

        /// <summary>Android 無線ファームウェア</summary>
        public const string MCSTATUS_AND_WIFI_VER = "AND_WIRELESSFIRMWAREVERSION";

        /// <summary>Android Tags名</summary>
        public const string MCSTATUS_AND_BUILD_TAG_NAME = "AND_BUILDTAGNAME";

        /// <summary>Android 端末時間</summary>
        public const string MCSTATUS_AND_SYS_TIME = "AND_SYSTEMTIME";

        /// <summary>Android Build Type</summary>
        public const string MCSTATUS_AND_BUILD_TYPE = "AND_BUILDTYPE";

        /// <summary>Android Build User Information</summary>
        public const string MCSTATUS_AND_USER_INFO = "AND_USERINFORMATION";

        /// <summary>Android 開発コード名</summary>
        public const string MCSTATUS_AND_DEV_CODE_NAME = "AND_DEVELOPCODENAME";

        /// <summary>Android リビジョン番号</summary>
        public const string MCSTATUS_AND_SRC_CODE_NO = "AND_SOURCECODENO";

        /// <summary>Android OSバージョン</summary>
        public const string MCSTATUS_AND_OS_VER = "AND_OSVERSION";

        /// <summary>Android SDKバージョン</summary>
        public const string MCSTATUS_AND_SDK_VER = "AND_SDKVERSION";

        /// <summary>Android ARPスニフィング対策 MacAddress</summary>
        public const string MCSTATUS_AND_MAC_ADDR = "AND_MACADDRESS";
        
        /// <summary>Android Iccid</summary>
        public const string MCSTATUS_AND_ICCID = "AND_ICCID";

        /// <summary>Android リモートロック状態</summary>
        public const string MCSTATUS_AND_RMT_LOCK_STATUS = "AND_REMOTELOCKSTATUS";

        /// <summary>Android リモートロックパスコード</summary>
        public const string MCSTATUS_AND_RMT_LOCK_PASS = "AND_REMOTELOCKPASSWORD";

        /// <summary>Android リモートワイプ状態</summary>
        public const string MCSTATUS_AND_RMT_WIPE_STATUS = "AND_REMOTEWIPESTATUS";

        /// <summary>Android リモートワイプ取消状態</summary>
        public const string MCSTATUS_AND_RMT_WIPE_STATUS_CANCEL = "AND_REMOTEWIPESTATUS_CANCEL";

        /// <summary>Android リモート3G状態</summary>
        public const string MCSTATUS_AND_RMT_3G_STATUS = "AND_REMOTE3GSTATUS";

        /// <summary>Android リモート削除状態</summary>
        public const string MCSTATUS_AND_RMT_DELETE_STATUS = "AND_REMOTEDELETESTATUS";

        /// <summary>Android リモートパスコードクリア状態</summary>
        public const string MCSTATUS_AND_RMT_PASSCLEAR_STATUS = "AND_REMOTECLEARSTATUS";

        /// <summary>Android INETSEC遮断状態</summary>
        public const string MCSTATUS_INETSEC_STATUS = "INETSECSTATUS";

        /// <summary>Android INETSEC遮断解除状態</summary>
        public const string MCSTATUS_INETSECUNBLOCK_STATUS = "INETSECUNBLOCKSTATUS";

        /// <summary>Android 内部ストレージ上限</summary>
        public const string MCSTATUS_AND_USE_SD = "AND_USE_SDCARD";

        /// <summary>Android 内部ストレージ空き容量</summary>
        public const string MCSTATUS_AND_FREE_SD = "AND_FREE_SDCARD";

        /// <summary>Android バッテリー残容量</summary>
        public const string MCSTATUS_AND_REMAINING_BATTERY = "AND_REMAINING_BATTERY_CAPACITY";

        /// <summary>Android 回線種別</summary>
        public const string MCSTATUS_AND_NETWORK_TYPE = "AND_NETWORK_TYPE";

        /// <summary>Android 外部ストレージ上限</summary>
        public const string MCSTATUS_AND_USE_EXSDCARD = "AND_USE_EXSDCARD";

        /// <summary>Android 外部ストレージ空き容量</summary>
        public const string MCSTATUS_AND_FREE_EXSDCARD = "AND_FREE_EXSDCARD";

        /// <summary>Android ROM使用容量</summary>
        public const string MCSTATUS_AND_USE_ROM = "AND_USE_ROM";

        /// <summary>Android ROM空き容量</summary>
        public const string MCSTATUS_AND_FREE_ROM = "AND_FREE_ROM";

        /// <summary>Android RAM使用容量</summary>
        public const string MCSTATUS_AND_USE_RAM = "AND_USE_RAM";

        /// <summary>Android RAM空き容量</summary>
        public const string MCSTATUS_AND_FREE_RAM = "AND_FREE_RAM";

        /// <summary>Android ARPスニフィング対策裏 MacAddress</summary>
        public const string MCSTATUS_AND_MACADDRESS_B = "AND_MACADDRESS_B";

        /// <summary>
        /// A column of the MCSTATUS table with no `AND_` prefix. It is therefore a separate column
        /// from the Android remote-lock, wipe and delete status columns listed just above, and the
        /// two must not be mixed up when reading or writing status rows.
        /// </summary>
        public const string MCSTATUS_REMOTESTATUS="REMOTESTATUS";

        /// <summary>言語</summary>
        public const string MCSTATUS_PD_LANGUAGE = "PD_LANGUAGE";
        #endregion

        #region MFSTATUS
        /// <summary>MFステータステーブル名</summary>
        public const string MFSTATUS = "MFSTATUS";
        #endregion

        #region EVENT_INFO
        /// <summary>イベント情報テーブル名</summary>
        public const string EVENT_INFO = "EVENT_INFO";

        #endregion
        #region PC_ENV_INFO
        /// <summary>PC環境情報テーブル名</summary>
        public const string PC_ENV_INFO = "PC_ENV_INFO";
        #endregion
        #region PC_SOFT_INFO
        /// <summary>PCソフト情報テーブル名</summary>
        public const string PC_SOFT_INFO = "PC_SOFT_INFO";
        #endregion
        #region ANDROID_SOFT_INFO
        /// <summary>Androidソフト情報テーブル名</summary>
        public const string ANDROID_SOFT_INFO = "ANDROID_SOFT_INFO";
        #endregion

        #region INVENTORY_HISTORY
        /// <summary>インベントリ履歴テーブル名</summary>
        public const string INVENTORY_HISTORY = "INVENTORY_HISTORY";
        #endregion

        #region SEC_RESULT
        /// <summary>セキュリティ診断結果サマリーテーブル名</summary>
        public const string SEC_RESULT = "SEC_RESULT";
        #endregion

        #region SEC_RESULT_DETAIL
        /// <summary>セキュリティ診断結果テーブル名</summary>
        public const string SEC_RESULT_DETAIL = "SEC_RESULT_DETAIL";
        #endregion


        #region SEC_RESULT_DETAIL_HISTORY
        /// <summary>セキュリティ診断結果テーブル名(履歴)</summary>
        public const string SEC_RESULT_DETAIL_HISTORY = "SEC_RESULT_DETAIL_HISTORY";
        #endregion

        #region SEC_RESULT_HISTORY
        /// <summary>セキュリティ診断結果サマリーテーブル名(履歴)</summary>
        public const string SEC_RESULT_HISTORY = "SEC_RESULT_HISTORY";
        #endregion


        #region USE_LOG
        /// <summary>操作ログ情報テーブル</summary>
        public const string USE_LOG = "USE_LOG";
        #endregion USE_LOG

        #region MNGPLINFO
        /// <summary>管理プラン情報テーブル名</summary>
        public const string MNGPLINFO = "MNGPLINFO";

        /// <summary>管理プランID</summary>
        public const string MNGPLINFO_MNGPL_ID = "MNGPL_ID";

        /// <summary>管理プラン名称</summary>
        public const string MNGPLINFO_MNGPL_NAME = "MNGPL_NAME";

        /// <summary>管理プランVersion</summary>
        public const string MNGPLINFO_MNGPL_VER = "MNGPL_VERSION";
        #endregion

        #region MNGPLSETINFO
        /// <summary>管理プラン配布テーブル名</summary>
        public const string MNGPLSETINFO = "MNGPLSETINFO";

        /// <summary>管理プラン配布ID</summary>
        public const string MNGPLSETINFO_MNGPLSETID = "MNGPLSET_ID";

        /// <summary>管理プランＩＤ</summary>
        public const string MNGPLSETINFO_MNGPLID = "MNGPL_ID";

        /// <summary>管理プラン配布ＴＹＰＥ</summary>
        public const string MNGPLSETINFO_TYPE = "MNGPL_TYPE";

        /// <summary>配布解除メッセージ</summary>
        public const string MNGPLSETINFO_ERASE = "MNGPL_ERASE";
        #endregion

        /// <summary>
        /// ステータス情報取得用 管理プラン情報
        /// </summary>
        #region MNGPLINFOREC
        /// <summary>管理プラン情報テーブル名</summary>
        public const string MNGPLINFOREC = "MNGPLINFOREC";

        /// <summary>管理プランID</summary>
        public const string MNGPLINFOREC_MNGPLID = "MNGPL_ID";

        /// <summary>管理プラン名称</summary>
        public const string MNGPLINFOREC_NAME = "MNGPL_NAME";

        /// <summary>管理プランバージョン</summary>
        public const string MNGPLINFOREC_VER = "MNGPL_VERSION";

        /// <summary>管理プラン配布ＴＹＰＥ</summary>
        public const string MNGPLINFOREC_TYPE = "MNGPL_TYPE";

        /// <summary>最終更新日付</summary>
        public const string MNGPLINFOREC_LASTUPDAY = "LASTUPDATE_DAY";

        /// <summary>最終更新者</summary>
        public const string MNGPLINFOREC_LASTUPUSR = "LASTUPDATE_USER";

        /// <summary>コメント</summary>
        public const string MNGPLINFOREC_COMMENT = "MNGPL_COMMENT";

        /// <summary>配布解除メッセージ</summary>
        public const string MNGPLINFOREC_ERASE = "MNGPL_ERASE";

        #endregion

        /// <summary>
        /// 管理プラン情報を再取得し、管理プラン名称のみを取得
        /// </summary>
        #region MNGPLINFO2
        /// <summary>管理プラン情報テーブル名</summary>
        public const string MNGPLINFO2 = "MNGPLINFO2";

        /// <summary>管理プラン名称</summary>
        public const string MNGPLINFO2_MNGPL_NAME = "MNGPL_NAME_BY_PD_MNGPL_ID";

        #endregion

        #region GROUPINFO
        /// <summary>グループ情報テーブル名</summary>
        public const string GROUPINFO = "GROUPINFO";

        /// <summary>グループ名</summary>
        public const string GROUPINFO_GPNAME = "GPNAME";

        /// <summary>グループＩＤ</summary>
        public const string GROUPINFO_GPID = "GPID";

        /// <summary>Ｔｏｐグループ</summary>
        public const string GROUPINFO_TOPGPID = "TOPGPID";

        /// <summary>上方リンクグループＩＤ</summary>
        public const string GROUPINFO_UPLINKGPID = "UPLINKGPID";

        /// <summary>グループ管理プラン配布ＩＤ</summary>
        public const string GROUPINFO_MNGPLSETID = "DSCRMFLG3";

        /// <summary>LV1グループＩＤ</summary>
        public const string GROUPINFO_LV1GPID = "LV1GPID";

        /// <summary>LV2グループＩＤ</summary>
        public const string GROUPINFO_LV2GPID = "LV2GPID";

        /// <summary>LV3グループＩＤ</summary>
        public const string GROUPINFO_LV3GPID = "LV3GPID";

        /// <summary>LV4グループＩＤ</summary>
        public const string GROUPINFO_LV4GPID = "LV4GPID";

        /// <summary>LV5グループＩＤ</summary>
        public const string GROUPINFO_LV5GPID = "LV5GPID";

        /// <summary>LV6グループＩＤ</summary>
        public const string GROUPINFO_LV6GPID = "LV6GPID";

        /// <summary>LV7グループＩＤ</summary>
        public const string GROUPINFO_LV7GPID = "LV7GPID";

        /// <summary>LV8グループＩＤ</summary>
        public const string GROUPINFO_LV8GPID = "LV8GPID";

        /// <summary>LV9グループＩＤ</summary>
        public const string GROUPINFO_LV9GPID = "LV9GPID";

        #endregion GROUPINFO

        #region SYNCDELINFO
        /// <summary>同期削除情報テーブル名</summary>
        public const string SYNCDELINFO = "SYNCDELINFO";

        /// <summary>テーブル名</summary>
        public const string TABLE_NAME = "TABLE_NAME";

        /// <summary>KEY名1</summary>
        public const string PK_VALUE_1 = "PK_VALUE_1";

        /// <summary>KEY名2</summary>
        public const string PK_VALUE_2 = "PK_VALUE_2";

        /// <summary>KEY名3</summary>
        public const string PK_VALUE_3 = "PK_VALUE_3";

        /// <summary>KEY名4</summary>
        public const string PK_VALUE_4 = "PK_VALUE_4";

        /// <summary>KEY名5</summary>
        public const string PK_VALUE_5 = "PK_VALUE_5";

        /// <summary>KEY名6</summary>
        public const string PK_VALUE_6 = "PK_VALUE_6";

        /// <summary>KEY名7</summary>
        public const string PK_VALUE_7 = "PK_VALUE_7";

        /// <summary>KEY名8</summary>
        public const string PK_VALUE_8 = "PK_VALUE_8";

        /// <summary>KEY名9</summary>
        public const string PK_VALUE_9 = "PK_VALUE_9";

        /// <summary>KEY名10</summary>
        public const string PK_VALUE_10 = "PK_VALUE_10";
        #endregion

        #region MACHINEINFO_IMP
        /// <summary>インポート用台帳情報テーブル名</summary>
        public const string MACHINEINFOIMP = "MACHINEINFO_IMP";

        /// <summary>台帳ID</summary>
        public const string MACHINEINFOIMP_MCID = "MCID";

        /// <summary>元台帳ID</summary>
        public const string MACHINEINFOIMP_SRC_MCID = "SRC_MCID";

        /// <summary>元台帳更新日時</summary>
        public const string MACHINEINFOIMP_SRC_UPDATE_DATE = "SRC_UPDATE_DATE";
        #endregion

        #region SETTINGDATAINFO
        /// <summary>キッティング情報テーブル名</summary>
        public const string KITINFO = "SETTINGDATAINFO";

        /// <summary>キッティングID</summary>
        public const string KITINFO_KITID = "KIT_ID";

        /// <summary>キッティング名</summary>
        public const string KITINFO_KITNAME = "KIT_NAME";

        /// <summary>キッティング種別</summary>
        public const string KITINFO_TYPECODE = "KIT_TYPE_CODE";

        /// <summary>登録者名</summary>
        public const string KITINFO_REGISTUSER = "KIT_REGIST_USER";

        /// <summary>登録日</summary>
        public const string KITINFO_REGISTDAY = "KIT_REGIST_DAY";

        /// <summary>メッセージ設定フラグ</summary>
        public const string KITINFO_MSGFLG = "KIT_MESSAGE_FLG";

        /// <summary>メッセージ文字列</summary>
        public const string KITINFO_MSG = "KIT_MESSAGE_BODY";

        /// <summary>コメント</summary>
        public const string KITINFO_COMMENT = "KIT_COMMENT";

        /// <summary>キッティング配布解除メッセージ</summary>
        public const string KITINFO_ERASE = "KIT_ERASE";
        #endregion

        #region SETTINGDATAFILEINFO
        /// <summary>キッティングファイル情報テーブル名</summary>
        public const string KITFILEINFO = "SETTINGDATAFILEINFO";

        /// <summary>キッティングID</summary>
        public const string KITFILEINFO_KITID = "KIT_ID";

        /// <summary>キッティング種別</summary>
        public const string KITFILEINFO_TYPE = "KIT_TYPE";

        /// <summary>ファイル種類</summary>
        public const string KITFILEINFO_FILETYPE = "KIT_FILE_TYPE";

        /// <summary>ファイルパス</summary>
        public const string KITFILEINFO_FILEPATH = "KIT_FILE_PATH";

        /// <summary>登録者</summary>
        public const string KITFILEINFO_REGISTUSERID = "REGISTER";

        /// <summary>ファイル更新日時</summary>
        public const string KITFILEINFO_LASTUPDATE = "KIT_FILE_LASTUPDATETIME";
        
        /// <summary>キッティング配布解除メッセージ</summary>
        public const string KITFILEINFO_ERASE = "KIT_ERASE";
        #endregion

        #region SETTINGDATASTATUS
        /// <summary>キッティングステータステーブル名</summary>
        public const string KITSTATUS = "SETTINGDATASTATUS";

        /// <summary>台帳ID</summary>
        public const string KITSTATUS_MCID = "MCID";
        /// <summary>OSID</summary>
        public const string KITSTATUS_OSID = "OSID";
        
        /// <summary>キッティングID</summary>
        public const string KITSTATUS_KITID = "KIT_ID";

        /// <summary>登録日</summary>
        public const string KITSTATUS_REGISTDAY = "KIT_REGIST_DAY";
        
        /// <summary>登録者</summary>
        public const string KITSTATUS_REGISTUSER = "KIT_REGIST_USER";
        
        /// <summary>状態</summary>
        public const string KITSTATUS_STATUS = "KIT_STATUS";

        /// <summary>状態遷移日時</summary>
        public const string KITSTATUS_DATE = "KIT_DATE";
        #endregion

        #region SEC_RESULT_ITEM
        /// <summary>脆弱性診断結果項目テーブル名</summary>
        public const string SEC_RESULT_ITEM = "SEC_RESULT_ITEM";
        #endregion

        #region SEC_RESULT_ITEM_SUB
        /// <summary>脆弱性診断結果項目サブテーブル名</summary>
        public const string SEC_RESULT_ITEM_SUB = "SEC_RESULT_ITEM_SUB";
        #endregion

        #region SEC_RESULT_ITEM_HISTORY
        /// <summary>脆弱性診断結果項目履歴テーブル名</summary>
        public const string SEC_RESULT_ITEM_HISTORY = "SEC_RESULT_ITEM_HISTORY";
        #endregion

        #region SEC_RESULT_ITEM_SUB_HISTORY
        /// <summary>脆弱性診断結果項目サブ履歴テーブル名</summary>
        public const string SEC_RESULT_ITEM_SUB_HISTORY = "SEC_RESULT_ITEM_SUB_HISTORY";
        #endregion

        #region PERSETINFO
        /// <summary>ＰＣ運用設定情報テーブル名</summary>
        public const string PERSETINFO = "PERSETINFO";
        #endregion

    }
}
