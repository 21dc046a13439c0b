using System;

namespace Melvato.Util
{
    /// <summary>
    /// Date and time object of the framework: a wrapper of DateTime.
    /// </summary>
    [Serializable]
    public class NcDateObject : NcUtilObject, IComparable, IComparable<NcDateObject>
    {
        private readonly DateTime dateTime;

        public NcDateObject(DateTime dateTime)
        {
            this.dateTime = dateTime;
        }

        public NcDateObject(int year, int month, int day, int hour, int minute)
        {
            this.dateTime = new DateTime(year, month, day, hour, minute, 0);
        }

        /// <summary>The current local date and time.</summary>
        public static NcDateObject Now
        {
            get { return new NcDateObject(DateTime.Now); }
        }

        public DateTime DateTime { get { return dateTime; } }
        public int Year { get { return dateTime.Year; } }
        public int Month { get { return dateTime.Month; } }
        public int Day { get { return dateTime.Day; } }
        public int Hour { get { return dateTime.Hour; } }
        public int Minute { get { return dateTime.Minute; } }
        public int Second { get { return dateTime.Second; } }
        public int Millisecond { get { return dateTime.Millisecond; } }
        public DayOfWeek DayOfWeek { get { return dateTime.DayOfWeek; } }

        public NcDateObject AddDays(double value)
        {
            return new NcDateObject(dateTime.AddDays(value));
        }

        public NcDateObject AddMinutes(double value)
        {
            return new NcDateObject(dateTime.AddMinutes(value));
        }

        public TimeSpan Subtract(NcDateObject value)
        {
            return dateTime.Subtract(value.dateTime);
        }

        public int CompareTo(NcDateObject value)
        {
            return value == null ? 1 : dateTime.CompareTo(value.dateTime);
        }

        public int CompareTo(object value)
        {
            if (value is NcDateObject) return CompareTo((NcDateObject)value);
            if (value is DateTime) return dateTime.CompareTo((DateTime)value);
            return dateTime.CompareTo(value);
        }

        public NcDateObject ToUniversalTime()
        {
            return new NcDateObject(dateTime.ToUniversalTime());
        }

        public string ToString(string format)
        {
            return dateTime.ToString(format);
        }

        public string ToString(string format, IFormatProvider provider)
        {
            return dateTime.ToString(format, provider);
        }

        public override string ToString()
        {
            return dateTime.ToString();
        }

        public override bool Equals(object obj)
        {
            NcDateObject other = obj as NcDateObject;
            return other != null && other.dateTime == dateTime;
        }

        public override int GetHashCode()
        {
            return dateTime.GetHashCode();
        }

        public static explicit operator DateTime(NcDateObject value)
        {
            return value.dateTime;
        }

        public static explicit operator NcDateObject(DateTime value)
        {
            return new NcDateObject(value);
        }
    }
}
