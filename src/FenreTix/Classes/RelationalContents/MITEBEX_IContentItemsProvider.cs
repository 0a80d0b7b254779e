/*
 * Declares the full content items provider contract, visible to COM. It serves and creates
 * MITEBEX_IItemHandler objects as a provider and abstract factory, raises observer notifications,
 * and loads by code. It lists supported cultures and searches items into arrays, DataSets and
 * authorization-mapped DataSets. It also supplies a default authorization mapping and XML
 * scripting handlers, and adds file-extension checks for images, downloads and media, each paired
 * with a settable list of search patterns.
 */
using System.Runtime.InteropServices;

using System.Runtime.Serialization.Formatters.Binary;

using System.Xml.Serialization;
using System.Xml.Schema;


using FenreTix;
using FenreTix.Classes.Xml;

using FenreTix.Classes.Events;

using FenreTix.Classes.Utils;

using FenreTix.Classes.Codes;
using FenreTix.Classes.Globalization;
using FenreTix.Classes.DataSource;

using FenreTix.Classes.DesignPatterns.Provider;
using FenreTix.Classes.DesignPatterns.Adapter;

using FenreTix.Classes.DesignPatterns.Factory;
using FenreTix.Classes.DesignPatterns.Observer;

using FenreTix.Classes.Services;
using FenreTix.Classes.GenericInterfaces;
using FenreTix.Classes.Scripting;

using FenreTix.Classes.Security;

using System.Web.Configuration;

namespace FenreTix.Classes.RelationalContents
{
  [ComVisible(true)]
  public interface MITEBEX_IContentItemsProvider :
  MITEBEX_IProvider, 
  MITEBEX_ISimpleProvider<MITEBEX_IItemHandler>,
  MITEBEX_IGenericAbstractFactory<MITEBEX_IItemHandler>,
  MITEBEX_IObserverNotificationGenerator,
  MITEBEX_IService,
  MITEBEX_IXmlSerializableDeserializable,
  MITEBEX_ILoad<MITEBEX_ICode>,
  MITEBEX_IHasSupportedCultures,
  MITEBEX_IContentItemsProviderCap, 
  MITEBEX_IFindAsArrayBySearchString<MITEBEX_IRelationalContentItem>,
  MITEBEX_IFindAsDataSetBySearchString,
  MITEBEX_IFindAsDataSet,
  MITEBEX_IFindAsIdentityAuthorizedMappingDataSetBySearchString,
  MITEBEX_IFindAsUsernameAuthorizedMappingDataSetBySearchString,
  MITEBEX_IDefaultAuthorizationMappingProvider,
  MITEBEX_IHasXmlScriptingCapabilities
  { 
    /// <summary>
    /// Settable, so the accepted image patterns can change at run time; IsImage tests one extension
    /// rather than a pattern.
    /// </summary>
    string[] ImageFilesSearchPatterns {get; set;}
    
    /// <summary>
    /// Each Is method takes a single extension string; the interface does not say whether a leading
    /// dot or letter case matters.
    /// </summary>
    bool IsMedia(string extension); 
    bool IsDownload(string extension); 
    bool IsImage(string extension);
    /// <summary>
    /// Pattern lists that pair with IsDownload and IsMedia in the same way that
    /// ImageFilesSearchPatterns pairs with IsImage.
    /// </summary>
    string[] DownloadFilesSearchPatterns {get; set;} 
    string[] MediaFilesSearchPatterns {get; set;}
    
  }; // MITEBEX_IContentItemsProvider
}
