using System;
using System.Security.Policy;
using System.Security.Permissions;
using System.Security;
using System.Reflection.Emit;
using System.Runtime.InteropServices;

using log4net;

using FenreTix.Classes.Services;
using FenreTix.Classes.Utils;
using FenreTix.Classes.Security;
using FenreTix.Classes.Reflection;
using FenreTix.Classes.DataSource;

namespace FenreTix.Classes.Plugins
{
	/// <summary>
	/// This represents the transparent handler for all plugin-type targets (a simple execution context based on
	/// the BCL dynamic binding)
	/// </summary>
	[ComVisible(true)]
	public abstract class MITEBEX_Plugin : MITEBEX_Service, MITEBEX_IPlugin
	{
		private readonly MITEBEX_IPluginsHost _host;

		/// <summary>
		/// Stores the lazily accesssed DAL provider reference
		/// </summary>
		private MITEBEX_IDALProvider _LazyDalProvider;
		
		private static readonly ILog _log = LogManager.GetLogger (typeof (MITEBEX_Plugin));
		
		protected abstract void ExecuteConnect(MITEBEX_IIdentityProfile identity);
		
		private readonly string _pluginProductOrderCodeString = string.Empty;

		#region Costruttori

		/// <summary>
		/// Builds a plugin bound to the given host and identified by the given product order code string
		/// </summary>
		/// <param name="host"></param>
		/// <param name="pluginProductOrderCodeString"></param>
		protected MITEBEX_Plugin (MITEBEX_IPluginsHost host, string pluginProductOrderCodeString) : base(host)
		{
			// The base constructor has already run with host before this check, so a null host can
			// fail there first.
			if (host == null) { throw new MITEBEX_ArgumentNullException (749, "host", "Cannot generate a " + this.GetType() + " using a null host"); }
			_host = host;
			// id
			if (string.IsNullOrEmpty(pluginProductOrderCodeString) == true) { throw new MITEBEX_ArgumentException (750, "Cannot generate a MITEBEX_Plugin using an invalid pluginProductOrderCodeString"); }
			_pluginProductOrderCodeString = pluginProductOrderCodeString;
		}
		
		#endregion
		
		/// <summary>
		/// <para>
		/// This property rethrives the string used by FenreTix to univoquely identify this plugin product.
		/// </para>
		/// </summary>
		public string PluginProductOrderCodeString
		{
			get
			{
				return _pluginProductOrderCodeString;
			}
		}
		
		public override string Name
		{
			get
			{
				return "Plugin " + this.GetType().Name + " (Product Order code string = " + PluginProductOrderCodeString + ")";
			}
		}

		#region MITEBEX_IPlugin Members
				
		/// <summary>
		/// Calls the 'irreversible' explicit initialization of this plugin within the data source identified
		/// by the given MITEBEX_IIdentityProfile.
		/// </summary>
		/// <exception cref="MITEBEX_ServiceException"></exception>
		public void Connect (MITEBEX_IIdentityProfile identity)
		{
			// serve per quando si estende con altre dll
			try
			{
				_log.Info ("Started connecting '" + this.Name + "' to host " + this.Host);
				// Any failure, including one in a derived class, is wrapped as a ServiceException
				// with the original kept as the inner exception.
				ExecuteConnect (identity);
				_log.Info ("Successfully connected '" + this.Name + "' to host " + this.Host);
			}
			catch (Exception ex)
			{
				_log.Error ("Unable to connect '" + this.Name + "' to host " + this.Host);
				throw new MITEBEX_ServiceException(1174, this, "Unable to connect '" + this.Name + "' to host " + this.Host, ex);
			}
		}
		
		public MITEBEX_IPluginsHost Host
		{
			get
			{
				return this._host;
			}
		}

		#endregion

		#region MITEBEX_IInsideDatabaseProductTarget Members

		/// <summary>
		/// Restituisce il riferimento all'attuale provider del DAL, implementa il caricamento lazy del riferimento
		/// </summary>
		public MITEBEX_IDALProvider DALProvider
		{
			get
			{
				// Resolved only on first access; a failed lookup is not cached, so every later
				// access searches again and throws again.
				if (_LazyDalProvider == null)
				{
					_LazyDalProvider = this.FindService<MITEBEX_IDALProvider>();
					if (_LazyDalProvider == null)
					{
						throw new MITEBEX_ServiceException (1240, this, "Can't find a '" + typeof(MITEBEX_IDALProvider) + "'");
					}
				}
				
				return _LazyDalProvider;
			}
		}
		
		#endregion

		#region MITEBEX_IPlugin Safe Methods
		
		protected void ConnectSubSystemToHost (MITEBEX_IService sss, MITEBEX_IIdentityProfile identity)
		{
			try
			{
				// param check
				if (sss == null) { throw new MITEBEX_ArgumentException (358, "The given service is null"); }
				if (this.Host == null) { throw new MITEBEX_ArgumentException (359, "The given host reference is null"); }

				string infoString = string.Format("Name={0}; Key={1}", sss.Name, sss.Code);
				_log.Info ("Initializing ServiceSubSystem: " + infoString);

				// STEP A assegna il riferimento al creatore... 
				sss.Creator = this;
				_log.Info ("Creator instance assigned to: " + infoString);
				
				// STEP B ottiene il DAL
				MITEBEX_IDAL dal = this.Host.GetPluginDataSource(this);
				
				// STEP C esegue l'inizializzazione da zero ...
				sss.Initialize (sss.Code, dal, this.Identity);
				
				// STEP D: attacca la nuova feature al motore ...
				this.Host.Attach (sss);
				_log.Info ("Attached ServiceSubSystem: " + infoString);
			}
			catch (Exception ex)
			{
				throw new MITEBEX_InvalidOperationException (363, "Unable to connect the service '" + sss + "' to the host " + this.Host, ex);
			}
		}
		
		#endregion
	}
}
