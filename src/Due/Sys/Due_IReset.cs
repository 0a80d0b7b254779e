/*
 * Declares a single parameterless Reset operation that returns nothing.
 */
using System.Runtime.InteropServices;

namespace Due.Sys
{
    [ComVisible(true)]
    public interface Due_IReset
    {
        void Reset();
    }
}
