/*
 * Keeps one process-wide registry of managers in a static dictionary keyed by string. Every path
 * that stores a manager goes through AddManager(string, manager). That method rejects empty keys,
 * null instances, a different instance under a key already in use, and types whose
 * Due_ManagerPoolabilityAttribute marks them as not poolable. The generic AddManager that takes a
 * behaviour value decides what happens when another instance already holds the key. Lookups go
 * either by key, where the dictionary indexer throws if the key is missing, or by a scan that
 * matches the concrete type or an implemented interface by full name and returns default when
 * nothing matches.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Due.Utils;

namespace Due.Sys {
    [ComVisible(true)]
    public static class Due_ManagersPool {
        /// <summary>
        /// The dictionary is sorted with the default string comparer, so the type and interface
        /// scans visit managers in key order and return the first match in that order.
        /// </summary>
        private static SortedDictionary<string, Due_IBaseManager> _managers = new SortedDictionary<string, Due_IBaseManager>();

        /// <summary>
        /// The non-generic overload returns its argument, so the cast back to T yields the same
        /// object that was passed in.
        /// </summary>
        public static T AddManager<T>(T managerInstance) where T : Due_IBaseManager {
            return (T)AddManager((Due_IBaseManager)managerInstance);
        }

        public static T AddManager<T>(T managerInstance, Due_ManagersPoolBehaviourOnInsert behaviourOnInsert) where T : Due_IBaseManager {
            if (managerInstance == null) {
                throw new ArgumentNullException("managerInstance", "Cannot add a null manager instance");
            }

            // A null Key makes ContainsKey throw ArgumentNullException here, before any behaviour
            // is applied.
            if (ContainsManager(managerInstance.Key)) {
                Due_IBaseManager alreadyInPoolManager = _managers[managerInstance.Key];
                // This is a reference comparison: adding the same instance again returns it
                // without change, whatever the behaviour.
                if (!ReferenceEquals(alreadyInPoolManager, managerInstance)) {
                    switch (behaviourOnInsert) {
                        case Due_ManagersPoolBehaviourOnInsert.Overwrite:
                            // RemoveManager frees the key so that the re-add passes the duplicate
                            // check. If the new type is not poolable, the old manager has already
                            // been removed when CheckPoolability throws.
                            Due_ManagersPool.RemoveManager(managerInstance);
                            return Due_ManagersPool.AddManager(managerInstance);
                        case Due_ManagersPoolBehaviourOnInsert.IgnoreAndDontAdd:
                            // Returns the manager holding the key, or default when it is not a T.
                            return (alreadyInPoolManager is T) ? (T)alreadyInPoolManager : default(T);
                        case Due_ManagersPoolBehaviourOnInsert.Error:
                            throw new ArgumentException(string.Format("Cannot add the  manager '{0}' with the key '{1}', since the manager '{2}' has already been mapped with the same key", managerInstance, managerInstance.Key, alreadyInPoolManager), "managerInstance");
                        default:
                            throw new InvalidOperationException("Unsupported behaviour " + behaviourOnInsert);
                    }
                } else {
                    return managerInstance;
                }
            } else {
                // The key is free, so this is a normal insert, which still checks the key and
                // poolability.
                return (T)Due_ManagersPool.AddManager((Due_IBaseManager)managerInstance);
            }
        }

        public static Due_IBaseManager AddManager(Due_IBaseManager managerInstance) {
            if (managerInstance == null) {
                throw new ArgumentNullException("managerInstance", "Cannot add a null manager instance");
            }
            Due_ManagersPool.AddManager(managerInstance.Key, managerInstance);
            return managerInstance;
        }

        public static Due_IBaseManager AddManager(string managerKey, Due_IBaseManager managerInstance) {
            // The key given here can differ from managerInstance.Key. Key lookups use this key,
            // while RemoveManager also matches entries by instance.
            if (!managerKey.HasContent()) {
                throw new ArgumentException("Cannot add a manager instance given an invalid key", "managerKey");
            }

            if (managerInstance == null) {
                throw new ArgumentNullException("managerInstance", "Cannot add a null manager instance");
            }

            if (_managers.ContainsKey(managerKey)) {
                Due_IBaseManager alreadyInPoolManager = _managers[managerKey];
                // The != operator on an interface type compares references, so only the same
                // object may be re-added under a key in use, and doing so rewrites the same entry.
                if (alreadyInPoolManager != managerInstance) {
                    throw new ArgumentException(string.Format("Cannot add the  manager '{0}' with the key '{1}', since the manager '{2}' has already been mapped with the same key", managerInstance, managerKey, alreadyInPoolManager), "managerKey");
                }
            }

            // Poolability is checked after the duplicate check, so a duplicate of a type that is
            // not poolable reports the duplicate error first.
            CheckPoolability(managerInstance);
            _managers[managerKey] = managerInstance;
            return managerInstance;
        }

        public static void CheckPoolability(Due_IBaseManager managerInstance) {
            if (!IsPoolable(managerInstance)) {
                throw new ArgumentException(string.Format("Cannot add the manager '{0}', since the type {1} is not poolable", managerInstance, managerInstance.GetType()), "managerInstance");
            }
        }

        public static bool IsPoolable(Due_IBaseManager managerInstance) {
            if (managerInstance == null) {
                return false;
            }

            // With inherit set to true, an attribute on a base class also applies to derived
            // managers. A type without the attribute counts as poolable, and only the first
            // attribute is consulted.
            object[] customAttributes = managerInstance.GetType().GetCustomAttributes(typeof(Due_ManagerPoolabilityAttribute), true);
            if ((customAttributes == null) || (customAttributes.Length == 0)) {
                return true;
            }

            return (customAttributes[0] as Due_ManagerPoolabilityAttribute).IsPoolable;
        }

        public static T GetManager<T>(string managerKey) where T : Due_IBaseManager {
            if (!managerKey.HasContent()) {
                throw new ArgumentException("Cannot get a manager instance given an invalid key", "managerKey");
            }

            return (T)GetManager(managerKey);
        }

        public static Due_IBaseManager GetManager(string managerKey) {
            if (!managerKey.HasContent()) {
                throw new ArgumentException("Cannot get a manager instance given an invalid key", "managerKey");
            }

            // An unknown key throws KeyNotFoundException instead of returning null.
            return _managers[managerKey];
        }

        /// <summary>
        /// defaultManager is returned only for an empty key; an unknown non-empty key still throws.
        /// </summary>
        public static Due_IBaseManager GetManager(string managerKey, Due_IBaseManager defaultManager) {
            if (!managerKey.HasContent()) {
                return defaultManager;
            }

            return _managers[managerKey];
        }

        public static T GetManager<T>() where T : Due_IBaseManager {
            foreach (KeyValuePair<string, Due_IBaseManager> entry in _managers) {
                // Matches the exact runtime type by full name, so a manager whose class derives
                // from T is not found.
                if (entry.Value.GetType().FullName == typeof(T).FullName) {
                    return (T)entry.Value;
                }
            }
            return default(T);
        }

        public static T GetManagerByInterface<T, I>() where T : Due_IBaseManager where I : class {
            foreach (KeyValuePair<string, Due_IBaseManager> entry in _managers) {
                // GetInterfaces includes inherited interfaces, so a manager matches if any
                // interface in its hierarchy has I's full name, and the first match in key order
                // wins.
                Type[] interfaces = entry.Value.GetType().GetInterfaces();
                for (int i = 0; i < interfaces.Length; i++) {
                    if (interfaces[i].FullName == typeof(I).FullName) {
                        return (T)entry.Value;
                    }
                }
            }
            return default(T);
        }

        public static I GetManagerByInterface<I>() where I : Due_IBaseManager {
            foreach (KeyValuePair<string, Due_IBaseManager> entry in _managers) {
                Type[] interfaces = entry.Value.GetType().GetInterfaces();
                for (int i = 0; i < interfaces.Length; i++) {
                    if (interfaces[i].FullName == typeof(I).FullName) {
                        return (I)entry.Value;
                    }
                }
            }
            return default(I);
        }


        public static bool ContainsManager(string managerKey) {
            return _managers.ContainsKey(managerKey);
        }

        public static bool ContainsManager<T>() where T : Due_IBaseManager {
            // Returns true when some manager's runtime type has exactly T's full name, following
            // the rule GetManager<T> uses.
            return GetManager<T>() != null;
        }

        public static void Clear() {
            _managers.Clear();
        }

        public static void RemoveManager(Due_IBaseManager manager) {
            if (manager == null)
                return;

            // Removes at most one entry: the first in key order whose value is this instance or
            // whose key equals manager.Key.
            string key = null;
            foreach (KeyValuePair<string, Due_IBaseManager> entry in _managers) {
                // Matching by key as well lets the Overwrite behaviour free a key that a different
                // instance holds.
                if ((entry.Value == manager) || (entry.Key == manager.Key)) {
                    key = entry.Key;
                    break;
                }
            }

            if (key != null) {
                _managers.Remove(key);
            }
        }
    }
}
