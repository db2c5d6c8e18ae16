/*
 * Date and time helpers that convert a Unix time in milliseconds to local time and format a
 * duration as localized day, hour, minute and second parts.
 */
using System;
using System.Text;

namespace LorbeNo.Helpers
{
    public static class DateConversion
    {
        private static readonly DateTime UnixEpochStart = DateTime.SpecifyKind(new DateTime(1970, 1, 1), DateTimeKind.Utc);

        public static DateTime ToDateTimeFromUnixEpoch(this long unixDate)
        {
            // The input counts milliseconds, not seconds; for example 86400000 gives 2 January
            // 1970 00:00 UTC, which is then shifted to the device's local zone.
            return UnixEpochStart.AddMilliseconds(unixDate).ToLocalTime();
        }

        /// <summary>
        /// localizedText needs at least four unit names in the order day, hour, minute, second.
        /// Only non-zero parts are written and milliseconds are dropped, so 1 day and 5 minutes
        /// gives the day count and name, then the minute count and name, with a trailing space. A
        /// zero span gives "0" and the seconds name.
        /// </summary>
        public static string TimeSpanToString(string[] localizedText, TimeSpan timeSpan)
        {
            var stringBuilder = new StringBuilder();

            if (timeSpan.Days != 0)
            {
                stringBuilder.Append($"{timeSpan.Days} {localizedText[0]} ");
            }

            if (timeSpan.Hours != 0)
            {
                stringBuilder.Append($"{timeSpan.Hours} {localizedText[1]} ");
            }

            if (timeSpan.Minutes != 0)
            {
                stringBuilder.Append($"{timeSpan.Minutes} {localizedText[2]} ");
            }

            if (timeSpan.Seconds != 0)
            {
                stringBuilder.Append($"{timeSpan.Seconds} {localizedText[3]}");
            }

            if (stringBuilder.Length == 0)
            {
                stringBuilder.Append("0 " + localizedText[3]);
            }

            return stringBuilder.ToString();
        }
    }
}
