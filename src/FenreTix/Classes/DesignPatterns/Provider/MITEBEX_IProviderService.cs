using System.Runtime.InteropServices;

namespace FenreTix.Classes.DesignPatterns.Provider
{
    /// <summary>
    /// Service that provides items of type T
    /// </summary>
    [ComVisible(true)]
    public interface MITEBEX_IProviderService<T> : Services.MITEBEX_IService { }
}
