using System.Runtime.InteropServices;

namespace Due.Utils
{
    /// <summary>
    /// Definisce le caratteristiche di un oggetto capace di restituire le impostazioni
    /// </summary>
    [ComVisible(true)]
    public interface Due_ISettingsRetriever
    {
        /// <summary>
        /// Restituisce il valore di un' impostazione tipizzato con una certa chiave assoluta
        /// </summary>
        /// <typeparam name="T">il tipo previsto di valore</typeparam>
        /// <param name="key">la chiave associata al valore</param>
        /// <returns>il valore richiesto corrispondente alla chiave</returns>
        T GetAbsoluteSetting<T>(string key);

        /// <summary>
        /// Lets a caller test for a key before reading it.
        /// </summary>
        bool HasSetting(string key);

        /// <summary>
        /// Restituisce l'impostazione associata ad una data chiave
        /// </summary>
        /// <param name="key">la chiave richiesta</param>
        /// <returns>il valore dell'impostazione</returns>
        string GetSimpleSetting(string key);

        /// <summary>
        /// Restituisce l'impostazione associata ad una data chiave in un certo tipo
        /// </summary>
        /// <param name="key">la chiave richiesta</param>
        /// <returns>il valore dell'impostazione</returns>
        T GetSimpleSetting<T>(string key);

        /// <summary>
        /// Restituisce il valore di un' impostazione con una certa chiave assoluta
        /// </summary>
        /// <param name="key">la chiave associata al valore</param>
        /// <returns>il valore richiesto corrispondente alla chiave</returns>
        string GetAbsoluteSetting(string key);

        /// <summary>
        /// Turns a simple key into the absolute config key used by GetAbsoluteSetting.
        /// </summary>
        string GetAbsoluteSettingConfigKey(string simpleKy);

    }
}
