/*
 * Holds a factory's objects in a key-sorted cache and keeps a list of supported types; both are
 * exposed for subclasses and callers to fill. It returns cached values in key order, either all of
 * them or those matching a predicate.
 */
using System;
using System.Collections.Generic;
using Due.Data;
using Due.Events;
using log4net;
using Due.Sys.Diagnosys;

namespace Due.Sys
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public abstract class Due_GenericAbstractFactory<K, T> : Due_BaseManager where T : class
    {
        private SortedDictionary<K, T> _instancesCache = new SortedDictionary<K, T>();
        private bool _usesCache = true;
        private List<Type> _supportedTypes = new List<Type>();



        public Due_GenericAbstractFactory()
        {

        }

        /// <summary>
        /// It tells me if the Factory must be optimized in performance, reusing objects
        /// </summary>
        public bool UsesCache
        {
            get
            {
                return _usesCache;
            }
            set
            {
                _usesCache = value;
            }
        }

        public List<Type> SupportedTypes
        {
            get
            {
                return _supportedTypes;
            }
        }
        
        public SortedDictionary<K, T> InstancesCache
        {
            get
            {
                return _instancesCache;
            }
            // Replaces the whole dictionary, so earlier cached entries are dropped rather than
            // merged.
            set
            {
                _instancesCache = value;
            }
        }

        /// <summary>
        /// Copies the values into a new list, so changing the returned list leaves the cache
        /// untouched.
        /// </summary>
        public List<T> GetValues()
        {
            List<T> ret = new List<T>();

            foreach (KeyValuePair<K, T> item in this.InstancesCache)
            {
                ret.Add(item.Value);
            }

            return ret;     
        }
        
        /// <summary>
        /// The predicate sees each key with its value, in key order. Matching values keep that
        /// order, and no match gives an empty list.
        /// </summary>
        public List<T> GetValues(Predicate<KeyValuePair<K, T>> predicate)
        {
            List<T> ret = new List<T>();
            
            foreach (KeyValuePair<K, T> item in this.InstancesCache)
            {
                if (predicate(item))
                {
                    ret.Add(item.Value);
                }
            }

            return ret;
        }
    }
}
