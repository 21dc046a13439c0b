/*
 * Formats date-times as strings, builds NcDateObject values, and finds the next occurrence of a
 * weekday, optionally at a set hour and minute, or the n-th weekday of a month. Most formatting
 * goes through NcDateObject or DateTime with the invariant culture. Two methods instead read the
 * clock through the native GetSystemTime call into SYSTEMTIME and format its fields by hand, which
 * gives UTC rather than local time. The weekday searches share one offset formula that moves
 * forward between one and seven days, so a differing weekday never resolves to a past day. The
 * methods are static and keep no state.
 */
using System;
using System.Globalization;
using System.Runtime.InteropServices;

namespace Melvato.Util
{
    /// <summary>
    /// DateTime 構造体を操作、整形するユーティリティを提供します。
    /// </summary>
    public class DateUtil : NcUtilObject
    {

        /// <summary>
        /// システム時刻を表わす構造体を宣言
        /// </summary>
        private struct SYSTEMTIME
        {
            /// <summary>
            /// Field order and the ushort width must stay as declared, because a C# struct is laid
            /// out sequentially by default and GetSystemTime fills this memory by reference in
            /// exactly that order.
            /// </summary>
            public ushort wYear;            // GMT 時間の年部分
            public ushort wMonth;           // GMT 時間の月部分（ 1 月 = 1 ）
            public ushort wDayOfWeek;       // GMT 時間の曜日部分（ 日曜= 0 ）
            public ushort wDay;             // GMT 時間の月間の日部分
            public ushort wHour;            // GMT 時間の時刻部分
            public ushort wMinute;          // GMT 時間の分部分
            public ushort wSecond;          // GMT 時間の秒部分
            public ushort wMilliseconds;    // GMT 時間のミリ秒部分
        }

        /// <summary>
        /// サーバの時刻（ＵＴＣ）を取得します。
        /// </summary>
        /// <param name="lpSystemTime">サーバ情報</param>
        [DllImport("coredll.dll")]
        private static extern void GetSystemTime(ref SYSTEMTIME lpSystemTime);

        /// <summary>
        /// 実行時点の現在日時を指定した形式で整形した文字列を返します。
        /// </summary>
        /// <returns>現在日時を文字列で返します</returns>
        public static string GetCurrentDateTimeString()
        {
            // The invariant format info keeps '/' and ':' literal; with a culture-specific
            // provider those two placeholders would be replaced by that culture's own separators.
            // 'fff' adds milliseconds, so the result is always 23 characters in the shape
            // yyyy/MM/dd HH:mm:ss.fff.
            return NcDateObject.Now.ToString("yyyy/MM/dd HH:mm:ss.fff", DateTimeFormatInfo.InvariantInfo);
        }

        /// <summary>
        /// 指定したフォーマットの形式で実行時点の現在日時を返します。
        /// </summary>
        /// <param name="format">日付を整形するフォーマット</param>
        /// <returns>指定したフォーマットの形式で現在日時を文字列で返します。</returns>
        public static string GetCurrentDateTimeString(string format)
        {
            return NcDateObject.Now.ToString(format, DateTimeFormatInfo.InvariantInfo);
        }
        /// <summary>
        /// 指定した日時を指定した形式で整形した文字列を返します。
        /// </summary>
        /// <param name="date">日時</param>
        /// <returns>指定した日時を文字列で返します。</returns>
        public static string GetDateTimeString(NcDateObject date)
        {
            // Applies the same 23-character pattern as GetCurrentDateTimeString to the given value
            // instead of the clock.
            return date.ToString("yyyy/MM/dd HH:mm:ss.fff", DateTimeFormatInfo.InvariantInfo);
        }

        /// <summary>
        /// 指定したフォーマットの形式で指定した日時を返します。
        /// </summary>
        /// <param name="date">日時</param>
        /// <param name="format">日付を整形するフォーマット</param>
        /// <returns>指定したフォーマットの形式で指定した日時を文字列で返します。</returns>
        public static string GetDateTimeString(NcDateObject date, string format)
        {
            return date.ToString(format, DateTimeFormatInfo.InvariantInfo);
        }

