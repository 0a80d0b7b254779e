using System.Runtime.InteropServices;
using FenreTix.Classes.Codes;
using FenreTix.Classes.Plugins;
using FenreTix.Classes.Security;

namespace FenreTix.Classes.DB
{
    [ComVisible(true)]
    public sealed class MITEBEX_DbProxyFactoryServicePlugin : MITEBEX_Plugin
    {
        private static readonly log4net.ILog _log = log4net.LogManager.GetLogger(typeof (MITEBEX_DbProxyFactoryServicePlugin));

        public MITEBEX_DbProxyFactoryServicePlugin(MITEBEX_IPluginsHost host, string pluginProductOrderCodeString) : base(host, pluginProductOrderCodeString) { }

        #region implementation

        protected override void ExecuteConnect(MITEBEX_IIdentityProfile identity)
        {
            _log.Info("Generating the DB proxy service...");

            // The service is registered under a code equal to its type name,
            // "MITEBEX_DbProxyFactoryService", and starts with no connection string or type until
            // it is loaded from XML.
            var service = new MITEBEX_DbProxyFactoryService(Host) {Code = new MITEBEX_StringCode(typeof (MITEBEX_DbProxyFactoryService).Name)};

            ConnectSubSystemToHost(service, identity);

            _log.Info("DB proxy service attached to the plugins host");
        }

        #endregion
    }
}
