/*
 * Declares a COM-visible smart WPF control that holds a relational content item and has access to
 * the system core.
 */
using System.Runtime.InteropServices;
using System.Xml.Schema;
using System.Xml.Serialization;


using FenreTix.Classes.Codes;
using FenreTix.Classes.DataSource;



using FenreTix.Classes.GenericInterfaces;

using FenreTix.Classes.Globalization;


using FenreTix.Classes.Services;

using FenreTix.Classes.Security;

using FenreTix.Classes.SystemCore;

using FenreTix.Classes.Utils;


using FenreTix.Classes.WPF;

using FenreTix.Classes.Xml;

namespace FenreTix.Classes.RelationalContents.WPF
{
  [ComVisible(true)]
  public interface MITEBEX_IRelationalContentItemContainerSmartWPFControl : 
  MITEBEX_ISmartWPFControl,
  MITEBEX_IHasSystemCore<MITEBEX_ISystemCore>
  {
    /// <summary>
    /// Declared directly on the control rather than by inheriting
    /// MITEBEX_IHasRelationalContentItem, so code typed against that interface cannot see this
    /// control through it.
    /// </summary>
    MITEBEX_IRelationalContentItem ContentItem {get;}
    
  }; // MITEBEX_IRelationalContentItemContainerSmartWPFControl
}
