/*
 * Record of a named policy with Normal and Eco values held as doubles, plus Code and Valid, whose
 * constants equal the property names.
 */
namespace Melvato.BzProduct.Common
{
	public class BzMPDicPowerConsumptionPolicy
	{
		public const string CODE = "Code";

		public const string NAME = "Name";

		public const string NORMAL = "Normal";

		public const string ECO = "Eco";

		public const string VALID = "Valid";

		public int Code
		{
			get;
			set;
		}

		public string Name
		{
			get;
			set;
		}

		public double Normal
		{
			get;
			set;
		}

		public double Eco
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
		/// These defaults differ from the other records: Name is empty rather than null, and Valid
		/// starts true.
		/// </summary>
		public BzMPDicPowerConsumptionPolicy()
		{
			Code = 0;
			Name = string.Empty;
			Normal = 0.0;
			Eco = 0.0;
			Valid = true;
		}
	}
}
