using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using log4net;
using FenreTix.Classes.Codes;
using FenreTix.Classes.DataSource;
using FenreTix.Classes.DesignPatterns.Factory;
using FenreTix.Classes.DesignPatterns.Observer;
using FenreTix.Classes.Security;
using FenreTix.Classes.Utils;
using FenreTix.Classes.Reflection;

using System.Runtime.InteropServices;
using System.Timers;

using System.ComponentModel;

namespace FenreTix.Classes.DesignPatterns.Provider
{
    /// <summary>
    /// Extends the functionalities of MITEBEX_Factory by storing and dispatching
    /// already loaded items.
    /// Notice that the default generated and cached item may be oustide this provider.
    /// </summary>
    [ComVisible(true)]
    public class MITEBEX_Provider :
        MITEBEX_IProvider,
        MITEBEX_ISimpleProvider<MITEBEX_IItemHandler>,
        MITEBEX_IGenericAbstractFactory<MITEBEX_IItemHandler>,
        MITEBEX_IObserverNotificationGenerator
    {

        #region private declarations

        /// <summary>
        /// Log for this class.
        /// </summary> 
        private static readonly ILog _log =
           log4net.LogManager.GetLogger(typeof(MITEBEX_Provider));

        /// <summary>
        /// Allowed factories.
        /// </summary>
        private readonly IList<MITEBEX_IAbstractFactory> _factories =
            new List<MITEBEX_IAbstractFactory>();

        /// <summary>
        /// Cache containers.
        /// </summary>
        private readonly SortedList<MITEBEX_ICode, MITEBEX_IItemHandler> _cache =
            new SortedList<MITEBEX_ICode, MITEBEX_IItemHandler>();

        /// <summary>
        /// Sets the behaviour the a newly loaded item will follow by default.
        /// </summary>
        private MITEBEX_CacheBehaviour _defaultNewlyLoadedItemBehaviour;

        /// <summary>
        /// The default iten evaluator.
        /// </summary>
        private MITEBEX_IItemHandlerEvaluator _defaultItemEvaluator = new MITEBEX_ItemHandlerEvaluator();


        #endregion


        #region constructors and disposers

        /// <summary>
        /// Creates a provider without any factory.
        /// </summary>
        public MITEBEX_Provider()
        { }

        /// <summary>
        /// Clones constructor.
        /// </summary>
        /// <param name="f">Factory to clone.</param>
        public MITEBEX_Provider(MITEBEX_IAbstractFactory f)
        {
            // A null factory is rejected here so that every later loop over _factories can call
            // members without null checks.
            if (f == null)
                throw new MITEBEX_ArgumentNullException(912, "f", "Cannot add a null factory to this provider !");

            _factories.Add(f);          
        }

        /// <summary>
        /// Clones constructor.
        /// </summary>
        /// <param name="fs">Factories to clone.</param>
        public MITEBEX_Provider(IEnumerable<MITEBEX_IAbstractFactory> fs)
        {
            // Only the set itself is checked. Null entries inside it are added as they are.
            if (fs == null)
                throw new MITEBEX_ArgumentNullException(913, "fs", "Cannot add a null set if factories to this provider !");

            foreach (MITEBEX_IAbstractFactory r in fs)
                _factories.Add(r);
        }

        #endregion



        /// <summary>
        /// Returns the list of factories supported by this provider.
        /// </summary>
        /// <value>The factories.</value>
        public IList<MITEBEX_IAbstractFactory> Factories
        {
            // This is the live list, not a copy. Adding or removing a factory here changes key
            // lookup, supported types and searches at once.
            get { return _factories; }
        }

        #region default behaviours

        /// <summary>
        /// Returns the default behaviour for a newly loaded item.
        /// </summary>
        /// <value>The default newly loaded item behaviour.</value>
        public MITEBEX_CacheBehaviour DefaultNewlyLoadedItemBehaviour
        {
            get { return _defaultNewlyLoadedItemBehaviour; }
            set { _defaultNewlyLoadedItemBehaviour = value; }
        }


        /// <summary>
        /// Returns default rule to be set to handler upon creation.
        /// </summary>
        /// <value>The default life rule.</value>
        public MITEBEX_IItemHandlerEvaluator DefaultItemEvaluator
        {
            get { return _defaultItemEvaluator; }
            set { _defaultItemEvaluator = value; }
        }

        #endregion

        /// <summary>
        /// Checks item life rule transgressions and reset all if needed.
        /// Flushes all cached item memory values if needed.
        /// If an item is marked to be destroyed the handler is destroyed passed code.
        /// </summary>
        public void ExecuteRules(object stateInfo)
        {
            // Locking on this and then on _cache inside CleanUpCache fixes the lock order. Other
            // code taking both locks must take them in this same order.
            lock (this)
            {
                CleanUpCache();
            }
        }


        #region public interface

        /// <summary>
        /// Item loaded asynchronously.
        /// </summary>
        /// <param name="code">Requested code.</param>
        /// <param name="feedbackDelegate">The feed back delegate.</param>
        /// <param name="identity">Impersonation layer.</param>
        /// <returns>Wrapper item</returns>
        public MITEBEX_IItemHandler GetItemAsync(MITEBEX_ICode code, MITEBEX_ProviderGetItemAsyncFeedback feedbackDelegate, MITEBEX_IIdentityProfile identity)
        {
            // First step: if the item is ALREADY in cache, we don't need to return a "temporary" item. Just go ahead with the standard, cached item...          
            if (IsItemInCache(code))
            {
                // When the item is already cached, the feedback delegate runs at once on the
                // calling thread with a null error, before this method returns.
                MITEBEX_IItemHandler it = GetItem(code, identity);
                if (feedbackDelegate != null)
                    feedbackDelegate(this, it, null);
                return it;
            }

            MITEBEX_ProviderGetItemAsyncFeedbackWrapper wrapper = new MITEBEX_ProviderGetItemAsyncFeedbackWrapper(code, feedbackDelegate, identity);

            BackgroundWorker w = new BackgroundWorker();
            w.WorkerReportsProgress = true;
            w.WorkerSupportsCancellation = true;
            w.DoWork += new DoWorkEventHandler(GetItemAsync_DoWork);
            w.RunWorkerCompleted += delegate(object s, RunWorkerCompletedEventArgs ev) { GetItemAsync_RunWorkerCompleted(wrapper, ev); };
            w.RunWorkerAsync(wrapper);

            // When the item is not cached, the caller always gets null here; the loaded item
            // reaches the caller only through the feedback delegate, once the worker completes.
            return null;
        }

        /// <summary>
        /// Invoked when provider has filled MITEBEX_IItemHandler
        /// using background thread.
        /// </summary>
        /// <param name="sender">Source object</param>
        /// <param name="e">Completation data</param>
        private void GetItemAsync_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The wrapper is passed as sender, so the same wrapper carries the code,
            // delegate and identity back to the completion handler. RetrievedItem stays null if
            // GetItem threw on the worker thread.
            MITEBEX_ProviderGetItemAsyncFeedbackWrapper wrapper = ((MITEBEX_ProviderGetItemAsyncFeedbackWrapper)sender);
            // The delegate gets the loaded item together with any exception from the worker, so a
            // caller can tell a failed load apart from a missing item.
            if (wrapper.FeedbackDelegate != null)
                wrapper.FeedbackDelegate(this, wrapper.RetrievedItem, e.Error);
        }

