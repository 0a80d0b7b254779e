using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Due.Utils {
    /// <summary>
    /// Esporta i simboli comuni a una password
    /// </summary>
    [ComVisible(true)]
    public class Due_CommonSymbolsProvider : Due_ICharactersProvider {
        /// <summary>
        /// Restituisce i simboli comuni a una password
        /// </summary>
        /// <returns>i simboli comuni a una password</returns>
        public IEnumerable<char> GetCharacters() {
            // In the verbatim string, "" stands for one double quote and \ is a literal backslash.
            // A new array is returned on every call.
            return @"/*-+-_.:,;!""£$%&\()=?^'|<>[]{}~@#°§".ToCharArray();
        }
    }
}
