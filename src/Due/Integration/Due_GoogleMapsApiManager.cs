using System;
using Due.Sys;
using Due.Utils;
using System.Runtime.InteropServices;

namespace Due.Integration
{
    /// <summary>
    /// Implementa l'accesso alle api Google Maps verificandone correttezza funzionale sulla base
    /// delle impostazioni di settaggio in configurazione
    /// </summary>
    [ComVisible(true)]
    public class Due_GoogleMapsApiManager : Due.Sys.Due_BaseManager
    {
        /// <summary>
        /// Expose the key used for tests in localhost environment
        /// </summary>
        public string LocalHostApiKey {
            get { return "YOUR_GOOGLE_MAPS_API_KEY"; }
        }

        /// <summary>
        /// Expose/Get the js library url to include for api access
        /// </summary>
        public string ApiIncludePattern {
            // {0} is replaced by the key. Every URL property below formats this same pattern.
            get { return "http://www.google.com/jsapi?key={0}"; }
        }

        /// <summary>
        /// Expose/Get the api key to use
        /// </summary>
        public string ApiKey {
            // Read from settings each time, with an empty string when the setting is absent.
            get { return this.GetAbsoluteSetting("ApiKey", String.Empty); }
        }

        /// <summary>
        /// Expose the first non empty ApiKey string. LocalHostApiKey are used if ApiKey is not setted (empty)
        /// </summary>
        public string ApiSafeUrl {
            // Falls back to LocalHostApiKey when ApiKey is empty or null.
            get { return String.Format(ApiIncludePattern, Due_StringUtils.GetFirstNotEmptyAndNotNullString(ApiKey, LocalHostApiKey)); }
        }

        /// <summary>
        /// Expose the localhost test url
        /// </summary>
        public string ApiLocalHostUrl {
            get { return String.Format(ApiIncludePattern, LocalHostApiKey); }
        }

        /// <summary>
        /// Expose/Get the formatted url as needed
        /// </summary>
        public string ApiUrl {
            // With no configured key this produces "...jsapi?key=" with an empty value.
            get { return String.Format(ApiIncludePattern, ApiKey); }
        }

        /// <summary>
        /// Espone un valore indicante se a fine di test viene utilizzata la Api Key di serie in debug test sul localhost
        /// </summary>
        public bool IsUsingLocalHostApiKey {
            // Always the opposite of IsUsingApiKey.
            get { return !this.IsUsingApiKey; }
        }

        /// <summary>
        /// Expose a value indicating if Api is available on the website
        /// </summary>
        public bool IsUsingApiKey {
            get { return ApiKey.HasContent(); }
        }
    }
}
