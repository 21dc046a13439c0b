/*
 * Record of Code, IE_Version, Version, SvcVersion, SupportLimitDate, Valid and Visible, where all
 * version and date values are strings. The seven-argument constructor sets each of them.
 */
namespace Melvato.BzProduct.Common
{
	public class BzMPDicIEInfo
	{
		public const string CODE = "Code";

		public const string IE_VERSION = "IE_Version";

		public const string VERSION = "Version";

		public const string VERSION2 = "Version2";

		public const string SVCVERSION = "SvcVersion";

		public const string SUPPORTLIMITDATE = "SupportLimitDate";

		public const string VALID = "Valid";

		public const string VISIBLE = "Visible";

		public int Code
		{
			get;
			set;
		}

		public string IE_Version
		{
			get;
			set;
		}

		public string Version
		{
			get;
			set;
		}

		public string SvcVersion
		{
			get;
			set;
		}

		public string SupportLimitDate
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
		/// Leaves every string null, Code 0 and both flags false.
		/// </summary>
		public BzMPDicIEInfo()
		{
		}

		/// <summary>
		/// Arguments map one to one in order, for example ie_version to IE_Version and svcversion
		/// to SvcVersion.
		/// </summary>
		public BzMPDicIEInfo(int code, string ie_version, string version, string svcversion, string supportLimitDate, bool valid, bool visible)
		{
			Code = code;
			IE_Version = ie_version;
			Version = version;
			SvcVersion = svcversion;
			SupportLimitDate = supportLimitDate;
			Valid = valid;
			Visible = visible;
		}
	}
}
