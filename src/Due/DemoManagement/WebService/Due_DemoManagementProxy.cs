/*
 * Wraps the generated SOAP client for the demo management service and builds its URL from settings
 * at construction. It then returns the available demos and download URLs.
 */
using System;
using System.Collections.Generic;
using Due.Sys;
using Due.Web;
using WS = Due_DemoManagement.WebService.Proxy.DemoManagementWS;

namespace Due.DemoManagement.WebService
{
    /// <summary>
    /// Client of the demo management web service, at the address given by its three settings.
    /// </summary>
    public class Due_DemoManagementProxy : Due_BaseManager, IDisposable
    {
        private readonly WS.DemoManagementService _service = new WS.DemoManagementService();

        public Due_DemoManagementProxy()
        {
            _service.Url = Due_UtilsWeb.UriCombine(GetAbsoluteSetting("DemoManagementServerUrl") + ":" + GetAbsoluteSetting<int>("DemoManagementServerPort", 80),
                GetAbsoluteSetting("DemoManagementServiceRelativeUrl"));
        }

        public IEnumerable<WS.Demo> GetAvailableDemos(int productId, string reseller)
        {
            // A null answer becomes an empty array, so callers can enumerate it without checking.
            return _service.GetAvailableDemos(productId, reseller) ?? new WS.Demo[0];
        }

        public string GetDemoInstallationPackageDownloadUrl(int productId, string reseller, string fileName)
        {
            return _service.GetDownloadUrlFor(productId, reseller, fileName);
        }

        /// <summary>
        /// Disposing the proxy also disposes the SOAP client.
        /// </summary>
        public void Dispose()
        {
            _service.Dispose();
        }
    }
}
