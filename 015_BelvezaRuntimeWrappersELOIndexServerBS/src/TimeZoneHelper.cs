/*
 * The server expects the client's time zone as an Olson (IANA) id. On Windows the local zone has a
 * Windows id ("W. Europe Standard Time"), on Linux and macOS it already is an IANA id.
 */
using System;
using TimeZoneConverter;

namespace Belveza.Runtime.Wrappers.ELOIndexServerBS
{
    public static class TimeZoneHelper
    {
        /// <summary>
        /// The Olson id of a time zone: a Windows id is translated, an IANA id is kept, and a zone
        /// that is neither gives the fixed-offset zone "Etc/GMT-h" of its base offset (note the
        /// inverted sign of the Etc zones), or "UTC".
        /// </summary>
        public static string GetOlsonTimeZone(TimeZoneInfo timeZone)
        {
            if (timeZone == null)
                throw new ArgumentNullException(nameof(timeZone));

            string iana;
            if (TZConvert.TryWindowsToIana(timeZone.Id, out iana))
                return iana;

            string windowsId;
            if (TZConvert.TryIanaToWindows(timeZone.Id, out windowsId))
                return timeZone.Id;

            TimeSpan offset = timeZone.BaseUtcOffset;
            if (offset == TimeSpan.Zero || offset.Minutes != 0)
                return "UTC";
            return "Etc/GMT" + (offset.Hours > 0 ? "-" : "+") + Math.Abs(offset.Hours);
        }
    }
}
