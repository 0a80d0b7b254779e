using System;
using System.Linq;
using System.Runtime.InteropServices;
using Due.Utils;

namespace Due.Sys
{
    /// <summary>
    /// Defines a base class that implements a simple static factory. Class can be instantiated
    /// when/if needed and cached for multiple delivery
    /// </summary>
    /// <typeparam name="T"></typeparam>
    [ComVisible(true)]
    public abstract class Due_SimpleFactory<T> : Due_AbstractFactory<T> where T : class
    {
        /// <summary>
        /// Delegate method for outgoing a newly created template entry
        /// </summary>
        /// <param name="itemInstance"></param>
        public delegate void Due_ItemInitializationHandler(T itemInstance);

        /// <summary>
        /// Expose/Get an event used to serve any activity fetch pending for last 
        /// created instance
        /// </summary>
        public Due_ItemInitializationHandler InstanceAllocated;

        /// <summary>
        /// Creates a new instance
        /// </summary>
        public Due_SimpleFactory() : base() { }

        /// <summary>
        /// Acquire an instance from assemblies gived a key
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public T GetItemInstanceByKey(string key)
        {
            // Uses the factory's current UsesCache setting.
            return GetItemInstanceByKey(key, UsesCache);
        }

        /// <summary>
        /// /Gets an instance templated identified by its key
        /// </summary>
        /// <param name="key"></param>
        /// <param name="usesCache"></param>
        /// <returns></returns>
        public T GetItemInstanceByKey(string key, bool usesCache)
        {
            // Keys are type full names, compared by exact string equality.
            if (!key.HasContent()) { throw new ArgumentException(string.Format("Cannot get a '{0}' given a null or empty key", typeof(T).FullName), "key"); }

            // A cached instance is returned without raising InstanceAllocated again.
            if (usesCache && InstancesCache.ContainsKey(key)) { return InstancesCache[key]; }

            foreach (var type in SupportedTypes)
            {
                if (type.FullName == key)
                {
                    // Only types with a public parameterless constructor can be built.
                    var typeCtor = type.GetConstructor(new Type[0]);
                    if (typeCtor == null) { throw new InvalidOperationException(string.Format("Unable to load the '{0}' with key '{1}'. Suitable constructor not found", typeof(T).FullName, key)); }

                    var newInstance = (T)typeCtor.Invoke(new object[0]);

                    // The handler sees the instance before it is cached and returned.
                    OnNewInstanceCreated(newInstance);

                    if (usesCache) { InstancesCache[key] = newInstance; }

                    return newInstance;
                }
            }

            // An unknown key gives null, not an exception.
            return null;
        }

        /// <summary>
        /// Called when we allocate a new template instance
        /// </summary>
        /// <param name="template"></param>
        private void OnNewInstanceCreated(T template)
        {
            if (InstanceAllocated != null) { InstanceAllocated(template); }
        }

        /// <summary>
        /// Perform filling of internal instances cache
        /// </summary>
        /// <param name="clearBeforeFill"></param>
        public void FillCache(bool clearBeforeFill)
        {
            if (clearBeforeFill) { InstancesCache.Clear(); }

            // Turns caching on permanently, so later lookups by key reuse these instances.
            UsesCache = true;

            foreach (var type in SupportedTypes)
            {
                GetItemInstanceByKey(type.FullName);
            }
        }
    }
}
