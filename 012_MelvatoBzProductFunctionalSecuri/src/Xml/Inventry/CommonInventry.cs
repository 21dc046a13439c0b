using Microsoft.Win32;
using Melvato.BzProduct.Functional.SecurityCheck.Common;
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

namespace Melvato.BzProduct.Functional.SecurityCheck.Xml.Inventry
{
	/// <summary>
	/// インベントリ情報を格納するクラス
	/// </summary>
	[System.SerializableAttribute()]
	[XmlRootAttribute("BzSecInventry", IsNullable = false)]
	public class InventryXml
	{
        /// <summary>
        /// 共通情報のポリシー情報
        /// </summary>
		[XmlElement("Common")]
		public CommonInventry CommonInventry { get; set; }

        /// <summary>
        /// アンチウイルスのインベントリ情報のデータを保持する
        /// </summary>
		[XmlElement("AntiVirus")]
		public AntiVirus AntiVirus { get; set; }

        /// <summary>
        /// パスワードのインベントリ情報のデータを保持する
        /// </summary>
		[XmlElement("Password")]
		public Password Password { get; set; }

        /// <summary>
        /// OSのインベントリ情報のデータを保持する
        /// </summary>
		[XmlElement("OSInfo")]
		public OSInfo OSInfo { get; set; }

        /// <summary>
        /// OS設定のインベントリ情報のデータを保持する
        /// </summary>
		[XmlElement("OsSetting")]
		public OsSetting OsSetting { get; set; }

		/// <summary>
		/// WSUSのインベントリ情報のデータを保持する
		/// </summary>
		public Wsus Wsus { get; set; }

        /// <summary>
        /// ソフトウェアのインベントリ情報のデータを保持する
        /// </summary>
		[XmlElement("Software")]
		public Software Software { get; set; }

        /// <summary>
        /// ソフトウェア設定のインベントリ情報のデータを保持する
        /// </summary>
        [XmlElement("SoftwareSetting")]
        public SoftwareSetting SoftwareSetting { get; set; }

        /// <summary>
        /// メールソフトのインベントリ情報のデータを保持する
        /// </summary>
        [XmlElement("MailerSetting")]
        public MailerSetting MailerSetting { get; set; }

		/// <summary>
		/// 暗号化のインベントリ情報のデータを保持する
		/// </summary>
		[XmlElement("Encryption")]
		public Encryption Encryption { get; set; }

        /// <summary>
		/// メールソフトのインベントリ情報のデータを保持するリスト
		/// </summary>
		public List<MailerSetting> MailerSettingList { get; set; }

		/// <summary>
		/// Eラーニングのインベントリ情報のデータを保持する
		/// </summary>
		public Elearning Elearning { get; set; }

        /// <summary>
		/// 外部プログラム連携のインベントリ情報のデータを保持する
		/// </summary>
		public UniversalDiagnosis UniversalDiagnosis { get; set; }

		/// <summary>
		/// Only some members are created here. Elearning and UniversalDiagnosis stay null unless
		/// the file holds them, and those two are not written when null.
		/// </summary>
		public InventryXml()
		{
			// Creating these means their elements are always written, even if no collector filled
			// them in.
			this.CommonInventry = new CommonInventry();
			this.AntiVirus = new AntiVirus();
			// Password's own constructor creates nothing, so Logon, ScreenSaver, Bios and HardDisk
			// are still null here.
			this.Password = new Password();
			this.OSInfo = new OSInfo();
			// Wsus has no XmlElement, so its element name is the property name.
			this.Wsus = new Wsus();
            // OsSetting is created, but GuestAccount, ShareFolder and WelcomeScreen inside it stay
            // null.
            this.OsSetting = new OsSetting();
            // Software is created, but none of its product results are. Each stays null until it
            // is assigned.
            this.Software = new Software();
            this.SoftwareSetting = new SoftwareSetting();
            // This single MailerSetting is kept apart from MailerSettingList, and both are
            // written.
            this.MailerSetting = new MailerSetting();
			// DetailMessageList inside is not created here, so it is null until an entry is added
			// or read.
			this.Encryption = new Encryption();
			// Without XmlElement the list is written inside a MailerSettingList wrapper element,
			// with one MailerSetting per entry.
			MailerSettingList = new List<MailerSetting>();
		}
	}

    /// <summary>
	/// 共通設定のインベントリ情報を格納するクラス
	/// </summary>
	[System.SerializableAttribute()]
    public class CommonInventry
    {
        /// <summary>
		/// LogonUser
		/// </summary>
        [XmlElement("LogonUser")]
        public string LogonUser { get; set; }

