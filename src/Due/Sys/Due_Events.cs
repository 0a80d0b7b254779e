using System;
using System.Runtime.InteropServices;

namespace Due.Sys
{
    /// <summary>
    /// Evento utilizzato per chiedere di avviare il watchdog
    /// </summary>
    [ComVisible(true)]
    public delegate void Due_AskWatchdogStart(object sender, EventArgs args);

    /// <summary>
    /// Evento utilizzato per chiedere di fermare il watchdog
    /// </summary>
    [ComVisible(true)]
    public delegate void Due_AskWatchdogStop(object sender, EventArgs args);
}
