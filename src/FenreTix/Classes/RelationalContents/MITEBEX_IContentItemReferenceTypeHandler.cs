/*
 * Declares the COM-visible contract for a handler bound to one kind of content item reference. It
 * joins service behaviour, XML and data-source serialization, saving, and loading or detaching by
 * an MITEBEX_ICode with a name and a friendly name. On top of these it adds the type string the
 * handler covers and an icon URI.
 */
using System.Runtime.InteropServices;
using System.Web.UI;
using System.Windows.Forms;

using System.Xml.Schema;
using System.Xml.Serialization;


using FenreTix.Classes.Services;
using FenreTix.Classes.GenericInterfaces;

using FenreTix.Classes.Codes;
using FenreTix.Classes.SystemCore;
using FenreTix.Classes.Xml;
using FenreTix.Classes.Globalization;
using FenreTix.Classes.DataSource;

using FenreTix.Classes.Utils;

using FenreTix.Classes.Events;

using FenreTix.Classes.Security;

using FenreTix.Classes.MetaData;
using FenreTix.Classes.Text;

using FenreTix.Classes.DesignPatterns.Factory;
using FenreTix.Classes.DesignPatterns.Adapter;

using FenreTix.Classes.DesignPatterns.Provider;
using FenreTix.Classes.DesignPatterns.Observer;



namespace FenreTix.Classes.RelationalContents
{
  [ComVisible(true)]
  public interface MITEBEX_IContentItemReferenceTypeHandler :
  MITEBEX_IService,
  MITEBEX_IHasXmlNodeTagName,
  MITEBEX_IXmlSerializableDeserializable,
  MITEBEX_IHasSerializationProcessor,
  MITEBEX_IDataSourceSerializable,
  MITEBEX_IDataSourceDeserializable,
  MITEBEX_IHasSerializatioDeserializationDataSource,
  MITEBEX_ISave,
  MITEBEX_IDetach<MITEBEX_ICode>,
  MITEBEX_ILoad<MITEBEX_ICode>,
  MITEBEX_IHasName_Get,
  MITEBEX_IHasName_Get<string>,
  MITEBEX_IHasFriendlyName,
  MITEBEX_IHasFriendlyName<string>
  {
    /// <summary>
    /// The reference type string that this handler answers for, read only.
    /// </summary>
    string HandledType { get; }
    
    /// <summary>
    /// Icon location given as a plain string; the interface sets no format or base for it.
    /// </summary>
    string IconUri { get; }
  };
}
