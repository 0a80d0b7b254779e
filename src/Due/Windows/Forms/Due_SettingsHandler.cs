using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.IO;
using System.Xml;
using System.Xml.XPath;
using Due.Utils;
using log4net;
using FenreTix.Classes.MetaData;
using FenreTix.Classes.Xml;

namespace Due.Windows.Forms {
  /// <summary>
  /// Carica e memorizza i valori nelle Settings, si appoggia su una collection in ingresso
  /// </summary>
  [System.Runtime.InteropServices.ComVisible(true)]
  public static class Due_SettingsHandler {
    /// <summary>
    /// Memorizzo qui una reference a ApplicationSettings
    /// </summary>
    private static ApplicationSettingsBase _currentSettings;

    /// <summary>
    /// Memorizzo qui chiavi di sistema che devono sempre essere ignorate
    /// </summary>
    private static readonly List<string> _skippedKeys = new List<string>();
    /// <summary>
    /// Log
    /// </summary>
    private static readonly ILog _log = LogManager.GetLogger(typeof (Due_SettingsHandler));

    /// <summary>
    /// Lazy-initialize, copia da CurrentSettings su CurrentSettingsForManagers
    /// </summary>
    private static NameValueCollection _lazySettingsForManagers;

    /// <summary>
    /// Chiave di settings dinamica
    /// </summary>
    public const string DYNAMIC_SETTINGS_KEY = "DynamicSettings";

    /// <summary>
    /// Restituisce un numero che indica quante chiave di default sono da evitare in importazione
    /// </summary>
    public static int DefaultSkippedKeysCount {
      get { return _skippedKeys.Count; }
    }

    /// <summary>
    /// Vero se Ã¨ stato inizializzato
    /// </summary>
    public static bool IsInitialized { get; private set; }

    /// <summary>
    /// Settings come una collection facilmente accessibile a managers e codice
    /// </summary>
    public static NameValueCollection CurrentSettingsForManagers {
      // The first read builds the collection from CurrentSettings, so it throws
      // InvalidOperationException if Initialize has not been called yet; later reads return the
      // same instance.
      get {
        if (_lazySettingsForManagers == null) {
          //Da usare l'inizializzazione posticipata: alla prima richiesta, copio da settings a questa collection
          CopySettingsFromApplicationSettingsToManagersCollection(true);
        }

        return _lazySettingsForManagers;
      }
    }

    /// <summary>
    /// Settings correnti
    /// </summary>
    public static ApplicationSettingsBase CurrentSettings {
      get { return _currentSettings; }
    }

    /// <summary>
    /// Inizializza la reference ai settings, da chiamare all'avvio
    /// </summary>
    /// <param name="settings">Application settings</param>
    /// <exception cref="ArgumentNullException">se capitano degli errori</exception>
    public static void Initialize(ApplicationSettingsBase settings) {
      if (settings == null) {
        throw new ArgumentNullException("settings", "Cannot set null settings");
      }

      if (settings.Properties == null) {
        throw new ArgumentNullException("settings.Properties", "Cannot set null properties");
      }

      if (settings.PropertyValues == null) {
        throw new ArgumentNullException("settings.PropertyValues", "Cannot set null property values");
      }

      if (_log.IsDebugEnabled) {
        _log.DebugFormat("Initializing from {0} settings", settings.Properties.Count);
      }

      _currentSettings = settings;
      // Dropping the cached collection makes the next read of CurrentSettingsForManagers rebuild
      // it from the new settings instead of keeping values from the previous instance.
      _lazySettingsForManagers = null;
      IsInitialized = true;
    }

