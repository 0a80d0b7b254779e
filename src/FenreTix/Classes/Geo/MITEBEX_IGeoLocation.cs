using FenreTix.Classes.Xml;
namespace FenreTix.Classes.Geo
{
    /// <summary>
    /// MITEBEX_IGeoLocation.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public interface MITEBEX_IGeoLocation : MITEBEX_IXmlSerializableDeserializable
    {
        /// <summary>
        /// Gets/Sets the peer Latitude.
        /// </summary>
        double Latitude { get; set; }

        
        /// <summary>
        /// Gets/Sets the peer Longitude.
        /// </summary>
        double Longitude { get; set; }

        
        /// <summary>
        /// Gets the inner Latitude as string.
        /// </summary>
        string LatitudeStr { get; }
        
        /// <summary>
        /// Gets the inner Longitude as string.
        /// </summary>
        string LongitudeStr { get; }
        
        /// <summary>
        /// Gets the Cartegian location expressed in Degrees-Minutes-Seconds notation for the latitude.
        /// </summary>
        string LatitudeDMS { get; }
        
        /// <summary>
        /// Gets the Cartegian location expressed in Degrees-Minutes-Seconds notation for the longitude.
        /// </summary>
        string LongitudeDMS { get; }
        
        /// <summary>
        /// IsNorthPole.
        /// </summary>
        bool IsNorthPole { get; }
        
        /// <summary>
        /// IsSouthPole.
        /// </summary>
        bool IsSouthPole { get; }
        
        /// <summary>
        /// IsZeroZero.
        /// </summary>
        bool IsZeroZero { get; }

    }

    /// <summary>
    /// MITEBEX_IGeoRegionsProvider.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public interface MITEBEX_IGeoRegionsProvider
    {
        /// <summary>
        /// Gets the regions names, alphabetically sorted.
        /// </summary>
        System.Collections.Generic.SortedList<string, string> GetRegionsNamesByCountryName(string countryName);
    }
    

}
