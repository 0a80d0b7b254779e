/*
 * Converts amounts between currencies using the rates in a descriptor list, and stores that list,
 * along with the default currency symbol and ISO code, in the service's XML. Each lookup
 * upper-cases the code and then searches the list by ISOSymbol, so only descriptors stored in
 * upper case can be reached. The two default-currency properties read and write static values in
 * MITEBEX_Utils, so every manager instance shares them.
 */
using System;
using System.Runtime.InteropServices;
using System.Xml;
using log4net;
using FenreTix.Classes.Services;
using FenreTix.Classes.Utils;
using FenreTix.Classes.Xml;

namespace FenreTix.Classes.Economy
{
    [ComVisible(true)]
    public class MITEBEX_CurrencyManager : MITEBEX_Service
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof (MITEBEX_CurrencyManager));
        /// <summary>
        /// FromXmlNode replaces this with a new instance, so a list obtained earlier through
        /// Currencies no longer reflects the manager after deserialization.
        /// </summary>
        private MITEBEX_CurrencyDescriptorsList _currencies = new MITEBEX_CurrencyDescriptorsList();

        public MITEBEX_CurrencyManager(MITEBEX_IService parent)
            : base(parent)
        {
        }

        /// <summary>
        /// Scales value by destination rate over source rate: with source rate 2, destination rate
        /// 4 and value 10 the result is 10 * (4 / 2) = 20. A null code throws
        /// NullReferenceException at ToUpperInvariant before any lookup.
        /// </summary>
        public double Exchange(string fromCurrency,
                               string toCurrency,
                               double value)
        {
            MITEBEX_CurrencyDescriptor c1 = GetRate(fromCurrency.ToUpperInvariant());

            if (c1 == null)
                throw new MITEBEX_ArgumentException(34878231235L, "fromCurrency", "Cannot find source currency " + fromCurrency);

            double cc1 = c1.Exchange;

            MITEBEX_CurrencyDescriptor c2 = GetRate(toCurrency.ToUpperInvariant());

            if (c2 == null)
                throw new MITEBEX_ArgumentException(34878231236L, "fromCurrency", "Cannot find destination currency " + toCurrency);

            double cc2 = c2.Exchange;

            return value*(cc2/cc1);
        }

        /// <summary>
        /// An unknown code returns null rather than throwing; the two-argument overload and
        /// Exchange turn that null into an exception.
        /// </summary>
        public MITEBEX_CurrencyDescriptor GetRate(string currency)
        {
            return _currencies[currency.ToUpperInvariant()];
        }

        /// <summary>
        /// Returns how many units of baseCurrency one unit of currency is worth under the stored
        /// rates: currency rate 2 and base rate 4 give 4 / 2 = 2, the same ratio Exchange applies
        /// to an amount of 1.
        /// </summary>
        public double GetRate(string currency, string baseCurrency)
        {
            MITEBEX_CurrencyDescriptor c1 = GetRate(currency.ToUpperInvariant());

            if (c1 == null)
                throw new MITEBEX_ArgumentException(34878231235,
                                                "fromCurrency",
                                                "Cannot find source currency " + currency);

            double cc1 = c1.Exchange;

            MITEBEX_CurrencyDescriptor c2 = GetRate(baseCurrency.ToUpperInvariant());

            if (c2 == null)
                throw new MITEBEX_ArgumentException(34878231236,
                                                "fromCurrency",
                                                "Cannot find destination currency " + baseCurrency);

            return c2.Exchange/cc1;
        }

        public MITEBEX_CurrencyDescriptorsList Currencies
        {
            get { return _currencies; }
        }

        public string DefaultCurrencySymbol
        {
            get { return MITEBEX_Utils.DefaultCurrencySymbol; }
            set { MITEBEX_Utils.DefaultCurrencySymbol = value; }
        }

        public string DefaultCurrencyISOSymbol
        {
            get { return MITEBEX_Utils.DefaultCurrencyISOSymbol; }
            set { MITEBEX_Utils.DefaultCurrencyISOSymbol = value; }
        }

        #region Overridden Methods

        public override void SerializeIntoXmlNode(XmlNode parentNode)
        {
            base.SerializeIntoXmlNode(parentNode);

            SerializationProcessor.SerializeIntoXmlNode_IXmlSerializable(parentNode,
                                                                         _currencies,
                                                                         "currencies",
                                                                         MITEBEX_TypeSerializationMode.DontSerialize);

            SerializationProcessor.SerializeIntoXmlNode_String(parentNode,
                                                               DefaultCurrencySymbol,
                                                               "defaultCurrencySymbol",
                                                               MITEBEX_TypeSerializationMode.DontSerialize);
            SerializationProcessor.SerializeIntoXmlNode_String(parentNode,
                                                               DefaultCurrencyISOSymbol,
                                                               "defaultCurrencyLongSymbol",
                                                               MITEBEX_TypeSerializationMode.DontSerialize);
        }

        /// <summary>
        /// Runs the base deserialization first, then swaps in the list read from 'currencies', with
        /// an empty list as the fallback. The default symbols fall back to the current static
        /// values, so a missing element leaves them unchanged.
        /// </summary>
        public override void FromXmlNode(XmlNode nodo)
        {
            base.FromXmlNode(nodo);

            _currencies = SerializationProcessor.FromParentXmlNode_IXmlDeserializable(nodo, "currencies", new MITEBEX_CurrencyDescriptorsList());

            DefaultCurrencySymbol = SerializationProcessor.FromParentXmlNode_String(nodo, "defaultCurrencySymbol", MITEBEX_Utils.DefaultCurrencySymbol);
            DefaultCurrencyISOSymbol = SerializationProcessor.FromParentXmlNode_String(nodo, "defaultCurrencyLongSymbol", MITEBEX_Utils.DefaultCurrencyISOSymbol);
        }

        public override string Name
        {
            get { return "Currency manager"; }
        }
        #endregion Overridden Methods
    }
}