        /// <summary>
        /// Invoked when provider has to fill MITEBEX_IItemHandler instance
        /// using background thread.
        /// </summary>
        /// <param name="sender">Source object</param>
        /// <param name="e">Data</param>
        private void GetItemAsync_DoWork(object sender, DoWorkEventArgs e)
        {

            // The wrapper is the only argument passed to RunWorkerAsync, so this cast always
            // matches the call in GetItemAsync.
            MITEBEX_ProviderGetItemAsyncFeedbackWrapper wrapper = ((MITEBEX_ProviderGetItemAsyncFeedbackWrapper)e.Argument);
            MITEBEX_ICode code = wrapper.Code;
            MITEBEX_IIdentityProfile identity = wrapper.Identity;

            // The worker thread always loads with the provider defaults, so a later change to
            // DefaultNewlyLoadedItemBehaviour or DefaultItemEvaluator applies to loads already
            // queued but not yet started.
            wrapper.RetrievedItem = GetItem(code, DefaultNewlyLoadedItemBehaviour, DefaultItemEvaluator, identity);

            e.Result = wrapper;
        }


        /// <summary>
        /// Creates a new MITEBEX_IFactoryGeneratedObject instance with a given type.
        /// </summary>
        /// <param name="itemType">Instance type.</param>
        /// <param name="identity">Identity info.</param>
        public MITEBEX_IFactoryGeneratedObject GetNewItemInstanceFromType(Type itemType, MITEBEX_IIdentityProfile identity)
        {
            // The type must not be null, and some factory must accept it; both failures throw and
            // never return null.
            if (itemType == null)
                throw new MITEBEX_ArgumentNullException(914, "itemType", "Cannot generate an instance with a null type.");

            MITEBEX_IAbstractFactory fact = FindFactoryAbleToGenerateInstancesOfType(itemType);
            if (fact == null)
                throw new MITEBEX_ArgumentException(915, String.Format("Unable to find a factory able to generate an item with the given type '{0}'", itemType), "itemType");

            return fact.GetNewItemInstanceFromType(itemType, identity);

        }


        /// <summary>
             /// Returns a new item handler for an already created item.
             /// </summary>
             /// <param name="itemIstance">Instance to be handled.</param>
             /// <param name="cacheBehaviour">Cache behaviour.</param>
             /// <param name="evaluator">Item life rule evaluator.</param>
             /// <returns>Item wrapper</returns>
        public MITEBEX_IItemHandler GetNewItemContainer(MITEBEX_IFactoryGeneratedObject itemIstance, MITEBEX_CacheBehaviour cacheBehaviour, MITEBEX_IItemHandlerEvaluator evaluator)
        {
            MITEBEX_IItemHandler it = new MITEBEX_ItemHandler(this, itemIstance, cacheBehaviour, evaluator);
            // The default value of the cache behaviour means "cache this item". Any other value
            // keeps the new handler out of the cache, so a later lookup by its code loads it again
            // from a factory.
            if (cacheBehaviour == default(MITEBEX_CacheBehaviour))
                CacheItem(it);

            return it;
        }

