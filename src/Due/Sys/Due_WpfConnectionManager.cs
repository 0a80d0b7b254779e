/*
 * Declares a COM-visible class that has no members of its own.
 */
using System.Runtime.InteropServices;
using Due.Utils;

namespace Due.Sys
{
    [ComVisible(true)]
    public class Due_WpfConnectionManager
    {
    }
}
