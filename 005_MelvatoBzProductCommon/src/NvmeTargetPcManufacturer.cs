/*
 * Record of Code, ManufacturerName, Explanation and Valid, with one key constant per property.
 */
namespace Melvato.BzProduct.Common
{
	public class NvmeTargetPcManufacturer
	{
		public const string CODE = "Code";

		public const string MANUFACTURERNAME = "ManufacturerName";

		public const string EXPLANATION = "Explanation";

		public const string VALID = "Valid";

		public int Code
		{
			get;
			set;
		}

		public string ManufacturerName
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

		public NvmeTargetPcManufacturer()
		{
		}

		/// <summary>
		/// Assigns Explanation before ManufacturerName; the order has no effect because the setters
		/// are plain auto-properties.
		/// </summary>
		public NvmeTargetPcManufacturer(int code, string manufacturerName, string explanation, bool valid)
		{
			Code = code;
			Explanation = explanation;
			ManufacturerName = manufacturerName;
			Valid = valid;
		}
	}
}
