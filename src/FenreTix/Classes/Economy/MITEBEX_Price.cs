using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Xml;
using FenreTix.Classes.Utils;
using FenreTix.Classes.Xml;

namespace FenreTix.Classes.Economy
{
    /// <summary>
    /// This object represents a relation (pair) between a value and the relative currency
    /// </summary>
    [ComVisible(true)]
    [Browsable(true)]
    [Description("A price value descriptor")]
    public class MITEBEX_Price : MITEBEX_XmlSerializableDeserializable, MITEBEX_IPrice
    {
        #region "(static) Free"

        /// <summary>
        /// A free price
        /// </summary>
        public static MITEBEX_Price Free { get { return new MITEBEX_Price(); } }

        #endregion

        #region "XML TAGS"

        /// <summary>
        /// A tag name constant
        /// </summary>
        private const string _valueTagName = "value";

        /// <summary>
        /// A tag name constant
        /// </summary>
        private const string _currencySymbolTagName = "currencySymbol";

        #endregion
        /// <summary>
        /// Kept public and settable directly, so assigning it bypasses the CurrencySymbol setter
        /// and can leave it null or empty; the other members assume the setter's rule.
        /// </summary>
        public string _currencySymbol = MITEBEX_Utils.DefaultCurrencySymbol;
        #region "Properties"

        /// <summary>
        /// The currency in wich is expressed the unitary product price
        /// number.
        /// Since there are too much currencies this member contains the symbol of
        /// the euro, USA's dollar, pounds, yen, etc...
        /// </summary>
        [Browsable(true)]
        [Description("The currency that associated to the numeric value represents the currency value")]
        public string CurrencySymbol
        {
            get { return _currencySymbol; }
            // Null, empty or unreadable input falls back to the default symbol, so the property
            // read through the getter is normally never null.
            set
            {
                //we prevent null or void string
                if (MITEBEX_Utils.HasReadableContent(value))
                    _currencySymbol = value;
                else
                    _currencySymbol = MITEBEX_Utils.DefaultCurrencySymbol;
            }
        }

        /// <summary>
        /// The currency in wich is expressed the unitary product price
        /// number as ISO simbol (ex: EURO -> EUR, US DOLLAR -> USD, POUND -> GBP)
        /// number.
        /// </summary>
        [Browsable(true)]
        [Description("The ISO currency symbol that associated to the numeric value represents the currency value")]
        public string ISOCurrencySymbol
        {
            get
            {
                // Looks the ISO code up from the display symbol on every read; nothing is cached,
                // so changing CurrencySymbol changes this value at once.
                return MITEBEX_CurrencyDescriptor.FindCurrencyISOSymbolByCurrencySymbol(this.CurrencySymbol, null);
            }
        }

        /// <summary>
        /// The currency in wich is expressed the unitary product price
        /// number
        /// </summary>
        [Browsable(true)]
        [Description("The value that associated to the currency enumator represents the currency value")]
        public double Value { get; set; }

        #endregion

        #region "Initialling"

        /// <summary>
        /// A null or empty currency symbol becomes the default symbol through the property setter.
        /// </summary>
        public MITEBEX_Price(double value, string currencySymbol)
        {
            Value = value;
            CurrencySymbol = currencySymbol;
        }

        /// <summary>
        /// A null source leaves Value at 0 and the symbol at the field's default.
        /// </summary>
        public MITEBEX_Price(MITEBEX_Price src)
        {
            if (src == null) return;
            Value = src.Value;
            CurrencySymbol = src.CurrencySymbol;
        }

        public MITEBEX_Price()
        {
            Value = 0;
            CurrencySymbol = MITEBEX_Utils.DefaultCurrencySymbol;
        }

        #endregion


        public override string ToString()
        {
            return Value.ToString("0.00") + " " + CurrencySymbol;
        }


