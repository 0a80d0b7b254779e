/*
 * Offers Description in read-only and read-write forms; neither of the two interfaces inherits
 * from the other.
 */
using System.Runtime.InteropServices;

namespace Due.Sys
{
    [ComVisible(true)]
    public interface Due_IHasDescription
    {
        string Description { get; }
    }

    [ComVisible(true)]
    public interface Due_IHasDescriptionGetSet
    {
        string Description { get; set; }
    }
}
