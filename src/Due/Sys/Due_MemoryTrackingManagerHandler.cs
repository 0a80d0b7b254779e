/*
 * Static access point that finds the pooled memory tracking manager and traces through it without
 * letting exceptions escape. The manager is looked up by exact type in Due_ManagersPool on first
 * use and cached. While no manager is registered, the lookup repeats on every call.
 */
using System;
using System.Runtime.InteropServices;
using log4net;

namespace Due.Sys {
      [ComVisible(true)]
    public static class Due_MemoryTrackingManagerHandler {
          static readonly ILog _log = LogManager.GetLogger(typeof(Due_MemoryTrackingManagerHandler));

        private static Due_MemoryTrackingManager _lazyMemoryTrackingManager;

        public static Due_MemoryTrackingManager MemoryTrackingManager {
            get {
                if (_lazyMemoryTrackingManager == null) {
                    _lazyMemoryTrackingManager = Due_ManagersPool.GetManager<Due_MemoryTrackingManager>();
                }
                return _lazyMemoryTrackingManager;
            }
        }

        public static bool SafeTraceMemory(string context, string description) {
            try {
                var memoryTracking = MemoryTrackingManager;
                if (memoryTracking == null) { return false; }
                // Returns true even when tracking is disabled and Trace logs nothing. It returns
                // false only when no manager was found or an exception was logged.
                memoryTracking.Trace(context, description);
                return true;
            } catch (Exception ex) {
                _log.Error("SafeTraceMemory", ex);
                return false;
            }
        }
    }
}