        /// <summary>
        /// 実行時点の現在日時を指定した形式で整形した文字列を返します。
        /// </summary>
        /// <returns>現在日時を文字列で返します</returns>
        public static string GetCurrentDateTimeContinuedString()
        {
            // Reads DateTime.Now directly, so this is local time. The pattern contains no '/' or
            // ':' characters, so a time of 10:05:09 appears as '_100509' after the eight date
            // digits.
            return System.DateTime.Now.ToString("yyyyMMdd_HHmmss", DateTimeFormatInfo.InvariantInfo);
        }

        /// <summary>
        /// 指定したNcDateObjectをUTC形式かつ１文字列に変換して返す。
        /// </summary>
        /// <param name="dt">作成元</param>
        /// <returns>求めたUTC形式かつ１文字列</returns>
        public static string GetDateTimeStringOfUTCFormat(NcDateObject dt)
        {
            //UTC形式の書式で文字列化
            return dt.ToString("u", DateTimeFormatInfo.InvariantInfo);
        }

        /// <summary>
        /// 指定したローカル時刻を世界協定時刻(UTC)に変換する
        /// </summary>
        /// <param name="dt">ローカル時刻</param>
        /// <returns>dtに指定したローカル時刻を世界協定時刻(UTC)に変換した時刻。</returns>
        public static NcDateObject ToUniversalTime(NcDateObject dt)
        {
            // Delegates entirely to NcDateObject.ToUniversalTime, which decides how the input's
            // kind is interpreted.
            return dt.ToUniversalTime();
        }

        /// <summary>
        /// 指定した年月日時分から日付オブジェクトを作成します。
        /// </summary>
        /// <param name="year">日付オブジェクトの年。有効な範囲は (1 から 9999 ） </param>
        /// <param name="month">日付オブジェクトの月 (1 から 12)。 </param>
        /// <param name="day">日付オブジェクトの日 (1 から 31)。 </param>
        /// <param name="hour">日付オブジェクトの時間 (時)。 </param>
        /// <param name="minute">日付オブジェクトの時間 (分)。 </param>
        public static NcDateObject GenerateNcDateObject(int year, int month, int day, int hour, int minute)
        {
            return new NcDateObject(year, month, day, hour, minute);
        }

        /// <summary> 現在日時を取得
        /// 　(yyyy/mm/dd hh:mm:ss.nnn形式)
        /// </summary> 
        /// <returns>現在日時（yyyy/mm/dd hh:mm:ss.nnn形式)</returns>
        public static string GetCurrentDateTimeString22()
        {
            // サーバ時間の取得
            SYSTEMTIME st = new SYSTEMTIME();
            // GetSystemTime reports UTC, so this string is in UTC, unlike the NcDateObject-based
            // overloads. The D specifiers zero-pad each field, so a milliseconds value of 7 prints
            // as '007'.
            GetSystemTime(ref st);

            // システム時刻を整形して返す
            return string.Format("{0:D4}/{1:D2}/{2:D2} {3:D2}:{4:D2}:{5:D2}.{6:D3}",
                st.wYear, st.wMonth, st.wDay, st.wHour, st.wMinute, st.wSecond, st.wMilliseconds);
        }

        /// <summary> 
        /// 現在日時を取得(yyyymmddhh:mm:ss形式)
        /// </summary>
        /// <returns>現在日時（yyyymmddhh:mm:ss形式)</returns>
        public static string GetCurrentDateTimeString2Event()
        {
            // サーバ時間の取得
            SYSTEMTIME st = new SYSTEMTIME();
            // Uses the same UTC source, but the date digits run straight into the hour without a
            // separator, and milliseconds are dropped.
            GetSystemTime(ref st);

            // システム時刻を整形して返す
            return string.Format("{0:D4}{1:D2}{2:D2}{3:D2}:{4:D2}:{5:D2}", st.wYear, st.wMonth, st.wDay, st.wHour, st.wMinute, st.wSecond);
        }

        /// <summary>
        /// 今日から見て指定した曜日と最も近い日時のNcDateObjectを返す
        /// </summary>
        /// <param name="wantDayOfWeek">指定する曜日</param>
        /// <returns>指定した曜日と最も近い日時のNcDateObjectを返す</returns>
        public static NcDateObject GetNearestDayOfWeek(DayOfWeek wantDayOfWeek)
        {
            // Reads the clock once, so the weekday test and the returned value refer to the same
            // instant.
            DateTime now = DateTime.Now;
            DayOfWeek nowDayOfWeek = now.DayOfWeek;

            if (nowDayOfWeek == wantDayOfWeek)
            {
                // On the same weekday the current instant is returned with its time of day, not
                // the same weekday a week later.
                return (NcDateObject)now;
            }

            // The offset ((6 - now) + want) % 7 + 1 always lies between 1 and 7 days ahead. For
            // example, now Wednesday (3) and want Monday (1) give (3 + 1) % 7 + 1 = 5, which lands
            // on the next Monday. The time of day is carried over.
            return new NcDateObject(now.AddDays(((6 - (int)nowDayOfWeek) + (int)wantDayOfWeek) % 7 + 1));
        }

