using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;

namespace Due.Utils {
	/// <summary>
	/// Classe di utilità per la gestione delle <see cref="Hashtable"/>.
	/// </summary>
    [ComVisible(true)]
    public static class Due_HashtableUtils {
		
		/// <summary>
		/// Restituisce il contenuto di una key della <see cref="Hashtable"/>.
		/// </summary>
		/// <typeparam name="T">il tipo del risultato.</typeparam>
		/// <param name="ht">la hashtable da cui recuperare l'attributo.</param>
		/// <param name="key">la chiave da controllare.</param>
		/// <param name="defValue">il valore di default da assegnare se la key non risulta disponibile all'interno della hashtable.</param>
		/// <returns>Il risultato se <c>ht</c> contiene la prorietà, <c>defValue</c> altrimenti.</returns>
		public static T SafeGet<T>(this Hashtable ht, string key, T defValue) {

			if(ht == null) {
				return defValue;
			}

			// A missing key and a key stored with a null value both yield the default.
			object oValue = ht[key];

			if (oValue == null) {
				return defValue;
			}

            return Due_ReflectionUtils.ExecuteConvert<T>(oValue, defValue);
		}

		/// <summary>
		/// Imposta un parametro nella hashtable specificata.
		/// </summary>
		/// <typeparam name="T">il tipo del valore da impostare.</typeparam>
		/// <param name="ht">la Hashtable in cui impostare la chiave.</param>
		/// <param name="key">la chiave da impostare.</param>
		/// <param name="val">il valore da impostare.</param>
		/// <returns>la hashtable specificata, eventualmente creata diventata non <code>null</code>.</returns>
		public static Hashtable SafeSet<T>(Hashtable ht, string key, T val) {

			Hashtable localHt = ht;
			if (localHt == null) {
				localHt = new Hashtable();
			}

			// An existing key is replaced, not duplicated; the input table is changed in place
			// when it is not null.
			localHt[key] = val;
			return localHt;
		}

		/// <summary>
		/// Imposta un parametro in una clone della <see cref="Hashtable"/> specificata come input.
		/// Utilizzare questo metodo per passare una hashtable immutabile.
		/// </summary>
		/// <typeparam name="T">il tipo del valore da impostare.</typeparam>
		/// <param name="ht">la Hashtable da clonare e in cui impostare la chiave.</param>
		/// <param name="key">la chiave da impostare.</param>
		/// <param name="val">il valore da impostare.</param>
		/// <returns>la clone della <see cref="Hashtable"/> specificata nell'input.</returns>
		public static Hashtable SafeSetAndClone<T>(Hashtable ht, string key, T val) {
			
			if (ht == null) {
				return Due_HashtableUtils.SafeSet<T>(null, key, val);
			}

			// Clone is shallow: keys and values are shared with the original, only the table
			// itself is new.
			return Due_HashtableUtils.SafeSet<T>((Hashtable)ht.Clone(), key, val);
		}

		/// <summary>
		/// Crea una hastable che contiene tutte le proprietà pubbliche e i campi pubblici dell'oggetto specificato.
		/// </summary>
		/// <param name="o">l'oggetto da cui ricavare le proprietà e i campi.</param>
		/// <returns>
		/// La hastable contenente tutte le proprietà pubbliche e i campi dell'oggetto specificato.
		/// </returns>
		public static Hashtable GetPublicPropertiesAndFields(object o) {
			
			Hashtable result = new Hashtable();

			if (o == null) {
				return result;
			}

			// Only public instance members; a property needing index arguments throws from
			// GetValue, and a field with a property's name overwrites that entry.
			PropertyInfo[] properties = o.GetType().GetProperties();
			foreach (PropertyInfo property in properties) {
				result[property.Name] = property.GetValue(o, null);
			}

			FieldInfo[] fields = o.GetType().GetFields();
			foreach (FieldInfo field in fields) {
				result[field.Name] = field.GetValue(o);
			}

			return result;
		}

		/// <summary>
		/// Converte la <see cref="Hashtable"/> specificata in una stringa.
		/// </summary>
		/// <param name="ht">la <see cref="Hashtable"/> da convertire.</param>
		/// <returns>la stringa ottenuta dalla conversione della <see cref="Hashtable"/>.</returns>
		public static string ToString(Hashtable ht) {

			if(ht == null) {
				return null;
			}

			StringBuilder result = new StringBuilder();

			// Enumerating a Hashtable yields DictionaryEntry items in hash order, so the text
			// order is not stable between tables.
			foreach(object obj in ht) {

				if (obj == null) {
					continue;
				}

				// Each entry prints as {{key}={value}}; entries of any other type are skipped
				// silently.
				if(typeof(KeyValuePair<string, object>) == obj.GetType()) {
					KeyValuePair<string, object> item = (KeyValuePair<string, object>)obj;
					result.Append("{{");
					result.Append(item.Key);
					result.Append("}={");
					result.Append(item.Value);
					result.Append("}}");
				}

				if(typeof(DictionaryEntry) == obj.GetType()) {
					DictionaryEntry item = (DictionaryEntry)obj;
					result.Append("{{");
					result.Append(item.Key);
					result.Append("}={");
					result.Append(item.Value);
					result.Append("}}");
				}
			}

			return result.ToString();
		}
	}
}
