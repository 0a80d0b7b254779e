using System;
using System.Collections.Generic;

using FenreTix.Classes.Utils;
using FenreTix.Classes.Xml;

namespace FenreTix.Classes.Security
{
    /// <summary>
    /// Implementation of the list of users authorizations
    /// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
	public sealed class MITEBEX_UsersAuthorizationsList : MITEBEX_AuthorizationsList, MITEBEX_IUsersAuthorizationsList
    {
		#region Declaration
        /// <summary>
        /// Basic constructor
        /// </summary>
        public MITEBEX_UsersAuthorizationsList()
            : base()
        { }

        /// <summary>
        /// Empty-lazy constructor
        /// </summary>
        /// <param name="item">First item</param>
        public MITEBEX_UsersAuthorizationsList(MITEBEX_IAuthorization item)
            : base(item)
        { }

        /// <summary>
        /// Constructor using an array of initial items
        /// </summary>
        public MITEBEX_UsersAuthorizationsList(MITEBEX_IAuthorization[] array)
            : base(array)
        { }

        /// <summary>
        /// Constructor using a list of items
        /// </summary>
        public MITEBEX_UsersAuthorizationsList(List<MITEBEX_IAuthorization> list)
            : base(list)
        { }

        /// <summary>
        /// Constructor using a xml serializable/deserializable items list
        /// </summary>
        public MITEBEX_UsersAuthorizationsList(MITEBEX_XmlWeakTypedSerializableDeserializableList<MITEBEX_IAuthorization> srcList)
            : base(srcList)
        { }
		#endregion

		#region Public methods
		/// <summary>
		/// Ensures the anonymous user authorization
		/// </summary>
		/// <param name="action">The action to use</param>
		/// <param name="forceNewValue">Indicates if the action should replace the current one if exists</param>
		public void EnsureAnonymousUserAuthorization(MITEBEX_AuthorizationAction action, bool forceNewValue)
        {
            // The anonymous user is stored as the entity "?". An existing entry is
            // changed only when forceNewValue is true.
            if (ContainsEntity(MITEBEX_IdentityProfile.AnonymousEntities))
            {
                if (forceNewValue)
                    this[MITEBEX_IdentityProfile.AnonymousEntities].AuthorizationAction = action;
            }
            else
                this.Add(new MITEBEX_Authorization(MITEBEX_IdentityProfile.AnonymousEntities, action));
        }
		#endregion

		#region Public overrides
		/// <summary>
		/// Checks the entity before add or checking
		/// </summary>
		/// <param name="entity">The entity to check</param>
		protected override void CheckEntity(String entity)
		{
			// Only null is rejected here.
			if (entity == null)
			{
				throw new MITEBEX_ArgumentNullException(729, "entity", "Cannot set the authorization of a null username entity");
			}
		}
		#endregion
    }
}
