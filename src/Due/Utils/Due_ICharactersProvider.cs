using Due.Sys;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Due.Utils
{
    /// <summary>
    /// Definisce le caratteristiche di un oggetto capace di fornire set di caratteri
    /// </summary>
    [ComVisible(true)]
    public interface Due_ICharactersProvider
    {
        /// <summary>
        /// Yields the characters of this provider's set.
        /// </summary>
        IEnumerable<char> GetCharacters(); 
    }
}
