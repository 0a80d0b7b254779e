/*
 * Provides a string-to-string property bag that can be loaded from untyped pairs or from an
 * object's properties and written to a flat XML form. Untyped pairs are converted with
 * SafeCastToString and inserted or overwritten by key. Object properties become entries whose keys
 * have the form "prefix.PropertyName". In the flat XML form each pair is an element named by its
 * key and holding the value as text. Substitution rules rewrite the values in sorted key order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Reflection;
using System.Runtime.InteropServices;


// FenreTix namespaces
using FenreTix.Classes.Utils;
using FenreTix.Classes.Xml;
using FenreTix.Classes.GenericInterfaces;
using FenreTix.Classes.Text;
using FenreTix.Classes.Messaging;


namespace FenreTix.Classes.Xml
{
    /// <summary>
    /// Property bag supporting serialization
    /// </summary>
    [ComVisible(true)]
    public class MITEBEX_XmlSerializablePropertyBag : MITEBEX_XmlSerializablePropertyBag<string>
      , MITEBEX_IXmlSerializablePropertyBag, MITEBEX_IApplySubstitutionRules
    {

        #region Initialize


        public MITEBEX_XmlSerializablePropertyBag() : base()
        {
        }

        public MITEBEX_XmlSerializablePropertyBag(bool sM, string dV)
            : base(sM, dV)
        {
        }

        public MITEBEX_XmlSerializablePropertyBag(string key, string value)
            : base(key, value)
        {
        }

        #endregion

        #region Manage Items

        public void Add(IEnumerable<KeyValuePair<object, object>> info)
        {
            // A null sequence is ignored rather than rejected.
            if (info == null)
                return;

            // Enum elements
            using (IEnumerator<KeyValuePair<object, object>> phpEnumer = info.GetEnumerator())
            {
                while (phpEnumer.MoveNext())
                {
                    KeyValuePair<object, object> thisElem = phpEnumer.Current;
                    // Keys and values are both converted with SafeCastToString before insertion.
                    string strKey = MITEBEX_Utils.SafeCastToString(thisElem.Key);
                    string strValue = MITEBEX_Utils.SafeCastToString(thisElem.Value);

                    // Verifica presenza chiave (se si, aggiorna valore, altrimenti aggiungi elemento (key, value))
                    if (this.ContainsKey(strKey))
                    {
                        this[strKey] = strValue;
                    }
                    else
                    {
                        this.Add(strKey, strValue);
                    }
                }
            }

        }

        protected override KeyValuePair<string, string> GetNewKVPInstance()
        {
            // The template pair uses empty strings for both key and value.
            return new KeyValuePair<string, string>(string.Empty, string.Empty);
        }

        public string[] AddObjectProperties(string key, object obj)
        {
            List<string> ret = new List<string>();
            // GetProperties returns public instance and static properties; a null obj throws at
            // GetType.
            PropertyInfo[] listProps = obj.GetType().GetProperties();
            for (int i = 0; i < listProps.Length; ++i)
            {
                // Get propertyInfo instance
                PropertyInfo pInfo = listProps[i];
                string strPName = pInfo.Name;
                // For example, the key "cust" and a property Name give "cust.Name".
                string newKey = key + "." + strPName;

                // The indexer overwrites any entry already present under the same composed key.
                this[newKey] = MITEBEX_Utils.SafeCastToString(pInfo.GetValue(obj, null));
                ret.Add(newKey);
            }

            // The composed keys are returned in the order reflection listed the properties.
            return ret.ToArray();
        }

        #endregion

        #region XML operations

        /// <summary>
        /// Get the Native xml node tag name
        /// </summary>
        public virtual string XmlNativeNodeTagName
        {
            get { return this.XmlNodeTagName; }
        }

        /// <summary>
        /// Creates an xmlDocument containing one element for each key/value pair
        /// </summary>
        public XmlDocument ToNativeXmlDom()
        {
            XmlDocument ret = new XmlDocument();

            XmlNode nodeRoot = ret.CreateElement(this.XmlNativeNodeTagName);
            ret.AppendChild(nodeRoot);

            using (IEnumerator<KeyValuePair<string, string>> enumer = this._internalList.GetEnumerator())
            {
                while (enumer.MoveNext())
                {
                    KeyValuePair<string, string> thisKVP = enumer.Current;
                    // Each key becomes an element name, so a key that is not a valid XML name
                    // makes CreateElement throw.
                    XmlNode newEnt = ret.CreateElement(thisKVP.Key);
                    // InnerText escapes markup characters in the value, so values are stored as
                    // text and not as XML.
                    newEnt.InnerText = thisKVP.Value;

                    nodeRoot.AppendChild(newEnt);
                }
            }

            return ret;
        }

        /// <summary>
        /// Initialize current instance based on the given parameters
        /// </summary>
        public void FromNativeXmlDom(XmlDocument dom)
        {
            // Enum childs
            IEnumerator childsEnum = dom.DocumentElement.ChildNodes.GetEnumerator();
            try
            {
                while (childsEnum.MoveNext())
                {
                    XmlNode elementNode = (XmlNode)childsEnum.Current;
                    string strSrv = elementNode.Name;
                    string strVal = MITEBEX_Utils.SafeCastToString(elementNode);

                    // Children are added with Add, unlike the pair overload above, which checks
                    // ContainsKey and overwrites.
                    Add(strSrv, strVal);
                }
            }
            finally
            {
                // A non-generic enumerator may implement IDisposable, so it is disposed here the
                // same way a foreach loop would dispose it.
                IDisposable disposable = childsEnum as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
        }

        #endregion

        #region MITEBEX_IApplySubstitutionRules Members

        public void ApplySubstitutionRules(MITEBEX_ISubstitutionRulesList rules)
        {
            if (rules == null)
                throw new MITEBEX_ArgumentNullException(1345, "rules", "Cannot apply substitutions for a null rules list");

            // We sort values using a sorterd list
            using (IEnumerator<KeyValuePair<string, string>> kvps = new SortedList<string, string>(this._internalList).GetEnumerator())
            {
                while (kvps.MoveNext())
                {
                    KeyValuePair<string, string> kvp = kvps.Current;
                    // The loop walks a sorted copy, so writing back through the indexer does not
                    // change the collection being enumerated; each value is rewritten exactly
                    // once.
                    this[kvp.Key] = rules.Apply(kvp.Value);
                }
            }
        }

        #endregion

    }

}
