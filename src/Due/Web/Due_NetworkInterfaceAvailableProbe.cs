using System;
using System.Collections;
using System.Runtime.InteropServices;
using Due.Sys;
using Due.Utils;

namespace Due.Web {
    /// <summary>
    /// Sonda che rileva la disponibilità/attivazione dell'interfaccia di rete
    /// </summary>
    [ComVisible(true)]
    public class Due_NetworkInterfaceAvailableProbe : Due_TimerBaseProbe {
        public Due_NetworkInterfaceAvailableProbe(string id, Hashtable parameters, TimeSpan interval) : base(id, parameters, interval) {
        }

        /// <summary>
        /// Executor per la sonda che rileva la disponibilità/attivazione dell'interfaccia di rete
        /// </summary>
        /// <param name="parameters"></param>
        /// <returns>ProbeResult</returns>
        protected override Due_ProbeResult OnExecute(Hashtable parameters) {
            // Loopback counts as a valid interface here, so a machine whose only active interface
            // is loopback still reports online. The same flag is used as payload and as outcome.
            bool isOnline = Due_UtilsWeb.IsOnline(true);
            return new Due_ProbeResult(isOnline, Due_StringUtils.GetBriefEvaluation(isOnline), isOnline);
        }
    }
}
