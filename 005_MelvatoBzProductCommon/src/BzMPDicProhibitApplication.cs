/*
 * Record of one entry with a Title, FileName, FileSize and FileHash, the Android fields
 * AndroidName, AndroidDisplayName and AndroidVersion, and Code and Valid. Each has a key constant
 * equal to the property name.
 */
namespace Melvato.BzProduct.Common
{
	public class BzMPDicProhibitApplication
	{
		public const string CODE = "Code";

		public const string TITLE = "Title";

		public const string FILENAME = "FileName";

		public const string FILESIZE = "FileSize";

		public const string FILEHASH = "FileHash";

		public const string ANDROIDNAME = "AndroidName";

		public const string ANDROIDDISPLAYNAME = "AndroidDisplayName";

		public const string ANDROIDVERSION = "AndroidVersion";

		public const string VALID = "Valid";

		public int Code
		{
			get;
			set;
		}

		public string Title
		{
			get;
			set;
		}

		public string FileName
		{
			get;
			set;
		}

		/// <summary>
		/// FileSize is held as a string, not a number, so any numeric comparison of sizes needs it
		/// parsed first.
		/// </summary>
		public string FileSize
		{
			get;
			set;
		}

		public string FileHash
		{
			get;
			set;
		}

		public string AndroidName
		{
			get;
			set;
		}

		public string AndroidDisplayName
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

		public BzMPDicProhibitApplication()
		{
		}

		/// <summary>
		/// Sets all nine members, taking them in the order the properties are declared.
		/// </summary>
		public BzMPDicProhibitApplication(int code, string title, string fileName, string fileSize, string fileHash, string androidName, string androidDisplayName, string androidVersion, bool valid)
		{
			Code = code;
			Title = title;
			FileName = fileName;
			FileSize = fileSize;
			FileHash = fileHash;
			AndroidName = androidName;
			AndroidDisplayName = androidDisplayName;
			AndroidVersion = androidVersion;
			Valid = valid;
		}
	}
}
