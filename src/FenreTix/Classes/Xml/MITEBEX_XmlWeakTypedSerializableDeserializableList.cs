namespace FenreTix.Classes.Xml
{
    #region Using directives
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;
    using System.Xml;
    using System.Data;
    using log4net;
    using DesignPatterns.Adapter;
    using GenericInterfaces;
    using MetaData;
    using Reflection;
    using Security;
    using Utils;


    #endregion

    /// <summary>
    /// Implements a serializable / deserializable intenal list
    /// that contains items of type T
    /// </summary>
    [ComVisible(true)]
    public abstract class MITEBEX_XmlWeakTypedSerializableDeserializableList<T> : MITEBEX_XmlSerializableDeserializable,
                                                                              MITEBEX_IXmlWeakTypedSerializableDeserializableList<T>,
                                                                              MITEBEX_IFindAsArrayBySearchString<T>,
                                                                              MITEBEX_Initialize<
                                                                                  MITEBEX_IXmlWeakTypedSerializableDeserializableList
                                                                                  <T>>
    {
        #region Declarations
        /// <summary>
        /// The internal logger
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(MITEBEX_XmlWeakTypedSerializableDeserializableList<T>));

        /// <summary>
        /// Identifies the internal list implementation
        /// </summary>
        private readonly List<T> internalList = new List<T>();

        #endregion

        #region Protected methods

        /// <summary>
        /// Gets a new instance of an item of type T.
        /// This is necessary because the node provided is here to make a decision about how to create the new instance
        /// </summary>
        /// <param name="n">The element from which create the item</param>
        /// <returns>A deserialized instance</returns>
        protected abstract T GetNewItemInstance(XmlNode n);
        #endregion

        #region Constructors

        /// <summary>
        /// Initialize a new instance of the class.
        /// </summary>
        protected MITEBEX_XmlWeakTypedSerializableDeserializableList()
        {
            // Nothing specific to do.
        }

        /// <summary>
        /// Initializes a new instance of the MITEBEX_XmlSerializableDeserializableList class, with items copied form the specified container
        /// </summary>
        /// <param name="item">The container instance</param>
        /// <exception cref="MITEBEX_ArgumentException">if the item is null or has default(T) as its contained object </exception>
        protected MITEBEX_XmlWeakTypedSerializableDeserializableList(MITEBEX_IContainer<T> item)
        {
            if (item == null)
                throw new MITEBEX_ArgumentNullException(605, "item", "Cannot initialize the list with a null reference item");

            // Can't copy a default instance
            var itemObj = item.GetObject();
            // default(T) is null for reference types and zero or an all-default value for value
            // types, so this check also rejects a zero int or an empty struct, not just a null
            // reference.
            if (Equals(itemObj, default(T)))
                throw new MITEBEX_ArgumentException(606, "Cannot initialize the list with a default(T) reference object", "item");

            // GetObject is called a second time here rather than reusing itemObj, so the added
            // value is whatever the container returns on that second call.
            Add(item.GetObject());
        }

        /// <summary>
        /// Initializes a new instance of the MITEBEX_XmlSerializableDeserializableList class, with items copied form the specified item
        /// </summary>
        /// <param name="item">The source instance</param>
        /// <exception cref="MITEBEX_ArgumentException">if the item is null or is default(T) </exception>
        protected MITEBEX_XmlWeakTypedSerializableDeserializableList(T item)
        {
            // Because default(T) is zero for value types, a value-typed list cannot be constructed
            // from its zero value even when the concrete list allows nulls.
            if (Equals(item, default(T)))
                throw new MITEBEX_ArgumentNullException(607, "item", "Cannot initialize the list with a null reference item");

            // Add is virtual, so an override in a derived class runs here before that class's own
            // constructor body has executed.
            Add(item);
        }

        /// <summary>
        /// Initializes a new instance of the MITEBEX_XmlSerializableDeserializableList class, with items copied from the specified array
        /// </summary>
        /// <param name="array">The array from which copy objects into the list. Nulls are ignored</param>
        protected MITEBEX_XmlWeakTypedSerializableDeserializableList(T[] array)
        {
            // The array overload skips default(T) entries, so nulls in the source are dropped
            // silently instead of being rejected by the null check.
            Add(array);
        }

        /// <summary>
        /// Initializes a new instance of the MITEBEX_XmlSerializableDeserializableList class, with items copied from the specified list
        /// </summary>
        /// <param name="list">The list from which copy objects into the list. Nulls are ignored</param>
        protected MITEBEX_XmlWeakTypedSerializableDeserializableList(List<T> list)
        {
            // Same as the array constructor: default(T) entries are skipped and duplicates still
            // go through the duplicate check, which throws on the first repeat.
            Add(list);
        }

        /// <summary>
        /// Initializes a new instance of the MITEBEX_XmlSerializableDeserializableList class, with items copied from the specified source list
        /// </summary>
        /// <param name="srcList">The source list</param>
        protected MITEBEX_XmlWeakTypedSerializableDeserializableList(MITEBEX_IXmlWeakTypedSerializableDeserializableList<T> srcList)
        {
            // Copies each item by reference, so both lists end up sharing the same item instances.
            Add(srcList);
        }
        #endregion

        #region MITEBEX_XmlSerializableDeserializable implementation

        /// <summary>
        /// Serializes an object into an XmlNode
        /// </summary>
        /// <param name="parentNode">The parent xml node of the node that will be created, containing the serialized data</param>
        public override void SerializeIntoXmlNode(XmlNode parentNode)
        {
            // Serialize in case of upper level
            base.SerializeIntoXmlNode(parentNode);

            // Serialize list into the parent node using the item data container factory as its data element
            lock (internalList)
            {
                // The lock is only taken here; Add, Remove, Insert and the indexer do not lock, so
                // it guards against other serializations but not against concurrent edits.
                foreach (var tp in internalList)
                {
                    // Items are written in list order, and LoadChildNodes reads them back in
                    // document order, so a save and reload keeps the order.
                    SerializeItem(parentNode, tp);
                }
            }
        }

        /// <summary>
        /// Serializes a list item into an XML node
        /// </summary>
        /// <param name="parentNode">The parent XML node that will contains the serialized data</param>
        /// <param name="tp">The item to be serialized. This refers to the internal list content</param>
        protected virtual void SerializeItem(XmlNode parentNode, T tp)
        {
            SerializationProcessor.SerializeIntoXmlNode(parentNode, tp, GetInnerElementTagName(), MITEBEX_TypeSerializationMode.DontSerialize);
        }

        /// <summary>
        /// Initializes an object from given XmlNode
        /// </summary>
        /// <param name="nodo">The source XmlNode</param>
        /// <exception cref="MITEBEX_ArgumentNullException">If <paramref name="nodo"/> is null</exception>
        public override void FromXmlNode(XmlNode nodo)
        {
            // Erase current list
            Clear();

            // Clear runs before the null check, so a null node still empties the list and fires
            // Cleared and Changed before the exception is thrown.
            if (nodo == null)
                throw new MITEBEX_ArgumentNullException(608, "nodo", "Unable to deserialize because the given xml node is null");

            // Deserialize
            LoadChildNodes(nodo, GetInnerElementTagName());
        }

        /// <summary>
        /// Initializes an object from a given XmlNode
        /// </summary>
        /// <param name="nodo">The xml node from which deserialize</param>
        /// <param name="innerElementTagName">The tag name of the xml element that must be deserialized as item. Null or empty string matches everything.</param>
        /// <exception cref="MITEBEX_ArgumentNullException">If <paramref name="nodo"/> is null</exception>
        public virtual void LoadChildNodes(XmlNode nodo, string innerElementTagName)
        {
            // Unlike FromXmlNode, this method does not clear first, so calling it directly appends
            // to the existing items.
            if (nodo == null)
                throw new MITEBEX_ArgumentNullException(233578346, "nodo", "Unable to deserialize because the given xml node is null");

            // Deserialize
            // Iterates child nodes 
            foreach (object o in nodo.ChildNodes)
            {
                // ChildNodes also contains text, comment and whitespace nodes; with an empty tag
                // name all of them reach GetNewItemInstance.
                XmlNode n = (XmlNode)o;

                // Deserializes only the nodes matching the inner element tag name, or all of them if no tag name is given
                if (!MITEBEX_Utils.HasReadableContent(innerElementTagName) || n.Name == innerElementTagName)
                {
                    // Gets a new instance of an item to deserialize given the node we are about to deserialize
                    var item = GetNewItemInstance(n);

                    // Deserializes the item
                    item = ((MITEBEX_IXmlDeserializer)SerializationProcessor).FromXmlNode<T>(n, item);

                    // Checks if item is null
                    if (Equals(item, null) && !AllowNullItems())
                    {
                        // Nulls and duplicates are skipped with a warning here, while Add would
                        // throw for them; this keeps one bad node from aborting the whole load.
                        _log.Warn("Skipping null item");
                        continue;
                    }

                    // Skips if it is not allowed to add duplicated items and the item already exists
                    if (Contains(item) && !AllowDuplicatedItems())
                    {
                        // Contains is virtual, so what counts as a duplicate follows any override.
                        _log.Warn("Skipping duplicated item" + item);
                        continue;
                    }

                    // Add item
                    Add(item);
                }
            }
        }

        #endregion

        #region IXmlSerializableDeserializableTemplateList implementation

        /// <summary>
        /// Prevents/allows the insertion of/for duplicated items
        /// </summary>
        /// <returns><c>True</c> if duplicated items are allowed, <c>false</c> otherwise</returns>
        public abstract bool AllowDuplicatedItems();

        /// <summary>
        /// Prevents/allows the insertion of/for null items
        /// </summary>
        /// <returns><c>True</c> if null items are allowed, <c>false</c> otherwise</returns>
        public abstract bool AllowNullItems();

        /// <summary>
        /// Determines whether the list must run a validity test over the items that inherit from the <see cref="MITEBEX_IValid"/> interface
        /// </summary>
        /// <returns></returns>
        public abstract bool CheckItemsValidityByReflectionInspection();

        /// <summary>
        /// Determines the name of the xml element within the containing node that
        /// identifies the xml node that is to be deserialized as item
        /// This is necessary because the current node defines a container only for the specified data content factory item nodes
        /// </summary>
        /// <returns></returns>
        public abstract string GetInnerElementTagName();
        #endregion

        #region IList implementation

        /// <summary>
        /// Returns the index of the item. <c>-1</c> if the specified item is not present on the list.
        /// </summary>
        /// <param name="item">The item</param>
        /// <returns>The index of the item. <c>-1</c> if not found.</returns>
        public int IndexOf(T item)
        {
            // Uses the default equality comparer of T, so the match depends on T's Equals.
            return internalList.IndexOf(item);
        }

        /// <summary>
        /// Insert an item at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index where the item will be inserted.</param>
        /// <param name="item">The item to insert.</param>
        /// <exception cref="MITEBEX_ArgumentNullException">If item is supposed to be non null but is null</exception>
        /// <exception cref="MITEBEX_ArgumentException">If item is already in the list but it is supposed not to be duplicated</exception>
        public void Insert(int index, T item)
        {
            // Checks the item value
            CheckItemValue(item);

            // Inserts
            internalList.Insert(index, item);
            // The event fires after the item is stored, so handlers already see the new item in
            // the list.
            OnInsert(item);
        }

        /// <summary>
        /// Removes the item at the specified index from the internal list.
        /// </summary>
        /// <param name="index">The zero-based index of the item to remove.</param>
        public void RemoveAt(int index)
        {
            // The item is read first so it can be passed to the Removed event after it leaves the
            // list; an index out of range throws before anything changes.
            var item = internalList[index];
            internalList.RemoveAt(index);
            OnRemove(item);
        }

        /// <summary>
        /// Gets or sets the item at the specified index. If no exception is thrown, the item is set.
        /// </summary>
        /// <param name="index">The zero-based index of the item to get or set.</param>
        /// <exception cref="MITEBEX_ArgumentNullException">If the new value item is supposed to be non null but is null</exception>
        /// <exception cref="MITEBEX_ArgumentException">If the new item is supposed to be not duplicated, but already exists</exception>

        #region Item management

        public T this[int index]
        {
            // Reading does not go through the item checks or raise any event.
            get
            {
                return internalList[index];
            }
            // CheckItemValue runs against the list before the old value is replaced, so with
            // duplicates disallowed, assigning an item to its own slot throws because Contains
            // finds it.
            set
            {
                // Checks the new item value
                CheckItemValue(value);

                // Notifies the pre assign
                OnPreAssign(index);

                // Assigns
                internalList[index] = value;

                // Notifies the post assign
                OnPostAssign(index);
            }
        }

        #endregion

        #region Items management

        /// <summary>
        /// Adds an item to the internal list.
        /// </summary>
        /// <param name="item">The item to add</param>
        /// <exception cref="MITEBEX_ArgumentNullException">If the item to add is supposed to be non null but is null</exception>
        /// <exception cref="MITEBEX_ArgumentException">If the item to add is supposed to be not duplicated, but already exists</exception>
        public virtual void Add(T item)
        {
            // Checks the item value
            CheckItemValue(item);

            // Adds to internal list
            internalList.Add(item);
            // Every add path runs through this method, so overriding it also changes the
            // constructors, the bulk Add overloads and deserialization.
            OnAdd(item);
        }

        /// <summary>
        /// Removes all items from the list.
        /// </summary>
        public void Clear()
        {
            // Clear raises Cleared and Changed but no Removed event for each item.
            internalList.Clear();
            OnClear();
        }

        /// <summary>
        /// Determines whether the list contains a specific value.
        /// </summary>
        /// <param name="item">The item to find the corresponding of</param>
        /// <returns><c>True</c> if item is found, <c>false</c> otherwise.</returns>
        public virtual bool Contains(T item)
        {
            // Used by CheckItemValue and LoadChildNodes for duplicate detection, so an override
            // changes what is rejected.
            return internalList.Contains(item);
        }

        /// <summary>
        /// Copies the items of the internal list into the array.
        /// </summary>
        /// <param name="array">The destination array that will contain the copied items</param>
        /// <param name="arrayIndex">The index in the destination array where the copied items start.</param>
        public void CopyTo(T[] array, int arrayIndex)
        {
            // List<T>.CopyTo throws if the array is too small from arrayIndex onward.
            internalList.CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// Gets the number of items contained in the list
        /// </summary>
        public int Count
        {
            get { return internalList.Count; }
        }

        /// <summary>
        /// Gets a value indicating whether the list is read-only.
        /// </summary>
        public bool IsReadOnly
        {
            // A List<T> is never read-only, so this always returns false.
            get { return ((ICollection<T>)internalList).IsReadOnly; }
        }

        /// <summary>
        /// Removes the first occurrence of a specific item from the internal list.
        /// </summary>
        /// <param name="item">The item to remove</param>
        /// <returns>True if item is successfully removed, false otherwise.</returns>
        public virtual bool Remove(T item)
        {
            // OnRemove fires even when the item was not found and r is false, so Removed and
            // Changed can report an item that was never in the list.
            bool r = internalList.Remove(item);
            OnRemove(item);
            return r;
        }

        /// <summary>
        /// Returns an enumerator that iterates through the collection.
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.Collections.Generic.IEnumerator`1" /> that can be used to iterate through the collection.
        /// </returns>
        /// <filterpriority>1</filterpriority>
        public IEnumerator<T> GetEnumerator()
        {
            // This is List<T>'s enumerator, so changing the list during a foreach over it throws
            // InvalidOperationException.
            return internalList.GetEnumerator();
        }

        /// <summary>
        /// Returns an enumerator that iterates through a collection.
        /// </summary>
        /// <returns>
        /// An <see cref="T:System.Collections.IEnumerator" /> object that can be used to iterate through the collection.
        /// </returns>
        /// <filterpriority>2</filterpriority>
        IEnumerator IEnumerable.GetEnumerator()
        {
            // Non-generic path for COM and IEnumerable callers; it uses the same underlying
            // enumerator.
            return ((IEnumerable)internalList).GetEnumerator();
        }

        #endregion
        #endregion

        #region MITEBEX_Initialize implementation

        /// <summary>
        /// Initializes this instance from another instance of the <see cref="MITEBEX_IXmlWeakTypedSerializableDeserializableList{T}"/>  interface
        /// </summary>
        /// <param name="value">The property bag from which initialize</param>
        /// <param name="identity">The identity profile of the user who tries to perform this operation</param>
        /// <exception cref="MITEBEX_ArgumentNullException">If the specified value is null</exception>
        public void Initialize(MITEBEX_IXmlWeakTypedSerializableDeserializableList<T> value, MITEBEX_IIdentityProfile identity)
        {
            // The null check comes before Clear, so a null argument leaves the current contents
            // untouched.
            if (value == null)
                throw new MITEBEX_ArgumentNullException(572, "value", "Cannot initialize from a null property bag");

            // Clearing first means Initialize replaces the contents instead of merging; if the
            // source is this same list, it ends up empty.
            Clear();
            Add(value);
        }
        #endregion

        #region MITEBEX_IFindAsArrayBySearchString implementation

        /// <summary>
        /// Finds all objects whose string representation contains the <paramref name="searchString"/>
        /// </summary>
        /// <param name="searchString">The string that must be contained within the objects</param>
        /// <param name="identity">The identity profile of the user who tries to perform this operation</param>
        /// <returns>The array of matching T, empty if nothing is found</returns>
        public virtual T[] FindAsArrayBySearchString(string searchString, MITEBEX_IIdentityProfile identity)
        {
            // Matching uses string.Contains, which is ordinal and case-sensitive; a null
            // searchString makes it throw ArgumentNullException.
            var res = new List<T>();

            foreach (var o in this)
            {
                // default(T) entries are skipped, so a zero value in a value-typed list is never
                // matched.
                if (!Equals(o, default(T)))
                {
                    // Uses string representation
                    string s = o.ToString();
                    // For example, with searchString "ab", items whose ToString values are "cab"
                    // and "AB" give only the first one.
                    if (s.Contains(searchString))
                        res.Add(o);
                }
            }

            // Returns an empty array, not null, when nothing matches.
            return res.ToArray();
        }

        #endregion

        #region Additional computing methods

        /// <summary>
        /// Converts the list to an array of T
        /// </summary>
        /// <returns>The list of elements in array form</returns>
        public T[] ToArray()
        {
            // Count and the indexer are read on every pass, so a concurrent change in size can
            // throw partway through.
            var ret = new T[Count];
            for (int i = 0; i < Count; i++)
            {
                ret[i] = this[i];
            }
            return ret;
        }

        /// <summary>
        /// Converts the list to an array of string
        /// </summary>
        /// <returns>The list of elements in array form</returns>
        public string[] ToStringArray()
        {
            var ret = new string[Count];
            for (int i = 0; i < Count; i++)
            {
                // SafeCastToString is used instead of ToString, so null items do not cause a null
                // dereference here.
                ret[i] = this[i].SafeCastToString();
            }
            return ret;
        }

        /// <summary>
        /// COnverts the list to a system array of T contents
        /// </summary>
        /// <returns></returns>
        public List<T> ToList()
        {
            // Returns a new list, so callers can change it without touching the internal list or
            // raising events.
            var res = new List<T>();
            foreach (var t in this)
            {
                res.Add(t);
            }
            return res;
        }
        #endregion

        #region "solvers" operations

        #region Adding custom datasets methods

        /// <summary>
        /// Adds the specified array to the current list
        /// </summary>
        /// <param name="array">The array from which copy objects into the list. Nulls are ignored</param>
        /// <exception cref="MITEBEX_ArgumentNullException">If array is null</exception>
        public void Add(T[] array)
        {
            // Nothing is added when the array is null; the exception is thrown before the loop
            // starts.
            if (array == null)
                throw new MITEBEX_ArgumentNullException(609, "array", "Cannot initialize the " + typeof(T).Name + " list with a null reference array");

            // Items before a duplicate that throws in CheckItemValue stay added, so a failed bulk
            // add can leave the list partly filled.
            foreach (var t in array)
            {
                // Adds without null objects because cloning with null objects is not accepted
                if (!Equals(t, default(T)))
                    Add(t);
            }
        }

        /// <summary>
        /// Adds the specified list to the current list
        /// </summary>
        /// <param name="list">The list from which copy objects into the list</param>
        /// <exception cref="MITEBEX_ArgumentNullException">If list is null</exception>
        public void Add(List<T> list)
        {
            // Same contract as the array overload: null list throws, default(T) entries are
            // skipped.
            if (list == null)
                throw new MITEBEX_ArgumentNullException(610, "list", "Cannot initialize the " + typeof(T).Name + " list with a null reference list");

            foreach (var t in list)
            {
                // Adds without null objects because cloning with null objects is not accepted
                if (!Equals(t, default(T)))
                    Add(t);
            }
        }

        /// <summary>
        /// Adds the specified source list to the current list
        /// </summary>
        /// <param name="srcList">The source list</param>
        /// <exception cref="MITEBEX_ArgumentNullException">If srcList is null</exception>
        public void Add(MITEBEX_IXmlWeakTypedSerializableDeserializableList<T> srcList)
        {
            // Passing this same list makes the loop add to the collection it is enumerating, so
            // the enumerator throws.
            if (srcList == null)
                throw new MITEBEX_ArgumentNullException(611, "srcList", "Cannot initialize the " + typeof(T).Name + " list with a null reference list");


            // Nulls are skipped before CheckItemValue runs, so even a list that allows null items
            // never copies them through here.
            foreach (var t in srcList)
            {
                // Adds without null objects because cloning with null objects is not accepted
                if (!Equals(t, default(T)))
                    Add(t);
            }
        }


        /// <summary>
        /// For example, three string items give "Serializable template list of 3 System.String
        /// elements".
        /// </summary>
        public override string ToString()
        {
            return String.Format("Serializable template list of {0} {1} elements", internalList.Count, typeof(T).FullName);
        }
        #endregion

        #region Moving methods

        /// <summary>
        /// In the list move the element found at @a index of @a step  position
        /// </summary>
        /// <param name="index">Element index on the list [0 based indexing]</param>
        /// <param name="step">Tha amount of desired element position moving. Choose a positive integer to 
        /// move towards the last position on the list, a negative one to move towards the first position on the list </param>
        /// <returns>The index of the item after the move. If no move was performed, -1</returns>
        public int MoveByStep(int index, int step)
        {
            // An empty list or an index outside the list returns -1 without moving anything or
            // throwing.
            if (Count <= 0) return -1;
            if (index < 0 || index > (Count - 1)) return -1;

            // Gets the object that must be moved
            T toBeMoved = this[index];

            // The target index is clamped to the list bounds; for example, with 5 items, index 3
            // and step 4 gives 7, clamped to 4.
            int newIndex = (index + step).SafeCastToInt32(0, Count - 1);

            // The item is removed by position, so with duplicates allowed only the copy at index
            // is moved.
            internalList.RemoveAt(index);
            // The move goes straight to internalList, so no Inserted, Removed or Changed event is
            // raised.
            internalList.Insert(newIndex, toBeMoved);

            // At either end of the list the result equals the input index; -1 only signals an
            // empty list or a bad index.
            return newIndex;
        }

        /// <summary>
        /// Moves up by one the item found at index @a index
        /// </summary>
        /// <param name="index">Element index on the list [0 based indexing]</param>
        /// <returns>The index of the item after the move. If no move was performed, -1</returns>
        public int MoveUp(int index)
        {
            // At index 0 the clamp keeps the item in place and returns 0.
            return MoveByStep(index, -1);
        }

        /// <summary>
        /// Moves down by one the item found at index @a index
        /// </summary>
        /// <param name="index">Element index on the list [0 based indexing]</param>
        /// <returns>The index of the item after the move. If no move was performed, -1</returns>
        public int MoveDown(int index)
        {
            // At the last index the clamp keeps the item in place and returns that same index.
            return MoveByStep(index, 1);

        }
        #endregion

        #region Events

        /// <summary>
        /// Occurs when an item has been inserted
        /// </summary>
        public event EventHandler<MITEBEX_EventArgs<T>> Inserted;

        /// <summary>
        /// Occurs when an item has been added
        /// </summary>
        public event EventHandler<MITEBEX_EventArgs<T>> Added;

        /// <summary>
        /// Occurs when an item has been added or inserted
        /// </summary>
        public event EventHandler<MITEBEX_EventArgs<T>> AddedOrInserted;

        /// <summary>
        /// Occurs when an item has been removed
        /// </summary>
        public event EventHandler<MITEBEX_EventArgs<T>> Removed;

        /// <summary>
        /// Occurs when the list has been cleared
        /// </summary>
        public event EventHandler<MITEBEX_EventArgs<T>> Cleared;

        /// <summary>
        /// Occurs when the list has changed
        /// </summary>
        public event EventHandler<MITEBEX_EventArgs<T>> Changed;

        /// <summary>
        /// Occurs before an item assignement
        /// </summary>
        public event EventHandler<MITEBEX_EventArgs<int>> PreAssign;

        /// <summary>
        /// Occurs after an item assignement
        /// </summary>
        public event EventHandler<MITEBEX_EventArgs<int>> PostAssign;
        #endregion

        #region numeric operations from single items to the whole list
        /// <summary>
        /// Gets the hash code representing the current list composed from
        /// the hash code of the base object summed to the hash code of each
        /// object contained within the list
        /// </summary>
        public override int GetHashCode()
        {
            // The sum can wrap past int.MaxValue; in the default unchecked context this overflows
            // silently instead of throwing.
            int hashCode = base.GetHashCode();

            // A null item throws NullReferenceException here, so lists that allow nulls cannot be
            // hashed.
            foreach (var t in this)
            {
                // Since the hash depends on the contents, it changes whenever items change, so the
                // list should not be used as a key while it is being edited.
                hashCode += t.GetHashCode();
            }

            return hashCode;
        }

        /// <summary>
        /// Reverses the items order of the whole list
        /// </summary>
        public void Reverse()
        {
            // The order is reversed in place without raising Changed.
            internalList.Reverse();
        }

        /// <summary>
        /// Reverses the order of a range of elements in the list.
        /// The items contained with the range are reversed.
        /// </summary>
        /// <param name="index">The zero-based starting index of the range to reverse.</param>
        /// <param name="count">The number of consecutive items to reverse.</param>
        public void Reverse(int index, int count)
        {
            // List<T>.Reverse throws if index and count do not describe a range inside the list.
            internalList.Reverse(index, count);
        }

        /// <summary>
        /// Gets all objects of type T contained within the list as a DataSet
        /// </summary>
        /// <returns></returns>
        public DataSet GetAllDataSet()
        {
            // The whole internal list is passed as is, including any null items.
            MITEBEX_DataAdapter da = new MITEBEX_DataAdapter();
            return da.GetDataSet<T>(internalList);
        }

        #endregion

        #region Internal machinery

        /// <summary>
        /// Checks the specified item
        /// </summary>
        /// <param name="item">The item to check</param>
        /// <exception cref="MITEBEX_ArgumentNullException">If the value is not allowed to be null but it is</exception>
        /// <exception cref="MITEBEX_ArgumentException">If the specified item is not allowed to be duplicated, but it already exists</exception>
        protected virtual void CheckItemValue(T item)
        {
            // Checks nullities
            if (!AllowNullItems())
            {
                // The default(T) comparison treats zero as null for value types, so zero values
                // are rejected whenever nulls are not allowed.
                if (Equals(item, default(T)))
                {
                    throw new MITEBEX_ArgumentNullException(612, "item", "Cannot use a null item in " + GetType().Name);
                }
            }

            // Checks duplicates
            if (!AllowDuplicatedItems())
            {
                // This rule runs before the item is added, so an item already at its target slot
                // also counts as a duplicate.
                if (Contains(item))
                {
                    throw new MITEBEX_ArgumentException(613, "Duplicated items (" + item + ") are not allowed in " + GetType().Name);
                }
            }

            // Checks validity
            if (CheckItemsValidityByReflectionInspection())
            {
                // Only items of a type derived from MITEBEX_IValid are checked; other items pass,
                // and a null item here would fail when it is read.
                if (item.IsInstanceDerivedFromType(typeof(MITEBEX_IValid)))
                {
                    // Validity is read once when the item enters the list; later changes to
                    // IsValid are not rechecked unless CheckAllItems is called.
                    if (!((MITEBEX_IValid)item).IsValid)
                    {
                        throw new MITEBEX_ArgumentException(614, "Validity check failed in " + GetType().Name + ". This list implementation requires that all the items that implements the MITEBEX_IValid interface are checked against their IsValid property, and the current object returned false");
                    }
                }
            }
        }

        /// <summary>
        /// Checks the whole list
        /// </summary>
        protected void CheckAllItems()
        {
            // Runs the per-item rules on items that are already in the list; each item is taken
            // out of the list while it is checked, so the duplicate check only finds other equal
            // items.
            for (int i = 0; i < internalList.Count; i++)
            {
                var t = internalList[i];
                internalList.RemoveAt(i);
                try
                {
                    // Checks the item value
                    CheckItemValue(t);
                }
                finally
                {
                    internalList.Insert(i, t);
                }
            }
        }

        /// <summary>
        /// Notifies the <see cref="Added"/>, <see cref="AddedOrInserted"/> and <see cref="Changed"/> events
        /// </summary>
        /// <param name="item"></param>
        protected virtual void OnAdd(T item)
        {
            // Handlers run one at a time on the calling thread; an exception in a handler comes
            // back out of Add after the item is already stored.
            if (Added != null)
            {
                Added(this, new MITEBEX_EventArgs<T>(item));
            }
            if (AddedOrInserted != null)
            {
                AddedOrInserted(this, new MITEBEX_EventArgs<T>(item));
            }

            // Changed always fires last, after the specific events.
            OnChange();
        }

        /// <summary>
        /// Notifies the <see cref="Inserted"/>, <see cref="AddedOrInserted"/> and <see cref="Changed"/> events
        /// </summary>
        /// <param name="item"></param>
        protected virtual void OnInsert(T item)
        {
            // Insert raises AddedOrInserted but not Added, so a subscriber to Added alone will
            // miss inserts.
            if (Inserted != null)
            {
                Inserted(this, new MITEBEX_EventArgs<T>(item));
            }
            if (AddedOrInserted != null)
            {
                AddedOrInserted(this, new MITEBEX_EventArgs<T>(item));
            }

            OnChange();
        }

        /// <summary>
        /// Notifies the <see cref="Removed"/> and <see cref="Changed"/> events
        /// </summary>
        /// <param name="item"></param>
        protected virtual void OnRemove(T item)
        {
            // This also fires for items that Remove did not find.
            if (Removed != null)
            {
                Removed(this, new MITEBEX_EventArgs<T>(item));
            }

            OnChange();
        }

        /// <summary>
        /// Notifies the <see cref="Cleared"/> and <see cref="Changed"/> events
        /// </summary>
        protected virtual void OnClear()
        {
            if (Cleared != null)
            {
                // The Cleared event uses the no-argument constructor of the event args, so no item
                // is given.
                Cleared(this, new MITEBEX_EventArgs<T>());
            }

            OnChange();
        }

        /// <summary>
        /// Notifies the <see cref="Changed"/> event
        /// </summary>
        protected virtual void OnChange()
        {
            if (Changed != null)
            {
                // Changed does not say what kind of change happened; subscribers must check the
                // list themselves.
                Changed(this, new MITEBEX_EventArgs<T>());
            }
        }

        /// <summary>
        /// Notifies the <see cref="PreAssign"/> event
        /// </summary>
        /// <param name="index">The index of the object within the list</param>
        protected virtual void OnPreAssign(int index)
        {
            // This fires before the slot is overwritten, so handlers can still read the old value
            // at index.
            if (PreAssign != null)
            {
                PreAssign(this, new MITEBEX_EventArgs<int>(index));
            }
        }

        /// <summary>
        /// Notifies the <see cref="PostAssign"/> event
        /// </summary>
        /// <param name="index">The index of the object within the list</param>
        protected virtual void OnPostAssign(int index)
        {
            // This fires after the new value is stored; a handler that throws leaves the new value
            // in place.
            if (PostAssign != null)
            {
                PostAssign(this, new MITEBEX_EventArgs<int>(index));
            }
        }
        #endregion

        #endregion
    }
}
