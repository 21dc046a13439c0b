/*
 * Record tying an IE version range, IE_MinVersion to IE_MaxVersion, to an OS major and minor
 * version and a server flag. It also holds a SupportLimitDate string, Code, Valid and Visible.
 * Unlike BzMPDicIEInfo, the versions here are ints, so they can be compared as numbers.
 */
namespace Melvato.BzProduct.Common
{
	public class BzMPDicIEOSInfo
	{
		public const string CODE = "Code";

		public const string IE_MIN_VERSION = "IE_MinVersion";

		public const string IE_MAX_VERSION = "IE_MaxVersion";

		public const string SUPPORT_LIMIT_DATE = "SupportLimitDate";

		public const string OS_MAJOR_VERSION = "OS_MajorVersion";

		public const string OS_MINOR_VERSION = "OS_MinorVersion";

		public const string IS_SERVER_OS = "IsServerOs";

		public const string VALID = "Valid";

		public const string VISIBLE = "Visible";

		public int Code
		{
			get;
			set;
		}

		public int IE_MinVersion
		{
			get;
			set;
		}

		public int IE_MaxVersion
		{
			get;
			set;
		}

		public string SupportLimitDate
		{
			get;
			set;
		}

		public int OS_MajorVersion
		{
			get;
			set;
		}

		public int OS_MinorVersion
		{
			get;
			set;
		}

		public bool IsServerOs
		{
			get;
			set;
		}

		public bool Valid
		{
			get;
			set;
		}

		public bool Visible
		{
			get;
			set;
		}

		/// <summary>
		/// Leaves the version range and OS numbers at 0, the date null and all flags false.
		/// </summary>
		public BzMPDicIEOSInfo()
		{
		}

		/// <summary>
		/// Takes nine arguments in the order the properties are declared. Each snake_case name maps
		/// to its property, for example os_major_version to OS_MajorVersion.
		/// </summary>
		public BzMPDicIEOSInfo(int code, int ie_min_version, int ie_max_version, string support_limit_date, int os_major_version, int os_minor_version, bool is_server_os, bool valid, bool visible)
		{
			Code = code;
			IE_MinVersion = ie_min_version;
			IE_MaxVersion = ie_max_version;
			SupportLimitDate = support_limit_date;
			OS_MajorVersion = os_major_version;
			OS_MinorVersion = os_minor_version;
			IsServerOs = is_server_os;
			Valid = valid;
			Visible = visible;
		}
	}
}
