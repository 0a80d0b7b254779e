using System;
using System.Net;
using System.Runtime.InteropServices;

using log4net;

namespace Due.Utils {
    /// <summary>
    /// Redirect automatico delle chiamate http con riferimento a delegate di notifica al chiamante.
    /// </summary>
    [ComVisible(true)]
    public class Due_HTTPRedirect {

        public delegate void GuiProxyEvent(object sender, EventArgs e);

        /// <summary>
        /// Gestisce il redirect delle chiamate http.
        /// </summary>
        /// <param name="sender">oggetto chiamante.</param>
        /// <param name="e">parametri di chiamata.</param>
        /// <param name="webServiceUrl">url del ws da aggiornare con il redirect.</param>
        /// <param name="we">eccezione che segnala la presenza del redirect.</param>
        /// <param name="gpe">delegate con la gestione dell'evento di redirect da notificare al chiamante.</param>        
        public void HandleRedirect(object sender, EventArgs e, ref Uri webServiceUrl, WebException we, GuiProxyEvent gpe) {
            if (we.Response is HttpWebResponse) {
                HttpWebResponse hwRes = (HttpWebResponse)we.Response;

                // Only a 302 Found triggers the redirect; other 3xx codes, including 301 and 307,
                // leave the address unchanged.
                if (hwRes.StatusCode == HttpStatusCode.Found) {
                    // A relative Location header is resolved against the current address; the
                    // updated address reaches the caller through ref before it is notified.
                    webServiceUrl = new Uri(webServiceUrl, hwRes.Headers["Location"]);
                    gpe(sender, e);
                }
            }
        }
    }
}
