using System.Runtime.InteropServices;
using log4net;

namespace Due.Sys {
    /// <summary>
    /// The manager that logs memory traces when memory tracking is enabled
    /// </summary>
    [ComVisible(true)]
    public class Due_MemoryTrackingManager : Due_UnifiedViewModelBaseManager, Due_IEnabled {
        /// <summary>
        /// Trace output goes to the "MemoryTracking" logger, so log4net configuration controls
        /// where it is written.
        /// </summary>
        private ILog _log = LogManager.GetLogger("MemoryTracking");

        /// <summary>
        /// Constructor in charge of creating an instance of Due_MemoryTrackingManager type
        /// </summary>
        public Due_MemoryTrackingManager() {
        }

        /// <summary>
        /// Returns null when tracking is off, and then no memory reading is taken.
        /// </summary>
        public Due_MemoryTrace Trace(string context, string description) {
            if (!Enabled) {
                return null;
            }
            var trace = new Due_MemoryTrace(context, description);
            _log.Info(trace);
            return trace;
        }

        /// <summary>
        /// Stored as an absolute setting with a default of false; a change is only notified when
        /// the value really differs.
        /// </summary>
        public bool Enabled {
            get { return GetAbsoluteSetting<bool>("Enabled", false); }
            set {
                if (GetAbsoluteSetting<bool>("Enabled", false) == value) {
                    return;
                }

                SetAbsoluteSetting<bool>("Enabled", value);
                OnPropertyChanged("Enabled");
            }
        }
    }
}
