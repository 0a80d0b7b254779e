using System.Runtime.InteropServices;

namespace FenreTix.Classes.DesignPatterns.Provider
{
    /// <summary>
    /// Provider of items of type T
    /// </summary>
    [ComVisible(true)]
    public interface MITEBEX_ISimpleProvider<T> { }
}
