using System;
using System.Runtime.InteropServices;
using Due.Sys.Diagnosys;

namespace Due.Sys.Diagnosys
{
    /// <summary>
    /// Expose the arguments for execution of diagnostic operations
    /// </summary>
    [ComVisible(true)]
    public class Due_DiagnosysResultArgs : EventArgs
    {
        /// <summary>
        /// Expose/Get the result eventually determinate during diagnostic action
        /// </summary>
        public Due_DiagnosysResult Result { get; set; }

        /// <summary>
        /// Expose/Get any details object eventually determinate during diagnostic action
        /// </summary>
        public object ResultDetails { get; set; }
    }
}
