using System.Runtime.InteropServices;
using log4net;

using FenreTix.Classes.Plugins;
using FenreTix.Classes.Services;
using FenreTix.Classes.Security;

namespace FenreTix.Classes.SharedRepository
{
	/// <summary>
	/// This class represent a MITEBEX_Plugin to generate a MITEBEX_SharedRepositoryService instance
	/// </summary>
	[ComVisible(true)]
	public class MITEBEX_SharedRepositoryServicePlugin : MITEBEX_Plugin
	{
		#region Private members

		private static readonly ILog _log = LogManager.GetLogger(typeof(MITEBEX_SharedRepositoryServicePlugin));

		#endregion

		#region Constructors
		/// <summary>
		/// Standard constructor.
		/// </summary>
		public MITEBEX_SharedRepositoryServicePlugin(MITEBEX_IPluginsHost host, string pluginProductOrderCodeString)
			: base(host, pluginProductOrderCodeString)
		{
		}

		#endregion

		#region Public & Protected methods

		/// <summary>
		/// This method creates the shared repository service and connects it to the host.
		/// </summary>
		protected override void ExecuteConnect(MITEBEX_IIdentityProfile identity)
		{
			_log.Info("Generating Shared Repository...");
			// The service takes the host as its parent and is registered with the type name as its
			// code, so it can be looked up as "MITEBEX_SharedRepositoryService".
			MITEBEX_SharedRepositoryService r = new MITEBEX_SharedRepositoryService(Host);
			r.Code = new Codes.MITEBEX_StringCode(r.GetType().Name);
			// The identity used is the plugin's own Identity property, not the identity argument
			// passed to this method.
			this.ConnectSubSystemToHost(r, Identity);
		}
		#endregion
	}
}
