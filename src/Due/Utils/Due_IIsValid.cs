/*
 * Declares an object that reports through a read-only flag whether it is valid.
 */
using System.Runtime.InteropServices;

namespace Due.Utils
{
    [ComVisible(true)]
    public interface Due_IIsValid
    {
        bool IsValid { get; }
    }
}
