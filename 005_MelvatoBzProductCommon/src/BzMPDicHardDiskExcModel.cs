/*
 * Plain record of Code, Model, Explanation and Valid, with one name constant per property; it has
 * the same shape as BzMPDicHardDiskModel.
 */
namespace Melvato.BzProduct.Common
{
	public class BzMPDicHardDiskExcModel
	{
		public const string CODE = "Code";

		public const string MODEL = "Model";

		public const string EXPLANATION = "Explanation";

		public const string VALID = "Valid";

		public int Code
		{
			get;
			set;
		}

		public string Model
		{
			get;
			set;
		}

		public string Explanation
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
		/// Leaves Model and Explanation null, Code 0 and Valid false.
		/// </summary>
		public BzMPDicHardDiskExcModel()
		{
		}

		public BzMPDicHardDiskExcModel(int code, string model, string explanation, bool valid)
		{
			Code = code;
			Model = model;
			Explanation = explanation;
			Valid = valid;
		}
	}
}
