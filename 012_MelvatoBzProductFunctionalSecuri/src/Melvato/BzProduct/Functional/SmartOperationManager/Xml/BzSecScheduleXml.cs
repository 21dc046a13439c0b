/*
 * Defines the object shape of a BzSecSchedule XML document for System.Xml.Serialization. The root
 * holds one set of schedule settings and a nested PolicySchedule that holds a second set of the
 * same eight element types. Element names are fixed by XmlElement attributes, so properties can be
 * renamed without changing the XML, but editing an attribute string changes the document format.
 * Both constructors create every child object, so XmlSerializer, which runs the parameterless
 * constructor first, leaves those default instances, with false and 0 values, wherever an element
 * is missing from the XML.
 */
using System;
using System.Xml.Serialization;

namespace Melvato.BzProduct.Functional.SmartOperationManager.Xml
{
    /// <summary>
    /// The root's top-level settings and the PolicySchedule child are separate object instances, so
    /// a change made to one set is not reflected in the other.
    /// </summary>
    [Serializable]
    [XmlRoot("BzSecSchedule", IsNullable = false)]
    public class BzSecScheduleXml
	{
		[XmlElement("ScheduleWait")]
		public ScheduleWait ScheduleWait { get; set; }

		[XmlElement("ScheduleEnable")]
		public ScheduleEnable ScheduleEnable { get; set; }

		[XmlElement("SchedulePlan")]
		public SchedulePlan SchedulePlan { get; set; }

		[XmlElement("ScheduleTime1")]
		public ScheduleTime1 ScheduleTime1 { get; set; }

		[XmlElement("ScheduleTime2")]
		public ScheduleTime2 ScheduleTime2 { get; set; }

		[XmlElement("ScheduleTime3")]
		public ScheduleTime3 ScheduleTime3 { get; set; }

		[XmlElement("ScheduleRetry")]
		public ScheduleRetry ScheduleRetry { get; set; }

		[XmlElement("ScheduleWeekLogonRecheck")]
		public ScheduleWeekLogonRecheck ScheduleWeekLogonRecheck { get; set; }

		[XmlElement("PolicySchedule")]
		public PolicySchedule PolicySchedule { get; set; }

		/// <summary>
		/// Creating every child here lets code read any property of a new or partly populated
		/// document without null checks; during deserialization only children whose elements appear
		/// in the XML are replaced.
		/// </summary>
		public BzSecScheduleXml()
		{
			ScheduleWait = new ScheduleWait();
			ScheduleEnable = new ScheduleEnable();
			SchedulePlan = new SchedulePlan();
			ScheduleTime1 = new ScheduleTime1();
			ScheduleTime2 = new ScheduleTime2();
			ScheduleTime3 = new ScheduleTime3();
			ScheduleRetry = new ScheduleRetry();
			ScheduleWeekLogonRecheck = new ScheduleWeekLogonRecheck();
			PolicySchedule = new PolicySchedule();
		}
	}

	/// <summary>
	/// Holds the same eight element types as the root but not PolicySchedule itself, so this
	/// nesting goes only one level deep.
	/// </summary>
	[Serializable]
    public class PolicySchedule
    {
        [XmlElement("ScheduleWait")]
        public ScheduleWait ScheduleWait { get; set; }

        [XmlElement("ScheduleEnable")]
        public ScheduleEnable ScheduleEnable { get; set; }

        [XmlElement("SchedulePlan")]
        public SchedulePlan SchedulePlan { get; set; }

        [XmlElement("ScheduleTime1")]
        public ScheduleTime1 ScheduleTime1 { get; set; }

        [XmlElement("ScheduleTime2")]
        public ScheduleTime2 ScheduleTime2 { get; set; }

        [XmlElement("ScheduleTime3")]
        public ScheduleTime3 ScheduleTime3 { get; set; }

        [XmlElement("ScheduleRetry")]
        public ScheduleRetry ScheduleRetry { get; set; }

        [XmlElement("ScheduleWeekLogonRecheck")]
        public ScheduleWeekLogonRecheck ScheduleWeekLogonRecheck { get; set; }

        /// <summary>
        /// Follows the same pattern as the root constructor, so a PolicySchedule element with
        /// missing children still deserializes into non-null defaults.
        /// </summary>
        public PolicySchedule()
        {
            ScheduleWait = new ScheduleWait();
            ScheduleEnable = new ScheduleEnable();
            SchedulePlan = new SchedulePlan();
            ScheduleTime1 = new ScheduleTime1();
            ScheduleTime2 = new ScheduleTime2();
            ScheduleTime3 = new ScheduleTime3();
            ScheduleRetry = new ScheduleRetry();
            ScheduleWeekLogonRecheck = new ScheduleWeekLogonRecheck();
        }
    }

    [Serializable]
    public class ScheduleWait
    {
        [XmlElement("Active")]
        public bool Active { get; set; }

        /// <summary>
        /// No unit or range is enforced in this class; any int, including a negative one, is
        /// written and read back as is.
        /// </summary>
        [XmlElement("WaitTime")]
        public int WaitTime { get; set; }
    }

    [Serializable]
    public class ScheduleEnable
    {
        [XmlElement("Active")]
        public bool Active { get; set; }
    }

    [Serializable]
    public class SchedulePlan
    {
        /// <summary>
        /// This int category is stored without validation. The seven day flags that follow are
        /// independent booleans, so any combination, including none, can be stored.
        /// </summary>
        [XmlElement("ScheduleCategory")]
        public int ScheduleCategory { get; set; }

        [XmlElement("SunCheck")]
        public bool SunCheck { get; set; }

        [XmlElement("MonCheck")]
        public bool MonCheck { get; set; }

        [XmlElement("TueCheck")]
        public bool TueCheck { get; set; }

        [XmlElement("WedCheck")]
        public bool WedCheck { get; set; }

        [XmlElement("ThuCheck")]
        public bool ThuCheck { get; set; }

        [XmlElement("FriCheck")]
        public bool FriCheck { get; set; }

        [XmlElement("SatCheck")]
        public bool SatCheck { get; set; }
    }

    /// <summary>
    /// ScheduleTime1, ScheduleTime2 and ScheduleTime3 have the same shape but are separate types,
    /// so one cannot be assigned to another's property; Hour and Min accept any int.
    /// </summary>
    [Serializable]
    public class ScheduleTime1
    {
        [XmlElement("Active")]
        public bool Active { get; set; }

        [XmlElement("Hour")]
        public int Hour { get; set; }

        [XmlElement("Min")]
        public int Min { get; set; }
    }

    [Serializable]
    public class ScheduleTime2
    {
        [XmlElement("Active")]
        public bool Active { get; set; }

        [XmlElement("Hour")]
        public int Hour { get; set; }

        [XmlElement("Min")]
        public int Min { get; set; }
    }

    [Serializable]
    public class ScheduleTime3
    {
        [XmlElement("Active")]
        public bool Active { get; set; }

        [XmlElement("Hour")]
        public int Hour { get; set; }

        [XmlElement("Min")]
        public int Min { get; set; }
    }

    [Serializable]
    public class ScheduleRetry
    {
        [XmlElement("Active")]
        public bool Active { get; set; }

        /// <summary>
        /// Like WaitTime, this interval is a plain int with no unit or bound checked here.
        /// </summary>
        [XmlElement("TimeInterval")]
        public int TimeInterval { get; set; }
    }

    [Serializable]
    public class ScheduleWeekLogonRecheck
    {
        [XmlElement("Active")]
        public bool Active { get; set; }
    }
}
