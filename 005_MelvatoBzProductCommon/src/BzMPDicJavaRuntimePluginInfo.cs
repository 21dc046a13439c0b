/*
 * Record of a version split into Major, Minor, Build and Revision strings, plus Code and Valid,
 * each with a name constant. Because the parts are strings, an ordinal text comparison puts "10"
 * before "9".
 */
namespace Melvato.BzProduct.Common
{
	public class BzMPDicJavaRuntimePluginInfo
	{
		public const string CODE = "Code";

		public const string MAJOR = "Major";

		public const string MINOR = "Minor";

		public const string BUILD = "Build";

		public const string REVISION = "Revision";

		public const string VALID = "Valid";

		public int Code
		{
			get;
			set;
		}

		public string Major
		{
			get;
			set;
		}

		public string Minor
		{
			get;
			set;
		}

		public string Build
		{
			get;
			set;
		}

		public string Revision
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
		/// Leaves all four version parts null, Code 0 and Valid false.
		/// </summary>
		public BzMPDicJavaRuntimePluginInfo()
		{
		}

		public BzMPDicJavaRuntimePluginInfo(int code, string major, string minor, string build, string revision, bool valid)
		{
			Code = code;
			Major = major;
			Minor = minor;
			Build = build;
			Revision = revision;
			Valid = valid;
		}
	}
}
