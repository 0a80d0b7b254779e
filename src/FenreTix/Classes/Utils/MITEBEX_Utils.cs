/*
 * Static helpers shared across the framework. They cover null-tolerant string conversion and
 * splitting, number and boolean parsing from objects or xml nodes with a caller default on
 * failure, and timestamp and folder helpers. The numeric SafeCastTo parsers read an XmlNode's
 * InnerText and use the invariant culture, so "1.5" parses anywhere while "1,5" yields the
 * default.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml;

namespace FenreTix.Classes.Utils
{
    /// <summary>
    /// General purpose helpers (safe casts, strings, dates, files)
    /// </summary>
    [ComVisible(true)]
    public static class MITEBEX_Utils
    {
        /// <summary>
        /// Chooses the separator written by GetSimpleParameterValue: ": " for ColonSymbol, " = "
        /// for EqualSymbol.
        /// </summary>
        public enum MITEBEX_ParameterValuePairStyle { ColonSymbol, EqualSymbol }

        public const string DEFAULT_CULTURE_NAME = "it-IT";
        public static string DefaultCurrencySymbol = "€";
        public static string DefaultCurrencyISOSymbol = "EUR";
        /// <summary>
        /// Guards _lastUniqueDateTime. It starts at MinValue, so the first call returns the current
        /// time unchanged.
        /// </summary>
        private static readonly object _dateLock = new object();
        private static DateTime _lastUniqueDateTime = DateTime.MinValue;

        #region Strings

        public static bool HasReadableContent(this string s)
        {
            return !string.IsNullOrWhiteSpace(s);
        }

        public static string SafeCastToString(this object o)
        {
            return o == null ? string.Empty : o.ToString();
        }

        /// <summary>
        /// With a statically typed XmlNode this overload is chosen and InnerText is returned.
        /// GetCSV passes items as object, so it uses the object overload and ToString instead.
        /// </summary>
        public static string SafeCastToString(XmlNode n)
        {
            return n == null ? string.Empty : n.InnerText;
        }

        public static string SafeCastToString(object o, string defVal)
        {
            return o == null ? defVal : o.ToString();
        }

        public static string SafeCastToStringIfEmptyOrNull(string s, string defVal)
        {
            return string.IsNullOrEmpty(s) ? defVal : s;
        }

        public static string GetFirstNotEmptyAndNotNullString(params string[] values)
        {
            // Null and empty entries are skipped, and the result is null when none remain.
            return values.FirstOrDefault(v => !string.IsNullOrEmpty(v));
        }

        public static object GetFirstNotNullReference(params object[] values)
        {
            return values.FirstOrDefault(v => v != null);
        }

        public static string GetCSV(IEnumerable items, string separator = ",")
        {
            // Null elements become empty fields, so {1, null, 3} gives "1,,3".
            return items == null ? string.Empty : string.Join(separator, items.Cast<object>().Select(i => SafeCastToString(i)));
        }

        public static string GetCSV<T>(this IEnumerable<T> items, string separator = ",")
        {
            return GetCSV((IEnumerable)items, separator);
        }

        public static string[] Concat(string[] first, IEnumerable<string> second)
        {
            // A null side counts as empty, and a new array is built every time.
            return (first ?? new string[0]).Concat(second ?? new string[0]).ToArray();
        }

        /// <summary>
        /// Counts non-overlapping matches, because each search resumes after the previous match.
        /// "aaaa" with "aa" gives 2.
        /// </summary>
        public static int NumberOfOccurrences(string src, string txt, bool ignoreCase)
        {
            if (string.IsNullOrEmpty(src) || string.IsNullOrEmpty(txt))
                return 0;
            StringComparison sc = ignoreCase ? StringComparison.CurrentCultureIgnoreCase : StringComparison.CurrentCulture;
            int n = 0;
            for (int i = src.IndexOf(txt, sc); i >= 0; i = src.IndexOf(txt, i + txt.Length, sc))
                n++;
            return n;
        }

        /// <summary>
        /// Trims in place. Null entries and a null array are left alone.
        /// </summary>
        public static void SafeTrim(string[] values)
        {
            if (values == null)
                return;
            for (int i = 0; i < values.Length; i++)
                if (values[i] != null)
                    values[i] = values[i].Trim();
        }

        public static string[] SplitForTrimmedContents(string s, char[] separators)
        {
            if (s == null)
                return new string[0];
            // Pieces are trimmed and the empty ones dropped, so " a, ,b " split on ',' gives
            // ["a","b"].
            return s.Split(separators).Select(t => t.Trim()).Where(t => t.Length > 0).ToArray();
        }

        /// <summary>
        /// Splits at the first ordinal match only. "k=v=w" with "=" gives "k" and "v=w". With no
        /// match, first is s and second is null.
        /// </summary>
        public static void SplitOnce(string s, string separator, out string first, out string second)
        {
            int i = s.IndexOf(separator, StringComparison.Ordinal);
            first = i < 0 ? s : s.Substring(0, i);
            second = i < 0 ? null : s.Substring(i + separator.Length);
        }

        /// <summary>
        /// Example: "Port", 80, indent 1, quoted, ColonSymbol gives a tab followed by Port: "80". A
        /// null value is written as empty.
        /// </summary>
        public static string GetSimpleParameterValue(string name, object value, int indentLevel, bool quoteValue, bool appendNewLine, MITEBEX_ParameterValuePairStyle style)
        {
            string v = SafeCastToString(value);
            return new string('\t', indentLevel) + name + (style == MITEBEX_ParameterValuePairStyle.ColonSymbol ? ": " : " = ")
                + (quoteValue ? "\"" + v + "\"" : v) + (appendNewLine ? Environment.NewLine : string.Empty);
        }

        public static string GetRowsSpannedString(string rowSeparator, string terminator, params string[] rows)
        {
            // The terminator follows the last row only, not every row.
            return string.Join(rowSeparator, rows) + terminator;
        }

        public static bool IsInteger(string s)
        {
            int i;
            return int.TryParse(s, out i);
        }

        public static bool IsPositiveLong(string s)
        {
            long l;
            // Zero and unparsable text both return false.
            return long.TryParse(s, out l) && l > 0;
        }

        public static int CountTrueValues(params bool[] values)
        {
            return values.Count(v => v);
        }

        #endregion

        #region Safe casts

        public static int SafeCastToInt32(object o, int defVal)
        {
            int i;
            // A boxed int comes back as is. Other values are parsed as text, so 5L works, while
            // 3.7 ("3.7") returns defVal.
            if (o is int)
                return (int)o;
            return o != null && int.TryParse(o is XmlNode ? ((XmlNode)o).InnerText.Trim() : o.ToString(), NumberStyles.Integer, CultureInfo.InvariantCulture, out i) ? i : defVal;
        }

        public static int SafeCastToInt32(this int value, int min, int max)
        {
            // Clamps into [min, max], so 15 with (0, 10) gives 10.
            return System.Math.Max(min, System.Math.Min(max, value));
        }

        public static int SafeCastToInt32(int value, int defVal, int min, int max)
        {
            // Unlike the clamp above, an out-of-range value is replaced: 15 with default 5 and
            // range (0, 10) gives 5.
            return value < min || value > max ? defVal : value;
        }

        public static long SafeCastToLong(object o, long defVal)
        {
            long l;
            if (o is long)
                return (long)o;
            return o != null && long.TryParse(o is XmlNode ? ((XmlNode)o).InnerText.Trim() : o.ToString(), NumberStyles.Integer, CultureInfo.InvariantCulture, out l) ? l : defVal;
        }

        public static bool SafeCastToBool(string s, bool defVal)
        {
            bool b;
            if (s == null)
                return defVal;
            s = s.Trim();
            // After trimming, "1" and "0" are accepted besides true and false (case-insensitive).
            // Anything else, like "yes", gives defVal.
            if (s == "1") return true;
            if (s == "0") return false;
            return bool.TryParse(s, out b) ? b : defVal;
        }

        public static bool SafeCastToBool(XmlNode n, bool defVal)
        {
            return n == null ? defVal : SafeCastToBool(n.InnerText, defVal);
        }

        public static char SafeCastToChar(XmlNode n, char defVal)
        {
            // InnerText is not trimmed here, so a leading space is the returned char.
            return n == null || n.InnerText.Length == 0 ? defVal : n.InnerText[0];
        }

        public static double SafeCastToDouble(XmlNode n, double defVal)
        {
            double d;
            return n != null && double.TryParse(n.InnerText.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : defVal;
        }

        public static float SafeCastToFloat(XmlNode n, float defVal)
        {
            float f;
            return n != null && float.TryParse(n.InnerText.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out f) ? f : defVal;
        }

        public static TimeSpan getTimeSpanDefaultSeNulloONonValido(XmlNode n, TimeSpan defVal)
        {
            TimeSpan t;
            // Parsed with the invariant culture, for example "01:30:00" gives 90 minutes.
            return n != null && TimeSpan.TryParse(n.InnerText.Trim(), CultureInfo.InvariantCulture, out t) ? t : defVal;
        }

        #endregion

        #region Dates and files

        public static string GetRFC822Date(DateTime d)
        {
            // The "r" format does not convert time zones itself, so the value is made UTC first.
            return d.ToUniversalTime().ToString("r", CultureInfo.InvariantCulture);
        }

        public static DateTime GetNewUniqueDateTime()
        {
            lock (_dateLock)
            {
                DateTime now = DateTime.Now;
                // Gives values that strictly increase within the process: if two calls see the
                // same Now, the second gets the previous value plus one tick. Such values can run
                // ahead of the clock.
                _lastUniqueDateTime = now > _lastUniqueDateTime ? now : _lastUniqueDateTime.AddTicks(1);
                return _lastUniqueDateTime;
            }
        }

        public static string GetNewUniqueDateTimeTicksString()
        {
            return GetNewUniqueDateTime().Ticks.ToString(CultureInfo.InvariantCulture);
        }

        public static void EnsureFolderForFile(string fileName)
        {
            // Relative names are resolved against the current directory before the folder is
            // taken.
            string dir = Path.GetDirectoryName(Path.GetFullPath(fileName));
            if (!Directory.Exists(dir))
                Directory.CreateDirectory(dir);
        }

        #endregion
    }
}
