/*
 * Describes one currency by its symbol, ISO code, free-text description and a strictly positive
 * exchange rate, and writes and reads those values as child elements of an XML node. Reading
 * assigns through the validating property setters, so the same checks apply to both code and XML
 * input. The static helpers scan the platform's specific cultures and map a currency name,
 * description or symbol to a RegionInfo, falling back to the caller's default when nothing
 * matches; the string-returning helpers call the RegionInfo finders with a null default and take
 * the symbol or ISO code from the result.
 */
using System;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Xml;
using FenreTix.Classes.GenericInterfaces;
using FenreTix.Classes.Utils;
using FenreTix.Classes.Xml;

namespace FenreTix.Classes.Economy
{
    /// <summary>
    /// Sealed, so the XML layout is fixed by the two overrides below: the element names written in
    /// SerializeIntoXmlNode must match the ones FromXmlNode reads.
    /// </summary>
    [ComVisible(true)]
    public sealed class MITEBEX_CurrencyDescriptor : MITEBEX_XmlSerializableDeserializable, MITEBEX_IHasDescription<string>
    {
        /// <summary>
        /// Starts at 0, a value the Exchange setter never accepts, so a descriptor whose rate is
        /// never assigned reports 0; dividing by it, as the currency manager's conversions do,
        /// gives infinity or NaN.
        /// </summary>
        private double _exchange = 0.0;

        private string _symbol;

        private string _isoSymbol;

        public string Symbol
        {
            get { return _symbol; }
            set
            {
                // A rejected value throws before the assignment, so the previous symbol stays in
                // place.
                if (!MITEBEX_Utils.HasReadableContent(value))
                {
                    throw new MITEBEX_ArgumentException(123346769780568L,
                                                    "Cannot set an empty or null currency symbol");
                }

                _symbol = value;
            }
        }

        public string ISOSymbol
        {
            get { return _isoSymbol; }
            set
            {
                if (!MITEBEX_Utils.HasReadableContent(value))
                {
                    throw new MITEBEX_ArgumentException(834523548560L,
                                                    "Cannot set an empty or null currency long symbol");
                }

                _isoSymbol = value;
            }
        }

        public double Exchange
        {
            get { return _exchange; }
            set
            {
                // Rates must be strictly positive so a ratio of two of them stays finite and
                // positive; 0 and negatives throw and keep the old rate.
                if (value <= 0)
                {
                    throw new MITEBEX_ArgumentException(7823534623476L,
                                                    "Cannot set an exchange <=0 (" + value + ")");
                }

                _exchange = value;
            }
        }

        /// <summary>
        /// Unlike the other three values, Description is not validated and may be null or empty.
        /// </summary>
        public string Description { get; set; }

        #region Overridden Methods
        public override void SerializeIntoXmlNode(XmlNode parentNode)
        {
            base.SerializeIntoXmlNode(parentNode);

            SerializationProcessor.SerializeIntoXmlNode_Double(parentNode,
                                                               Exchange,
                                                               "exchange",
                                                               MITEBEX_TypeSerializationMode.DontSerialize);
            SerializationProcessor.SerializeIntoXmlNode_String(parentNode,
                                                               ISOSymbol,
                                                               "longSymbol",
                                                               MITEBEX_TypeSerializationMode.DontSerialize);
            SerializationProcessor.SerializeIntoXmlNode_String(parentNode,
                                                               Symbol,
                                                               "symbol",
                                                               MITEBEX_TypeSerializationMode.DontSerialize);
            SerializationProcessor.SerializeIntoXmlNode_String(parentNode,
                                                               Description,
                                                               "description",
                                                               MITEBEX_TypeSerializationMode.DontSerialize);
        }

        /// <summary>
        /// Reads the rate first and then the strings, each through its property setter, so a value
        /// read as empty or non-positive throws and the fields after it keep their previous values.
        /// </summary>
        public override void FromXmlNode(XmlNode nodo)
        {
            if (nodo == null)
                throw new MITEBEX_ArgumentNullException(826L, "nodo", "Unable to deserialize because the given xml node is null");

            // The fallback passed here is 0, which the Exchange setter rejects, so if the reader
            // returns the fallback the call throws; in practice the element has to carry a
            // positive number.
            Exchange = SerializationProcessor.FromParentXmlNode_Double(nodo, "exchange", 0);

            // The current value is passed as the fallback; on a fresh descriptor it is still null,
            // so if the reader returns it the setter throws its empty-value exception.
            ISOSymbol = SerializationProcessor.FromParentXmlNode_String(nodo, "longSymbol", ISOSymbol);
            Symbol = SerializationProcessor.FromParentXmlNode_String(nodo, "symbol", Symbol);
            // The fallback is Symbol, already read on the line above, so a missing description
            // takes the symbol's value; this line must stay after the Symbol assignment.
            Description = SerializationProcessor.FromParentXmlNode_String(nodo, "description", Symbol);
        }

