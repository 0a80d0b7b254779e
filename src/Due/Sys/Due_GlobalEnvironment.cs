/*
 * Keeps a process-wide table of named objects. Add stores or replaces an object under a key and
 * returns it; Get returns null for an unknown key.
 */
using System.Collections;
using Due.Events;

namespace Due.Sys
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public static class Due_GlobalEnvironment
    {
        private static Hashtable _items = new Hashtable();

        public static T Add<T>(string key, T instance)
        {
            _items[key] = instance;
            return instance;
        }

        public static object Get(string key)
        {
            return _items[key];
        }
    }
}
