/*
 * Base for XML-serializable code lists that refuse null and duplicate items and write each item as
 * a "code" element. Membership compares code values, not references.
 */
using System;
using FenreTix.Classes.Xml;

namespace FenreTix.Classes.Codes {
    [System.Runtime.InteropServices.ComVisible(true)]
    public abstract class MITEBEX_CodesList<T> : MITEBEX_XmlSerializableDeserializableList<T> 
        where T : MITEBEX_ICode {

        public override bool AllowDuplicatedItems() {
            return false;
        }

        public override bool AllowNullItems() {
            return false;
        }

        /// <summary>
        /// Two distinct code objects with the same Value count as the same item, and a null item is
        /// never contained.
        /// </summary>
        public override bool Contains(T item) {

            if (item == null) {
                return false;
            }

            foreach (MITEBEX_ICode code in this) {
                if ((code != null) && (code.Value == item.Value)) {
                    return true;
                }
            }

            return false;
        }

        public override bool CheckItemsValidityByReflectionInspection() {
            //we don't want this check to be performed
            return false;
        }

        protected MITEBEX_CodesList() : base() { }

        public override String GetInnerElementTagName() {
            return "code";
        }

    }
}
