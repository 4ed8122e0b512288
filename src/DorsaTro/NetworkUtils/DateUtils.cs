/*
 * Converts dates to and from one fixed invariant-culture text format with milliseconds and UTC
 * offset, falling back to a general parse for input not in that format.
 */
using System;

namespace DorsaTro.NetworkUtils
{
    public static class DateUtils
    {
        public static DateTime ParseInvariantDate(string inputDate)
        {
            DateTime parsedDate;

            if (!DateTime.TryParseExact(inputDate, "yyyy-MM-ddTHH:mm:ss.fffzzzz", System.Globalization.CultureInfo.InvariantCulture,
                System.Globalization.DateTimeStyles.None, out parsedDate)) {
                // The fallback uses the current culture and throws on text it cannot read,
                // including null.
                parsedDate = DateTime.Parse(inputDate);
            }

            return parsedDate;
        }

        public static string ToInvariantDateString(DateTime input)
        {
            return input.ToString("yyyy-MM-ddTHH:mm:ss.fffzzzz", System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
