/*
 * Declares a COM-visible contract for any object that exposes one relational content item.
 */
using System.Runtime.InteropServices;

using FenreTix.Classes.Services;
using FenreTix.Classes.GenericInterfaces;

using FenreTix.Classes.Codes;
using FenreTix.Classes.SystemCore;
using FenreTix.Classes.Xml;
using FenreTix.Classes.Globalization;

using FenreTix.Classes.Utils;

using FenreTix.Classes.Events;

using FenreTix.Classes.Security;

using FenreTix.Classes.WPF;

using FenreTix.Classes.MetaData;

using FenreTix.Classes.DesignPatterns.Factory;
using FenreTix.Classes.DesignPatterns.Adapter;


namespace FenreTix.Classes.RelationalContents
{
  [ComVisible(true)]
  public interface MITEBEX_IHasRelationalContentItem
  {
    /// <summary>
    /// Read only here; MITEBEX_IRelationalContentItemContainerSmartWPFControl declares a property
    /// of the same name and type without inheriting this interface.
    /// </summary>
    MITEBEX_IRelationalContentItem ContentItem {get;} 
    
  } // MITEBEX_IHasRelationalContentItem
}