        /// <summary>
        /// SID
        /// </summary>
		[XmlElement("SID")]
        public string SID { get; set; }

        /// <summary>
        /// OsId
        /// </summary>
        [XmlElement("OsId")]
        public int OsId { get; set; }

        /// <summary>
        /// Model
        /// </summary>
        [XmlElement("Model")]
        public string Model { get; set; }

        /// <summary>
        /// PolicyInfoID
        /// </summary>
        [XmlElement("PolicyInfoID")]
        public int PolicyInfoID { get; set; }

        /// <summary>
        /// PolicyVersion
        /// </summary>
        [XmlElement("PolicyVersion")]
        public string PolicyVersion { get; set; }

        /// <summary>
        /// OsMajorVersion
        /// </summary>
        [XmlElement("OsMajorVersion")]
        public int OsMajorVersion { get; set; }

        /// <summary>
        /// OsMinorVersion
        /// </summary>
        [XmlElement("OsMinorVersion")]
        public int OsMinorVersion { get; set; }

        /// <summary>
        /// AgentVersion
        /// </summary>
        [XmlElement("AgentVersion")]
        public string AgentVersion { get; set; }

		/// <summary>
		/// 64BitOS
		/// </summary>
		[XmlElement("64BitOS")]
		public bool Is64BitOS { get; set; }

        /// <summary>
        /// デバイスID
        /// </summary>
        [XmlElement("DeviceId")]
        public string DeviceId { get; set; }

    }

    /// <summary>
	/// メーラーの情報を保持する
	/// </summary>
	[System.SerializableAttribute()]
	public class MailerSetting
	{
		/// <summary>
		/// バージョンを保持する
		/// </summary>
		[XmlElement("Version")]
		public string Version { get; set; }

		/// <summary>
		/// 情報取得結果を保持する(true:成功、false:失敗)
		/// </summary>
		[XmlElement("Result")]
		public bool Result { get; set; }

		/// <summary>
		/// メッセージIdを保持する
		/// </summary>
		[XmlElement("MessageId")]
		public string MessageId { get; set; }

		/// <summary>
		/// 既定のメールソフト
		/// </summary>
		[XmlElement("DefaultMailSoft")]
		public int DefaultMailSoft { get; set; }

		/// <summary>
		/// メーラーのインストール状態を保持する(true:インストール済み、false:未インストール)
		/// </summary>
		[XmlElement("Installed")]
		public bool Installed { get; set; }

		/// <summary>
		/// thunderbirdのみ。初期化している状態か保持する(true:初期化済み、false:未初期化)
		/// </summary>
		[XmlElement("ThunderbirdProfiles")]
		public bool ThunderbirdProfiles { get; set; }

		/// <summary>
		/// その他のメールアカウント状態を保持する(true:アカウント設定済み、false:アカウント未設定)
		/// </summary>
		[XmlElement("AccountSetting")]
		public bool AccountSetting { get; set; }

		/// <summary>
		/// thunderbirdのみ。設定済みユーザの名称
		/// </summary>
		[XmlElement("UserName")]
		public string UserName { get; set; }

		/// <summary>
		/// メーラーのバージョン情報を保持する
		/// </summary>
		[XmlElement("MailSoftVersion")]
		public string MailSoftVersion { get; set; }

		/// <summary>
		/// プレビュー表示設定を保持する(true:する、false:しない)
		/// </summary>
		[XmlElement("MailSettingPreview")]
		public bool MailSettingPreview { get; set; }

		/// <summary>
		/// プレビュー表示設定の取得失敗を保持する
		/// </summary>
		[XmlElement("MailSettingFailGetPreview")]
		public bool MailSettingFailGetPreview { get; set; }

		/// <summary>
		/// HTML送信禁止設定を保持する(true:禁止する、false:禁止しない)
		/// </summary>
		[XmlElement("MailSettingSendHTML")]
		public bool MailSettingSendHTML { get; set; }

		/// <summary>
		/// HTML表示設定を保持する(true:表示しない、false:表示する)
		/// </summary>
		[XmlElement("MailSettingReadHTML")]
		public bool MailSettingReadHTML { get; set; }

		/// <summary>
		/// 受信メール返信時の引用符設定を保持する(true:行う、false:行わない)
		/// </summary>
		[XmlElement("MailSettingReplyToOriginal")]
		public bool MailSettingReplyToOriginal { get; set; }

		/// <summary>
		/// 受信サーバ設定を保持する
		/// </summary>
		[XmlElement("ReceiveServerSetting")]
		public List<ReceiveServerSettingResult> ReceiveServerSetting { get; set; }

