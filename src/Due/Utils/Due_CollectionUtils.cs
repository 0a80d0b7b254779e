using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;

namespace Due.Utils {
    /// <summary>
    /// Espone alcune utilità per le collection
    /// </summary>
    [ComVisible(true)]
    public static class Due_CollectionUtils {
        #region Constants

        public const char RFC4180_CSV_SPLITTER= ',';
        public const char DEFAULT_CSV_SPLITTER = ';';
        public const char DEFAULT_CSV_SPLITTER_SUBSTITUTE = ' ';

        #endregion Constants

        /// <summary>
        /// Normalizza il valore di un campo CSV per inserimento
        /// </summary>
        /// <param name="value">valore del campo all'interno del csv</param>
        /// <returns>valore normalizzato</returns>
        public static string ToCsvFieldValue(string value) {
            if(value == null) { return string.Empty; }
            // Only the default ";" splitter is replaced; commas stay. Tabs become spaces and line
            // breaks are removed, so the field stays on one row. Null becomes an empty string.
            return value.Replace(DEFAULT_CSV_SPLITTER, DEFAULT_CSV_SPLITTER_SUBSTITUTE)
                        .Replace('\t', ' ')
                        .Replace(Due_StringUtils.ReturnNewLine, string.Empty)
                        .Replace("\n", string.Empty)
                        .Replace("\r", string.Empty);
        }

        /// <summary>
        /// Permette di passare da una Collection di SubClasse <SubClass> alla 
        /// collection di Classe parente <ParentClass> utilizzando la explicit inheritance
        /// </summary>
        /// <typeparam name="ParentClass">Tipo della classe genitore</typeparam>
        /// <typeparam name="SubClass">Tipo della classe sorgente passata come parametro (deve ereditare dalla classe genitore)</typeparam>
        /// <param name="srcList">La lista di partenza<SubClass></param>
        /// <returns>La lista di arrivo <ParentClass></returns>
        public static List<ParentClass> ToParentClass<ParentClass, SubClass>(List<SubClass> srcList) 
                where ParentClass: class where SubClass: ParentClass{
            List<ParentClass> retVal = new List<ParentClass>();
            foreach(SubClass item in srcList) {
                // An upcast, which always succeeds. A null srcList throws.
                retVal.Add((ParentClass)item);
            }
            return retVal;
        }

        /// <summary>
        /// Permette di passare da una Collection <ParentClass> alla 
        /// collection SubClasse <SubClass> utilizzando la explicit inheritance
        /// </summary>
        /// <typeparam name="ParentClass">Tipo della classe genitore</typeparam>
        /// <typeparam name="SubClass">Tipo della classe destinazione passata come parametro (deve ereditare dalla classe genitore)</typeparam>
        /// <param name="srcList">La lista di partenza<ParentClass></param>
        /// <returns>La lista di arrivo <SubClass></returns>
        public static List<SubClass> ToSubClass<ParentClass,SubClass>(List<ParentClass> srcList) 
                where ParentClass : class where SubClass : ParentClass {
            List<SubClass> retVal = new List<SubClass>();
            foreach(ParentClass item in srcList) {
                // Throws InvalidCastException at the first item that is not a SubClass, and no
                // partial list is returned.
                retVal.Add((SubClass)item);
            }
            return retVal;
        }


        /// <summary>
        /// Restituisce il valore di una collection ordinata alla posizione del parametro index.
        /// Se la collection è vuota, oppure l'indice non è valido, oppure è null, restituisce come
        /// valore di default, quello passato come argomento del parametro T defaultValue.
        /// </summary>
        /// <typeparam name="T">Tipo del valore da restituire</typeparam>
        /// <param name="coll">Collection al quale deve essere estratto il valore del elemento dell'array</param>
        /// <param name="index">Indice dell'elemento da ritornare</param>
        /// <param name="defaultValue">Valore di default</param>
        /// <returns>Il valore dell'elemento oppure il valore di default</returns>
        public static T SafeGetByIndex<T>(IList coll, int index, T defaultValue) {
            if(coll == null) { return defaultValue; }
            if(index < 0 || index >= coll.Count) { return defaultValue; }
            // Only a null collection or an out-of-range index fall back to the default. An element
            // of another type throws InvalidCastException.
            return (T)coll[index];
        }

        /// <summary>
        /// Restituisce i valori degli elementi delimitati dal carattere passato in argomento. 
        /// </summary>
        /// <param name="list">Collection</param>
        /// <param name="splitter">Carattere delimitativo</param>
        /// <returns>La stringa con tutti i valori degli elementi delimitati dal carattere pass</returns>
        public static string ToDelimetedString(IEnumerable list,char splitter){
            return ToDelimetedString(list, splitter.ToString());
        }

