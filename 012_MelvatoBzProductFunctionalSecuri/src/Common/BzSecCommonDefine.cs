using System;

namespace Melvato.BzProduct.Functional.SecurityCheck.Common
{
    /// <summary>
    /// BzSec共通DTO
    /// </summary>
    public class BzSecCommonDefine
    {
        /// <summary>
        /// IPC定數 for Remoting済みチャンネル名称
        /// </summary>
        public const string IPC_CHANNEL_PORT_NAME = "BzSecUser";

        /// <summary>
        /// IPC定數 for Remoting済みチャンネル名称（オフライン環境用）
        /// </summary>        
        public const string IPC_CHANNEL_PORT_NAME_OFFLINE = "BzSecUserOffline";

        /// <summary>
        /// IPC定數 サービス名
        /// </summary>
        public const string IPC_SERVICE_NAME = "RemoteSecurityCollector.rem";

        /// <summary>
        /// メッセージID SEC-1005を共通化
        /// </summary>
        public const string MESSAGE_ID_COLLECT_ERROR = "SEC-1005";

        /// <summary>
        /// メッセージID SEC-1007を共通化
        /// </summary>
        public const string MESSAGE_ID_EXCEPTION_ERROR = "SEC-1007";

        /// <summary>
        /// メッセージID SEC-1004を共通化
        /// </summary>
        public const string MESSAGE_ID_EXEC_MACHINE = "SEC-1004";

        /// <summary>
        /// メッセージID SEC-1203を共通化
        /// </summary>
        public const string MESSAGE_ID_WSUS_OLD1 = "SEC-1203";

        /// <summary>
        /// メッセージID SEC-1208を共通化
        /// </summary>
        public const string MESSAGE_ID_WSUS_OLD2 = "SEC-1208";

        /// <summary>
        /// メッセージID SEC-1209を共通化
        /// </summary>
        public const string MESSAGE_ID_WSUS_OLD3 = "SEC-1209";

        /// <summary>
        /// メッセージID SEC-1210を共通化
        /// </summary>
        public const string MESSAGE_ID_WSUS_OLD4 = "SEC-1210";

        /// <summary>
        /// メッセージID SEC-2103を共通化
        /// </summary>
        public const string MESSAGE_ID_SOFT_OLD = "SEC-2103";

        /// <summary>
        /// メッセージID SEC-1802を共通化
        /// </summary>
        public const string MESSAGE_ID_VIRUS_OLD1 = "SEC-1802";

        /// <summary>
        /// メッセージID SEC-1806を共通化
        /// </summary>
        public const string MESSAGE_ID_VIRUS_OLD2 = "SEC-1806";

        /// <summary>
        /// 判定履歴XMLから取得されるソフト名称 - Adobe Flash Player
        /// </summary>
        public const string ADOBE_FLASH_PLAYER = "Adobe Flash Player";

        /// <summary>
        /// 判定履歴XMLから取得されるソフト名称 - Adobe Reader
        /// </summary>
        public const string ADOBE_READER = "Adobe Reader";

        /// <summary>
        /// 判定履歴XMLから取得されるソフト名称 - JRE
        /// </summary>
        public const string JAVA_RUNTIME_PLUGIN = "Java Runtime Plugin";

        /// <summary>
        /// 判定履歴XMLから取得されるソフト名称 - Office
        /// </summary>
        public const string TITLE_OFFICEXP = "Office XP";

        /// <summary>
        /// BZS_AGDB.BZS_FUNCTION_INFO取得で利用するデフォルトブラウザ IE
        /// </summary>
        public const int RET_VALUE_DEFAULT_BROWSER_TYPE_IE = 1;

        /// <summary>
        /// BZS_AGDB.BZS_FUNCTION_INFO取得で利用するデフォルトブラウザ Firefox
        /// </summary>
        public const int RET_VALUE_DEFAULT_BROWSER_TYPE_FIREFOX = 2;

        /// <summary>
        /// BZS_AGDB.BZS_FUNCTION_INFO取得で利用するデフォルトブラウザ Edge
        /// </summary>
        public const int RET_VALUE_DEFAULT_BROWSER_TYPE_EDGE = 3;

        /// <summary>
        /// BZS_AGDB.BZS_FUNCTION_INFO取得で利用するデフォルトブラウザ Chrome
        /// </summary>
        public const int RET_VALUE_DEFAULT_BROWSER_TYPE_CHROME = 4;

