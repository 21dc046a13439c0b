/*
 * Plain record with the same five properties and key constants as BzMPDicEdgeInfo: Code, Version
 * and SupportLimitDate as strings, and FollowNewVersion and Valid flags.
 */
namespace Melvato.BzProduct.Common
{
	public class BzMPDicFirefoxInfo
	{
		public const string CODE = "Code";

		public const string VERSION = "Version";

		public const string FOLLOWNEWVERSION = "FollowNewVersion";

		public const string SUPPORTLIMITDATE = "SupportLimitDate";

		public const string VALID = "Valid";

		public int Code
		{
			get;
			set;
		}

		public string Version
		{
			get;
			set;
		}

		public bool FollowNewVersion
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

		/// <summary>
		/// Leaves Version and SupportLimitDate null, both flags false and Code 0.
		/// </summary>
		public BzMPDicFirefoxInfo()
		{
		}

		public BzMPDicFirefoxInfo(int code, string version, bool followNewVersion, string supportLimitDate, bool valid)
		{
			Code = code;
			Version = version;
			FollowNewVersion = followNewVersion;
			SupportLimitDate = supportLimitDate;
			Valid = valid;
		}
	}
}
