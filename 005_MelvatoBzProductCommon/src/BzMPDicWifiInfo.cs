/*
 * Carries one Wi-Fi network setting as plain mutable properties: SSID, join and hidden flags,
 * encryption type, EAP enterprise options, proxy settings, payload metadata and certificate
 * references. String constants give the key names for these settings, and three nested enums give
 * the numeric choices for encryption, inner authentication and proxy mode. No method links a
 * constant to its property, so the class only holds values. Both constructors start the change
 * flag at false. The TLS server name list is created on first read, so reading it never yields
 * null.
 */
using System.Collections.Generic;

namespace Melvato.BzProduct.Common
{
    public class BzMPDicWifiInfo
    {
        /// <summary>
        /// Key values do not always match the property names: SSID is keyed SSID_STR,
        /// AuthenticationPassword is keyed Password, ProxyServerName is keyed ProxyServer and
        /// EnterPriseUserName is keyed EAPClientConfiguration.UserName, so keys cannot be derived
        /// from property names.
        /// </summary>
        public const string CODE = "Code";
        public const string VALID = "Valid";
        public const string VISIBLE = "Visible";
        public const string SSID_STR = "SSID_STR";
        public const string AUTOJOIN = "AutoJoin";
        public const string HIDDEN_NETWORK = "HIDDEN_NETWORK";
        public const string ENCRYPTION_TYPE = "EncryptionType";
        public const string PASSWORD = "Password";
        /// <summary>
        /// From here to OUTER_IDENTITY, and again at PAYLOAD_CERTIFICATE_ANCHOR_UUID, keys use a
        /// dotted EAPClientConfiguration.child form instead of the flat form of the other keys.
        /// </summary>
        public const string ACCEPT_EAP_TYPE = "EAPClientConfiguration.AcceptEAPTypes";
        public const string EAP_FAST_PROVISION_PAC = "EAPClientConfiguration.EAPFASTProvisionPAC";
        public const string EAP_FAST_PROVISION_PAC_ANONYMOUSLY = "EAPClientConfiguration.EAPFASTProvisionPACAnonymously";
        public const string EAP_FAST_USE_PAC = "EAPClientConfiguration.EAPFASTUsePAC";
        public const string INNER_IDENTITY = "EAPClientConfiguration.TTLSInnerAuthentication";
        public const string USERNAME = "EAPClientConfiguration.UserName";
        public const string ONETIME_PASSWORD = "EAPClientConfiguration.OneTimeUserPassword";
        public const string USERPASSWORD = "EAPClientConfiguration.UserPassword";
        public const string TLS_SERVERNAMES = "EAPClientConfiguration.TLSTrustedServerNames";
        public const string OUTER_IDENTITY = "EAPClientConfiguration.OuterIdentity";
        public const string PROXY_TYPE = "ProxyType";
        public const string PROXY_PACURL = "ProxyPACURL";
        public const string PROXY_SERVER = "ProxyServer";
        public const string PROXY_SERVERPORT = "ProxyServerPort";
        public const string PROXY_USERNAME = "ProxyUsername";
        public const string PROXY_PASSWORD = "ProxyPassword";
        public const string PAYLOAD_DESCRIPTION = "PayloadDescription";
        public const string PAYLOAD_DISPLAYNAME = "PayloadDisplayName";
        public const string PAYLOAD_IDENTIFIER = "PayloadIdentifier";
        public const string PAYLOAD_ORGANIZATION = "PayloadOrganization";
        public const string PAYLOAD_TYPE = "PayloadType";
        public const string PAYLOAD_UUID = "PayloadUUID";
        public const string PAYLOAD_VERSION = "PayloadVersion";
        public const string PAYLOAD_CERTIFICATE_ANCHOR_UUID = "EAPClientConfiguration.PayloadCertificateAnchorUUID";
        public const string PAYLOAD_CERTIFICATE_UUID = "PayloadCertificateUUID";

        /// <summary>
        /// Members after Non take implicit consecutive values: WEP 1, WPA 2, Any 3, Any_Enterprise
        /// 4, WEP_Enterprise 5, WPA_Enterprise 6. Inserting a member shifts every later number,
        /// which matters wherever these values are kept as integers. A new object's EncryptionType
        /// is Non (0).
        /// </summary>
        public enum ENCRYPTION_TYPES
        {
            Non = 0,					//暗号化なし
            WEP,						//WEP
            WPA,						//WPA
            Any,
            Any_Enterprise,
            WEP_Enterprise,
            WPA_Enterprise,
        };

        /// <summary>
        /// 認証方式
        /// </summary>
        public enum INTERNAL_ID
        {
            /// <summary>
            /// PAP is 0 and so is the default for InternalIdentifier; CHAP, MSCHAP and MSCHAPv2
            /// follow as 1, 2 and 3.
            /// </summary>
            PAP = 0,
            CHAP,
            MSCHAP,
            MSCHAPv2,
        };

        /// <summary>
        /// None 0, Manual 1, Auto 2; a new object's ProxyType is None.
        /// </summary>
        public enum PROXY_CONFIG
        {
            None = 0,
            Manual,
            Auto
        };

        /// <summary>
        /// Backing field for TlsServerNameList; it is null until the getter first runs or after
        /// null is assigned.
        /// </summary>
        private List<string> _tlsServerNameList;

        /// <summary>
        /// コード
        /// </summary>
        public int Code { get; set; }

        /// <summary>
        /// 有効
        /// </summary>
        public bool Valid { get; set; }

        /// <summary>
        /// 画面上に表示する
        /// </summary>
        public bool Visible { get; set; }

