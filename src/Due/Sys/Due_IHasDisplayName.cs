/*
 * Declares an object that exposes a read-only display name string.
 */
using System.Runtime.InteropServices;

namespace Due.Sys
{
	[ComVisible(true)]
    public interface Due_IHasDisplayName
    {
        string DisplayName { get; }
    }
}
