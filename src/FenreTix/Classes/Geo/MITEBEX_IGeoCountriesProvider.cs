using System.Collections.Generic;

namespace FenreTix.Classes.Geo
{
    /// <summary>
    /// MITEBEX_IGeoCountriesProvider.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public interface MITEBEX_IGeoCountriesProvider
    {
        /// <summary>
        /// Gets the countries names, alphabetically sorted.
        /// </summary>
        SortedList<string, string> GetCountriesNames();

    }
}