        public override string XmlNodeTagName
        {
            get { return "currency"; }
        }
        #endregion Overridden Methods

        #region Static Methods

        /// <summary>
        /// Returns the local currency symbol of the first region whose ISO code matches the name or
        /// description; 'usd' finds a region using USD and yields that region's symbol.
        /// </summary>
        public static string FindCurrencySymbolByCurrencyDescription(string currencyName,
                                                                     string currencyDescription,
                                                                     string defaultIfNullOrNotFound)
        {
            RegionInfo currencyRegionInfo = FindRegionInfoByCurrencyDescription(currencyName,
                                                                                currencyDescription,
                                                                                null);

            if (currencyRegionInfo == null)
                return defaultIfNullOrNotFound;

            return currencyRegionInfo.CurrencySymbol;
        }

        public static string FindCurrencyISOSymbolByCurrencyDescription(string currencyName,
                                                                        string currencyDescription,
                                                                        string defaultIfNullOrNotFound)
        {
            RegionInfo currencyRegionInfo = FindRegionInfoByCurrencyDescription(currencyName,
                                                                                currencyDescription,
                                                                                null);
            if (currencyRegionInfo == null)
                return defaultIfNullOrNotFound;

            return currencyRegionInfo.ISOCurrencySymbol;
        }

        /// <summary>
        /// Walks the specific cultures in enumeration order and returns the first region whose ISO
        /// code equals either argument once both sides are lower-cased and stripped of dots:
        /// 'U.S.D' becomes 'usd' and matches 'USD'. Several regions share one currency, so the
        /// region returned depends on enumeration order, and every call runs the full scan.
        /// </summary>
        public static RegionInfo FindRegionInfoByCurrencyDescription(string currencyName,
                                                                     string currencyDescription,
                                                                     RegionInfo defaultIfNullOrNotFound)
        {
            CultureInfo[] cultures = CultureInfo.GetCultures(CultureTypes.SpecificCultures);
            for (int i = 0; i < cultures.Length; i++)
            {
                CultureInfo culture = cultures[i];

                if (culture.NumberFormat == null || culture.NumberFormat.CurrencySymbol == null)
                    continue;

                RegionInfo regionInfo = new RegionInfo(culture.Name);

                string c1 = regionInfo.ISOCurrencySymbol.ToLower().Replace(".", "");
                string c2 = MITEBEX_Utils.SafeCastToString(currencyDescription).ToLower().Replace(".", "");
                string c3 = MITEBEX_Utils.SafeCastToString(currencyName).ToLower().Replace(".", "");

                // Either argument can produce the match, so a caller may put the code in whichever
                // parameter it has.
                if (c1 == c2 || c1 == c3)
                {
                    return regionInfo;
                }
            }

            return defaultIfNullOrNotFound;
        }

        public static string FindCurrencyISOSymbolByCurrencySymbol(string currencySymbol,
                                                                   string defaultIfNullOrNotFound)
        {
            RegionInfo regionInfo = FindRegionInfoByCurrencySymbol(currencySymbol,
                                                                   null);
            if (regionInfo != null)
                return regionInfo.ISOCurrencySymbol;

            return defaultIfNullOrNotFound;
        }

        /// <summary>
        /// Compares the region's currency symbol using ordinal, case-sensitive equality, without
        /// the lower-casing and dot stripping of the description search. A symbol shared by many
        /// regions, such as '$', resolves to whichever of them is enumerated first.
        /// </summary>
        public static RegionInfo FindRegionInfoByCurrencySymbol(string currencySymbol,
                                                                RegionInfo defaultIfNullOrNotFound)
        {
            CultureInfo[] cultures = CultureInfo.GetCultures(CultureTypes.SpecificCultures);
            for (int i = 0; i < cultures.Length; i++)
            {
                CultureInfo culture = cultures[i];

                if (culture.NumberFormat == null || culture.NumberFormat.CurrencySymbol == null)
                    continue;

                RegionInfo regionInfo = new RegionInfo(culture.Name);

                if (regionInfo.CurrencySymbol == currencySymbol)
                {
                    return regionInfo;
                }
            }

            return defaultIfNullOrNotFound;
        }
        #endregion Static Methods
    }


}
