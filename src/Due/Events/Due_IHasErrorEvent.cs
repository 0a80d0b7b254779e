/*
 * Exposes error notification as a settable delegate property, not an event.
 */
using System.Runtime.InteropServices;

namespace Due.Events
{
    [ComVisible(true)]
    public interface Due_IHasErrorEvent
    {
        Due_Event ErrorEvent { get; set; }
    }
}
