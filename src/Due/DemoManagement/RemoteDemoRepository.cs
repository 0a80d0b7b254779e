/*
 * Wraps a web-service proxy for demos. It lists the demos available for a product and reseller as
 * local Demo objects, and it asks the service for an installation package's download URL.
 * Disposing the repository disposes the proxy.
 */
using System.Collections.Generic;
using Due.DemoManagement.WebService;
using log4net;
using System;
using Due.Utils;

namespace Due.DemoManagement
{
    public class RemoteDemoRepository: IDisposable
    {
       
        private static ILog _log = LogManager.GetLogger(typeof(RemoteDemoRepository));
        private Due.DemoManagement.WebService.Due_DemoManagementProxy wsProxy;

        public RemoteDemoRepository()
        {
            wsProxy = new Due.DemoManagement.WebService.Due_DemoManagementProxy();
        }

        /// <summary>
        /// Each demo returned by the service is rebuilt as a local Demo that keeps only its
        /// package's product id, name and size.
        /// </summary>
        public List<Demo> GetAvailableDemos(int productId, string reseller)
        {
            List<Demo> resArray = new List<Demo>();
            
            foreach (Due_DemoManagement.WebService.Proxy.DemoManagementWS.Demo demo in wsProxy.GetAvailableDemos(productId, reseller))
            {
                DemoInstallationPackage pkg = new DemoInstallationPackage(demo.InstallationPackage.ProductId, demo.InstallationPackage.Name, demo.InstallationPackage.Size);
                resArray.Add(new Demo(pkg));
            }
            return resArray;
        }

        public string GetDemoInstallationPackageDownloadUrl(int productId, string reseller, string demoInstallationPackageFileName)
        {
            return wsProxy.GetDemoInstallationPackageDownloadUrl(productId, reseller, demoInstallationPackageFileName);
        }

        #region Dispose
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The proxy is released only on the disposing path; a call with false releases nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (wsProxy != null)
                {
                    wsProxy.Dispose();
                }
            }
        }
        #endregion

    }
}
