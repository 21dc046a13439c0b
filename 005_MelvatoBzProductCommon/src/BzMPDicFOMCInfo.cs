/*
 * Plain record of Code, TargetProcess, Valid and Visible, whose constants each equal one
 * property's name. It is built either empty or through one of two constructors.
 */
namespace Melvato.BzProduct.Common
{
	public class BzMPDicFOMCInfo
	{
		public const string CODE = "Code";

		public const string TARGETPROCESS = "TargetProcess";

		public const string VALID = "Valid";

		public const string VISIBLE = "Visible";

		public int Code
		{
			get;
			set;
		}

		public string TargetProcess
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

		public BzMPDicFOMCInfo()
		{
		}

		/// <summary>
		/// Visible is not assigned here, so it stays false; use the four-argument form to set it.
		/// </summary>
		public BzMPDicFOMCInfo(int code, string targetProcess, bool valid)
		{
			Code = code;
			TargetProcess = targetProcess;
			Valid = valid;
		}

		public BzMPDicFOMCInfo(int code, string targetProcess, bool valid, bool visible)
		{
			Code = code;
			TargetProcess = targetProcess;
			Valid = valid;
			Visible = visible;
		}
	}
}
