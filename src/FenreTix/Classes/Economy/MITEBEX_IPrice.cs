using System.ComponentModel;
using FenreTix.Classes.Codes;
using FenreTix.Classes.DesignPatterns.Adapter;
using FenreTix.Classes.GenericInterfaces;
using FenreTix.Classes.MetaData;
using FenreTix.Classes.Xml;

namespace FenreTix.Classes.Economy
{
    /// <summary>
    /// MITEBEX_IPrice.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public interface MITEBEX_IPrice : MITEBEX_IXmlSerializableDeserializable
    {

        
        /// <summary>
        /// CurrencySymbol.
        /// </summary>
        [Browsable(true), Description("The currency symbol associated to the numeric value")]
        string CurrencySymbol { get; set; }
          
        /// <summary>
        /// Value.
        /// </summary>
        [Browsable(true), Description("The value that associated to the currency enumator represents the currency value")]
        double Value { get; set; }

    }
    
    /// <summary>
    /// MITEBEX_RoundingMethod enum.
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public enum MITEBEX_RoundingMethod
    {
        /// <summary>
        /// None
        /// </summary>
        [Description("Nessun arrotondamento")]
        None,
        /// <summary>
        /// MidpointRoundingAwayFromZero
        /// </summary>
        [Description("Arrotondamento ad approssimazione decimale.\r\nParametro n.1 = 1 / valore di arrotondamento\r\nParametro n.2 = numero di decimali")]
        MidpointRoundingAwayFromZero
    }
    
}
