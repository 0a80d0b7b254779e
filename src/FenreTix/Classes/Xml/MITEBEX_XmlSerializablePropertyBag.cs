using System;
using FenreTix.Classes.Xml;
using System.Xml;
using FenreTix.Classes.Reflection;
using FenreTix.Classes.Utils;
using System.Collections.Generic;
using FenreTix.Classes.Security;
using System.Collections;
using FenreTix.Classes.GenericInterfaces;
using System.Data;
using FenreTix.Classes.DesignPatterns.Adapter;
using System.Runtime.InteropServices;
using System.ComponentModel;


namespace FenreTix.Classes.Xml
{
    /// <summary>
    /// An xml serializable list of named parameters using comparable keys sorted using the ordering defined on the comparer class
    /// </summary>
    [DataObject]
    [ComVisible(true)]
    abstract public class MITEBEX_XmlSerializablePropertyBag<K,T> : MITEBEX_XmlSerializableDeserializable, MITEBEX_IXmlSerializablePropertyBag<K,T> where T : class
    {
        /// <summary>
        /// Entries are kept ordered by the default comparer of K, so enumeration, the arrays and
        /// the exported tables all follow key order, not insertion order.
        /// </summary>
        protected SortedList<K, T> _internalList = new SortedList<K, T>();

        private bool _safeMode = true;

        /// <summary>
        /// If the safe mode is activated, getting a value using the indexer will not throw an exception in case the specified key
        /// was not present, instead it will return the default value.
        /// This property has a default value of true.
        /// </summary>
        public bool SafeMode
        {
            get { return _safeMode; }
            set { _safeMode = value; }
        }

        /// <summary>
        /// Gets or sets a default value that will be returned if the safe mode is on and the specified key was not found on the list
        /// </summary>
        public T DefaultValue
        {
            get { return _defaultValue; }
            set { _defaultValue = value; }
        }

        /// <summary>
        /// you can use directly this constructor or subclass this base class and create instances for your purpose(i.e. for xml
        /// manipulations and stuff). Also known as bag of properties, this class is an extension of the dictionary object
        /// that implements the com serializable and serializable interfaces
        /// </summary>
        public MITEBEX_XmlSerializablePropertyBag()
        {
        }

        /// <summary>
        /// Creates a new instance with the specified properties initialized
        /// </summary>
        /// <param name="sM"> the safe mode flag</param>
        /// <param name="dV"> the default value</param>
        public MITEBEX_XmlSerializablePropertyBag(bool sM, T dV)
        {
            _safeMode = sM;
            _defaultValue = dV;
        }

        protected abstract KeyValuePair<K, T> GetNewKVPInstance();
        private T _defaultValue;

        
        virtual public string GetInnerElementTagName()
        {
            return "property";
        }

        public void Add(K key, T value)
        {
            // Validation runs before the insert, so a rejected key or value never reaches the list
            // and never raises an event.
            CheckItemValue(key, value);
            ((IDictionary < K,T>)_internalList).Add(key, value);
            OnAdd(new KeyValuePair<K, T>(key, value));

        }

        public bool ContainsKey(K key)
        {
            if (key == null)
            {
                return false;
            }
            return ((IDictionary<K, T>)_internalList).ContainsKey(key);
        }

        public ICollection<K> Keys
        {
            get { return ((IDictionary<K, T>)_internalList).Keys; }
        }

        public bool Remove(K key)
        {
            // The value is read before removal so the Removed event can carry it. In safe mode a
            // missing key yields DefaultValue here. With safe mode off, a missing key throws
            // before anything is removed.
            T removedValue = this[key];
            bool result = ((IDictionary<K, T>)_internalList).Remove(key);
            // Removed and Changed fire even when the key was absent and the result is false.
            OnRemove(new KeyValuePair<K, T>(key, removedValue));
            return result;
        }

        public bool TryGetValue(K key, out T value)
        {
            return ((IDictionary<K, T>)_internalList).TryGetValue(key, out value);
        }

        public ICollection<T> Values
        {
            get { return ((IDictionary<K, T>)_internalList).Values; }
        }

        public T this[K key]
        {
            get 
            {

                // In safe mode a missing key returns DefaultValue instead of throwing. A null key
                // still reaches ContainsKey on the sorted list.
                if (_safeMode)
                {
                    if (!(((IDictionary<K, T>)_internalList).ContainsKey(key)))
                    {
                        return _defaultValue;
                    }
                    return ((IDictionary<K, T>)_internalList)[key];
                }
                return ((IDictionary<K, T>)_internalList)[key];

            }
            set
            {
                CheckItemValue(key,value);
            
                // Only a new key raises Added and Changed. Overwriting an existing key raises no
                // event at all.
                if (!(((IDictionary<K,T>)_internalList).ContainsKey(key)))
                {
                    ((IDictionary<K, T>)_internalList)[key] = value;
                    OnAdd(new KeyValuePair<K, T>(key, value));

                }
                else
                {
                    ((IDictionary<K, T>)_internalList)[key] = value;
                }
            }
        }

