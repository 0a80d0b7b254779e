/*
 * Keeps an ordered, XML-serializable list of authorization rules, each pairing an entity string
 * with an action, written as "rule" elements. Lookups by entity scan the list in order and stop at
 * the first match. The AddEntity overloads all end in the one that runs the subclass's CheckEntity
 * and then either changes the action of the entry already held for that entity or appends a new
 * one, so adding never creates a second entry for an entity already present. The Find methods take
 * the base search result and build a DataSet after dropping the caller's own entry, unless the
 * caller is sa.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Xml;
using FenreTix.Classes.DesignPatterns.Adapter;
using FenreTix.Classes.GenericInterfaces;
using FenreTix.Classes.Xml;

namespace FenreTix.Classes.Security
{
    [ComVisible(true)]
    public abstract class MITEBEX_AuthorizationsList :
    MITEBEX_XmlSerializableDeserializableList<MITEBEX_IAuthorization>,
    MITEBEX_IAuthorizationsList
    {
        /// <summary>
        /// Runs first in both AddEntity overloads, before any change to the list, so any exception
        /// it throws stops the add with the list unchanged.
        /// </summary>
        protected abstract void CheckEntity(
            string entity);

        public MITEBEX_AuthorizationsList(){}

        public MITEBEX_AuthorizationsList(
            MITEBEX_IAuthorization item) : base(item){}
            
        public MITEBEX_AuthorizationsList(
            MITEBEX_IAuthorization[] array) : base(array) { }
            
        public MITEBEX_AuthorizationsList(
            List<MITEBEX_IAuthorization> list) : base(list) { }

        public MITEBEX_AuthorizationsList(
            MITEBEX_XmlWeakTypedSerializableDeserializableList<MITEBEX_IAuthorization>
            srcList) : base(srcList) { }

        /// <summary>
        /// The comparison is exact, case-sensitive string equality, and a key that matches no entry
        /// gives null rather than an exception.
        /// </summary>
        public MITEBEX_IAuthorization this[string entityKey]
        {
            get
            {
                // gestione eccezione ... se ho piu' di una entity
                // per la scansione lineare la prima trovata
                // viene restituita

                // l'accesso non viene effettuato tramite 
                // inidcizzatore numerico
                foreach (MITEBEX_IAuthorization x in this)
                {
                    if (x.Entity == entityKey)
                        return x;
                }

                return null;
            }
        }

        protected override MITEBEX_IAuthorization GetNewItemInstance(XmlNode n)
        {
            // The node is not read, so every item starts as a blank authorization.
            return new MITEBEX_Authorization();
        }
        public override bool AllowDuplicatedItems()
        {
            return false;
        }
        public override bool AllowNullItems()
        {
            return false;
        }
        public override bool CheckItemsValidityByReflectionInspection()
        {
            return true;
        }
        public override string GetInnerElementTagName()
        {
            return "rule";
        }

        public void AddEntityByString(
            string entity,
            string authorizationAction)
        {
            // Enum.Parse matches member names case-sensitively and throws ArgumentException on a
            // name it does not know, before AddEntity is reached.
            AddEntity(entity, (MITEBEX_AuthorizationAction)
                Enum.Parse(
                typeof(MITEBEX_AuthorizationAction),
                authorizationAction));
        }

        public void AddEntityByInt(
            string entity,
            int authorizationAction)
        {
            // The cast does not check that the number is a defined action, so any int is stored as
            // given.
            AddEntity(entity,
                (MITEBEX_AuthorizationAction)authorizationAction);
        }

        public bool ContainsEntity(
            string entity)
        {
            foreach (MITEBEX_IAuthorization x in this)
            {
                if (x.Entity == entity)
                    return true;
            }

            return false;
        }

        public void AddEntity(
            string entity,
            MITEBEX_AuthorizationAction
            authorizationAction)
        {
            CheckEntity(entity);

            // ContainsEntity and the indexer both stop at the same first match, so the update
            // reaches the entry that IndexOfEntity would report.
            if (ContainsEntity(entity))
            {
                this[entity].AuthorizationAction
                    = authorizationAction;
            }
            else
            {
                // Only reached when no entry has this entity, which keeps one entry per entity for
                // everything added through this method.
                Add(new MITEBEX_Authorization(
                    entity, authorizationAction));
            }
        }

        public void AddEntity(
            string entity,
            bool isAllowed,
            bool isDenied,
            bool isUnspecified)
        {
            CheckEntity(entity);

            // The flags must give a count of exactly one, otherwise the exception is thrown before
            // any AddEntity call, leaving the list as it was.
            if (Utils.MITEBEX_Utils.CountTrueValues(
                new bool[] {
                    isAllowed,
                    isDenied,
                    isUnspecified}) != 1)
            {
                throw new
                    Utils.MITEBEX_InvalidOperationException(713,
                    string.Format("Cannot set the authorization " +
                    "of the entity '{0}' " +
                    "Only one boolean flags can be true ! " +
                    "Requested set was: IsAllowed={1}, " +
                    "isDenied={2}, isUnspecified={3}",
                    entity, isAllowed, isDenied,
                    isUnspecified));
            }

            // Each branch re-enters the two-argument AddEntity, which calls CheckEntity a second
            // time.
            if (isAllowed)
                AddEntity(entity, MITEBEX_AuthorizationAction.Allow);

            if (isDenied)
                AddEntity(entity, MITEBEX_AuthorizationAction.Deny);

            if (isUnspecified)
                AddEntity(entity, MITEBEX_AuthorizationAction.Unspecified);
        }

        public int IndexOfEntity(string entity)
        {
            int i = 0;

            // The index is the position in enumeration order: for entries A, B, C a search for C
            // returns 2, and -1 means the entity is absent.
            foreach (MITEBEX_IAuthorization x in this)
            {
                if (x.Entity == entity)
                    return i;
                i++;
            }

            return -1;
        }

        public void MoveUpEntity(string entity)
        {
            // When the entity is absent the index is -1 and goes to MoveUp as is.
            int index = IndexOfEntity(entity);
            MoveUp(index);
        }

        public void MoveDownEntity(string entity)
        {
            int index = IndexOfEntity(entity);
            MoveDown(index);
        }

        public bool RemoveEntity(string entity)
        {
            // Returns false without touching the list when the entity is absent; otherwise removes
            // the first matching entry and returns the result of Remove.
            if (!ContainsEntity(entity))
                return false;

            return Remove(this[entity]);
        }

        public System.Data.DataSet
            FindAsUsernameAuthorizedDataSetBySearchString(
            string searchString, string username,
            MITEBEX_IIdentityProfile identity)
        {
            MITEBEX_IAuthorization[] result 
                = FindAsArrayBySearchString(searchString, identity);

            List<MITEBEX_IAuthorization> filteredList
                = new List<MITEBEX_IAuthorization>();

            // Null results are dropped, and so is any entry whose entity equals the caller's
            // username, except for sa, who keeps every entry. With entries for "bob" and
            // "Administrators" and username "bob", only the "Administrators" entry reaches the
            // DataSet; with username "sa" both do.
            foreach(MITEBEX_IAuthorization a in result)
            {
                if (a != null)
                {
                    if (a.Entity != username ||
						username == MITEBEX_IdentityProfile.UsernameSA)
                    {
                        filteredList.Add(a);
                    }
                }
            }

            return new MITEBEX_DataAdapter().GetDataSet(filteredList);
        }

        public System.Data.DataSet
            FindAsUsernameAuthorizedDataSet(
            string username, MITEBEX_IIdentityProfile identity)
        {
            return FindAsUsernameAuthorizedDataSetBySearchString(
                string.Empty, username, identity);
        }
    }
}
