/*
 * Declares an object whose enabled state can be read and set.
 */
using System.Runtime.InteropServices;

namespace Due.Sys
{
    [ComVisible(true)]
    public interface Due_IEnabled
    {
        bool Enabled { get; set; }
    }
}
