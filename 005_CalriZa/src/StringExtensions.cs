/*
 * Removes accents from a string by decomposing it to Unicode FormD, replacing German umlauts and ß
 * with two-letter forms, and deleting every remaining non-spacing mark. For example "Müller"
 * becomes "Mueller" and "é" becomes "e".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace CalriZa
{
    /// <summary>
    /// Provides extensions to the string type
    /// </summary>
    public static class StringExtensions
    {

        /// <summary>
        /// Special diacritics
        /// </summary>
        public static IReadOnlyDictionary<string, string> SPECIAL_DIACRITICS = new Dictionary<string, string>
        {
                { "ä".Normalize(NormalizationForm.FormD), "ae".Normalize(NormalizationForm.FormD) },
                { "Ä".Normalize(NormalizationForm.FormD), "Ae".Normalize(NormalizationForm.FormD) },
                { "ö".Normalize(NormalizationForm.FormD), "oe".Normalize(NormalizationForm.FormD) },
                { "Ö".Normalize(NormalizationForm.FormD), "Oe".Normalize(NormalizationForm.FormD) },
                { "ü".Normalize(NormalizationForm.FormD), "ue".Normalize(NormalizationForm.FormD) },
                { "Ü".Normalize(NormalizationForm.FormD), "Ue".Normalize(NormalizationForm.FormD) },
                { "ß".Normalize(NormalizationForm.FormD), "ss".Normalize(NormalizationForm.FormD) }
        };

        /// <summary>
        /// Removes diacritics from this string
        /// </summary>
        /// <returns></returns>
        public static string RemoveDiacritics(this string s)
        {
            // FormD splits a letter such as ä into its base letter plus a combining mark; the
            // dictionary keys are normalized the same way so they still match. A null string
            // throws here.
            var chars = new StringBuilder(s.Normalize(NormalizationForm.FormD));

            // The replacements must run before the mark removal, or ä would already have lost its
            // mark and end up as a plain "a".
            foreach (var kv in SPECIAL_DIACRITICS)
                chars.Replace(kv.Key, kv.Value);

            for (int i = 0; i < chars.Length; i++)
            {
                char c = chars[i];
                // https://msdn.microsoft.com/en-us/library/system.globalization.unicodecategory.aspx
                if (Char.GetUnicodeCategory(c) == System.Globalization.UnicodeCategory.NonSpacingMark)
                {
                    chars.Remove(i, 1);
                    // Stepping back after a removal makes the next character, now shifted into
                    // index i, get checked too.
                    i--;
                }
            }

            return chars.ToString();
        }
    }
}
