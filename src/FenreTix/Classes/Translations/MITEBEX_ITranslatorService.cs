using System.Runtime.InteropServices;
using System.Globalization;

namespace FenreTix.Classes.Translations
{
    /// <summary>
    /// Service that translates texts between cultures
    /// </summary>
    [ComVisible(true)]
    public interface MITEBEX_ITranslatorService
    {
        string Translate(string text, CultureInfo sourceCultureInfo, CultureInfo destinationCultureInfo, string contentType);
    }
}
