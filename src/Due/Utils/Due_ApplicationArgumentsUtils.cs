using System;
using System.Collections;
using System.Text;
using System.Runtime.InteropServices;

namespace Due.Utils {
    /// <summary>
    /// Classe di conversione di stringhe comando in Hashtable
    /// </summary>
    [ComVisible(true)]
    public class Due_ApplicationArgumentsUtils {
        /// <summary>
        /// Converte l'hashtabe degli argomenti in stringa comando
        /// </summary>
        /// <param name="ht">Hashtabe degli argomenti</param>
        /// <returns>la stringa comando</returns>
        public static string ToString(Hashtable ht) {
            if(ht == null) { return string.Empty; }

            StringBuilder sb = new StringBuilder();
            IDictionaryEnumerator ide = ht.GetEnumerator();
            while(ide.MoveNext()) {
                DictionaryEntry de = (DictionaryEntry)ide.Current;
                // Each entry becomes /key="value" followed by a space, and the final Trim drops
                // the last space. Entry order follows Hashtable enumeration, which is not
                // insertion order.
                sb.Append("/");
                sb.Append(de.Key);
                sb.Append("=\"");
                sb.Append(de.Value);
                sb.Append("\" ");
            }

            return sb.ToString().Trim();
        }

        /// <summary>
        /// Converte l'array di argomenti in hashtabe
        /// </summary>
        /// <param name="args">Array di argomenti</param>
        /// <returns>Hashtabe degli argomenti</returns>
        public static Hashtable Parse(string[] args) {
            return Parse(args, true);
        }

        /// <summary>
        /// Converte l'array di argomenti in hashtabe
        /// </summary>
        /// <param name="args">Array di argomenti</param>
        /// <param name="stopIfEmptyValue">Se true ferma la conversione in caso di chiave col valore vuoto</param>
        /// <returns>Hashtabe degli argomenti</returns>
        public static Hashtable Parse(string[] args, bool stopIfEmptyValue) {

            Hashtable result = new Hashtable();

            if(args == null || args.Length == 0) { return result; }

            foreach(string token in args) {

                // A token is a pair only if it starts with "-" or "/", contains "=" and contains
                // no "?". "/mode=full" gives key "mode" and value "full".
                if((token.StartsWith("-") || token.StartsWith("/"))
                    && (token.IndexOf("=") >= 0 && token.IndexOf("?") < 0)) {

                    string keyValue = token.Substring(1, token.Length - 1);
                    int idx = keyValue.IndexOf('=');
                    // The split is at the first "=", so the value may contain more of them.
                    // "/a=b=c" gives key "a" and value "b=c".
                    string arg = keyValue.Substring(0, idx);
                    string argValue = keyValue.Substring(idx + 1, keyValue.Length - idx - 1);

                    // && binds tighter than ||, so this is true only for a blank value when
                    // stopIfEmptyValue is set. Parsing then stops with "Invalid"="true" and keeps
                    // the pairs read so far.
                    if(argValue == null || argValue.Trim() == "" && stopIfEmptyValue) {
                        AddKeyValuePair(result, "Invalid", "true");
                        return result;
                    }

                    AddKeyValuePair(result, arg, argValue);

                }
                else {
                    // A token with "?" sets "?" to "true". Any other token sets "Invalid" but
                    // parsing continues.
                    if(token.IndexOf("?") >= 0) { AddKeyValuePair(result, "?", "true"); }
                    else { AddKeyValuePair(result, "Invalid", "true"); }
                }

            }

            return result;
        }

        /// <summary>
        /// Aggiunge o sostituisce la coppia chiave valore a una gli argomenti
        /// </summary>
        /// <param name="argTable">Tabella di argomenti</param>
        /// <param name="key">Chiave</param>
        /// <param name="value">Valore</param>
        private static void AddKeyValuePair(Hashtable argTable, string key, string value) {
            if(key == null) {
                throw new ArgumentNullException("key", "Cannot add a null key");
            }
            if(value == null) {
                throw new ArgumentNullException("value", "Cannot add a null value");
            }
            string _value = Due.Utils.Due_StringUtils.Unwrap(value, "\"");

            // A repeated key overwrites the earlier value. "/a=1 /a=2" gives a=2. Keys are
            // compared case-sensitively.
            if(!argTable.ContainsKey(key)) {
                argTable.Add(key, _value);
            }
            else {
                argTable[key] = _value;
            }
        }

        /// <summary>
        /// Converte l'hashtabe degli argomenti in stringa comando
        /// </summary>
        /// <param name="argsTable">Hashtabe degli argomenti</param>
        /// <returns>la stringa comando</returns>
        public static string GetArgumentsString(Hashtable argsTable) {
            if(argsTable == null || argsTable.Count == 0) { return string.Empty; }
            StringBuilder sb = new StringBuilder();
            // Every key must be a string, or the foreach cast throws InvalidCastException.
            foreach(string key in argsTable.Keys) {
                if(Due_StringUtils.HasContent(key)) {
                    string _key = key.Trim().Replace("\"", string.Empty);
                    // Double quotes become single quotes and line breaks and tabs are removed, so
                    // each value stays on one line inside its own quotes.
                    string _value = Due_StringUtils.ToString(argsTable[key], string.Empty).Trim().Replace("\"", "'").Replace("\r", string.Empty).Replace("\n", string.Empty).Replace("\t", string.Empty);
                    sb.Append(string.Format("/{0}=\"{1}\" ", _key, _value));
                }
            }
            return sb.ToString().Trim();
        }
    }
}