    /// <summary>
    /// Copia da CurrentSettingsForManagers a _currentSettings
    /// </summary>
    public static void CopySettingsFromManagersCollectionToApplicationSettings() {
      // Keys that match a declared settings property are converted to that property's type; every
      // other key goes into the DynamicSettings bag, so free-form values come back on the next
      // copy in the other direction.
      var keys = CurrentSettingsForManagers.AllKeys;
      foreach (var key in keys) {
        bool setSetting = false;
        // The whole property list is scanned for every key, so the cost grows with keys times
        // properties.
        foreach (Object settingPropertyObj in _currentSettings.Properties) {
          var settingProperty = (SettingsProperty) settingPropertyObj;
          if (settingProperty.Name == key) {
            var value = CurrentSettingsForManagers[settingProperty.Name];
            CurrentSettings[settingProperty.Name] = Due_ReflectionUtils.ExecuteConvert(value, null, settingProperty.PropertyType);
            setSetting = true;
          }
        }

        if (!setSetting) {
          SetValueToDynamicSettings(key, CurrentSettingsForManagers[key]);
        }
      }
    }

    private static bool SetValueToDynamicSettings(string key, string value) {
      if (CurrentSettings == null) {
        _log.Error("Cannot use null current settings");
        return false;
      }

      var dynamicSettingsProperty = GetDynamicSettingsProperty();
      if (dynamicSettingsProperty == null) {
        _log.Error("Cannot find '" + DYNAMIC_SETTINGS_KEY + "' property when writing value for setting key '" + key + "'");
        return false;
      }

      // A missing or wrongly typed DynamicSettings value is replaced by an empty bag before the
      // write, so the first dynamic key starts a new bag.
      var p = CurrentSettings[dynamicSettingsProperty.Name] as MITEBEX_XmlSerializablePropertyBag;
      if (p == null) {
        p = new MITEBEX_XmlSerializablePropertyBag();
        CurrentSettings[dynamicSettingsProperty.Name] = p;
      }

      (CurrentSettings[dynamicSettingsProperty.Name] as MITEBEX_XmlSerializablePropertyBag)[key] = value;
      return true;
    }

    /// <summary>
    /// Restituisce le proprietÃ  che si occupa dei settings dinamici
    /// </summary>
    /// <returns></returns>
    private static SettingsProperty GetDynamicSettingsProperty() {
      // Returns null when the settings class declares no DynamicSettings property; callers log an
      // error and skip the value.
      foreach (SettingsProperty property in _currentSettings.Properties) {
        if (property.Name == DYNAMIC_SETTINGS_KEY) {
          return property;
        }
      }

      return null;
    }

    /// <summary>
    /// Copia da _currentSettings a _lazySettingsForManagers
    /// </summary>
    /// <param name="clearBefore">Se vero, svuota prima</param>
    public static void CopySettingsFromApplicationSettingsToManagersCollection(bool clearBefore) {
      if (_log.IsDebugEnabled) {
        _log.Debug("CopySettingsFromApplicationSettingsToManagersCollection: START");
      }

      if (CurrentSettings == null) {
        throw new InvalidOperationException("Due_SettingsHandler.CurrentSettings is not initialized !");
      }

      // The collection is created once and then reused, so with clearBefore false any keys that no
      // longer exist in the settings stay in it.
      if (_lazySettingsForManagers == null) {
        _lazySettingsForManagers = new NameValueCollection();
      }

      // Svuoto prima ?
      if (clearBefore) {
        if (_log.IsDebugEnabled) {
          _log.Debug("Clearing settings...");
        }

        _lazySettingsForManagers.Clear();
      }

      SettingsPropertyCollection settingsProperties = CurrentSettings.Properties;
      foreach (Object propertyObj in settingsProperties) {
        var property = (SettingsProperty) propertyObj;
        var key = property.Name;
        var value = CurrentSettings[key];
        string valOk;
        if (value != null) {
          valOk = value.ToString();
        }
        else {
          valOk = null;
        }

        // The DynamicSettings property is never copied as one entry: its bag is flattened so each
        // dynamic key is a top-level key. A dynamic key with the same name as a declared property
        // overwrites it or is overwritten by it, depending on enumeration order.
        if (key == Due_SettingsHandler.DYNAMIC_SETTINGS_KEY) {
          var valueAsPropertyBag = value as MITEBEX_XmlSerializablePropertyBag;
          if (valueAsPropertyBag == null) {
            valueAsPropertyBag = new MITEBEX_XmlSerializablePropertyBag();
          }

          foreach (var dynamicKey in valueAsPropertyBag.Keys) {
            SetSettingValueToManagersCollection(dynamicKey, valueAsPropertyBag[dynamicKey]);
          }
        }
        else {
          SetSettingValueToManagersCollection(key, valOk);
        }
      }

      if (_log.IsDebugEnabled) {
        _log.DebugFormat("CopySettingsFromApplicationSettingsToManagersCollection: END ({0} settings)", _lazySettingsForManagers.Count);
      }
    }