        /// <summary>
        /// + Operator
        /// </summary>        
        public static MITEBEX_Price operator +(MITEBEX_Price l1, MITEBEX_Price l2)
        {
            // The result is free
            if (l1 == null || l2 == null) return Free;

            // Test unconsistent sum
            if (l1.CurrencySymbol.HasReadableContent() && l2.CurrencySymbol.HasReadableContent() && l1.CurrencySymbol != l2.CurrencySymbol)
                throw new MITEBEX_InvalidOperationException(3245093344,
                    "Cannot sum prices with different currencies: '" + l1 + "' + '" + l2 + "'");

            // Either side being null yields a new Free price rather than a null. An empty
            // symbol on either side skips the currency check, and the result takes the left
            // operand's symbol.
            return new MITEBEX_Price(l1.Value + l2.Value, l1.CurrencySymbol);
        }

        /// <summary>
        /// - Operator
        /// </summary>        
        public static MITEBEX_Price operator -(MITEBEX_Price l1, MITEBEX_Price l2)
        {
            // The result is free
            if (l1 == null || l2 == null) return Free;

            // Test unconsistent sum
            if (l1.CurrencySymbol.HasReadableContent() && l2.CurrencySymbol.HasReadableContent() && l1.CurrencySymbol != l2.CurrencySymbol)
                throw new MITEBEX_InvalidOperationException(2146864,
                    "Cannot subtract prices with different currencies: '" + l1 + "' - '" + l2 + "'");

            // Same rules as the sum: null gives Free, an empty symbol skips the check, and the
            // left symbol is kept.
            return new MITEBEX_Price(l1.Value - l2.Value, l1.CurrencySymbol);
        }

        /// <summary>
        /// * Operator
        /// </summary>        
        public static MITEBEX_Price operator *(MITEBEX_Price l1, MITEBEX_Price l2)
        {
            // Unlike + and -, this compares symbols directly, so an empty symbol on one side is
            // also treated as a mismatch.
            if (l1 == null || l2 == null) return Free;

            // Test unconsistent sum
            if (l1.CurrencySymbol != l2.CurrencySymbol)
                throw new MITEBEX_InvalidOperationException(2514864,
                    "Cannot multiply prices with different currencies: '" + l1 + "' - '" + l2 + "'");

            return new MITEBEX_Price(l1.Value * l2.Value, l1.CurrencySymbol);
        }


        /// <summary>
        /// * Operator
        /// </summary>        
        public static MITEBEX_Price operator *(MITEBEX_Price l1, double val)
        {
            // The currency is kept from the price; for example 2.50 times 3 gives 7.50 in the same
            // currency.
            if (l1 == null) return Free;
            return new MITEBEX_Price(l1.Value * val, l1.CurrencySymbol);
        }


        /// <summary>
        /// / Operator
        /// </summary>        
        public static MITEBEX_Price operator /(MITEBEX_Price l1, MITEBEX_Price l2)
        {
            // Dividing by a zero value follows double rules and gives infinity or NaN instead of
            // throwing.
            if (l1 == null || l2 == null) return Free;

            // Test unconsistent sum
            if (l1.CurrencySymbol != l2.CurrencySymbol)
                throw new MITEBEX_InvalidOperationException(2516734864,
                    "Cannot divide prices with different currencies: '" + l1 + "' - '" + l2 + "'");

            return new MITEBEX_Price(l1.Value / l2.Value, l1.CurrencySymbol);
        }


        /// <summary>
        /// / Operator
        /// </summary>        
        public static MITEBEX_Price operator /(MITEBEX_Price l1, double val)
        {
            // A zero divisor gives infinity or NaN under double rules; no exception is raised.
            if (l1 == null) return Free;
            return new MITEBEX_Price(l1.Value / val, l1.CurrencySymbol);
        }


        /// <summary>
        /// < Operator
        /// </summary>        
        public static Boolean operator <(MITEBEX_Price l1, MITEBEX_Price l2)
        {
            // Null on either side is false both here and in >, so a null is neither smaller nor
            // larger.
            if (l1 == null || l2 == null) return false;

            // Test unconsistent sum
            if (l1.CurrencySymbol != l2.CurrencySymbol)
                throw new MITEBEX_InvalidOperationException(2484567,
                    "Cannot compare prices with different currencies: '" + l1 + "' < '" + l2 + "'");

            return l1.Value < l2.Value;
        }


