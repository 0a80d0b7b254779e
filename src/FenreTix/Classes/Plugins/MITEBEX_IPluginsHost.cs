/*
 * Contract for the service that hosts plugins. It exposes four read-only contacts (customer,
 * reseller, developer and technical support), takes part in XML scripting subscriptions, and
 * returns a MITEBEX_IDAL for a given plugin.
 */
using System.Web;
using System.Data.OleDb;

using FenreTix.Classes.Web;
using FenreTix.Classes.Business;
using FenreTix.Classes.Xml;
using FenreTix.Classes.Log;
using FenreTix.Classes.Security;
using FenreTix.Classes.Services;
using FenreTix.Classes.Trace;
using FenreTix.Classes.DataSource;
using FenreTix.Classes.Scripting;

namespace FenreTix.Classes.Plugins
{
	[System.Runtime.InteropServices.ComVisible(true)]
	public interface MITEBEX_IPluginsHost: MITEBEX_IService, MITEBEX_ISubscribeXmlScriptingCapabilities
	{
		MITEBEX_IContact ProductCustomer  {
			get;
		}
		MITEBEX_IContact ProductReseller  {
			get;
		}
		MITEBEX_IContact ProductDeveloper  {
			get;
		}
		MITEBEX_IContact ProductTechSupport  {
			get;
		}
		MITEBEX_IDAL GetPluginDataSource(MITEBEX_IPlugin plugin);
	}
}
