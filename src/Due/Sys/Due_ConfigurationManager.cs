/*
 * Serves the manager settings collection from Due_SettingsHandler.CurrentSettingsForManagers, read
 * again on every access, and lets callers change single values in it. It also tracks, through
 * Due_ReflectionUtils, whether an assembly's application settings have been imported for its
 * current version. The order is: check with IsNeededApplicationSettingsImport, import, then call
 * MarkCurrentApplicationSettingsAsImported.
 */
using System;
using System.Collections;
using log4net;
using Due.Data;
using System.Reflection;
using System.Collections.Specialized;
using Due.Utils;
using Due.Windows.Forms;
using Due.Sys.Diagnosys;

namespace Due.Sys
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public sealed class Due_ConfigurationManager : Due_INotConfigurableManager, Due_IHasSettingsCollection, Due_IDiagnosable, Due_IConfigurationManager
    {
        #region Constructors

        public Due_ConfigurationManager()
        {

        }
        #endregion Constructors

        #region Properties
        public NameValueCollection ManagerConfigurationSettings 
        { 
            get 
            {
                return Due_SettingsHandler.CurrentSettingsForManagers;
            } 
        }
        #endregion Properties

        #region Methods

        /// <summary>
        /// Adds no checks of its own, so the returned list is always empty.
        /// </summary>
        public Due_DiagnosysDescriptorsList GetDiagnostics()
        {

            Due_DiagnosysDescriptorsList ret = new Due_DiagnosysDescriptorsList();

            return ret;
        }

        public void SetValue(Hashtable parameters)
        {
            // Missing entries come back as null, so a Hashtable without "key" reaches
            // SetValueByKey with a null key.
            string key = parameters.SafeGet<string>("key", null);
            string val = parameters.SafeGet<string>("value", null);

            SetValueByKey(key, val);
        }

        public void SetValueByKey(string key, string value)
        {
            // Throws instead of writing when the handler has no collection, and names the key in
            // the message.
            if (this.ManagerConfigurationSettings == null)
            {
                throw new InvalidOperationException(String.Format("Cannot set a new value for key {0}, because no valid ManagerConfigurationSettings was found", key));
            }

            this.ManagerConfigurationSettings[key] = value;
        }

        public bool IsNeededApplicationSettingsImport(Assembly a)
        {
            return !Due_ReflectionUtils.IsLastExecutedVersion(a);
        }

        public void MarkCurrentApplicationSettingsAsImported(Assembly a)
        {
            Due_ReflectionUtils.SetLastExecutedVersion(a);
        }
        #endregion Methods

    }
}
