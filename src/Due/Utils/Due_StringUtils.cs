namespace Due.Utils
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Data;
    using System.Globalization;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Runtime.InteropServices;
    using log4net;

    /// <summary>
    /// Utilities class that holds some often needed string transformer and generator
    /// </summary>
    ///
    /// <remarks>
    /// <p>
    /// This utility class holds some often needed string transformer
    /// and generator method. Majority of methods accept null string as an input without throwing
    /// any exception because I assume that it is better to get a <c>null</c> than an exception thrown.
    /// </p>
    /// </remarks>
    [ComVisible(true)]
    public static class Due_StringUtils
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(Due_StringUtils));
        /// <summary>
        /// Difine the local separator char for a return new line
        /// </summary>
        public static readonly string ReturnNewLine = System.Environment.NewLine;


        #region CONSTANTS
        /// <summary>
        /// THe comma separator which can be used for CSV generation
        /// </summary>
        public const char Comma = ',';

        /// <summary>
        /// The semicolon separator which can be used for CSV generation
        /// </summary>
        public const char Semicolon = ';';

        /// <summary>
        /// Denotes the start of a query string
        /// </summary>
        public const char Question = '?';

        /// <summary>
        /// Denotes the start of a port in an url like
        /// </summary>
        public const char Colon = ':';

        /// <summary>
        /// In a query string, can denote the start of a new key-value pair
        /// </summary>
        public const char Ampersand = '&';

        /// <summary>
        /// In an url can denote an encoded character
        /// </summary>
        public const char Percent = '%';

        /// <summary>
        /// The standard horizonta tab char
        /// </summary>
        public const char HorizontalTab = '\t';

        /// <summary>
        /// The standard new line char
        /// </summary>
        public const char NewLine = '\n';

        /// <summary>
        /// The standard return char (\r)
        /// </summary>
        public const char Return = '\r';

        /// <summary>
        /// The standard double quote char
        /// </summary>
        public const char Quote = '"';
        public const string SingleQuoteStr = "'";

        /// <summary>
        /// The standard space char
        /// </summary>
        public const char Space = ' ';

        /// <summary>
        /// The standard space string
        /// </summary>
        public const string SpaceStr = " ";

        /// <summary>
        /// Can be used to match all anything in a regular expression
        /// </summary>
        public const string RegExMatchAll = ".*";

        /// <summary>
        /// The standard EllIPSIS characters used to denote that a string has been shortened
        /// </summary>
        public const string ELLIPSIS = "...";

        /// <summary>
        /// Standard String used to provide uniform result texts across applications
        /// </summary>
        public static readonly string OK = "OK";
        /// <summary>
        /// Standard String used to provide uniform result texts across applications
        /// </summary>
        public static readonly string KO = "KO";
        /// <summary>
        /// Standard String used to provide uniform result texts across applications
        /// </summary>
        public static readonly string Error = "Error";
        #endregion

        /// <summary>
        /// Gets a simple Ok/Ko string evaluation for a boolean result
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        public static string GetBriefEvaluation(bool result)
        {
            if (!result)
            {
                return Due_StringUtils.KO;
            }
            return Due_StringUtils.OK;
        }

        /// <summary>
        /// Concatenates null safe all the specified arrays into a single one
        /// The new array elements will be of the type defined by the genenrics invocation
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="args"></param>
        /// <returns></returns>
        public static T[] Concat<T>(params IEnumerable<T>[] args)
        {
            if (args == null)
            {
                return null;
            }
            if (args.Length == 0)
            {
                return null;
            }
            List<T> tmpList = new List<T>();
            // Any sequence type is accepted. Null or empty sequences are
            // skipped, and a null or empty args list returns null rather than an empty array.
            foreach (IEnumerable<T> currList in args)
            {
                if (currList == null) { continue; }
                foreach (T item in currList)
                {
                    tmpList.Add(item);
                }
            }
            return tmpList.ToArray();
        }
        /// <summary>
        ///  <debug>true</debug>
        ///	<release>true</release>
        /// </summary>
        /// <param name="args">anArray of strings to test. Can be null. Null items are valid and will
        /// return null just if all items are null</param>
        /// <returns>null if the input param was null or all the entries of the strings array are null, the firs
        /// not null and not empty item of the array</returns>
        public static object GetFirstNotNullReference(params object[] args)
        {
            if (args == null)
            {
                return null;
            }
            if (args.Length == 0)
            {
                return null;
            }
            foreach (object curr in args)
            {
                if (curr != null)
                {
                    return curr;
                }
            }
            return null;
        }

        /// <summary>
        /// <debug>true</debug>
        ///	<release>true</release>
        /// </summary>
        /// <param name="args">anArray of strings to test. Can be null. Null items are valid.</param>
        /// <returns>null if the input param was null or all the entries of the strings array are
        /// null or empty, otherwise the first not empty and not null item of the array</returns>
        public static string GetFirstNotEmptyAndNotNullString(params string[] args)
        {
            if (args == null)
            {
                return null;
            }
            if (args.Length == 0)
            {
                return null;
            }
            foreach (string curr in args)
            {
                if (!string.IsNullOrEmpty(curr))
                {
                    return curr;
                }
            }
            return null;
        }

        /// <summary>
        ///  <debug>true</debug>
        ///	<release>true</release>
        /// </summary>
        /// <param name="args">anArray of strings to test. Can be null. Null items are valid.</param>
        /// <returns>null if the input param was null or all the entries of the strings array are
        /// null or empty, otherwise the firs not empty and not null item of the array.
        /// The atring will be subject to a call to ToString() so that no nasty EXceptions get raised</returns>
        public static string GetFirstNotEmptyAndNotNullStringObject(params object[] args)
        {
            if (args == null)
            {
                return null;
            }
            if (args.Length == 0)
            {
                return null;
            }
            foreach (object o in args)
            {
                // Each item goes through ToString(object, string), so a
                // KeyValuePair<string,string> or DictionaryEntry is tested as "key=value" and can
                // never count as empty.
                string curr = ToString(o, null);
                if (!string.IsNullOrEmpty(curr))
                {
                    return curr;
                }
            }
            return null;
        }


        /// <summary>
        /// Pads the source string so that the source is in the center and
        /// adds blank spaces until the desired length is reached
        /// </summary>
        /// <param name="src"></param>
        /// <param name="desiredLength"></param>
        /// <returns></returns>
        public static string PadCenter(string src, int desiredLength, string paddingString, bool truncateIfLongerThanDesiredLength)
        {
            // The inner overload stops as soon as the length reaches desiredLength, so with a
            // multi-character padding string it can overshoot. Only then does truncation apply,
            // and it cuts from the right.
            string res = Due_StringUtils.PadCenter(src, desiredLength, paddingString);
            if (res == null)
            {
                return null;
            }
            if (res.Length > desiredLength && truncateIfLongerThanDesiredLength)
            {
                return res.Substring(0, desiredLength);
            }
            return res;
        }

        /// <summary>
        /// Opad the sring so that it fills a source string of desiredlength, puting spaces so that the source
        /// is in the center
        /// </summary>
        /// <param name="src"></param>
        /// <param name="desiredLength"></param>
        /// <returns></returns>
        public static string PadCenter(string src, int desiredLength, string paddingString)
        {
            if (src == null)
            {
                throw new ArgumentNullException("src", "Cannot pad to center a null string");
            }
            if (desiredLength <= 0)
            {
                throw new ArgumentException("Cannot define empty string as a desired output", "desiredLength");
            }
            string padString = Due_StringUtils.ToString(paddingString, null);
            if (string.IsNullOrEmpty(padString))
            {
                throw new ArgumentException("Cannot pad to center using a null or empty pdding string", "paddingString");
            }
            string res = src;
            // Padding alternates left then right, starting on the left. Example: "ab", length 5,
            // pad "*" gives "*ab" then "*ab*" then "**ab*", so an odd remainder puts the extra pad
            // on the left. A src already at or above desiredLength is returned unchanged.
            while (res.Length < desiredLength)
            {
                res = padString + res;
                if (res.Length >= desiredLength)
                {
                    return res;
                }
                res = res + padString;
                if (res.Length >= desiredLength)
                {
                    return res;
                }
            }
            return res;
        }


        /// <summary>
        /// Replaces every single quote with a space char. 
        /// </summary>
        /// <param name="source">the source string, ca be null or empty</param>
        /// <returns>returns an empty string if source is null or empty, otherwise replaces every ' with a whitespace</returns>
        public static string ReplaceSingleQuoteWithSpace(string source)
        {
            // Null becomes string.Empty before Replace, so this never returns null.
            return Due_StringUtils.ToString(source, string.Empty).Replace("'", " ");
        }

        /// <summary>
        /// Replaces every single quote with a double quote char. 
        /// </summary>
        /// <param name="stringa">the source string</param>
        /// <returns>the source string with every ' replaced by "</returns>
        public static string ReplaceSingleQuoteWithDoubleDoubleQuote(string stringa)
        {
            // A null argument throws NullReferenceException here.
            return stringa.Replace("'", "\"");
        }


        /// <summary>
        /// Encodes a string into a base 64 ascii string
        /// </summary>
        /// <param name="toEncode"></param>
        /// <returns></returns>
        public static string EncodeTo64(string toEncode)
        {
            // UTF-8 keeps non-ASCII characters, and gives the same bytes as ASCII for ASCII text.
            return System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(toEncode));
        }

        /// <summary>
        /// Removes the specified wrapperr string from the strings at init and at the end. For example, if string was ##123##
        /// and wrapper was ## Unwrap would return 123
        /// </summary>
        /// <param name="src"></param>
        /// <param name="wrapperString"></param>
        /// <returns></returns>
        public static string Unwrap(string src, string wrapperString)
        {
            if (string.IsNullOrEmpty(wrapperString))
            {
                return src;
            }
            if (src == null)
            {
                return null;
            }

            if (src == string.Empty)
            {
                return string.Empty;
            }

            string res = src;

            // The suffix is removed before the prefix, and each independently, so a string wrapped
            // on only one side still loses that side. Example: "##123" with "##" gives "123". A
            // src equal to the wrapper itself becomes empty after the first step.
            if (res.EndsWith(wrapperString))
            {
                res = res.Substring(0, res.Length - wrapperString.Length);
            }
            if (res.StartsWith(wrapperString))
            {
                res = res.Substring(wrapperString.Length, res.Length - wrapperString.Length);
            }
            return res;
        }

        /// <summary>
        /// Tests whetwhere thew string is null or zero lenght
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static bool HasContent(this string s)
        {
            if (s == null)
            {
                return false;
            }
            if (s.Length == 0)
            {
                return false;
            }
            // Whitespace-only strings count as having no content, so "  " returns false.
            if (s.Trim().Length == 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Tests whetwhere thew string is null or zero lenght
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static bool HasContent(this object s)
        {
            if (s == null)
            {
                return false;
            }
            if (s.ToString().Trim().Length == 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// String.Format con la stringa come formato
        /// </summary>
        public static string FormatWith(this string format, params object[] args)
        {
            return String.Format(format, args);
        }

        /// <summary>
        /// Tests whether a string can be converted to a double, thus being numeric
        /// <example>12.0</example>
        /// <example>some</example>
        /// </summary>
        ///
        /// <remarks>null string will not throw any exception, and just return false</remarks>
        ///
        /// <param name="stringa"></param>
        /// <returns></returns>
        public static bool CheckNumeric(string stringa)
        {
            try
            {
                // This parses with the current culture, so "12.5" may fail where the decimal
                // separator is a comma. A null argument throws inside the try and yields false.
                double.Parse(stringa);
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Tests whether a string can be valued as a date in the culture specific way
        /// <example>14/04/08</example>
        /// <example>some</example>
        /// </summary>
        ///
        /// <remarks>null string will not throw any exception, and just return false</remarks>
        ///
        /// <param name="stringa"></param>
        /// <returns></returns>
        public static bool CheckDate(string stringa)
        {
            try
            {
                DateTime.Parse(stringa);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Tests whether a string can be valued as a date in the culture specific way
        /// <example>14:03:15</example>
        /// <example>some</example>
        /// </summary>
        ///
        /// <remarks>null string will not throw any exception, and just return false</remarks>
        ///
        /// <param name="stringa"></param>
        /// <returns></returns>
        public static bool CheckTime(string stringa)
        {
            try
            {
                // Dots are turned into colons so "14.03.15" is read as a time. The fixed date
                // prefix is itself parsed with the current culture, so the result depends on the
                // culture's date format.
                DateTime.Parse("01/01/09 " + stringa.Replace(".", ":"));
                return true;
            }
            catch
            {
                return false;
            }
        }


        /// <summary>
        /// Transforms a plain text string into html, replacing spaces with &amp;nbsp; and
        /// line breaks with &lt;br/&gt;
        /// </summary>
        ///
        /// <param name="src"></param>
        /// <returns></returns>
        public static string ToHtml(string src)
        {
            string tmp = src;
            if (src == null)
            {
                tmp = "";
            }
            // Only "\r\n" becomes <br/>, so a lone "\n" stays as a raw line break.
            return tmp.Replace(" ", "&nbsp;").Replace("\r\n", "<br/>");
        }

        /// <summary>
        /// Converts the specified object to a string
        /// </summary>
        /// <param name="target"></param>
        /// <returns></returns>
        public static string ToString(object src, string defaultValIfNull)
        {
            if (src == null)
            {
                return defaultValIfNull;
            }
            // Pairs are rendered as "key=value" rather than with the type's own ToString format.
            if (src is System.Collections.Generic.KeyValuePair<string, string>)
            {
                System.Collections.Generic.KeyValuePair<string, string> kvp = (System.Collections.Generic.KeyValuePair<string, string>)src;
                return ((kvp.Key) + ("=" + kvp.Value));
            }
            if (src is System.Collections.DictionaryEntry)
            {
                System.Collections.DictionaryEntry de = (System.Collections.DictionaryEntry)src;
                return de.Key + "=" + de.Value;
            }
            return src.ToString();
        }

        /// <summary>
        /// Coverts the specified source int into a string
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static string ToString(int? id)
        {
            if (!id.HasValue)
            {
                return null;
            }
            return id.ToString();
        }

        /// <summary>
        /// Coverts the specified source DateTime into a string using the current culture
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public static string ToString(DateTime dt)
        {
            return dt.ToString();
        }

        /// <summary>
        /// Coverts the specified source DateTime into a short date string using the current culture
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public static string ToShortDateString(DateTime dt)
        {
            return dt.ToShortDateString();
        }

        /// <summary>
        /// Converts the specified colunmName into a string. Assumes that it is a
        /// string based column
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="columnName"></param>
		/// <param name="def">if is null, the def value is provided, otherwise returns the datatable value</param>
        /// <returns></returns>
        public static string ToString(IDataReader reader, string columnName, string def)
        {
            if (reader == null)
            {
                return def;
            }
            // GetOrdinal throws when the column does not exist, so a wrong name is not covered by
            // the default value.
            int pos = reader.GetOrdinal(columnName);
            if (reader.IsDBNull(pos))
            {
                return def;
            }
            return ToString(reader[pos], def);
        }
        /// <summary>
        /// Generates a csv string from the specified args. Does not fit as a generic function because it needs a specific
        /// behavior for DateTime objects
        /// </summary>
        /// <param name="vals"></param>
        /// <returns></returns>
        public static StringBuilder ToCsv(object[] vals, string separator, bool appendSeparatorOnLasElement)
        {
            StringBuilder res = new StringBuilder();
            if (vals == null)
            {
                return res;
            }
            if (separator == null)
            {
                // Null values are appended as nothing, so they show up as empty fields. Values are
                // not quoted or escaped, so a value that contains the separator splits into extra
                // fields.
                throw new ArgumentNullException("Cannot generate a CSV without a valid separator");
            }

            for (int i = 0; i < vals.Length; i++)
            {
                res.Append(vals[i]);
                if ((i < vals.Length - 1) || appendSeparatorOnLasElement)
                {
                    res.Append(separator);
                }
            }
            return res;
        }

        /// <overloads>Generates a csv string from the specified args. Does not fit as a generic function because it needs a specific
        /// behavior for DateTime objects</overloads>
        /// <summary>
        /// Generates a csv string from the specified args. Does not fit as a generic function because it needs a specific
        /// behavior for DateTime objects
        /// </summary>
        /// <param name="vals"></param>
        /// <returns></returns>
        public static StringBuilder ToCsv(object[] vals)
        {
            return ToCsv(vals, Due_StringUtils.Semicolon.ToString(), false);
        }

        /// <summary>
        /// Pads the specified positive integer value by putting 0's at the left 
        /// </summary>
        /// <param name="val"></param>
        /// <param name="numberLength"></param>
        /// <returns></returns>
        public static string PadInteger(int val, int numberLength)
        {
            // A negative value keeps its sign in front of the zeros. Example: -5 with length 3
            // gives "0-5". A value longer than numberLength is never truncated.
            return val.ToString().PadLeft(numberLength, '0');
        }

        /// <summary>
        /// Transforms a string in a string which contains all the char codes of each char of the original strings, any code separeted form the previous one by the specified separator
        /// </summary>
        /// <param name="val"></param>
        /// <param name="separator"></param>
        /// <returns></returns>
        public static string FromStringToIntCharCodes(string val, string separator)
        {
            string res = string.Empty;
            // The separator also comes before the first code. Example: "AB" with "," gives
            // ",65,66". A null val throws.
            foreach (char c in val)
            {
                int code = Convert.ToInt32(c);
                string s = code.ToString();
                res += (separator + s);
            }
            return res;
        }

        /// <summary>
        /// These casing possibilites are taken into account
        /// </summary>
        /// <param name="src"></param>
        /// <param name="casing"></param>
        /// <returns></returns>
        public static string TransformCasing(string src, Due_StringCasingTransform casing)
        {
            if (string.IsNullOrEmpty(src))
            {
                return src;
            }
            switch (casing)
            {
                case Due_StringCasingTransform.DontChange:
                    return src;
                case Due_StringCasingTransform.FirstUpperOthersLower:
                    // Only the first character is uppercased and the whole rest is lowercased.
                    // Example: "hELLO wORLD" gives "Hello world".
                    return src.Substring(0, 1).ToUpper() + src.Substring(1).ToLower();
                case Due_StringCasingTransform.TitleCase:
                    // ToTitleCase leaves words that are entirely uppercase unchanged.
                    return System.Globalization.CultureInfo.CurrentCulture.TextInfo.ToTitleCase(src);
            }
            return src;
        }

        /// <overloads>Converts the specified src into a string, providing a default value if nulls and a maxLegth</overloads>
        /// <summary>
        /// Converts the specified src into a string, providing a default value if nulls
        /// </summary>
        /// <param name="src"></param>
        /// <param name="defaultValIfNull"></param>
        /// <returns></returns>
        public static string ToString(string src, string defaultValIfNull)
        {
            return ToString(src, defaultValIfNull, int.MaxValue);
        }

        /// <summary>
        /// Converts the specified src into a string, providing a default value if nulls and a maxLegth
        /// </summary>
        /// <param name="src"></param>
        /// <param name="defaultValIfNull"></param>
        /// <param name="maxLength"></param>
        /// <returns></returns>
        public static string ToString(string src, string defaultValIfNull, int maxLength)
        {
            if (src == null)
            {
                return defaultValIfNull;
            }
            if (src.Length > maxLength)
            {
                // maxLength must not be negative, or Substring throws. The default int.MaxValue
                // overload never truncates.
                return src.Substring(0, maxLength);
            }
            return src;
        }

        /// <summary>
        /// Converts the exception to a string convention
        /// </summary>
        /// <param name="exc"></param>
        /// <returns></returns>
        public static string ToString(Exception exc)
        {
            if (exc == null)
            {
                return string.Empty;
            }
            return exc.ToString();
        }

        /// <summary>
        /// Converts the specified src into a string, providing a default value if nulls and a maxLegth. The resulting string will have a minimum length of
        /// minLength and will be managed with the provided spaceFillOrTruncateChar
        /// </summary>
        /// <param name="src"></param>
        /// <param name="defaultValIfNull"></param>
        /// <param name="maxLength"></param>
        /// <returns></returns>
        public static string ToString(string src, string defaultValIfNull, int maxLength, int minLength, char fillChar)
        {
            string res = Due_StringUtils.ToString(src, defaultValIfNull, maxLength);
            // Throws NullReferenceException when both src and defaultValIfNull are null.
            if (res.Length < minLength)
            {
                res = res.PadRight(minLength, fillChar);
            }
            return res;
        }

        /// <summary>
        /// Converts the val to a string and makes sure is no null, and removes any eventual tab, newline or carriage return
        /// </summary>
        /// <param name="val"></param>
        /// <param name="defaultValIfNull"></param>
        /// <returns></returns>
        public static string ToSingleLineUntabifiedString(object val, string defaultValIfNull)
        {
            string res = Due_StringUtils.ToString(val, defaultValIfNull);
            if (res == null)
            {
                return defaultValIfNull;
            }
            return res.Trim().Replace("\r", string.Empty).Replace("\n", string.Empty).Replace("\t", string.Empty);
        }
        /// <summary>
        /// Pass a string with camel casing and will return its equivalent human readable format 
        /// </summary>
        /// <param name="srcStr"></param>
        /// <returns></returns>
        public static string FromCamelCasingToPhrase(string srcStr)
        {
            if (srcStr == null)
            {
                return null;
            }
            StringBuilder res = new StringBuilder();
            // Starting from 'A' means no space is added before a leading capital or a leading
            // digit.
            char prevChar = 'A';
            foreach (char c in srcStr)
            {
                // A space goes in at each lower-to-upper step and before the first digit of each
                // run of digits. Example: "myField2" gives "my Field 2", and "a.b" gives "a b".
                if (char.IsUpper(c) && char.IsLower(prevChar))
                {
                    res.Append(' ');
                }
                else if (char.IsDigit(c) && !char.IsDigit(prevChar))
                {
                    res.Append(' ');
                }
                if (c == '.' || c == '_')
                {
                    res.Append(' ');
                }
                else
                {
                    res.Append(c);
                }

                prevChar = c;
            }

            return res.ToString();
        }

        /// <summary>
        /// Tries to get a string text from the provided strings array in a safe manner.
        /// Actually check if it is not empty, and return the first non empty text from the strings provided.
        /// If no text is available the default value is returned
        /// </summary>
        /// <returns>The fallback text</returns>
        public static string GetSafeFallBackContent(string[] strings, string defaultIfNull)
        {
            // An empty or null array returns string.Empty, not defaultIfNull, so the two "nothing
            // found" cases return different values.
            if (strings == null || strings.Length == 0)
            {
                return string.Empty;
            }
            foreach (string s in strings)
            {
                if (Due_StringUtils.HasContent(s))
                {
                    return s;
                }
            }
            return defaultIfNull;
        }


        /// <summary>
        /// Removes duplicate empty lines Replaces empty lines jump with a single one
        /// </summary>
        public static string RemoveEmptyLines(string s)
        {
            if (s == null)
            {
                return s;
            }
            // Both rules repeat until no doubled line break remains. A bare "\n\n" becomes "\r\n",
            // so the result can mix line endings.
            while (s.IndexOf("\r\n\r\n") >= 0 || s.IndexOf("\n\n") >= 0)
            {
                s = s.Replace("\r\n\r\n", "\r\n");
                s = s.Replace("\n\n", "\r\n");
            }
            return s;
        }

        /// <summary>
        /// A lone sign or infinity symbol counts as valid, so partial input still passes while
        /// being typed. Empty input returns true, and null throws.
        /// </summary>
        public static bool AreAllValidNumericIntChars(string str)
        {
            bool res = true;
            if (str == System.Globalization.NumberFormatInfo.CurrentInfo.NegativeSign
                || str == System.Globalization.NumberFormatInfo.CurrentInfo.NegativeInfinitySymbol
                || str == System.Globalization.NumberFormatInfo.CurrentInfo.PositiveInfinitySymbol
                || str == System.Globalization.NumberFormatInfo.CurrentInfo.PositiveSign)
            {
                return res;
            }
            int len = str.Length;
            for (int i = 0; i < len; i++)
            {
                char curr = str[i];
                res = res && char.IsDigit(curr);
            }
            return res;
        }
        /// <summary>
        /// Apart from the lone-symbol cases, only digits pass. A string such as "1.5" returns
        /// false, as does a minus sign followed by digits.
        /// </summary>
        public static bool AreAllValidNumericDoubleChars(string str)
        {
            bool res = true;
            if (str == System.Globalization.NumberFormatInfo.CurrentInfo.NegativeSign
                || str == System.Globalization.NumberFormatInfo.CurrentInfo.NegativeInfinitySymbol
                || str == System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator
                || str == System.Globalization.NumberFormatInfo.CurrentInfo.NumberGroupSeparator
                || str == System.Globalization.NumberFormatInfo.CurrentInfo.PositiveInfinitySymbol
                || str == System.Globalization.NumberFormatInfo.CurrentInfo.PositiveSign)
            {
                return res;
            }
            int len = str.Length;
            for (int i = 0; i < len; i++)
            {
                char curr = str[i];
                res = res && char.IsDigit(curr);
            }
            return res;
        }
        public static Guid? ToGuid(object value, Guid? defaultValueIfNull)
        {
            // Guid? is a value type, so the "== null" check and !HasValue test the same thing.
            if (value == null && (defaultValueIfNull == null || !defaultValueIfNull.HasValue))
            {
                return null;
            }
            if (value == null && (defaultValueIfNull != null && defaultValueIfNull.HasValue))
            {
                return defaultValueIfNull;
            }
            string s = Due_StringUtils.ToString(value, string.Empty);
            if (string.IsNullOrEmpty(s))
            {
                return defaultValueIfNull;
            }
            // The Guid constructor throws FormatException for text that is not a GUID, rather than
            // returning the default.
            return new Guid(s);
        }
        public static string GetRandomString()
        {
            Guid g = Guid.NewGuid();
            // The result is the decimal form of a hash, at most 10 digits, so its length varies.
            // Math.Abs throws OverflowException if the hash is int.MinValue. Both overloads
            // produce only digits.
            int hc = Math.Abs(g.ToString().GetHashCode());
            return hc.ToString();
        }
        public static string GetRandomString(int minLength, int maxLength, char paddingChar)
        {
            Guid g = Guid.NewGuid();
            int hc = Math.Abs(g.ToString().GetHashCode());
            string res = hc.ToString();
            // maxLength is checked first, so a minLength greater than maxLength can yield a result
            // shorter than minLength only when the string was truncated.
            if (res.Length > maxLength)
            {
                return res.Substring(0, maxLength);
            }
            if (res.Length < minLength)
            {
                return res.PadLeft(minLength, paddingChar);
            }
            return res;
        }
        public static bool AtLeastOneMatches(Regex[] regexes, string val)
        {
            // A null array throws here. An empty array returns false.
            foreach (Regex expr in regexes)
            {
                if (expr.IsMatch(val))
                {
                    return true;
                }
            }
            return false;
        }

        #region ENUMS
        public enum Due_StringCasingTransform
        {
            /// <summary>
            /// Do what it implies
            /// </summary>
            DontChange,
            /// <summary>
            /// Do what it implies
            /// </summary>
            FirstUpperOthersLower,
            /// <summary>
            /// Do what it implies
            /// </summary>
            TitleCase
        }
        #endregion
    }
}
