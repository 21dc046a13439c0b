/*
 * Six plain data holders keep the values of one row each: capture list, mail domain list,
 * forbidden logon user list, excluded folder list, log file extension list and process list. Each
 * type keeps its values in private fields behind get/set properties and offers public string
 * constants with the key names those values are stored under. The types share no state, and apart
 * from constructors and empty finalizers they have no methods. The parameterless constructors
 * start strings at empty and integers at zero, except for the domain list's extension array. Most
 * parameterized constructors copy their arguments into the properties unchanged.
 */
namespace Melvato.BzProduct.Common
{
	/// <summary>
	/// キャプチャリストを示す Dictionary のキー項目
	/// </summary>
	public class BzMPDicDTKCaptureList
	{
		#region キー項目
		/// <summary>
		/// Backing fields for the capture-list key. They are read and written only through the
		/// matching properties below, and both constructors assign them through those properties.
		/// </summary>
		private string szCaptureAppKey;
		private string szCaptureKeywordKey;
		private int iCaptureTakeFlagKey;
		#endregion

		#region Key 名アクセサ
		/// <summary>
		/// Key name strings with a "_0" suffix that differ from the property names. Code that reads
		/// or writes values by key must use these constants, not the property names.
		/// </summary>
		public const string Key_CaptureApp			= "szCaptureApp_0";
		public const string Key_CaptureKeyword		= "szCaptureKeyword_0";
		public const string Key_CaptureTakeFlag		= "iCaptureTakeFlag_0";
		#endregion

		#region テーブル項目名アクセサ
		public string CaptureApp
		{
			get { return this.szCaptureAppKey; }
			set { this.szCaptureAppKey = value; }
		}
		public string CaptureKeyword
		{
			get { return this.szCaptureKeywordKey; }
			set { this.szCaptureKeywordKey = value; }
		}
		public int CaptureTakeFlag
		{
			get { return this.iCaptureTakeFlagKey; }
			set { this.iCaptureTakeFlagKey = value; }
		}
		#endregion

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public BzMPDicDTKCaptureList()
		{
			// Strings start empty rather than null, and the flag starts at zero, so a default
			// instance can be read without null checks.
			this.CaptureApp = string.Empty;
			this.CaptureKeyword = string.Empty;
			this.CaptureTakeFlag = 0;
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public BzMPDicDTKCaptureList(string app, string key ,int flag)
		{
			// Arguments are stored without checks. Passing null for app or key leaves that
			// property null, unlike the parameterless constructor.
			this.CaptureApp		= app;
			this.CaptureKeyword	= key;
			this.CaptureTakeFlag	= flag;
		}

		/// <summary>
		/// デストラクタ
		/// </summary>
		~BzMPDicDTKCaptureList()
		{
		}
	}

	/// <summary>
	/// ドメインリストを示す Dictionary のキー項目
	/// </summary>
	public class BzMPDicDTKDomainList
	{
		#region キー項目
		/// <summary>
		/// Mail-domain settings: one name string, four integer settings and an array of extension
		/// strings that pairs with Key_Extension.
		/// </summary>
		private string szMailDomainNameKey;
		private int iMailDomainControlKey;
		private int iMailDomainExcludeAttachDetKey;
		private int iMailDomainGetMailSendLogKey;
		private int iMailDomainSaveOrgFileKey;

		/// <summary>
		/// The Extension property stores and returns this array reference as it is, so a caller
		/// that changes the returned array changes this instance's data.
		/// </summary>
		private string[] szExtensionKey;
		#endregion

		#region Key 名アクセサ
		public const string Key_MailDomainName				= "szMailDomainName";
		public const string Key_MailDomainControl			= "iMailDomainControl";
		public const string Key_MailDomainExcludeAttachDet	= "iMailDomainExcludeAttachDet";
		public const string Key_MailDomainGetMailSendLog		= "iMailDomainGetMailSendLog";
		public const string Key_MailDomainSaveOrgFile		= "iMailDomainSaveOrgFile";

		public const string Key_Extension					= "szExtension";
		#endregion

