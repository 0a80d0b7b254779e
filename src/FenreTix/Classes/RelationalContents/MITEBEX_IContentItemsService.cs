/*
 * Extends the content items provider into a service. It adds a read-only culture name, a styles
 * data source, conversion of raw code strings into localized keys, the table of supported
 * reference type handlers, and a file extension for the rendering cache.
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


using FenreTix.Classes.Security;


using FenreTix.Classes.DesignPatterns.Observer;

using System.Web.Configuration;


namespace FenreTix.Classes.RelationalContents
{
  [ComVisible(true)]
  public interface MITEBEX_IContentItemsService : 
  MITEBEX_IContentItemsProvider,
  MITEBEX_IHasReadOnlyRFC1766CultureName
  {
    MITEBEX_IDAL StylesSource { get; }
    
    /// <summary>
    /// throwsOnError chooses whether a bad raw code raises an error; what is returned when it does
    /// not throw is left to implementations.
    /// </summary>
    MITEBEX_ILocalizedPrefixedTimeCode GetLocalizeCode(string rawCode, bool throwsOnError);
    
    /// <summary>
    /// String-keyed handler table through which the service looks up reference types.
    /// </summary>
    MITEBEX_IContentItemReferenceTypeHandlersList SupportedContentItemsReferencesTypes { get; }
    
    string RCIRenderingCacheExtension { get; }
  };
}
