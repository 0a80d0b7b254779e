/*
 * Gives every manager an identity, a shared configuration source and typed access to its settings.
 * The settings come from one configuration manager held in a static field, so all managers see the
 * same source unless a subclass overrides ConfigManager. Each instance caches the collection it
 * got on its first read. The get and set methods pass that cached collection to Due_SettingsUtils
 * or write to it directly, with absolute keys derived from this manager. GetDiagnostics extends
 * the base list with checks that this source and its settings exist.
 */
using System;
using Due.Data;
using Due.Events;
using log4net;
using System.Collections.Specialized;
using Due.Utils;
using Due.Globalization;
using Due.Sys.Diagnosys;

namespace Due.Sys
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public class Due_BaseManager : Due_LocalizedDiagnosableObject, Due_IBaseManager, Due_INotConfigurableManager, Due_IHasSettingsCollection, Due_IDiagnosable, Due_ILocalizedStringProvider, Due_ISettingsRetriever
    {
        #region LOG4NET
        static readonly ILog _log = LogManager.GetLogger(typeof(Due_BaseManager));
        #endregion

        #region Constructors
        public Due_BaseManager()
            : base()
        {
        }
        #endregion Constructors

        #region Fields
        /// <summary>
        /// Created per instance, so two managers of the same type differ by Guid while sharing the
        /// same Key.
        /// </summary>
        private Guid _guid = Guid.NewGuid();

        #endregion Fields

        #region Properties
        public Guid Guid
        {
            get
            {
                return _guid;
            }
            private set
            {
                _guid = value;
            }
        }

        /// <summary>
        /// Defaults to the full type name, so every instance of one class shares a Key. ToString
        /// shows it next to the short name, e.g. "Due_BaseManager(Due.Sys.Due_BaseManager)".
        /// </summary>
        public virtual string Key
        {
            get
            {
                return this.GetType().FullName;
            }
        }

        /// <summary>
        /// Filled on the first read and then kept, so a later change of ConfigManager does not
        /// reach a manager that has already read its settings. While the source is null nothing is
        /// cached, and the next read tries again.
        /// </summary>
        NameValueCollection _settings = null;
        public NameValueCollection ManagerConfigurationSettings
        {
            get
            {
                if (_settings == null)
                {
                    // With the base ConfigManager getter this cannot happen, since that getter
                    // creates a manager when none is set; the check matters only for overrides.
                    if (this.ConfigManager == null) { return null; }
                    _settings = this.ConfigManager.ManagerConfigurationSettings;
                }

                return _settings;
            }
        }


        /// <summary>
        /// Static, so one configuration manager serves every Due_BaseManager. Assigning it affects
        /// all of them, and assigning null makes the next read create a fresh
        /// Due_ConfigurationManager.
        /// </summary>
        private static Due_IConfigurationManager _lazyConfigManager = null;
        public virtual Due_IConfigurationManager ConfigManager
        {
            get
            {
                if (_lazyConfigManager == null)
                {
                    _lazyConfigManager = new Due_ConfigurationManager();
                }
                return _lazyConfigManager;
            }
            set
            {
                _lazyConfigManager = value;
            }
        }
        #endregion Properties

        #region Methods

        #region ISettingsRetriever implementation

        public T GetAbsoluteSetting<T>(String key)
        {
            return Due_SettingsUtils.GetAbsoluteSetting<T>(this.ManagerConfigurationSettings, this, key);
        }

        public bool HasSetting(String key)
        {
            return Due_SettingsUtils.HasSetting(this.ManagerConfigurationSettings, key);
        }

        public String GetSimpleSetting(String key)
        {
            return Due_SettingsUtils.GetSimpleSetting(this.ManagerConfigurationSettings, key);
        }

        public String GetSimpleSetting(String key, String defaultIfNull)
        {
            return Due_SettingsUtils.GetSimpleSetting(this.ManagerConfigurationSettings, key, defaultIfNull);
        }

        public T GetSimpleSetting<T>(string key)
        {
            return Due_SettingsUtils.GetSimpleSetting<T>(this.ManagerConfigurationSettings, key);
        }
        
        public T GetSimpleSetting<T>(string key, T defaultIfNull)
        {
            return Due_SettingsUtils.GetSimpleSetting<T>(this.ManagerConfigurationSettings, key, defaultIfNull);
        }
        
        public String GetAbsoluteSetting(String key)
        {
            return Due_SettingsUtils.GetAbsoluteSetting(this.ManagerConfigurationSettings, this, key);
        }


        public String GetAbsoluteSetting(String key, String defaultIfNull)
        {
            return Due_SettingsUtils.GetAbsoluteSetting(this.ManagerConfigurationSettings, this, key, defaultIfNull);
        }

        public T GetAbsoluteSetting<T>(string key, T defaultIfNull)
        {
            return Due_SettingsUtils.GetAbsoluteSetting<T>(this.ManagerConfigurationSettings, this, key, defaultIfNull);
        }
        
        /// <summary>
        /// Writes under the key from GetAbsoluteSettingConfigKey, storing the value as text. If the
        /// settings collection is null, this throws NullReferenceException.
        /// </summary>
        public void SetAbsoluteSetting<T>(string key, T val)
        {
            this.ManagerConfigurationSettings[GetAbsoluteSettingConfigKey(key)] = Due_StringUtils.ToString(val, string.Empty);
        }

        public void SetSimpleSetting<T>(string key, T val)
        {
            this.ManagerConfigurationSettings[key] = Due_StringUtils.ToString(val, string.Empty);
        }

        public string GetAbsoluteSettingConfigKey(string simpleKy)
        {
            return Due_SettingsUtils.GetAbsoluteSettingConfigKey(this, simpleKy);
        }
        #endregion ISettingsRetriever implementations

        /// <summary>
        /// The two checks run when a descriptor's delegate is invoked, not here, so they report the
        /// state at test time. Any error while building the list becomes a failed descriptor
        /// instead of an exception.
        /// </summary>
        public override Due_DiagnosysDescriptorsList GetDiagnostics()
        {
            Due_DiagnosysDescriptorsList ret = base.GetDiagnostics();

            try
            {
                ret.Add(new Due_DiagnosysDescriptor(this, "Configuration Manager", "Test if a valid configuration manager is available", delegate(object sender, Sys.Diagnosys.Due_DiagnosysResultArgs e)
                {
                    e.Result = this.ConfigManager == null ? Due_DiagnosysResult.Failed : Due_DiagnosysResult.Succeeded;
                }));

                ret.Add(new Due_DiagnosysDescriptor(this, "Manager Configuration Settings", "Test if a valid set of configuration settings is available", delegate(object sender, Sys.Diagnosys.Due_DiagnosysResultArgs e)
                {
                    e.Result = this.ManagerConfigurationSettings == null ? Due_DiagnosysResult.Failed : Due_DiagnosysResult.Succeeded;
                }));
            }
            catch (Exception exc)
            {
                ret.Add(new Due_DiagnosysDescriptor(this, "Unexpected error in Due_BaseManager.GetDiagnostics()", exc.ToString(), Due_DiagnosysResult.Failed, exc));
            }

            return ret;
        }

        public override string ToString()
        {
            return this.GetType().Name + "(" + this.Key + ")";
        }

        #endregion Methods

    }
}