    /// <summary>
    /// Aggiunge o modifica un valore a _lazySettingsForManagers, che contiene le configurazioni per i managers
    /// </summary>
    /// <param name="key">Chiave</param>
    /// <param name="valOk">Valore</param>
    private static void SetSettingValueToManagersCollection(string key, string valOk) {
      bool contains = false;

      // The existing keys are checked first so that a repeated key replaces the value; Add on
      // NameValueCollection would append a second value under the same key.
      string[] allKeys = _lazySettingsForManagers.AllKeys;
      for (int i = 0; i < allKeys.Length; i++) {
        if (allKeys[i] == key) {
          contains = true;
          break;
        }
      }

      if (contains) {
        _lazySettingsForManagers[key] = valOk;
      }
      else {
        _lazySettingsForManagers.Add(key, valOk);
      }
    }

    /// <summary>
    /// Esegue una copia delle precedenti settings
    /// </summary>
    /// <remarks>
    /// Usato in aggiornamento versione del programma
    /// </remarks>
    public static void CopySettingsFromPreviousVersion() {
      //Salvo nuovo file di configurazione
      CurrentSettings.Upgrade();
      // Upgrade only changes the in-memory values, so Save is needed before the collection is
      // refreshed from them.
      CurrentSettings.Save();
      CopySettingsFromApplicationSettingsToManagersCollection(false);
    }

    /// <summary>
    /// Salva le configurazioni attuali
    /// </summary>
    /// <param name="backup">Se vero, salva una copia di backup della configurazione originale</param>
    /// <param name="overwriteOriginal">Non utilizzato</param>
    public static void Save(bool backup, bool overwriteOriginal) {
      CurrentSettings.Save();
      try {
        if (backup) {
          BackupAppConfig();
        }
      }
      catch (Exception e) {
        _log.Error("Save - BackupAppConfig", e);
      }
    }

    /// <summary>
    /// Sovrascrittura dell'application configuration
    /// </summary>
    public static void OverwriteAppConfig() {
      string originalConfigurationFile = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile;
      // This rewrites the exe configuration file in place, with values taken from CurrentSettings
      // and no backup.
      XmlDocument d = FillSettingsDomForConfigurationFileFromCurrentSettings(new FileInfo(originalConfigurationFile));
      d.Save(originalConfigurationFile);
    }

    /// <summary>
    /// Esegue un backup della configurazione di sistema
    /// </summary>
    public static void BackupAppConfig() {
      FileInfo originalFile = new FileInfo(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile);
      XmlDocument d = FillSettingsDomForConfigurationFileFromCurrentSettings(originalFile);
      FileInfo configBackupFile = GetBackupFileForOriginalFile(originalFile);
      d.Save(configBackupFile.FullName);
    }

