using System.Runtime.InteropServices;
using System.Xml;

using FenreTix.Classes.Xml;
using FenreTix.Classes.Utils;
using FenreTix.Classes.MetaData;
using FenreTix.Classes.DesignPatterns.Adapter;

namespace FenreTix.Classes.Security {
	#region MITEBEX_Authorization
	/// <summary>
	/// Represents an authorization entry
	/// </summary>
	[ComVisible(true)]
	public class MITEBEX_Authorization : MITEBEX_XmlSerializableDeserializable,
		MITEBEX_IAuthorization {

		#region Fields
		/// <summary>
		/// The actual authorization
		/// </summary>
		private MITEBEX_AuthorizationAction _authorization;

		const string _authorizationTagName = "authorization";
		const string _entityTagName = "entity";

		/// <summary>
		/// The object in which the this authorization entry should apply. Dotted notation
		/// supported.
		/// </summary>
		private string _entity = "?";
		#endregion

		#region Constructors
		/// <summary>
		/// The default constructor keeps the entity "?" and leaves the action at the default value
		/// of the enum.
		/// </summary>
		public MITEBEX_Authorization() {
		}
		public MITEBEX_Authorization(string e) {
			this.Entity = e;
		}
		public MITEBEX_Authorization(MITEBEX_AuthorizationAction a) {
			_authorization = a;
		}
		public MITEBEX_Authorization(string e, MITEBEX_AuthorizationAction a) {
			this.Entity = e;
			_authorization = a;
		}
		#endregion

		#region Properties
		/// <summary>
		/// Gets or sets the authorization action
		/// </summary>
		[MITEBEX_DataInterfaceField(MITEBEX_Direction.InputOutput, MITEBEX_KeyType.DataField)]
		public MITEBEX_AuthorizationAction AuthorizationAction {
			get {
				return _authorization;
			}
			set {
				_authorization = value;
			}
		}

		/// <summary>
		/// Gets or sets the entity username or role name or username or role collection name or role collection
		/// </summary>
		[MITEBEX_DataInterfaceField(MITEBEX_Direction.InputOutput, MITEBEX_KeyType.PrimaryKey)]
		public string Entity {
			get {
				return _entity;
			}
			set {
				// Every constructor that takes a string goes through this check, so an empty or
				// blank entity throws there as well.
				if (!MITEBEX_Utils.HasReadableContent(value)) {
					throw new MITEBEX_ArgumentException(694, "Cannot set an empty, blank or null value for the entity name");
				}
				_entity = value;
			}
		}

		/// <summary>
		/// These three flags are derived from AuthorizationAction and cannot be set. At most one of
		/// them is true for any action.
		/// </summary>
		[MITEBEX_DataInterfaceField(MITEBEX_Direction.InputOutput, MITEBEX_KeyType.DataField)]
		public bool IsAllowed {
			get {
				return AuthorizationAction == MITEBEX_AuthorizationAction.Allow;
			}
		}

		[MITEBEX_DataInterfaceField(MITEBEX_Direction.InputOutput, MITEBEX_KeyType.DataField)]
		public bool IsDenied {
			get {
				return AuthorizationAction == MITEBEX_AuthorizationAction.Deny;
			}
		}

		[MITEBEX_DataInterfaceField(MITEBEX_Direction.InputOutput, MITEBEX_KeyType.DataField)]
		public bool IsUnspecified {
			get {
				return AuthorizationAction == MITEBEX_AuthorizationAction.Unspecified;
			}
		}
		#endregion

		#region Public methods
		/// <summary>
		/// Stores the current object into the given xml file 
		/// </summary>
		public override void SerializeIntoXmlNode(XmlNode parentNode) {
			base.SerializeIntoXmlNode(parentNode);

			// The tag names here must match the ones FromXmlNode reads, or a round trip loses the
			// value.
			SerializationProcessor.SerializeIntoXmlNode(parentNode, _authorization, _authorizationTagName, MITEBEX_TypeSerializationMode.DontSerialize);
			SerializationProcessor.SerializeIntoXmlNode_String(parentNode, _entity, _entityTagName, MITEBEX_TypeSerializationMode.DontSerialize);
		}

		/// <summary>
		/// Initializes the instance with the information found in the given 
		/// xml node recursively using the standard xml deserialization process. The method 
		/// will search for specific tags in the given node
		/// in order to restore the status of the object.
		/// </summary>
		/// <param name="nodo">The node containing the informations used to initialize the object</param>
		public override void FromXmlNode(XmlNode nodo) {
			// This writes the field directly, so the readable-content check of the Entity setter
			// does not apply to deserialized values.
			_authorization = SerializationProcessor.FromParentXmlNode(nodo, _authorization, _authorizationTagName);
			_entity = SerializationProcessor.FromParentXmlNode(nodo, _entity, _entityTagName);
		}

		/// <summary>
		/// Gets a copy of this object
		/// </summary>
		public object Clone() {
			// Cloning goes back through the Entity setter, so it throws if the entity has no
			// readable content.
			return new MITEBEX_Authorization(this.Entity, this.AuthorizationAction);
		}
		#endregion

		#region Public overloaded methods and operators
		/// <summary>
		/// Both objects must refer to the same entity and to the same authorization
		/// </summary>
		public static bool operator !=(MITEBEX_Authorization l1, MITEBEX_Authorization l2) {
			return !(l1 == l2);
		}

		/// <summary>
		/// Both objects must refer to the same entity and to the same authorization
		/// </summary>
		public static bool operator ==(MITEBEX_Authorization l1, MITEBEX_Authorization l2) {
			// The same instance, or two null values, are equal
			if (object.ReferenceEquals(l1, l2))
				return true;
			// One null value is not equal to a non-null one
			if (object.ReferenceEquals(l1, null) || object.ReferenceEquals(l2, null))
				return false;

			// Both objects must refer to the same entity and to the same authorization
			return l1.Entity == l2.Entity && l1.AuthorizationAction == l2.AuthorizationAction;
		}

		public override bool Equals(object obj) {
			if (obj == null) {
				return false;
			}

			MITEBEX_Authorization i = obj as MITEBEX_Authorization;
			// The cast to the class selects the overloaded != operator. That operator tests for
			// null with ReferenceEquals, so it does not recurse.
			if (i != (MITEBEX_Authorization)null) {
				return this.Entity == i.Entity && this.AuthorizationAction == i.AuthorizationAction;
			}
			return false;
		}
		public override int GetHashCode() {
			// ToString contains both the entity and the action, so instances that are equal under
			// Equals get the same hash. For example, both give the hash of "'admin' is Allow".
			return ToString().GetHashCode();
		}
		public override string ToString() {
			return string.Format("'{0}' is {1}", Entity, AuthorizationAction);
		}
		#endregion
	}
	#endregion
}
