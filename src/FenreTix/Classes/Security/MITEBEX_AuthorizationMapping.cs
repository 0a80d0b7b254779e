using System;
using System.Data;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using FenreTix.Classes.Xml;
using FenreTix.Classes.Utils;
using FenreTix.Classes.GenericInterfaces;

namespace FenreTix.Classes.Security {
	#region MITEBEX_AuthorizationMapping
	/// <summary>
	/// Represents a set of authorization rules bounded 
	/// </summary>
	[ComVisible(true)]
	public sealed class MITEBEX_AuthorizationMapping : MITEBEX_XmlSerializablePropertyBag<MITEBEX_IAuthorizationSet>,
		MITEBEX_IAuthorizationMapping {

		#region Constructors
		public MITEBEX_AuthorizationMapping() {
		}

		public MITEBEX_AuthorizationMapping(bool sM, MITEBEX_IAuthorizationSet dV)
			: base(sM, dV) {
		}
		#endregion

		/// <summary>
		/// checks if there is an object named by the given identifier
		/// in the list
		/// </summary>
		public bool Contains(string mappingKey) {
			// This is a linear scan over all pairs using case-sensitive string equality. Its cost
			// grows with the number of mappings.
			foreach (KeyValuePair<string, MITEBEX_IAuthorizationSet> k in this) {
				if (k.Key == mappingKey) {
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Ensures that the anonymous user has an specific authorization
		/// action.
		/// </summary>
		/// <param name="forceNewValue">If true the value will be forced, otherwise will be set only if a previous value hasn't been already set</param>
		public void EnsureAnonymousUserAuthorization(MITEBEX_AuthorizationAction action, bool forceNewValue) {
			// This applies to every set in the mapping. An empty mapping does nothing.
			foreach (KeyValuePair<string, MITEBEX_IAuthorizationSet> k in this) {
				k.Value.EnsureAnonymousUserAuthorization(action, forceNewValue);
			}
		}

		/// <summary>
		/// This supplies a pair with an empty key and a fresh, empty set.
		/// </summary>
		protected override KeyValuePair<string, MITEBEX_IAuthorizationSet> GetNewKVPInstance() {
			return new KeyValuePair<string, MITEBEX_IAuthorizationSet>(string.Empty, new MITEBEX_AuthorizationSet());
		}

		#region Set all the entity at once
		/// <summary>
		/// An unknown key gets a new empty set on first use, so the Allow and Deny methods never
		/// fail for a missing mapping. This happens even when entities is empty. The lambda chooses
		/// which list, users or roles, receives the entries.
		/// </summary>
		private void SetAuthorizations(string mappingKey, Func<MITEBEX_IAuthorizationSet, MITEBEX_IAuthorizationsList> authList, IEnumerable<string> entities, MITEBEX_AuthorizationAction action) {
			if (!ContainsKey(mappingKey)) {
				this.Add(mappingKey, new MITEBEX_AuthorizationSet());
			}

			foreach (string e in entities) {
				// How a duplicate entity is handled is up to AddEntity of the chosen list.
				authList(this[mappingKey]).AddEntity(e, action);
			}
		}
		#endregion

		#region Set the users rules at once

		public void AllowUsers(string mappingKey, IEnumerable<string> users) {
			SetAuthorizations(mappingKey, s => s.UsersRules, users, MITEBEX_AuthorizationAction.Allow);
		}

		public void DenyUsers(string mappingKey, IEnumerable<string> users) {
			SetAuthorizations(mappingKey, s => s.UsersRules, users, MITEBEX_AuthorizationAction.Deny);
		}

		#endregion

		#region Set the roles rules at once

		public void AllowRoles(string mappingKey, IEnumerable<string> roles) {
			SetAuthorizations(mappingKey, s => s.RolesRules, roles, MITEBEX_AuthorizationAction.Allow);
		}

		public void DenyRoles(string mappingKey, IEnumerable<string> roles) {
			SetAuthorizations(mappingKey, s => s.RolesRules, roles, MITEBEX_AuthorizationAction.Deny);
		}

		#endregion

		#region Find the authorization level of given identity for a specific operation using the given mapping of rules
		/// <summary>
		/// Returns the authorization level of the given user rights/roles against the given mapping.
		/// </summary>
		/// <param name="mappingKey">The mapping string identifier</param>
		/// <param name="username">The username</param>
		/// <param name="userRoles">The assiged roles</param>
		public MITEBEX_AuthorizationAction GetUserAuthorization(string mappingKey, string username, IEnumerable<string> userRoles) {
			// An unknown mapping throws here rather than evaluating as Unspecified.
			if (!ContainsKey(mappingKey)) {
				throw new MITEBEX_ArgumentException(695, string.Format("The given mapping '{0}' doesn't exists", MITEBEX_Utils.SafeCastToString(mappingKey)), "mappingKey");
			}

			// A new profile is built from the username and roles, so any other state of the
			// caller's identity is not passed on.
			return this[mappingKey].EvaluateAuthorization(new MITEBEX_IdentityProfile(username, userRoles));
		}

		/// <summary>
		/// Returns the authorization level of the given user rights/roles against the given mapping.
		/// </summary>
		/// <param name="mappingKey">The mapping string identifier</param>
		/// <param name="identity">The identity to evaluate against the given set</param>
		public MITEBEX_AuthorizationAction EvaluateAuthorization(string mappingKey, MITEBEX_IIdentityProfile identity) {
			if (identity != null) {
				return GetUserAuthorization(mappingKey, identity.Username, identity.Roles);
			}
			// A null identity is evaluated as an empty username with no roles.
			return GetUserAuthorization(mappingKey, string.Empty, new string[] { });
		}
		#endregion

		#region Find the authorization level of given identities for a specific operation using the given mapping of rules
		/// <summary>
		/// Evaluates the authorization level of the a dictionary of identities to
		/// a set of rules for this mapping
		/// </summary>
		/// <param name="mappingKey">The mapping key name</param>
		/// <param name="identityProfiles">The identity to consider</param>
		public Dictionary<MITEBEX_IIdentityProfile, MITEBEX_AuthorizationAction> EvaluateAuthorizations(string mappingKey, IEnumerable<MITEBEX_IIdentityProfile> identityProfiles) {
			if (!ContainsKey(mappingKey)) {
				throw new MITEBEX_ArgumentException(696, string.Format("The given mapping '{0}' doesn't exists", MITEBEX_Utils.SafeCastToString(mappingKey)), "mappingKey");
			}

			return this[mappingKey].EvaluateAuthorizations(identityProfiles);
		}

		/// <summary>
		/// Evaluates the authorization level of the a dictionary of identities to
		/// a set of rules for this mapping
		/// </summary>
		/// <param name="mappingKey">The mapping key name</param>
		/// <param name="identityProfiles">The identity to consider</param>
		public DataSet EvaluateAuthorizationsAsDataSet(string mappingKey, IEnumerable<MITEBEX_IIdentityProfile> identityProfiles) {
			if (!ContainsKey(mappingKey)) {
				throw new MITEBEX_ArgumentException(697, string.Format("The given mapping '{0}' doesn't exists", MITEBEX_Utils.SafeCastToString(mappingKey)), "mappingKey");
			}

			return this[mappingKey].EvaluateAuthorizationsAsDataSet(identityProfiles);
		}
		#endregion

		#region Implementation of ICloneable
		/// <summary>
		/// Gets a copy of this object
		/// </summary>
		public object Clone() {
			// Each set is cloned, so changing the copy's rules leaves the original sets untouched.
			MITEBEX_AuthorizationMapping ret = new MITEBEX_AuthorizationMapping();

			foreach (KeyValuePair<string, MITEBEX_IAuthorizationSet> k in this) {
				ret.Add(k.Key, (MITEBEX_IAuthorizationSet)k.Value.Clone());
			}

			return ret;
		}
		#endregion
	}
	#endregion
}
