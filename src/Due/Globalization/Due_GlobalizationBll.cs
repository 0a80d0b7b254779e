using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Threading;
using Due.Utils;
using log4net;

namespace Due.Globalization
{
    /// <summary>
    /// This class is in charge of supplying localization instructions for
    /// localized string retrieving.
    /// It is an hub, where a few providers with different behaviours could be
    /// inserted, each one with a different priority
    /// </summary>
    [ComVisible(true)]
    public static class Due_LocalizationManager
    {
        private static readonly ILog _log;

        /// <summary>
        /// Creates the logger before anything else so the culture setter and later calls can log,
        /// and starts with no cultures and no providers, so GetValue returns null until a provider
        /// is added.
        /// </summary>
        static Due_LocalizationManager()
        {
            _log = LogManager.GetLogger(typeof(Due_LocalizationManager));

            SupportedCultures = new List<CultureInfo>();
            // The list is searched in insertion order, so the first provider added has the highest
            // priority.
            LocalizationProviders = new Due_LocalizedResourceProviderList();
        }

        public static Due_LocalizedResourceProviderList LocalizationProviders { get; private set; }
        public static IList<CultureInfo> SupportedCultures { get; private set; }


        /// <summary>
        /// Set the current culture
        /// </summary>
        public static CultureInfo CurrentCulture
        {
            // The culture is per thread: a value set on one thread is not seen by other threads.
            get { return Thread.CurrentThread.CurrentUICulture; }
            set
            {
                // The culture is assigned before CultureChanged is raised, so handlers such as
                // Due_ResourceFileProvider reload resources for the new culture.
                Thread.CurrentThread.CurrentUICulture = value;

                // The setting is logged only when there is at least one subscriber; the event is
                // raised with a null sender.
                if(CultureChanged != null)
                {
                    _log.InfoFormat("CurrentCulture={0}",CurrentCulture);
                    CultureChanged(null,EventArgs.Empty);
                }
            }
        }

        public static event EventHandler CultureChanged;

        /// <summary>
        /// Get a value
        /// </summary>
        /// <param name="key">The value key</param>
        /// <returns>The value</returns>
        public static object GetValue(string key)
        {
            return LocalizationProviders.GetValue(key);
        }



        /// <summary>
        /// Get a value
        /// </summary>
        /// <param name="key">The value key</param>
        /// <param name="defaultValue">The default value</param>
        /// <returns>The valu</returns>
        public static string GetString(string key,string defaultValue)
        {
            return LocalizationProviders.GetString(key, defaultValue);
        }
    }

    /// <summary>
    /// Standard functions used to handle and manage localization culture infos
    /// </summary>
    [ComVisible(true)] 
    public static class Due_LocalizationUtils
    {
        /// <summary>
        /// Returns null for a null culture, otherwise native name plus code, for example "français
        /// (France) [fr-FR]".
        /// </summary>
        public static string Describe(CultureInfo ci)
        {
            if(ci == null)
            {
                return null;
            }

            return String.Format("{0} [{1}]", ci.NativeName, ci.Name); 
        }
    }