        /// <summary>
        /// sets a value to the given key. In case the key is not present, it will be added, otherwise it will be updated. Returns true it the value
        /// was updated, and false if new item was added
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool SetValue(K key, T value)
        {
            // Goes through ContainsKey so a null key is routed to Add, where CheckItemValue
            // rejects it with a keyed exception.
            if (this.ContainsKey(key))
            {
                this[key] = value;
                return true;
            }
            else
            {
                this.Add(key, value);
                return false;
            }
        }

        public void Add(KeyValuePair<K, T> item)
        {
            CheckItemValue(item);

            ((ICollection<KeyValuePair<K, T>>)_internalList).Add(item);

            OnAdd(item);

        }

        public void Add(IEnumerable<KeyValuePair<K, T>> items)
        {
            foreach (KeyValuePair<K, T> item in items)
            {
                this.Add(item);
            }
        }
    
        public void Clear()
        {
            ((ICollection<KeyValuePair<K, T>>)_internalList).Clear();
            OnClear();

        }

        public bool Contains(KeyValuePair<K, T> item)
        {
            return ((ICollection<KeyValuePair<K, T>>)_internalList).Contains(item);
        }

        public void CopyTo(KeyValuePair<K, T>[] array, int arrayIndex)
        {
            ((ICollection<KeyValuePair<K, T>>)_internalList).CopyTo(array, arrayIndex);
        }

        public int Count
        {
            get { return ((ICollection<KeyValuePair<K, T>>)_internalList).Count; }
        }

        public bool IsReadOnly
        {
            get { return ((ICollection<KeyValuePair<K, T>>)_internalList).IsReadOnly; }
        }

        public bool Remove(KeyValuePair<K, T> item)
        {
            bool result = ((ICollection<KeyValuePair<K, T>>)_internalList).Remove(item);
            
            // As with Remove(K), the events fire whether or not the pair was actually present.
            OnRemove(item);
            return result;
        }

        public IEnumerator<KeyValuePair<K, T>> GetEnumerator()
        {
            return ((IEnumerable<KeyValuePair<K, T>>)_internalList).GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return ((System.Collections.IEnumerable)_internalList).GetEnumerator();
        }

        public override string ToString()
        {
            return "Xml Serializable property bag: "+_internalList.Count+" elements";
        }

        public string ToString(MITEBEX_Utils.MITEBEX_ParameterValuePairStyle style)
        {
            string s = string.Empty;

            foreach (KeyValuePair<K, T> p in _internalList)
            {
                // The output is concatenated in key order, with each entry formatted by the given
                // style.
                s += MITEBEX_Utils.GetSimpleParameterValue(MITEBEX_Utils.SafeCastToString(p.Key),(object) p.Value,0,false,true,style);
            }

            return s;
        }

        #region events and methods

        protected void OnAdd(KeyValuePair<K, T> item)
        {
            if (Added != null)
            {
                Added(this, new MITEBEX_EventArgs<KeyValuePair<K, T>>(item));
            }
            OnChange();
        }

        protected void OnRemove(KeyValuePair<K, T> item)
        {
            if (Removed != null)
            {
                Removed(this, new MITEBEX_EventArgs<KeyValuePair<K, T>>(item));
            }
            OnChange();
        }
        protected void OnClear()
        {
            if (Cleared != null)
            {
                Cleared(this, new MITEBEX_EventArgs<KeyValuePair<K, T>>());
            }
            OnChange();
        }

        protected void OnChange()
        {
            if (Changed != null)
            {
                Changed(this, new MITEBEX_EventArgs<KeyValuePair<K, T>>());
            }
        }

        public event EventHandler<MITEBEX_EventArgs<KeyValuePair<K, T>>> Added;
        public event EventHandler<MITEBEX_EventArgs<KeyValuePair<K, T>>> Removed;
        public event EventHandler<MITEBEX_EventArgs<KeyValuePair<K, T>>> Cleared;
        public event EventHandler<MITEBEX_EventArgs<KeyValuePair<K, T>>> Changed;

        #endregion

        #region MITEBEX_XmlSerializablePropertyBag<string,T> Members

