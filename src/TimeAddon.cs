/*
 * Converts between Unix seconds, DateTime values and formatted strings for game timers and dates.
 * GetUnixTimeNow feeds the relative helpers, so deadlines can be kept as absolute Unix seconds and
 * turned back into a remaining count when needed. ConvertSecondsToTimeString is an int extension
 * that renders a countdown in one of the TimeFormatOptions layouts. The date-string methods share
 * one exact-parse pattern that falls back to the input, null or false instead of throwing.
 */
using UnityEngine;
using System;

public static class TimeAddon
{

    public enum TimeFormatOptions
    {
        DaysHoursMinutesSeconds,
        DaysHoursMinutes,
        DaysHours,
        HoursMinutesSeconds,
        HoursMinutes,
        MinutesSeconds
    }

    /// <summary>
    /// Turns a relative delay into an absolute Unix deadline; GetSecondsUntilUnixTime reverses it
    /// and goes negative once that deadline has passed.
    /// </summary>
    public static int GetUnixTimeAfterSeconds(int seconds)
    {
        return GetUnixTimeNow() + seconds;
    }

    public static int GetSecondsUntilUnixTime(int unixTime)
    {
        return unixTime - GetUnixTimeNow();
    }

    public static int GetUnixTimeNow()
    {
        // Unix time is counted from the 1970 UTC epoch, so it is taken from the UTC time.
        return ConvertDateTimeToUnix(DateTime.UtcNow);
    }

    /// <summary>
    /// Uses local time, so the result is seconds since local midnight with fractions, unlike the
    /// UTC-based Unix helpers.
    /// </summary>
    public static float GetSecondsSinceToday()
    {
        return (float)DateTime.Now.Subtract(DateTime.Today).TotalSeconds;
    }

    public static int GetSecondsOfADay()
    {
        return 60 * 60 * 24;
    }

    public static string ConvertSecondsToTimeString(this int seconds, TimeFormatOptions timeFormatOption = TimeFormatOptions.HoursMinutesSeconds,
                                                    bool formatWithTokens = false)
    {
        // Input whose magnitude is above 2400 hours (8,640,000 seconds) skips formatting and
        // reaches the plain ToString at the end, e.g. 9000000 returns "9000000".
        const int maxHours = 2400;
        const int maxSeconds = maxHours * 60 * 60;
        if (Mathf.Abs(seconds) <= maxSeconds)
        {
            //clamp it a little bit
            seconds = seconds < 0 ? 0 : seconds;
            // Negative input inside the range has just been raised to 0, so -5 renders as 00:00:00
            // in the default layout.
            TimeSpan time = TimeSpan.FromSeconds(seconds);
            switch (timeFormatOption)
            {
                case TimeFormatOptions.DaysHoursMinutesSeconds:
                    string toReturn1 = formatWithTokens ? "{0:D2}d:{1:D2}h:{2:D2}m:{3:D2}s" : "{0:D2}:{1:D2}:{2:D2}:{3:D2}";
                    // The leading unit is the truncated total, so it is not capped: 90061 seconds
                    // gives 01:01:01:01, or 01d:01h:01m:01s with tokens.
                    return string.Format(toReturn1, (int)time.TotalDays, time.Hours, time.Minutes, time.Seconds);
                case TimeFormatOptions.DaysHoursMinutes:
                    string toReturn2 = formatWithTokens ? "{0:D2}d:{1:D2}h:{2:D2}m" : "{0:D2}:{1:D2}:{2:D2}";
                    return string.Format(toReturn2, (int)time.TotalDays, time.Hours, time.Minutes);
                case TimeFormatOptions.DaysHours:
                    string toReturn3 = formatWithTokens ? "{0:D2}d:{1:D2}h" : "{0:D2}:{1:D2}";
                    return string.Format(toReturn3, (int)time.TotalDays, time.Hours);
                case TimeFormatOptions.HoursMinutesSeconds:
                    string toReturn4 = formatWithTokens ? "{0:D2}h:{1:D2}m:{2:D2}s" : "{0:D2}:{1:D2}:{2:D2}";
                    // Hours are total hours, so 3725 seconds gives 01:02:05 and 100000 seconds
                    // gives 27:46:40 instead of wrapping at a day.
                    return string.Format(toReturn4, (int)time.TotalHours, time.Minutes, time.Seconds);
                case TimeFormatOptions.HoursMinutes:
                    string toReturn5 = formatWithTokens ? "{0:D2}h:{1:D2}m" : "{0:D2}:{1:D2}";
                    return string.Format(toReturn5, (int)time.TotalHours, time.Minutes);
                case TimeFormatOptions.MinutesSeconds:
                    string toReturn6 = formatWithTokens ? "{0:D2}m:{1:D2}s" : "{0:D2}:{1:D2}";
                    return string.Format(toReturn6, (int)time.TotalMinutes, time.Seconds);
            }
        }

        return seconds.ToString();
    }

    public static DateTime ConvertUnixToDateTime(int unixTime)
    {
        // Adds the seconds to a UTC epoch, then converts the result to the device's local time
        // zone.
        return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(unixTime).ToLocalTime();
    }

    public static int ConvertDateTimeToUnix(DateTime dateTime)
    {
        // Fractional seconds are dropped by the int cast, e.g. 1.9 seconds past the epoch gives 1.
        return (int)dateTime.Subtract(new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
    }

    public static string ConvertDateString(string dateString, string oldFormat, string newFormat)
    {
        DateTime dateTime;
        // A null format provider means the current culture; on a failed parse the input string
        // comes back unchanged.
        return DateTime.TryParseExact(dateString, oldFormat, null, System.Globalization.DateTimeStyles.None,
            out dateTime)
            ? string.Format("{0:" + newFormat + "}", dateTime)
            : dateString;
    }

    public static string ConvertUnixToDateString(int unixTime, string format)
    {
        return ConvertUnixToDateTime(unixTime).ToString(format);
    }

    public static int? ConvertDateStringToUnix(string dateString, string format)
    {
        DateTime dateTime;
        return DateTime.TryParseExact(dateString, format, null, System.Globalization.DateTimeStyles.None, out dateTime)
            ? (int?)ConvertDateTimeToUnix(dateTime)
            : null;
    }

    public static bool TryToConvertDateStringToDateTime(string dateString, string format, out DateTime dateTime)
    {
        return
            DateTime.TryParseExact(dateString, format, null, System.Globalization.DateTimeStyles.None, out dateTime);
    }

    public static DateTime? ConvertDateStringToDateTime(string dateString, string format)
    {
        DateTime dateTime;
        return DateTime.TryParseExact(dateString, format, null, System.Globalization.DateTimeStyles.None, out dateTime)
            ? (DateTime?)dateTime
            : null;
    }

    public static string GetCurrentTimeZone()
    {
        System.TimeZone TZone = System.TimeZone.CurrentTimeZone;
        TimeSpan offset = TZone.GetUtcOffset(DateTime.Now);
        // The plus sign is added by hand for zero or positive offsets, while negative hours
        // already format with a minus: UTC+5:30 gives +05:30 and UTC-3:30 gives -03:30.
        string sliceGMTop = offset.TotalMinutes >= 0 ? "+" : string.Empty;
        sliceGMTop += string.Format("{0:D2}:{1:D2}", (int)offset.TotalHours, Mathf.Abs(offset.Minutes));
        return sliceGMTop;
    }
}
