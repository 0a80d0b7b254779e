/*
 * Writes a debug line prefixed with the manager's ToString, such as "TypeName(Key): message", for
 * either a string or an event-argument message.
 */
using log4net;
using Due.Events;

namespace Due.Sys
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public static class Due_BaseManagerLogUtils
    {
        public static void Debug(ILog log, Due_BaseManager manager, string msg)
        {
            log.DebugFormat("{0}: {1}", manager, msg);
        }

        public static void Debug(ILog log, Due_BaseManager manager, Due_EventArgs msg)
        {
            log.DebugFormat("{0}: {1}", manager, msg);
        }
    }
}
