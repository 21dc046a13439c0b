using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Xml;

using Melvato.Common;
using Melvato.Util;
using Melvato.Util.Security;


namespace Melvato.BzProduct.Common
{
    /// <summary>
    /// 運用ポリシー管理クラス（フィールド、定数、初期化、解放、ポリシーファイル作成）。
    /// 旧版 BzManagePolicyEx（ビルド対象外）から引き継いだ部分と、
    /// ポリシーID/バージョン別の辞書、USBリトライ情報などを保持します。
    /// </summary>
    public static partial class BzManagePolicy
    {
        // 読み書きロック
        private static ReaderWriterLock rwLockPolicy = new ReaderWriterLock();

        // カレント Xmlコンフィグファイル
        private static XmlConfigFile policyXml;
        //選択された条件かどうかのフラグ
        private static bool conditionFlag = false;

        /// <summary>
        /// Holds the LastWriteTimeUtc of each policy file as it was when last loaded, keyed by the
        /// full file path. comparePolicyXml compares a file's current write time against this entry
        /// to decide whether to reload. Entries are read under the reader lock and written under
        /// the writer lock of rwLockPolicy. No entry is ever removed, so a path that was loaded
        /// once keeps its timestamp even after Terminate closes the document.
        /// </summary>
        private static Dictionary<string, DateTime> policyUpdateTimeDic = new Dictionary<string, System.DateTime>();

        /// <summary>
        /// 運用ポリシーファイル
        /// </summary>
        public const string ManagePolicy_Text = "ManagePolicy.xml";

        /// <summary>
        /// 運用ポリシーファイル
        /// </summary>
        public const string ManagePolicy = "ManagePolicy.pdz";


        /// <summary>
        /// The JSON names are shown here as constants only. This class reads and writes only the
        /// XML and .pdz forms.
        /// </summary>
        public const string ManagePolicy_Json = "ManagePolicy.json";


        /// <summary>
        /// 配布Xmlファイル名： V1 -- ファイル名長さ+拡張子長さ(MAX32文字)
        /// </summary>
        public const string PLFILE_NAME_XML_V1 = "ManagePolicy.xml";

        /// <summary>
        /// 配布暗号化ファイル名： V1 -- ファイル名長さ+拡張子長さ(MAX32文字)
        /// </summary>
        public const string PLFILE_NAME_PDZ_V1 = "ManagePolicy.pdz";

        /// <summary>
        /// 配布JSONファイル名： V1 -- ファイル名長さ+拡張子長さ(MAX32文字)
        /// </summary>
        public const string PLFILE_NAME_JSON_V1 = "ManagePolicy.json";

        /// <summary>
        /// 配布Xmlファイル名： V2 -- ファイル名長さ+拡張子長さ(MAX32文字)
        /// </summary>
        public const string PLFILE_NAME_XML = "ManagePolicyEdit.xml";
        /// <summary>
        /// 配布暗号化ファイル名： V2 -- ファイル名長さ+拡張子長さ(MAX32文字)
        /// </summary>
        public const string PLFILE_NAME_PDZ = "ManagePolicyEdit.pdz";

        /// <summary>
        /// 配布JSONファイル名： V2 -- ファイル名長さ+拡張子長さ(MAX32文字)
        /// </summary>
        public const string PLFILE_NAME_JSON = "ManagePolicy_2.json";

        /// <summary>
        /// 配布mobileconfigファイル名： V2 -- ファイル名長さ+拡張子長さ(MAX32文字)
        /// </summary>
        public const string PLFILE_NAME_IOS = "mobileconfig";

        /// <summary>
        /// ポリシー編集用のフォルダ
        /// </summary>

        public const string PLFILE_EDITNAME = "ManagePolicyEdit";
        /// <summary>
        /// ポリシー分類のフォルダ
        /// </summary>

        public const string PLFILE_NAME = "ManagePolicy";

        /// <summary>
        /// 運用ポリシーファイル書庫：情報
        /// </summary>
        /// <remarks type="comment">
        ///  XPath記述
        /// </remarks>
        public const string ManagePolicyInfo = "/Info";

        /// <summary>
        /// 運用ポリシーファイル書庫：情報ID
        /// </summary>
        public const string ManagePolicyInfoID = "ID";

        /// <summary>
        /// 運用ポリシーファイル書庫：情報バージョン名
        /// </summary>
        public const string ManagePolicyInfoVersion = "Version";

        /// <summary>
        /// 運用ポリシーファイル書庫：情報名
        /// </summary>
        public const string ManagePolicyInfoName = "Name";

        /// <summary>
        /// 運用ポリシーファイル書庫：条件
        /// </summary>
        /// <remarks type="comment">
        ///  XPath記述
        /// </remarks>
        public const string ManagePolicyCondition = "/Condition";

        /// <summary>
        /// 運用ポリシーファイル書庫：項目
        /// </summary>
        /// <remarks type="comment">
        ///  XPath記述
        /// </remarks>
        public const string ManagePolicyItem = "/Item";

        /// <summary>
        /// 運用ポリシーファイル書庫：フラグ
        /// </summary>
        public const string ManagePolicyItemSerial = "Serial";
        public const string ManagePolicyItemVersion = "Version";
        public const string ManagePolicyItemName = "Name";
        public const string ManagePolicyItemValid = "Valid";
        public const string ManagePolicyItemAlert = "Alert";
        public const string ManagePolicyItemList = "List";
        public const string ManagePolicyItemValue = "Value";

        /// <summary>
        /// 運用ポリシーフォルダ：最新情報
        /// </summary>
        /// <remarks type="comment">
        ///  フォルダ名称。
        /// </remarks>
        public const string ManagePolicyNewestVersion = "LastUpdate";

        /// <summary>
        /// 要素「ManagePolicy」初期値
        /// </summary>
        public const string ELEM_MNGPL = "ManagePolicy";
        /// <summary>
        /// 要素「Info」初期値
        /// </summary>
        public const string ELEM_INFO = "Info";
        /// <summary>
        /// 要素「Condition」初期値
        /// </summary>
        public const string ELEM_COND = "Condition";
        /// <summary>
        /// 要素「Item」初期値
        /// </summary>
        public const string ELEM_ITEM = "Item";
        /// <summary>
        /// 属性値「ID」初期値
        /// </summary>
        public const string ATTR_ID = "ID";
        /// <summary>
        /// 属性値「Name」初期値
        /// </summary>
        public const string ATTR_NAME = "Name";

        /// <summary>
        /// These are fallback values for items. The int default is used when a value cannot be
        /// parsed as a number. The bool default is used when a value cannot be parsed as a bool.
        /// </summary>
        public const int ManagePolicyItemDefValueInt = 0;
        public const bool ManagePolicyItemDefValueBool = false;
        public const int ManagePolicyItemDefSerial = 1;
        public const bool ManagePolicyItemDefValid = true;
        public const int ManagePolicyItemDefAlert = 2;
        public const bool ManagePolicyItemDefList = false;

