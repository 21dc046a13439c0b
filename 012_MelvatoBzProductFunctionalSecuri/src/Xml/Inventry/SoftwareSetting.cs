/*
 * Describes a web browser settings snapshot as XmlSerializer maps it. SoftwareSetting holds a
 * version and a WebBrowser, which holds the result flag, message ID, default browser type and one
 * object per browser. IE and Firefox share the Proxy class, whose four Protcol entries are written
 * as elements with address and port attributes. IE, Firefox and Proxy create their nested objects
 * in their constructors but WebBrowser does not, so a browser property left null is omitted from
 * the XML. String members marked DefaultValue("") are left out on write when empty, and read back
 * as null when absent.
 */
using System;
using System.Collections.Generic;

namespace Melvato.BzProduct.Functional.SecurityCheck.Xml.Inventry
{
    /// <summary>
    /// ソフトウェア設定のバージョン別のクラス
    /// </summary>
    [Serializable()]
    public class SoftwareSetting
    {
        /// <summary>
        /// バージョン
        /// </summary>
        [System.Xml.Serialization.XmlElement("Version")]
        public string Version { get; set; }

        /// <summary>
        /// WEBブラウザ
        /// </summary>
        [System.Xml.Serialization.XmlElement("WebBrowser")]
        public WebBrowser WebBrowser { get; set; }
    }

    /// <summary>
    /// WEBブラウザクラス
    /// </summary>
    [Serializable()]
    public class WebBrowser
    {
        /// <summary>
        /// Result
        /// </summary>
        [System.Xml.Serialization.XmlElement("Result")]
        public bool Result { get; set; }

        /// <summary>
        /// MessageId
        /// </summary>
        [System.Xml.Serialization.XmlElement("MessageId")]
        public string MessageId { get; set; }

        /// <summary>
        /// 既定Webブラウザ
        /// </summary>
        [System.Xml.Serialization.XmlElement("DefaultBrowser")]
        public DefaultBrowser DefaultBrowser { get; set; }

        /// <summary>
        /// IE
        /// </summary>
        [System.Xml.Serialization.XmlElement("IE")]
        public IE IE { get; set; }

        /// <summary>
        /// Firefox
        /// </summary>
        [System.Xml.Serialization.XmlElement("Firefox")]
        public Firefox Firefox { get; set; }

        /// <summary>
        /// Edge
        /// </summary>
        [System.Xml.Serialization.XmlElement("Edge")]
        public Edge Edge { get; set; }

        /// <summary>
        /// ChromiumEdge
        /// </summary>
        [System.Xml.Serialization.XmlElement("ChromiumEdge")]
        public ChromiumEdge ChromiumEdge { get; set; }

        /// <summary>
        /// Chrome
        /// </summary>
        [System.Xml.Serialization.XmlElement("Chrome")]
        public GoogleChrome Chrome { get; set; }
    }

    /// <summary>
    /// 既定Webブラウザクラス
    /// </summary>
    [Serializable()]
    public class DefaultBrowser
    {
        /// <summary>
        /// 種別
        /// </summary>
        [System.Xml.Serialization.XmlElement("Type")]
        public int Type { get; set; }

        /// <summary>
        /// 種別(Type)の値
        /// </summary>
        public enum BrowserKind
        {
            /// <summary>
            /// Type is stored as a plain int, so code comparing it with these members must cast.
            /// Each member has an explicit value, so the numbers written to the Type element stay
            /// fixed even if members are reordered. A Type of 0, which is what a DefaultBrowser
            /// without a Type element reads as, matches no member.
            /// </summary>
            IE = 1,
            FireFox = 2,
            Edge = 3,
            Chrome = 4,
            ChromeEdge = 5,
            /// <summary>
            /// 99 sits outside the 1 to 5 run of named browsers, so a range test on 1 through 5
            /// excludes Unknown as well as 0.
            /// </summary>
            Unknown = 99
        }
    }

