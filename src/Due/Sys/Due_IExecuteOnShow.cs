/*
 * Declares an untyped operation that takes an object array and returns an object.
 */
using System.Runtime.InteropServices;

namespace Due.Sys
{
    [ComVisible(true)]
    public interface Due_IExecuteOnShow
    {
        object Execute(object[] args);
    }
}