		/// <summary>
		/// 送信サーバ設定を保持する
		/// </summary>
		[XmlElement("SendServerSetting")]
		public List<SendServerSettingResult> SendServerSetting { get; set; }

		/// <summary>
		/// サーバ接続パスワードを保存しない設定を保持する
		/// </summary>
		[XmlElement("ServerConnectionPasswordNotSave")]
		public bool ServerConnectionPasswordNotSave { get; set; }

		/// <summary>
		/// 外部コンテンツブロック設定を保持する(true:有効、false:無効)
		/// </summary>
		[XmlElement("MailSettingBlockExtContent")]
		public bool MailSettingBlockExtContent { get; set; }

		/// <summary>
		/// マクロ設定を保持する
		/// </summary>
		[XmlElement("MailSettingMacroLevel")]
		public bool MailSettingMacroLevel { get; set; }

		/// <summary>
		/// オブジェクトモデルガード設定を保持する(true:有効、false:無効)
		/// </summary>
		[XmlElement("MailSettingObjectModelGuard")]
		public bool MailSettingObjectModelGuard { get; set; }

		/// <summary>
		/// オートコンプリート設定を保持する(true:有効、false:無効)
		/// </summary>
		[XmlElement("MailSettingAutoComplete")]
		public bool MailSettingAutoComplete { get; set; }

		/// <summary>
		/// 署名付きメールの読み取り設定を保持する(true:プレーンテキストとすべての添付ファイルを表示する、false:標準設定)
		/// </summary>
		[XmlElement("MailSettingReadSignedAsPlain")]
		public bool MailSettingReadSignedAsPlain { get; set; }

        /// <summary>
        /// MAILバージョン
        /// </summary>
        [XmlElement("MailVersion")]
        public string MailVersion { get; set; }

        /// <summary>
        /// Office ProductIdのセット
        /// </summary>
        [XmlElement("ProductReleaseIds")]
        public string ProductReleaseIds { get; set; }
    }

    /// <summary>
	/// メール設定の受信サーバ情報を格納するクラス
	/// </summary>
	[System.SerializableAttribute()]
	public class ReceiveServerSettingResult
	{
        /// <summary>
        /// 受信サーバ名
        /// </summary>
		[XmlElement("ReceiveServerName")]
		public string ReceiveServerName { get; set; }

		/// <summary>
		/// 受信サーバ待ち受けポート
		/// </summary>
		[XmlElement("ReceiveServerPort")]
		public int ReceiveServerPort { get; set; }

        /// <summary>
        /// 受信サーバタイプ
        /// </summary>
		[XmlElement("ReceiveServerType")]
		public int ReceiveServerType { get; set; }
	}

	/// <summary>
	/// 送信サーバの情報
	/// </summary>
	[System.SerializableAttribute()]
	public class SendServerSettingResult
	{
		/// <summary>
		/// 送信サーバ名
		/// </summary>
		[XmlElement("SendServerName")]
		public string SendServerName { get; set; }

		/// <summary>
		/// 送信サーバ待ち受けポート
		/// </summary>
		[XmlElement("SendServerPort")]
		public int SendServerPort { get; set; }
	}

    /// <summary>
    /// OSのインベントリ情報を格納するクラス
    /// </summary>
    [System.SerializableAttribute()]
    public class OSInfo
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public OSInfo()
        {
            // Without XmlElement, the adapters are written inside a NetworkAdapter wrapper
            // element. The list exists even when none are read.
            NetworkAdapter = new List<InvNetworkAdapter>();
        }

        /// <summary>
        /// バージョンを返す
        /// </summary>
        public string Version { get; set; }

        /// <summary>
        /// 情報取得結果
        /// </summary>
        public bool Result { get; set; }

        /// <summary>
        /// メッセージID
        /// </summary>
        public string MessageId { get; set; }

        /// <summary>
        /// OSのメジャーバージョン
        /// </summary>
        public int MajorVersion { get; set; }

        /// <summary>
        /// OSのマイナーバージョン
        /// </summary>
        public int MinorVersion { get; set; }

        /// <summary>
        /// Personal版かどうか
        /// </summary>
        public int SuitePersonal { get; set; }

        /// <summary>
        /// サービスパックのバージョン(major)
        /// </summary>
        public int ServicePackMajorVersion { get; set; }

        /// <summary>
        /// サービスパックのバージョン(minor)
        /// </summary>
        public int ServicePackMinorVersion { get; set; }

        /// <summary>
        /// 64BitOSかどうか
        /// </summary>
        public bool Is64BitOS { get; set; }