        /// <summary>
        /// Returns a new item from the found factory, using provider default settings for newly cached items.
        /// </summary>
        /// <param name="key">Key to find.</param>
        /// <param name="identity">Identity for load object.</param>
        /// <returns>Item wrapper</returns>
        public MITEBEX_IItemHandler GetItem(MITEBEX_ICode key, MITEBEX_IIdentityProfile identity)
        {
            return GetItem(key, DefaultNewlyLoadedItemBehaviour, DefaultItemEvaluator, identity);
        }



        /// <summary>
        /// Returns true if a given key is avaid in one of the ancestor factories.
        /// Doens't returns loaded and cached items only.
        /// </summary>
        /// <param name="key">Search key.</param>
        /// <param name="identity">Identity info.</param>
        public bool Exists(MITEBEX_ICode key, MITEBEX_IIdentityProfile identity)
        {
            if (IsItemInCache(key))
                return true;

            MITEBEX_IAbstractFactory fact = FindFactoryAbleToGenerateInstancesOfKey(key);

            // Should never happen...
            if (fact == null)
                return false;

            return fact.Source.CheckDataExistence(key, identity);
        }

        /// <summary>
        /// Returns the first fetory able to generate instances of the given key.
        /// </summary>
        /// <param name="key">Object key.</param>
        /// <returns>Factory or null if no factory able to generate istances for the given key.</returns>
        private MITEBEX_IAbstractFactory FindFactoryAbleToGenerateInstancesOfKey(MITEBEX_ICode key)
        {
            // Factories are tried in list order, so when several accept a key the one added first
            // always wins.
            foreach (MITEBEX_IAbstractFactory fact in _factories)
                if (fact.CanGenerateInstancesOfKey(key))
                    return fact;

            return null;
        }

        /// <summary>
        /// Returns the first fetory able to generate instances of the given type.
        /// </summary>
        /// <param name="t">Object type.</param>
        /// <returns>Factory or null if no factory able to generate istances for the given key.</returns>
        private MITEBEX_IAbstractFactory FindFactoryAbleToGenerateInstancesOfType(Type t)
        {
            // The order is the same as for keys: the first factory added that accepts the type is
            // used.
            foreach (MITEBEX_IAbstractFactory fact in _factories)
                if (fact.CanGenerateInstancesOfType(t))
                    return fact;

            return null;
        }

        /// <summary>
        /// Returns the correct provider handler from cached list or loads the item from the
        /// appropriate factory if it wasn't already loaded.
        /// Notice that for find operations being equality computed on codes, different desc24
        /// may result equal and different data may have the same code...
        /// </summary>
        /// <returns>The item.</returns>
        /// <param name="key">Key.</param>
        /// <param name="cacheBehaviour">Cache behaviour.</param>
        /// <param exception caption="MITEBEX_ArgumentNullException"><paramref name="key"/> is <see langword="null"/>.</param>
        /// <param exception caption="MITEBEX_ArgumentException">There is no factory able to generate an item with the given key.</param>
        public MITEBEX_IItemHandler GetItem(MITEBEX_ICode key, MITEBEX_CacheBehaviour cacheBehaviour, MITEBEX_IIdentityProfile identity)
        {
            return GetItem(key, cacheBehaviour, DefaultItemEvaluator, identity);
        }

        /// <summary>
        /// Returns the correct provider handler from cached list or loads the item from the
        /// appropriate factory if it wasn't already loaded.
        /// Notice that for find operations being equality computed on codes, different desc24
        /// may result equal and different data may have the same code...
        /// </summary>
        /// <returns>The item.</returns>
        /// <param name="key">Key.</param>
        /// <param name="cacheBehaviour">Cache behaviour.</param>
        /// <param exception caption="MITEBEX_ArgumentNullException"><paramref name="key"/> is <see langword="null"/>.</param>
        /// <param exception caption="MITEBEX_ArgumentException">There is no factory able to generate an item with the given key.</param>
        public MITEBEX_IItemHandler GetItem(MITEBEX_ICode key, MITEBEX_CacheBehaviour cacheBehaviour, MITEBEX_IItemHandlerEvaluator evaluator, MITEBEX_IIdentityProfile identity)
        {
            if (key == null)
                throw new MITEBEX_ArgumentNullException(919, "key", "The given key is null !");

            if (evaluator == null)
                throw new MITEBEX_ArgumentNullException(921, "evaluator", "The given life rule is null !");

            // A cache hit returns the stored handler as it is. The requested cache behaviour and
            // evaluator are then ignored, because they apply only to newly loaded items.
            lock (_cache)
                if (IsItemInCache(key))
                    return _cache[key];

            // Throws when no factory accepts the key. The identity passed here is used only for
            // this load and is not stored with the handler.
            MITEBEX_IFactoryGeneratedObject ig = GetNewItemInstanceFromKey(key, identity);
            MITEBEX_IItemHandler cont = GetNewItemContainer(ig, cacheBehaviour, evaluator);

            // This uses the same rule as GetNewItemContainer: only the default behaviour puts the
            // handler in the cache. CacheItem replaces an existing entry with the same code, so a
            // second call does not add a duplicate.
            if (cacheBehaviour == default(MITEBEX_CacheBehaviour))
                CacheItem(cont);

            return cont;
        }


