/*
 * Provides the static functions of an expression language: text, date, number, array,
 * version-string and file helpers that share no state apart from a fixed table of
 * regular-expression characters. Several build on each other. Contains and Like handle '*'
 * wildcards, Teilstring splits through EscapeRegExChars, IncrementVersion uses IsNumeric and Join,
 * Sum and Subtract read text with ParseDecimal, and Switch compares through IsEqual. Positions in
 * InStr, InStrRev and Mid are one-based, while indexes elsewhere are zero-based. The file and web
 * helpers read from disk or over HTTP or FTP, and they resolve relative paths against
 * ExpressionParserGlobals.CurrentDirectory.
 */
using System;
using System.Text;
using System.IO;
using System.Net;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using Belveza.Utils;

namespace Belveza.Parsers.Expressions
{
    public class ExpressionUtils
    {
        public ExpressionUtils()
        {
        }
        /// <summary>
        /// Returns the UTF-16 code of the first character, so "A" gives 65, and returns 0 for an
        /// empty string.
        /// </summary>
        public static int Asc(string strin)
        {
            if (strin.Length > 0)
                return strin[0];
            return 0;
        }
       
        /// <summary>
        /// Lowercases the input, then uppercases the first non-space character, so "hELLO wORLD"
        /// becomes "Hello world". With wholeString, every character after a space is uppercased
        /// too, giving "Hello World". Leading spaces are copied unchanged and leave the first
        /// letter still pending.
        /// </summary>
        public static string Capitalize(string strin, bool wholeString)
        {
            var lower = strin.ToLower();
            string val = string.Empty;
            if (lower.Length > 0)
            {
                bool setNextUpper = true;
                for (int i = 0; i < strin.Length; i++)
                {
                    char ch = lower[i];
                    if (ch == ' ')
                    {
                        if (wholeString)
                            setNextUpper = true;
                        val += ch;
                        continue;
                    }
                    if (setNextUpper)
                    {
                        ch = Char.ToUpper(ch);
                        setNextUpper = false;
                    }
                    val += ch;
                }
            }
            return val;
        }

