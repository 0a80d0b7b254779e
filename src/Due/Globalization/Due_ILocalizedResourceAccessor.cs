using System.Runtime.InteropServices;

namespace Due.Globalization
{
    /// <summary>
    /// Definisce le caratteristiche di un accessore di Localized Resource Provider
    /// </summary>
    [ComVisible(true)]
    public interface Due_ILocalizedResourceProvider
    {
        /// <summary>
        /// GetString falls back to defaultValue when the key is missing.
        /// </summary>
        object GetValue(string key);
        string GetString(string key, string defaultValue);
        /// <summary>
        /// Name of the resource set that the values are read from.
        /// </summary>
        string BaseName { get; }
    }

    /// <summary>
    /// Definisce le caratteristiche di un oggetto capace di fornire stringhe localizzate
    /// </summary>
    [ComVisible(true)]
    public interface Due_ILocalizedStringProvider
    {
        /// <summary>
        /// The single-argument overload carries no explicit fallback.
        /// </summary>
        string GetLocalizedString(string key, string defaultValue);

        string GetLocalizedString(string key);
    }
}