    /// <summary>
    /// Restituisce un dom caricando il file originale, e modificando il nodo userSettings/blah/setting[@name]/value[0]
    /// </summary>
    /// <param name="filePath">File da cui caricare il dom</param>
    /// <returns></returns>
    private static XmlDocument FillSettingsDomForConfigurationFileFromCurrentSettings(FileInfo filePath) {
      var document = new XmlDocument();
      document.Load(filePath.FullName);
      // A configuration file without userSettings is returned unchanged. Only the first child of
      // userSettings, the section for one settings class, is edited.
      var userSettingsNode = document.DocumentElement["userSettings"];
      if (userSettingsNode == null) {
        return document;
      }

      XmlElement u = (XmlElement) userSettingsNode.ChildNodes[0];
      SettingsPropertyCollection settings = CurrentSettings.Properties;
      XPathNavigator navigator = document.CreateNavigator();
      foreach (Object settingObj in settings) {
        var theSetting = (SettingsProperty) settingObj;

        var currentValue = CurrentSettings[theSetting.Name];
        // The setting name is put into the XPath as is, so a name containing a single quote gives
        // an invalid expression.
        string xpath = "setting[@name='" + theSetting.Name + "']/value";
        var nodeToEdit = u.SelectSingleNode(xpath);

        if (nodeToEdit == null) {
          _log.InfoFormat("Node not found with path '{0}'. A new node will be created...", xpath);

          // Se il nodo non esiste devo crearlo
          XmlElement valueElement = document.CreateElement("value");

          // A new scalar setting is written as a CDATA String value, an Xml-serialized one as its XML. The DynamicSettings bag is
          // written as Xml, wrapped in an element named after the bag type, which is the shape
          // ImportSettingProperty expects.
          var serializeAsValue = "String";
          if (theSetting.Name == DYNAMIC_SETTINGS_KEY) {
            var asPropertyBag = currentValue as MITEBEX_XmlSerializablePropertyBag;
            if (asPropertyBag == null) {
              asPropertyBag = new MITEBEX_XmlSerializablePropertyBag();
            }

            XmlNode propertyBagXml = asPropertyBag.ToXmlNode();

            XmlElement propertyBagRootNode = document.CreateElement(typeof (MITEBEX_XmlSerializablePropertyBag).Name);
            valueElement.AppendChild(propertyBagRootNode);

            propertyBagRootNode.AppendChild(document.ImportNode(propertyBagXml, true));

            serializeAsValue = "Xml";
          }
          else if (theSetting.SerializeAs == SettingsSerializeAs.Xml && currentValue != null) {
            var serializedDocument = new XmlDocument();
            serializedDocument.LoadXml((string) CurrentSettings.PropertyValues[theSetting.Name].SerializedValue);
            valueElement.AppendChild(document.ImportNode(serializedDocument.DocumentElement, true));
            serializeAsValue = "Xml";
          }
          else {
            XmlCDataSection cDataSection = document.CreateCDataSection(Due_StringUtils.ToString(currentValue, string.Empty));
            valueElement.AppendChild(cDataSection);
          }

          XmlElement settingNode = document.CreateElement("setting");
          settingNode.AppendChild(valueElement);

          XmlAttribute settingNodeAttribute = document.CreateAttribute("name");
          settingNodeAttribute.Value = theSetting.Name;
          settingNode.Attributes.Append(settingNodeAttribute);

          XmlAttribute settingNodeSerializedAsAttribute = document.CreateAttribute("serializeAs");
          settingNodeSerializedAsAttribute.Value = serializeAsValue;
          settingNode.Attributes.Append(settingNodeSerializedAsAttribute);

          u.AppendChild(settingNode);
        }
        else {
          if (theSetting.Name == DYNAMIC_SETTINGS_KEY) {
            var asPropertyBag = currentValue as MITEBEX_XmlSerializablePropertyBag;
            if (asPropertyBag == null) {
              asPropertyBag = new MITEBEX_XmlSerializablePropertyBag();
            }

            XmlNode propertyBagXml = asPropertyBag.ToXmlNode();

            XmlElement propertyBagRootNode = document.CreateElement(typeof (MITEBEX_XmlSerializablePropertyBag).Name);
            // RemoveAll clears the old bag content before the new one is appended, so a save never
            // leaves two bags under the same value element.
            nodeToEdit.RemoveAll();
            nodeToEdit.AppendChild(propertyBagRootNode);

            propertyBagRootNode.AppendChild(document.ImportNode(propertyBagXml, true));
          }
          else if (theSetting.SerializeAs == SettingsSerializeAs.Xml && currentValue != null) {
            var serializedDocument = new XmlDocument();
            serializedDocument.LoadXml((string) CurrentSettings.PropertyValues[theSetting.Name].SerializedValue);
            nodeToEdit.RemoveAll();
            nodeToEdit.AppendChild(document.ImportNode(serializedDocument.DocumentElement, true));
          }
          else {
            nodeToEdit.InnerText = Due_StringUtils.ToString(currentValue, string.Empty);
          }
        }
      }
      return document;
    }

