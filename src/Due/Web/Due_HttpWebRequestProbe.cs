using System;
using System.Collections;
using System.Net;
using System.Runtime.InteropServices;
using Due.Sys;
using Due.Utils;

namespace Due.Web {
    /// <summary>
    /// Clasee che espone una sonda che rileva la presenza di un uri al momento della esecuzione.
    /// </summary>
    /// <remarks>
    /// L'uri viene normalmente appoggiato a un documento su un server web (es. http://www.microsoft.com/Italy/default.asp.it).
    /// Nel caso di documenti su FileSystem in formato UNC anche se lo share viene sostituito da una percentuale 
    /// la probe lavora normalmente (limitazione: il server non deve essere fisicamente su localhost)
    /// Nel caso di condivisioni Windows bisognerà inserire l’url completo nella forma 
    /// " \\\\server\\c$\\cartella\\file.txt " (ogni barra disinvertita raddoppia le backslash).
    /// </remarks>
    [ComVisible(true)]
    public class Due_HttpWebRequestProbe : Due_TimerBaseProbe {
        #region Properties

        private TimeSpan _timeout;
        public Uri Uri { get; private set; }
        #endregion Properties

        #region Constructors

        /// <summary>
        /// Costruttore
        /// </summary>
        /// <param name="id">ID della probe</param>
        /// <param name="parameters">Parametri</param>
        /// <param name="interval">Intervallo di esecuzione della probe</param>
        /// <param name="uri">uri da monitorare</param>
        /// <param name="timeout">Timeout per la richiestta</param>
        /// <remarks>
        /// Questo costruttore imposta una sonda che rileva il tempo di esistenza 
        /// di una pagina appartenente a un server web (es. http://www.microsoft.com/Italy/default.asp.it).
        /// Nel caso di documenti su FileSystem in formato UNC anche se lo share viene sostituito da una percentuale 
        /// la probe lavora normalmente (limitazione: il server non deve essere fisicamente su localhost)
        /// Nel caso di condivisioni Windows bisognerà inserire l’url completo nella forma 
        /// " \\\\server\\c$\\cartella\\file.txt " (ogni barra disinvertita raddoppia le backslash).
        /// </remarks>
        public Due_HttpWebRequestProbe(string id, Hashtable parameters, TimeSpan interval, Uri uri, TimeSpan timeout) : base(id, parameters, interval) {
            if(uri == null) {
                throw new ArgumentNullException("uri", "Cannot monitor a null uri");
            }

            this.Uri = uri;

            _timeout = timeout;
        }

        #endregion Constructor

        /// <summary>
        /// Executor per la sonda che rileva la presenza di un uri al momento della esecuzione
        /// </summary>
        /// <param name="parameters">Parametri per l'esecuzione</param>
        /// <remarks>
        /// Ritorna TRUE se la pagina punta da Uri è presente, 
        /// FALSE se c'è stato un errore nella richiesta HTTP
        /// </remarks>
        protected override Due.Sys.Due_ProbeResult OnExecute(Hashtable parameters) {
            try {
                // A new request on every execution: a reused one only hands back its first
                // response. The timeout is given in whole milliseconds, so 30 seconds becomes 30000.
                var request = WebRequest.Create(Uri);
                request.Timeout = (int)_timeout.TotalMilliseconds;
                // The response, closed so that it frees its connection, becomes the result
                // payload, marked as a success.
                var response = request.GetResponse();
                response.Close();
                return new Due_ProbeResult(response, Due_StringUtils.GetBriefEvaluation(true), true);
            }
            catch(Exception ex) {
                // Any failure becomes a false result instead of escaping the probe: timeout, HTTP
                // error status (raised by the framework as WebException), missing UNC file or
                // unknown host. The exception is kept as the payload.
                return new Due_ProbeResult(ex, Due_StringUtils.GetBriefEvaluation(false), false);
            }
        }
    }
}
