using System.Runtime.InteropServices;

namespace FenreTix.Classes.Utils
{
    /// <summary>
    /// Exception of the framework, identified by a numeric code
    /// </summary>
    [ComVisible(true)]
    public interface MITEBEX_IException
    {
        long Code { get; }
        string ErrorCodeDescription { get; }
    }

    /// <summary>
    /// Object that has a parent of type T
    /// </summary>
    [ComVisible(true)]
    public interface MITEBEX_IHasParent<T>
    {
        T Parent { get; }
    }
}
