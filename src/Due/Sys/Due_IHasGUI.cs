using System.Collections;
using System.Runtime.InteropServices;

namespace Due.Sys
{
    /// <summary>
    /// Definisce le caratteriistiche di un oggetto che può visualizzare la propria interfaccia
    /// </summary>
    [ComVisible(true)]
    public interface Due_IHasGUI
    {
        /// <summary>
        /// Visualizza l'intefaccia dell'oggetto in base alle informazioni di chi lo chiama
        /// </summary>
        /// <param name="caller">Una variabile descrivente chi esegue la richiamata</param>
        /// <param name="hostTarget">Una variabile per identificare il contenitore remoto in cui visualizzare l'interfaccia</param>
        /// <param name="parameters">I parametri di opzione nella forma (parainfoko:parainfokv,parainfoko:parainfokv ...)</param>
        /// <returns>Il risultato della visualizzazione</returns>
        object ShowGui(object caller, object hostTarget, Hashtable parameters);
    }
}
