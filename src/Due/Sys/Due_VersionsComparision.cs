using Due.Utils;
using System.Runtime.InteropServices;

namespace Due.Sys
{
    /// <summary>
    /// Exposes info for a version comparision difference evidenced
    /// </summary>
    [ComVisible(true)]
    public class Due_VersionsComparision : Due_IHasDescriptionGetSet
    {
        /// <summary>
        /// Espone la versione del server
        /// </summary>
        public string ServerVersion { get; set; }

        /// <summary>
        /// espone la versione del client
        /// </summary>
        public string ClientVersion { get; set; }

        /// <summary>
        /// Espone un valore indicante se le due ersioni sono compatibili
        /// </summary>
        public bool AreVersionsCompatible { get; set; }

        /// <summary>
        /// Se applicabile espone la versione minima del client richiesta per il funzionamento dell'applicazione
        /// </summary>
        public string MinimumRequiredClientVersion { get; set; }

        /// <summary>
        /// Espone una descrizione diagnostica degli esiti
        /// </summary>
        public string Description { get; set; }
    }
}
