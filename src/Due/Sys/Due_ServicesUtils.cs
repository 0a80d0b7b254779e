using System;
using System.ServiceProcess;
using System.Runtime.InteropServices;

namespace Due.Sys
{
    /// <summary>
    /// Static classe for internal utils
    /// </summary>
    [ComVisible(true)]
    public static class Due_ServicesUtils
    {
        /// <summary>
        /// Stops the services with the given names, returning how many were stopped
        /// </summary>
        /// <param name="names"></param>
        public static int StopServices(String[] names)
        {
            int result = 0;
            // Matching is case-sensitive under the current culture. A name listed twice is
            // counted, and acted on, twice.
            var services = ServiceController.GetServices();
            foreach (var service in services) {
                foreach (var name in names) {
                    if (service.ServiceName.Equals(name, StringComparison.CurrentCulture)) {
                        // Services that cannot stop are skipped and not counted. Stop does not
                        // wait for the service to reach Stopped.
                        if (service.CanStop) {
                            service.Stop();
                            result++;
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Starts the services with the given names, returning how many were started
        /// </summary>
        /// <param name="names"></param>
        public static int StartServices(String[] names)
        {
            int result = 0;
            var services = ServiceController.GetServices();
            foreach (var service in services) {
                foreach (var name in names) {
                    if (service.ServiceName.Equals(name, StringComparison.CurrentCulture)) {
                        // Start is called only for stopped services and does not wait for
                        // Running.
                        if (service.Status == ServiceControllerStatus.Stopped) {
                            service.Start();
                            result++;
                        }
                    }
                }
            }
            return result;
        }
    }
}
