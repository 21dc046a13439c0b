/*
 * Plain record of Code, Model, Explanation and Valid whose constants equal the property names; its
 * members match BzMPDicHardDiskExcModel one for one.
 */
namespace Melvato.BzProduct.Common
{
	public class BzMPDicHardDiskModel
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
		/// All members keep their defaults: 0, null and false.
		/// </summary>
		public BzMPDicHardDiskModel()
		{
		}

		public BzMPDicHardDiskModel(int code, string model, string explanation, bool valid)
		{
			Code = code;
			Model = model;
			Explanation = explanation;
			Valid = valid;
		}
	}
}
