namespace Due.Sys
{
    using System;
    using Due.Utils;
    using Due.Globalization;
    using log4net;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Due version of a localized AMSObject
    /// </summary>
    [ComVisible(true)]
    public class Due_LocalizedObject : Due_ILocalizedStringProvider
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(Due_LocalizedObject));

        public static string GetLocalizedString(Type t, string key)
        {
            // The key is qualified by type. The short key is the fallback, so a missing
            // translation shows the raw key.
            string absoluteKey = Due_SettingsUtils.GetAbsoluteSettingConfigKeyByType(t, key);
            return Due_LocalizationManager.LocalizationProviders.GetString(absoluteKey, key);
        }

        /// <summary>
        /// This common method will return the localized strongin by the specidied key, or the key itself if any error occurs
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public string GetLocalizedString(string key)
        {
            return this.GetLocalizedString(key, key);
        }
        /// <summary>
        /// This common method will return the localized strongin by the specidied key, or throws an argumentexception with the key as the message if any error occurs
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        protected static string GetLocalizedString(Type t, string key, bool throwIfNotFound)
        {
            string absoluteKey = Due_SettingsUtils.GetAbsoluteSettingConfigKeyByType(t, key);
            // A null default makes "not found" detectable, and the method then either throws or
            // returns the bare key.
            string res = Due_LocalizationManager.LocalizationProviders.GetString(absoluteKey, null);
            if (res == null)
            {
                if (throwIfNotFound)
                {
                    throw new ArgumentException("Cannot find localized string for key " + key, "key");
                }
                return key;
            }
            return res;
        }

        /// <summary>
        /// This common method will return the localized string by the specified key, or the provided default value if not found
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public string GetLocalizedString(string key, string defaultValue)
        {
            // Unlike the static overloads, this qualifies the key by the instance, so a derived
            // class resolves keys under its own settings path.
            string absoluteKey = Due_SettingsUtils.GetAbsoluteSettingConfigKey(this, key);
            return Due_LocalizationManager.LocalizationProviders.GetString(absoluteKey, defaultValue);
        }



    }


}
