using System.ComponentModel;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Runtime.InteropServices;
using System.Xml;
using FenreTix.Classes.Xml;
using System;

namespace FenreTix.Classes.Economy
{
    /// <summary>
    /// This object represents a relation (pair) between a value and the relative currency
    /// </summary>
    [ComVisible(true)]
    public class MITEBEX_PriceThreshold : MITEBEX_Price
    {
        #region "XML TAGS"
        
        /// <summary>
        /// A tag name constant
        /// </summary>
        private const string _thresholdTagName = "threshold";

        #endregion

        #region "XML TAGS"
        
        /// <summary>
        /// A tag name constant
        /// </summary>
        private const string _originalNetPriceTagName = "originalNetPrice";

        /// <summary>
        /// A tag name constant
        /// </summary>
        private const string _originalPriceTagName = "originalPrice";

        /// <summary>
        /// A tag name constant
        /// </summary>
        private const string _originalVatTagName = "originalVat";

        /// <summary>
        /// A tag name constant
        /// </summary>
        private const string _originalVatPercentageTagName = "originalVatPercentage";
        
        /// <summary>
        /// A tag name constant
        /// </summary>
        private const string _priceDiscountTagName = "priceDiscount";

        /// <summary>
        /// A tag name constant
        /// </summary>
        private const string _priceDiscountPercentageTagName = "priceDiscountPercentage";

        /// <summary>
        /// A tag name constant
        /// </summary>
        private const string _netPriceTagName = "netPrice";

        #endregion

        #region "Properties"
        

        /// <summary>
        /// The currency in wich is expressed the unitary product price
        /// number
        /// </summary>
        [Browsable(true)]
        [Description("The threshold that associated to the currency enumator represents the currency threshold")]
        public double Threshold { get; set; }
        

        /// <summary>
        /// The currency in wich is expressed the unitary product price
        /// number
        /// </summary>
        [Browsable(true)]
        public double NetPrice { get; set; }


        /// <summary>
        /// The currency in wich is expressed the unitary product price
        /// number
        /// </summary>
        [Browsable(true)]        
        public double OriginalPrice { get; set; }


        /// <summary>
        /// The currency in wich is expressed the unitary product price
        /// number
        /// </summary>
        [Browsable(true)]        
        public double OriginalNetPrice { get; set; }


        /// <summary>
        /// The currency in wich is expressed the unitary product price
        /// number
        /// </summary>
        [Browsable(true)]        
        public double OriginalVAT { get; set; }


        /// <summary>
        /// The currency in wich is expressed the unitary product price
        /// number
        /// </summary>
        [Browsable(true)]        
        public double OriginalVATPercentage { get; set; }


        /// <summary>
        /// The currency in wich is expressed the unitary product price
        /// number
        /// </summary>
        [Browsable(true)]        
        public double PriceDiscount { get; set; }

        
        /// <summary>
        /// The currency in wich is expressed the unitary product price
        /// number
        /// </summary>
        [Browsable(true)]
        public double PriceDiscountPercentage { get; set; }

        #endregion

        #region "Initialling"

        /// <summary>
        /// Value starts at 0 with the default currency symbol, and every threshold field starts at
        /// 0.
        /// </summary>
        public MITEBEX_PriceThreshold() : base() {}

        public MITEBEX_PriceThreshold(double value, string currency, double threshold) : base(value, currency)
        {
            Threshold = threshold;
        }

        #endregion


        public override string ToString()
        {
            // Appends the threshold, for example "12.00 EUR (T=10)" when the symbol is EUR.
            return base.ToString() + " (T=" + Threshold + ")";
        }