		#region テーブル項目名アクセサ
		public string MailDomainName
		{
			get { return this.szMailDomainNameKey; }
			set { this.szMailDomainNameKey = value; }
		}
		public int MailDomainControl
		{
			get { return this.iMailDomainControlKey; }
			set { this.iMailDomainControlKey = value; }
		}
		public int MailDomainExcludeAttachDet
		{
			get { return this.iMailDomainExcludeAttachDetKey; }
			set { this.iMailDomainExcludeAttachDetKey = value; }
		}
		public int MailDomainGetMailSendLog
		{
			get { return this.iMailDomainGetMailSendLogKey; }
			set { this.iMailDomainGetMailSendLogKey = value; }
		}
		public int MailDomainSaveOrgFile
		{
			get { return this.iMailDomainSaveOrgFileKey; }
			set { this.iMailDomainSaveOrgFileKey = value; }
		}

		public string[] Extension
		{
			get { return this.szExtensionKey; }
			set { this.szExtensionKey = value; }
		}
		#endregion

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public BzMPDicDTKDomainList()
		{
			// Extension is not assigned here, so on a default instance it stays null until it is
			// set. The other fields start at empty or zero.
			this.MailDomainName				= string.Empty;
			this.MailDomainControl			= 0;
			this.MailDomainExcludeAttachDet	= 0;
			this.MailDomainGetMailSendLog	= 0;
			this.MailDomainSaveOrgFile		= 0;
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public BzMPDicDTKDomainList( string app , string key , int flag )
		{
		}

		/// <summary>
		/// デストラクタ
		/// </summary>
		~BzMPDicDTKDomainList()
		{
		}
	}


	public class BzMPDicDTKForbiddenLogonUserList
	{
		#region キー項目
		/// <summary>
		/// A command integer and a group name string, paired under the two key constants below.
		/// </summary>
		private int	buf_ForbiddenLogonUserGroupCommand;
		private string buf_ForbiddenLogonUserGroup;
		#endregion

		#region Key 名アクセサ
		public const string Key_ForbiddenLogonUserGroupCommand = "iForbiddenLogonUserGroupCommand";
		public const string Key_ForbiddenLogonUserGroup		   = "szForbiddenLogonUserGroup";
		#endregion

		#region テーブル項目名アクセサ
		public int ForbiddenLogonUserGroupCommand
		{
			get { return this.buf_ForbiddenLogonUserGroupCommand; }
			set { this.buf_ForbiddenLogonUserGroupCommand = value; }
		}
		public string ForbiddenLogonUserGroup
		{
			get { return this.buf_ForbiddenLogonUserGroup; }
			set { this.buf_ForbiddenLogonUserGroup = value; }
		}
		#endregion

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public BzMPDicDTKForbiddenLogonUserList()
		{
			// A default instance holds command zero and an empty group name.
			ForbiddenLogonUserGroupCommand = 0;
			ForbiddenLogonUserGroup		= string.Empty;
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public BzMPDicDTKForbiddenLogonUserList( int command , string group )
		{
			// Both values go straight into the properties, so a null group stays null.
			ForbiddenLogonUserGroupCommand = command;
			ForbiddenLogonUserGroup		= group;
		}
		/// <summary>
		/// デストラクタ
		/// </summary>
		~BzMPDicDTKForbiddenLogonUserList()
		{
		}
	}

	/// <summary>
	/// 除外フォルダ
	/// </summary>
	public class BzMPDicDTKExcludeFolderList
	{
		#region キー項目
		/// <summary>
		/// The effect flag is held as text, not as a number, and defaults to an empty string.
		/// </summary>
		private string buf_EffectFlg;
		private string buf_SzExcludeFolderName;
		#endregion

		#region Key 名アクセサ
		/// <summary>
		/// "effectFlg" is the same key string that the extension list and process list types use
		/// for their flag.
		/// </summary>
		public const string Key_EffectFlg                  = "effectFlg";
		public const string Key_SzExcludeFolderName        = "szExcludeFolderName";
		#endregion

