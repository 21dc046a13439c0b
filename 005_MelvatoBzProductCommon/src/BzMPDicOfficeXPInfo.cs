/*
 * Record of Code, SKUVersion, ProductName and Valid, each with a key constant equal to its
 * property name.
 */
namespace Melvato.BzProduct.Common
{
	public class BzMPDicOfficeXPInfo
	{
		public const string CODE = "Code";

		public const string SKUVERSION = "SKUVersion";

		public const string PRODUCTNAME = "ProductName";

		public const string VALID = "Valid";

		public int Code
		{
			get;
			set;
		}

		public string SKUVersion
		{
			get;
			set;
		}

		public string ProductName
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
		/// Leaves SKUVersion and ProductName null, Code 0 and Valid false.
		/// </summary>
		public BzMPDicOfficeXPInfo()
		{
		}

		public BzMPDicOfficeXPInfo(int code, string skuVersion, string productName, bool valid)
		{
			Code = code;
			SKUVersion = skuVersion;
			ProductName = productName;
			Valid = valid;
		}
	}
}
