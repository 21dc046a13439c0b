/*
 * Record of a SupportLimitDate and a set of OS version fields, all held as strings, with Code and
 * Valid. No constructor is declared, so an instance is filled through its setters.
 */
namespace Melvato.BzProduct.Common
{
	public class BzMPDicIE11Deadline
	{
		public const string CODE = "Code";

		public const string SUPPORTLIMITDATE = "SupportLimitDate";

		/// <summary>
		/// These OS keys have an underscore after OS, unlike the properties such as OSMajorVersion.
		/// The text of each of these keys therefore differs from the name of its property.
		/// </summary>
		public const string OS_MAJORVERSION = "OS_MajorVersion";

		public const string OS_MINORVERSION = "OS_MinorVersion";

		public const string OS_SUITEPERSONAL = "OS_SuitePersonal";

		public const string OS_SERVICEPACKMAJORVERSION = "OS_ServicePackMajorVersion";

		public const string OS_SERVICEPACKMINORVERSION = "OS_ServicePackMinorVersion";

		public const string OS_PRODUCTNAMEVERSION = "OS_ProductNameVersion";

		public const string VALID = "Valid";

		public int Code
		{
			get;
			set;
		}

		public string SupportLimitDate
		{
			get;
			set;
		}

		public string OSMajorVersion
		{
			get;
			set;
		}

		public string OSMinorVersion
		{
			get;
			set;
		}

		public string OSSuitePersonal
		{
			get;
			set;
		}

		public string OSServicePackMajorVersion
		{
			get;
			set;
		}

		public string OSServicePackMinorVersion
		{
			get;
			set;
		}

		public string OSProductNameVersion
		{
			get;
			set;
		}

		public bool Valid
		{
			get;
			set;
		}
	}
}
