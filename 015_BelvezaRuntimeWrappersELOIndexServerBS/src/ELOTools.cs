/*
 * Conversions between .NET values and the forms the repository uses: ISO dates ("yyyyMMdd",
 * "yyyyMMddHHmm" or "yyyyMMddHHmmss"), the numeric date (minutes since 1899-12-30), object GUIDs in
 * parentheses, keyword list level ids and the mapping of mask line types to aspect line types.
 */
using System;
using System.Globalization;

namespace Belveza.Runtime.Wrappers.ELOIndexServerBS
{
    public static class ELOTools
    {
        private static readonly DateTime ELO_DATE_BASE = new DateTime(1899, 12, 30);
        private static readonly string[] ISO_FORMATS = { "yyyyMMddHHmmss", "yyyyMMddHHmm", "yyyyMMdd", "yyyyMMddHH", "yyyy-MM-ddTHH:mm:ss", "yyyy-MM-dd HH:mm:ss", "yyyy-MM-dd" };
        private const string KEYWORD_ID_CHARS = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ";

        /// <summary>
        /// Converts an ISO date of the repository. An empty string gives DateTime.MinValue, a value
        /// in none of the known forms throws a FormatException.
        /// </summary>
        public static DateTime ConvertISODate(string isoDate)
        {
            if (string.IsNullOrEmpty(isoDate))
                return DateTime.MinValue;
            DateTime? res = ConvertISODateNullable(isoDate);
            if (!res.HasValue)
                throw new FormatException("Invalid ISO date: " + isoDate);
            return res.Value;
        }

        /// <summary>
        /// Converts an ISO date of the repository, null for an empty or unreadable value.
        /// </summary>
        public static DateTime? ConvertISODateNullable(string isoDate)
        {
            if (string.IsNullOrEmpty(isoDate))
                return null;
            DateTime dt;
            if (DateTime.TryParseExact(isoDate.Trim(), ISO_FORMATS, CultureInfo.InvariantCulture, DateTimeStyles.None, out dt))
                return dt;
            return null;
        }

        /// <summary>
        /// The ISO date "yyyyMMddHHmmss" of a date.
        /// </summary>
        public static string GetISODate(DateTime date)
        {
            return date.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The numeric repository date: whole minutes since 1899-12-30 00:00.
        /// </summary>
        public static int GetELODate(DateTime date)
        {
            return (int)Math.Floor((date - ELO_DATE_BASE).TotalMinutes);
        }

        /// <summary>
        /// A new object GUID in the repository's form "(XXXXXXXX-XXXX-XXXX-XXXX-XXXXXXXXXXXX)".
        /// </summary>
        public static string NewGuid()
        {
            return "(" + Guid.NewGuid().ToString("D").ToUpperInvariant() + ")";
        }

        /// <summary>
        /// The two character id of the n-th entry of one keyword list level (base 36: 00, 01, ..., 0Z, 10, ...).
        /// </summary>
        public static string CalcKeywordingId(int index)
        {
            if (index < 0 || index >= KEYWORD_ID_CHARS.Length * KEYWORD_ID_CHARS.Length)
                throw new ArgumentOutOfRangeException(nameof(index));
            return new string(new[] { KEYWORD_ID_CHARS[index / KEYWORD_ID_CHARS.Length], KEYWORD_ID_CHARS[index % KEYWORD_ID_CHARS.Length] });
        }

        /// <summary>
        /// The aspect line type that holds the values of a mask line type.
        /// </summary>
        public static AspectLineType ConvertToAspectLineType(LineType lineType)
        {
            switch (lineType)
            {
                case LineType.Date:
                case LineType.ISODate:
                    return AspectLineType.DATE;
                case LineType.Numeric:
                    return AspectLineType.INTEGER;
                case LineType.Real:
                    return AspectLineType.DECIMAL;
                case LineType.List:
                    return AspectLineType.KEYWORDLIST;
                case LineType.User:
                    return AspectLineType.USER;
                case LineType.Relation:
                    return AspectLineType.RELATION;
                default:
                    return AspectLineType.TEXT;
            }
        }
    }
}