    /// <summary>
    /// IEクラス
    /// </summary>
    [Serializable()]
    public class IE
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public IE()
        {
            // Created up front so a new IE always has a Proxy to fill. On deserialization the
            // serializer replaces it only when the XML contains a Proxy element; otherwise this
            // empty one remains, with Type and IEType at 0.
            this.Proxy = new Proxy();
            // Likewise keeps AutoComplete non-null. A new IE therefore serializes an AutoComplete
            // element with SaveUserAndPassword and AskPassword both 0.
            this.AutoComplete = new AutoComplete();
            // Starts empty rather than null so entries can be added directly. Because the list
            // uses XmlElement, an empty list writes no WebAuthSaveState elements, and XML with
            // none reads back as this empty list, so empty and absent look the same.
            this.WebAuthSaveStateList = new List<WebAuthSaveState>();
        }

        /// <summary>
        /// Installed
        /// </summary>
        [System.Xml.Serialization.XmlElement("Installed")]
        public bool Installed { get; set; }

        /// <summary>
        /// バージョン
        /// </summary>
        [System.Xml.Serialization.XmlElement("Version")]
        public string Version { get; set; }

        /// <summary>
        /// 自動補完
        /// </summary>
        [System.Xml.Serialization.XmlElement("AutoComplete")]
        public AutoComplete AutoComplete { get; set; }

        /// <summary>
        /// プロキシ
        /// </summary>
        [System.Xml.Serialization.XmlElement("Proxy")]
        public Proxy Proxy { get; set; }

        /// <summary>
        /// EnableHTTP1_1
        /// </summary>
        [System.Xml.Serialization.XmlElement("EnableHTTP1_1")]
        public bool EnableHTTP1_1 { get; set; }

        /// <summary>
        /// EnableHTTP2
        /// </summary>
        [System.Xml.Serialization.XmlElement("EnableHTTP2")]
        public bool EnableHTTP2 { get; set; }

        /// <summary>
        /// EnableSPDY3_0
        /// </summary>
        [System.Xml.Serialization.XmlElement("EnableSPDY3_0")]
        public bool EnableSPDY3_0 { get; set; }

        /// <summary>
        /// ProxyHttp1_1
        /// </summary>
        [System.Xml.Serialization.XmlElement("ProxyHttp1_1")]
        public bool ProxyHttp1_1 { get; set; }

        /// <summary>
        /// 自動検索
        /// </summary>
        [System.Xml.Serialization.XmlElement("AutoSearch")]
        public uint AutoSearch { get; set; }

        /// <summary>
        /// DOMStorageを有効にする」
        /// </summary>
        [System.Xml.Serialization.XmlElement("DOMStorage")]
        public bool DOMStorage { get; set; }

        /// <summary>
        /// Do Not Track機能を使う
        /// </summary>
        [System.Xml.Serialization.XmlElement("DoNotTrack")]
        public bool DoNotTrack { get; set; }

        /// <summary>
        /// ポスト リダイレクトを知らせるs
        /// </summary>
        [System.Xml.Serialization.XmlElement("WarnOnPostRedirect")]
        public bool WarnOnPostRedirect { get; set; }

        /// <summary>
        /// フィッシング対策
        /// </summary>
        [System.Xml.Serialization.XmlElement("PhishingFilter")]
        public uint PhishingFilter { get; set; }

        /// <summary>
        /// SmartScreenフィルタ機能を有効にする
        /// </summary>
        [System.Xml.Serialization.XmlElement("SmartScreenFilter")]
        public bool SmartScreenFilter { get; set; }

        /// <summary>
        /// UseSSL2
        /// </summary>
        [System.Xml.Serialization.XmlElement("UseSSL2")]
        public bool UseSSL2 { get; set; }

        /// <summary>
        /// UseSSL3
        /// </summary>
        [System.Xml.Serialization.XmlElement("UseSSL3")]
        public bool UseSSL3 { get; set; }

