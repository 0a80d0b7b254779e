using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;


namespace FenreTix.Classes.MetaData
{
    /// <summary>
    ///  LRU cache is a Hashtable (or Dictionary) with a doubly-linked-list, where the items are linked one after another according to how often they are used.<br />
    /// The lookup complexity of Hashtable (or Dictionary) is O(1) and the advantage of doubly-linked-list is that, each item can maintain its own position within the linked-list,
    /// and be promoted to the top of doubly-linked-list in O(1) time by changing 4 links: Previous, Next in that node, Previous.Next and Next.Previous. <br />
    /// Where heads stands for the top of doubly-linked-list and tail stands for the bottom.<br />
    /// If new item is added, we simply add it to the head of doubly-linked-list: Previous is initially set to null in all cases, Next is set to the previous dl-linked-list head, heads is set to this node. If item was already in the Hashtable, its position in doubly-linked-list needs to be changed without figuring out its position in the list by moving the item to the top of doubly-linked-list.<br />
    /// Finally the item could be inserted into the Hashtable (or Dictionary) if it wasn't already there.<br />
    /// If the list is already full, we need to remove the least used margin: simply set tail = tail.Previous to get the item least frequently used recently, and change its pointer accordingly. Don't forget to delete the corresponding element in Hashtable (or Dictionary)!
    /// </summary>
    [ComVisible(true)]
    public class MITEBEX_Cache<TKey,TValue>
    {
        #region private constants

        /// <summary>
        /// Used as the dictionary's starting capacity only, not as a size limit.
        /// </summary>
        private const int _defaultInitialCapacity = 1024;
        /// <summary>
        /// With the default maximum the cache effectively never evicts.
        /// </summary>
        private const int _defaultMaxSize = Int32.MaxValue;

        #endregion private constants

        #region private fields

        private int _count;
        private int _maxSize;
        private MITEBEX_CacheNode<TKey,TValue> _head;
        private MITEBEX_CacheNode<TKey, TValue> _tail;
        private IDictionary<TKey, MITEBEX_CacheNode<TKey, TValue> > _hashtable;

        #endregion private fields

        #region public properties

        /// <summary>
        /// Must be at least 1, so an eviction in Add always has a tail to remove.
        /// </summary>
        public int MaxSize
        {
            get { return _maxSize; }
            set 
            {
                if (value < 1)
                    throw new ArgumentOutOfRangeException("value", "MaxSize must be at least 1");
                _maxSize = value;
            }
        }

        /// <summary>
        /// Gets the number of items in the object.
        /// </summary>
        public int Count
        {
            get
            {
                return _count;
            }
        }

        /// <summary>
        /// Both accessors throw KeyNotFoundException for an unknown key and mark the key as most
        /// recently used.
        /// </summary>
        public TValue this[TKey key]
        {
            get {
                MITEBEX_CacheNode<TKey,TValue> nodeToReturn = _hashtable[key];
                PromoteOrInsertNode(nodeToReturn);
                return nodeToReturn.Value;
            }
            set
            {
                MITEBEX_CacheNode<TKey, TValue> nodeToReturn = _hashtable[key];
                PromoteOrInsertNode(nodeToReturn);
                nodeToReturn.Value = value;
            }
        }

        public bool IsFull
        {
            // Lowering MaxSize below Count makes this false forever, so Add stops evicting.
            get { return _count == _maxSize; }
        }

        #endregion public properties

        #region ctor

        /// <summary>
        /// Constructs a default size LRU Cache.
        /// </summary>
        public MITEBEX_Cache() : this(_defaultMaxSize, _defaultInitialCapacity)
        {}


        /// <summary>
        /// Constructs a LRU Cache with given size.
        /// </summary>
        /// <param name="maxSize"></param>
        public MITEBEX_Cache(int maxSize) : this(maxSize, _defaultInitialCapacity)
        { }

