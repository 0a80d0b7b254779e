using System.Runtime.InteropServices;

namespace FenreTix.Classes.Globalization
{
    /// <summary>
    /// Service that knows the supported cultures
    /// </summary>
    [ComVisible(true)]
    public interface MITEBEX_IGlobalizationService : Services.MITEBEX_IService { }
}
