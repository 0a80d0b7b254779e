/*
 * Declares an identity with a readable and writable username and read-only flags for administrator
 * role, SA and anonymous status. Its roles are given both as an array and as a CSV string, and a
 * per-role test is included. MITEBEX_DataInterfaceField attributes tag members with a direction
 * and key type; Username and NeverEmptyUsername are both marked InputOutput primary keys.
 */
using System.Xml.Serialization;
using System.Runtime.InteropServices;
using FenreTix.Classes.Xml;
using FenreTix.Classes.DesignPatterns.Adapter;
using FenreTix.Classes.Codes;
using FenreTix.Classes.MetaData;

namespace FenreTix.Classes.Security
{
    /// <summary>
    /// 
    /// NOTA PER IL PROGETTISTA: 
    /// ----------------------
    /// Valorizzare l'interface dell'identità specifica in sottoclassi
    /// 
    /// </summary>
    [ComVisible(true)]
    public interface MITEBEX_IIdentityProfile :
        MITEBEX_IXmlSerializableDeserializable,
        MITEBEX_IHasCodeString
    {

        #region Abstracted Properties Metadata

        [MITEBEX_DataInterfaceField(MITEBEX_Direction.Output, MITEBEX_KeyType.DataField)]
        bool IsInRoleAdministrators { get; }

        [MITEBEX_DataInterfaceField(MITEBEX_Direction.Output, MITEBEX_KeyType.DataField)]
        bool IsSA { get; }

        [MITEBEX_DataInterfaceField(MITEBEX_Direction.Output, MITEBEX_KeyType.DataField)]
        bool IsAnonymous { get; }

        [MITEBEX_DataInterfaceField(MITEBEX_Direction.InputOutput, MITEBEX_KeyType.PrimaryKey)]
        string Username { get; set; }
        
        [MITEBEX_DataInterfaceField(MITEBEX_Direction.InputOutput, MITEBEX_KeyType.PrimaryKey)]
        string NeverEmptyUsername { get; }

        /// <summary>
        /// Roles carries no MITEBEX_DataInterfaceField attribute, unlike RolesCSV, so only the
        /// string form is tagged as an output data field.
        /// </summary>
        string[] Roles { get; }

        [MITEBEX_DataInterfaceField(MITEBEX_Direction.Output, MITEBEX_KeyType.DataField)]
        string RolesCSV { get; }

        #endregion

        #region Methods

        bool IsInRole(string role);

        #endregion

    }

}