        #region JSONキー
        // 辞書リスト用
        // SE_PW_BIO_BiosExcModel = BIOS除外マザーリスト。キー名は固定値（引き継ぎ）。
        public const string MPDICNAMEBIOSEXCMODEL = "SE_PW_BIO_BiosExcModel";
        // SE_PW_HDD_HardDiskExcModel = ハードディスク除外ハードディスクモデルリスト。キー名は固定値（引き継ぎ）。
        public const string MPDICNAMEHARDDISKEXCMODEL = "SE_PW_HDD_HardDiskExcModel";
        // SE_PW_SCR_ExcModel = スクリーンセーバー除外パソコンリスト。キー名は固定値（引き継ぎ）。
        public const string MPDICNAMESCREENSAVEREXCMODEL = "SE_PW_SCR_ExcModel";
        // SE_OS_OSI_OSInfoDic = OS情報登録リスト。キー名は固定値（引き継ぎ）。
        public const string MPDICNAMEOSINFO = "SE_OS_OSI_OSInfoDic";
        // SE_OS_WSU_WsusIdsKnowledge = WSUSダウンロード対象ナレッジリスト キー名は固定値（引き継ぎ）。
        public const string MPDICNAMEWSUSIDSKNOWLEDGE = "SE_OS_WSU_WsusIdsKnowledge";
        // SE_OS_WSU_WsusExcKnowledge =WSUSダウンロード除外ナレッジリスト キー名は固定値（引き継ぎ）。
        public const string MPDICNAMEWSUSEXCKNOWLEDGE = "SE_OS_WSU_WsusExcKnowledge";
        // SE_OS_WSU_WsusExcCategory = WSUSダウンロード除外カテゴリリスト キー名は固定値（引き継ぎ）。
        public const string MPDICNAMEWSUSEXCCATEGORY = "SE_OS_WSU_WsusExcCategory";
        // SE_SW_REQ_RequiredApplicationList = 必須アプリケーションリスト キー名は固定値（引き継ぎ）。
        public const string MPDICNAMEREQUIREDAPPLICATION = "SE_SW_REQ_RequiredApplicationList";
        // SE_SW_PRO_ProhibitApplicationList =禁止アプリケーションリスト キー名は固定値（引き継ぎ）。
        public const string MPDICNAMEPROHIBITAPPLICATION = "SE_SW_PRO_ProhibitApplicationList";
        // SE_SW_ADF_AdobeFlashPlayerDic = Adobe_Flash_Player辞書リスト キー名は固定値（引き継ぎ）。
        public const string MPDICNAMEADOBEFLASHPLAYER = "SE_SW_ADF_AdobeFlashPlayerDic";
        // SE_SW_ADR_AdobeReaderDic = Adobe_Reader情報登録リスト キー名は固定値（引き継ぎ）。
        public const string MPDICNAMEADOBEREADER = "SE_SW_ADR_AdobeReaderDic";
        // SE_SW_JAV_JavaRuntimePluginDic = Java_Runtime_Plugin情報登録リスト キー名は固定値（引き継ぎ）。
        public const string MPDICNAMEJAVARUNTIMEPLUGIN = "SE_SW_JAV_JavaRuntimePluginDic";
        // SE_SW_ADA_AdobeAcrobatDic = Adobe_Acrobat情報リスト キー名は固定値（引き継ぎ）。
        public const string MPDICNAMEADOBEACROBAT = "SE_SW_ADA_AdobeAcrobatDic";
        // SE_SW_REP_RealPlayerDic = RealPlayer情報リスト キー名は固定値（引き継ぎ）。
        public const string MPDICNAMEREALPLAYER = "SE_SW_REP_RealPlayerDic";
        // SE_SW_BEC_BeckyDic = Becky_Internet_Mail情報登録リスト キー名は固定値（引き継ぎ）。
        public const string MPDICNAMEBECKY = "SE_SW_BEC_BeckyDic";
        // SE_SW_OXP_OfficeXPList =Microsoft_Office情報登録リスト キー名は固定値（引き継ぎ）。
        public const string MPDICNAMEOFFICEXPLIST = "SE_SW_OXP_OfficeXPList";
        // SE_SW_FOM_FOMCList Forefront_Client_Security情報登録リスト キー名は固定値（引き継ぎ）。
        public const string MPDICNAMEFOMCPLIST = "SE_SW_FOM_FOMCList";
        // SE_SW_WEB_IE_IEInfoDic = Internet_Explorer情報登録リスト キー名は固定値（引き継ぎ）。
        public const string MPDICNAMEIEINFO = "SE_SW_WEB_IE_IEInfoDic";
        // SE_SW_WEB_FF_FirefoxInfoDic Firefox情報登録リスト キー名は固定値（引き継ぎ）。
        public const string MPDICNAMEFIREFOXINFO = "SE_SW_WEB_FF_FirefoxInfoDic";
        // SE_AV_ANT_AntiVirusInfoDic = ウイルス対策ソフト情報登録リスト キー名は固定値（引き継ぎ）。
        public const string MPDICNAMEANTIVIRUSINFO = "SE_AV_ANT_AntiVirusInfoDic";
        // SE_SW_MAI_MailInfoDic メールソフト情報登録リスト キー名は固定値（引き継ぎ）。
        public const string MPDICNAMEMAILINFO = "SE_SW_MAI_MailInfoDic";
        // SE_PW_HDD_NoteChassisTypeDic ノート型筐体情報登録リスト キー名は固定値（引き継ぎ）。
        public const string MPDICNAMENOTECHASSISTYPE = "SE_PW_HDD_NoteChassisTypeDic";
        // SE_OS_WSU_WsusAgentDic WSUSエージェント情報登録リスト キー名は固定値（引き継ぎ）。
        public const string MPDICNAMEWSUSAGENT = "SE_OS_WSU_WsusAgentDic";
        // SE_EN_ENC_HddModelList ハードディスク暗号化情報登録リスト キー名は固定値（引き継ぎ）。
        public const string MPDICNAMEENCHDDMODEL = "SE_EN_ENC_HddModelList";
        // SE_EN_ENC_ExcHddModelList = ハードディスク暗号化の対象外情報登録リスト キー名は固定値（引き継ぎ）。
        public const string MPDICNAMEENCEXCHDDMODEL = "SE_EN_ENC_ExcHddModelList";
        // SE_HD_HAD_WhiteListHardware ハードウェア/ドライバー情報リスト キー名は固定値（引き継ぎ）。
        public const string MPDICNAMEWHITELISTHARDWARE = "SE_HD_HAD_WhiteListHardware";
        // EC_PS_PSP_PowerSavingPolicyList ※電源設定ポリシー リスト キー名は固定値（引き継ぎ）。
        public const string MPDICNAMEPOWERSAVINGPOLICYLIST = "EC_PS_PSP_PowerSavingPolicyList";
        // EC_PS_PCP_PowerConsumptionPolicyList ※消費電力集計情報 リスト キー名は固定値（引き継ぎ）。
        public const string MPDICNAMEPOWERCONSUMPTIONPOLICYLIST = "EC_PS_PCP_PowerConsumptionPolicyList";


        // Android辞書リスト用(MarshMallow)
        // （MarshMallow）Android バージョン情報
        public const string MPDICNAME_ANDROID_OSINFO = "MP_security_OSInfoDic";
        // （MarshMallow）Android ウイルス対策ソフト
        public const string MPDICNAME_ANDROID_ANTIVIRUSINFO = "MP_security_AntiVirusInfoDic";
        // （MarshMallow）Adobe Flash
        public const string MPDICNAME_ANDROID_ADOBEFLASHPLAYER = "MP_security_AdobeFlashPlayerDic";
        // （MarshMallow）Adobe Reader
        public const string MPDICNAME_ANDROID_ADOBEREADER = "MP_security_AdobeReaderDic";
        // （MarshMallow）必須アプリケーションリスト
        public const string MPDICNAME_ANDROID_REQUIREDAPPLICATION = "MP_security_RequiredApplicationDic";
        // （MarshMallow）禁止アプリケーションリスト
        public const string MPDICNAME_ANDROID_PROHIBITAPPLICATION = "MP_security_ProhibitApplicationDic";
        // （MarshMallow）スキャン対象フォルダ
        public const string MPDICNAME_PROHIBITAPPSCANFOLDER = "SE_SW_PRO_ScanFolder";
        // Android辞書リスト用(Galaxy)
        // （Galaxy）電話発信抑止リスト
        public const string MPDICNAME_ANDROID_TELNUMBER = "MP.operation.tel.number";