        /// <summary>
        /// Creates a new MITEBEX_IFactoryGeneratedObject instance with a given key.
        /// </summary>
        /// <param name="key">Item key.</param>
        /// <param name="identity">Identity profile.</param>
        public MITEBEX_IFactoryGeneratedObject GetNewItemInstanceFromKey(MITEBEX_ICode key, MITEBEX_IIdentityProfile identity)
        {
            // Get the appropriate factory able to generate instances of the given key...
            MITEBEX_IAbstractFactory fact = FindFactoryAbleToGenerateInstancesOfKey(key);

            if (fact == null)
                throw new MITEBEX_ArgumentException(922, String.Format("Unable to find a factory able to generate an item with the given key '{0}'", key), "key");

            return fact.GetItem(key, identity);

        }

        /// <summary>
        /// Returns the first not null container of the list matching the given predicate, if any. Returns
        /// null otherwise.
        /// </summary>
        /// <param name="match">Predicate to use.</param>
        /// <param name="identity">Profile identity.</param>
        public MITEBEX_IItemHandler Find(Predicate<MITEBEX_IItemHandler> match, MITEBEX_IIdentityProfile identity)
        {
            
            if (match == null)
                throw new MITEBEX_ArgumentNullException(1206, "match", "Cannot execute a search inside '" + this + "' with a null predicate");

            foreach (KeyValuePair<MITEBEX_ICode, MITEBEX_IItemHandler> entry in GetCacheSnapshot())
            {
                MITEBEX_IItemHandler current = entry.Value;
                // SafeCheck filters out unusable handlers before the predicate sees them, so the
                // predicate may assume a usable handler.
                if (MITEBEX_ItemHandler.SafeCheck(current) && match(current))
                    return current;
            }
            
            foreach (MITEBEX_IAbstractFactory fact in Factories)
            {
                MITEBEX_ICode[] allKeys = fact.Source.GetAllKeys();
                foreach (MITEBEX_ICode key in allKeys)
                {
                    // Keys already cached were tested by the loop above, so skipping them here
                    // stops a cached item from being matched twice or replaced by a fresh copy.
                    if (IsItemInCache(key)) continue; // Already pushed for search by the cache loop...

                    // The handler is built without caching, so that items the predicate rejects do
                    // not fill the cache; only the item that matches is cached below.
                    MITEBEX_IItemHandler handler = GetNewItemContainer(fact.GetItem(key, identity), MITEBEX_CacheBehaviour.DontCacheItem, DefaultItemEvaluator);
                    if (MITEBEX_ItemHandler.SafeCheck(handler) && match(handler))
                    {
                        // The matching item is cached, so a later lookup by its code returns this
                        // same handler instead of loading the item again.
                        CacheItem(handler);
                        return handler;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Returns true if the first not null container of the list matching the given predicate
        /// exists, false otherwise.
        /// </summary>
        /// <param name="match">Predicate to use.</param>
        /// <param name="identity">Profile identity.</param>
        public bool Exists(Predicate<MITEBEX_IItemHandler> match, MITEBEX_IIdentityProfile identity)
        {
            return Find(match, identity) != null;
        }

        /// <summary>
        /// Returns an array with all not null containers of the list matching the given predicate.
        /// The returned array in empty if no items of the given type are found.
        /// </summary>
        /// <param name="match">Predicate to use.</param>
        /// <param name="identity">Profile identity.</param>
        public MITEBEX_IItemHandler[] FindAll(Predicate<MITEBEX_IItemHandler> match, MITEBEX_IIdentityProfile identity)
        {
            List<MITEBEX_IItemHandler> found = new List<MITEBEX_IItemHandler>();

            foreach (KeyValuePair<MITEBEX_ICode, MITEBEX_IItemHandler> entry in GetCacheSnapshot())
            {
                MITEBEX_IItemHandler current = entry.Value;
                if (MITEBEX_ItemHandler.SafeCheck(current) && match(current))
                    found.Add(current);
            }

            foreach (MITEBEX_IAbstractFactory fact in Factories)
            {
                MITEBEX_ICode[] allKeys = fact.Source.GetAllKeys();

                foreach (MITEBEX_ICode key in allKeys)
                {

                    // Cached items were already collected by the cache loop, so skipping them
                    // keeps each code to at most one entry in the result.
                    if (IsItemInCache(key)) continue; // Already pushed for search by the cache loop...

                    MITEBEX_IFactoryGeneratedObject itemInstance = null;

                    try
                    {
                        // A failure while loading one key is logged and the key is skipped, so one
                        // bad record does not stop the search over the remaining keys. In Find and
                        // in the parameterless FindAll the same failure is not caught and ends the
                        // whole call.
                        itemInstance = fact.GetItem(key, identity);
                    }
                    catch (Exception ex)
                    {
                        // There's probably someone in the business collection causing the error, so we don't want to stop the load of the other valid
                        // item. So simply log the error and move on...
                        _log.Error("Cannot load item with key " + key, ex);
                    }

                    if(itemInstance != null)
                    {
                        MITEBEX_IItemHandler handler = GetNewItemContainer(itemInstance, MITEBEX_CacheBehaviour.DontCacheItem, DefaultItemEvaluator);
                        if (MITEBEX_ItemHandler.SafeCheck(handler) && match(handler))
                        {
                            // Only items that match are cached. A wide predicate can therefore
                            // bring most of the data source into memory.
                            CacheItem(handler);
                            found.Add(handler);
                        }
                    }

                }
            }

            return found.ToArray();
        }

        /// <summary>
        /// Returns an array with all the not null containers in this collection.
        /// The returned array in empty if no items of the given type are found.
        /// </summary>
        /// <param name="identity">Profile identity.</param>
        public MITEBEX_IItemHandler[] FindAll(MITEBEX_IIdentityProfile identity)
        {
            List<MITEBEX_IItemHandler> found = new List<MITEBEX_IItemHandler>();

            foreach (KeyValuePair<MITEBEX_ICode, MITEBEX_IItemHandler> entry in GetCacheSnapshot())
            {
                if (MITEBEX_ItemHandler.SafeCheck(entry.Value))
                    found.Add(entry.Value);
            }

            foreach (MITEBEX_IAbstractFactory fact in Factories)
            {
                MITEBEX_ICode[] allKeys = fact.Source.GetAllKeys();

                foreach (MITEBEX_ICode key in allKeys)
                {
                    // Unlike the predicate search, nothing found here is cached. Each call loads
                    // every uncached key from its factory again.
                    if (IsItemInCache(key)) continue; // Already cached...

                    MITEBEX_IItemHandler handler = GetNewItemContainer(fact.GetItem(key, identity), MITEBEX_CacheBehaviour.DontCacheItem, DefaultItemEvaluator);
                    if (MITEBEX_ItemHandler.SafeCheck(handler))
                        found.Add(handler);
                }

            }

            return found.ToArray();
        }

        /// <summary>
        /// Returns true if all the items in the list respect the condition verified by the predicate.
        /// </summary>
        /// <param name="match">Match.</param>
        /// <param name="identity">Profile identity.</param>
        public bool TrueForAll(Predicate<MITEBEX_IItemHandler> match, MITEBEX_IIdentityProfile identity)
        {
            // Every item is loaded before the predicate is evaluated, and no evaluation stops
            // early. With no items at all, List.TrueForAll returns true.
            List<MITEBEX_IItemHandler> all = new List<MITEBEX_IItemHandler>(FindAll(identity));
            if (all.TrueForAll(match))
                return true;
            return false;
        }

        /// <summary>
        /// Executes a query to a databse described by the searchHandlerKey parameter.
        /// Some database still do not support stored procedures, so the SQL tag may contains
        /// the needed sql statement.
        /// The search statement is a stored procedure with a set of parameters
        /// passed as a dictionary, then an inner reader is used to convert the resul in a set of
        /// provider items and return them.
        /// </summary>
        /// <param name="searchHandlerKey">The name of the stored procedure to be used.</param>
        /// <param name="paramsList">Parameters for the stored procedure.</param>
        /// <param name="identity">Profile identity.</param>
        public MITEBEX_IItemHandler[] FindBySearchHandler(string searchHandlerKey, SortedList<string, object> paramsList, MITEBEX_IIdentityProfile identity)
        {
            List<MITEBEX_IItemHandler> result = new List<MITEBEX_IItemHandler>();

            foreach (MITEBEX_IAbstractFactory f in Factories)
            {
                KeyValuePair<MITEBEX_ICode, XmlNode>[] items = f.Source.FindBySearchHandler(searchHandlerKey, paramsList, identity);

                foreach (KeyValuePair<MITEBEX_ICode, XmlNode> kvp in items)
                {
                    // Each row is built as the first supported basic type of its factory, so a
                    // factory must list at least one type. The row key in the pair is not used;
                    // the code comes from the XML node.
                    MITEBEX_IFactoryGeneratedObject g = f.GetNewItemInstanceFromType(f.SupportedBasicTypes[0], identity);
                    g.FromXmlNode(kvp.Value);

                    // Unlike GetItem, this does not look in the cache first. A search result can
                    // sit beside an older cached handler with the same code, and with the default
                    // behaviour it replaces that handler.
                    MITEBEX_IItemHandler handler = GetNewItemContainer(g, DefaultNewlyLoadedItemBehaviour, DefaultItemEvaluator);
                    result.Add(handler);
                }
            }

            return result.ToArray();
        }

        /// <summary>
        /// Executes a query to a databse described by the countHandlerKey parameter.
        /// Some database still do not support stored procedures, so the SQL tag may contains
        /// the needed sql statement.
        /// The search statement is a stored procedure with a set of parameters
        /// passed as a dictionary, then returns a count of the results.
        /// </summary>
        /// <param name="countHandlerKey">The name of the stored procedure to be used.</param>
        /// <param name="paramsList">Parameters for the stored procedure.</param>
        /// <param name="identity">Profile identity.</param>
        public int CountBySearchHandler(string countHandlerKey, SortedList<string, object> paramsList, MITEBEX_IIdentityProfile identity)
        {
            int result = 0;
            foreach (MITEBEX_IAbstractFactory f in Factories)
                result += f.Source.CountBySearchHandler(countHandlerKey, paramsList, identity);

            return result;
        }

        #endregion

        #region notification

        /// <summary>
        /// Allows an observer object to receive a notification.
        /// </summary>
        public event MITEBEX_ObserverNotificationEventHandler Notification;

        /// <summary>
        /// Internal notification firing.
        /// </summary>
        private void RaiseNotification(object sender, MITEBEX_ObserverNotification n)
        {
            if (Notification != null)
                Notification(sender, n);
        }

        #endregion


        #region factory interface

        /// <summary>
        /// Returns the list of supported types being union of the supported types
        /// of the source and the most ancestor factory.
        /// </summary>
        public Type[] GetSupportedTypes()
        {
            List<Type> res = new List<Type>();

            // Types are merged in factory order without duplicates, so the first basic type of the
            // first factory comes first.
            foreach (MITEBEX_IAbstractFactory fact in _factories)
            {
                Type[] ts = fact.SupportedBasicTypes;
                foreach (Type t in ts)
                    if (!res.Contains(t))
                        res.Add(t);
            }
            return res.ToArray();
        }

        #endregion

        #region cache management

        /// <summary>
        /// Flushes all cached item.
        /// </summary>
        /// <returns>The number of flushed items.</returns>
        public int ClearCache()
        {
            // The count is read before Clear, so it reports how many handlers were dropped.
            // Dropping them does not save them.
            lock (_cache)
            {
                int count = _cache.Count;
                _cache.Clear();
                return count;
            }
        }

        /// <summary>
        /// Return true if an object with the given key is cached in memory.
        /// </summary>
        /// <param name="key">Item key</param>
        public bool IsItemInCache(MITEBEX_ICode key)
        {
            if (key == null)
                throw new MITEBEX_ArgumentNullException(923, "key", "The given key is empty or null !");

            try
            {
                // ContainsKey on a SortedList uses the comparer of MITEBEX_ICode. A comparer that
                // throws lands in the catch below.
                lock (_cache)
                    return _cache.ContainsKey(key);

            }
            catch (Exception ex)
            {
                _log.Error("Unexpected error in  MITEBEX_Provider.IsItemInCache -> _cache.ContainsKey(key);. Maybe a MS bug ?", ex);
                try
                {
                    _log.Info("Dumping and reallocating cache after inexpected error in  MITEBEX_Provider.IsItemInCache -> _cache.ContainsKey(key);");
                    // The cache is emptied rather than repaired. Every cached
                    // handler is dropped and loaded again on demand, and the method reports the
                    // key as not cached.
                    lock (_cache)
                        _cache.Clear();
                    _log.Info("Dumped and reallocated cache after inexpected error in  MITEBEX_Provider.IsItemInCache -> _cache.ContainsKey(key);");

                }
                catch (Exception eex)
                {
                    _log.Error("Unexpected error trying to dump and reallocate MITEBEX_Provider_cache. Maybe a MS bug ?", eex);
                }
                return false;
            }

        }

        /// <summary>
        /// Caches the given item using its key as the key.
        /// If an object with the given key is already cached it will be overwritten.
        /// </summary>
        /// <param name="itemHandler">Item to be cached.</param>
        private void CacheItem(MITEBEX_IItemHandler itemHandler)
        {
            if (itemHandler == null)
                throw new MITEBEX_ArgumentNullException(924, "itemHandler", "The given itemContainer is null !");

            // An item whose type derives from none of the factories' basic types is rejected with
            // an exception, not skipped.
            if (!IsItemSupportedByCache(itemHandler))
                throw new MITEBEX_ArgumentException(925, "The given item is not supported by the cache !", "itemHandler");

            // The check picks between Add, which throws on a duplicate key, and the indexer, which
            // overwrites, so re-caching a code replaces the older handler.
            lock (_cache)
            {
                if (!_cache.ContainsKey(itemHandler.Code))
                    _cache.Add(itemHandler.Code, itemHandler);
                else
                    _cache[itemHandler.Code] = itemHandler;
            }
        }

        /// <summary>
        /// Copies the cache entries under its lock, so callers can enumerate them while the
        /// cache changes.
        /// </summary>
        private List<KeyValuePair<MITEBEX_ICode, MITEBEX_IItemHandler>> GetCacheSnapshot()
        {
            lock (_cache)
                return new List<KeyValuePair<MITEBEX_ICode, MITEBEX_IItemHandler>>(_cache);
        }

        /// <summary>
        /// Returs if the given handler is supported by this cache collection instance.
        /// </summary>
        /// <param name="itemHandler">Handler to be considered for storage.</param>
        public bool IsItemSupportedByCache(MITEBEX_IItemHandler itemHandler)
        {
            if (itemHandler == null)
                return false;

            // A handler whose DynamicReference is null falls through to the type test with a null
            // object.
            return IsItemSupportedByCache(itemHandler.DynamicReference);
        }

        /// <summary>
        /// Returs if the given business object is supported by this cache collection instance.
        /// </summary>
        /// <param name="obj">Business object to be considered for storage.</param>
        public bool IsItemSupportedByCache(MITEBEX_IFactoryGeneratedObject obj)
        {
            // The supported types are rebuilt from the factories on every call. Factories added
            // through the Factories list count at once, without any refresh step.
            Type[] supportedTypes = GetSupportedTypes();

            foreach (Type t in supportedTypes)
                if (MITEBEX_UtilsReflection.IsInstanceDerivedFromType(obj, t))
                    return true;

            return false;
        }

        /// <summary>
        /// Precache all objects available in the listed factories.
        /// </summary>
        public List<MITEBEX_IItemHandler> PrecacheAllItems(MITEBEX_IIdentityProfile identity)
        {
            List<MITEBEX_IItemHandler> containers = new List<MITEBEX_IItemHandler>();

            foreach (MITEBEX_IAbstractFactory fact in _factories)
            {
                MITEBEX_ICode[] codes = fact.Source.GetAllKeys();
                foreach (MITEBEX_ICode c in codes)
                {
                    MITEBEX_IItemHandler handler = GetItem(c, DefaultNewlyLoadedItemBehaviour, DefaultItemEvaluator, identity);
                    containers.Add(handler);

                }
            }

            return containers;
        }

        /// <summary>
        /// Checks for flushable item (those who have an xml attached and whose resident memory is exceeded) and
        /// performs a flush.
        /// </summary>
        private void CleanUpCache()
        {
            if (_log.IsDebugEnabled)
                _log.Debug("CleanUpCache: START");

            lock (_cache)
                try
                {
                    // Have to do this copy to avoid concurrency exceptions in for cycle...
                    MITEBEX_ICode[] keys = new MITEBEX_ICode[_cache.Keys.Count];
                    _cache.Keys.CopyTo(keys, 0);

                    if (_log.IsDebugEnabled)
                        _log.Debug("CleanUpCache: checking " + keys.Length + " keys...");

                    foreach (MITEBEX_ICode key in keys)
                    {
                        // Every copied key is still present, since this loop is the only remover
                        // and runs under the lock on _cache.
                        MITEBEX_IItemHandler cont = _cache[key];

                        // A deleted instance is removed from the cache entirely. A flush candidate
                        // stays cached and only has its memory values released by Flush.
                        if (cont.IsInstanceDeleted)
                        {
                            if (_log.IsDebugEnabled)
                                _log.Debug("Removing handler from list due to killed state: " + cont);

                            _cache.Remove(key);
                        }
                        else if (cont.CandidateForFlush)
                        {
                            if (_log.IsDebugEnabled)
                                _log.Debug("Flushing item from cache: " + cont);

                            cont.Flush();
                        }

                    }
                }
                catch (Exception ex)
                {
                    _log.Error("Unable to execute CleanUpCache", ex);
                }

            if (_log.IsDebugEnabled)
                _log.Debug("CleanUpCache: COMPLETED");

        }



        /// <summary>
        /// Saves all cached items and returns how many contained cached items were
        /// affected.
        /// </summary>
        public int SaveAllCachedItems(MITEBEX_IIdentityProfile identity)
        {
            int count = 0;
            // Saving runs over a copy of the cache taken under its lock, so items added or removed
            // meanwhile are not visited.
            foreach (KeyValuePair<MITEBEX_ICode, MITEBEX_IItemHandler> kvp in GetCacheSnapshot())
            {
                MITEBEX_IItemHandler it = kvp.Value;
                if (it.DynamicReference != null)
                {
                    // Handlers without a loaded instance are skipped and not counted, so the
                    // result can be smaller than the cache size.
                    it.DynamicReference.SaveData(MITEBEX_DataSourceSaveMode.AllowOverwriteWithBackup, identity);
                    count++;
                }
            }

            return count;
        }

        /// <summary>
        /// Loads all the need items from the factory and saves them.
        /// Returns the number of the affectec items.
        /// </summary>
        public int LoadAndSaveAllItems(MITEBEX_IIdentityProfile identity)
        {
            int count = 0;

            // FindAll loads every uncached item without caching it, so each of those is loaded and
            // saved exactly once here.
            foreach (MITEBEX_IItemHandler it in FindAll(identity))
            {
                if (it.DynamicReference != null)
                {
                    it.DynamicReference.SaveData(MITEBEX_DataSourceSaveMode.AllowOverwriteWithBackup, identity);
                    count++;
                }
            }

            return count;
        }
        #endregion

        #region MITEBEX_IObject

        /// <summary>
        /// Returns a descriptive string for this provider.
        /// </summary>
        public override string ToString()
        {
            // The type count comes from GetSupportedTypes, so duplicate types shared by several
            // factories are counted once.
            return string.Format("Provider: {0} factories, {1} basic types supported",
                                 _factories.Count, GetSupportedTypes().Length);
        }
        #endregion

        #region xml import

        /// <summary>
        /// Reads the item code from the given xml document, loads the existing item or creates
        /// a new one of the requested type, fills it with the document and saves it.
        /// Returns null if no code or no type can be determined.
        /// </summary>
        /// <param name="xmlDocument">Source document.</param>
        /// <param name="codeXPath">XPath of the code node; a default path is used if empty.</param>
        /// <param name="identity">Profile identity.</param>
        /// <param name="saveMode">Save mode.</param>
        public MITEBEX_IFactoryGeneratedObject CreateOrUpdateByXmlDocument(XmlDocument xmlDocument, string codeXPath, MITEBEX_IIdentityProfile identity, MITEBEX_DataSourceSaveMode saveMode)
        {
            if (xmlDocument == null)
                return null;

            // A null or empty codeXPath falls back to the default path that reads the code
            // element.
            string xpath = MITEBEX_Utils.GetFirstNotEmptyAndNotNullString(new string[] { codeXPath, "//code/codeValue" });
            string codeValue = MITEBEX_Utils.SafeCastToString(xmlDocument.SelectSingleNode(xpath));
            // A document without a readable code is treated as nothing to import, and null is
            // returned rather than an exception thrown.
            if (!MITEBEX_Utils.HasReadableContent(codeValue))
                return null;

            MITEBEX_StringCode code = new MITEBEX_StringCode(codeValue);
            MITEBEX_IFactoryGeneratedObject item = null;

            // Exists looks in the cache first and then asks the data source of the factory that
            // accepts the key, so an item stored but never loaded is updated, not created.
            if (Exists(code, identity))
            {
                item = GetItem(code, identity).DynamicReference;
            }
            else
            {
                Type itemType = null;
                foreach (MITEBEX_IAbstractFactory fact in Factories)
                {
                    itemType = fact.GetRequestedObjectTypeFromKey(code);
                    if (itemType != null)
                        break;
                }

                if (itemType == null)
                    return null;

                item = GetNewItemInstanceFromType(itemType, identity);
                item.Code = code;
                new MITEBEX_ItemHandler(this, item, DefaultNewlyLoadedItemBehaviour, DefaultItemEvaluator);
            }

            // Loading the document overwrites the item's state, existing or new, before it is
            // saved with the caller's save mode.
            item.FromXmlDom(xmlDocument);
            item.SaveData(saveMode, identity);
            return item;
        }

        #endregion

        #region InnerClasses

        /// <summary>
        /// This is a simple wrapper class used with background thread for retrieving items
        /// asynchronously.
        /// </summary>
        public class MITEBEX_ProviderGetItemAsyncFeedbackWrapper : MITEBEX_IImpersonated
        {
            /// <summary>
            /// Default constructor.
            /// </summary>
            /// <param name="code"> Item code to get.</param>
            /// <param name="feedBackDelegate">Feedback delegate.</param>
            /// <param name="identity">Identity profile.</param>
            public MITEBEX_ProviderGetItemAsyncFeedbackWrapper(MITEBEX_ICode code, MITEBEX_ProviderGetItemAsyncFeedback feedBackDelegate, MITEBEX_IIdentityProfile identity)
            {
                // Code and identity are fixed when the request is made; only RetrievedItem is set
                // later, by the worker.
                Code = code;
                FeedbackDelegate = feedBackDelegate;
                Identity = identity;
            }

            /// <summary>
            /// Code of the item to be retrieved.
            /// </summary>
            /// <value>Item code</value>
            public MITEBEX_ICode Code
            {
                get;
                private set;
            }


            /// <summary>
            /// Feedback delegate.
            /// </summary>
            /// <value>The feedback delegate.</value>
            public MITEBEX_ProviderGetItemAsyncFeedback FeedbackDelegate
            {
                get;
                private set;
            }


            /// <summary>
            /// Item retrieved in background thread.
            /// </summary>
            public MITEBEX_IItemHandler RetrievedItem
            {
                get;
                internal set;
            }



            /// <summary>
            /// Security profile identity.
            /// </summary>
            public MITEBEX_IIdentityProfile Identity
            {
                get;
                private set;
            }
        }

        #endregion
    }
}
