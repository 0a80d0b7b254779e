using System.Collections.Generic;

namespace FenreTix.Classes.Geo
{
    /// <summary>
    /// MITEBEX_IGeoStatesProvider.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public interface MITEBEX_IGeoStatesProvider
    {
        /// <summary>
        /// Gets the states names, alphabetically sorted.
        /// </summary>
        SortedList<string, string> GetStatesNamesByCountryName(string countryName);

    }
}