		#region テーブル項目名アクセサ
		public string EffectFlg
		{
			get { return this.buf_EffectFlg; }
			set { this.buf_EffectFlg = value; }
		}
		public string SzExcludeFolderName
		{
			get { return this.buf_SzExcludeFolderName; }
			set { this.buf_SzExcludeFolderName = value; }
		}
		#endregion

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public BzMPDicDTKExcludeFolderList()
		{
			// Both strings start empty so a default instance never exposes null here.
			EffectFlg            = string.Empty;
			SzExcludeFolderName = string.Empty;
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public BzMPDicDTKExcludeFolderList( string effectflg , string szexcludefolder )
		{
			// Values are copied as given, with no trimming or validation of the folder name.
			EffectFlg            = effectflg;
			SzExcludeFolderName = szexcludefolder;
		}
		/// <summary>
		/// デストラクタ
		/// </summary>
		~BzMPDicDTKExcludeFolderList()
		{
		}
	}
	/// <summary>
	/// ログ収集ファイル拡張子
	/// </summary>
	public class BzMPDicDTKSzExtList
	{
		#region キー項目
		/// <summary>
		/// Same two-string shape as the excluded-folder type: a text flag and an extension name.
		/// </summary>
		private string buf_EffectFlg;
		private string buf_SzExtName;
		#endregion

		#region Key 名アクセサ
		public const string Key_EffectFlg          = "effectFlg";
		public const string Key_SzExtName          = "szExtName";
		#endregion

		#region テーブル項目名アクセサ
		public string EffectFlg
		{
			get { return this.buf_EffectFlg; }
			set { this.buf_EffectFlg = value; }
		}
		public string SzExtName
		{
			get { return this.buf_SzExtName; }
			set { this.buf_SzExtName = value; }
		}
		#endregion

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public BzMPDicDTKSzExtList()
		{
			// Both fields start as empty strings, not null.
			EffectFlg            = string.Empty;
			SzExtName = string.Empty;
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public BzMPDicDTKSzExtList( string effectflg , string szextname )
		{
			EffectFlg            = effectflg;
			SzExtName			= szextname;
		}
		/// <summary>
		/// デストラクタ
		/// </summary>
		~BzMPDicDTKSzExtList()
		{
		}
	}
	/// <summary>
	/// 任意操作でロギング任意操作アプリケーションリスト
	/// </summary>
	public class BzMPDicDTKProcessList
	{
		#region キー項目
		/// <summary>
		/// All four values are held as strings, including the operation and link-extension
		/// settings.
		/// </summary>
		private string buf_EffectFlg;
		private string buf_RecordOperation;
		private string buf_LingExt;
		private string buf_ProcessName;
		#endregion

		#region Key 名アクセサ
		public const string Key_EffectFlg          = "effectFlg";
		public const string Key_RecordOperation  = "iRecordOperation";
		/// <summary>
		/// Key_LinkExt stores "iLinkExt" and pairs with the LingExt property and its buf_LingExt
		/// field.
		/// </summary>
		public const string Key_LinkExt            = "iLinkExt";
		public const string Key_ProcessName        = "szProcessName";
		#endregion

		#region テーブル項目名アクセサ
		public string EffectFlg
		{
			get { return this.buf_EffectFlg; }
			set { this.buf_EffectFlg = value; }
		}
		public string RecordOperation
		{
			get { return this.buf_RecordOperation; }
			set { this.buf_RecordOperation = value; }
		}
		public string LingExt
		{
			get { return this.buf_LingExt; }
			set { this.buf_LingExt = value; }
		}
		public string ProcessName
		{
			get { return this.buf_ProcessName; }
			set { this.buf_ProcessName = value; }
		}
		#endregion

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public BzMPDicDTKProcessList()
		{
			// A default instance has all four strings empty.
			EffectFlg			= string.Empty;
			RecordOperation		= string.Empty;
			LingExt			= string.Empty;
			ProcessName			= string.Empty;
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public BzMPDicDTKProcessList( string effectflg ,string operation,string lingExt,string processName)
		{
			// The argument order is flag, operation, link extension, process name. Swapping two
			// arguments compiles silently because all four are strings.
			EffectFlg			= effectflg;
			RecordOperation		= operation;
			LingExt				= lingExt;
			ProcessName			= processName;
		}
		/// <summary>
		/// デストラクタ
		/// </summary>
		~BzMPDicDTKProcessList()
		{
		}
	}
}