        /// <summary>
        /// > Operator
        /// </summary>        
        public static Boolean operator >(MITEBEX_Price l1, MITEBEX_Price l2)
        {
            if (l1 == null || l2 == null) return false;

            // Test unconsistent sum
            if (l1.CurrencySymbol != l2.CurrencySymbol)
                throw new MITEBEX_InvalidOperationException(13094575,
                    "Cannot compare prices with different currencies: '" + l1 + "' > '" + l2 + "'");

            return l1.Value > l2.Value;
        }


        /// <summary>
        /// == Operator
        /// </summary> 
        public static Boolean operator ==(MITEBEX_Price l1, MITEBEX_Price l2)
        {
            // Values are compared exactly as doubles, so results of arithmetic that differ only by
            // float error count as different.
            if (ReferenceEquals(l1, l2))
                return true;
            if (((object)l1 == null) || ((object)l2 == null))
                return false;

            return l1.Value == l2.Value && l1.CurrencySymbol == l2.CurrencySymbol;
        }


        /// <summary>
        /// Determines whether the specified MITEBEX_Price is equal to this instance.
        /// </summary>
        public override bool Equals(Object obj)
        {
            if (obj == null)
                return false;

            MITEBEX_Price node = obj as MITEBEX_Price;
            if (node != null)
            {
                return Value == node.Value && CurrencySymbol == node.CurrencySymbol;
            }
            return false;
        }

        /// <summary>
        /// Returns the hash code of this object
        /// </summary>
        public override int GetHashCode()
        {
            // The hash uses the two-decimal text, so equal prices always hash alike, and values
            // differing beyond two decimals may collide.
            return ToString().GetHashCode();
        }


        /// <summary>
        /// != Operator
        /// </summary>        
        public static Boolean operator !=(MITEBEX_Price l1, MITEBEX_Price l2)
        {
            return !(l1 == l2);
        }


        /// <summary>
        /// double Cast Operator
        /// </summary>        
        public static implicit operator double(MITEBEX_Price d)
        {
            // A null price converts to 0.
            return d == null ? 0 : d.Value;
        }


        /// <summary>
        /// double Cast Operator
        /// </summary>        
        public static implicit operator MITEBEX_Price(double d)
        {
            // Passing null makes the setter substitute the default currency symbol.
            return new MITEBEX_Price(d, null);
        }


        /// <summary>
        /// see base class
        /// </summary>
        public override void SerializeIntoXmlNode(XmlNode parentNode)
        {
            // Base serialization
            base.SerializeIntoXmlNode(parentNode);

            // Serialize
            SerializationProcessor.SerializeIntoXmlNode_Double(parentNode, Value, _valueTagName, MITEBEX_TypeSerializationMode.DontSerialize);
            // Value is written before the currency; FromXmlNode reads them back by tag name.
            SerializationProcessor.SerializeIntoXmlNode_String(parentNode, CurrencySymbol, _currencySymbolTagName, MITEBEX_TypeSerializationMode.DontSerialize);
        }


        /// <summary>
        /// see base class
        /// </summary>        
        public override void FromXmlNode(XmlNode nodo)
        {
            // Checking parameter
            if (nodo == null)
                throw new MITEBEX_ArgumentNullException(826, "nodo", @"Unable to deserialize because the given xml node is null");

            // Get value
            Value = SerializationProcessor.FromParentXmlNode_Double(nodo, _valueTagName, 0);

            // Get currency
            CurrencySymbol = SerializationProcessor.FromParentXmlNode_String(nodo, _currencySymbolTagName, MITEBEX_Utils.DefaultCurrencySymbol);
        }


        /// <summary>
        /// see base class
        /// </summary>
        public override string XmlNodeTagName
        {
            // The MITEBEX_PriceThreshold subclass overrides this with its own tag.
            get { return "price"; }
        }
    }
}