        /// <summary>
        /// UseTLS1
        /// </summary>
        [System.Xml.Serialization.XmlElement("UseTLS1")]
        public bool UseTLS1 { get; set; }

        /// <summary>
        /// UseTLS1_1
        /// </summary>
        [System.Xml.Serialization.XmlElement("UseTLS1_1")]
        public bool UseTLS1_1 { get; set; }

        /// <summary>
        /// UseTLS1_2
        /// </summary>
        [System.Xml.Serialization.XmlElement("UseTLS1_2")]
        public bool UseTLS1_2 { get; set; }

        /// <summary>
        /// メモリを保護する
        /// </summary>
        [System.Xml.Serialization.XmlElement("MemoryProtect")]
        public bool MemoryProtect { get; set; }

        /// <summary>
        /// サーバー証明書の取り消しを確認する
        /// </summary>
        [System.Xml.Serialization.XmlElement("CertificateRevocation")]
        public bool CertificateRevocation { get; set; }

        /// <summary>
        /// 署名を検証するまで暗号化されたページを保存しない
        /// </summary>
        [System.Xml.Serialization.XmlElement("CheckExeSignatures")]
        public bool CheckExeSignatures { get; set; }

        /// <summary>
        /// POSTを使用する場合、サーバー応答を処理できない
        /// </summary>
        [System.Xml.Serialization.XmlElement("XMLHTTP")]
        public bool XMLHTTP { get; set; }

        /// <summary>
        /// ブラウザを閉じたときに、TiemporaryinternetFilsフォルダを空にする
        /// </summary>
        [System.Xml.Serialization.XmlElement("ClearTemporaryFolder")]
        public bool ClearTemporaryFolder { get; set; }

        /// <summary>
        /// ローカルCD/DVDのコンテンツはロックされない
        /// </summary>
        [System.Xml.Serialization.XmlElement("LocalCDUnlock")]
        public bool LocalCDUnlock { get; set; }

        /// <summary>
        /// ローカルのソース内容のコンテンツをロックしない
        /// </summary>
        [System.Xml.Serialization.XmlElement("LocalFileUnlock")]
        public bool LocalFileUnlock { get; set; }

        /// <summary>
        /// SSLページのキャッシュを無効にする
        /// </summary>
        [System.Xml.Serialization.XmlElement("DisableCachingOfSSLPages")]
        public bool DisableCachingOfSSLPages { get; set; }

        /// <summary>
        /// 署名が無効な場合でもアクティブなコンテンツを許可します（低セキュリティ）
        /// </summary>
        [System.Xml.Serialization.XmlElement("RunInvalidSignatures")]
        public bool RunInvalidSignatures { get; set; }

        /// <summary>
        /// 無効なSSL証明書を受け取るときに知らせる
        /// </summary>
        [System.Xml.Serialization.XmlElement("WarnonBadCertRecving")]
        public bool WarnonBadCertRecving { get; set; }

        /// <summary>
        /// 混合ネゴシエーションを有効にする
        /// </summary>
        [System.Xml.Serialization.XmlElement("EnableNegotiate")]
        public bool EnableNegotiate { get; set; }

        /// <summary>
        /// キャンセルの検証時に確認を求める
        /// </summary>
        [System.Xml.Serialization.XmlElement("ConfirmCertificationCancel")]
        public bool ConfirmCertificationCancel { get; set; }

        /// <summary>
        /// ゾーン間をナビゲートするときに知らせる
        /// </summary>
        [System.Xml.Serialization.XmlElement("WarnonZoneCrossing")]
        public bool WarnonZoneCrossing { get; set; }

        /// <summary>
        /// 混合コンテンツを「ブロック」のような他のサイトから見ました
        /// </summary>
        [System.Xml.Serialization.XmlElement("MixedContentBlockImages")]
        public bool MixedContentBlockImages { get; set; }

