using System;
using System.Xml;
using System.Data;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using FenreTix.Classes.Xml;
using FenreTix.Classes.Utils;
using FenreTix.Classes.MetaData;
using FenreTix.Classes.DesignPatterns.Adapter;

namespace FenreTix.Classes.Security {
	#region MITEBEX_AuthorizationSet
	/// <summary>
	/// Holds the users and roles rule lists for one mapping. The order of entries in each list
	/// decides which rule wins in EvaluateAuthorization.
	/// </summary>
	[ComVisible(true)]
	public class MITEBEX_AuthorizationSet : MITEBEX_XmlSerializableDeserializable,
		MITEBEX_IAuthorizationSet {

		#region Fields
		const string _usersRulesTagName = "users";
		const string _rolesRulesTagName = "roles";

		private MITEBEX_UsersAuthorizationsList _usersRules = new MITEBEX_UsersAuthorizationsList();
		private MITEBEX_RolesAuthorizationsList _rolesRules = new MITEBEX_RolesAuthorizationsList();
		#endregion

		#region Constructors
		public MITEBEX_AuthorizationSet() {
		}
		#endregion

		#region Properties
		public MITEBEX_IUsersAuthorizationsList UsersRules {
			get {
				return _usersRules;
			}
		}

		public MITEBEX_IRolesAuthorizationsList RolesRules {
			get {
				return _rolesRules;
			}
		}
		#endregion

		#region Public methods
		/// <summary>
		/// Stores the current object into the given xml file 
		/// </summary>
		public override void SerializeIntoXmlNode(XmlNode parentNode) {
			base.SerializeIntoXmlNode(parentNode);

			// The tag names must match the ones used in FromXmlNode so that a serialized set can
			// be read back.
			SerializationProcessor.SerializeIntoXmlNode(parentNode, _usersRules, _usersRulesTagName, MITEBEX_TypeSerializationMode.DontSerialize);
			SerializationProcessor.SerializeIntoXmlNode(parentNode, _rolesRules, _rolesRulesTagName, MITEBEX_TypeSerializationMode.DontSerialize);
		}

		/// <summary>
		/// Initializes the instance with the information found in the given 
		/// xml node recursively using the standard xml deserialization process. The method 
		/// will search for specific tags in the given node
		/// in order to restore the status of the object.
		/// </summary>
		/// <param name="nodo">The node containing the informations used to initialize the object</param>
		public override void FromXmlNode(XmlNode nodo) {
			_usersRules = SerializationProcessor.FromParentXmlNode(nodo, _usersRules, _usersRulesTagName);
			_rolesRules = SerializationProcessor.FromParentXmlNode(nodo, _rolesRules, _rolesRulesTagName);
		}
		#endregion

		#region Implementation of MITEBEX_IAuthorizationSet

		/// <summary>
		/// Ensures that the anonymous user has an specific authorization
		/// action.
		/// </summary>
		/// <param name="forceNewValue">If true the value will be forced, otherwise will be set only if a previous value hasn't been already set</param>
		public void EnsureAnonymousUserAuthorization(MITEBEX_AuthorizationAction action, bool forceNewValue) {
			this._usersRules.EnsureAnonymousUserAuthorization(action, forceNewValue);
		}

		/// <summary>
		/// Gets all the rules in a single xml document
		/// </summary>
		public XmlDocument GetAuthorizationRulesXmlDocument() {
			return this.ToXmlDom();
		}

		/// <summary>
		/// Sets all the rules from a single xml document
		/// </summary>
		public void SetAuthorizationRulesXmlDocument(XmlDocument xmlDom) {
			// XmlDocument derives from XmlNode, so the whole document is passed as the parent
			// node.
			this.FromXmlNode(xmlDom);
		}

		#region Users
		/// <summary>
		/// Gets all the users rules in a single dataset of MITEBEX_IAuthorization serialized 
		/// object fields that represent Username and AuthorizationAction columns
		/// </summary>
		public DataSet GetAllUsersAuthorizationsDataSet() {
			return new MITEBEX_DataAdapter().GetDataSet<MITEBEX_IAuthorization>(this._usersRules.ToArray());
		}
		#endregion

		#region Roles
		/// <summary>
		/// Gets all the roles rules in a single dataset of MITEBEX_IAuthorization serialized 
		/// object fields that represent Username and AuthorizationAction columns
		/// </summary>
		public DataSet GetAllRolesAuthorizationsDataSet() {
			return new MITEBEX_DataAdapter().GetDataSet<MITEBEX_IAuthorization>(this._rolesRules.ToArray());
		}
		#endregion

		#region Set the state of an entities

		/// <summary>
		/// Sets the authorization action for the given username 
		/// (to be created if not present)
		/// </summary>
		public void SetUserAuthorization(string username, MITEBEX_AuthorizationAction action) {
			// Only null is rejected here. An empty or blank username still fails when a new entry
			// is created, because the Entity setter validates it.
			if (username == null) {
				throw new MITEBEX_ArgumentException(698, "Cannot set the authorization of a null username", "username");
			}
			// An existing entry is updated in place. It keeps its position in the list, and
			// position matters when rules are evaluated.
			if (this._usersRules.ContainsEntity(username)) {
				this._usersRules[username].AuthorizationAction = action;
			} else {
				this._usersRules.Add(new MITEBEX_Authorization(username, action));
			}
		}

		/// <summary>
		/// Sets the authorization action for the given role 
		/// (to be created if not present)
		/// </summary>
		public void SetRoleAuthorization(string role, MITEBEX_AuthorizationAction action) {
			// Null and empty are rejected here. A blank role still reaches the Entity setter of a
			// new entry and throws there.
			if (string.IsNullOrEmpty(role)) {
				throw new MITEBEX_ArgumentException(699, "Cannot set the authorization of an empty role", "role");
			}
			if (this._rolesRules.ContainsEntity(role)) {
				this._rolesRules[role].AuthorizationAction = action;
			} else {
				this._rolesRules.Add(new MITEBEX_Authorization(role, action));
			}
		}
		#endregion

		#region Tell if an entity is allowed/denied/unspecified

		/// <summary>
		/// Checks if the given role has been found and explicitly set as allowed
		/// in the local set.
		/// </summary>
		public bool IsRoleAllowed(string role) {
			if (string.IsNullOrEmpty(role)) {
				throw new MITEBEX_ArgumentException(700, "Cannot get the authorization of an empty role", "role");
			}
			return GetRoleAuthorization(role) == MITEBEX_AuthorizationAction.Allow;
		}

		/// <summary>
		/// Checks if the given role has been found and explicitly set as denied
		/// in the local set.
		/// </summary>
		public bool IsRoleDenied(string role) {
			if (string.IsNullOrEmpty(role)) {
				throw new MITEBEX_ArgumentException(701, "Cannot get the authorization of an empty role", "role");
			}
			return GetRoleAuthorization(role) == MITEBEX_AuthorizationAction.Deny;
		}

		/// <summary>
		/// Checks if the given role has been found and explicitly set as unspecified
		/// in the local set. If not found the role will be considered as unspecified.
		/// </summary>
		public bool IsRoleUnspecified(string role) {
			if (string.IsNullOrEmpty(role)) {
				throw new MITEBEX_ArgumentException(702, "Cannot get the authorization of an empty role", "role");
			}
			// A role with no entry also counts as unspecified.
			return GetRoleAuthorization(role) == MITEBEX_AuthorizationAction.Unspecified;
		}

		/// <summary>
		/// Checks if the given user has been found and explicitly set as allowed
		/// in the local set.
		/// </summary>
		public bool IsUserAllowed(string username) {
			if (username == null) {
				throw new MITEBEX_ArgumentException(703, "Cannot get the authorization of a null username", "username");
			}
			return GetUserAuthorization(username) == MITEBEX_AuthorizationAction.Allow;
		}

		/// <summary>
		/// Checks if the given user has been found and explicitly set as denied
		/// in the local set.
		/// </summary>
		public bool IsUserDenied(string username) {
			if (username == null) {
				throw new MITEBEX_ArgumentException(704, "Cannot get the authorization of a null username", "username");
			}
			return GetUserAuthorization(username) == MITEBEX_AuthorizationAction.Deny;
		}

		/// <summary>
		/// Checks if the given user has been found and is explicitly set as unspecified
		/// or not found in the local set.
		/// </summary>
		public bool IsUserUnspecified(string username) {
			if (username == null) {
				throw new MITEBEX_ArgumentException(705, "Cannot get the authorization of a null username", "username");
			}
			return GetUserAuthorization(username) == MITEBEX_AuthorizationAction.Unspecified;
		}
		#endregion

		#region Get the authorization status of an specific user/role

		/// <summary>
		/// Gets the user authorization level. If the user is not found an unspecified authorization
		/// level will be returned.
		/// </summary>
		/// <param name="username">The username to check. If null an argument exception will be thrown.</param>
		public MITEBEX_AuthorizationAction GetUserAuthorization(string username) {
			if (username == null) {
				throw new MITEBEX_ArgumentException(706, "Cannot get the authorization of a null username", "username");
			}
			/// check the authorizations
			if (this._usersRules.ContainsEntity(username)) {
				return (MITEBEX_AuthorizationAction)this._usersRules[username].AuthorizationAction;
			}
			return MITEBEX_AuthorizationAction.Unspecified;
		}

		/// <summary>
		/// Gets the role authorization level. If the role is not found an unspecified authorization
		/// level will be returned.
		/// </summary>
		/// <param name="role">The <see cref="System.String"/> role to check. If null or empty an argument exception will be thrown.</param>
		public MITEBEX_AuthorizationAction GetRoleAuthorization(string role) {
			if (string.IsNullOrEmpty(role)) {
				throw new MITEBEX_ArgumentException(707, "Cannot get the authorization of an empty role", "role");
			}
			/// check the authorizations
			if (this._rolesRules.ContainsEntity(role)) {
				return (MITEBEX_AuthorizationAction)this._rolesRules[role].AuthorizationAction;
			}
			return MITEBEX_AuthorizationAction.Unspecified;
		}
		#endregion

		#region Set the state of un user/role/group by using a boolean flag
		/// <summary>
		/// Sets the user authorization action for a username by using a set of boolean flags
		/// that denote which kind of action to assign
		/// </summary>
		public void SetUserAuthorization(string username, bool isAllowed, bool isDenied, bool isUnspecified) {
			if (username == null) {
				throw new MITEBEX_ArgumentException(708, "Cannot set the authorization of a null username", "username");
			}
			// Exactly one flag must be true. All false, or two or more true, throws before
			// anything is changed.
			if (MITEBEX_Utils.CountTrueValues(new bool[] { isAllowed, isDenied, isUnspecified }) != 1) {
				throw new MITEBEX_InvalidOperationException(709, string.Format("Only one boolean flags can be true ! Requested set was: IsAllowed={0}, isDenied={1}, isUnspecified={2}", isAllowed, isDenied, isUnspecified));
			}
			// Because exactly one flag is true, only one of the following branches runs.
			if (isAllowed) {
				this.SetUserAuthorization(username, MITEBEX_AuthorizationAction.Allow);
			}
			if (isDenied) {
				this.SetUserAuthorization(username, MITEBEX_AuthorizationAction.Deny);
			}
			if (isUnspecified) {
				this.SetUserAuthorization(username, MITEBEX_AuthorizationAction.Unspecified);
			}
		}

		/// <summary>
		/// Sets the role authorization action for a role by using a set of boolean flags
		/// that denote which kind of action to assign
		/// </summary>
		public void SetRoleAuthorization(string role, bool isAllowed, bool isDenied, bool isUnspecified) {
			if (string.IsNullOrEmpty(role)) {
				throw new MITEBEX_ArgumentException(710, "Cannot set the authorization of an empty role", "role");
			}
			if (MITEBEX_Utils.CountTrueValues(new bool[] { isAllowed, isDenied, isUnspecified }) != 1) {
				throw new MITEBEX_InvalidOperationException(711, string.Format("Only one boolean flags can be true ! Requested set was: IsAllowed={0}, isDenied={1}, isUnspecified={2}", isAllowed, isDenied, isUnspecified));
			}
			if (isAllowed) {
				this.SetRoleAuthorization(role, MITEBEX_AuthorizationAction.Allow);
			}
			if (isDenied) {
				this.SetRoleAuthorization(role, MITEBEX_AuthorizationAction.Deny);
			}
			if (isUnspecified) {
				this.SetRoleAuthorization(role, MITEBEX_AuthorizationAction.Unspecified);
			}
		}
		#endregion

		#region Evaluate the authorization of a group of identity profiles

		/// <summary>
		/// Evaluates the authorization level of the a dictionary of identities to
		/// the current authorization set
		/// </summary>
		/// <param name="identityProfiles">The identity to consider</param>
		public Dictionary<MITEBEX_IIdentityProfile, MITEBEX_AuthorizationAction> EvaluateAuthorizations(IEnumerable<MITEBEX_IIdentityProfile> identityProfiles) {
			Dictionary<MITEBEX_IIdentityProfile, MITEBEX_AuthorizationAction> ret = new Dictionary<MITEBEX_IIdentityProfile, MITEBEX_AuthorizationAction>();

			// The loop variable has the concrete type, so any other implementation of the
			// interface causes an InvalidCastException. Dictionary.Add throws on a duplicate
			// profile.
			foreach (MITEBEX_IdentityProfile identity in identityProfiles) {
				ret.Add(identity, this.EvaluateAuthorization(identity));
			}
			return ret;
		}

		/// <summary>
		/// Evaluates the authorization level of the a dictionary of identities to
		/// a set of rules for this mapping
		/// </summary>
		/// <param name="identityProfiles">The identity to consider</param>
		public DataSet EvaluateAuthorizationsAsDataSet(IEnumerable<MITEBEX_IIdentityProfile> identityProfiles) {
			Dictionary<MITEBEX_IIdentityProfile, MITEBEX_AuthorizationAction> authorizations = EvaluateAuthorizations(identityProfiles);

			return new MITEBEX_DataAdapter().GetDataSet<MITEBEX_IIdentityProfile, MITEBEX_AuthorizationAction>(authorizations);
		}
		#endregion

		#region Evaluate the authorization of an identity profile

		/// <summary>
		/// Evaluates the authorization level of the identity to the current set. The method performs 
		/// two loops, the first one for the roles and the second one for the username. Users restrictions will be always stronger 
		/// than roles restrictions even if the operation is considered a not allowed one on a role level.
		/// </summary>
		public MITEBEX_AuthorizationAction EvaluateAuthorization(MITEBEX_IIdentityProfile identity) {
			if (identity == null) {
				throw new MITEBEX_ArgumentNullException(712, "identity", "Cannot evaluate the authorizations of a null identity profile");
			}

			// A profile that is SA or in the administrators role is allowed before any rule is
			// read, so no Deny can apply to it.
			if (identity.IsSA || identity.IsInRoleAdministrators) {
				return MITEBEX_AuthorizationAction.Allow;
			}

			// The starting value is Allow, so an identity that matches no rule, or a set with no
			// rules, is allowed.
			MITEBEX_AuthorizationAction ret = MITEBEX_AuthorizationAction.Allow;
			List<MITEBEX_IAuthorization> rols = this._rolesRules.ToList();
			// The list is reversed and every match overwrites ret, so the earliest matching entry
			// in list order is applied last and decides. For example, with [editors: Deny, *:
			// Allow] and a user in editors, the loop sees "*" first and then editors, so the
			// result is Deny.
			rols.Reverse();

			foreach (MITEBEX_Authorization a in rols) {
				// The "*" rule sits inside the per-role loop, so it applies only to identities
				// that have at least one role.
				foreach (string r in identity.Roles) {

					MITEBEX_Authorization o = (MITEBEX_Authorization)a;

					// A string switch compares ordinally and case-sensitively, as does r ==
					// o.Entity.
					switch (o.Entity) {
						case "*":
							ret = a.AuthorizationAction;
							break;
						default:
							if (r == o.Entity) {
								ret = o.AuthorizationAction;
							}
							break;
					}
				}
			}

			// The users pass runs after the roles pass and overwrites ret on any match, so a
			// matching user rule always beats the role result. For example, roles give Deny and
			// [alice: Allow] gives Allow for alice. A users "*" rule matches everyone.
			List<MITEBEX_IAuthorization> usrs = this._usersRules.ToList();
			usrs.Reverse();

			foreach (MITEBEX_Authorization a in usrs) {
				MITEBEX_Authorization o = (MITEBEX_Authorization)a;
				switch (o.Entity) {
					case "*":
						ret = a.AuthorizationAction;
						break;
					case "?":
						// "?" matches only when the profile reports itself as anonymous.
						if (identity.IsAnonymous) {
							ret = a.AuthorizationAction;
						}
						break;
					default:
						if (identity.Username == o.Entity) {
							ret = a.AuthorizationAction;
						}
						break;
				}
			}

			return ret;
		}
		#endregion
		#endregion

		#region Implementation of ICloneable
		/// <summary>
		/// Gets a copy of this object
		/// </summary>
		public object Clone() {
			// Entries are cloned one by one in their original order, so the copy evaluates the
			// same way and shares no entry objects with this set.
			MITEBEX_AuthorizationSet ret = new MITEBEX_AuthorizationSet();

			foreach (MITEBEX_Authorization a in this.UsersRules) {
				ret.UsersRules.Add((MITEBEX_Authorization)a.Clone());
			}
			foreach (MITEBEX_Authorization a in this.RolesRules) {
				ret.RolesRules.Add((MITEBEX_Authorization)a.Clone());
			}

			return ret;
		}
		#endregion
	}
	#endregion
}
