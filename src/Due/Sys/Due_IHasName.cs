/*
 * Offers Name as read-only or read-write; Due_IHasNameGetSet does not extend Due_IHasName.
 */
using System.Runtime.InteropServices;

namespace Due.Sys
{
    [ComVisible(true)]
    public interface Due_IHasName
    {
        string Name { get; }
    }

    [ComVisible(true)]
    public interface Due_IHasNameGetSet
    {
        string Name { get; set; }
    }
}
