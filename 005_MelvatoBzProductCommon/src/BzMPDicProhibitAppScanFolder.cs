/*
 * Record of Code, Path and Valid with key constants equal to the property names. It has the same
 * members as BzMPDicChromiumEdgeExecFile but adds constructors.
 */
namespace Melvato.BzProduct.Common
{
	public class BzMPDicProhibitAppScanFolder
	{
		public const string CODE = "Code";

		public const string PATH = "Path";

		public const string VALID = "Valid";

		public int Code
		{
			get;
			set;
		}

		public string Path
		{
			get;
			set;
		}

		public bool Valid
		{
			get;
			set;
		}

		public BzMPDicProhibitAppScanFolder()
		{
		}

		public BzMPDicProhibitAppScanFolder(int code, string path, bool valid)
		{
			Code = code;
			Path = path;
			Valid = valid;
		}
	}
}