    /// <summary>
    /// Restituisce il file di backup per il file originale
    /// </summary>
    /// <param name="fi">Originale</param>
    private static FileInfo GetBackupFileForOriginalFile(FileInfo fi) {
      var targetDirectory = GetConfigurationBackupFolder();
      // Ticks in the name keep backups apart, for example
      // app.exe.config.636000000000000000.config; two backups within the same tick would overwrite
      // each other.
      return new FileInfo(Path.Combine(targetDirectory.FullName, fi.Name + "." + DateTime.Now.Ticks + ".config"));
    }

    /// <summary>
    /// Restituisce la cartella in cui scrivere i backup degli xml
    /// </summary>
    /// <returns></returns>
    public static DirectoryInfo GetConfigurationBackupFolder() {
      var fi = new FileInfo(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile);
      // The folder sits next to the configuration file and is created on first use.
      var targetDirectory = new DirectoryInfo(Path.Combine(fi.Directory.FullName, "ConfigurationBackups"));
      if (!targetDirectory.Exists) {
        targetDirectory.Create();
      }
      return targetDirectory;
    }

    /// <summary>
    /// Carica settings da un file, restituisce il totale delle proprietÃ  caricate
    /// </summary>
    /// <param name="settingsFilePath">Percorso del file da cui caricare</param>
    /// <param name="backupFirst">Se vero, esegue un backup della configurazione attuale</param>
    /// <param name="settingsThatMustNotBeOverwrittenFromFile">Lista di settings che non devono mai essere sovrascritti</param>
    public static Due_SettingsImportResult LoadSettingsFromFile(string settingsFilePath, bool backupFirst, List<string> settingsThatMustNotBeOverwrittenFromFile) {
      if (backupFirst) {
        BackupAppConfig();
      }

      var result = new Due_SettingsImportResult();

      XmlDocument document = new XmlDocument();
      // With no resolver, DTDs and external entities in the imported file are not fetched.
      document.XmlResolver = null;
      document.Load(settingsFilePath);
      // The file must have userSettings with at least one child; otherwise the next line throws a
      // NullReferenceException or an ArgumentOutOfRangeException.
      XmlElement u = document.DocumentElement["userSettings"];
      XmlElement userSettingsContainer = (XmlElement) u.ChildNodes[0];
      SettingsPropertyCollection settings = CurrentSettings.Properties;
      XPathNavigator navigator = document.CreateNavigator();
      foreach (Object settingObj in settings) {
        var theSetting = (SettingsProperty) settingObj;

        // Keys in the caller's list and the default skipped keys both count as Discarded. Loaded
        // counts every property that was attempted, even one with no matching node in the file.
        if ((settingsThatMustNotBeOverwrittenFromFile != null && settingsThatMustNotBeOverwrittenFromFile.Contains(theSetting.Name)) || _skippedKeys.Contains(theSetting.Name)) {
          result.Discarded++;
          continue;
        }

        ImportSettingProperty(userSettingsContainer, theSetting);
        result.Loaded++;
      }

      CurrentSettings.Save();
      // The collection is not cleared first, so dynamic keys missing from the imported file keep
      // their old values there.
      CopySettingsFromApplicationSettingsToManagersCollection(false);
      return result;
    }

    /// <summary>
    /// Aggiunge una chiave di default da non importare
    /// </summary>
    /// <param name="key">Chiave</param>
    public static void AddDefaultSkippedKey(string key) {
      if (!_skippedKeys.Contains(key)) {
        _skippedKeys.Add(key);
      }
    }

