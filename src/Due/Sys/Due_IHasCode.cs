/*
 * Pairs read-only and read-write contracts for a typed Code property, so each implementer chooses
 * whether Code is writable.
 */
using System.Runtime.InteropServices;

namespace Due.Sys
{
    [ComVisible(true)]
    public interface Due_IHasCodeGet<T>
    {
        T Code { get; }
    }

    [ComVisible(true)]
    public interface Due_IHasCode<T>
    {
        T Code { get; set; }
    }
}