        /// <summary>
        /// ネットワークアダプタを格納するクラス
        /// </summary>
        public List<InvNetworkAdapter> NetworkAdapter { get; set; }

        /// <summary>
        /// Written as 0 when no value is set.
        /// </summary>
        public int BuildNo { get; set; }

        /// <summary>
        /// These two are written only when they are not null.
        /// </summary>
        public string ProductNameVersion { get; set; }
        /// <summary>
        /// Written only when not null, like ProductNameVersion.
        /// </summary>
        public string EditionMMS { get; set; }
    }

    /// <summary>
    /// ネットワークアダプタ
    /// </summary>
    [System.SerializableAttribute()]
    public class InvNetworkAdapter
    {
        /// <summary>
        /// ipaddress
        /// </summary>
        public List<string> ipaddress { get; set; }

        /// <summary>
        /// macaddress
        /// </summary>
        public string macaddress { get; set; }
    }

    /// <summary>
    /// OS設定のインベントリ情報を格納するクラス
    /// </summary>
    [System.SerializableAttribute()]
    public class OsSetting
    {
        /// <summary>
        /// バージョン
        /// </summary>
        [XmlElement("Version")]
        public string Version { get; set; }

      	/// <summary>
		/// ゲストアカウントの取得結果とメッセージとアカウント情報
		/// </summary>

		[XmlElement("GuestAccount")]
		public GuestAccountResult GuestAccount { get; set; }

        /// <summary>
        /// 共有フォルダの設定の取得結果とメッセージと共有フォルダ
        /// </summary>
        [XmlElement("ShareFolder")]
        public ShareFolderResult ShareFolder { get; set; }

		/// <summary>
		/// ウェルカムスクリーンの取得結果とメッセージとウェルカムスクリーン設定
		/// </summary>

		[XmlElement("WelcomeScreen")]
		public WelcomeScreenResult WelcomeScreen { get; set; }
    }

    /// <summary>
    /// ゲストアカウントの判定結果クラス
    /// </summary>
    [System.Serializable]
    public class GuestAccountResult
    {
        /// <summary>
        /// 取得結果
        /// </summary>
        [XmlElement("Result")]
        public bool Result { get; set; }

        /// <summary>
        /// メッセージ
        /// </summary>
        [XmlElement("MessageId")]
        public string MessageId { get; set; }

        /// <summary>
        /// 判定結果
        /// </summary>
        [XmlElement("CheckResult")]
        public bool CheckResult { get; set; }

        /// <summary>
        /// アカウント名
        /// </summary>
        [XmlElement("AccountName")]
        public string AccountName { get; set; }
    }

	/// <summary>
	/// 共有フォルダの判定結果クラス
	/// </summary>
	[System.Serializable]
	public class ShareFolderResult
	{
		/// <summary>
		/// 取得結果
		/// </summary>
		[XmlElement("Result")]
		public bool Result { get; set; }

		/// <summary>
		/// メッセージ
		/// </summary>
		[XmlElement("MessageId")]
		public string MessageId { get; set; }

		/// <summary>
		/// 判定結果
		/// </summary>
		[XmlElement("CheckResult")]
		public bool CheckResult { get; set; }

		/// <summary>
		/// 共有フォルダ共有の一覧。
		/// </summary>
		[XmlElement("ShereFolderSetting")]
		public List<ShereFolderSetting> ShareFolderSetting { get; set; }
	}

	/// <summary>
	/// 共有フォルダセッティング
	/// </summary>
	[System.Serializable]
	public class ShereFolderSetting
	{
		/// <summary>
		/// 共有名
		/// </summary>
		[XmlElement("ShareName")]
		public string ShareName { get; set; }

		/// <summary>
		/// 共有フォルダ名
		/// </summary>
		[XmlElement("FolderName")]
		public string FolderName { get; set; }

		/// <summary>
		/// ユーザ名
		/// </summary>
		[XmlElement("UserName")]
		public string UserName { get; set; }
	}

	/// <summary>
	/// ｳｪﾙｶﾑｽｸﾘｰﾝの判定結果クラス
	/// </summary>
	[System.Serializable]
	public class WelcomeScreenResult
    {
        /// <summary>
        /// 取得結果
        /// </summary>
        [XmlElement("Result")]
        public bool Result { get; set; }

        /// <summary>
        /// メッセージ
        /// </summary>
        [XmlElement("MessageId")]
        public string MessageId { get; set; }

        /// <summary>
        /// 使用設定
        /// </summary>
        [XmlElement("Enabled")]
        public bool Enabled { get; set; }
    }
}
