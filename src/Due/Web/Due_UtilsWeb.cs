using System;
using System.Net;
using System.Net.NetworkInformation;
using System.Web;
using log4net;
using System.Runtime.InteropServices;

namespace Due.Web {
    /// <summary>
    /// Metodi utilitari per il Web
    /// </summary>
    [ComVisible(true)]
    public static class Due_UtilsWeb {
        #region Constaints
        public const string ABOUT_BLANK = "about_blank";
        /// <summary>
        /// 180000 ms is 3 minutes.
        /// </summary>
        public const int DefaultWebServiceTimeoutMilliseconds = 180000;
        #endregion Constants

        private static ILog _log = LogManager.GetLogger(typeof(Due_UtilsWeb));

        /// <summary>
        /// Combina i percorsi relativi per produrre un unico indirizzo URL
        /// </summary>
        /// <param name="basePath">Indirizzo URL di base</param>
        /// <param name="relativePath">Path relativo</param>
        public static string UriCombine(string basePath, string relativePath) {
            if(!basePath.EndsWith("/"))
            { basePath += "/"; }
            return new Uri(new Uri(basePath), relativePath).AbsoluteUri;
        }

        /// <summary>
        /// Rileva se la stringa fornita è un URI assoluto
        /// </summary>
        /// <param name="url">uri da provare</param>
        public static bool IsAbsoluteUri(string url) {
            Uri uri;
            try {
                // Null, relative or malformed input returns false.
                return Uri.TryCreate(url, UriKind.Absolute, out uri);
            }
            catch(Exception exc) {
                _log.Error("IsAbsoluteUri", exc);
                return false;
            }
        }

        /// <summary>
        /// Tenta un richiamo (GET) a un uri
        /// </summary>
        /// <param name="uri">uri da richiamare</param>
        /// <param name="timeoutMilliseconds">Millisecondi di timeout</param>
        /// <returns>la webresponse in caso di successo, altrimenti null</returns>
        public static System.Net.WebResponse SafeGetUri(string uri, int timeoutMilliseconds) {
            try {
                // The cast gives null for schemes other than HTTP/HTTPS, such as file or ftp.
                // Setting Timeout then throws, and the method returns null through the catch.
                HttpWebRequest request = WebRequest.Create(uri) as HttpWebRequest;
                request.Timeout = timeoutMilliseconds;
                // The returned response stays open. Closing it is up to the caller.
                return request.GetResponse();
            }
            catch(Exception exc) {
                _log.Error("SafeGetUri", exc);
                return null;
            }
        }

        /// <summary>
        /// Rileva se un uri è accessibile (chiama un GET sull'uri)
        /// </summary>
        /// <param name="uri">uri da richiamare</param>
        /// <param name="timeoutMilliseconds">Millisecondi di timeout</param>
        /// <returns>true se l'uri è richiamabile, false se l'uri non è raggiungibile oppure c'è stato un errore</returns>
        public static bool IsValidUri(string uri, int timeoutMilliseconds) {
            try {
                // True only when a response came back. HTTP error statuses surface as WebException
                // inside SafeGetUri, so they give false.
                using(System.Net.WebResponse response = SafeGetUri(uri, timeoutMilliseconds))
                { return response != null; }
            }
            catch(Exception exc) {
                _log.Error("IsValidUri", exc);
                return false;
            }
        }
        
        /// <summary>
        /// Restituisce true se almeno una interfaccia di rete è attiva e raggiungibile. 
        /// In caso di errore restituisce false.
        /// </summary>
        /// <param name="loopbackIsAValidNetworkInterfaceType">Se true compreso l'interfaccia di loopback</param>
        /// <returns>true se almeno una interfaccia di rete è attiva e raggiungibile</returns>
        public static bool IsOnline(bool loopbackIsAValidNetworkInterfaceType) {
            try {
                bool online = false;

                NetworkInterface[] interfaces = NetworkInterface.GetAllNetworkInterfaces();
                for(int i = 0; i < interfaces.Length; i++) {
                    NetworkInterface ni = interfaces[i];
                    if(ni.OperationalStatus == OperationalStatus.Up) {
                        // An active non-loopback interface always counts. An active loopback
                        // interface counts only when the flag is true.
                        if(ni.NetworkInterfaceType != NetworkInterfaceType.Loopback || 
                            ni.NetworkInterfaceType == NetworkInterfaceType.Loopback && loopbackIsAValidNetworkInterfaceType) 
                        {
                            online = true;
                            break;
                        }
                    }
                }
                // False also when no interface is reported at all.
                return online;
            }
            catch(Exception exc) {
                _log.Error("IsOnline", exc);
                return false;
            }
        }

        /// <summary>
        /// Retituisce l'Uri della virtual directory sull'istanza corrente di IIS 
        /// </summary>
        /// <param name="virtualDirectoryName">Nome della virtual directory</param>
        /// <param name="port">Indirizzo di porta IIS</param>
        /// <returns>es. http://locahost:80/virtualDirectoryName </returns>
        public static string GetLocalHostVirtualDirectoryUri(string virtualDirectoryName, int port) {
            string slash = "/";
            if(virtualDirectoryName != null && virtualDirectoryName.StartsWith("/"))
            { slash = string.Empty; }
            return string.Format(@"http://localhost:{0}{1}{2}", port, slash, virtualDirectoryName);
        }
    }
}
