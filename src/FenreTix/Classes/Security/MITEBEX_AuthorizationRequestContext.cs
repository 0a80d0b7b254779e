/*
 * Records one authorization request: the identity, the requested mapping key, the target object,
 * the resulting action and an optional friendly description. All of them are set only through the
 * constructors and exposed read-only. ToString turns the fields into an English sentence, with
 * placeholder wording for missing values. FriendlyDescription returns the stored description, or
 * falls back to that sentence.
 */
using System.Runtime.InteropServices;
using System.Runtime.Serialization.Formatters;

using FenreTix.Classes.Utils;
using FenreTix.Classes.Reflection;
using FenreTix.Classes.GenericInterfaces;

namespace FenreTix.Classes.Security {
	#region MITEBEX_AuthorizationRequestContext
	/// <summary>
	/// Represents the context when a request for authorization is performed
	/// </summary>
	[ComVisible(true)]
	public class MITEBEX_AuthorizationRequestContext : MITEBEX_IHasFriendlyDescription,
		MITEBEX_IImpersonated {

		#region Fields
		private MITEBEX_IIdentityProfile _identity;
		private string _requestedOperationMappingKey = string.Empty;
		private MITEBEX_AuthorizationAction _result;
		private object _targetObject;

		private string _friendlyDescription = string.Empty;
		#endregion

		#region Properties
		public MITEBEX_IIdentityProfile Identity {
			get {
				return _identity;
			}
		}

		public object TargetObject {
			get {
				return _targetObject;
			}
		}

		public string RequestedOperationMappingKey {
			get {
				return _requestedOperationMappingKey;
			}
		}

		public MITEBEX_AuthorizationAction Result {
			get {
				return _result;
			}
		}
		#endregion

		#region Constructors

		public MITEBEX_AuthorizationRequestContext(MITEBEX_IIdentityProfile identity, string requestedOperationMappingKey, object targetObject, MITEBEX_AuthorizationAction result)
			: this(identity, requestedOperationMappingKey, targetObject, result, string.Empty) {
		}

		/// <summary>
		/// No argument is checked. Identity, key and target may all be null, and ToString
		/// substitutes placeholder text for them.
		/// </summary>
		public MITEBEX_AuthorizationRequestContext(MITEBEX_IIdentityProfile identity, string requestedOperationMappingKey, object targetObject, MITEBEX_AuthorizationAction result, string friendlyDescription) {
			this._identity = identity;
			this._requestedOperationMappingKey = requestedOperationMappingKey;
			this._targetObject = targetObject;
			this._result = result;
			this._friendlyDescription = friendlyDescription;
		}
		#endregion

		/// <summary>
		/// Gets a detailed string representation of the current object
		/// </summary>
		public override string ToString() {
			return ToString(true);
		}

		/// <summary>
		/// Gets a detailed string representation of the current object
		/// </summary>
		/// <param name="includeFriendlyDescription">Specifies if should be included the friendly description of the context</param>
		public string ToString(bool includeFriendlyDescription) {
			// For a null identity, key "read", null target and result Deny, the text is "An
			// unspecified identity requested to perform a 'read' operation on an unspecified
			// object and the underlying business logic replied with an 'Deny' authorization." This
			// assumes "read" passes HasReadableContent.
			string strRet = string.Empty;

			/// An identity or none
			strRet += _identity == null ? "An unspecified identity" : string.Format("The identity '{0}'", this._identity);

			/// The requested operation
			strRet += " requested to perform a ";
			// A key that fails HasReadableContent, including a null one, is reported as
			// "unspecified" instead of being quoted.
			strRet += !(MITEBEX_Utils.HasReadableContent(_requestedOperationMappingKey)) ? "unspecified" : string.Format("'{0}'", _requestedOperationMappingKey);
			strRet += " operation on ";
			strRet += _targetObject == null ? "an unspecified object" : string.Format("the object '{0}'", this._targetObject);

			strRet += string.Format(" and the underlying business logic replied with an '{0}' authorization.", _result);

			// The description goes last, after one space. It is added only when the caller asks
			// for it and HasReadableContent accepts it.
			if (MITEBEX_Utils.HasReadableContent(_friendlyDescription) && includeFriendlyDescription) {
				strRet += " " + _friendlyDescription;
			}

			return strRet;
		}
		public string FriendlyDescription {
			get {
				// The fallback calls ToString(true). It is reached only when the description is
				// not readable, so the description is never appended to its own fallback.
				if (MITEBEX_Utils.HasReadableContent(this._friendlyDescription)) {
					return this._friendlyDescription;
				} else {
					return this.ToString();
				}
			}
		}
	}
	#endregion
}
