/*
 * Plain record of Code, DisplayName, PublisherName, DisplayVersion and Valid. Each constant string
 * equals one property's name, and the full constructor sets all five in one call.
 */
namespace Melvato.BzProduct.Common
{
	public class BzMPDicEncryptionSoftware
	{
		public const string CODE = "Code";

		public const string DISPLAY_NAME = "DisplayName";

		public const string PUBLISHER_NAME = "PublisherName";

		public const string DISPLAY_VERSION = "DisplayVersion";

		public const string VALID = "Valid";

		public int Code
		{
			get;
			set;
		}

		public string DisplayName
		{
			get;
			set;
		}

		public string PublisherName
		{
			get;
			set;
		}

		public string DisplayVersion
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
		/// Leaves the three strings null, Code 0 and Valid false.
		/// </summary>
		public BzMPDicEncryptionSoftware()
		{
		}

		public BzMPDicEncryptionSoftware(int code, string displayName, string publisherName, string displayVersion, bool valid)
		{
			Code = code;
			DisplayName = displayName;
			PublisherName = publisherName;
			DisplayVersion = displayVersion;
			Valid = valid;
		}
	}
}
