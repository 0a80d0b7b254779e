/*
 * Declares the list of references owned by a relational content item, inheriting XML
 * round-tripping, search and DataSet export. References are added in three argument forms, each
 * returning a MITEBEX_ICode. They are looked up or tested by code string or value, and searched by
 * text and reference type for an identity profile.
 */
using System;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Windows.Forms;
using System.Security;

using FenreTix.Classes.Xml;
using FenreTix.Classes.Business;
using FenreTix.Classes.Security;
using FenreTix.Classes.Globalization;
using FenreTix.Classes.Text;
using FenreTix.Classes.Codes;
using FenreTix.Classes.MetaData;
using System.Data;
using FenreTix.Classes.DesignPatterns.Adapter;
using FenreTix.Classes.GenericInterfaces;
using System.Runtime.CompilerServices;

namespace FenreTix.Classes.RelationalContents
{
	/// <summary>
	/// Summary description for MITEBEX_IContentItemReferenceList.
	/// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public interface MITEBEX_IContentItemReferenceList : MITEBEX_IXmlSerializableDeserializableList<MITEBEX_IContentItemReference>, MITEBEX_IFindAsArrayBySearchString<MITEBEX_IContentItemReference>, MITEBEX_IFindAsDataSet, MITEBEX_IHasOwner<MITEBEX_IRelationalContentItem>, MITEBEX_IApplySubstitutionRules, MITEBEX_IXmlSerializableDeserializable
    {
        FenreTix.Classes.Membership.MITEBEX_IRoleSubSystem RoleSubSystem { get; }
        MITEBEX_IContentItemsService Provider { get; }
        MITEBEX_ICode Add(string n, string v, string t);
        MITEBEX_ICode Add(MITEBEX_IRelationalContentItem rci);
        MITEBEX_ICode Add(Uri uri);
        void Remove(MITEBEX_IRelationalContentItem rci);
        /// <summary>
        /// The new modifier hides the inherited indexer, so lookups and assignments by code string
        /// work with MITEBEX_IContentItemReference directly.
        /// </summary>
        new MITEBEX_IContentItemReference this[string code]  { 
			get; set; 
		}
        MITEBEX_IContentItemReference TryGetByCodeString(string code);
        bool ContainsCodeString(string code);
        bool ContainsValue(string code);
        MITEBEX_IContentItemReference[] FindAsArrayBySearchString(string searchString, string referenceType, MITEBEX_IIdentityProfile identity);
        DataSet FindAsDataSetBySearchString(string searchString, string referenceTypeName, MITEBEX_IIdentityProfile identity);
        /// <summary>
        /// DataObjectMethod with Select and true marks this as the default select method offered to
        /// data source designers such as ObjectDataSource. Unlike the searches above, it takes a
        /// mappingKey and a username instead of an identity profile.
        /// </summary>
        [System.ComponentModel.DataObjectMethod(System.ComponentModel.DataObjectMethodType.Select, true)]
        DataSet FindAsUsernameAuthorizedMappingDataSetBySearchStringLoosyType(string searchString, string referenceTypeName, string mappingKey, string username);
        /// <summary>
        /// Returns a list of this same interface for referenceTypeName, so its members are
        /// available on the result too.
        /// </summary>
        MITEBEX_IContentItemReferenceList GetByType(string referenceTypeName);
    }
}
