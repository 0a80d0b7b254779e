using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Due.Utils {
    /// <summary>
    /// Esporta i caratteri esotici
    /// </summary>
    [ComVisible(true)]
    public class Due_ExoticCharactersProvider : Due_ICharactersProvider {
        /// <summary>
        /// Restituisce i caratteri esotici
        /// </summary>
        /// <returns>i caratteri esotici</returns>
        public IEnumerable<char> GetCharacters() {
            // Non-ASCII letters and symbols for password character sets. A new array is returned
            // on every call.
            return @"èéòçàùÇüâäåêëïîìÄÅÉæÆôöòûÖÜø£Ø×ƒáíóúñÑªº¿®¬½¼¡«»░▓│┤ÁÂ↕À©".ToCharArray();
        }
    }
}
