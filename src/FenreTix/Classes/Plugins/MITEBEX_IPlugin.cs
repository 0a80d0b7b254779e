/*
 * Contract for a plugin: a service with a host, a Connect method taking an identity profile, and a
 * read-only data-access provider.
 */
using FenreTix.Classes.Security;
using FenreTix.Classes.Services;
using FenreTix.Classes.DataSource;

namespace FenreTix.Classes.Plugins
{
	/// <summary>
	/// Summary description for MITEBEX_IPlugin.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
	public interface MITEBEX_IPlugin: MITEBEX_IService, MITEBEX_IHasPluginsHost
	{
		void Connect( MITEBEX_IIdentityProfile identity );
		MITEBEX_IDALProvider DALProvider  {
			get;
		}
	}
}