        // （Galaxy）アクセスポイントリスト
        public const string MPDICNAME_ANDROID_ACCESSPOINTLIST = "MP.operation.wifi_connect.ssid";
        // （Galaxy）アプリケーションブラックリスト
        public const string MPDICNAME_ANDROID_PACKAGE_NAME = "MP.operation.apl.package_name";
        // Launcher辞書リスト用

        /// <summary>
        /// ランチャー実施リスト
        /// </summary>
        public const string MPDICNAME_LAUNCHER_LIST = "SE_CM_SEC_LauncherList";

        /// <summary>
        /// ランチャー実施リスト（チェック後に動作）
        /// </summary>
        public const string MPDICNAME_LAUNCHER_CHECK_AFTER_LIST = "SE_CM_SEC_LauncherCheckAfterList";

        /// <summary>
        /// DTK：ログオン禁止ユーザーリスト
        /// </summary>
        public const string MPDICNAME_DTK_FORBIDDENLOGONUSERGROUP = "DTK_iForbiddenLogonUserGroupNum";

        /// <summary>
        /// DTK：キャプチャ条件リスト
        /// </summary>
        public const string MPDICNAME_DTK_CAPTURECOND = "DTK_dwCaptureCondNum";

        /// <summary>
        /// DTK：監視対象プロセスリスト
        /// </summary>
        public const string MPDICNAME_DTK_PROCESS = "DTK_iProcessNum";

        /// <summary>
        /// DTK：USBデバイスリストV14
        /// </summary>
        public const string MPDICNAME_DTK_USBDEVICE = "DTK_iUSBDeviceNumV14";

        /// <summary>
        /// DTK：証跡ログ取得フィルタリスト
        /// </summary>
        public const string MPDICNAME_DTK_WINLOGFILTER = "DTK_dwWinLogFilterNum";

        /// <summary>
        /// DTK：Mailドメインリスト
        /// </summary>
        public const string MPDICNAME_DTK_MAILDOMAIN = "DTK_iMailDomainNum";

        /// <summary>
        /// 資産管理拡張情報
        /// </summary>
        public const string MPDICNAMEASSETINFOEXDATALIST = "PC_AC_ACP_DoExtendItem";
        #endregion JSONキー

        /// <summary>
        /// 共有ドライブポリシーID
        /// </summary>
        public const int COMMON_POLICY_ID = 801;

        /// <summary>
        /// ポリシーID・バージョン別のポリシーデータ（キーは GeneratepolicyXmlDicKey）。
        /// エージェント以外で policyId が 0 でない場合に Initialize が登録し、GetTargetPolicy が参照する。
        /// </summary>
        private static Dictionary<string, XmlConfigFile> policyXmlDic = new Dictionary<string, XmlConfigFile>();

        /// <summary>
        /// policyXmlDic の各ポリシーデータに対応する読み書きロック（キーは policyXmlDic と同じ）
        /// </summary>
        private static Dictionary<string, ReaderWriterLock> rwLockPolicyDic = new Dictionary<string, ReaderWriterLock>();

        /// <summary>
        /// policyXmlDic と rwLockPolicyDic そのものを守るロック
        /// </summary>
        private static ReaderWriterLock rwLockPolicyDicLockObj = new ReaderWriterLock();

        /// <summary>
        /// Terminate が終了時に削除する一時ファイルのパス
        /// </summary>
        private static string xmlPath = string.Empty;

        /// <summary>
        /// キー名組み立て用の作業バッファ（CreateKeyName）
        /// </summary>
        private static StringBuilder sbWork = new StringBuilder();

        /// <summary>
        /// USBデバイス情報取得のリトライ回数（getDtkUsbRetryInfo が設定）
        /// </summary>
        private static int dtkUsbRetryCount = DEFAULT_DTK_USB_RETRY_COUNT;

        /// <summary>
        /// USBデバイス情報取得のリトライ間隔（秒）
        /// </summary>
        private static int dtkUsbRetryTime = 1;

        /// <summary>
        /// 運用ポリシーファイル（編集用、平文、ハッシュ算出対象）
        /// </summary>
        public const string PLFILE_NAME_PDX = "ManagePolicyEdit.pdx";
        /// <summary>
        /// 運用ポリシーファイル（編集用）のハッシュファイル
        /// </summary>
        public const string PLFILE_NAME_PDXHASH = "ManagePolicyEdit.pdx.check";
        /// <summary>
        /// 運用ポリシーファイル（平文、ハッシュ算出対象）(Version1.0.0.0)
        /// </summary>
        public const string PLFILE_NAME_PDX_V1 = "ManagePolicy.pdx";
        /// <summary>
        /// 運用ポリシーファイルのハッシュファイル(Version1.0.0.0)
        /// </summary>
        public const string PLFILE_NAME_PDXHASH_V1 = "ManagePolicy.pdx.check";
        /// <summary>
        /// 運用ポリシーファイル（gzip圧縮）(Version1.0.0.0)
        /// </summary>
        public const string PLFILE_NAME_GZ_V1 = "ManagePolicy.gz";
        /// <summary>
        /// 運用ポリシーファイル（gzip圧縮後に暗号化）(Version1.0.0.0)
        /// </summary>
        public const string PLFILE_NAME_GZPDZ_V1 = "ManagePolicy.gzpdz";

        /// <summary>
        /// USBデバイス情報取得リトライ回数の既定値
        /// </summary>
        public const int DEFAULT_DTK_USB_RETRY_COUNT = 3;
        /// <summary>
        /// USBデバイス一覧の作業配列で iUSBNum3V14 を置く列
        /// </summary>
        public const int UNIVERSALDIAGNOSIS_INDEX_TO = 10;

        /// <summary>辞書リスト名：ウイルス検知除外</summary>
        public const string MPDICNAMEDETECTVIRUSEXCEPTION = "SE_AV_ANT_DetectVirusExceptionList";
        /// <summary>辞書リスト名：暗号化診断</summary>
        public const string MPDICNAMEENCDIAGNOSIS = "SE_EN_ENC_DiagnosisList";
        /// <summary>辞書リスト名：セキュリティチェック時刻</summary>
        public const string MPDICNAME_SECCHECKTIME_LIST = "SE_CM_SEC_CheckTimeList";
        /// <summary>辞書リスト名：ファイル操作ログ 対象プロセスグループ</summary>
        public const string MPDICNAME_DTK_FILEOPE_IPROCESSGROUP = "DTK_FileOpe_iProcessGroupNum";
        /// <summary>辞書リスト名：ファイル操作ログ 対象拡張子グループ</summary>
        public const string MPDICNAME_DTK_FILEOPE_IEXTGROUP = "DTK_FileOpe_iExtGroupNum";
        /// <summary>辞書リスト名：ファイル操作ログ 除外フォルダグループ</summary>
        public const string MPDICNAME_DTK_FILEOPE_IEXCLUDEFOLDERGROUP = "DTK_FileOpe_iExcludeFolderGroupNum";
        /// <summary>辞書リスト名：Webアプリケーションログ</summary>
        public const string MPDICNAME_DTK_WEBAPPLICATIONLOG = "DTK_iWebApplicationLogNum";
        /// <summary>辞書リスト名：Wi-Fi接続</summary>
        public const string MPDICNAME_DTK_WIFICONNECT = "DTK_iWiFiConnectNum";
        /// <summary>辞書リスト名：PCカード（USB）デバイス</summary>
        public const string MPDICNAME_PCCARD_USBDEVICE = "DTK_iPCCardDeviceNum";
        /// <summary>辞書リスト名：検知USBホワイトリスト</summary>
        public const string MPDICNAME_DETECTUSB_WHITELIST = "SE_HD_HAD_WhiteListUsbList";
        /// <summary>辞書リスト名：ユニバーサル診断（{0}は診断番号）</summary>
        public const string MPDICNAME_UNIVERSALDIAGNOSIS = "SE_UD_SUD_UniversalDiagnosisList{0}";
        /// <summary>辞書リスト名：Webプロキシポリシー</summary>
        public const string MPDICNAME_WEBPROXYPOLICYLIST = "SE_SW_WEB_ProxyPolicyList";


