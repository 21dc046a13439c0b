/*
 * Record of one OS entry: names, SupportLimitDate and version parts as strings, Is64BitOS, Android
 * name and version, and Valid and Visible flags. Each is keyed by a constant equal to its property
 * name. The fourteen-argument constructor fills every member but ProductNameVersion. Clone gives a
 * copy that a caller can change without altering the original.
 */
namespace Melvato.BzProduct.Common
{
	public class BzMPDicOSInfo
	{
		public const string CODE = "Code";

		public const string PRODUCTNAME = "ProductName";

		public const string PRODUCTSHORTNAME = "ProductShortName";

		public const string SUPPORTLIMITDATE = "SupportLimitDate";

		public const string MAJORVERSION = "MajorVersion";

		public const string MINORVERSION = "MinorVersion";

		public const string SUITEPERSONAL = "SuitePersonal";

		public const string SERVICEPACKMAJORVERSION = "ServicePackMajorVersion";

		public const string SERVICEPACKMINORVERSION = "ServicePackMinorVersion";

		public const string IS64BITOS = "Is64BitOS";

		public const string PRODUCTNAMEVERSION = "ProductNameVersion";

		public const string ANDROIDNAME = "AndroidName";

		public const string ANDROIDVERSION = "AndroidVersion";

		public const string VALID = "Valid";

		public const string VISIBLE = "Visible";

		public int Code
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

		public string SupportLimitDate
		{
			get;
			set;
		}

		public string MajorVersion
		{
			get;
			set;
		}

		public string MinorVersion
		{
			get;
			set;
		}

		public string SuitePersonal
		{
			get;
			set;
		}

		public string ServicePackMajorVersion
		{
			get;
			set;
		}

		public string ServicePackMinorVersion
		{
			get;
			set;
		}

		public bool Is64BitOS
		{
			get;
			set;
		}

		public string ProductNameVersion
		{
			get;
			set;
		}

		public string AndroidName
		{
			get;
			set;
		}

		public string AndroidVersion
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
		/// Leaves every string null, Code 0 and all flags false.
		/// </summary>
		public BzMPDicOSInfo()
		{
		}

		/// <summary>
		/// ProductNameVersion is not among the arguments, so it stays null after this constructor.
		/// </summary>
		public BzMPDicOSInfo(int code, string productName, string productShortName, string supportLimitDate, string majorVersion, string minorVersion, string suitePersonal, string servicePackMajorVersion, string servicePackMinorVersion, bool is64BitOS, string androidName, string androidVersion, bool valid, bool visible)
		{
			Code = code;
			ProductName = productName;
			ProductShortName = productShortName;
			SupportLimitDate = supportLimitDate;
			MajorVersion = majorVersion;
			MinorVersion = minorVersion;
			SuitePersonal = suitePersonal;
			ServicePackMajorVersion = servicePackMajorVersion;
			ServicePackMinorVersion = servicePackMinorVersion;
			Is64BitOS = is64BitOS;
			AndroidName = androidName;
			AndroidVersion = androidVersion;
			Valid = valid;
			Visible = visible;
		}

		/// <summary>
		/// MemberwiseClone copies each field. Every member is an int, bool or immutable string, so
		/// setting a property on the copy leaves the original unchanged. For example, cloning and
		/// then setting the copy's Visible to false keeps the original's Visible as it was.
		/// </summary>
		public BzMPDicOSInfo Clone()
		{
			return (BzMPDicOSInfo)MemberwiseClone();
		}
	}
}
