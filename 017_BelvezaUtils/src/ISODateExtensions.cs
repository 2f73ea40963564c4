/*
 * Reads the ISO dates of the repository: the compact forms "yyyyMMddHHmmss", "yyyyMMddHHmm",
 * "yyyyMMddHH" and "yyyyMMdd", and the ISO 8601 forms with dashes, colons and an optional time
 * zone. Anything else throws a FormatException.
 */
using System;
using System.Globalization;

namespace Belveza.Utils
{
    public static class ISODateExtensions
    {
        private static readonly string[] ISO_FORMATS = {
            "yyyyMMddHHmmss", "yyyyMMddHHmm", "yyyyMMddHH", "yyyyMMdd",
            "yyyy-MM-ddTHH:mm:ss.FFFFFFFK", "yyyy-MM-dd HH:mm:ss.FFFFFFFK", "yyyy-MM-ddTHH:mmK", "yyyy-MM-dd" };

        /// <summary>
        /// Example: "20240131153000" gives 2024-01-31 15:30:00. A value with a time zone is
        /// converted to local time, all other values keep an unspecified kind.
        /// </summary>
        public static DateTime ParseISODate(this string isoDate)
        {
            if (isoDate == null)
                throw new ArgumentNullException(nameof(isoDate));
            return DateTime.ParseExact(isoDate.Trim(), ISO_FORMATS, CultureInfo.InvariantCulture, DateTimeStyles.None);
        }
    }
}
