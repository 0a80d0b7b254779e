/*
 * Turns a name/value collection into parallel string arrays of report parameter names and values.
 * Only keys that "Ctrl_" splits into exactly two non-empty parts are kept, named by the part after
 * it. A first pass counts those keys to size the arrays, and a second fills them in key order.
 */
using System;
using System.Collections.Specialized;
using System.Runtime.InteropServices;

namespace Due.Utils {

    
    /// <summary>
    /// Classe d'utilità per formattare la coppia di array di nomi e valori dei parametri da passare al report.
    /// </summary>
    [ComVisible(true)]
    public static class Due_DocumentsParametersFormatter {

        /// <summary>
        /// Split with empty entries removed, so a bare "Ctrl_Date" gives one part and is skipped,
        /// while "PageCtrl_Date" gives two and yields "Date".
        /// </summary>
        static string[] separatore = new string[]{"Ctrl_"};

        public static void GetDocumentParameters(NameValueCollection parametriValorizzati, out Array parametersNames, out Array parametersValues) {
            int conta = CountValidParameters(parametriValorizzati);
            parametersNames = Array.CreateInstance(typeof(string), conta);
            parametersValues = Array.CreateInstance(typeof(string), conta);
            
            int posizione = 0;
            string[] allKeys = parametriValorizzati.AllKeys;
            for(int i = 0;i < allKeys.Length; i++) {
                string key = allKeys[i];
                string[] sKey = key.Split(separatore, StringSplitOptions.RemoveEmptyEntries);
                
                // This test must match CountValidParameters, or posizione would run past the
                // arrays sized from its count.
                if(sKey.GetLength(0) == 2) {
                    parametersNames.SetValue(sKey[sKey.GetUpperBound(0)], posizione);
                    parametersValues.SetValue(parametriValorizzati[key], posizione);
                    posizione = posizione + 1;
                }
            }
        }

        private static int CountValidParameters(NameValueCollection parametriValorizzati) {
            int conta = 0;
            string[] allKeys = parametriValorizzati.AllKeys;
            for(int i = 0;i < allKeys.Length; i++) {
                string[] sKey = allKeys[i].Split(separatore, StringSplitOptions.RemoveEmptyEntries);
                if(sKey.GetLength(0) == 2) { conta = conta + 1; }
            }
            return conta;
        }
    }
}
