/*
 * Record pairing an integer Type with Code and Valid, with key constants equal to the property
 * names. The empty constructor leaves Type and Code 0 and Valid false.
 */
namespace Melvato.BzProduct.Common
{
	public class BzMPDicNoteChassisType
	{
		public const string CODE = "Code";

		public const string TYPE = "Type";

		public const string VALID = "Valid";

		public int Code
		{
			get;
			set;
		}

		public int Type
		{
			get;
			set;
		}

		public bool Valid
		{
			get;
			set;
		}

		public BzMPDicNoteChassisType()
		{
		}

		public BzMPDicNoteChassisType(int code, int type, bool valid)
		{
			Code = code;
			Type = type;
			Valid = valid;
		}
	}
}
