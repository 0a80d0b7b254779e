/*
 * Declares one reference whose owner is a relational content item. On top of the inherited facets,
 * it adds creation and last-update action descriptors and the owning content-items service. It
 * also adds ValueContentType, which classifies Value, plus SetValue and SetTypeByValueAsFileName.
 * The inherited facets cover code, name, description, value, culture name, extended properties and
 * metadata, XML round-tripping, identity-driven authorization, reset and substitution rules.
 */
using System.Web.Services;
using System.Xml.Serialization;
using System.Web.Mail;
using System.ComponentModel;

using FenreTix.Classes.Xml;
using FenreTix.Classes.GenericInterfaces;
using FenreTix.Classes.Utils;
using FenreTix.Classes.Security;
using FenreTix.Classes.Business;
using FenreTix.Classes.Text;
using FenreTix.Classes.Log;
using FenreTix.Classes.MetaData;
using FenreTix.Classes.Trace;
using FenreTix.Classes.DataSource;
using FenreTix.Classes.Codes;
using FenreTix.Classes.Globalization;
using FenreTix.Classes.DesignPatterns.Adapter;

namespace FenreTix.Classes.RelationalContents
{
	/// <summary>
	/// Summary description for MITEBEX_IContent.
	/// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public interface MITEBEX_IContentItemReference : MITEBEX_IXmlSerializableDeserializable, MITEBEX_IdentityAuthorizationDrivenObject, MITEBEX_IHasOwner<MITEBEX_IRelationalContentItem>, MITEBEX_IHasCode<MITEBEX_ICode>, MITEBEX_IHasCodeString, MITEBEX_IHasDescription<string>, MITEBEX_IHasName<string>, MITEBEX_IHasValue<string>, MITEBEX_IResettable, MITEBEX_IApplySubstitutionRules, MITEBEX_IHasExtendedProperties, MITEBEX_IHasExtendedMetadata, MITEBEX_IHasRFC1766CultureName
    {
        /// <summary>
        /// Get-only, as is the creation descriptor below. Both are tagged as InputOutput data
        /// fields and shown under the Status category.
        /// </summary>
        [MITEBEX_DataInterfaceField(MITEBEX_Direction.InputOutput, MITEBEX_KeyType.DataField)]
        [Browsable(true), Description("The date of the last modification made to the item"), Category("Status")]
        MITEBEX_IActionDescriptor LastUpdateDescriptor { get; }
        [MITEBEX_DataInterfaceField(MITEBEX_Direction.InputOutput, MITEBEX_KeyType.DataField)]
        [Browsable(true), Description("The creation date of the item"), Category("Status")]
        MITEBEX_IActionDescriptor CreationDescriptor { get; }
        MITEBEX_IContentItemsService Provider { get; }
        string  SetTypeByValueAsFileName();
        /// <summary>
        /// The only member added here that has a setter, and the only attributed one without a
        /// Category.
        /// </summary>
        [MITEBEX_DataInterfaceField(MITEBEX_Direction.InputOutput, MITEBEX_KeyType.DataField)]
        [Browsable(true), Description("The type of the reference, that classifies the Value field")]
        string  ValueContentType { set; get; }
		/// <summary>
		/// Sets the string value through a method; ValueContentType, which classifies that value,
		/// is set separately.
		/// </summary>
		void SetValue(string v);

    }
}
