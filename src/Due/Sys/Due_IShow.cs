/*
 * Declares a single parameterless Show operation that returns nothing.
 */
using System.Runtime.InteropServices;

namespace Due.Sys
{
    [ComVisible(true)]
    public interface Due_IShow
    {
        void Show();
    }
}