        /// <summary>
        /// BZS_AGDB.BZS_FUNCTION_INFO取得で利用するデフォルトブラウザ Chrome / Edge
        /// </summary>
        public const int RET_VALUE_DEFAULT_BROWSER_TYPE_CHROME_EDGE = 5;

        /// <summary>
        /// BZS_AGDB.BZS_FUNCTION_INFO取得で利用するデフォルトブラウザ 不明
        /// </summary>
        public const int RET_VALUE_DEFAULT_BROWSER_TYPE_OTHER = 99;

        /// <summary>
        /// BZS_AGDB.BZS_FUNCTION_INFO取得で利用するデフォルトブラウザ 取得失敗
        /// </summary>
        public const int RET_VALUE_DEFAULT_BROWSER_TYPE_UNKNOWN = 0;
        
        /// <summary>
        /// BZS_AGDB.BZS_FUNCTION_INFO取得で利用するパスワードの保存 無効
        /// </summary>
        public const int RET_VALUE_SAVE_USER_PWD_INVALID = 0;

        /// <summary>
        /// BZS_AGDB.BZS_FUNCTION_INFO取得で利用するパスワードの保存 有効
        /// </summary>
        public const int RET_VALUE_SAVE_USER_PWD_VALID = 1;

        /// <summary>
        /// BZS_AGDB.BZS_FUNCTION_INFO取得で利用するパスワードの保存 取得失敗
        /// </summary>
        public const int RET_VALUE_SAVE_USER_PWD_UNKNOWN = -1;

        /// <summary>
        /// BZS_AGDB.BZS_FUNCTION_INFO取得で利用するパスワードの自動入力設定 無効
        /// </summary>
        public const int RET_VALUE_ASK_PWD_INVALID = 0;

        /// <summary>
        /// BZS_AGDB.BZS_FUNCTION_INFO取得で利用するパスワードの自動入力設定 有効
        /// </summary>
        public const int RET_VALUE_ASK_PWD_VALID = 1;

        /// <summary>
        /// BZS_AGDB.BZS_FUNCTION_INFO取得で利用するパスワードの自動入力設定 不明
        /// </summary>
        public const int RET_VALUE_ASK_PWD_UNKNOWN = -1;

        /// <summary>
        /// BZS_AGDB.BZS_FUNCTION_INFO取得で利用するプロキシの設定 Script(autoProxyUrl)
        /// </summary>
        public const int RET_VALUE_PROXY_TYPE_AUTO_SCRIPT = 2;

        /// <summary>
        /// BZS_AGDB.BZS_FUNCTION_INFO取得で利用するプロキシの設定 LAN認証無視(proxyUrl)
        /// </summary>
        public const int RET_VALUE_PROXY_TYPE_USE_FOR_LAN = 1;

        /// <summary>
        /// BZS_AGDB.BZS_FUNCTION_INFO取得で利用するプロキシの設定 自動検出（AutoDetect)
        /// </summary>
        public const int RET_VALUE_PROXY_TYPE_AUTO = 4;

        /// <summary>
        /// BZS_AGDB.BZS_FUNCTION_INFO取得で利用するプロキシの設定 なし
        /// </summary>
        public const int RET_VALUE_PROXY_TYPE_NOTHING = 0;

        /// <summary>
        /// BZS_AGDB.BZS_FUNCTION_INFO取得で利用するプロキシの設定 システム
        /// </summary>
        public const int RET_VALUE_PROXY_TYPE_SYSTEM = 5;

        /// <summary>
        /// SecurityCheckException時の例外ファイル（1）
        /// </summary>
        public const char SECURITY_CHECK_EXCEPTION = '1';

        /// <summary>
        /// SecurityCheckException時の例外ファイル（0）
        /// </summary>
        public const char SECURITY_CHECK_OK = '0';

        //その他
        /// <summary>
        /// 定数化したOS文字列 Android
        /// </summary>
        public const string SID_ANDROID = "Android";

        /// <summary>
        /// 定数化したOS文字列 MacOS
        /// </summary>
        public const string SID_MACOS = "MacOS";
        
        /// <summary>
        /// 定数化したOS文字列 iOS
        /// </summary>
        public const string SID_IOS = "iOS";

        /// <summary>
        /// リクワイアードアプリ状態列挙型
        /// </summary>
        public enum APP_STATUS
        {
            /// <summary>
            /// NOTINSTALL is pinned to 0 so the default value of an unset APP_STATUS field reads as
            /// not installed; INSTALLED and DIFVERSION follow as 1 and 2, so inserting a member
            /// before them shifts every stored or compared value.
            /// </summary>
            NOTINSTALL = 0,
            INSTALLED,
            DIFVERSION,
        }

