using System.Runtime.InteropServices;

namespace FenreTix.Classes.Services
{
    /// <summary>
    /// Service that provides the data access layers
    /// </summary>
    [ComVisible(true)]
    public interface MITEBEX_IDALProvider : MITEBEX_IService { }
}
