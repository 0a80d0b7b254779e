/*
 * Declares the central relational content item contract, visible to COM. An item combines factory
 * creation, XML and data-source serialization, saving, deleting, resetting, extended properties,
 * names and descriptions. It also takes authorization through a manager and identity rules,
 * culture naming, substitution rules and translation. On top it adds creation and update
 * descriptors, the list of references it depends on, a settable culture, the owning service, a
 * short-name change event, cloning into another culture, and integer forms of the authorization
 * setters.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Web.UI;

using System.Xml.Schema;
using System.Xml.Serialization;


using FenreTix.Classes.Services;
using FenreTix.Classes.GenericInterfaces;

using FenreTix.Classes.Codes;
using FenreTix.Classes.SystemCore;
using FenreTix.Classes.Xml;
using FenreTix.Classes.Globalization;

using FenreTix.Classes.Utils;

using FenreTix.Classes.Events;

using FenreTix.Classes.Security;

using FenreTix.Classes.MetaData;
using FenreTix.Classes.Text;

using FenreTix.Classes.DataSource;

using FenreTix.Classes.DesignPatterns.Factory;
using FenreTix.Classes.DesignPatterns.Adapter;

using FenreTix.Classes.DesignPatterns.Provider;
using FenreTix.Classes.DesignPatterns.Observer;

using FenreTix.Classes.Business;


using FenreTix.Classes.Translations;



namespace FenreTix.Classes.RelationalContents
{
  [ComVisible(true)]
  public interface MITEBEX_IRelationalContentItem :
  MITEBEX_IFactoryGeneratedObject,
  MITEBEX_IXmlSerializableDeserializable,
  MITEBEX_IHasExtendedProperties,
  MITEBEX_IDataSourceSerializable,
  MITEBEX_IDataSourceDeserializable,
  MITEBEX_IDataSourceDeletable,
  MITEBEX_ISave, 
  MITEBEX_IDelete, 
  MITEBEX_IHasAuthorizationManager,
  MITEBEX_IResettable,
  MITEBEX_IHasName, 
  MITEBEX_IHasDescription<MITEBEX_ITextParagraphList>,
  MITEBEX_IHasShortName, 
  MITEBEX_IHasShortDescription,
  MITEBEX_IdentityAuthorizationDrivenObject,
  MITEBEX_IHasRFC1766CultureName,
  MITEBEX_IHasReadOnlyRFC1766CultureName,
  MITEBEX_IApplySubstitutionRules, 
  MITEBEX_ITranslatable
  {
    /// <summary>
    /// MITEBEX_DataInterfaceField marks properties that map to data-source fields and gives their
    /// direction; CreationDate is Output only, while each other marked property here is
    /// InputOutput.
    /// </summary>
    [Category("Contents")]
    [Browsable(true)]
    [Description("The creation date for this item")]
    [MITEBEX_DataInterfaceField(MITEBEX_Direction.Output, MITEBEX_KeyType.DataField)]
    DateTime CreationDate
    { 
      get; 
    }
    
    
    /// <summary>
    /// Settable as a whole list, unlike the descriptors below, so the references can be replaced in
    /// one assignment.
    /// </summary>
    [Category("Contents")]
    [Browsable(true)]
    [Description("The inner and outer references and dependencies used by this item")]
    [MITEBEX_DataInterfaceField(MITEBEX_Direction.InputOutput, MITEBEX_KeyType.DataField)]
    MITEBEX_IContentItemReferenceList ReferencesList
    { 
      get; set;
    }
    
    
    /// <summary>
    /// This property and CreationDescriptor are get-only yet marked InputOutput; any writing has to
    /// go through the implementing class, because this interface gives no setter.
    /// </summary>
    [Category("Status")]
    [Browsable(true)]
    [Description("The date of the last modification made to the item")]
    [MITEBEX_DataInterfaceField(MITEBEX_Direction.InputOutput, MITEBEX_KeyType.DataField)]
    MITEBEX_IActionDescriptor LastUpdateDescriptor
    { 
      get; 
    }
    
    
    [Category("Status")]
    [Browsable(true)]
    [Description("The creation date of the item")]
    [MITEBEX_DataInterfaceField(MITEBEX_Direction.InputOutput, MITEBEX_KeyType.DataField)]
    MITEBEX_IActionDescriptor CreationDescriptor
    { 
      get; 
    }
    
    
    /// <summary>
    /// Carries a string in MITEBEX_EventArgs; the interface does not say whether it is the old or
    /// the new short name.
    /// </summary>
    event EventHandler<MITEBEX_EventArgs<string>> ShortNameChanged;
    
    /// <summary>
    /// Typed as the full MITEBEX_IContentItemsService, so an item can reach the styles source, code
    /// conversion and reference handlers through it.
    /// </summary>
    MITEBEX_IContentItemsService Provider
    {get;}
    
    /// <summary>
    /// Settable and marked InputOutput, alongside the culture name members inherited from the RFC
    /// 1766 interfaces.
    /// </summary>
    [MITEBEX_DataInterfaceField(MITEBEX_Direction.InputOutput, MITEBEX_KeyType.DataField)]
    System.Globalization.CultureInfo Culture { get; set;}
    
    
    /// <summary>
    /// Takes the target culture as a name string rather than a CultureInfo, together with the
    /// identity the clone is made for.
    /// </summary>
    void CloneToNewCulture(string cultureName, MITEBEX_IIdentityProfile identity);
    
    #region AuthorizationDrivenObject Methods
    /// <summary>
    /// Integer forms of the authorization setters, for COM callers. The value should map to
    /// MITEBEX_AuthorizationAction: 0 Deny, 1 Allow, 2 Unspecified.
    /// </summary>
    void SetUserAuthorizationByInt(string entity, int authorizationAction);
    /// <summary>
    /// Role counterpart of the user setter; an int outside 0 to 2 has no named enum member, and the
    /// interface leaves its handling to implementations.
    /// </summary>
    void SetRoleAuthorizationByInt(string entity, int authorizationAction);
    #endregion AuthorizationDrivenObject Methods

  }; //MITEBEX_IRelationalContentItem
}
