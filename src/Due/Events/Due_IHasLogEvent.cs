/*
 * Exposes log notification as a settable delegate property, not an event.
 */
using System.Runtime.InteropServices;

namespace Due.Events
{
    [ComVisible(true)]
    public interface Due_IHasLogEvent
    {
        Due_Event LogEvent { get; set; }
    }
}