        /// <summary>
        /// メールソフトの列挙子
        /// </summary>
        public enum MailSoft
        {
            /// <summary>
            /// 判定失敗
            /// </summary>
            Fail,
            /// <summary>
            /// Outlook Express
            /// </summary>
            OutlookExpress,
            /// <summary>
            /// Windowsメール
            /// </summary>
            WinMail,
            /// <summary>
            /// Windows Live メール
            /// </summary>
            WinLiveMail,
            /// <summary>
            /// Thunderbird
            /// </summary>
            Thunderbird,
            /// <summary>
            /// Outlook
            /// </summary>
            Outlook,
            /// <summary>
            /// Unknown
            /// </summary>
            Unknown = 99
        }
        /// <summary>
        /// メールソフトの受信サーバの列挙子
        /// </summary>
        public enum MailSoftReceiveServerType
        {
            /// <summary>
            /// POP3
            /// </summary>
            POP3,
            /// <summary>
            /// IMAP
            /// </summary>
            IMAP,
            /// <summary>
            /// Unknown
            /// </summary>
            Unknown = 99
        }

        /// <summary>
        ///  リクワイアードアプリが存在する場所の種類を指定します
        /// </summary>
        public enum RequiredApplicationItemType
        {
            /// <summary>
            /// ファイル
            /// </summary>
            File = 0x01,
            /// <summary>
            /// レジストリ
            /// </summary>
            Registry
        }

        /// <summary>
        /// 既定のメールソフト(MailerSetting.DefaultMailSoft の値)
        /// </summary>
        public enum MailInfo
        {
            /// <summary>メールソフトなし</summary>
            NotBeing = 0,
            OutlookExpress = 1,
            WindowsMail = 2,
            WindowsLiveMail = 3,
            Thunderbird = 4,
            Outlook = 5,
            /// <summary>それ以外</summary>
            Other = 99
        }

        /// <summary>
        /// 判定結果コード
        /// </summary>
        public enum ResultCode
        {
            /// <summary>
            /// OK
            /// </summary>
            OK = 0,
            /// <summary>
            /// Info
            /// </summary>
            Info = 1,
            /// <summary>
            /// Warning
            /// </summary>
            Warning = 2,
            /// <summary>
            /// NG
            /// </summary>
            NG = 3,
            /// <summary>
            /// Ex
            /// </summary>
            Ex = 99,
            /// <summary>
            /// NotFound
            /// </summary>
            NotFound = 100,
            WARN = Warning,
            /// <summary>
            /// 診断できなかった(エラー)
            /// </summary>
            NOCHECK = Ex
        }

        /// <summary>
        /// セキュリティ診断項目を示す列挙型
        /// </summary>
        [Serializable]
        public enum TypeCategory
        {
            /// <summary>
            /// ウイルス対策
            /// </summary>
            AV = 0x00,
            /// <summary>
            /// パスワード
            /// </summary>
            PW,
            /// <summary>
            /// OS更新
            /// </summary>
            OS,
            /// <summary>
            /// ソフトウエア更新
            /// </summary>
            SW,
            /// <summary>
            /// HW更新
            /// </summary>
            HW,
            /// <summary>
            /// 暗号化
            /// </summary>
            EN,
            /// <summary>
            /// リクワイアードアプリ
            /// </summary>
            AA,
            /// <summary>
            /// Webブラウザ
            /// </summary>
            WB,
            /// <summary>
            /// メールソフト
            /// </summary>
            ML,
            /// <summary>
            /// 有効期限(Yukou-Kigen)
            /// </summary>
            YK,
            /// <summary>
            /// 脆弱時間(Goyukou-Kigen)
            /// </summary>
            GR,
            /// <summary>
            /// E-Learning
            /// </summary>
            EL,
            /// <summary>
            /// ファイル更新日時
            /// </summary>
            UD,
            /// <summary>
            /// 外部プログラム連携(Renkei.xml の取り込み結果)
            /// </summary>
            EXTERNAL_PROGRAM_RENKEI = GR,
            AntiVirus = AV,
            Password = PW,
            /// <summary>
            /// Windows パスワード(SEC-6175)の結果を持つカテゴリ
            /// </summary>
            Other = PW,
            Software = SW,
            Encryption = EN,
            WEBBROWSER = WB,
            mailer = ML,
            Elearning = EL,
            eLearning = EL,
            e_learning = EL,
            UniversalDiagnosis = UD
        }

    }
}
