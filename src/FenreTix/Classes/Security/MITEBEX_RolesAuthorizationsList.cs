using System;
using System.Collections.Generic;

using FenreTix.Classes.Utils;
using FenreTix.Classes.Xml;

namespace FenreTix.Classes.Security
{
    /// <summary>
    /// Implementation of the list of roles authorizations
    /// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
	public sealed class MITEBEX_RolesAuthorizationsList: MITEBEX_AuthorizationsList, MITEBEX_IRolesAuthorizationsList
    {
		#region Declaration
        /// <summary>
        /// Basic constructor
        /// </summary>
        public MITEBEX_RolesAuthorizationsList()
            : base()
        { }

        /// <summary>
        /// Empty-lazy constructor
        /// </summary>
        /// <param name="item">First item</param>
        public MITEBEX_RolesAuthorizationsList(MITEBEX_IAuthorization item)
            : base(item)
        { }

        /// <summary>
        /// Constructor using an array of initial items
        /// </summary>
        public MITEBEX_RolesAuthorizationsList(MITEBEX_IAuthorization[] array)
            : base(array)
        { }

        /// <summary>
        /// Constructor using a list of items
        /// </summary>
        public MITEBEX_RolesAuthorizationsList(List<MITEBEX_IAuthorization> list)
            : base(list)
        { }

        /// <summary>
        /// Constructor using a xml serializable/deserializable items list
        /// </summary>
        public MITEBEX_RolesAuthorizationsList(MITEBEX_XmlWeakTypedSerializableDeserializableList<MITEBEX_IAuthorization> srcList)
            : base(srcList)
        { }
		#endregion

		#region Public overrides
		/// <summary>
		/// Checks the entity before add or checking
		/// </summary>
		/// <param name="entity">The entity to check</param>
		protected override void CheckEntity(String entity)
		{
			// Only null is rejected, so an empty role name is accepted as an entity.
			if (entity == null)
			{
				throw new MITEBEX_ArgumentNullException(728, "entity", "Cannot set the authorization of a null role entity");
			}
		}

		#endregion
    }
}