        /// <summary>
        /// Restituisce i valori degli elementi delimitati dal carattere passato in argomento. 
        /// </summary>
        /// <param name="list">Collection</param>
        /// <param name="splitter">Carattere delimitativo</param>
        /// <returns>La stringa con tutti i valori degli elementi delimitati dal carattere pass</returns>
        public static string ToDelimetedString(IEnumerable list, string splitter) {
            if(splitter == null) {
                throw new ArgumentNullException("splitter", "Cannot use a null splitter");
            }
            if(list == null) { return string.Empty; }

            StringBuilder sb = new StringBuilder();

            foreach(object item in list) {
                string value = Due_StringUtils.ToString(item, string.Empty);
                sb.Append(value);
                // A splitter follows every item, including the last: [1,2] with "," builds "1,2,".
                sb.Append(splitter);
            }

            string retVal = sb.ToString();
            // Drops that final splitter. An empty list gives an empty string.
            if(retVal.EndsWith(splitter)) {
                retVal = retVal.Substring(0, retVal.Length - splitter.Length);
            }
            
            return retVal;
        }

        /// <summary>
        /// Inizializza l'array di stringhe da una stringa del tipo "KEY=VALUE;KEY=VALUE"
        /// </summary>
        /// <typeparam name="TKey">Chiave</typeparam>
        /// <typeparam name="TValue">Valore</typeparam>
        /// <param name="list">Array di destinazione (una chiave non può comparire 2 volte)</param>
        /// <param name="configurationData">Stringa di configurazione</param>
        public static void InitializeFromKeyValuePairsInCSV<TKey, TValue>(SortedList<TKey, TValue> list, string configurationData) {
            if(configurationData == null) {
                throw new ArgumentNullException("configurationData","Cannot initialize using a null configuration data string");
            }
            // es. MONDAY=203.0.113.10;
            string[] sortedListMappings = configurationData.Trim().Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);

            for(int i = 0; i < sortedListMappings.Length; i++) {
                string keyValuePair = sortedListMappings[i];
                string[] tokens = keyValuePair.Split('=');
                if(tokens == null || tokens.Length != 2) {
                    throw new System.InvalidOperationException("Cannot get the correct number of tokens from the mapping '" + keyValuePair + "'");
                }
                // Conversion failures throw FormatException or InvalidCastException from
                // Convert.ChangeType.
                TKey key = (TKey)Convert.ChangeType(tokens[0].Trim(), typeof(TKey));
                TValue value = (TValue)Convert.ChangeType(tokens[1].Trim(), typeof(TValue));
                // A duplicate key throws. Entries added before any failure stay in the list.
                list.Add(key,value);
            }
        }

        /// <summary>
        /// Converte le stringhe di una stringa CSV in T con il separatore di default
        /// </summary>
        /// <typeparam name="T">Tipo di destinazione</typeparam>
        /// <param name="csvValuesString">Stringa CSV</param>
        /// <returns>Array di T</returns>
        public static T[] ToListFromCsv<T>(string csvValuesString) {
            return (T[])ToListFromCsv<T>(csvValuesString, DEFAULT_CSV_SPLITTER.ToString());
        }

        /// <summary>
        /// Converte le stringhe di una stringa CSV in T
        /// </summary>
        /// <typeparam name="T">Tipo di destinazione</typeparam>
        /// <param name="csvValuesString">Stringa CSV</param>
        /// <param name="splitter">Separatore</param>
        /// <returns>Array di T</returns>
        public static T[] ToListFromCsv<T>(string csvValuesString, string splitter) {
            // Empty input returns an empty array before the splitter is checked.
            if(string.IsNullOrEmpty(csvValuesString)) { return new T[0]; }

            if(string.IsNullOrEmpty(splitter)) {
                throw new ArgumentException("Cannot use a null or empty splitter", "splitter");
            }

            // Empty entries are dropped, so "1;;2;" yields two values.
            string[] strValues = csvValuesString.Split(new string[] {splitter}, StringSplitOptions.RemoveEmptyEntries);

            List<T> retVal = new List<T>();
            foreach(string strValue in strValues) {
                retVal.Add(Due_ReflectionUtils.ExecuteConvert<T>(strValue, default(T)));
            }

            return retVal.ToArray();
        }

        /// <summary>
        /// Restituisce true se il numero di elementi nella lista è maggiore di zero
        /// </summary>
        /// <param name="list">Lista degli elementi da controllare</param>
        /// <returns>true se il numero di elementi nella lista è maggiore di zero</returns>
        public static bool HasElements(IList list) {
            if(list == null) { return false; }
            if(list.Count == 0) { return false; }
            return true;
        }

    }
}
