/*
 * Pairs read-only and read-write contracts for a Value property of type T.
 */
using System.Runtime.InteropServices;

namespace Due.Sys
{
    [ComVisible(true)]
    public interface Due_IHasValueGet<T>
    {
        T Value { get; }
    }

    [ComVisible(true)]
    public interface Due_IHasValue<T>
    {
        T Value { get; set; }
    }
}
