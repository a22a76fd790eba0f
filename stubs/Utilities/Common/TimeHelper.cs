// Stand-in for Utilities.Common.TimeHelper (the maker's general Unity utility library): count-down texts
// ("05:09", "01:02:03", "2d 01:02:03", "1h 2m 3s", "2d 4h 10m") and the week and month boundaries the
// shop bundles count down to. A boundary is the midnight that ends (or starts) the day it names.
using System;
using System.Text;

namespace Utilities.Common
{
    public static class TimeHelper
    {
        private const long SECONDS_PER_DAY = 86400;

        // "MM:ss" under an hour, "HH:MM:ss" from an hour on (hours are not cut at a day);
        // pShowFull always shows the hours.
        public static string FormatHHMMss(this long pSeconds, bool pShowFull = false)
        {
            long tSeconds = Math.Max(0, pSeconds);
            long tHours = tSeconds / 3600;
            long tMinutes = tSeconds / 60 % 60;
            long tRest = tSeconds % 60;
            if (tHours > 0 || pShowFull)
            {
                return string.Format("{0:00}:{1:00}:{2:00}", tHours, tMinutes, tRest);
            }
            return string.Format("{0:00}:{1:00}", tMinutes, tRest);
        }

        public static string FormatHHMMss(this double pSeconds, bool pShowFull = false)
        {
            return FormatHHMMss(ToWholeSeconds(pSeconds), pShowFull);
        }

        // "2d 01:02:03" from a day on, otherwise as FormatHHMMss.
        public static string FormatDayHHMMss(long pSeconds, bool pShowFull = false)
        {
            long tSeconds = Math.Max(0, pSeconds);
            long tDays = tSeconds / SECONDS_PER_DAY;
            if (tDays > 0)
            {
                return tDays + "d " + FormatHHMMss(tSeconds % SECONDS_PER_DAY, true);
            }
            return FormatHHMMss(tSeconds, pShowFull);
        }

        public static string FormatDayHHMMss(double pSeconds, bool pShowFull = false)
        {
            return FormatDayHHMMss(ToWholeSeconds(pSeconds), pShowFull);
        }

        // "2d 4h 10m 5s" with only the units that are not zero ("0s" for nothing left).
        public static string FormatDHMs(double pSeconds)
        {
            return FormatUnits(ToWholeSeconds(pSeconds), true, false);
        }

        // "1h 2m 3s" (hours are not cut at a day); pShowAll keeps the zero units between the first and "s".
        public static string FormatHMs(double pSeconds, bool pShowAll)
        {
            return FormatUnits(ToWholeSeconds(pSeconds), false, pShowAll);
        }

        // The midnight that ends the first pDay on or after pNow's day.
        public static DateTime GetEndTimeOfWeekDay(DateTime pNow, DayOfWeek pDay)
        {
            int tDaysAhead = ((int)pDay - (int)pNow.DayOfWeek + 7) % 7;
            return pNow.Date.AddDays(tDaysAhead + 1);
        }

        // The midnight that starts the next pDay after pNow (a week on if pNow is already in that day).
        public static DateTime GetStartTimeOfWeekDay(DateTime pNow, DayOfWeek pDay)
        {
            int tDaysAhead = ((int)pDay - (int)pNow.DayOfWeek + 7) % 7;
            DateTime tStart = pNow.Date.AddDays(tDaysAhead);
            return tStart > pNow ? tStart : tStart.AddDays(7);
        }

        // The midnight that starts the month after pNow's.
        public static DateTime GetEndTimeOfMonth(DateTime pNow)
        {
            return new DateTime(pNow.Year, pNow.Month, 1, 0, 0, 0, pNow.Kind).AddMonths(1);
        }

        private static long ToWholeSeconds(double pSeconds)
        {
            return pSeconds > 0 ? (long)Math.Ceiling(pSeconds - 0.001) : 0;
        }

        private static string FormatUnits(long pSeconds, bool pWithDays, bool pShowAll)
        {
            long tDays = pWithDays ? pSeconds / SECONDS_PER_DAY : 0;
            long tHours = pWithDays ? pSeconds / 3600 % 24 : pSeconds / 3600;
            long[] tValues = { tDays, tHours, pSeconds / 60 % 60, pSeconds % 60 };
            string[] tUnits = { "d", "h", "m", "s" };
            StringBuilder tText = new StringBuilder();
            for (int i = 0; i < tValues.Length; i++)
            {
                bool tStarted = tText.Length > 0;
                if (tValues[i] > 0 || (pShowAll && tStarted) || (i == tValues.Length - 1 && !tStarted))
                {
                    if (tStarted)
                    {
                        tText.Append(' ');
                    }
                    tText.Append(tValues[i]).Append(tUnits[i]);
                }
            }
            return tText.ToString();
        }
    }
}
