/*
 * A repository time stamp (TStamp): the UTC time written as "yyyy.MM.dd.HH.mm.ss". Date gives the
 * moment in local time, ToString() the stamp again.
 */
using System;
using System.Globalization;

namespace Belveza.Runtime.Wrappers.ELOIndexServerBS.Objects
{
    public class ELOTimestamp
    {
        private const string FORMAT = "yyyy.MM.dd.HH.mm.ss";
        private static readonly string[] FORMATS = { FORMAT, "yyyy.MM.dd.HH.mm.ss.fff", "yyyy.MM.dd.HH.mm", "yyyy.MM.dd" };

        private readonly DateTime m_utc;

        /// <summary>
        /// The current time, to the second.
        /// </summary>
        public ELOTimestamp()
        {
            DateTime now = DateTime.UtcNow;
            m_utc = new DateTime(now.Year, now.Month, now.Day, now.Hour, now.Minute, now.Second, DateTimeKind.Utc);
        }

        /// <summary>
        /// Parses a time stamp; throws a FormatException for any other text.
        /// </summary>
        public ELOTimestamp(string tStamp)
        {
            if (tStamp == null)
                throw new ArgumentNullException(nameof(tStamp));
            m_utc = DateTime.ParseExact(tStamp.Trim(), FORMATS, CultureInfo.InvariantCulture,
                DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal);
        }

        public static ELOTimestamp Now()
        {
            return new ELOTimestamp();
        }

        /// <summary>
        /// The moment in local time.
        /// </summary>
        public DateTime Date
        {
            get { return m_utc.ToLocalTime(); }
        }

        public override string ToString()
        {
            return m_utc.ToString(FORMAT, CultureInfo.InvariantCulture);
        }
    }
}
