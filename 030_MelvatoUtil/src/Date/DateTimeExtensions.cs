/*
 * Extension methods on DateTime that convert a COM FILETIME, test elapsed time, add an amount to a
 * chosen field, and snap a date to the start or end of a day, week, month, quarter, half, fiscal
 * year or year. Truncate and FirstDay call each other: Truncate handles years, months and the
 * clock units itself and passes the period kinds to FirstDay, while FirstDay reuses Truncate to
 * clear the time of day. LastDay builds on FirstDay and Truncate and returns the last whole second
 * of a period. Halves start in April and October, and the fiscal year starts in April, so January
 * to March belong to a period that began the year before.
 */
using System;
using System.Runtime.InteropServices.ComTypes;

namespace Melvato.Util.Date {
  /// <summary>
  /// DateTimeクラスの機能拡張を行います
  /// </summary>
  public static class DateTimeExtensions {
    /// <summary>
    /// FILETIME構体に格納されている日時をDateTime構体の等価値に変換します
    /// </summary>
    /// <param name="fileTime">日時を取得するFILETIME構体</param>
    /// <returns>引数の日時が格納されたDateTime構体</returns>
    public static DateTime ToDateTime(this FILETIME fileTime) {
      // The low half is cast to uint before the OR so that a value with its top bit set is not
      // sign-extended over the high 32 bits. The result has DateTimeKind.Utc.
      return DateTime.FromFileTimeUtc((long)fileTime.dwHighDateTime << 32 | (uint)fileTime.dwLowDateTime);
    }
    /// <summary>
    /// 指定した開始日時から指定したミリ秒数を超えて経過したかどうかを判定する
    /// </summary>
    /// <param name="startTime">比較する対象の開始日時</param>
    /// <param name="milliseconds">指定ミリ秒</param>
    /// <returns>指定したミリ秒数を経過したかどうか</returns>
    public static bool TimeOut(this DateTime startTime, long milliseconds) {
      // A zero or negative limit means no timeout, so the call never reports the time as passed.
      if (milliseconds <= 0) {
        return false;
      }

      // Elapsed time is measured against the local clock. With a 1500 ms limit and a start at
      // 10:00:00.000, the result turns true at exactly 10:00:01.500 because the test is >=.
      return (DateTime.Now - startTime).TotalMilliseconds >= milliseconds;
    }
    /// <summary>
    /// 指定した日付に対して閏年かどうかを判定する
    /// </summary>
    /// <param name="date">比較する対象の日付</param>
    /// <returns>閏年の場合はtrueを、それ以外はfalseを返す</returns>
    public static bool IsLeapYear(this DateTime date) {
      return DateTime.IsLeapYear(date.Year);
    }
    /// <summary>
    /// 指定した日付に対する月の日数を取得する
    /// </summary>
    /// <param name="date">比較する対象の日付</param>
    /// <returns>対象の月の日数を返す</returns>
    public static int DaysInMonth(this DateTime date) {
      return DateTime.DaysInMonth(date.Year, date.Month);
    }
    /// <summary>
    /// 指定した日付に指定された項目分加算した日付を返す
    /// </summary>
    /// <param name="date">指定する日付</param>
    /// <param name="amount">加算する足す値</param>
    /// <param name="field">足す値が対象とする日付の項目</param>
    /// <returns>加算された日付を返す</returns>
    public static DateTime Add(this DateTime date, int amount, DateTimeField field) {
      // Only the seven clock and calendar units are handled. Period kinds such as DayOfWeek or
      // DayOfQuarter fall to the default and throw.
      switch (field) {
        case DateTimeField.Year:
          return date.AddYears(amount);
        case DateTimeField.Month:
          return date.AddMonths(amount);
        case DateTimeField.Day:
          return date.AddDays(amount);
        case DateTimeField.Hour:
          return date.AddHours(amount);
        case DateTimeField.Minute:
          return date.AddMinutes(amount);
        case DateTimeField.Second:
          return date.AddSeconds(amount);
        case DateTimeField.Millisecond:
          return date.AddMilliseconds(amount);
        default:
          throw new NotSupportedException("not supported field");
      }
    }
    /// <summary>
    /// 指定された日付を指定された項目で切り下げた日付を返します
    /// </summary>
    /// <param name="date">指定する日付</param>
    /// <returns>丸めた日付を返す</returns>
    public static DateTime Truncate(this DateTime date) {
      return date.Truncate(DateTimeField.Day);
    }
    /// <summary>
    /// 指定された日付を指定された項目で切り下げた日付を返します
    /// </summary>
    /// <param name="date">指定する日付</param>
    /// <param name="field">切り下げる項目</param>
    /// <returns>丸めた日付を返す</returns>
    public static DateTime Truncate(this DateTime date, DateTimeField field) {
      switch (field) {
        // Year and month results are built from parts, so they drop the time of day and get
        // DateTimeKind.Unspecified. The tick-based cases below keep date.Kind.
        case DateTimeField.DayOfYear:
        case DateTimeField.Year:
          return new DateTime(date.Year, 1, 1);
        case DateTimeField.DayOfMonth:
        case DateTimeField.Month:
          return new DateTime(date.Year, date.Month, 1);
        case DateTimeField.Day:
          // Subtracting the remainder of ticks per unit drops everything below that unit;
          // truncating 10:37:42.5 to Hour gives 10:00:00.000.
          return new DateTime(date.Ticks - date.Ticks % TimeSpan.TicksPerDay, date.Kind);
        case DateTimeField.Hour:
          return new DateTime(date.Ticks - date.Ticks % TimeSpan.TicksPerHour, date.Kind);
        case DateTimeField.Minute:
          return new DateTime(date.Ticks - date.Ticks % TimeSpan.TicksPerMinute, date.Kind);
        case DateTimeField.Second:
          return new DateTime(date.Ticks - date.Ticks % TimeSpan.TicksPerSecond, date.Kind);
        case DateTimeField.Millisecond:
          return new DateTime(date.Ticks - date.Ticks % TimeSpan.TicksPerMillisecond, date.Kind);
        default:
          // Remaining kinds such as DayOfWeek, DayOfQuarter, DayOfHalf and DayOfFiscal are
          // resolved by FirstDay, which throws for anything else.
          return date.FirstDay(field);
      }
    }
    /// <summary>
    /// 指定された日付の月の初めの日を返します
    /// </summary>
    /// <param name="date">指定する日付</param>
    /// <returns>指定された日付の月の初めの日を返す</returns>
    public static DateTime FirstDay(this DateTime date) {
      return date.FirstDay(DateTimeField.Month);
    }
    /// <summary>
    /// 指定された日付を基準で指定された項目の初めの日を返します
    /// </summary>
    /// <param name="date">指定する日付</param>
    /// <param name="field">取得対象項目</param>
    /// <returns>指定された日付を基準で指定された項目の初めの日を返す</returns>
    public static DateTime FirstDay(this DateTime date, DateTimeField field) {
      switch (field) {
        case DateTimeField.DayOfYear:
        case DateTimeField.Year:
          return new DateTime(date.Year, 1, 1);
        case DateTimeField.DayOfMonth:
        case DateTimeField.Month:
          // Stepping back Day - 1 days lands on the first of the month, and Truncate then clears
          // the time: 2020-03-17 15:00 becomes 2020-03-01 00:00.
          return date.AddDays(-(date.Day - 1)).Truncate();
        case DateTimeField.Day:
          return date.Truncate();
        case DateTimeField.DayOfWeek:
          // DayOfWeek counts from Sunday as 0, so weeks start on Sunday. A Wednesday steps back 3
          // days to the preceding Sunday at midnight.
          return date.AddDays(0 - (int)date.DayOfWeek).Truncate(DateTimeField.Day);
        case DateTimeField.DayOfQuarter:
          switch (date.Month) {
            case 1:
            case 2:
            case 3:
              return new DateTime(date.Year, 1, 1);
            case 4:
            case 5:
            case 6:
              return new DateTime(date.Year, 4, 1);
            case 7:
            case 8:
            case 9:
              return new DateTime(date.Year, 7, 1);
            case 10:
            case 11:
            case 12:
            // Month is always 1 to 12, so the default label is reached only by October to
            // December.
            default:
              return new DateTime(date.Year, 10, 1);
          }
        // Halves run April to September and October to March, so January to March belong to the
        // half that began the previous October.
        case DateTimeField.DayOfHalf:
          switch (date.Month) {
            case 1:
            case 2:
            case 3:
              return new DateTime(date.Year - 1, 10, 1);
            case 10:
            case 11:
            case 12:
              return new DateTime(date.Year, 10, 1);
            default:
              return new DateTime(date.Year, 4, 1);
          }
        // The fiscal year starts in April, so a date in February 2021 maps to 2020-04-01.
        case DateTimeField.DayOfFiscal:
          switch (date.Month) {
            case 1:
            case 2:
            case 3:
              return new DateTime(date.Year - 1, 4, 1);
            default:
              return new DateTime(date.Year, 4, 1);
          }
        default:
          throw new NotSupportedException("not supported field");
      }
    }
    /// <summary>
    /// 指定された日付に対して、その月の終わりの日を返します
    /// </summary>
    /// <param name="date">指定する日付</param>
    /// <returns>指定された日付に対して、その月の終わりの日を返す</returns>
    public static DateTime LastDay(this DateTime date) {
      return date.LastDay(DateTimeField.Month);
    }
    /// <summary>
    /// 指定された日付に対して、指定された項目毎の終わりの日を返します
    /// </summary>
    /// <param name="date">指定する日付</param>
    /// <param name="field">取得対象項目</param>
    /// <returns>指定された日付に対して、指定された項目毎の終わりの日を返す</returns>
    public static DateTime LastDay(this DateTime date, DateTimeField field) {
      // Every end value is the last whole second of the period, 23:59:59, so any fraction after
      // that second falls outside the range.
      DateTime t;
      switch (field) {
        case DateTimeField.DayOfYear:
        case DateTimeField.Year:
          return new DateTime(date.Year, 12, 31, 23, 59, 59);
        case DateTimeField.DayOfMonth:
        case DateTimeField.Month:
          // The first of the next month minus one second gives the month end, so leap years need
          // no special case: 2020-02-10 gives 2020-02-29 23:59:59.
          t = date.AddMonths(1).FirstDay();
          return t.AddSeconds(-1);
        case DateTimeField.Day:
          t = date.AddDays(1).Truncate();
          return t.AddSeconds(-1);
        case DateTimeField.DayOfWeek:
          // Counting seven days on from the Sunday that starts the week, then going back one
          // second, gives Saturday 23:59:59.
          t = date.FirstDay(field);
          t = t.AddDays(7);
          return t.AddSeconds(-1);
        case DateTimeField.DayOfQuarter:
          switch (date.Month) {
            case 1:
            case 2:
            case 3:
              return new DateTime(date.Year, 3, 31, 23, 59, 59);
            case 4:
            case 5:
            case 6:
              return new DateTime(date.Year, 6, 30, 23, 59, 59);
            case 7:
            case 8:
            case 9:
              return new DateTime(date.Year, 9, 30, 23, 59, 59);
            case 10:
            case 11:
            case 12:
            default:
              return new DateTime(date.Year, 12, 31, 23, 59, 59);
          }
        // This mirrors FirstDay: a date from October to December ends its half on March 31 of the
        // following year.
        case DateTimeField.DayOfHalf:
          switch (date.Month) {
            case 1:
            case 2:
            case 3:
              return new DateTime(date.Year, 3, 31, 23, 59, 59);
            case 10:
            case 11:
            case 12:
              return new DateTime(date.Year + 1, 3, 31, 23, 59, 59);
            default:
              return new DateTime(date.Year, 9, 30, 23, 59, 59);
          }
        // For April to December, the fiscal year ends on March 31 of the next calendar year.
        case DateTimeField.DayOfFiscal:
          switch (date.Month) {
            case 1:
            case 2:
            case 3:
              return new DateTime(date.Year, 3, 31, 23, 59, 59);
            default:
              return new DateTime(date.Year + 1, 3, 31, 23, 59, 59);
          }
        default:
          throw new NotSupportedException("not supported field");
      }
    }
  }
}
