using System;
using System.Linq;
using System.Threading;
using Due.Sys;
using Due.Utils;
using Due_Errors.Due_ErrorsWS;
using log4net;

namespace Due.Errors
{
    /// <summary>
    /// Sends error reports to the errors web service found at the ErrorsServiceUrl setting.
    /// </summary>
    public sealed class Due_ErrorsManager : Due_BaseManager
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(Due_ErrorsManager));
        private int _pendingReports;

        public string ErrorsServiceUrl
        {
            get { return GetAbsoluteSetting("ErrorsServiceUrl"); }
        }

        public void ReportErrorAsync(Due_ErrorReport report, object userState = null)
        {
            var wsReport = new Due_Errors.Due_ErrorsWS.Due_ErrorReport();
            Due_ReflectionUtils.CopyProperties(report, wsReport);
            if (report.Instance != null)
            {
                wsReport.Instance = new Due_SoftwareInstanceInfo();
                Due_ReflectionUtils.CopyProperties(report.Instance, wsReport.Instance);
            }
            wsReport.Documents = (report.Documents ?? new Due_ErrorDocument[0]).Select(d =>
            {
                var wsDoc = new Due_Errors.Due_ErrorsWS.Due_ErrorDocument();
                Due_ReflectionUtils.CopyProperties(d, wsDoc);
                return wsDoc;
            }).ToArray();

            var service = new Due_ErrorsService { Url = ErrorsServiceUrl };
            service.ReportErrorCompleted += (sender, e) =>
            {
                if (e.Error != null)
                { _log.Error("Error report not sent to " + service.Url, e.Error); }
                else
                { _log.InfoFormat("Error report sent to {0}, recorded as {1}", service.Url, e.Result); }
                service.Dispose();
                lock (this) { _pendingReports--; Monitor.PulseAll(this); }
            };
            service.ReportErrorAsync(wsReport, userState);
            lock (this) _pendingReports++; // after the call: a send that throws leaves nothing to wait for
        }

        /// <summary>
        /// Waits until each report sent by ReportErrorAsync has been answered, sent or failed and logged.
        /// </summary>
        public void WaitForPendingReports()
        {
            lock (this) while (_pendingReports > 0) Monitor.Wait(this);
        }
    }
}