    /// <summary>
    /// Manages different localized values providers
    /// </summary>
    [ComVisible(true)]
    public sealed class Due_LocalizedResourceProviderList : List<Due_ILocalizedResourceProvider>
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof (Due_LocalizedResourceProviderList));

        /// <summary>
        /// Returns the first non-null value from the providers in list order; an empty list, or a
        /// key no provider knows, gives null.
        /// </summary>
        public object GetValue(string key)
        {
            if (Count > 0)
            {
                foreach ( Due_ILocalizedResourceProvider provider in this )
                {
                    var ret = provider.GetValue(key);

                    if ( ret != null )
                    {
                        return ret;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// The default is used only when no provider returns a value; a found value that converts
        /// to nothing still comes back as an empty string rather than the default.
        /// </summary>
        public string GetString(string key, string defaultValue)
        {
            object ret = GetValue(key);

            if (ret == null)
            {
                return defaultValue;
            }

            return Due_StringUtils.ToString(ret, String.Empty);
        }

        /// <summary>
        /// A missing key gives the same result as a found empty value here, so callers cannot tell
        /// them apart.
        /// </summary>
        public string GetString(string key)
        {
            return Due_StringUtils.ToString(GetValue(key), String.Empty);
        }
    }

    /// <summary>
    /// Retrieves localized strings adding a prefix to the string key in order to restrict their visibility
    /// </summary>
    [ComVisible(true)]
    public class Due_LocalizedStringProvider : Due_ILocalizedStringProvider
    {
        /// <summary>
        /// Both arguments are required; an empty scope key is allowed and still produces the "_"
        /// separator.
        /// </summary>
        public Due_LocalizedStringProvider(Due_ILocalizedStringProvider parentProvider, string scopeKey)
        {
            if(parentProvider == null)
            {
                throw new ArgumentNullException("parentProvider","Cannot use a null parent provider");
            }

            if(scopeKey == null)
            {
                throw new ArgumentNullException("scopeKey","Cannot use a null scope key");
            }

            ParentProvider = parentProvider;
            ScopeKey = scopeKey;
        }

        public Due_ILocalizedStringProvider ParentProvider { get; private set; }
        public string ScopeKey { get; private set; }

        /// <summary>
        /// Retrieves a localized string
        /// </summary>
        /// <param name="key">The string key</param>
        /// <param name="defaultValue">The default value</param>
        /// <returns>The string</returns>
        public string GetLocalizedString(string key, string defaultValue)
        {
            // The key is prefixed with the scope, for example scope "Setup" and key "Title" asks
            // the parent for "Setup_Title".
            return ParentProvider.GetLocalizedString(ScopeKey + "_" + key,defaultValue);
        }

        /// <summary>
        /// Retrieves a localized string
        /// </summary>
        /// <param name="key">The string key</param>
        /// <returns>The string</returns>
        public string GetLocalizedString(string key)
        {
            // The unprefixed key is used as its own default, so a missing string shows the key
            // text.
            return GetLocalizedString(key,key);
        }
    }

    /// <summary>
    /// Localized string provider, when localized values are provided usign a standard .net resource manager
    /// </summary>
    [ComVisible(true)] 
    public class Due_ResourceFileProvider : System.Resources.ResourceManager, Due_ILocalizedResourceProvider
    {
        private System.Resources.ResourceSet _resourceSet;

        private readonly object _resourceLock = new object();

        private static readonly ILog _log = LogManager.GetLogger(typeof (Due_ResourceFileProvider));

        /// <summary>
        /// Any exception while reading the set is logged at debug level and treated as a missing
        /// key, so lookups never throw from here.
        /// </summary>
        public object GetValue(string key)
        {
            try
            {
                lock(_resourceLock)
                {
                    System.Resources.ResourceSet resourceSet = GetResourceSet(CultureInfo.CurrentUICulture,true,true);

                    if(resourceSet != null)
                    {
                        return resourceSet.GetObject(key);
                    }

                    return null;
                }
            }
            catch(Exception ex)
            {
                if(_log.IsDebugEnabled)
                {
                    _log.Debug("Cannot get value for key '" + key + "':" +ex, ex);
                }
                // Key not found 
                return null;
            }
        }

        public string GetString(string key, string defaultValue)
        {
            object ret = GetValue(key);

            if (ret == null)
            {
                // LogMissingResource is called only when warning logging is enabled, so missing
                // keys are not recorded at all when warnings are off.
                if(_log.IsWarnEnabled)
                {
                    _log.Warn("Localized string '" + key + "' not found for culture '" + CultureInfo.CurrentUICulture.Name + "'. The default value '" + defaultValue + "' will be used instead");
                    Due_LogUtils.LogMissingResource(key, CultureInfo.CurrentUICulture.Name);
                }

                return defaultValue;
            }

            return Due_StringUtils.ToString(ret, String.Empty);
        }

        public Due_ResourceFileProvider(String baseName, System.Reflection.Assembly assembly) : base(baseName, assembly)
        {
            // Loads the set for the current UI culture right away and subscribes so it is reloaded
            // on every culture change; the static event keeps this instance reachable for as long
            // as the process runs.
            LoadResources();

            Due_LocalizationManager.CultureChanged += Due_LocalizationManagerCultureChanged;
        }

        private void Due_LocalizationManagerCultureChanged(object sender, EventArgs e)
        {
            LoadResources();
        }

        private void LoadResources()
        {
            // Releases cached sets before loading so the set for the new culture is read, creating
            // it if needed and falling back to parent cultures.
            lock(_resourceLock)
            {
                ReleaseAllResources();
                _resourceSet = GetResourceSet(CultureInfo.CurrentUICulture,true,true);
            }
        }
    }
}