        /// <summary>
        /// see base class
        /// </summary>
        public override void SerializeIntoXmlNode(XmlNode parentNode)
        {
            // Base serialization
            base.SerializeIntoXmlNode(parentNode);

            // Serialize
            SerializationProcessor.SerializeIntoXmlNode_Double(parentNode, Threshold, _thresholdTagName, MITEBEX_TypeSerializationMode.DontSerialize);
            // The original, VAT, discount and net figures are saved and loaded, but they are left
            // out of equality, hashing and ToString.
            SerializationProcessor.SerializeIntoXmlNode_Double(parentNode, OriginalNetPrice, _originalNetPriceTagName, MITEBEX_TypeSerializationMode.DontSerialize);
            SerializationProcessor.SerializeIntoXmlNode_Double(parentNode, OriginalPrice, _originalPriceTagName, MITEBEX_TypeSerializationMode.DontSerialize);
            SerializationProcessor.SerializeIntoXmlNode_Double(parentNode, OriginalVAT, _originalVatTagName, MITEBEX_TypeSerializationMode.DontSerialize);
            SerializationProcessor.SerializeIntoXmlNode_Double(parentNode, OriginalVATPercentage, _originalVatPercentageTagName, MITEBEX_TypeSerializationMode.DontSerialize);
            SerializationProcessor.SerializeIntoXmlNode_Double(parentNode, PriceDiscount, _priceDiscountTagName, MITEBEX_TypeSerializationMode.DontSerialize);
            SerializationProcessor.SerializeIntoXmlNode_Double(parentNode, PriceDiscountPercentage, _priceDiscountPercentageTagName, MITEBEX_TypeSerializationMode.DontSerialize);
            SerializationProcessor.SerializeIntoXmlNode_Double(parentNode, NetPrice, _netPriceTagName, MITEBEX_TypeSerializationMode.DontSerialize);
        }


        /// <summary>
        /// see base class
        /// </summary>
        /// <param name="nodo"></param>
        public override void FromXmlNode(XmlNode nodo)
        {
            // The base loader throws on a null node, so a null never reaches the reads below.
            base.FromXmlNode(nodo);

            // Get value
            Threshold = SerializationProcessor.FromParentXmlNode_Double(nodo, _thresholdTagName, 0);
            // Each missing tag loads as 0.
            OriginalNetPrice = SerializationProcessor.FromParentXmlNode_Double(nodo, _originalNetPriceTagName, 0);
            OriginalPrice = SerializationProcessor.FromParentXmlNode_Double(nodo, _originalPriceTagName, 0);
            OriginalVAT = SerializationProcessor.FromParentXmlNode_Double(nodo, _originalVatTagName, 0);
            OriginalVATPercentage = SerializationProcessor.FromParentXmlNode_Double(nodo, _originalVatPercentageTagName, 0);
            PriceDiscount = SerializationProcessor.FromParentXmlNode_Double(nodo, _priceDiscountTagName, 0);
            PriceDiscountPercentage = SerializationProcessor.FromParentXmlNode_Double(nodo, _priceDiscountPercentageTagName, 0);
            NetPrice = SerializationProcessor.FromParentXmlNode_Double(nodo, _netPriceTagName, 0);
        }


        /// <summary>
        /// see base class
        /// </summary>
        public override string XmlNodeTagName
        {
            // The thresholds list reads and writes its items under this same name.
            get { return "priceThreshold"; }
        }


        /// <summary>
        /// == Operator
        /// </summary> 
        public static Boolean operator ==(MITEBEX_PriceThreshold l1, MITEBEX_PriceThreshold l2)
        {
            if (ReferenceEquals(l1, l2))
                return true;
            if (((object)l1 == null) || ((object)l2 == null))
                return false;
            // Threshold is part of equality, so the same price at two thresholds counts as two
            // distinct items.
            return l1.Value == l2.Value && l1.CurrencySymbol == l2.CurrencySymbol && l1.Threshold == l2.Threshold;
        }


        /// <summary>
        /// Determines whether the specified MITEBEX_PriceThreshold is equal to this instance.
        /// </summary>
        public override bool Equals(Object obj)
        {
            if (obj == null)
                return false;

            MITEBEX_PriceThreshold node = obj as MITEBEX_PriceThreshold;
            if (node != null)
                return Value == node.Value && CurrencySymbol == node.CurrencySymbol && Threshold == node.Threshold;
            
            return false;
        }

