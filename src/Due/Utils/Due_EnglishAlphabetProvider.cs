using System.Collections.Generic;
using System.Collections;
using System.Runtime.InteropServices;

namespace Due.Utils {

	/// <summary>
	/// Generatore di caratteri basato sui caratteri dell'alfabeto inglese.
	/// </summary>
    [ComVisible(true)]
	public class Due_EnglishAlphabetProvider : Due_ICharactersProvider {
		
		#region Due_ICharactersProvider Members

		/// <summary>
		/// Restituisce i caratteri dell'alfabeto inglese.
		/// </summary>
		/// <returns>
		/// La lista dei caratteri dell'alfabeto inglese.
		/// </returns>
		public IEnumerable<char> GetCharacters() {

			// Upper-case letters only, 26 characters in order from A to Z.
			for(char c = 'A'; c <= 'Z'; c++) {
				yield return c;
			}
		}

		#endregion
	}
}
