using FenreTix.Classes.Services;

namespace FenreTix.Classes.SystemCore
{
    /// <summary>
    /// An indipendent core host for any system component
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public class MITEBEX_SystemCoreHost
    {
        /// <summary>
        /// The core is stored in the service subsystem host slot, so setting one replaces the
        /// other, and the getter cast fails if that slot holds a non-core subsystem.
        /// </summary>
        public static MITEBEX_ISystemCore SystemCore
        {
            get { return (MITEBEX_ISystemCore)MITEBEX_ServiceSubSystemHost.ServiceSubSystem; }
            set { MITEBEX_ServiceSubSystemHost.ServiceSubSystem = value; }
        }
    }
}
