using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using FenreTix_Platform.Properties;
using FenreTix.Classes.Utils;
using System.Runtime.InteropServices;

namespace FenreTix.Classes.Codes
{
    /// <summary>
    /// Codes utility class
    /// </summary>
    [ComVisible(true)]
    public static class MITEBEX_UtilsCodes
    {
        /// <summary>
        /// Returns the array of the values of the given array of MITEBEX_Code.
        /// </summary>
        public static string[] GetCodesValues<T>(T[] codes) where T : MITEBEX_ICode
        {
            // A null array gives null, not an empty array; a null element throws.
            if (codes == null)
                return null;
            string[] res = new string[codes.Length];
            for (int i = 0; i < codes.Length; i++)
                res[i] = codes[i].Value;
            return res;
        }

        /// <summary>
        /// Auto-constructing method the returns an array of MITEBEX_Code
        /// from the given array of string of the given type.
        /// </summary>
        public static T[] GetCodes<T>(string[] codes) where T : MITEBEX_StringCode, new()
        {
            if (codes == null)
                return null;
            T[] res = new T[codes.Length];
            for (int i = 0; i < codes.Length; i++)
            {
                // Each item is built empty and then assigned, so subclass validation in SetValue
                // applies and may throw for a bad string.
                T c = new T();
                c.Value = codes[i];
                res[i] = c;
            }
            return res;
        }

        /// <summary>
        /// Utility method for safe retrieving of a MITEBEX_Code.
        /// Returns empty string if MITEBEX_Code is null or MITEBEX_Code.ToString() if not.
        /// </summary>
        /// <returns>Returns a dump representation of the given MITEBEX_Code</returns>
        public static string SafeGet(MITEBEX_ICode c)
        {
            return SafeGet(c, string.Empty);
        }

        /// <summary>
        /// Utility method for safe retrieving of a MITEBEX_Code.
        /// Returns MITEBEX_Code.ToString() if MITEBEX_Code is not null or the given string if it's null
        /// </summary>
        /// <returns>Returns a representation of the given object or of the given string</returns>
        public static string SafeGet(MITEBEX_ICode c, string s)
        {
            // A null fallback string also becomes safe through SafeCastToString.
            if (c == null)
                return MITEBEX_Utils.SafeCastToString(s);
            else
                return c.Value;
        }

        /// <summary>
        /// Utility method to remove duplicate elements from an array of MITEBEX_Code
        /// </summary>
        /// <returns>Returns a new array with unique code from the given one or null if 
        /// <i>codes</i> is null</returns>
        public static List<T> GetUniqueValues<T>(IEnumerable<T> srcCodes) where T : MITEBEX_ICode
        {
            // Keeps the first item seen for each value and preserves input order; cost grows with
            // the square of the count. A null item throws.
            if (srcCodes == null)
                return null;
            List<T> result = new List<T>();
            foreach (T c in srcCodes)
            {
                bool found = false;
                foreach (T checkedC in result)
                    if (checkedC.Value == c.Value)
                    {
                        found = true;
                        break;
                    }

                if (!found)
                    result.Add(c);
            }
            return result;
        }

        /// <summary>
        /// Utility method to remove duplicate elements from an array of <c>KeyValuePair{MITEBEX_ICode, XmlNode}</c>
        /// </summary>
        /// <returns>Returns a new array with unique code from the given one or null if 
        /// <i>srcCodes</i> is null</returns>
        public static List<KeyValuePair<MITEBEX_ICode, XmlNode>> 
            GetUniqueValues(IEnumerable<KeyValuePair<MITEBEX_ICode, XmlNode>> srcCodes)
        {
            if (srcCodes == null)
                return null;
            List<KeyValuePair<MITEBEX_ICode, XmlNode>> result = new List<KeyValuePair<MITEBEX_ICode, XmlNode>>();
            // Duplicates are judged by the key's value only; the node of the first occurrence
            // wins.
            foreach (KeyValuePair<MITEBEX_ICode, XmlNode> c in srcCodes)
            {
                bool found = false;
                foreach (KeyValuePair<MITEBEX_ICode, XmlNode> checkedC in result)
                    if (checkedC.Key.Value == c.Key.Value)
                    {
                        found = true;
                        break;
                    }

                if (!found)
                    result.Add(c);
            }
            return result;
        }

        /// <summary>
        /// Convert a list of <i>SrcType</i> object into a list of <i>DstType</i> (or <i>BridgeType</i>)
        /// objects.
        /// </summary>
        /// <param name="srcList">Source list to convert. If null the returns is null too</param>
        /// <param name="ignoreNullItems">If true the process will skip the null items 
        /// (otherwise will add null elements in the result list)</param>
        /// <param name="ignoreConversionErrors">If true the process will skip the conversion errors</param>
        /// <returns>Returns the list of converted elements or null if the given arguments is null</returns>
        public static List<DstType> Convert<SrcType, DstType, BridgeType>(IEnumerable<SrcType> srcList, bool ignoreNullItems, bool ignoreConversionErrors)
            where SrcType : MITEBEX_ICode
            where DstType : MITEBEX_ICode
            where BridgeType : DstType
        {
            if (srcList == null)
                return null;
            List<DstType> codes = new List<DstType>();
            foreach (MITEBEX_ICode code in srcList)
            {
                try
                {
                    // A null source item either is skipped or becomes default(DstType), which is
                    // null for reference types.
                    if (code == null)
                        if (ignoreNullItems)
                            continue;
                        else
                            codes.Add(default(DstType));
                    else
                    {
                        // BridgeType is the concrete type instantiated, since DstType may be an
                        // interface; it needs a public parameterless constructor.
                        BridgeType d = Activator.CreateInstance<BridgeType>();
                        d.Value = code.Value;
                        codes.Add(d);
                    }
                }
                catch (Exception e)
                {
                    if (ignoreConversionErrors) continue;
                    // Rethrowing with throw (e) resets the stack trace to this line.
                    throw (e);
                }
            }
            return codes;
        }
    }
}