        /// <summary>
        /// 指定したNcDateObjectから見て指定した曜日と最も近いNcDateObjectを返す
        /// </summary>
        /// <param name="date">基点のNcDateObject</param>
        /// <param name="wantDayOfWeek">指定する曜日</param>
        /// <returns>指定したNcDateObjectから見て指定した曜日と最も近いNcDateObjectを返す</returns>
        public static NcDateObject GetNearestDayOfWeek(NcDateObject date, DayOfWeek wantDayOfWeek)
        {
            DayOfWeek dayofweek = date.DateTime.DayOfWeek;

            if (dayofweek == wantDayOfWeek)
            {
                return date;
            }

            // Uses the same forward offset as the clock-based overload. For example, date Monday
            // (1) and want Wednesday (3) give (5 + 3) % 7 + 1 = 2 days ahead, with date's time of
            // day kept.
            return new NcDateObject((DateTime)date.AddDays(((6 - (int)dayofweek) + (int)wantDayOfWeek) % 7 + 1));
        }

        /// <summary>
        /// 指定したNcDateObjectから見て指定した曜日かつ指定した時間に最も近いNcDateObjectを返す
        /// </summary>
        /// <param name="date">基点のNcDateObject</param>
        /// <param name="wantDayOfWeek">指定する曜日</param>
        /// <param name="hour">指定する時間</param>
        /// <returns>指定したNcDateObjectから見て指定した曜日かつ指定した時間に最も近いNcDateObjectを返す</returns>
        public static NcDateObject GetNearestDayOfWeek(NcDateObject date, DayOfWeek wantDayOfWeek, int hour)
        {
            DayOfWeek dayofweek = date.DateTime.DayOfWeek;

            // On the wanted weekday only the hour is compared. If the hour is not yet past, the
            // result is that same day at hour:00, with minutes and seconds cleared.
            if (dayofweek == wantDayOfWeek && (date.Hour <= hour))
            {
                return new NcDateObject(date.Year, date.Month, date.Day, hour, 0);
            }

            // after is the next wanted weekday, one to seven days ahead. When date's weekday
            // already matches but its hour has passed, the offset is 7, which means the same
            // weekday next week.
            DateTime after = (DateTime)date.AddDays(((6 - (int)dayofweek) + (int)wantDayOfWeek) % 7 + 1);
            DateTime target = new DateTime(after.Year, after.Month, after.Day, hour, 00, 00, 00);
            // target is after's calendar day at hour:00:00.000, and it is returned when it is not
            // earlier than date.
            if (date.CompareTo((NcDateObject)target) <= 0)
            {
                return new NcDateObject(target);
            }

            return new NcDateObject(after.AddDays(((6 - (int)dayofweek) + (int)wantDayOfWeek) % 7 + 1));
        }

        /// <summary>
        /// 指定したNcDateObjectから見て指定した曜日かつ指定した時間・分に最も近いNcDateObjectを返す
        /// </summary>
        /// <param name="date">基点のNcDateObject</param>
        /// <param name="wantDayOfWeek">指定する曜日</param>
        /// <param name="hour">指定する時間</param>
        /// <param name="minute">指定する分</param>
        /// <returns>指定したNcDateObjectから見て指定した曜日かつ指定した時間・分に最も近いNcDateObjectを返す</returns>
        public static NcDateObject GetNearestDayOfWeek(NcDateObject date, DayOfWeek wantDayOfWeek, int hour, int minute)
        {
            DayOfWeek dayofweek = date.DateTime.DayOfWeek;
            // nowtime is date's own calendar day at the wanted hour and minute, and it is used to
            // test whether that time still lies ahead on the same day.
            DateTime nowtime = new DateTime(date.Year, date.Month, date.Day, hour, minute, 0, 0);

            // The comparison covers hour and minute. On the wanted weekday, a date at 10:30 with
            // hour 10 and minute 15 is past nowtime, so it falls through to the occurrence seven
            // days later.
            if (dayofweek == wantDayOfWeek && date.CompareTo((NcDateObject)nowtime) <= 0)
            {
                return new NcDateObject(date.Year, date.Month, date.Day, hour, minute);
            }

            DateTime after = (DateTime)date.AddDays(((6 - (int)dayofweek) + (int)wantDayOfWeek) % 7 + 1);
            // The result's seconds and milliseconds are zero, whatever seconds date carried.
            DateTime target = new DateTime(after.Year, after.Month, after.Day, hour, minute, 0, 0);
            if (date.CompareTo((NcDateObject)target) <= 0)
            {
                return new NcDateObject(target);
            }

            return new NcDateObject(after.AddDays(((6 - (int)dayofweek) + (int)wantDayOfWeek) % 7 + 1));
        }

