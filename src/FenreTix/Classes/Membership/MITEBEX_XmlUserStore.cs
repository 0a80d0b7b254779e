using System.Xml.Serialization;
using System.Collections.Generic;
using System;

namespace FenreTix.Classes.Membership
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public class MITEBEX_XmlUserStore : MITEBEX_XmlPersistable<List<MITEBEX_XmlUser>>
    {
        #region class data
        /// <summary>
        /// The open stores, keyed by the exact file-name string, so one file gets one store object
        /// per application domain.
        /// </summary>
        private static Dictionary<string, MITEBEX_XmlUserStore> _RegisteredStores;
        #endregion

        #region Singleton Factory.
        /// <summary>
        /// Get and register a new or existing XML-app-wide-persisted user profile store,
        /// iff instantiated using the given XML file. Otherwise, create and register 
        /// a new profile store with said file-name.
        /// </summary>
        /// <param name="fileName">the full-path where this user-store is persisted</param>
        /// <returns>a reference to an application-wide starage-store</returns>
        public static MITEBEX_XmlUserStore GetStore(string fileName)
        {
            // Locking on the type guards the lazy creation of the dictionary, so two callers
            // cannot each build their own.
            lock (typeof(MITEBEX_XmlUserStore))
            {
                if (_RegisteredStores == null)
                    _RegisteredStores = new Dictionary<string, MITEBEX_XmlUserStore>();

                lock (_RegisteredStores)
                {
                    // Matching is by string, so two different spellings of the same path create
                    // two separate stores over one file.
                    if (!_RegisteredStores.ContainsKey(fileName))
                        _RegisteredStores.Add(fileName, 
                                              new MITEBEX_XmlUserStore(fileName));

                    return _RegisteredStores[fileName];
                }
            }
        }
        #endregion SIngleton Factory.

        #region Protocol
        /// <summary>
        /// A convenient way to access the contents of the XML persisted store.
        /// </summary>
        public List<MITEBEX_XmlUser> Users
        {
            get
            {
                return this.Value;
            }
        }
        #endregion

        #region Initialization
        private MITEBEX_XmlUserStore(string fileName) : base(fileName) {}
        #endregion

        #region Publics
        /// <summary>
        /// Matching is exact and case-sensitive. The first match wins, and null is returned when
        /// nothing matches.
        /// </summary>
        public MITEBEX_XmlUser GetUserByEmail(string email)
        {
            return this.Users.Find(delegate(MITEBEX_XmlUser user) 
            {return String.Equals(email, user.Email);});
        }

        public MITEBEX_XmlUser GetUserByKey(Guid key)
        {
            return this.Users.Find(delegate(MITEBEX_XmlUser user) 
            {return user.UserKey.CompareTo(key) == 0;});
        }

        /// <summary>
        /// The comparison is exact and case-sensitive. The first match is returned, or null when
        /// there is none.
        /// </summary>
        public MITEBEX_XmlUser GetUserByName(string name)
        {
            return this.Users.Find(delegate(MITEBEX_XmlUser user) 
            {return String.Equals(name, user.UserName);});
        }
        #endregion
    }
}
