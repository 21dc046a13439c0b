/*
 * Record of an ApplicationPath with its Args string, a Wait flag, Code and Valid, each with a key
 * constant equal to the property name.
 */
using System;

namespace Melvato.BzProduct.Common
{
	/// <summary>
	/// Marked Serializable, so runtime serializers that honor this attribute can write and read its
	/// property values.
	/// </summary>
	[Serializable]
	public class BzMPDicLauncher
	{
		public const string CODE = "Code";

		public const string APPLICATION_PATH = "ApplicationPath";

		public const string ARGS = "Args";

		public const string WAIT = "Wait";

		public const string VALID = "Valid";

		public int Code
		{
			get;
			set;
		}

		public string ApplicationPath
		{
			get;
			set;
		}

		public string Args
		{
			get;
			set;
		}

		public bool Wait
		{
			get;
			set;
		}

		public bool Valid
		{
			get;
			set;
		}

		public BzMPDicLauncher()
		{
		}

		public BzMPDicLauncher(int code, string applicationPath, string args, bool wait, bool valid)
		{
			Code = code;
			ApplicationPath = applicationPath;
			Args = args;
			Wait = wait;
			Valid = valid;
		}
	}
}
