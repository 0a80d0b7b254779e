/*
 * Holds currency descriptors in an XML-serializable list whose settings reject null and duplicate
 * items, and adds lookup by ISO code.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Xml;
using FenreTix.Classes.Utils;
using FenreTix.Classes.Xml;

namespace FenreTix.Classes.Economy
{
    [ComVisible(true)]
    public class MITEBEX_CurrencyDescriptorsList : MITEBEX_XmlSerializableDeserializableList<MITEBEX_CurrencyDescriptor>
    {
        public MITEBEX_CurrencyDescriptorsList() { }
        public MITEBEX_CurrencyDescriptorsList(MITEBEX_CurrencyDescriptor item) : base(item) { }
        public MITEBEX_CurrencyDescriptorsList(MITEBEX_CurrencyDescriptor[] array) : base(array) { }
        public MITEBEX_CurrencyDescriptorsList(List<MITEBEX_CurrencyDescriptor> list) : base(list) { }
        public MITEBEX_CurrencyDescriptorsList(MITEBEX_XmlWeakTypedSerializableDeserializableList<MITEBEX_CurrencyDescriptor> srcList) : base(srcList) { }
        /// <summary>
        /// Scans the list in order and returns the first descriptor whose ISOSymbol equals the key
        /// under exact, case-sensitive comparison, or null if none does. The currency manager
        /// upper-cases keys before calling, so codes stored in another case cannot be found through
        /// it.
        /// </summary>
        public MITEBEX_CurrencyDescriptor this[string longCurrencySymbol]
        {
            get
            {
                foreach (MITEBEX_CurrencyDescriptor currency in this)
                {
                    if (currency.ISOSymbol == longCurrencySymbol)
                        return currency;
                }

                return null;
            }
        }

        /// <summary>
        /// The node argument is ignored: each XML item starts as a blank descriptor, whose rate is
        /// 0 until its own values are read.
        /// </summary>
        protected override MITEBEX_CurrencyDescriptor GetNewItemInstance(XmlNode n)
        {
            return new MITEBEX_CurrencyDescriptor();
        }

        public override bool AllowDuplicatedItems()
        {
            return false;
        }

        public override bool AllowNullItems()
        {
            return false;
        }

        public override bool CheckItemsValidityByReflectionInspection()
        {
            return false;
        }

        public override string GetInnerElementTagName()
        {
            return "currency";
        }
    }
}