        public void Add(MITEBEX_IXmlSerializablePropertyBag<T> srcBag)
        {
            foreach (KeyValuePair<string, T> element in srcBag)
            {
                // Source keys are strings and are converted to K with Convert.ChangeType. A string
                // that does not convert to K throws partway through, leaving the earlier entries
                // already merged.
                K key = (K)Convert.ChangeType(element.Key, typeof(K));
                T value = element.Value;
                if (this.ContainsKey(key))
                {
                    // Existing keys are overwritten without an Added event. New keys go through
                    // Add and are validated.
                    this[key] = value;
                }
                else
                {
                    KeyValuePair<K, T> pair = new KeyValuePair<K, T>(key, value);
                    this.Add(pair);
                }
            }
        }

        #endregion

        #region other methods

        public KeyValuePair<K, T>[] ToArray()
        {
            List<KeyValuePair<K, T>> lis = new List<KeyValuePair<K, T>>();
            foreach (KeyValuePair<K, T> item in _internalList)
            {
                lis.Add(item);
            }

            return lis.ToArray();
        }

        public T[] ToValuesArray()
        {
            List<T> lis = new List<T>();
            foreach (KeyValuePair<K, T> item in _internalList)
            {
                lis.Add(item.Value);
            }

            return lis.ToArray();
        }

        [DataObjectMethod(DataObjectMethodType.Select, true)]
        public DataSet ToValuesDataSet()
        {
            // The array is sized from Count before enumeration, so the bag must not change while
            // the table is being built.
            T[] list = new T[Count];
            int i = 0;
            foreach (KeyValuePair<K, T> item in this)
            {
                list[i] = item.Value;
                i++;
            }
            MITEBEX_DataAdapter da = new MITEBEX_DataAdapter();
            return da.GetDataSet<T>(list);
        }

        [DataObjectMethod(DataObjectMethodType.Select, false)]
        public DataSet ToKeysDataSet()
        {
            K[] list = new K[Count];
            int i = 0;
            foreach (KeyValuePair<K, T> item in this)
            {
                list[i] = item.Key;
                i++;
            }
            MITEBEX_DataAdapter da = new MITEBEX_DataAdapter();
            return da.GetDataSet<K>(list);
        }

        public K[] ToKeysArray()
        {
            List<K> lis = new List<K>();
            foreach (KeyValuePair<K, T> item in _internalList)
            {
                lis.Add(item.Key);
            }

            return lis.ToArray();
        }



        #endregion

        #region MITEBEX_XmlSerializableDeserializable Members


        override public void SerializeIntoXmlNode(XmlNode parentNode)
        {
            base.SerializeIntoXmlNode(parentNode);
            foreach (KeyValuePair<K, T> item in _internalList)
            {
                // Each pair is written as an element named by GetInnerElementTagName, "property"
                // unless overridden.
                SerializationProcessor.SerializeIntoXmlNode(parentNode, item, GetInnerElementTagName(), MITEBEX_TypeSerializationMode.DontSerialize);
            }
        }

        override public void FromXmlNode(XmlNode nodo)
        {
            // The list is emptied before the null check, so a null node both throws and leaves the
            // bag empty. No Cleared or Changed event is raised.
            _internalList.Clear();
            
            if (nodo == null)
            {
                throw new MITEBEX_ArgumentNullException(568, "nodo", "Unable to deserialize because the given xml node is null");
            }
            for (int i = 0; i < nodo.ChildNodes.Count; i++)
            {
                // GetNewKVPInstance supplies the template pair for each child. Child nodes of any
                // kind, including comments and whitespace, are passed to the processor.
                KeyValuePair<K, T> pair = this.SerializationProcessor.FromXmlNode<KeyValuePair<K, T>>(nodo.ChildNodes[i], this.GetNewKVPInstance());
                // Deserialized pairs skip CheckItemValue and events. A duplicate key in the XML
                // throws from SortedList and leaves a partial bag.
                _internalList.Add(pair.Key, pair.Value);
            }
        }

        #endregion

        #region checks

        /// <summary>
        /// Checks each item of the underlying list using the method CheckItemValue.</summary>
        protected void CheckAllItems()
        {
            foreach (KeyValuePair<K, T> item in this)
            {
                CheckItemValue(item);
            }
        }

        /// <summary>
        /// Call CheckItemValue(K k, T val).
        /// This method imprements the Template Method, where MITEBEX_XmlSerializableList is the Template Class<BR>
        /// </summary>        
        protected virtual void CheckItemValue(KeyValuePair<K, T> item)
        {
            CheckItemValue(item.Key, item.Value);
        }

