/*
 * Record of Code, Path and Valid; each string constant equals the name of one property.
 */
namespace Melvato.BzProduct.Common
{
	public class BzMPDicChromiumEdgeExecFile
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
	}
}
