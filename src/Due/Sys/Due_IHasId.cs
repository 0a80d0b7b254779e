/*
 * Pairs read-only and read-write contracts for a typed Id property.
 */
using System.Runtime.InteropServices;

namespace Due.Sys
{
    [ComVisible(true)]
    public interface Due_IHasIdGet<T>
    {
        T Id { get; }
    }

    [ComVisible(true)]
    public interface Due_IHasId<T>
    {
        T Id { get; set; }
    }
}