    /// <summary>
    /// Esegue l'import di una sola proprietÃ  settings, cercandola in userSettingsContainer
    /// </summary>
    /// <param name="userSettingsContainer">userSettings/blah/</param>
    /// <param name="property">ProprietÃ  Settings</param>
    private static void ImportSettingProperty(XmlElement userSettingsContainer, SettingsProperty property) {
      var xpath = "setting[@name='" + property.Name + "']/value";
      var nodeToImport = userSettingsContainer.SelectSingleNode(xpath);
      if (nodeToImport != null) {
        if (property.PropertyType.IsEnum) {
          // Enum values are parsed by name, case-sensitively; an unknown name throws and stops the
          // import before Save is called.
          CurrentSettings[property.Name] = Enum.Parse(property.PropertyType, nodeToImport.InnerText);
        }
        else if (property.Name == DYNAMIC_SETTINGS_KEY) {
          // A bag whose value node does not hold exactly one element named after the bag type is
          // silently ignored.
          if (nodeToImport.ChildNodes.Count == 1 && nodeToImport.ChildNodes[0].Name == typeof (MITEBEX_XmlSerializablePropertyBag).Name) {
            MITEBEX_XmlSerializablePropertyBag propertyBag = new MITEBEX_XmlSerializablePropertyBag();

            propertyBag.FromXmlString(nodeToImport.ChildNodes[0].InnerXml, MITEBEX_EncodingXml.UTF8);

            CurrentSettings[property.Name] = propertyBag;
          }
        }
        else if (typeof (IConvertible).IsAssignableFrom(property.PropertyType)) {
          // Convert.ChangeType uses the current culture, so numbers and dates written under
          // another culture can fail to parse.
          CurrentSettings[property.Name] = Convert.ChangeType(nodeToImport.InnerText, property.PropertyType);
        }
        else {
          var importedValue = new SettingsPropertyValue(property);
          importedValue.SerializedValue = property.SerializeAs == SettingsSerializeAs.Xml ? nodeToImport.InnerXml : nodeToImport.InnerText;
          CurrentSettings[property.Name] = importedValue.PropertyValue;
        }
      }
    }

    /// <summary>
    /// Carica settings da un file
    /// </summary>
    /// <param name="settingsFilePath">Percorso del file da cui caricare</param>
    /// <param name="backupFirst">Se vero, esegue un backup della configurazione attuale</param>
    public static int LoadSettingsFromFile(string settingsFilePath, bool backupFirst) {
      return LoadSettingsFromFile(settingsFilePath, backupFirst, null).Loaded;
    }

    /// <summary>
    /// Salva l'attuale configurazione managers conservando eventuali informazioni che possono essere intercettate al cambiamento dei valori
    /// </summary>
    public static void SaveFromManagersAndReload() {
      // The collection is pushed into the settings, saved with a backup, then copied back so that
      // values added to the bag are visible again.
      CopySettingsFromManagersCollectionToApplicationSettings();
      Save(true, true);
      CopySettingsFromApplicationSettingsToManagersCollection(false);
    }

    /// <summary>
    /// Salva l'attuale configurazione manager da application settings conservando eventuali informazioni che possono essere intercettate al cambiamento dei valori
    /// </summary>
    public static void SaveFromApplicationSettingsAndReload() {
      CopySettingsFromApplicationSettingsToManagersCollection(false);
      Save(true, true);
    }
  }

  /// <summary>
  /// Result structure for importing settings
  /// </summary>
  [System.Runtime.InteropServices.ComVisible(true)]
  public sealed class Due_SettingsImportResult {
    /// <summary>
    /// Ctor
    /// </summary>
    public Due_SettingsImportResult() {
      Loaded = 0;
      Discarded = 0;
    }

    /// <summary>
    /// Restituisce quante settings sono state caricate
    /// </summary>
    public int Loaded { get; set; }
    /// <summary>
    /// Restituisce quante settings sono state scartate
    /// </summary>
    public int Discarded { get; set; }

    /// <summary>
    /// Restituisce quante settings sono state processate
    /// </summary>
    public int Total {
      get { return Loaded + Discarded; }
    }
  }
}
