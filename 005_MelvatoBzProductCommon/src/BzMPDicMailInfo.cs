/*
 * Record of a mail product entry. It holds an integer Code and Product, Version and
 * SupportLimitDate strings, and FollowNewVersion, Valid and Visible flags. It also holds the name
 * fields ProductName, ProductShortName, ProductReleaseIds and ExActProductReleaseIds. Key
 * constants equal the property names. Two constructors fill growing subsets, and any member not
 * passed keeps its default.
 */
namespace Melvato.BzProduct.Common
{
	public class BzMPDicMailInfo
	{
		public const string CODE = "Code";

		public const string PRODUCT = "Product";

		public const string VERSION = "Version";

		public const string FOLLOWNEWVERSION = "FollowNewVersion";

		public const string SUPPORTLIMITDATE = "SupportLimitDate";

		public const string VALID = "Valid";

		public const string VISIBLE = "Visible";

		public const string PRODUCTNAME = "ProductName";

		public const string PRODUCTSHORTNAME = "ProductShortName";

		public const string PRODUCTRELEASEIDS = "ProductReleaseIds";

		public const string EXACTPRODUCTRELEASEIDS = "ExActProductReleaseIds";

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

		public int Product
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

		public bool Visible
		{
			get;
			set;
		}

		public string ProductName
		{
			get;
			set;
		}

		public string ProductShortName
		{
			get;
			set;
		}

		public string ProductReleaseIds
		{
			get;
			set;
		}

		public string ExActProductReleaseIds
		{
			get;
			set;
		}

		public BzMPDicMailInfo()
		{
		}

		/// <summary>
		/// Sets six members; Visible stays false and all four name strings stay null. The arguments
		/// take product before version, which is not the order the properties are declared.
		/// </summary>
		public BzMPDicMailInfo(int code, int product, string version, bool followNewVersion, string supportLimitDate, bool valid)
		{
			Code = code;
			Product = product;
			Version = version;
			FollowNewVersion = followNewVersion;
			SupportLimitDate = supportLimitDate;
			Valid = valid;
		}

		/// <summary>
		/// Adds Visible and ProductName to the six-argument set; ProductShortName,
		/// ProductReleaseIds and ExActProductReleaseIds still stay null.
		/// </summary>
		public BzMPDicMailInfo(int code, int product, string version, bool followNewVersion, string supportLimitDate, bool valid, bool visible, string productName)
		{
			Code = code;
			Product = product;
			Version = version;
			FollowNewVersion = followNewVersion;
			SupportLimitDate = supportLimitDate;
			Valid = valid;
			Visible = visible;
			ProductName = productName;
		}
	}
}