        /// <summary>
        /// コンフィグファイルを読み込み済みかどうか
        /// </summary>
        /// <returns></returns>
        static bool IsLoadedPolicyFile()
        {
            // "Loaded" means only that the config object exists, not that a file was read into it.
            // Initialize creates the object before it checks whether any file exists.
            return policyXml != null;
        }

        /// <summary>
        /// コンフィグファイルを読めるかどうかを判定
        /// </summary>
        static void CheckCanReadFile()
        {
            // Every read that goes through the helper methods runs this check, so reading before
            // Initialize raises AbnormalEndException with code 51. The helper methods catch it and
            // return null.
            if (!IsLoadedPolicyFile())
            {
                throw new Melvato.Common.AbnormalEndException(51, NcMessage.GetMessage("PLC-9007"));
            }
        }

        /// <summary>
        /// 不足しているプレフィックスを付加します。
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        static string CheckPrefixString(string key)
        {
            // Makes every XPath absolute under the root element. For example, "/Info" becomes
            // "/ManagePolicy/Info", while "/ManagePolicy/Info" is returned unchanged.
            if (key.StartsWith("/ManagePolicy"))
            {
                return key;
            }
            else
            {
                return "/ManagePolicy" + key;
            }
        }

        /// <summary>
        /// 不足しているプレフィックスを付加します。
        /// </summary>
        /// <param name="key"></param>
        /// <param name="flgC"></param>
        /// <returns></returns>
        static string CheckXPath(string key, bool flgC)
        {
            // In edit mode the items live under a Condition element, as
            // CreateManagePolicyFile_Default writes them. For example, "/Item" becomes
            // "/Condition/Item", and CheckPrefixString then makes it
            // "/ManagePolicy/Condition/Item". In normal mode the path is returned unchanged and
            // resolves to "/ManagePolicy/Item".
            if (flgC)
            {
                if (key.StartsWith(BzManagePolicy.ManagePolicyCondition))
                {
                    return key;
                }
                else
                {
                    return BzManagePolicy.ManagePolicyCondition + key;
                }
            }
            else
            {
                return key;
            }
        }


        /// <summary>
        /// 運用ポリシー情報を初期化。
        /// </summary>
        /// <param name="path">ファイルパス</param>
        /// <param name="bReUse">ファイル読み込み済みの際に再度実施するかどうか。エージェントの場合はこれを参照しないで再実施する。その他の場合はこちらを参照し、読み込み済みであれば例外を返して終了する。</param>
        /// <returns>true：成功／false：失敗</returns>
        public static bool Initialize(string path, bool bReUse, string filename)
        {
            MethodBase method = MethodBase.GetCurrentMethod();
            string xmlFileName = null;
            try
            {
                // ファイル名：暗号化ファイル優先
                xmlFileName = FileUtil.JoinPathName(path, filename + ".pdz");
                if (!FileUtil.ExistFile(xmlFileName))
                {
                    xmlFileName = FileUtil.JoinPathName(path, filename + ".xml");
                }

                // The config object is created before the path is validated. After any call to
                // this method, including a failing one, IsLoadedPolicyFile reports true.
                if (policyXml == null)
                {
                    policyXml = new XmlConfigFile();
                }

                if (StringUtil.IsNull(path))
                {
                    NcLogger.Error(MethodBase.GetCurrentMethod(), "引数のpathが指定がされていないため、初期化に失敗しました。");
                    return false;
                }

                string filepathX = FileUtil.JoinPathName(path, filename + ".pdx");
                string filepath = FileUtil.JoinPathName(path, filename + ".pdz");
                string filepathd = FileUtil.JoinPathName(path, filename + ".xml");
                NcLogger.Debug(MethodBase.GetCurrentMethod(), string.Format("初期化するポリシーファイル名:{0}", filepath));

                // The lookup order is .pdx, then .pdz, then .xml, and the first file found wins. A
                // .pdx file is read as plain XML (pdz=false). Only .pdz goes through decryption.
                if (FileUtil.ExistFile(filepathX))
                {
                    comparePolicyXml(filepathX, false);
                }
                else if (FileUtil.ExistFile(filepath))
                {
                    comparePolicyXml(filepath, true);
                }
                else if (FileUtil.ExistFile(filepathd))
                {
                    comparePolicyXml(filepathd, false);
                }
                else if (NcManager.IsRunAgentComponent && bReUse && policyXml != null)
                {
                    return true;
                }
                else
                {
                    NcLogger.Error(MethodBase.GetCurrentMethod(), "ポリシーファイル「{0}」が存在しないため、初期化に失敗しました。", xmlFileName);
                    return false;
                }
                // The return value of comparePolicyXml is not checked. This method returns true
                // even when that call fails on a lock timeout.
                return true;
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                return false;
            }
        }



