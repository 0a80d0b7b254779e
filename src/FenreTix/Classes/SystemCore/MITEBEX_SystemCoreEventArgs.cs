/*
 * Event data for system-core events, carrying nothing beyond the base EventArgs.
 */
using System;

namespace FenreTix.Classes.SystemCore
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public class MITEBEX_SystemCoreEventArgs : EventArgs
    {        
        public MITEBEX_SystemCoreEventArgs() : base()
        {
        }
    }
}
