using System;

namespace FenreTix.Classes.Security
{
    /// <summary>
	/// Hash service MD5 plugin
    /// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
	public class MITEBEX_HashServiceMD5Plugin : FenreTix.Classes.Plugins.MITEBEX_Plugin
    {
		/// <summary>
		/// Internal log object
		/// </summary>
		private static readonly log4net.ILog _log = log4net.LogManager.GetLogger(typeof(MITEBEX_HashServiceMD5Plugin));

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="host">The related plugins host</param>
		/// <param name="pluginProductOrderCodeString">The plugin product order code string</param>
		public MITEBEX_HashServiceMD5Plugin(FenreTix.Classes.Plugins.MITEBEX_IPluginsHost host, String pluginProductOrderCodeString)
            : base(host, pluginProductOrderCodeString)
		{
		}

		/// <summary>
		/// Connects the wrapped objects to the given identity
		/// </summary>
        /// <param name="identity">The identity to use</param>
        protected override void ExecuteConnect(FenreTix.Classes.Security.MITEBEX_IIdentityProfile identity)
		{
			//--- Run a new MD5 subsystem
			_log.Info("Generating Hash Service MD5 subsystem...");
			// The subsystem gets the plugin's host and is coded with its own type name.
			MITEBEX_HashServiceMD5 subSystem = new MITEBEX_HashServiceMD5(this.Host);
			subSystem.Code = new FenreTix.Classes.Codes.MITEBEX_StringCode(subSystem.GetType().Name);
            // The plugin's Identity property is used, not the identity parameter passed to this
            // method.
            ConnectSubSystemToHost(subSystem, this.Identity);
		}
    }
}