        /// <summary>
        /// Loads a policy file into policyXml only when it has changed since the last load. The
        /// check runs in two phases so readers are not blocked by the file-system call. First a
        /// snapshot of the stored timestamp is taken under the reader lock. The writer lock is
        /// taken only when the file is new or newer. Returns false when either lock cannot be taken
        /// within 60 seconds, and false on any other exception. A failed load leaves the dictionary
        /// entry unchanged, so the next call tries again.
        /// </summary>
        public static bool comparePolicyXml(string policyFilename, bool pdz)
        {
            MethodBase method = MethodBase.GetCurrentMethod();

            try
            {
                DateTime? policyUpdateTime = null;
                DateTime? policyUpdateTimeSnapshot = null;
                FileInfo policyFileInfo = null;

                // XMLファイルの情報が保持されているかどうか
                try
                {
                    rwLockPolicy.AcquireReaderLock(60000);

                    if (policyUpdateTimeDic.ContainsKey(policyFilename))
                    {
                        policyUpdateTime = new DateTime(policyUpdateTimeDic[policyFilename].Ticks);
                        policyUpdateTimeSnapshot = new DateTime(policyUpdateTimeDic[policyFilename].Ticks); ;
                    }
                }
                catch (ApplicationException)
                {
                    return false;
                }
                finally
                {
                    if (rwLockPolicy.IsReaderLockHeld)
                    {
                        rwLockPolicy.ReleaseReaderLock();
                    }
                }

                // 判別のためにファイルの情報を取得する
                policyFileInfo = new FileInfo(policyFilename);

                if (policyUpdateTime != null)
                {
                    NcLogger.Debug(MethodBase.GetCurrentMethod(), "ファイルの更新日付={0}, 読み込んでいるファイルの更新日付={1}", policyFileInfo.LastWriteTimeUtc.ToString("yyyy/MM/dd HH:mm:ss"), policyUpdateTime.Value.ToString("yyyy/MM/dd HH:mm:ss"));

                    // The file is reused only when it is not newer than the recorded load time.
                    // For example, if the file was recorded at 10:00:00 UTC and still shows
                    // 10:00:00, the loaded data is kept. If it shows 10:00:05, the file is loaded
                    // again.
                    if (policyFileInfo.LastWriteTimeUtc.CompareTo(policyUpdateTime) <= 0)
                    {
                        NcLogger.Trace(MethodBase.GetCurrentMethod(), "Load Policy: {0}は変更されていないので読み込んでいる情報を利用します。", policyFilename);
                        return true;
                    }

                    NcLogger.Trace(MethodBase.GetCurrentMethod(), "Load Policy: {0}は変更されているので再読み込みを実施します。", policyFilename);
                }

                // XMLファイル読み込み(排他制御：マルチスレッドアクセス対策)
                try
                {
                    rwLockPolicy.AcquireWriterLock(60000);

                    if (policyUpdateTimeDic.ContainsKey(policyFilename))
                    {
                        policyUpdateTime = new DateTime(policyUpdateTimeDic[policyFilename].Ticks);
                    }

                    // Another thread stored a newer timestamp for the same file between our two
                    // lock phases, so that thread has already reloaded it. Returning here avoids
                    // loading it a second time. With no earlier entry the snapshot is null, and a
                    // first load always proceeds.
                    if (policyUpdateTimeSnapshot != null && policyUpdateTimeSnapshot != policyUpdateTime)
                    {
                        return true;
                    }

                    // Clearing before the reload keeps items from the previous file from mixing
                    // with the new one, because lookups run against everything the config object
                    // holds.
                    policyXml.Close(); //念の為に一旦クローズ

                    // policyFilenameでXML読み込み
                    if (pdz)
                    {
                        // A .pdz file is decrypted to a stream and read from memory, so no
                        // decrypted copy is written to disk here. The stream is disposed once
                        // AddXmlFile has returned.
                        using (Stream fStream = NcCoding.DecryptOfFile(policyFilename))
                        {
                            policyXml.AddXmlFile(policyFilename, fStream);
                            NcLogger.Information(method, "Load Policy: {0}", policyFilename);
                        }
                    }
                    else
                    {
                        // A plain file replaces the whole config object when the object already
                        // holds any file. After this reload only the single file just read is
                        // present.
                        if ((policyXml.GetXmlFileList()).Count > 0)
                        {
                            policyXml.Close(); //念の為に一旦クローズ
                            policyXml = new XmlConfigFile();
                        }

                        policyXml.AddXmlFile(policyFilename);

                        NcLogger.Information(method, "Load Policy: {0}", policyFilename);
                    }

                    if (!policyUpdateTimeDic.ContainsKey(policyFilename))
                    {
                        // The timestamp is stored only after AddXmlFile has returned. If loading
                        // throws, no timestamp is recorded, and the next call treats the file as
                        // not yet loaded.
                        policyUpdateTimeDic.Add(policyFilename, policyFileInfo.LastWriteTimeUtc);
                    }
                    else
                    {
                        policyUpdateTimeDic[policyFilename] = policyFileInfo.LastWriteTimeUtc;
                    }
                }
                catch (ApplicationException)
                {
                    return false;
                }
                finally
                {
                    if (rwLockPolicy.IsWriterLockHeld)
                    {
                        rwLockPolicy.ReleaseWriterLock();
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                return false;
            }
        }

        public static bool Initialize(string path, bool bReUse)
        {

            conditionFlag = false;
            // The file name is fixed to "ManagePolicy" and reuse is always passed as false.
            // conditionFlag is cleared so that reads go to the Item root.
            return Initialize(path, false, PLFILE_NAME);
        }

        public static bool Initialize(string path)
        {
            return Initialize(path, false);
        }


        public static bool Initialize(long policyId, string version)
        {
            return Initialize(policyId, version, false);
        }


        public static bool Initialize(long policyId, string version, bool flg)
        {
            if (flg)
            {
                conditionFlag = true;
                return Initialize(policyId, version, NcComponent.ManagementConsole);
            }
            else
            {
                conditionFlag = false;
                return Initialize(policyId, version, NcComponent.LoccalFile);
            }
        }
        /// <summary>
        /// 運用ポリシー情報を初期化
        /// <para>デフォルトのカレントファイルパスを使用</para>
        /// </summary>
        /// <param name="version"></param>
        /// <param name="ncc"></param>
        /// <returns></returns>
        public static bool Initialize(long policyId, string version, Melvato.Common.NcComponent ncc)
        {
            string path = string.Empty;

            // パス取得
            path = returnFilePath(policyId.ToString(), version, ncc);
            // The management console edits the ManagePolicyEdit file, whose items are under
            // Condition. Every other component reads the ManagePolicy file, whose items are under
            // Item. conditionFlag is set to match, so later lookups use the right root.
            if (ncc==NcComponent.ManagementConsole)
            {
                conditionFlag = true;
                return Initialize(path, false, PLFILE_EDITNAME) && RegisterPolicyXmlDic(policyId, version, path, PLFILE_EDITNAME);
            }
            else
            {
                conditionFlag=false;
                return Initialize(path, false, PLFILE_NAME) && RegisterPolicyXmlDic(policyId, version, path, PLFILE_NAME);
                
            }
        }

        /// <summary>
        /// 運用ポリシー情報を初期化
        /// <para>デフォルトのカレントファイルパスを使用</para>
        /// </summary>
        /// <param name="bReUse">運用ポリシー初期化済かを再初期化にするか</param>
        /// <returns></returns>
        /// <param name="policyId"></param>
        /// <param name="version"></param>
        /// <param name="ncc"></param>
        /// <param name="bReUse"></param>
        /// <returns></returns>
        public static bool Initialize(long policyId, string version, Melvato.Common.NcComponent ncc, bool bReUse)
        {
            string path = string.Empty;

            // パス取得
            path = returnFilePath(policyId.ToString(), version, ncc);

            if (ncc == NcComponent.ManagementConsole)
            {
                conditionFlag = true;
                return Initialize(path, bReUse, PLFILE_EDITNAME) && RegisterPolicyXmlDic(policyId, version, path, PLFILE_EDITNAME);
            }
            else
            {
                conditionFlag = false;
                return Initialize(path, bReUse, PLFILE_NAME) && RegisterPolicyXmlDic(policyId, version, path, PLFILE_NAME);

            }
        }

        public static bool Initialize(long policyId)
        {
            return Initialize(policyId, false);
        }


        public static bool Initialize(long policyId, PolicyEdit editFlg)
        {
            if (editFlg == PolicyEdit.Normal)
            {
                conditionFlag = false;
            }
            else
            {
                conditionFlag = true;
            }
            // The component check decides which overload runs. That overload sets conditionFlag
            // again from the component, so the value set from editFlg above does not outlive this
            // call.
            if (NcManager.IsRunAgentComponent)
            {
                return Initialize(policyId, Melvato.Common.NcComponent.EasyAgent);
            }
            if (NcManager.IsRunConsoleComponent)
            {
                return Initialize(policyId, Melvato.Common.NcComponent.ManagementConsole);
            }
            return Initialize(policyId, Melvato.Common.NcComponent.LoccalFile);
        }


        public static bool Initialize(long policyId, bool flg)
        {
            if (flg)
            {
                conditionFlag = true;
                return Initialize(policyId, Melvato.Common.NcComponent.ManagementConsole);
            }
            else
            {
                conditionFlag = false;
                return Initialize(policyId, Melvato.Common.NcComponent.LoccalFile);
            }
        }

        /// <summary>
        /// 運用ポリシー情報を初期化
        /// <para>デフォルトのカレントファイルパスを使用</para>
        /// </summary>
        /// <param name="policyId"></param>
        /// <returns></returns>
        public static bool Initialize(long policyId, Melvato.Common.NcComponent ncc, bool bReUse)
        {
            string path = string.Empty;

            // パス取得
            path = returnFilePath(policyId.ToString(), ncc);
            if (ncc == NcComponent.ManagementConsole)
            {
                conditionFlag = true;
                return Initialize(path, bReUse, PLFILE_EDITNAME);
            }
            else
            {
                conditionFlag = false;
                return Initialize(path, bReUse, PLFILE_NAME);

            }

        }

        /// <summary>
        /// 運用ポリシー情報を初期化
        /// <para>デフォルトのカレントファイルパスを使用</para>
        /// </summary>
        /// <param name="policyId"></param>
        /// <param name="ncc"></param>
        /// <returns></returns>
        public static bool Initialize(long policyId, Melvato.Common.NcComponent ncc)
        {
            return Initialize(policyId, ncc, false);
        }

        /// <summary>
        /// 運用ポリシー情報を初期化
        /// </summary>
        /// <param name="policyId"></param>
        /// <param name="ncc"></param>
        /// <param name="bReUse">運用ポリシー初期化済かを再初期化にするか</param>
        /// <returns></returns>
        public static bool Initialize(long policyId, Melvato.Common.NcComponent ncc, bool bReUse, bool both)
        {
            string path = string.Empty;

            try
            {
                // パス取得
                string polpath = returnFilePath(policyId.ToString(), ncc);

                // The dictionary policy is initialized before the operation policy. If it throws,
                // the operation policy is not loaded and false is returned.
                if (both)
                {
                    BzManagePolicyDic.Initialize(ncc, bReUse);
                }

                // 「ManagePolicy.xml|pdz」で初期化されている場合は初期化しない
                return Initialize(polpath, bReUse);
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                NcLogger.Error(MethodBase.GetCurrentMethod(), "ポリシー情報の初期化に失敗しました。（詳細:{0}", ex.Message);
                return false;
            }
        }

        /// <summary>
        /// 運用ポリシー情報を初期化
        /// </summary>
        /// <param name="policyId"></param>
        /// <param name="ncc"></param>
        /// <param name="bReUse">運用ポリシー初期化済かを再初期化にするか</param>
        /// <returns></returns>
        public static bool Initialize(long policyId, string version, Melvato.Common.NcComponent ncc, bool bReUse, bool both)
        {
            string path = string.Empty;

            try
            {
                // パス取得
                string polpath = returnFilePath(policyId.ToString(), ncc);

                if (both)
                {
                    BzManagePolicyDic.Initialize(ncc, bReUse);
                }

                // 「ManagePolicy.xml|pdz」で初期化されている場合は初期化しない
                return Initialize(policyId, version, ncc, bReUse);
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                NcLogger.Error(MethodBase.GetCurrentMethod(), "ポリシー情報の初期化に失敗しました。（詳細:{0}", ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Only closes the in-memory document. Nothing is written back, and the stored timestamps
        /// are kept.
        /// </summary>
        public static bool Terminate()
        {
            try
            {
                if (policyXml != null)
                {
                    policyXml.Close();
                }
                return true;
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                NcLogger.Error(MethodBase.GetCurrentMethod(), "ポリシー情報の開放に失敗しました。（詳細:{0}", ex.Message);
                return false;
            }
        }
        /// <summary>
        /// 運用ポリシー情報を開放。
        /// </summary>
        /// <param name="path">ファイルパス</param>
        /// <returns>true：成功／false：失敗</returns>
        /// <remarks type="note">
        ///  責務となる処理はユーザーが実施する必要がある。
        /// </remarks>
        public static bool Terminate(string path, string filename)
        {
            MethodBase method = MethodBase.GetCurrentMethod();
            try
            {
                NcLogger.Trace(MethodBase.GetCurrentMethod(), "運用ポリシー解放処理を開始します。");
                if (policyXml == null)
                {
                    return true;
                }

                if ((policyXml.GetXmlFileList()).Count == 0)
                {
                    NcLogger.Trace(MethodBase.GetCurrentMethod(), "既に解放されているため処理を終了します。");
                    return true;
                }

                if (StringUtil.IsNull(path))
                {
                    NcLogger.Error(MethodBase.GetCurrentMethod(), "引数のpathが指定がされていないため、初期化に失敗しました。");
                    return false;
                }
                string xmlFileName = FileUtil.JoinPathName(path, filename + ".pdz");
                string orgFileName = FileUtil.JoinPathName(path, filename + ".xml");

                if (FileUtil.ExistFile(xmlFileName))
                {
                    // 暗号化ファイルが存在する
                    NcLogger.Debug(MethodBase.GetCurrentMethod(), "暗号化されたファイルが存在します");

                    // メモリ上に保有しているXMLファイルの情報を書いてpdzを更新する
                    policyXml.SaveSettings(xmlFileName);

                    if (FileUtil.ExistFile(orgFileName))
                    {
                        NcLogger.Debug(MethodBase.GetCurrentMethod(), "XMLファイルが存在します");

                        // XMLファイルが存在する場合は暗号化して復旧用に退避しておく
                        orgFileName = FileUtil.JoinPathName(path, filename + "_itpolicynavi.pdz");
                        if (FileUtil.ExistFile(orgFileName))
                        {
                            // 既存の退避ファイルは削除する
                            FileUtil.DeleteFile(orgFileName);
                        }
                        // 一旦退避
                        File.Move(Path.ChangeExtension(xmlFileName, ".xml"), orgFileName);
                    }

                    // 暗号化して書き込み
                    string plaintext = Path.ChangeExtension(xmlFileName, ".xml");

                    File.Move(xmlFileName, plaintext);
                    orgFileName = plaintext;

                    if (FileUtil.ExistFile(orgFileName))
                    {
                        NcCoding.EncryptOfFile(orgFileName, xmlFileName);

                        // The plain copy is kept only in system debug mode. In every other mode
                        // only the encrypted file is left on disk.
                        if (!NcManager.IsSystemDebugMode)
                        {
                            FileUtil.DeleteFile(orgFileName);
                        }
                    }
                    else
                    {
                        NcLogger.Error(MethodBase.GetCurrentMethod(), NcMessage.GetMessage("PLC-1410", xmlFileName));
                        return false;
                    }
                }
                else
                {
                    // pdzファイルが存在しない
                    NcLogger.Debug(MethodBase.GetCurrentMethod(), "暗号化されたファイルが存在しません。");

                    // 通常のXMLファイル名で作る
                    xmlFileName = FileUtil.JoinPathName(path, filename + ".xml");

                    // Without a .pdz file, the plain .xml is overwritten in place. It must already
                    // exist; a new file is never created here.
                    if (FileUtil.ExistFile(xmlFileName))
                    {
                        // メモリ上に保有しているXMLファイルの情報を書いて直接ファイルを書き換える
                        policyXml.SaveSettings(xmlFileName);
                    }
                    else
                    {
                        NcLogger.Error(MethodBase.GetCurrentMethod(), "[解放]ポリシー情報の書き換えに失敗しました。ファイル「{0}」", xmlFileName);
                        return false;
                    }
                }

                if (policyXml != null)
                {
                    policyXml.ReleaseXmlFile(xmlFileName);
                    policyXml.Close();
                }
                else
                {
                    return true;
                }
                return true;
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                NcLogger.Error(MethodBase.GetCurrentMethod(), "ポリシー情報の開放に失敗しました。（詳細:{0}", ex.Message);
                return false;
            }
        }

        /// <summary>
        /// 運用ポリシーが読み込まれているかどうか（ポリシーファイルを1つ以上保持している）
        /// </summary>
        public static bool IsInitialized
        {
            get
            {
                return policyXml != null && policyXml.GetXmlFileList().Count > 0;
            }
        }

        /// <summary>
        /// ポリシーID・バージョンで指定したポリシーデータを読めるかどうかを判定
        /// </summary>
        static void CheckCanReadFile(long policyId, string policyVersion)
        {
            // Same rule as CheckCanReadFile(): reading a policy that no Initialize registered
            // raises AbnormalEndException with code 51.
            XmlConfigFile policyData = null;
            if (!GetTargetPolicy(policyId, policyVersion, ref policyData) || policyData == null)
            {
                throw new Melvato.Common.AbnormalEndException(51, NcMessage.GetMessage("PLC-9007"));
            }
        }


        /// <summary>
        /// エージェント以外で policyId が 0 でない場合、読み込んだポリシーを
        /// ポリシーID・バージョン別の辞書にも登録する（GetTargetPolicy と同じ条件）。
        /// </summary>
        private static bool RegisterPolicyXmlDic(long policyId, string version, string path, string filename)
        {
            if (NcEnvironment.MyNcComponent == NcComponent.Agent || policyId == 0)
            {
                return true;
            }
            return InitializePolicyXmlDic(policyId, version, path, filename);
        }

        /// <summary>
        /// ポリシーID・バージョン別のポリシーデータを辞書に登録する。
        /// 登録済みであれば読み直す。
        /// </summary>
        /// <param name="policyId">ポリシーID</param>
        /// <param name="version">バージョン</param>
        /// <param name="path">フォルダパス</param>
        /// <param name="filename">ファイル名（拡張子なし）</param>
        /// <returns>true：成功／false：失敗</returns>
        private static bool InitializePolicyXmlDic(long policyId, string version, string path, string filename)
        {
            string dicKey = GeneratepolicyXmlDicKey(policyId, version);
            string filepathX = FileUtil.JoinPathName(path, filename + ".pdx");
            string filepath = FileUtil.JoinPathName(path, filename + ".pdz");
            string filepathd = FileUtil.JoinPathName(path, filename + ".xml");
            XmlConfigFile policyData = new XmlConfigFile();
            // Same lookup order as Initialize(path, bReUse, filename): .pdx, .pdz, .xml.
            if (FileUtil.ExistFile(filepathX))
            {
                policyData.AddXmlFile(filepathX);
            }
            else if (FileUtil.ExistFile(filepath))
            {
                using (Stream fStream = NcCoding.DecryptOfFile(filepath))
                {
                    policyData.AddXmlFile(filepath, fStream);
                }
            }
            else if (FileUtil.ExistFile(filepathd))
            {
                policyData.AddXmlFile(filepathd);
            }
            else
            {
                return false;
            }
            try
            {
                rwLockPolicyDicLockObj.AcquireWriterLock(60000);
                if (policyXmlDic.ContainsKey(dicKey))
                {
                    policyXmlDic[dicKey].Close();
                }
                policyXmlDic[dicKey] = policyData;
                if (!rwLockPolicyDic.ContainsKey(dicKey))
                {
                    rwLockPolicyDic.Add(dicKey, new ReaderWriterLock());
                }
            }
            finally
            {
                if (rwLockPolicyDicLockObj.IsWriterLockHeld)
                {
                    rwLockPolicyDicLockObj.ReleaseWriterLock();
                }
            }
            return true;
        }

        /// <summary>
        /// ポリシーID・バージョンで指定したポリシーデータを解放する。
        /// </summary>
        /// <param name="policyId">ポリシーID</param>
        /// <param name="policyVersion">バージョン</param>
        /// <returns>true：成功／false：失敗</returns>
        public static bool Terminate(long policyId, string policyVersion)
        {
            string dicKey = GeneratepolicyXmlDicKey(policyId, policyVersion);
            try
            {
                rwLockPolicyDicLockObj.AcquireWriterLock(60000);
                if (policyXmlDic.ContainsKey(dicKey))
                {
                    policyXmlDic[dicKey].Close();
                    policyXmlDic.Remove(dicKey);
                }
                rwLockPolicyDic.Remove(dicKey);
                return true;
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                NcLogger.Error(MethodBase.GetCurrentMethod(), "ポリシー情報の開放に失敗しました。（詳細:{0}", ex.Message);
                return false;
            }
            finally
            {
                if (rwLockPolicyDicLockObj.IsWriterLockHeld)
                {
                    rwLockPolicyDicLockObj.ReleaseWriterLock();
                }
            }
        }

        /// <summary>
        /// ファイルを gzip 形式で圧縮する
        /// </summary>
        /// <param name="srcPath">圧縮元ファイル</param>
        /// <param name="outPath">圧縮先ファイル（上書き）</param>
        private static void CompressFile(string srcPath, string outPath)
        {
            using (FileStream src = new FileStream(srcPath, FileMode.Open, FileAccess.Read))
            using (FileStream dst = new FileStream(outPath, FileMode.Create, FileAccess.Write))
            using (GZipStream gz = new GZipStream(dst, CompressionMode.Compress))
            {
                src.CopyTo(gz);
            }
        }

        /// <summary>
        /// ManagePolicyEdit を作成する。
        /// </summary>
        /// <param name="filePath">作成するファイルのパス</param>
        /// <param name="policyId">運用ポリシーID</param>
        /// <param name="version">バージョン</param>
        /// <param name="name">ポリシー関数名</param>
        /// <param name="data">BzManagePolicyData型リスト</param>
        /// <param name="bPdx">pdx出力か否か(true:pdx出力　false:pdz出力)</param>
        /// <returns>true：成功, false：失敗</returns>
        private static bool CreateManagePolicyFile_Default(string filePath, string policyId, string version, string name, List<BzManagePolicyData> data, bool bPdx)
        {
            XmlTextWriter writer = null;

            bool ret = false;
            string orgFileName = FileUtil.JoinPathName(filePath, BzManagePolicy.PLFILE_NAME_XML);
            string xmlFileName = (bPdx == true) ? FileUtil.JoinPathName(filePath, BzManagePolicy.PLFILE_NAME_PDX) : FileUtil.JoinPathName(filePath, BzManagePolicy.PLFILE_NAME_PDZ);

            try
            {
                // XML文書作成
                // UTF-8

                writer = new XmlTextWriter(orgFileName, System.Text.Encoding.UTF8);

                // 書き出し時の字下げの設定
                writer.Formatting = Formatting.Indented;
                writer.Indentation = 4;

                writer.WriteStartDocument();

                writer.WriteStartElement(ELEM_MNGPL);

                // Infoエレメント作成
                WriteInfoElement(writer, policyId, version, name);

                // Conditionエレメント作成
                writer.WriteStartElement(ELEM_COND);
                // ID属性を挿入する
                writer.WriteAttributeString(ATTR_ID, "1");
                // Name属性を挿入する
                writer.WriteAttributeString(ATTR_NAME, "Default");

                //WriteComment
                writer.WriteComment(NcMessage.GetMessage("PLC-9000"));

                foreach (BzManagePolicyData row in data)
                {
                    WriteItemElement(writer, row.Serial, row.Version, row.Name, row.Valid, row.Alert, row.List, row.Value);
                }
                // Conditionエレメントを閉じる
                writer.WriteEndElement();

                writer.WriteEndElement();

                writer.WriteEndDocument();
                ret = true;
            }
            catch (Exception ex)
            {
                NcLogger.WriteException(ex);
                string desc = NcMessage.GetMessage("PLC-1409", ex.Message);
                NcLogger.Error(MethodBase.GetCurrentMethod(), desc);
                return false;
            }
            finally
            {
                if (writer != null)
                {
                    writer.Flush();
                    writer.Close();
                }
                if (ret && FileUtil.ExistFile(orgFileName))
                {
                    if (FileUtil.ExistFile(xmlFileName))
                    {
                        // 既存のpdx/pdzファイルは削除する
                        FileUtil.DeleteFile(xmlFileName);
                    }

                    if (bPdx)
                    {
                        // pdxは平文のまま置く
                        FileUtil.MoveFile(orgFileName, xmlFileName);
                    }
                    else
                    {
                        // 暗号化する
                        NcCoding.EncryptOfFile(orgFileName, xmlFileName);

                        if (!NcLogger.ValidDebug())
                        {
                            // 暗号化したら平文のXMLファイルは削除する
                            FileUtil.DeleteFile(orgFileName);
                        }
                    }
                }
                else if (ret)
                {
                    NcLogger.Error(MethodBase.GetCurrentMethod(), NcMessage.GetMessage("PLC-1410", orgFileName));
                    ret = false;
                }
            }
            return ret;
        }

        // エレメント（Info）を出力する
        private static void WriteInfoElement(XmlTextWriter writer, string policyId, string version, string name)
        {
            writer.WriteStartElement(ELEM_INFO);
            writer.WriteAttributeString(ATTR_ID, policyId);
            writer.WriteAttributeString("Version", version);
            writer.WriteAttributeString(ATTR_NAME, name);
            writer.WriteEndElement();
        }
        // エレメント（Item）を出力する
        private static void WriteItemElement(XmlTextWriter writer, int serial, string version, string name, bool isValid, int alert, bool isList, string value)
        {
            writer.WriteStartElement("Item");
            writer.WriteAttributeString("Serial", string.Format("{0}", serial));
            writer.WriteAttributeString("Version", version);
            writer.WriteAttributeString("Name", name);
            writer.WriteAttributeString("Valid", string.Format("{0}", isValid));
            writer.WriteAttributeString("Alert", string.Format("{0}", alert));
            writer.WriteAttributeString("List", string.Format("{0}", isList));
            writer.WriteAttributeString("Value", value);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes the edit file and then the V1 file twice, once through kind "2" and once through
        /// kind "0". Only the result of the second call is returned.
        /// </summary>
        public static bool CreateManagePolicyFile(string filePath, string policyId, string version, string name, List<BzManagePolicyData> data)
        {
            CreateManagePolicyFile(filePath, policyId, version, name, data, "2");
            return CreateManagePolicyFile(filePath, policyId, version, name, data, "0");
        }
        public static bool CreateManagePolicyFile(string filePath, string policyId, string version, string name, List<BzManagePolicyData> data,string kind)
        { 
            if (NcLogger.ValidDebug())
            {
                NcLogger.Debug(MethodBase.GetCurrentMethod(), "==============================");
                NcLogger.Debug(MethodBase.GetCurrentMethod(), "Path:{0}", filePath);
                NcLogger.Debug(MethodBase.GetCurrentMethod(), "policyId:{0}", policyId);
                NcLogger.Debug(MethodBase.GetCurrentMethod(), "version:{0}", version);
                NcLogger.Debug(MethodBase.GetCurrentMethod(), "name:{0}", name);

                if (data == null || data.Count == 0)
                {
                    NcLogger.Debug(MethodBase.GetCurrentMethod(), "data is null");
                }
                foreach (BzManagePolicyData row in data)
                {
                    NcLogger.Debug(MethodBase.GetCurrentMethod(), "Name:{0} Value:{1}", row.Name, row.Value);
                }

                NcLogger.Debug(MethodBase.GetCurrentMethod(), "==============================");
            }

            // The edit-format file is always written first, for every kind. The V1 file is written
            // in addition only for kinds "0", "2" and "z".
            if (!CreateManagePolicyFile_Default(filePath, policyId, version, name, data)) return false;

            if(kind=="0" && !CreateManagePolicyFile_V1(filePath, policyId, version, name, data)) return false;
            if (kind == "2" && !CreateManagePolicyFile_V1(filePath, policyId, version, name, data)) return false;
            if (kind == "z" && !CreateManagePolicyFile_V1(filePath, policyId, version, name, data)) return false;
            return true;
        }


        /// <summary>
        /// 運用ポリシー管理情報にの指定された値を登録します。
        /// </summary>
        /// <param name="filename">xml名称</param>
        /// <param name="policyId">運用ポリシーID</param>
        /// <param name="version">バージョン</param>
        /// <param name="name">ポリシー名</param>
        /// <returns>true：成功／false：失敗</returns>
        /// <remarks type="note">
        ///  RearWriteはシステム制御をしているため、責務として処理を実施すること。
        /// </remarks>
        public static bool UpdateInformation(string dirPath, string filename, long policyId, string version, string name)
        {
            // The ID attribute is always rewritten. Version and Name are rewritten only when they
            // are not null or empty, so passing null keeps the current value. The first failed
            // write returns false, and any earlier writes in this call are kept.
            try
            {
                // XMLファイル読み込み
                rwLockPolicy.AcquireWriterLock(60000);
                CheckCanReadFile();

                // The .pdz path is used when that exact path is registered in the config object.
                // In any other case the .xml path is written.
                string filepath = FileUtil.JoinPathName(dirPath, filename + ".pdz");
                if (!policyXml.GetXmlFileList().Contains(filepath))
                {
                    filepath = FileUtil.JoinPathName(dirPath, filename + ".xml");
                }


                // policyFilenameで「PolicyID」の値を書き換える
                string xpath = string.Format("{0}/@{1}", CheckPrefixString(BzManagePolicy.ManagePolicyInfo), BzManagePolicy.ManagePolicyInfoID);
                // The last argument tells WriteAttribute to skip its own locking. This method
                // already holds the writer lock taken above.
                if (!policyXml.WriteAttribute(
                    filepath,
                    xpath,
                    policyId.ToString(),
                    // システム制御：ロックの状態はこのメソッドを呼び出している元で責任を取ること
                    true)
                   )
                {
                    return false;
                }

                // policyFilenameで「PolicyVer」の値を書き換える
                if (!string.IsNullOrEmpty(version))
                {
                    xpath = string.Format("{0}/@{1}", CheckPrefixString(BzManagePolicy.ManagePolicyInfo), BzManagePolicy.ManagePolicyInfoVersion);
                    if (!policyXml.WriteAttribute(
                        filepath,
                        xpath,
                        // システム制御：ロックの状態はこのメソッドを呼び出している元で責任を取ること
                        version,
                        true)
                       )
                    {
                        return false;
                    }
                }

                // policyFilenameで「Name」の値を書き換える
                if (!string.IsNullOrEmpty(name))
                {
                    xpath = string.Format("{0}/@{1}", CheckPrefixString(BzManagePolicy.ManagePolicyInfo), BzManagePolicy.ManagePolicyInfoName);
                    if (!policyXml.WriteAttribute(
                        filepath,
                        xpath,
                        // システム制御：ロックの状態はこのメソッドを呼び出している元で責任を取ること
                        name,
                        true)
                       )
                    {
                        return false;
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                NcLogger.Error(MethodBase.GetCurrentMethod(), NcMessage.GetMessage("PLC-1409", new string[] { ex.Message }));
                NcLogger.Error(ex);
                return false;
            }
            finally
            {
                //排他制御：マルチスレッドアクセス対策
                if (rwLockPolicy.IsWriterLockHeld)
                {
                    rwLockPolicy.ReleaseWriterLock();
                }
            }
        }

        /// <summary>
        /// Normal selects the Item root for reads. Edit selects the Condition root, which is the
        /// edit-file layout.
        /// </summary>
        public enum PolicyEdit
        {
            Normal = 0,
            Edit = 1
        }
    }
}