        /// <summary>
        /// Casts the code to a char, so in the default unchecked context values above 65535 keep
        /// only their low 16 bits.
        /// </summary>
        public static string Chr(int charcode)
        {
            return new String((char)charcode, 1);
        }
        /// <summary>
        /// Case-insensitive mode lowercases both sides with the current culture before the ordinal
        /// substring test.
        /// </summary>
        public static bool Contains(string search, string needle, bool ignoreCase)
        {
            if (ignoreCase)
            {
                search = search.ToLower();
                needle = needle.ToLower();
            }
            return search.Contains(needle);
        }
        /// <summary>
        /// Compares the string forms of each element and the needle, stopping at the first match. A
        /// null needle matches only a null element, and a null element never matches a non-null
        /// needle.
        /// </summary>
        public static bool Contains(object[] arr, object needle, bool ignoreCase)
        {
            bool result = false;
            for (int i = 0; i < arr.Length; i++)
            {
                if (arr[i] == null && needle == null)
                {
                    result = true;
                    break;
                }
                if (arr[i] != null && needle != null)
                {
                    string p1, p2;
                    p1 = Convert.ToString(arr[i]);
                    p2 = Convert.ToString(needle);
                    if (ignoreCase)
                    {
                        if (string.Compare(p1, p2, true) == 0)
                        {
                            result = true;
                        }
                    }
                    else
                    {
                        if (p1.CompareTo(p2) == 0)
                        {
                            result = true;
                        }
                    }
                    // A needle containing '*' gets a wildcard match only after the exact
                    // comparison fails, so "inv*" with ignoreCase finds "Invoice" through the
                    // pattern "^inv(.+)?".
                    if (!result)
                    {
                        if (p2.Contains("*"))
                        {
                            result = Like(p1, p2, ignoreCase);
                        }
                    }
                }
                if (result)
                {
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Returns 0 for null, the element count for any array and 1 for every other value, so a
        /// scalar counts as a one-item list.
        /// </summary>
        public static int Count(object term)
        {
            int result = 1;
            if (term != null)
            {
                if (term.GetType().IsArray)
                {
                    result = ((Array)term).Length;
                }
            }
            else
            {
                result = 0;
            }
            return result;
        }
        public static string CreateGuid()
        {
            return System.Guid.NewGuid().ToString();
        }
        /// <summary>
        /// Interval codes are case-insensitive, and "m" means months while minutes use "mi" or "n".
        /// Years and months cast number to int, so 1.9 becomes 1. Days, hours, minutes, seconds,
        /// milliseconds and weeks keep the fraction. Any other code throws.
        /// </summary>
        public static DateTime DateAdd(DateTime baseDate, double number, string interval)
        {
            DateTime result;
            switch (interval.ToLower())
            {
                case "y":
                case "yy":
                case "yyyy":
                    result = baseDate.AddYears((int)number);
                    break;
                case "m":
                case "mm":
                    result = baseDate.AddMonths((int)number);
                    break;
                case "d":
                case "dd":
                    result = baseDate.AddDays(number);
                    break;
                case "hh":
                    result = baseDate.AddHours(number);
                    break;
                case "mi":
                case "n":
                    result = baseDate.AddMinutes(number);
                    break;
                case "ms":
                    result = baseDate.AddMilliseconds(number);
                    break;
                case "s":
                case "ss":
                    result = baseDate.AddSeconds(number);
                    break;
                case "wk":
                case "ww":
                    result = baseDate.AddDays(7 * number);
                    break;
                default:
                    throw new Exception("Unknown interval type " + interval);
            }
            return result;
        }
        /// <summary>
        /// A negative day counts back from the first day of the following month, so day -1 gives
        /// the last day of the month and -2 the day before it. Zero or positive days go straight to
        /// the DateTime constructor, which throws ArgumentOutOfRangeException for an impossible day
        /// such as 0.
        /// </summary>
        public static DateTime DateSerial(int year, int month, int day)
        {
            DateTime result;
            if (day < 0)
            {
                DateTime t = new DateTime(year, month, 1);
                t = t.AddMonths(1);
                result = t.AddDays(day);
            }
            else
            {
                result = new DateTime(year, month, day);
            }
            return result;
        }
        /// <summary>
        /// Keeps the first occurrence of each value in its original order. ArrayList.Contains tests
        /// with Equals, so a boxed int 1 and a long 1 both stay. Each check scans the list built so
        /// far, so the cost grows with the square of the length.
        /// </summary>
        public static object[] Distinct(Array arr)
        {
            ArrayList junk = new ArrayList();
            for (int i = 0; i < arr.Length; i++)
            {
                if (!junk.Contains(arr.GetValue(i)))
                {
                    junk.Add(arr.GetValue(i));
                }
            }
            return junk.ToArray();
        }

        /// <summary>
        /// Case-insensitive mode lowercases both sides with the current culture before the suffix
        /// test.
        /// </summary>
        public static bool EndsWith(string strin, string end, bool ignoreCase)
        {
            if (ignoreCase)
            {
                strin = strin.ToLower();
                end = end.ToLower();
            }
            return strin.EndsWith(end);
        }

        /// <summary>
        /// Only the part after the last backslash is sanitized. Every character that
        /// Path.GetInvalidFileNameChars reports, such as '/', ':' or '?', becomes '_', and the
        /// directory part is joined back unchanged, so "C:\docs\a?b.txt" becomes "C:\docs\a_b.txt".
        /// </summary>
        public static string EscapeFileName(string strin)
        {
            string filename = strin;
            string basePath = null;
            if (strin.Contains("\\"))
            {
                basePath = filename.Substring(0, strin.LastIndexOf("\\"));
                filename = filename.Substring(strin.LastIndexOf("\\") + 1);
            }
            var escaped = filename;
            foreach (var c in Path.GetInvalidFileNameChars())
            {
                escaped = escaped.Replace(c, '_');
            }
            string result = null;
            if (basePath != null)
                result = Path.Combine(basePath, escaped);
            else
                result = escaped;
            return result;
        }
        /// <summary>
        /// Arrays are indexed by position after Convert.ToInt32, and dictionaries by key. Any other
        /// non-null value is returned as it is, whatever the index, so a scalar acts like a
        /// one-item list. A null input yields null.
        /// </summary>
        public static object ElementAt(object input, object idx)
        {
            object result = null;
            if (input is Array)
            {
                int i = Convert.ToInt32(idx);
                Array arr = (Array)input;
                result = arr.GetValue(i);
            }
            else if (input is IDictionary)
            {
                IDictionary dict = (IDictionary)input;
                result = dict[idx];
            }
            else
            {
                if (input != null)
                    result = input;
            }
            return result;
        }
        /// <summary>
        /// Puts a backslash before each character listed in REGEX_ESCAPE_CHARS so the text matches
        /// literally inside a pattern, turning "a.b" into "a\.b".
        /// </summary>
        public static string EscapeRegExChars(string strin)
        {
            string str = "";
            for (int l = 0; l < strin.Length; l++)
            {
                char ch = strin[l];
                if (REGEX_ESCAPE_CHARS.IndexOf(ch) != -1)
                    str += "\\";
                str += ch;
            }
            return str;
        }
        /// <summary>
        /// Copies the items after the first index ones into a new array of elementType, converting
        /// each with Convert.ChangeType. Five items with index 2 give an array of length 3 that
        /// holds items 2 to 4. An index above the count makes the length negative, and
        /// CreateInstance throws.
        /// </summary>
        public static Array GetArray(ICollection coll, int index, Type elementType)
        {
            Array arr = Array.CreateInstance(elementType, coll.Count - index);
            IEnumerator enm = coll.GetEnumerator();
            int i = 0;
            while (enm.MoveNext())
            {
                if (i < index)
                {
                    i++;
                    continue;
                }
                object val = enm.Current;
                val = Convert.ChangeType(enm.Current, elementType);
                // i counts every item read, including the skipped ones, so subtracting index moves
                // the kept items down to start at slot 0.
                arr.SetValue(val, i - index);
                i++;
            }
            return arr;
        }

        /// <summary>
        /// Lists the characters that EscapeRegExChars puts a backslash before.
        /// </summary>
        private static string REGEX_ESCAPE_CHARS = ".\\+*?[^]$(){}=!<>|:-";

        /// <summary>
        /// Chooses a register folder from the first character of the trimmed, uppercased
        /// expression. Digits go to numberFolder when it is set, and letters are matched against
        /// folderNames. Anything else, or a letter with no match, keeps otherFolder. If that is
        /// null or empty, the character itself is returned.
        /// </summary>
        public static string GetDefaultRegister(string expression, string[] folderNames, string numberFolder, string otherFolder)
        {
            string result = otherFolder;
            bool hitPosition1 = false;
            if (!string.IsNullOrEmpty(expression))
            {
                expression = expression.Trim().ToUpper();
                if (expression.Length > 0)
                {
                    char c = expression.ToUpper()[0];
                    if (Char.IsDigit(c) && !string.IsNullOrEmpty(numberFolder))
                    {
                        result = numberFolder;
                    }
                    else if (Char.IsLetter(c))
                    {
                        // Folder names are compared with the uppercased character, so only
                        // uppercase names match. A name with a dash is a range tested on the first
                        // character of each side, so "A-F" takes 'C'. A longer name without a dash
                        // wins at once when the expression starts with it, so "SCH" takes
                        // "SCHMIDT". A one-character name must equal the character.
                        for (int i = 0; i < folderNames.Length; i++)
                        {
                            string s = folderNames[i];
                            if (s.Contains("-"))
                            {
                                var strings = s.Split('-');
                                if (c >= strings[0][0] && c <= strings[1][0])
                                {
                                    result = s;
                                    break;
                                }
                            }
                            else if (s.Length > 1)
                            {
                                if (expression.StartsWith(s))
                                {
                                    result = s;
                                    break;
                                }
                                // A longer name that contains the character anywhere is only a
                                // provisional choice. hitPosition1 keeps the first such name, and
                                // the loop goes on so a later range, prefix or exact match can
                                // replace it.
                                if (!hitPosition1)
                                {
                                    for (int l = 0; l < s.Length; l++)
                                    {
                                        if (c == s[l])
                                        {
                                            result = s;
                                            hitPosition1 = true;
                                            break;
                                        }
                                    }
                                }
                            }
                            else if (s == c.ToString())
                            {
                                result = s;
                                break;
                            }
                        }
                    }

                    if (string.IsNullOrEmpty(result))
                    {
                        result = c.ToString();
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Returns false at the first false entry, and true when all entries are true or the array
        /// is empty.
        /// </summary>
        public static bool IIfAnd(bool[] inarray)
        {
            bool result = true;
            for (int i = 0; i < inarray.Length; i++)
            {
                result = inarray[i];
                if (!result)
                {
                    break;
                }
            }
            return result;
        }
        /// <summary>
        /// Returns true at the first true entry, and false when none is true or the array is empty.
        /// </summary>
        public static bool IIfOr(bool[] inarray)
        {
            bool result = false;
            for (int i = 0; i < inarray.Length; i++)
            {
                result = inarray[i];
                if (result)
                {
                    break;
                }
            }
            return result;
        }
        /// <summary>
        /// Compares two terms with eq, ne, gt, lt, ge or le, in any case. The type of term1 picks
        /// the mode. A string term1 compares both sides as strings with the culture-aware
        /// CompareTo. A short, int, long, float, double or decimal term1 converts both sides to
        /// decimal. Any other term1, including null and bool, and any unknown operator give false.
        /// </summary>
        public static bool IIfOperator(object term1, string oper, object term2)
        {
            bool result = false;

            if (term1 is string)
            {
                string t1s = Convert.ToString(term1);
                string t2s = Convert.ToString(term2);
                switch (oper.ToLower())
                {
                    case "eq":
                        if (t1s.CompareTo(t2s) == 0) result = true;
                        break;
                    case "ne":
                        if (t1s.CompareTo(t2s) != 0) result = true;
                        break;
                    case "gt":
                        if (t1s.CompareTo(t2s) == 1) result = true;
                        break;
                    case "lt":
                        if (t1s.CompareTo(t2s) == -1) result = true;
                        break;
                    case "le":
                        if (t1s.CompareTo(t2s) == -1 || t1s.CompareTo(t2s) == 0) result = true;
                        break;
                    case "ge":
                        if (t1s.CompareTo(t2s) == 1 || t1s.CompareTo(t2s) == 0) result = true;
                        break;
                }

            }
            else if (term1 is short || term1 is int || term1 is long || term1 is float || term1 is double || term1 is decimal)
            {
                // An int 5 and the string "5" therefore compare as equal here. A term2 that
                // Convert.ToDecimal cannot read throws FormatException.
                decimal t1d = Convert.ToDecimal(term1);
                decimal t2d = Convert.ToDecimal(term2);
                switch (oper.ToLower())
                {
                    case "eq":
                        if (t1d.CompareTo(t2d) == 0) result = true;
                        break;
                    case "gt":
                        if (t1d > t2d) result = true;
                        break;
                    case "lt":
                        if (t1d < t2d) result = true;
                        break;
                    case "ge":
                        if (t1d >= t2d) result = true;
                        break;
                    case "le":
                        if (t1d <= t2d) result = true;
                        break;
                    case "ne":
                        if (t1d != t2d) result = true;
                        break;
                }
            }
            return result;
        }
        public static string IncrementVersion(string strin, string versionPart, string def, int? incrementBy)
        {
            if (!incrementBy.HasValue) incrementBy = 1;
            if (!ExpressionUtils.IsEmptyString(strin))
            {
                List<string> parts = new List<string>(strin.Split('.'));
                int index;
                if (versionPart.ToLower().CompareTo("major") == 0) index = 0;
                else if (versionPart.ToLower().CompareTo("minor") == 0) index = 1;
                else if (versionPart.ToLower().CompareTo("revision") == 0) index = 2;
                else if (versionPart.ToLower().CompareTo("build") == 0) index = 3;
                else index = Convert.ToInt32(versionPart);
                // A negative index leaves every part as it was, so the input comes back rejoined
                // and unchanged.
                if (index >= 0)
                {
                    while (parts.Count <= index) parts.Add("0");
                    var val = parts[index];
                    // A part that is not all digits, such as "3b", is reset to "0" instead of
                    // being incremented.
                    if (!IsNumeric(val)) val = "0";
                    else val = Convert.ToString(Convert.ToInt32(val) + incrementBy.Value);
                    parts[index] = val;
                }
                var result = Join(".", parts.ToArray());
                return result;
            }
            return def;
        }
        /// <summary>
        /// String pairs use string.Compare with the ignoreCase flag. Any other pair uses the
        /// element's Equals, so the types must match exactly and an int 1 does not find a long 1.
        /// </summary>
        public static bool InArray(object[] inarray, object find, bool ignoreCase)
        {
            bool result = false;
            for (int i = 0; i < inarray.Length; i++)
            {
                if (inarray[i] is string && find is string)
                {
                    if (string.Compare((string)inarray[i], (string)find, ignoreCase) == 0)
                    {
                        result = true;
                        break;
                    }
                }
                else
                {
                    if (object.Equals(inarray[i], find))
                    {
                        result = true;
                        break;
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Booleans are negated directly. Other values go through Convert.ToBoolean, so null and
        /// numeric zero count as false. Strings must read "true" or "false" in any case, or a
        /// FormatException is thrown.
        /// </summary>
        public static bool IsFalse(object param1)
        {
            if (param1 is bool)
            {
                if (!(bool)param1) return true;
                else return false;
            }
            else
            {
                return !Convert.ToBoolean(param1);
            }
        }
        /// <summary>
        /// Two strings are compared with the case flag. When param1 is a bool, param2 is first
        /// mapped to a bool: a non-zero number becomes true, the string "0" or "false" in any case
        /// becomes false, and any other string becomes true. Every other pair uses param1.Equals,
        /// which needs matching types.
        /// </summary>
        public static bool IsEqual(object param1, object param2, bool ignoreCase)
        {
            bool result = false;
            if (param1 is string && param2 is string)
            {
                if (string.Compare((string)param1, (string)param2, ignoreCase) == 0)
                {
                    result = true;
                }
            }
            else if (param1 is bool)
            {
                if (IsNumberType(param2))
                {
                    decimal p2 = Convert.ToDecimal(param2);
                    param2 = p2 != decimal.Zero;
                }
                else if (param2 is string)
                {
                    if ("0".Equals(param2) || "false".Equals(Convert.ToString(param2).ToLower())) param2 = false;
                    else param2 = true;
                }
                result = param1.Equals(param2);
            }
            else if (param1.Equals(param2))
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Treats null and whitespace-only text as empty.
        /// </summary>
        public static bool IsEmptyString(string strin)
        {
            if (strin == null || strin.Trim().Length == 0) return true;
            else return false;
        }
        /// <summary>
        /// Formats each selected item with format, where {0} is a running number starting at
        /// indexStartValue and {1} is the item; format defaults to "{0}{1}". A startIndex or count
        /// of -1 means from the start or to the end, and the loop also stops at the array end. For
        /// example, ["a","b","c"] with "{0}. {1}", start value 1, startIndex 1, count -1 and
        /// delimiter ", " gives "1. b, 2. c".
        /// </summary>
        public static string JoinIndex(string delimiter, string[] array, string format, int indexStartValue, int startIndex, int count)
        {
            List<string> items = new List<string>();
            if (string.IsNullOrEmpty(format)) format = "{0}{1}";
            if (startIndex == -1) startIndex = 0;
            if (count == -1) count = array.Length;
            int idx = indexStartValue;
            for (int l = startIndex; l < startIndex + count && l < array.Length; l++)
            {
                var s = string.Format(format, idx, array[l]);
                items.Add(s);
                idx++;
            }
            return string.Join(delimiter, items.ToArray());
        }
        /// <summary>
        /// Joins the whole array by passing -1 for both startIndex and count.
        /// </summary>
        public static string Join(string delimiter, string[] array)
        {
            return Join(delimiter, array, -1, -1);
        }
        /// <summary>
        /// A negative startIndex joins everything. Otherwise count items are taken from startIndex,
        /// where a count of -1 means up to 1000, and the array end stops the loop early. For
        /// example, ["a","b","c"] with 1 and 1 gives "b".
        /// </summary>
        public static string Join(string delimiter, string[] array, int startIndex, int count)
        {
            if (startIndex >= 0)
            {
                if (count == -1)
                {
                    count = 1000;
                }
                var list = new List<string>();
                for (int i = startIndex; i < startIndex + count && i < array.Length; i++)
                {
                    list.Add(array[i]);
                }
                return string.Join(delimiter, list.ToArray());
            }
            else
            {
                return string.Join(delimiter, array);
            }

        }
        /// <summary>
        /// Recognizes boxed int, short, float, double, decimal and byte values.
        /// </summary>
        public static bool IsNumberType(object val)
        {
            bool result = false;
            if (val is int || val is short || val is float || val is double || val is decimal || val is byte) result = true;
            return result;
        }
        /// <summary>
        /// Returns true only when every character is a digit, so signs and decimal points fail
        /// while an empty string passes. Char.IsDigit also accepts non-ASCII decimal digits.
        /// </summary>
        public static bool IsNumeric(string strin)
        {
            bool result = true;
            for (int i = 0; i < strin.Length; i++)
            {
                if (!Char.IsDigit(strin[i]))
                {
                    result = false;
                    break;
                }
            }
            return result;
        }
        /// <summary>
        /// Treats both null and DBNull.Value as missing.
        /// </summary>
        public static bool IsNullValue(object obj)
        {
            bool result = true;
            if (obj == null || Convert.IsDBNull(obj))
                result = true;
            else result = false;
            return result;
        }
        /// <summary>
        /// Returns the whole string when it is shorter than length.
        /// </summary>
        public static string Left(string val, int length)
        {
            if (val.Length < length) return val;
            else return val.Substring(0, length);
        }
        /// <summary>
        /// Turns a '*' wildcard into a regular expression in which each star becomes "(.+)?",
        /// matching any run of characters including none, and every other character matches
        /// itself (escaped through EscapeRegExChars). The start and end are anchored unless the
        /// expression begins or ends with a star, so "rep*" becomes "^rep(.+)?". With ignoreCase,
        /// both the pattern and the input are lowercased before matching.
        /// </summary>
        public static bool Like(string str, string expr, bool ignoreCase)
        {
            string pattern = string.Empty;
            if (!expr.StartsWith("*"))
            {
                pattern = "^";
            }
            pattern += EscapeRegExChars(expr).Replace("\\*", "(.+)?");
            if (!expr.EndsWith("*"))
            {
                pattern += "$";
            }

            if (ignoreCase)
            {
                expr = expr.ToLower();
                pattern = pattern.ToLower();
                str = str.ToLower();
            }

            var matcher = new Regex(pattern);
            return matcher.IsMatch(str);
        }
        public static string LCase(string val)
        {
            return val.ToLower();
        }
        /// <summary>
        /// Takes a substring by one-based offset, where a length of -1 means the rest, and clips at
        /// the end. "abcdef" with 2 and 3 gives "bcd", and with 5 and 10 gives "ef".
        /// </summary>
        public static string Mid(string val, int offset, int length)
        {
            offset -= 1;
            if (!string.IsNullOrEmpty(val) && length == -1) length = val.Length;
            if (val.Length < offset) return string.Empty;
            else if (val.Length < offset + length) return val.Substring(offset, val.Length - offset);
            else return val.Substring(offset, length);
        }
        /// <summary>
        /// Returns def when obj is null or DBNull, and otherwise obj itself.
        /// </summary>
        public static object NZ(object obj, object def)
        {
            if (obj == null || Convert.IsDBNull(obj)) return def;
            else return obj;

        }
        /// <summary>
        /// Uses only the first character of paddingChar.
        /// </summary>
        public static string PadLeft(string val, string paddingChar, int length)
        {
            return val.PadLeft(length, paddingChar[0]);
        }
        public static string PadRight(string val, string paddingChar, int length)
        {
            return val.PadRight(length, paddingChar[0]);
        }
        /// <summary>
        /// Requires an exact format match; the null provider makes the current culture supply the
        /// month and day names.
        /// </summary>
        public static DateTime ParseDate(string expression, string format)
        {
            return DateTime.ParseExact(expression, format, null);
        }
        /// <summary>
        /// A lone "." counts as 0, and null or empty text returns defValue. Anything else goes to
        /// decimal.Parse with the current culture, which throws FormatException when it cannot read
        /// the text.
        /// </summary>
        public static decimal ParseDecimal(string val, decimal defValue)
        {
            decimal retVal = defValue;
            if (val == ".")
            {
                retVal = 0;
            }
            else if (val != null && val != string.Empty)
            {
                retVal = decimal.Parse(val);
            }
            return retVal;
        }
        /// <summary>
        /// Null or empty input returns decimal.MinValue.
        /// </summary>
        public static decimal ParseDecimal(string val)
        {
            return ExpressionUtils.ParseDecimal(val, decimal.MinValue);
        }
        /// <summary>
        /// Parses with en-US rules whatever the machine culture is, so "1,234.5" gives 1234.5.
        /// Unlike ParseDecimal, null or empty text gives 0.
        /// </summary>
        public static decimal ParseDecimal2(string val)
        {
            decimal result = decimal.MinValue;
            var culture = new CultureInfo("en-US");
            if (val == ".")
            {
                result = 0;
            }
            else if (val != null && val != "")
            {
                result = decimal.Parse(val, culture);

            }
            else
            {
                result = 0;
            }
            return result;
        }
        public static string GetExtension(string strin)
        {
            return Path.GetExtension(strin);
        }
        public static string GetFileName(string strin)
        {
            return Path.GetFileName(strin);
        }
        public static string GetFileNameWithoutExtension(string strin)
        {
            return Path.GetFileNameWithoutExtension(strin);
        }
        public static DateTime GetFileLastModified(string strin)
        {
            return File.GetLastWriteTime(strin);
        }
        /// <summary>
        /// Returns -1 both when the file does not exist and when FileInfo throws, for example on an
        /// invalid path.
        /// </summary>
        public static long GetFileSize(string strin)
        {
            try
            {
                var fi = new FileInfo(strin);
                if (fi != null && fi.Exists)
                {
                    return fi.Length;
                }
                return -1;
            }
            catch (Exception)
            {
                return -1;
            }

        }
        /// <summary>
        /// Returns a one-based position. It returns 0 when the text is empty, when start lies past
        /// the end or when find is absent, because IndexOf's -1 plus one is 0. lowerCase selects a
        /// case-insensitive current-culture search.
        /// </summary>
        public static int InStr(int start, string text, string find, bool lowerCase)
        {
            int result = 0;
            if (!string.IsNullOrEmpty(text))
            {
                if (start - 1 < text.Length)
                {
                    if (start > 1) text = text.Substring(start - 1);
                    result = text.IndexOf(find, lowerCase ? StringComparison.CurrentCultureIgnoreCase : StringComparison.CurrentCulture);
                    result += 1;
                    if (result > 0 && start > 1) result += start - 1;
                }
            }
            return result;
        }
        /// <summary>
        /// A start of 0 or less searches from the last character. The backward search runs from
        /// start - 1, and the one-based result is 0 when nothing is found. For example, "a.b.c"
        /// with "." and 0 gives 4.
        /// </summary>
        public static int InStrRev(string text, string find, int start, bool lowerCase)
        {
            int result = 0;
            if (start <= 0) start = text.Length;
            if (!string.IsNullOrEmpty(text))
            {
                if (start - 1 < text.Length)
                {
                    result = text.LastIndexOf(find, start - 1, lowerCase ? StringComparison.CurrentCultureIgnoreCase : StringComparison.CurrentCulture);
                    result += 1;
                }
            }
            return result;
        }
        /// <summary>
        /// Builds the range of width ibase that contains number, padding both ends to length
        /// digits. For 1234 with length 5 and base 1000, the remainder is 234, so the range is
        /// "01000-01999".
        /// </summary>
        public static string GetNumberRange(decimal number, int length, int ibase)
        {
            string result = string.Empty;
            decimal m = number % ibase;
            string format = new String('0', length);
            result = (number - m).ToString(format) + "-" + (number + (ibase - 1 - m)).ToString(format);
            return result;
        }
        public static string Regex(string strin, string regex, string groupName)
        {
            string result = string.Empty;
            return result;
        }
        /// <summary>
        /// Addresses starting with http:, https: or ftp:, in any case, are downloaded with
        /// WebClient. Anything else is read as a UTF-8 file, with relative paths resolved against
        /// ExpressionParserGlobals.CurrentDirectory instead of the process working directory.
        /// </summary>
        public static string ReadFileOrUrlAsString(string fileOrUrl, string userName = null, string password = null)
        {
            if (fileOrUrl.StartsWith("http:", StringComparison.CurrentCultureIgnoreCase) ||
                fileOrUrl.StartsWith("https:", StringComparison.CurrentCultureIgnoreCase) ||
                fileOrUrl.StartsWith("ftp:", StringComparison.CurrentCultureIgnoreCase))
            {
                using (WebClient client = new WebClient())
                {
                    if (userName != null) client.Credentials = new NetworkCredential(userName, password);
                    return client.DownloadString(fileOrUrl);
                }
            }
            else
            {
                if (!Path.IsPathRooted(fileOrUrl))
                {
                    fileOrUrl = Path.Combine(ExpressionParserGlobals.CurrentDirectory, fileOrUrl);
                }
                return File.ReadAllText(fileOrUrl, Encoding.UTF8);
            }
        }
        public static string Replace(string str, string name, string rep, bool ignoreCase)
        {
            if (ignoreCase)
                return System.Text.RegularExpressions.Regex.Replace(str, System.Text.RegularExpressions.Regex.Escape(name), rep.Replace("$", "$$"), RegexOptions.IgnoreCase);
            return str.Replace(name, rep);
        }
        /// <summary>
        /// Applies find and rep pairwise in order, each step working on the output of the one
        /// before. So find ["a","b"] with rep ["b","c"] turns "a" into "c".
        /// </summary>
        public static string Replace(string str, Array find, Array rep, bool ignoreCase)
        {
            string result = str;

            for (int i = 0; i < find.Length; i++)
            {
                object v1 = find.GetValue(i);
                object v2 = rep.GetValue(i);
                result = Replace(result, v1.ToString(), v2.ToString(), ignoreCase);
            }

            return result;
        }
        /// <summary>
        /// Maps each character of findArray to the character at the same position in replaceArray,
        /// and deletes characters that have no counterpart. "a-b_c" with "-_" and " " gives "a bc".
        /// </summary>
        public static string ReplaceChars(string str, string findArray, string replaceArray)
        {
            for (int i = 0; i < findArray.Length; i++)
            {
                var f = findArray[i].ToString();
                var r = "";
                if (replaceArray.Length > i) r = replaceArray[i].ToString();
                str = str.Replace(f, r);
            }
            return str;
        }
        /// <summary>
        /// Replaces every control character below space, and the codes 254 and 255, with
        /// replaceWith, then trims the result. A replacement space at either end therefore
        /// disappears.
        /// </summary>
        public static string ReplaceLowLevelChars(string strin, string replaceWith)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < strin.Length; i++)
            {
                var c = strin[i];
                bool replace = false;
                if (c < ' ') replace = true;
                else if (c == 255 || c == 254) replace = true;
                if (replace) sb.Append(replaceWith);
                else sb.Append(c);
            }
            return sb.ToString().Trim();
        }
        /// <summary>
        /// Returns the whole string when it is shorter than length.
        /// </summary>
        public static string Right(string val, int length)
        {
            if (val.Length < length) return val;
            else return val.Substring(val.Length - length);
        }
        /// <summary>
        /// Adds the first element and subtracts every later one, so [10, "3", 2] gives 5. Strings
        /// go through ParseDecimal with default 0, and other types, such as byte or bool, count as
        /// 0.
        /// </summary>
        public static decimal Subtract(Array arr)
        {
            decimal result = 0;
            for (int i = 0; i < arr.Length; i++)
            {
                object term = arr.GetValue(i);
                decimal val = 0;
                if (term is decimal)
                    val = (decimal)term;
                else if (term is int || term is long || term is short || term is float || term is double) val = Convert.ToDecimal(term);
                else if (term is string)
                {
                    val = ParseDecimal((string)term, 0);
                }
                if (i > 0) val *= -1;
                result += val;
            }
            return result;
        }
        /// <summary>
        /// Adds the items using the same conversions as Subtract, so unparsed types such as byte or
        /// bool add nothing.
        /// </summary>
        public static decimal Sum(Array arr)
        {
            decimal result = 0;
            for (int i = 0; i < arr.Length; i++)
            {
                object term = arr.GetValue(i);
                decimal val = 0;
                if (term is Decimal)
                    val = (decimal)term;
                else if (term is int || term is long || term is short || term is float || term is double) val = Convert.ToDecimal(term);
                else if (term is string)
                {
                    val = ParseDecimal((string)term, 0);
                }
                result += val;
            }
            return result;
        }
        /// <summary>
        /// Null or empty input gives an empty array instead of one empty item. A limit caps the
        /// number of pieces and leaves the rest in the last one, so "a;b;c" with ";" and 2 gives
        /// "a" and "b;c".
        /// </summary>
        public static string[] Split(string expression, string delimiter, int? limit)
        {
            if (!string.IsNullOrEmpty(expression))
            {
                if (limit.HasValue)
                    return expression.Split(new string[] { delimiter }, limit.Value, StringSplitOptions.None);
                else
                    return expression.Split(new string[] { delimiter }, StringSplitOptions.None);
            }
            else
            {
                return new string[0];
            }
        }
        /// <summary>
        /// Returns the value paired with the first case that equals search, or defaultValue if none
        /// does. The case is passed as the first argument of IsEqual, so its type decides the
        /// comparison; for example, a bool case accepts the string "false".
        /// </summary>
        public static object Switch(object search, object[] caseArray, object[] valueArray, object defaultValue)
        {
            object result = defaultValue;
            for (int i = 0; i < caseArray.Length; i++)
            {
                if (IsEqual(caseArray[i], search, false))
                {
                    result = valueArray[i];
                    break;
                }
            }
            return result;
        }
        public static bool StartsWith(string strin, string end, bool ignoreCase)
        {
            if (ignoreCase)
            {
                strin = strin.ToLower();
                end = end.ToLower();
            }
            return strin.StartsWith(end);
        }

        /// <summary>
        /// Splits by the delimiter taken literally through EscapeRegExChars, and returns the piece
        /// at the zero-based index. An index out of range gives an empty string. "a.b.c" with "."
        /// and 1 gives "b".
        /// </summary>
        public static string Teilstring(string str, string delimiter, int index)
        {
            string result = string.Empty;
            string[] parts = System.Text.RegularExpressions.Regex.Split(str, EscapeRegExChars(delimiter));
            int i = 0;
            foreach (string s in parts)
            {
                if (i++ == index)
                {
                    result = s;
                    break;
                }
            }
            return result;
        }
        /// <summary>
        /// Formats in lowercase hexadecimal. Negative values show their two's complement, so -1
        /// becomes sixteen 'f' characters.
        /// </summary>
        public static string ToHex(long val)
        {
            return val.ToString("x");
        }
        public static string Trim(string val)
        {
            return val.Trim();
        }
        public static string Trim(string val, char[] trimChars)
        {
            return val.Trim(trimChars);
        }
        public static string TrimEnd(string val, char[] trimChars)
        {
            return val.TrimEnd(trimChars);
        }
        public static string TrimStart(string val, char[] trimChars)
        {
            return val.TrimStart(trimChars);
        }
        public static string UCase(string val)
        {
            return val.ToUpper();
        }
        /// <summary>
        /// Accepts a digit-only two-digit year and returns "Jahr " followed by the four-digit year,
        /// which the current culture's calendar derives from the two digits. Other lengths,
        /// non-digits and empty text give "[invalid]".
        /// </summary>
        public static string YParseDate(string strin)
        {
            string result = "[invalid]";
            if (IsNumeric(strin))
            {
                DateTime dtTemp = DateTime.MinValue;
                if (DateTime.TryParseExact(strin, "yy", null, DateTimeStyles.None, out dtTemp))
                {
                    result = "Jahr " + dtTemp.Year;
                }
            }
            return result;

        }
    }
}