        /// <summary>
        /// Returns the hash code of this object
        /// </summary>
        public override int GetHashCode()
        {
            // The hash comes from ToString, which includes Threshold, so it stays in step with
            // Equals.
            return ToString().GetHashCode();
        }


        /// <summary>
        /// != Operator
        /// </summary>        
        public static Boolean operator !=(MITEBEX_PriceThreshold l1, MITEBEX_PriceThreshold l2)
        {
            return !(l1 == l2);
        }
    }


    /// <summary>
    /// This object represents a collection of prices
    /// </summary>
    [ComVisible(true)]
    public class MITEBEX_PriceThresholdsList : MITEBEX_XmlSerializableDeserializableList<MITEBEX_PriceThreshold>
    {
        #region "Properties"

        /// <summary>
        /// The prices list code
        /// </summary>        
        public const string PRICES_LIST_CODE_TAG_NAME = "pricesListCode";

        /// <summary>
        /// The prices list code
        /// </summary>
        [Browsable(true), Description("The code of the prices list that owns this price")]
        public string PricesListCode { get; set; }
        
        #endregion


        #region "Initialling"

        /// <summary>
        /// Initialling
        /// </summary>        
        public MITEBEX_PriceThresholdsList() : base()
        {
        }


        /// <summary>
        /// Initialling
        /// </summary>        
        public MITEBEX_PriceThresholdsList(MITEBEX_PriceThreshold item) : base(item)
        {
        }


        /// <summary>
        /// Initialling
        /// </summary>        
        public MITEBEX_PriceThresholdsList(MITEBEX_PriceThreshold[] array) : base(array)
        {
        }


        /// <summary>
        /// Initialling
        /// </summary>        
        public MITEBEX_PriceThresholdsList(List<MITEBEX_PriceThreshold> list) : base(list)
        {
        }


        /// <summary>
        /// Initialling
        /// </summary>        
        public MITEBEX_PriceThresholdsList(MITEBEX_XmlWeakTypedSerializableDeserializableList<MITEBEX_PriceThreshold> srcList)
            : base(srcList)
        {
        }

        #endregion


        /// <summary>
        /// see base class
        /// </summary>
        protected override MITEBEX_PriceThreshold GetNewItemInstance(XmlNode n)
        {
            // Duplicate and null thresholds are rejected by the list.
            return new MITEBEX_PriceThreshold();
        }


        /// <summary>
        /// see base class
        /// </summary>
        public override bool AllowDuplicatedItems()
        {
            return false;
        }


        /// <summary>
        /// see base class
        /// </summary>
        public override bool AllowNullItems()
        {
            return false;
        }


        /// <summary>
        /// see base class
        /// </summary>
        public override Boolean CheckItemsValidityByReflectionInspection()
        {
            return false;
        }


        /// <summary>
        /// see base class
        /// </summary>
        public override string GetInnerElementTagName()
        {
            return "priceThreshold";
        }


        /// <summary>
        /// see base class
        /// </summary>
        public override void SerializeIntoXmlNode(XmlNode parentNode)
        {
            base.SerializeIntoXmlNode(parentNode);
            // The list code is written as an attribute of the parent node, not as a child element.
            MITEBEX_UtilsXml.SafeAttributeSet(parentNode, PRICES_LIST_CODE_TAG_NAME, PricesListCode);
        }


        /// <summary>
        /// see base class
        /// </summary>        
        public override void FromXmlNode(XmlNode nodo)
        {
            base.FromXmlNode(nodo);
            // A missing attribute gives an empty code; the ranges list sets the default code only
            // for old-format data.
            PricesListCode = nodo.SafeAttributeGet(MITEBEX_PriceThresholdsList.PRICES_LIST_CODE_TAG_NAME, string.Empty);
        }
    }
}
