using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Xml;
using FenreTix.Classes.Xml;

namespace FenreTix.Classes.Economy
{
    /// <summary>
    /// This object represents a collection of prices
    /// </summary>
    [ComVisible(true)]
    public sealed class MITEBEX_PricesRangesList : MITEBEX_XmlSerializableDeserializableList<MITEBEX_PriceThresholdsList>
    {
        #region "Initialling"

        /// <summary>
        /// The default prices list code used to create a list from sigle price list item
        /// </summary>        
        public string DefaultPricesListCode
        {
            get;
            private set;
        }


        /// <summary>
        /// Initialling
        /// </summary>        
        public MITEBEX_PricesRangesList(string defaultPricesListCode) : base()
        {
            // Used only when old XML holding bare priceThreshold nodes is loaded, to name the
            // single list built from them.
            DefaultPricesListCode = defaultPricesListCode;
        }


        /// <summary>
        /// Initialling
        /// </summary>        
        public MITEBEX_PricesRangesList(string defaultPricesListCode, MITEBEX_PriceThresholdsList item) : base(item)
        {
            DefaultPricesListCode = defaultPricesListCode;
        }


        /// <summary>
        /// Initialling
        /// </summary>        
        public MITEBEX_PricesRangesList(string defaultPricesListCode, MITEBEX_PriceThresholdsList[] array)
            : base(array)
        {
            DefaultPricesListCode = defaultPricesListCode;
        }


        /// <summary>
        /// Initialling
        /// </summary>        
        public MITEBEX_PricesRangesList(string defaultPricesListCode, List<MITEBEX_PriceThresholdsList> list)
            : base(list)
        {
            DefaultPricesListCode = defaultPricesListCode;
        }


        /// <summary>
        /// Initialling
        /// </summary>        
        public MITEBEX_PricesRangesList(string defaultPricesListCode, MITEBEX_XmlWeakTypedSerializableDeserializableList<MITEBEX_PriceThresholdsList> srcList)
            : base(srcList)
        {
            DefaultPricesListCode = defaultPricesListCode;
        }

        #endregion


        /// <summary>
        /// see base class
        /// </summary>
        protected override MITEBEX_PriceThresholdsList GetNewItemInstance(XmlNode n)
        {
            return new MITEBEX_PriceThresholdsList();
        }


        /// <summary>
        /// see base class
        /// </summary>
        public override bool AllowDuplicatedItems()
        {
            // Duplicate and null threshold lists are rejected, and items are not checked by
            // reflection.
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
            // Each contained threshold list is written under this element name.
            return "thresholds";
        }


        /// <summary>
        /// see base class
        /// </summary>        
        public override void FromXmlNode(XmlNode nodo)
        {
            // Ex. Manage serialization before 21-01-16
            base.FromXmlNode(nodo);
            // Older XML held priceThreshold nodes directly under this node with no thresholds
            // wrapper. When the normal load finds nothing, those nodes are wrapped into one list
            // that takes the default code.
            if (Count == 0 && nodo["priceThreshold"] != null)
            {            
                MITEBEX_PriceThresholdsList lst = new MITEBEX_PriceThresholdsList();
                lst.PricesListCode = DefaultPricesListCode;
                lst.LoadChildNodes(nodo, "priceThreshold");
                Add(lst);
            }
        }
    }
}
