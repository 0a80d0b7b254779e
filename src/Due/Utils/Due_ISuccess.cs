/*
 * Declares a read-write boolean Success flag that callers may set directly.
 */
using System.Runtime.InteropServices;

namespace Due.Utils
{
    [ComVisible(true)]
    public interface Due_ISuccess
    {
        bool Success { get; set; }
    }
}