        /// <summary>
        /// Verify the validity of the object given as parameter (not null and also valid by using - when eligible - the IsValid object). This is the "hook" method of the Template Pattern implemented by the CheckItemValue(KeyValuePair<K, T> item) method
        /// </summary>
        /// <param name="k"></param>
        /// <param name="val"></param>
        protected virtual void CheckItemValue(K k, T val)
        {
            if (k == null)
            {
                throw new MITEBEX_ArgumentNullException(569, "k", "Cannot use a null key");
            }
            else if (!AllowNullItems() && val == null)
            {
                throw new MITEBEX_ArgumentNullException(570, "val", "Cannot use a null item");
            }
            else if (val != null)
            {
                // The MITEBEX_IValid check runs only when a subclass overrides
                // CheckItemsValidityByReflectionInspection to return true.
                if (CheckItemsValidityByReflectionInspection())
                {
                    if (MITEBEX_UtilsReflection.IsInstanceDerivedFromType(val, typeof(MITEBEX_IValid)))
                    {
                        if (!(((MITEBEX_IValid)val).IsValid))
                        {
                            throw new MITEBEX_ArgumentException(571,
                                "Validity check failed. This list implementation requires that" +
                                " all the items that implements the MITEBEX_IValid interface are checked against their IsValid property, and the" +
                                " current object returned false");
                        }
                    }
                }
            }
        }


        public virtual bool AllowNullItems()
        {
            return false;
        }

        public virtual bool CheckItemsValidityByReflectionInspection()
        {
            return false;
        }

        #endregion

        #region finders
        /// <summary>
        /// Conducts a simple search over the keys and obtains an array with the found results
        /// </summary>
        /// <param name="searchString">The string to find</param>
        /// <param name="identity">the identity performing the find operation</param>
        /// <returns>An array with the found results</returns>
        public virtual KeyValuePair<K, T>[] FindAsArrayBySearchString(string searchString, MITEBEX_IIdentityProfile identity)
        {

            List<KeyValuePair<K, T>> found = new List<KeyValuePair<K, T>>();

            foreach (KeyValuePair<K, T> kvp in _internalList)
            {
                string k = MITEBEX_Utils.SafeCastToString(kvp.Key);
                string v = MITEBEX_Utils.SafeCastToString(kvp.Value);

                // An empty search string matches every entry, which is how FindAsDataSet returns
                // everything. The match is case sensitive. The identity argument is not used here.
                if (k.Contains(searchString) || v.Contains(searchString))
                {
                    found.Add(kvp);
                }

            }
            return found.ToArray();
        }
        public DataSet FindAsDataSet(MITEBEX_IIdentityProfile identity)
        {
            return FindAsDataSetBySearchString(String.Empty, identity);
        }

        public DataSet FindAsDataSetBySearchString(string searchString, MITEBEX_IIdentityProfile identity)
        {
            // SafeCastToString normalizes the search text before it is passed on, so a null search
            // string does not reach Contains.
            string sString = MITEBEX_Utils.SafeCastToString(searchString);

            KeyValuePair<K, T>[] array = FindAsArrayBySearchString(sString, identity);


            MITEBEX_DataAdapter da = new MITEBEX_DataAdapter();
            return da.GetDataSet<K, T>(array);
        }

        #endregion


        #region MITEBEX_Initialize<MITEBEX_IXmlSerializablePropertyBag<T>> Members

        public void Initialize(MITEBEX_IXmlSerializablePropertyBag<T> value, MITEBEX_IIdentityProfile identity)
        {
            if (value == null)
            {
                throw new MITEBEX_ArgumentNullException(572, "value", "Cannot initialize from a null property bag");
            }
            // The current entries are replaced, not merged. Clear fires Cleared and Changed, then
            // every copied entry fires Added.
            this.Clear();
            this.Add(value);
            this.SafeMode = value.SafeMode;
            this.DefaultValue = value.DefaultValue;
        }

        #endregion
    }

    [DataObject]
    [ComVisible(true)]
    abstract public class MITEBEX_XmlSerializablePropertyBag<T> : MITEBEX_XmlSerializablePropertyBag<string, T> where T : class
    {
        public MITEBEX_XmlSerializablePropertyBag()
        {
        }
        public MITEBEX_XmlSerializablePropertyBag(bool sM, T dV)
            : base(sM, dV)
        {
        }

        /// <summary>
        /// The pair is added through the validated Add, so a null key or value throws from the
        /// constructor.
        /// </summary>
        public MITEBEX_XmlSerializablePropertyBag(string key, T value)
        {
            this.Add(key, value);
        }

    }
}
