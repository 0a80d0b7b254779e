/*
 * Declares one read-only Host property for the plugins host; MITEBEX_IPlugin inherits it.
 */
using System.Web;

using FenreTix.Classes.Web;
using FenreTix.Classes.Business;
using FenreTix.Classes.Xml;
using FenreTix.Classes.Security;
using FenreTix.Classes.Services;
using FenreTix.Classes.DataSource;

namespace FenreTix.Classes.Plugins
{
	[System.Runtime.InteropServices.ComVisible(true)]
	public interface MITEBEX_IHasPluginsHost
	{
		MITEBEX_IPluginsHost Host  {
			get;
		}
	}
}