        /// <summary>
        /// 自動補完の保存機能
        /// </summary>
        [System.Xml.Serialization.XmlElement("AutoCompleteSaveCount")]
        public int AutoCompleteSaveCount { get; set; }

        /// <summary>
        /// Web認証認証情報保存リスト
        /// </summary>
        [System.Xml.Serialization.XmlElement("WebAuthSaveState")]
        public List<WebAuthSaveState> WebAuthSaveStateList { get; set; }
    }

    /// <summary>
    /// 自動補完クラス
    /// </summary>
    [Serializable()]
    public class AutoComplete
    {
        /// <summary>
        /// ユーザ名＆パスワード
        /// </summary>
        [System.Xml.Serialization.XmlElement("SaveUserAndPassword")]
        public int SaveUserAndPassword { get; set; }

        /// <summary>
        /// ユーザ名＆パスワードを保存する前に確認
        /// </summary>
        [System.Xml.Serialization.XmlElement("AskPassword")]
        public int AskPassword { get; set; }
    }

    /// <summary>
    /// Web認証保存状態情報クラス
    /// </summary>
    [Serializable()]
    public class WebAuthSaveState
    {
        /// <summary>
        /// サイト名
        /// </summary>
        [System.Xml.Serialization.XmlElement("SiteName")]
        public string SiteName { get; set; }

        /// <summary>
        /// ユーザー名
        /// </summary>
        [System.Xml.Serialization.XmlElement("AuthName")]
        public string AuthName { get; set; }
    }

    /// <summary>
    /// Firefoxクラス
    /// </summary>
    [Serializable()]
    public class Firefox
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Firefox()
        {
            // Firefox pre-creates only its Proxy and has no AutoComplete or list members. The same
            // rule applies: a Proxy element in the XML replaces this instance, and without one it
            // stays with Type and IEType at 0.
            this.Proxy = new Proxy();
        }

        /// <summary>
        /// Installed
        /// </summary>
        [System.Xml.Serialization.XmlElement("Installed")]
        public bool Installed { get; set; }

        /// <summary>
        /// バージョン
        /// </summary>
        [System.Xml.Serialization.XmlElement("Version")]
        public string Version { get; set; }

        /// <summary>
        ///1）複数のプロフィールが存在する
        /// </summary>
        [System.Xml.Serialization.XmlElement("Profiles")]
        public bool Profiles { get; set; }

        /// <summary>
        /// Web／FTPサイトのユーザー名&パスワードを記憶
        /// </summary>
        [System.Xml.Serialization.XmlElement("SavePassword")]
        public bool SavePassword { get; set; }

        /// <summary>
        /// UseSSL3
        /// </summary>
        [System.Xml.Serialization.XmlElement("UseSSL3")]
        public bool UseSSL3 { get; set; }

        /// <summary>
        /// UseTLS
        /// </summary>
        [System.Xml.Serialization.XmlElement("UseTLS")]
        public bool UseTLS { get; set; }

        /// <summary>
        /// クライアント認証設定
        /// </summary>
        [System.Xml.Serialization.XmlElement("PersonalCert")]
        public int PersonalCert { get; set; }

        /// <summary>
        /// プロキシ
        /// </summary>
        [System.Xml.Serialization.XmlElement("Proxy")]
        public Proxy Proxy { get; set; }

        /// <summary>
        /// Web認証認証情報保存数
        /// </summary>
        [System.Xml.Serialization.XmlElement("WebAuthSaveCount")]
        public int WebAuthSaveCount { get; set; }

        /// <summary>
        /// UseTLSUnidentified
        /// </summary>
        [System.Xml.Serialization.XmlElement("UseTLSUnidentified")]
        public bool UseTLSUnidentified { get; set; }
    }

    /// <summary>
    /// Edgeクラス
    /// </summary>
    [Serializable()]
    public class Edge
    {
        /// <summary>
        /// Installed
        /// </summary>
        [System.Xml.Serialization.XmlElement("Installed")]
        public bool Installed { get; set; }

        /// <summary>
        /// バージョン
        /// </summary>
        [System.Xml.Serialization.XmlElement("Version")]
        public string Version { get; set; }

        /// <summary>
        /// 「Flash Playerを使用する」
        /// </summary>
        [System.Xml.Serialization.XmlElement("UseFlashPlayer")]
        public bool UseFlashPlayer { get; set; }

        /// <summary>
        /// ユーザー名＆パスワードを記憶
        /// </summary>
        [System.Xml.Serialization.XmlElement("SavePassword")]
        public bool SavePassword { get; set; }

        /// <summary>
        /// フォーム入力を保存する
        /// </summary>
        [System.Xml.Serialization.XmlElement("SaveFormInput")]
        public bool SaveFormInput { get; set; }

        /// <summary>
        /// 保護された匿名データを送信する
        /// </summary>
        [System.Xml.Serialization.XmlElement("SendTrackingDeniedReports")]
        public bool SendTrackingDeniedReports { get; set; }

        /// <summary>
        /// SmartScreen フィルターを使って保護する
        /// </summary>
        [System.Xml.Serialization.XmlElement("ProtectBySmartScreen")]
        public bool ProtectBySmartScreen { get; set; }
    }

    /// <summary>
    /// Google Chrome クラス
    /// </summary>
    [Serializable()]
    public class GoogleChrome
    {
        /// <summary>
        /// インストールの有無
        /// </summary>
        [System.Xml.Serialization.XmlElement("Installed")]
        public bool Installed { get; set; }

        /// <summary>
        /// バージョン
        /// </summary>
        [System.Xml.Serialization.XmlElement("Version")]
        [System.ComponentModel.DefaultValue("")]
        public string Version { get; set; }

        /// <summary>
        /// “SyncDisabled”の設定値
        /// </summary>
        [System.Xml.Serialization.XmlElement("SyncDisabled")]
        [System.ComponentModel.DefaultValue("")]
        public string SyncDisabled { get; set; }

        /// <summary>
        /// “PasswordManagerEnabled”の設定値。
        /// </summary>
        [System.Xml.Serialization.XmlElement("PasswordManagerEnabled")]
        [System.ComponentModel.DefaultValue("")]
        public string PasswordManagerEnabled { get; set; }

        /// <summary>
        /// “SafeBrowsingEnabled”の設定値
        /// </summary>
        [System.Xml.Serialization.XmlElement("SafeBrowsingEnabled")]
        [System.ComponentModel.DefaultValue("")]
        public string SafeBrowsingEnabled { get; set; }

        /// <summary>
        /// ポリシー(Chrome)のPreferencesファイルの詳細情報
        /// </summary>
        [System.Xml.Serialization.XmlElement("Preferences")]
        public List<Preferences> Preferences { get; set; }
    }

    /// <summary>
    /// プロキシ
    /// </summary>
    [Serializable()]
    public class Proxy
    {
        /// <summary>
        /// プレクシの種別
        /// </summary>
        [System.Xml.Serialization.XmlElement("Type")]
        public int Type { get; set; }
        /// <summary>
        /// Http
        /// </summary>
        [System.Xml.Serialization.XmlElement("Http")]
        public Protcol Http { get; set; }

        /// <summary>
        /// Secure
        /// </summary>
        [System.Xml.Serialization.XmlElement("Secure")]
        public Protcol Secure { get; set; }

        /// <summary>
        /// Ftp
        /// </summary>
        [System.Xml.Serialization.XmlElement("Ftp")]
        public Protcol Ftp { get; set; }

        /// <summary>
        /// Socks
        /// </summary>
        [System.Xml.Serialization.XmlElement("Socks")]
        public Protcol Socks { get; set; }

        /// <summary>
        /// 自動プロキシ構成スクリプトのアドレス
        /// </summary>
        [System.Xml.Serialization.XmlElement("AutoConfigURL")]
        public string AutoConfigURL { get; set; }

        /// <summary>
        /// 「すべてのプロトコルに対して、同じプロキシサーバーを使う」
        /// </summary>
        [System.Xml.Serialization.XmlElement("ShareHttpProxy")]
        public bool ShareHttpProxy { get; set; }

        /// <summary>
        /// IEのプロキシ設定
        /// </summary>
        [System.Xml.Serialization.XmlElement("IEType")]
        public int IEType { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Proxy()
        {
            // Each protocol entry is created so callers can set address and port without null
            // checks. A null address or port is left out of the attributes, so an untouched entry
            // serializes as an empty Http element.
            this.Http = new Protcol();
            this.Secure = new Protcol();
            this.Ftp = new Protcol();
            // All four entries exist on every new Proxy, so a serialized Proxy carries Http,
            // Secure, Ftp and Socks children even when only one protocol is set. The port is a
            // string, so nothing here checks that it is numeric.
            this.Socks = new Protcol();
        }

    }

    /// <summary>
    /// プロトコル設定情報を格納するクラス
    /// </summary>
    [Serializable()]
    public class Protcol
    {
        /// <summary>
        /// プロトコルのアドレス
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("address")]
        public string address { get; set; }

        /// <summary>
        /// プロトコルのポート番号
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("port")]
        public string port { get; set; }
    }

    /// <summary>
    /// ポリシー(Chrome)のPreferencesファイルの詳細情報を格納するクラス
    /// </summary>
    [Serializable()]
    public class Preferences
    {
        /// <summary>
        /// "sync_requested"の値。
        /// この値はビットの組み合わせにより一つの項目に複数の意味を持たせています。例えば15の場合は以下の意味になります。
        ///   0001:	Syncサーバーへのアクセス(ユーザアカウント作成時に設定)
        ///   0010:	Syncブックマーク情報
        ///   0100:	Syncパスワード情報
        ///   1000:	Sync自動入力情報
        /// </summary>
        [System.Xml.Serialization.XmlElement("Sync")]
        public bool Sync { get; set; }

        /// <summary>
        /// "Vault.Enabled"の情報の値。“SavePassword”を取るために利用している
        /// </summary>
        [System.Xml.Serialization.XmlElement("SavePassword")]
        public bool SavePassword { get; set; }

        /// <summary>
        /// "Browser.EnhancedProtectionEnabled "の値
        /// </summary>
        [System.Xml.Serialization.XmlElement("SafeBrowsing")]
        public bool SafeBrowsing { get; set; }

        /// <summary>
        /// “TrackingDenial”の設定値
        /// </summary>
        [System.Xml.Serialization.XmlElement("TrackingDenial")]
        public bool TrackingDenial { get; set; }
    }

    /// <summary>
    /// Chromiumクラス
    /// </summary>
    [Serializable()]
    public class ChromiumEdge
    {
        /// <summary>
        /// インストールの有無
        /// </summary>
        [System.Xml.Serialization.XmlElement("Installed")]
        public bool Installed { get; set; }

        /// <summary>
        /// バージョン
        /// </summary>
        [System.Xml.Serialization.XmlElement("Version")]
        [System.ComponentModel.DefaultValue("")]
        public string Version { get; set; }

        /// <summary>
        /// “AllowInsecureLocalhost”の設定値
        /// </summary>
        [System.Xml.Serialization.XmlElement("Allowsxs")]
        [System.ComponentModel.DefaultValue(0)]
        public int Allowsxs { get; set; }

        /// <summary>
        /// “SyncDisabled”の設定値
        /// </summary>
        [System.Xml.Serialization.XmlElement("SyncDisabled")]
        [System.ComponentModel.DefaultValue("")]
        public string SyncDisabled { get; set; }

        /// <summary>
        /// “PasswordManagerEnabled”の設定値
        /// </summary>
        [System.Xml.Serialization.XmlElement("PasswordManagerEnabled")]
        [System.ComponentModel.DefaultValue("")]
        public string PasswordManagerEnabled { get; set; }

        /// <summary>
        /// “TrackingPrevention”の設定値
        /// </summary>
        [System.Xml.Serialization.XmlElement("TrackingPrevention")]
        [System.ComponentModel.DefaultValue("")]
        public string TrackingPrevention { get; set; }

        /// <summary>
        /// “ConfigureDoNotTrack”の設定値
        /// </summary>
        [System.Xml.Serialization.XmlElement("ConfigureDoNotTrack")]
        [System.ComponentModel.DefaultValue("")]
        public string ConfigureDoNotTrack { get; set; }

        /// <summary>
        /// “SmartScreenEnabled”の設定値
        /// </summary>
        [System.Xml.Serialization.XmlElement("SmartScreenEnabled")]
        [System.ComponentModel.DefaultValue("")]
        public string SmartScreenEnabled { get; set; }

        /// <summary>
        /// “SmartScreenPuaEnabled”の設定値
        /// </summary>
        [System.Xml.Serialization.XmlElement("SmartScreenPuaEnabled")]
        [System.ComponentModel.DefaultValue("")]
        public string SmartScreenPuaEnabled { get; set; }

        /// <summary>
        /// ポリシー(Chromium)のPreferencesファイルの詳細情報
        /// </summary>
        [System.Xml.Serialization.XmlElement("Preferences")]
        public List<PreferencesEdge> Preferences { get; set; }

        /// <summary>
        /// ポリシー(Chromium)のLocalStateファイルの詳細情報
        /// </summary>
        [System.Xml.Serialization.XmlElement("LocalState")]
        public LocalStateEdge LocalState { get; set; }
    }

    /// <summary>
    /// Chromiumポリシーのデーター構造(Preferences)
    /// </summary>
    [Serializable()]
    public class PreferencesEdge
    {
        /// <summary>
        /// “sync_requested”の設定値。値はビットの組み合わせにより一つの項目に複数の意味を持たせています(b1 + b2 + ・・・)
        /// b0001:	Syncサーバーへのアクセス(ユーザアカウント作成時に設定).
        /// b0010:	Syncブックマーク情報.
        /// b0100:	SyncパスワードなどFormに入力した情報.
        /// b1000:	Sync自動入力情報.
        /// </summary>
        [System.Xml.Serialization.XmlElement("SyncRequested")]
        public bool SyncRequested { get; set; }

        /// <summary>
        /// “credentials_enable_service”の設定値。“SavePassword”を取るために利用しています
        /// </summary>
        [System.Xml.Serialization.XmlElement("CredentialsEnableService")]
        public bool CredentialsEnableService { get; set; }

        /// <summary>
        /// “enhanced_tracking_prevention”の設定値
        /// </summary>
        [System.Xml.Serialization.XmlElement("EnhancedTrackingPrevention")]
        public int EnhancedTrackingPrevention { get; set; }

        /// <summary>
        /// “enable_do_not_track”の設定値
        /// </summary>
        [System.Xml.Serialization.XmlElement("EnableDoNotTrack")]
        public bool EnableDoNotTrack { get; set; }
    }

    /// <summary>
    /// Chromiumポリシーのデーター構造(LocalState)
    /// </summary>
    [Serializable()]
    public class LocalStateEdge
    {
        /// <summary>
        /// “SmartscreenEnabled”の設定値
        /// </summary>
        [System.Xml.Serialization.XmlElement("SmartscreenEnabled")]
        public bool SmartscreenEnabled { get; set; }

        /// <summary>
        /// “SmartscreenPuaProtectionEnabled”の設定値
        /// </summary>
        [System.Xml.Serialization.XmlElement("SmartscreenPuaProtectionEnabled")]
        public bool SmartscreenPuaProtectionEnabled { get; set; }
    }
}
