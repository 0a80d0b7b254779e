/*
 * Plugin that, when connected, creates the globalization service on the plugin host, gives it a
 * string code and registers it with the host through ConnectSubSystemToHost. It logs before and
 * after the service is created.
 */
using System.Runtime.InteropServices;

using log4net;

namespace FenreTix.Classes.Globalization
{
  [ComVisible(true)]
  public class MITEBEX_GlobalizationServicePlugin : FenreTix.Classes.Plugins.MITEBEX_Plugin
  {
    static ILog _log = log4net.LogManager.GetLogger(typeof(MITEBEX_GlobalizationServicePlugin));

    public MITEBEX_GlobalizationServicePlugin(FenreTix.Classes.Plugins.MITEBEX_IPluginsHost host,
      string pluginProductOrderCodeString)
      : base(host, pluginProductOrderCodeString)
    {
    }

    protected override void ExecuteConnect(Classes.Security.MITEBEX_IIdentityProfile identity)
    {
      _log.Info("Generating Globalization SubSystem...");
      Classes.Services.MITEBEX_Service newSys;
      // The plugin's host becomes the service's constructor argument.
      newSys = new MITEBEX_GlobalizationService(this.Host);
      // The service code is the short type name, MITEBEX_GlobalizationService, so the host can tell
      // this subsystem apart from others.
      newSys.Code = new Classes.Codes.MITEBEX_StringCode(newSys.GetType().Name);
      // The plugin's own Identity is passed here, not the identity argument of ExecuteConnect.
      ConnectSubSystemToHost(newSys, this.Identity);
      _log.Info("Generated " + newSys);
    }
  }
}
