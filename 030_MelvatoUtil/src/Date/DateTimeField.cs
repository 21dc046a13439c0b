namespace Melvato.Util.Date
{
    /// <summary>
    /// Field of a date that DateTimeExtensions adds to, truncates at or takes the first/last day of.
    /// The DayOf* fields name periods (week, month, quarter, half year, fiscal year, year).
    /// </summary>
    public enum DateTimeField
    {
        Year,
        Month,
        Day,
        Hour,
        Minute,
        Second,
        Millisecond,
        DayOfWeek,
        DayOfMonth,
        DayOfQuarter,
        DayOfHalf,
        DayOfFiscal,
        DayOfYear,

        /// <summary>Day of the month: the same field as Day.</summary>
        DAY_OF_MONTH = Day,
    }
}
