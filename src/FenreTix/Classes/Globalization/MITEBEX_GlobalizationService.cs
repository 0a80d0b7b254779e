/*
 * Keeps the application's list of supported cultures, where the entry at index 0 is the default
 * culture. Reset puts a fresh list holding only en-US in the shared _supportedCultures field.
 * FromXmlNode replaces that list with the one read from the supportedCultures element and rejects
 * a null or empty result. SerializeIntoXmlNode writes the list back under the same tag.
 * RFC1766CultureName and ToString both read the field, so ToString reports "NOT YET INITIALIZED"
 * until Reset or deserialization has assigned it.
 */
using System;
using System.Runtime.InteropServices;
using System.Xml;

using log4net;

using FenreTix.Classes.DataSource;
using FenreTix.Classes.DesignPatterns.Adapter;
using FenreTix.Classes.Services;
using FenreTix.Classes.Utils;

namespace FenreTix.Classes.Globalization
{
  /// <summary>
  /// This is the default globalization service's implementation    
  /// </summary>
  [ComVisible(true)]
  public class MITEBEX_GlobalizationService : MITEBEX_Service, MITEBEX_IGlobalizationService
  {
    #region Statics
    private static ILog _log = LogManager.GetLogger(typeof(MITEBEX_GlobalizationService));    
    #endregion

    /// <summary>
    /// The given service is passed straight to the base constructor; the culture list stays null
    /// here until Reset or FromXmlNode runs.
    /// </summary>
    public MITEBEX_GlobalizationService(MITEBEX_IService o)
      : base(o)
    { 
    }
    public override string Name
    {
      get { return "Globalization subsystem"; }
    }
    public override string ToString()
    {
      if (_supportedCultures == null)
        return Name + " (NOT YET INITIALIZED)";
      // Example: for a list holding "es-ES" then "en-US", this yields "Globalization subsystem
      // (supporting 2 languages with es-ES as default)". A non-null but empty list makes
      // RFC1766CultureName throw here.
      return Name + String.Format(" (supporting {0} languages with {1} as default)",
        _supportedCultures.Count, RFC1766CultureName);
    }

    #region MITEBEX_IGlobalizationService Members
    #region SupportedCultures related
    /// <summary>
    /// Null until Reset or FromXmlNode assigns it. Index 0 is the default culture returned by
    /// RFC1766CultureName.
    /// </summary>
    private MITEBEX_CultureNamesList _supportedCultures;
    private const string _supportedCulturesTagName = "supportedCultures";

    public MITEBEX_ICultureNamesList SupportedCultures
    {
      get { return _supportedCultures; }
    }

    [MITEBEX_DataInterfaceField(MetaData.MITEBEX_Direction.Output, MetaData.MITEBEX_KeyType.DataField)]
    public string RFC1766CultureName 
    {
      get 
      {
        // An empty list throws a coded exception instead of an index error, so callers get a clear
        // message when no default culture exists.
        if (_supportedCultures.Count < 1)
          throw new MITEBEX_Exception(0x32CL, "A default RFC1766 Culture Name was not specified");
        return _supportedCultures[0];
      }
    }
    #endregion
    #endregion

    #region MITEBEX_XmlSerializableDeserializable Members
    #region Serialization

    public override void SerializeIntoXmlNode(XmlNode parentNode)
    {
      // The base class writes its own content into parentNode first, then the culture list follows
      // as a child element.
      base.SerializeIntoXmlNode(parentNode);
      // The type name is not written, so the reader must already know the element holds an
      // MITEBEX_CultureNamesList.
      SerializationProcessor.SerializeIntoXmlNode<MITEBEX_CultureNamesList>(
        parentNode, this._supportedCultures,
        _supportedCulturesTagName, Xml.MITEBEX_TypeSerializationMode.DontSerialize);
    }
    #endregion
    #region Deserialization

    public override void FromXmlNode(XmlNode nodo)
    {
      /* not use CheckConfigurationDeserialization here. See comments 
       * for MOCL-1133 */
      base.FromXmlNode(nodo);
      // Clear needs the field to be non-null, so Reset must have run before FromXmlNode. The
      // emptied instance is then handed to the reader below along with the tag name.
      _supportedCultures.Clear();
      _supportedCultures = ((Xml.MITEBEX_IXmlDeserializer)this.SerializationProcessor).FromParentXmlNode<MITEBEX_CultureNamesList>(nodo,
        this._supportedCultures, _supportedCulturesTagName);
      // The null and empty checks ensure that, once deserialization succeeds, RFC1766CultureName
      // has an entry at index 0 to return.
      if (_supportedCultures == null)
        throw new MITEBEX_InvalidOperationException(0x503L,
          "Unable to initialize, the supported cultures list is null");
      if (_supportedCultures.Count == 0)
        throw new MITEBEX_InvalidOperationException(0x504L,
          "Unable to initialize, the supported cultures list is empty");
      // The guard skips building the debug string when debug logging is off.
      if (_log.IsDebugEnabled)
        _log.Debug(GetType() + ".SupportedCultures = " + _supportedCultures);
    }
    #endregion
    #endregion 

    #region MITEBEX_IResetable Members

    public override void Reset()
    {
      try
      {
        base.Reset();
        // A new list replaces the old one rather than clearing it, so the culture list is restored
        // to en-US as the only and default entry.
        _supportedCultures = new MITEBEX_CultureNamesList();
        _supportedCultures.Add(new System.Globalization.CultureInfo("en-US"));
      } catch(Exception x){
        // Any failure during the reset, including one from base.Reset, is wrapped with the
        // original exception kept as the inner exception.
        throw new Classes.GenericInterfaces.MITEBEX_ResetException(0x47EL, "Error while resetting the globalization sub system", x);
      }
    }

    #endregion
  }
}