        /// <summary>
        /// Constructs a LRU Cache with given <paramref name="maxSize">size</paramref> and <paramref name="initialCapacity"/> size.
        /// If no initial capacity is specified, the large default initial capacity will be used (_defaultInitialCapacity).
        /// </summary>
        /// <param name="maxSize"></param>
        /// <param name="initialCapacity"></param>
        public MITEBEX_Cache(int maxSize, int initialCapacity)
        {
            MaxSize = maxSize;
            _hashtable = new Dictionary<TKey, MITEBEX_CacheNode<TKey,TValue>>(initialCapacity);
        }
        #endregion ctor

        #region dictionary members


        /// <summary>
        /// Evicts the tail before inserting so Count never passes MaxSize. Adding an existing key
        /// throws from the dictionary after the eviction already happened.
        /// </summary>
        public void Add(TKey key, TValue value)
        {

            if (IsFull) // Cache is full, removing the least frequently used item
            {
                _hashtable.Remove(_tail.Key);
                // Walking the tail back by one drops the least recently used node; with a single
                // item head becomes null too.
                _tail = _tail.Previous;
                if (_tail != null)
                    _tail.Next = null;
                else
                    _head = null;
                
                _count--;
            }

            MITEBEX_CacheNode<TKey, TValue> nodeToInsert = new MITEBEX_CacheNode<TKey, TValue>(key, value);

            // inserting item in front of dl-linked-list
            PromoteOrInsertNode(nodeToInsert);
            
            // adding item to the Hashtable (Dictionary)
            _hashtable.Add(key, nodeToInsert);

            _count++;
        }


        public bool TryGetValue(TKey key, out TValue value)
        {
            MITEBEX_CacheNode<TKey, TValue> nodeInTable;
            if (_hashtable.TryGetValue(key, out nodeInTable))
            {
                PromoteOrInsertNode(nodeInTable);

                value = nodeInTable.Value;
                return true;                
            }
            value = default(TValue);
            return false;
        }

        /// <summary>
        /// Does not change recency, unlike the indexer and TryGetValue.
        /// </summary>
        public bool ContainsKey(TKey key)
        {
            return _hashtable.ContainsKey(key);
        }

        #endregion dictionary members

        #region methods

        public void Clear()
        {
            if (_hashtable == null)
            {
                _hashtable = new Dictionary<TKey, MITEBEX_CacheNode<TKey, TValue>>();
            }
            else
            {
                _hashtable.Clear();
            }

            _head = null;
            _tail = null;
            _count = 0;
        }

        /// <summary>
        /// Moves a node to the head, or links a new node as head; an empty list takes it as both
        /// head and tail.
        /// </summary>
        private void PromoteOrInsertNode(MITEBEX_CacheNode<TKey,TValue> node)
        {
            if (_head == null)
                _head = _tail = node;
            else if (node != _head)
            {
                // unlinking the node from its existing position
                if (node.Previous != null)
                    node.Previous.Next = node.Next;
                if (node.Next != null)
                    node.Next.Previous = node.Previous;
                // The tail moves to its predecessor before the node's own links are reset.
                if (node == _tail)
                    _tail = node.Previous;

                node.Previous = null;
                node.Next = _head;
                _head.Previous = node;
                _head = node;
            }           
          }
        #endregion methods

    }


    /// <summary>
    /// A node of the doubly-linked-list used by the LRU cache.
    /// </summary>
    class MITEBEX_CacheNode<K,V>
    {
        #region private fields

        private MITEBEX_CacheNode<K, V> _next;
        private MITEBEX_CacheNode<K, V> _prevoius;
        private K _key;
        private V _value;

        #endregion private fields

        #region public properties

        public MITEBEX_CacheNode<K, V> Next
        {
            get { return _next; }
            set { _next = value; }
        }

        public MITEBEX_CacheNode<K, V> Previous
        {
            get { return _prevoius; }
            set { _prevoius = value; }
        }

        public K Key
        {
            get { return _key;}
            set { _key = value; }
        }

        public V Value
        {
            get
            {
                return _value;
            }
            set { _value = value; }
        }
        #endregion public properties

        #region ctor

        public MITEBEX_CacheNode(K key, V value)
        {
            _key = key;
            _value = value;
        }

        #endregion ctor
    }
}
