using System.Runtime.InteropServices;

namespace FenreTix.Classes.SystemCore
{
    /// <summary>
    /// Object initialized by a key
    /// </summary>
    [ComVisible(true)]
    public interface MITEBEX_IIntializeByKey { }
}
