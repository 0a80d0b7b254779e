/*
 * Describes a user by username and roles, and can be written to and read from XML. Anonymity is
 * read from the username alone: null, empty or "?" counts as anonymous. Every constructor chains
 * through the one that trims the username. Roles come from a single role, a list or a role
 * provider, and strings without readable content are skipped. The sa and administrator flags, the
 * never-empty name, the code string and ToString are all derived from the username and the role
 * list.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Xml;
using System.Xml.Serialization;
using FenreTix.Classes.Codes;
using FenreTix.Classes.DesignPatterns.Adapter;
using FenreTix.Classes.MetaData;
using FenreTix.Classes.Services;
using FenreTix.Classes.Utils;
using FenreTix.Classes.Xml;
using FenreTix_Platform.Properties;

namespace FenreTix.Classes.Security
{
    [ComVisible(true)]
    [Serializable]
    public class MITEBEX_IdentityProfile :
    MITEBEX_XmlSerializableDeserializable,
    MITEBEX_IIdentityProfile
    {
        [MITEBEX_DataInterfaceField(MITEBEX_Direction.Output,
            MITEBEX_KeyType.DataField)]
        public bool IsInRoleAdministrators
        {
            get
            {
                // Exact, case-sensitive match on the role list, so a role named "administrators"
                // does not count.
                return IsInRole(RoleAdministrators);
            }
        }

        [MITEBEX_DataInterfaceField(MITEBEX_Direction.Output,
            MITEBEX_KeyType.DataField)]
        public bool IsSA
        {
            get
            {
                // Case-sensitive, so a username of "SA" is not the super administrator.
                return Username == UsernameSA;
            }
        }

		public static string RoleAdministrators
        {
            get
            {
                return "Administrators";
            }
        }

		public static string UsernameSA
		{
			get
			{
				return "sa";
			}
		}
        
        string _username = string.Empty;

        [MITEBEX_DataInterfaceField(MITEBEX_Direction.Output,
			MITEBEX_KeyType.DataField)]
        public bool IsAnonymous
        {
            get
            {
                // Only the constructors trim: a username of " " set through the property is not
                // anonymous, while the same value given to a constructor becomes empty and is.
                return _username == AnonymousEntities ||
                       string.IsNullOrEmpty(_username);
            }
        }

        [MITEBEX_DataInterfaceField(MITEBEX_Direction.InputOutput,
            MITEBEX_KeyType.PrimaryKey)]
        public string Username
        {
            get
            {
                return _username;
            }
            set
            {
                _username = value;
            }
        }

        [MITEBEX_DataInterfaceField(MITEBEX_Direction.InputOutput,
        MITEBEX_KeyType.PrimaryKey)]
        public string NeverEmptyUsername
        {
            get
            {
                // An empty username reads as "?" here, while Username still returns the empty
                // string.
                if (IsAnonymous)
                {
                    // anonymous
                    return MITEBEX_IdentityProfile.AnonymousEntities;
                }

                return Username;
            }
        }

        MITEBEX_XmlSerializableStringList _roles
            = new MITEBEX_XmlSerializableStringList();

        public string[] Roles
        {
            get
            {
                return _roles.ToArray();
            }
        }

        [MITEBEX_DataInterfaceField(MITEBEX_Direction.Output,
            MITEBEX_KeyType.DataField)]
        public string RolesCSV
        {
            get
            {
                return MITEBEX_Utils.GetCSV(Roles);
            }
        }

        public MITEBEX_IdentityProfile(){}
        public MITEBEX_IdentityProfile(
            string username) : this()
        {
            // Trimming means "  bob " is stored as "bob", and a name made only of spaces becomes
            // empty and therefore anonymous.
            _username = MITEBEX_Utils.SafeCastToString(
                username).Trim();
        }
        public MITEBEX_IdentityProfile(
            string username,
            System.Web.Security.RoleProvider roleProvider) 
            : this(username)
        {
            #region Checks

            if (roleProvider == null)
            {
                throw new 
                    MITEBEX_ArgumentNullException(723,
                    "roleProvider",
                    "Cannot initialize an identity descriptor " +
                    "without a valid Role Provider");
            }

            #endregion;

            // The provider is asked with the untrimmed username, while the profile stores the
            // trimmed one; if the stored name is anonymous and any role comes back, LoadRoles
            // throws.
            LoadRoles(roleProvider.GetRolesForUser(username));
        }
        public MITEBEX_IdentityProfile(
            string username, string role) : this(username)
        {
            // This constructor adds the role without the anonymous check that LoadRoles makes.
            if (MITEBEX_Utils.HasReadableContent(role))
            {
                _roles.Add(role);
            }
        }
        public MITEBEX_IdentityProfile(
            string username, IEnumerable<string> roles) : this(username)
        {
            LoadRoles(roles);
        }

        /// <summary>
        /// Gives a profile for which both IsSA and IsInRoleAdministrators are true.
        /// </summary>
        public static MITEBEX_IdentityProfile CreateSuperAdministrator()
        {
            return new MITEBEX_IdentityProfile(UsernameSA,
				RoleAdministrators);
        }

        public static MITEBEX_IdentityProfile CreateAnonymousUser()
        {
            return new MITEBEX_IdentityProfile(AnonymousEntities);
        }

        /// <summary>
        /// Loads the roles from an enumerable
        /// </summary>
        /// <param name="roles">The given roles</param>
        void LoadRoles(IEnumerable<string> roles)
        {
            if (roles != null)
            {
                foreach (string role in roles)
                {
                    #region Checking

                    // The check sits inside the loop, so an anonymous profile with a null or empty
                    // role list passes; it throws only once a role is enumerated, whether readable
                    // or not.
                    if (IsAnonymous)
                    {
                        throw new
                            MITEBEX_ArgumentException(724,
                            "If the username is not specified, " +
                            "the given roles list must be null too");
                    }

                    #endregion

                    if (MITEBEX_Utils.HasReadableContent(role))
                        _roles.Add(role);
                }
            }
        }

        #region Xml tags

        const string _usernameTagName = "username";
        const string _rolesTagName = "roles";

        #endregion

        public override void SerializeIntoXmlNode(
            XmlNode parentNode)
        {
            // Base data goes first, then the username and the role list under their own tags.
            base.SerializeIntoXmlNode(parentNode);

            SerializationProcessor.SerializeIntoXmlNode_String(
                parentNode, _username, _usernameTagName,
                MITEBEX_TypeSerializationMode.DontSerialize);

            SerializationProcessor.SerializeIntoXmlNode_IXmlSerializable(
                parentNode, _roles, _rolesTagName,
                MITEBEX_TypeSerializationMode.DontSerialize);
        }
        public override void FromXmlNode(XmlNode nodo)
        {
            _username = SerializationProcessor.FromParentXmlNode_String(
                nodo, _usernameTagName, string.Empty);

            // Username and roles are both replaced from the node, so nothing held before
            // deserialization survives.
            _roles = SerializationProcessor
                .FromParentXmlNode_IXmlDeserializable
                <MITEBEX_XmlSerializableStringList>(
                nodo, _rolesTagName,
                new MITEBEX_XmlSerializableStringList());
        }

        public bool IsInRole(string role)
        {
            foreach (string curr in _roles)
            {
                if (role == curr)
                {
                    return true;
                }
            }

            return false;
        }

		public const string AnonymousEntities = "?";
		public const string AllEntities = "*";

        #region MITEBEX_IHasCodeString Members

        [MITEBEX_DataInterfaceField(MITEBEX_Direction.Output,
            MITEBEX_KeyType.PrimaryKey)]
        public string CodeString
        {
            // Setting the code string sets the username as given, without trimming.
            get
            {
                return Username;
            }
            set
            {
                Username = value;
            }
        }

        public override string ToString()
        {
            if (IsAnonymous)
            {
				// Anonymous users are shown with the localized resource text rather than "?" or an
				// empty string.
				return Resources.MITEBEX_IdentityProfile_AnonymousUser;
            }

            return Username;
        }

        #endregion
    }
}
