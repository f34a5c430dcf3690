/*
 * Date helpers that parse one exact format into an F# option, move a date back to the start of its
 * week, month or year, encode a time as minutes within a week, and replace the hour or minute of a
 * value.
 */
using System;
using System.Globalization;
using System.Runtime.CompilerServices;

using Microsoft.FSharp.Core;

namespace UtilFs
{
    public static class DateTime
    {
        public static FSharpOption<System.DateTime> tryParseDateTime(string fmt, string str) 
        {
            System.DateTime d;
            // Only the single format given is accepted, read with the invariant culture; on
            // failure null is returned, which F# treats as None.
            return System.DateTime.TryParseExact(str, new[] { fmt }, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out d) ?
                FSharpOption<System.DateTime>.Some(d) :
                null;
        }

        [SpecialName]
        public static FSharpFunc<string, FSharpOption<System.DateTime>> tryParse(string fmt) => 
            FSharpFunc<string, FSharpOption<System.DateTime>>.FromConverter(s => tryParseDateTime(fmt, s));

        public static System.DateTime toLastSunday(System.DateTime a) {
            var d = a.Date;
            // DayOfWeek counts from Sunday as 0, so a Wednesday (3) goes back three days and a
            // Sunday stays put; the time part is dropped first.
            return d.AddDays(-1 * (int)d.DayOfWeek);
        }

        public static System.DateTime firstDayOfMonth(System.DateTime a)
        {
            var d = a.Date;
            return new System.DateTime(d.Year, d.Month, 1);
        }

        public static System.DateTime firstDayOfYear(System.DateTime a)
        {
            var d = a.Date;
            return new System.DateTime(d.Year, 1, 1);
        }

        public static int toIntMinute(System.DateTime a) => 60 * a.Hour + a.Minute;

        /// <summary>
        /// Minutes since Sunday midnight: Monday 01:30 gives 1440*1 + 90 = 1530, and results run
        /// from 0 to 10079.
        /// </summary>
        public static int toInt(System.DateTime a) => (1440 * (int)a.DayOfWeek) + toIntMinute(a);

        /// <summary>
        /// Seconds are kept but milliseconds are not; an hour outside 0 to 23 makes the constructor
        /// throw.
        /// </summary>
        public static System.DateTime injectHour(System.DateTime @this, int hour) => new System.DateTime(@this.Year, @this.Month, @this.Day, hour, @this.Minute, @this.Second);

        public static System.DateTime injectMinute(System.DateTime @this, int minute) => new System.DateTime(@this.Year, @this.Month, @this.Day, @this.Hour, minute, @this.Second);
    }
}
