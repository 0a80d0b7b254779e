/*
 * Declares a single parameterless SafeFree operation that returns nothing.
 */
using System.Runtime.InteropServices;

namespace Due.Sys
{
    [ComVisible(true)]
    public interface Due_IFreeable
    {
        void SafeFree();
    }
}