        /// <summary>
        /// 変更フラグ
        /// </summary>
        public bool ChageFlag { get; set; }


        /// <summary>
        /// SSID
        /// </summary>
        public string SSID { get; set; }

        /// <summary>
        /// 自動接続
        /// </summary>
        public bool AutoJoin { get; set; }

        /// <summary>
        /// 非ブロードキャスト型
        /// </summary>
        public bool HiddenNetwork { get; set; }

        /// <summary>
        /// 暗号化方式
        /// </summary>
        public ENCRYPTION_TYPES EncryptionType { get; set; }

        /// <summary>
        /// 認証パスワード
        /// </summary>
        public string AuthenticationPassword { get; set; }


        /// <summary>
        /// TLS
        /// </summary>
        public bool TLS { get; set; }

        /// <summary>
        /// LEAP
        /// </summary>
        public bool LEAP { get; set; }

        /// <summary>
        /// EAP-FAST
        /// </summary>
        public bool EAP_FAST { get; set; }

        /// <summary>
        /// TTLS
        /// </summary>
        public bool TTLS { get; set; }

        /// <summary>
        /// PEAP
        /// </summary>
        public bool PEAP { get; set; }

        /// <summary>
        /// EAP-SIM
        /// </summary>
        public bool EAP_SIM { get; set; }

        /// <summary>
        /// EAP-FASTプロビジョニング
        /// </summary>
        public bool EapfastProvisionPac { get; set; }

        /// <summary>
        /// EAP-FASTプロビジョニング（匿名モード）
        /// </summary>
        public bool EapfastProvisionPacAnonymously { get; set; }

        /// <summary>
        /// EAP-FAST保護アクセス認証情報
        /// </summary>
        public bool EapfastUsePac { get; set; }


        /// <summary>
        /// 内部ID
        /// </summary>
        public INTERNAL_ID InternalIdentifier { get; set; }

        /// <summary>
        /// 外部ID
        /// </summary>
        public string OuterIdentifier { get; set; }

        /// <summary>
        /// ユーザー名
        /// </summary>
        public string EnterPriseUserName { get; set; }

        /// <summary>
        /// パスワード
        /// </summary>
        public string EnterPrisePassword { get; set; }


        /// <summary>
        /// 使い捨てパスワードの使用
        /// </summary>
        public bool OnetimePassword { get; set; }

        /// <summary>
        /// サーバーの信頼性を証明するために使用されるサーバ名のリスト
        /// </summary>
        public List<string> TlsServerNameList
        {
            get
            {
                // Creates the list on first read so callers can Add without a null check;
                // assigning null through the setter undoes this, and the next read yields a new
                // empty list.
                if (_tlsServerNameList == null) { _tlsServerNameList = new List<string>(); }
                // Returns the stored instance itself, so items added through this getter change
                // this object.
                return _tlsServerNameList;
            }
            set
            {
                // Stores the caller's list reference as given, with no copy and no null check.
                _tlsServerNameList = value;
            }
        }


        /// <summary>
        /// プロキシタイプ
        /// </summary>
        public PROXY_CONFIG ProxyType { get; set; }

        /// <summary>
        /// PACファイルのURL
        /// </summary>
        public string ProxyPACURL { get; set; }

        /// <summary>
        /// サーバー名
        /// </summary>
        public string ProxyServerName { get; set; }

        /// <summary>
        /// ポート番
        /// </summary>
        public int ProxyServerPort { get; set; }

        /// <summary>
        /// ユーザー名
        /// </summary>
        public string ProxyUserName { get; set; }

        /// <summary>
        /// パスワード
        /// </summary>
        public string ProxyUserPassword { get; set; }


        /// <summary>
        /// ペイロードの説明
        /// </summary>
        public string PayloadDescription { get; set; }

        /// <summary>
        /// ワイヤレスネットワーク名
        /// </summary>
        public string PayloadDisplayName { get; set; }

        /// <summary>
        /// なんらかの識別子
        /// </summary>
        public string PayloadIdentifier { get; set; }

        /// <summary>
        /// 構成プロファイルの組織名
        /// </summary>
        public string PayloadOrganization { get; set; }

        /// <summary>
        /// PayloadType, PayloadUUID and PayloadVersion keep their type defaults, null or 0, because
        /// neither constructor sets them.
        /// </summary>
        public string PayloadType { get; set; }

        public string PayloadUUID { get; set; }

        public int PayloadVersion { get; set; }

        /// <summary>
        /// Holds a certificate object, not a string, for the key PayloadCertificateUUID; it stays
        /// null until assigned.
        /// </summary>
        public BzMPDicMobileConfigCertificate PayloadCertificateUUID { get; set; }

        /// <summary>
        /// Unlike TlsServerNameList, this list is never created lazily, so it is null until
        /// assigned and readers must check it before use.
        /// </summary>
        public List<BzMPDicMobileConfigCertificate> PayloadCertificateAnchorUUID { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BzMPDicWifiInfo()
        {
            // Only ChageFlag is set explicitly. All other members keep their type defaults:
            // strings are null, numbers 0 and enums their 0 member.
            ChageFlag = false;
        }

        /// <summary>
        /// 引数付きコンストラクタ
        /// </summary>
        public BzMPDicWifiInfo(int code, bool valid, bool visible)
        {
            // Only code, valid and visible are taken. The rest start as in the parameterless
            // constructor, for example EncryptionType Non and ProxyServerPort 0.
            Code = code;
            Valid = valid;
            Visible = visible;
            ChageFlag = false;
        }
    }
}
