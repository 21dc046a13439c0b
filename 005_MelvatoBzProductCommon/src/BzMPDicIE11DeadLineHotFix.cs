/*
 * Record of Code, HotFixID and Valid, filled only through property setters because it declares no
 * constructor of its own.
 */
namespace Melvato.BzProduct.Common
{
	public class BzMPDicIE11DeadlineHotFix
	{
		public const string CODE = "Code";

		public const string HOTFIXID = "HotFixID";

		public const string VALID = "Valid";

		public int Code
		{
			get;
			set;
		}

		public string HotFixID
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
