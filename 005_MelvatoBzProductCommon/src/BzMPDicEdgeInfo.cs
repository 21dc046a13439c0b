/*
 * Plain record for one entry: an integer Code, Version and SupportLimitDate kept as strings, and
 * FollowNewVersion and Valid flags. Each constant string equals the name of one property.
 */
namespace Melvato.BzProduct.Common
{
	public class BzMPDicEdgeInfo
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
		/// Leaves both strings null, both flags false and Code 0 until they are set.
		/// </summary>
		public BzMPDicEdgeInfo()
		{
		}

		public BzMPDicEdgeInfo(int code, string version, bool followNewVersion, string supportLimitDate, bool valid)
		{
			Code = code;
			Version = version;
			FollowNewVersion = followNewVersion;
			SupportLimitDate = supportLimitDate;
			Valid = valid;
		}
	}
}
