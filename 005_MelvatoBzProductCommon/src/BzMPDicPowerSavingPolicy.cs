/*
 * Record of a named policy with AC and DC pairs for Monitor, HDDPow and Suspend, plus a
 * SuspendMode, an ApplyTime and a Code, all unsigned. String constants name the properties, and
 * three _SPW_SUSPENDMODE constants give the values 0, 1 and 2 for SuspendMode. Unlike the other
 * records here, it has no Valid member.
 */
namespace Melvato.BzProduct.Common
{
	public class BzMPDicPowerSavingPolicy
	{
		public const string CODE = "Code";

		public const string NAME = "Name";

		public const string MONITORAC = "MonitorAC";

		public const string MONITORDC = "MonitorDC";

		public const string HDDPOWAC = "HDDPowAC";

		public const string HDDPOWDC = "HDDPowDC";

		public const string SUSPENDAC = "SuspendAC";

		public const string SUSPENDDC = "SuspendDC";

		public const string SUSPENDMODE = "SuspendMode";

		public const string APPLYTIME = "ApplyTime";

		public const uint _SPW_SUSPENDMODE_NONE = 0u;

		public const uint _SPW_SUSPENDMODE_STANDBY = 1u;

		public const uint _SPW_SUSPENDMODE_SHUTDOWN = 2u;

		/// <summary>
		/// Code is a uint here rather than an int as in the other records, so it cannot hold a
		/// negative value.
		/// </summary>
		public uint Code
		{
			get;
			set;
		}

		public string Name
		{
			get;
			set;
		}

		public uint ApplyTime
		{
			get;
			set;
		}

		public uint MonitorAC
		{
			get;
			set;
		}

		public uint MonitorDC
		{
			get;
			set;
		}

		public uint HDDPowAC
		{
			get;
			set;
		}

		public uint HDDPowDC
		{
			get;
			set;
		}

		public uint SuspendAC
		{
			get;
			set;
		}

		public uint SuspendDC
		{
			get;
			set;
		}

		public uint SuspendMode
		{
			get;
			set;
		}

		/// <summary>
		/// Everything starts at 0 with an empty Name, except SuspendMode, which is 1, the value of
		/// _SPW_SUSPENDMODE_STANDBY.
		/// </summary>
		public BzMPDicPowerSavingPolicy()
		{
			Code = 0u;
			Name = string.Empty;
			ApplyTime = 0u;
			MonitorAC = 0u;
			MonitorDC = 0u;
			HDDPowAC = 0u;
			HDDPowDC = 0u;
			SuspendAC = 0u;
			SuspendDC = 0u;
			SuspendMode = 1u;
		}
	}
}