        /// <summary>
        /// 指定したNcDateObjectの指定した年月から第何週目の曜日かを取得する
        /// </summary>
        /// <param name="date">基点のNcDateObject</param>
        /// <param name="year">指定する年</param>
        /// <param name="month">指定する月</param>
        /// <param name="wantDayOfWeek">指定する曜日</param>
        /// <param name="numberOfWeek">指定する第何週目の数</param>
        /// <returns>指定したNcDateObjectの指定した年月から第何週目の曜日かを取得する</returns>
        public static NcDateObject GetTheNumberOfWeek(NcDateObject date, int year, int month, DayOfWeek wantDayOfWeek, int numberOfWeek)
        {
            // From date only the hour and minute are used; year and month come from the parameters
            // and seconds are zero.
            DateTime firstDate = new DateTime(year, month, 1, date.Hour, date.Minute, 0, 0);
            int dayToAdd = 0;

            if (numberOfWeek > 4)
            {
                int daysInMonth = DateTime.DaysInMonth(year, month);
                // For week 5 or more, the offset to the first wanted weekday plus whole weeks is
                // clamped into the month. Here a first day that already matches gets offset 7
                // rather than 0, and the loop below absorbs that. Example: a 31-day month starting
                // Monday, want Tuesday, week 5 gives (5 + 2) % 7 + 1 = 1, plus 28 = 29, so the
                // 30th; week 6 gives 36, reduced to 29.
                dayToAdd = (6 - (int)firstDate.DayOfWeek + (int)wantDayOfWeek) % 7 + 1 + ((numberOfWeek - 1) * 7);
                // The empty-bodied loop subtracts whole weeks until the offset is at most
                // daysInMonth - 1, the last day. Any numberOfWeek above 4 therefore yields the
                // last such weekday that exists in the month.
                for (; dayToAdd >= daysInMonth; dayToAdd -= 7)
                { 
                }
            }
            else if (firstDate.DayOfWeek == wantDayOfWeek)
            {
                // Here the first of the month counts as week 1, so week n falls (n - 1) * 7 days
                // later; week 3 is the 15th.
                dayToAdd = (numberOfWeek - 1) * 7;
            }
            else
            {
                // This is the offset to the first wanted weekday, 1 to 6 here because the equal
                // case is handled above, plus whole weeks. No clamping to the month is done in
                // this branch.
                dayToAdd = (6 - (int)firstDate.DayOfWeek + (int)wantDayOfWeek) % 7 + 1 + ((numberOfWeek - 1) * 7);
            }

            return new NcDateObject(firstDate.AddDays(dayToAdd));
        }

        /// <summary>
        /// DataTime値の内容を文字列に変換して、動作確認用の値として利用する。
        /// </summary>
        /// <param name="nullAbleDataTimeValue">nullの可能性があるDataTime値を渡して
        /// 開発確認用の文字列に変換する</param>
        /// <returns>開発確認用の文字値</returns>
        public static string GetDebugString(Nullable<DateTime> nullAbleDataTimeValue)
        {
            //nullのチェック
            if (nullAbleDataTimeValue.HasValue == false)
            {
                // A missing value gives this fixed marker text instead of throwing.
                return "is null or empty";
            }

            return nullAbleDataTimeValue.Value.ToString("yyyy/MM/dd HH:mm:ss.fff", DateTimeFormatInfo.InvariantInfo);
        }
        /// <summary>
        /// DateUtilのコンストラクタ
        /// </summary>
        public DateUtil()
        {
        }
    }
}
