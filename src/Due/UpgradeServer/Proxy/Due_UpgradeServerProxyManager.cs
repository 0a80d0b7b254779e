/*
 * Acts as the client-side gateway to a remote upgrade server reached through generated SOAP
 * proxies: a lookup service answers availability, upgrade, prerequisite and notification queries,
 * and a download service delivers upgrade packages. Server URL, port and timeouts come from
 * settings on first use and are then cached in lazy fields. Most public calls take a local
 * Due_SoftwareInstanceInfo, either given by the caller or obtained from
 * DueInfoManager.GetSoftwareInfo. They copy it into the proxy's own descriptor types, call the
 * service, and copy the reply back into local types. Reading LookupServiceUrl runs
 * CheckEnvironment, so every call that builds a lookup service fails early when no server URL is
 * configured.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Net;

using Due.Net;
using Due.Web;
using Due.Utils;
using Due.ApplicationInfo;

using Due.Sys;


using log4net;

namespace Due.UpgradeServer.Proxy
{
	/// <summary>
	/// Manager that turns local software-instance descriptors into upgrade server calls and maps
	/// the replies back; it keeps no per-request state beyond the cached settings and managers.
	/// </summary>
	public sealed class Due_UpgradeServerProxyManager: Due_BaseManager
	{
		private static readonly ILog _log = LogManager.GetLogger( typeof( Due_UpgradeServerProxyManager ) );

		#region Managers

		/// <summary>
		/// Cached result of the pool lookup; while it is null, each read of InfoManager asks
		/// Due_ManagersPool again.
		/// </summary>
		private Due_SoftwareInstanceInfoManager _lazyInfoManager;
		public Due_SoftwareInstanceInfoManager InfoManager
		{
			get
			{
				if( this._lazyInfoManager == null )
				{
					this._lazyInfoManager = Due_ManagersPool.GetManager< Due_SoftwareInstanceInfoManager >();
				}
				return this._lazyInfoManager;
			}
		}

		/// <summary>
		/// Same lazy pattern as InfoManager. If the pool returns null, the field stays null and the
		/// null checks in the public methods raise InvalidOperationException.
		/// </summary>
		private AutoDiscoveringSoftwareInfoManager _lazyDueInfoManager;
		public AutoDiscoveringSoftwareInfoManager DueInfoManager
		{
			get
			{
				if( this._lazyDueInfoManager == null )
				{
					this._lazyDueInfoManager = Due_ManagersPool.GetManager< AutoDiscoveringSoftwareInfoManager >();
				}
				return this._lazyDueInfoManager;
			}
		}

		#endregion

		#region Properties

		/// <summary>
		/// Null means "not read yet". Assigning null through the setter makes the next get read the
		/// setting again.
		/// </summary>
		private string _lazyUpgradeServerUrl;
		public string UpgradeServerUrl
		{
			get
			{
				if( this._lazyUpgradeServerUrl == null )
				{
					this._lazyUpgradeServerUrl = GetAbsoluteSetting( "UpgradeServerUrl" );
				}
				return this._lazyUpgradeServerUrl;
			}
			set
			{ this._lazyUpgradeServerUrl = value; }
		}

		/// <summary>
		/// Plain concatenation with no parsing: a UpgradeServerUrl of "U" and port 8080 give
		/// "U:8080". A URL that already carries a port or a trailing slash is not adjusted.
		/// </summary>
		public string UpgradeServerFullUrl
		{
			get { return this.UpgradeServerUrl + ":" + this.UpgradeServerPort; }
		}

		/// <summary>
		/// Port is read once with a default of 80 when the setting is absent; the setter overrides
		/// the cached value.
		/// </summary>
		private Nullable< int > _lazyUpgradeServerPort;
		public int UpgradeServerPort
		{
			get
			{
				if( !this._lazyUpgradeServerPort.HasValue )
				{
					this._lazyUpgradeServerPort = GetAbsoluteSetting< int >( "UpgradeServerPort", 80 );
				}
				return ( int )this._lazyUpgradeServerPort;
			}
			set
			{ this._lazyUpgradeServerPort = value; }
		}

		/// <summary>
		/// Timeouts are assigned to proxy Timeout properties, which the log messages report in
		/// msec; each defaults to 3000. IsWorkingTimeout is used only by IsUpgradeServerOnline.
		/// </summary>
		private Nullable< int > _lazyIsWorkingTimeout;
		public int IsWorkingTimeout
		{
			get
			{
				if( !this._lazyIsWorkingTimeout.HasValue )
				{
					this._lazyIsWorkingTimeout = GetAbsoluteSetting< int >( "IsWorkingTimeout", 3000 );
				}
				return ( int )this._lazyIsWorkingTimeout;
			}
		}

		/// <summary>
		/// Applied to every lookup service built by GetNewLookupService.
		/// </summary>
		private Nullable< int > _lazyLookupTimeout;
		public int LookupTimeout
		{
			get
			{
				if( !this._lazyLookupTimeout.HasValue )
				{
					this._lazyLookupTimeout = GetAbsoluteSetting< int >( "LookupTimeout", 3000 );
				}
				return ( int )this._lazyLookupTimeout;
			}
		}

		/// <summary>
		/// Applied to the download service built by GetNewDownloadService.
		/// </summary>
		private Nullable< int > _lazyDownloadTimeout;
		public int DownloadTimeout
		{
			get
			{
				if( !this._lazyDownloadTimeout.HasValue )
				{
					this._lazyDownloadTimeout = GetAbsoluteSetting< int >( "DownloadTimeout", 3000 );
				}
				return ( int )this._lazyDownloadTimeout;
			}
		}

		/// <summary>
		/// Computed on every read rather than cached. The CheckEnvironment call means merely
		/// logging this URL throws when UpgradeServerUrl is empty.
		/// </summary>
		public string LookupServiceUrl
		{
			get
			{
				// Runs first so the URL is never built from an empty server address.
				CheckEnvironment();
				return Due_UtilsWeb.UriCombine( this.UpgradeServerFullUrl, "Modules/SoftwareUpgrades/WebServices/Lookup.asmx" );
			}
		}

		/// <summary>
		/// Read straight from settings on every access; nothing in this class uses it to build the
		/// lookup URL, which uses a fixed relative path instead.
		/// </summary>
		public string LookupServiceRelativeUrl
		{
			get
			{ return GetAbsoluteSetting( "LookupServiceRelativeUrl" ); }
		}

		#endregion

		#region Public API

		/// <summary>
		/// Reports availability as a bool instead of throwing: any exception from building or
		/// calling the service becomes false and is logged at Info level.
		/// </summary>
		public bool IsUpgradeServerOnline()
		{
			// Sits outside the try block, so a missing server URL still throws instead of
			// returning false.
			this.CheckEnvironment();

			bool result;
			try
			{
				if( _log.IsDebugEnabled )
				{ _log.DebugFormat( "Querying for upgrade server {0}...", this.LookupServiceUrl ); }

				// Built here rather than through GetNewLookupService so it can use the
				// shorter-purpose IsWorkingTimeout instead of LookupTimeout.
				var ws_lookUp = new Due_UpgradeServerProxy.Due_UpgradeServer_Lookup.Due_LookupService();

				ws_lookUp.Url = this.LookupServiceUrl;
				ws_lookUp.Timeout = this.IsWorkingTimeout;

				var workflowResult = ws_lookUp.IsWorking();
				if( _log.IsDebugEnabled )
				{
					if( workflowResult )
					{ _log.DebugFormat( "Upgrade server at {0} is online and ready to accept requestes", this.UpgradeServerFullUrl ); }
					else
					{ _log.DebugFormat( "Upgrade server at {0} is NOT ready to accept requestes", this.UpgradeServerFullUrl ); }
				}

				result = workflowResult;
			}
			catch( Exception ex )
			{
				if( _log.IsInfoEnabled )
				{ _log.Info( "The upgrade server availability check failed for url " + this.UpgradeServerFullUrl, ex ); }
				result = false;
			}
			return result;
		}

		/// <summary>
		/// Wrapper that reduces GetUpgradeInfoForCurrentInstance to a bool. Exceptions from the
		/// lookup are not caught here.
		/// </summary>
		public bool IsUpgradeAvailable()
		{
			CheckEnvironment();

			var availableUpgrade = this.GetUpgradeInfoForCurrentInstance();
			if( availableUpgrade != null )
			{
				if( _log.IsInfoEnabled )
				{ _log.Info( "An upgrade is available for the current software instance: " + availableUpgrade ); }
				return true;
			}
			else
			{
				if( _log.IsInfoEnabled )
				{ _log.Info( "An upgrade is NOT available for the current software instance" ); }
				return false;
			}
		}

		/// <summary>
		/// Same as IsUpgradeAvailable but for a caller-supplied descriptor; a null info throws
		/// ArgumentNullException from GetUpgradeInfoForInstance.
		/// </summary>
		public bool IsUpgradeAvailableForInstance( Due_SoftwareInstanceInfo info )
		{
			CheckEnvironment();

			var availableUpgrade = this.GetUpgradeInfoForInstance( info );
			if( availableUpgrade != null )
			{
				if( _log.IsInfoEnabled )
				{ _log.InfoFormat( "An upgrade ({0}) is available for the current software instance {1} ", availableUpgrade, info ); }
				return true;
			}
			else
			{
				if( _log.IsInfoEnabled )
				{ _log.InfoFormat( "An upgrade is NOT available for the software instance: " + info ); }
				return false;
			}
		}

		/// <summary>
		/// Fetches the current instance's descriptor from DueInfoManager and delegates to
		/// GetUpgradeInfoForInstance.
		/// </summary>
		public Due_SoftwareDownloadableVersionInfo GetUpgradeInfoForCurrentInstance()
		{
			CheckEnvironment();

			if( _log.IsDebugEnabled )
			{ _log.DebugFormat( "Querying for upgrade server {0}...", this.LookupServiceUrl ); }

			if( this.DueInfoManager == null )
			{ throw new InvalidOperationException( "Cannot check from upgrade availability without a valid Info Manager" ); }

			var info = this.DueInfoManager.GetSoftwareInfo();
			_log.Debug( "Getting upgrade info for current instance: " + info );

			return GetUpgradeInfoForInstance( info );
		}

		/// <summary>
		/// Stamps the start/stop flags and the command onto the current instance's descriptor, then
		/// sends it through the descriptor overload. upgradeCommand must not be null, since its
		/// CommandId is read for the log line.
		/// </summary>
		public Due_SoftwareDownloadableVersionInfo SetFixingSqlCommandKnowledge( UpgradeCommand upgradeCommand , bool IsStart, bool IsEnd )
		{
			CheckEnvironment();

			if( _log.IsDebugEnabled )
			{ _log.DebugFormat( "Querying for upgrade server {0}...", this.LookupServiceUrl ); }

			if( this.DueInfoManager == null )
			{ throw new InvalidOperationException( "Cannot set sql command start or end datetime without a valid Info Manager" ); }

			var info = this.DueInfoManager.GetSoftwareInfo();
			info.IsStartFixSqlCommand = IsStart;
			info.IsStopFixSqlCommand = IsEnd;
			info.FixUpgradeCommand = upgradeCommand;
			_log.Debug( "Setting start or stop date for command with id: " + upgradeCommand.CommandId.ToString() + " info: " + info );

			return SetFixingSqlCommandKnowledge( info );
		}

		/// <summary>
		/// Delegates directly to DueInfoManager with no null check, unlike the methods that throw
		/// InvalidOperationException.
		/// </summary>
		public void RemoveLicenseDB()
		{
			this.DueInfoManager.RemoveLicenseDb();
		}

		/// <summary>
		/// Forwards availableUpgrade unchanged to DueInfoManager.AllineaLicenseDb; no server call
		/// is made here.
		/// </summary>
		public void AlignDatiEModuliLicenza( Due_SoftwareDownloadableVersionInfo availableUpgrade )
		{
			this.DueInfoManager.AllineaLicenseDb( availableUpgrade );
		}

		/// <summary>
		/// Returns null when SearchUpgrade returns null, otherwise a local copy of the descriptor.
		/// Service exceptions are not caught.
		/// </summary>
		public Due_SoftwareDownloadableVersionInfo GetUpgradeInfoForInstance( Due_SoftwareInstanceInfo info )
		{
			CheckEnvironment();

			if( info == null )
			{ throw new ArgumentNullException( "info", "Cannot check upgrade availability without a valid software instance descriptor" ); }

			// The proxy has its own descriptor class in the lookup namespace, so the local info is
			// copied into a fresh instance before the call.
			var UpgradeServer_info = new Due_UpgradeServerProxy.Due_UpgradeServer_Lookup.Due_SoftwareInstanceInfo();
			Due_ReflectionUtils.CopyProperties( info, UpgradeServer_info );

			var service = GetNewLookupService();
			var sdvi_WithProxy = service.SearchUpgrade( UpgradeServer_info );

			Due_SoftwareDownloadableVersionInfo result = null;
			if( sdvi_WithProxy != null )
			{
				result = new Due_SoftwareDownloadableVersionInfo();
				Due_ReflectionUtils.CopyProperties( sdvi_WithProxy, result );
				// Command items in the proxy reply are a different type from the local
				// UpgradeCommand, so each one is rebuilt by hand. Only SqlScriptName, SqlScript
				// and CommandId carry over, and a null SqlCommands in the reply leaves the local
				// list as CopyProperties left it.
				if( sdvi_WithProxy.SqlCommands != null )
				{
					result.SqlCommands = new List< UpgradeCommand >();
					foreach( var s in sdvi_WithProxy.SqlCommands )
					{
						var Command = new UpgradeCommand();
						Command.SqlScriptName = s.SqlScriptName;
						Command.SqlScript = s.SqlScript;
						Command.CommandId = s.CommandId;
						result.SqlCommands.Add( Command );
					}
				}
			}

			_log.DebugFormat( "Software download for software instance ({0}) is: {1}", info, result );
			return result;
		}

		/// <summary>
		/// Sends the descriptor with its FixUpgradeCommand to the lookup service.
		/// info.FixUpgradeCommand must be non-null because its fields are read right away. The
		/// method returns null whatever the service does.
		/// </summary>
		public Due_SoftwareDownloadableVersionInfo SetFixingSqlCommandKnowledge( Due_SoftwareInstanceInfo info )
		{
			CheckEnvironment();

			if( info == null )
			{ throw new ArgumentNullException( "info", "Cannot SetFixingSqlCommandKnowledge" ); }

			var fixSqlCommand = info.FixUpgradeCommand;
			var UpgradeServer_info = new Due_UpgradeServerProxy.Due_UpgradeServer_Lookup.Due_SoftwareInstanceInfo();
			Due_ReflectionUtils.CopyProperties( info, UpgradeServer_info );
			// The command is a separate proxy type, so all seven command fields are copied one by
			// one onto a new proxy UpgradeCommand.
			UpgradeServer_info.FixUpgradeCommand = new Due_UpgradeServerProxy.Due_UpgradeServer_Lookup.UpgradeCommand();
			UpgradeServer_info.FixUpgradeCommand.CommandId = fixSqlCommand.CommandId;
			UpgradeServer_info.FixUpgradeCommand.SqlScript = fixSqlCommand.SqlScript;
			UpgradeServer_info.FixUpgradeCommand.SqlScriptName = fixSqlCommand.SqlScriptName;
			UpgradeServer_info.FixUpgradeCommand.DatabaseName = fixSqlCommand.DatabaseName;
			UpgradeServer_info.FixUpgradeCommand.ServerName = fixSqlCommand.ServerName;
			UpgradeServer_info.FixUpgradeCommand.DbType = fixSqlCommand.DbType;
			UpgradeServer_info.FixUpgradeCommand.FilePathAndName = fixSqlCommand.FilePathAndName;


			var service = GetNewLookupService();
			service.FixingSqlCommandKnowledge( UpgradeServer_info );

			_log.DebugFormat("Command with id {0}, start: {1}, end: {2}", fixSqlCommand.CommandId.ToString()
				, info.IsStartFixSqlCommand.ToString(), info.IsStopFixSqlCommand.ToString() );
			return null;
		}

		/// <summary>
		/// Resolves the current instance's descriptor and delegates to DownloadUpgradeForInstance.
		/// CheckEnvironment runs there, or earlier when debug logging reads LookupServiceUrl.
		/// </summary>
		public Due_SoftwareInstallerPackage DownloadUpgradeForCurrentInstance( FileInfo destinationFile, DownloadProgressChangedEventHandler downloadProgressChangedEventHandler )
		{
			if( _log.IsDebugEnabled )
			{ _log.DebugFormat( "Downloading upgrade from server {0}...", this.LookupServiceUrl ); }

			if( this.DueInfoManager == null )
			{ throw new InvalidOperationException( "Cannot check from upgrade availability without a valid Info Manager" ); }

			var info = this.DueInfoManager.GetSoftwareInfo();
			_log.Debug( "Downloading upgrade for current instance: " + info );

			return DownloadUpgradeForInstance( info, destinationFile , downloadProgressChangedEventHandler );
		}

		/// <summary>
		/// Full download flow. A non-working lookup service, no upgrade found, or a non-working
		/// download service each return null. Otherwise the package is written to destinationFile
		/// and its descriptor is returned. Throws when the package has neither content nor a usable
		/// alternative URI.
		/// </summary>
		public Due_SoftwareInstallerPackage DownloadUpgradeForInstance( Due_SoftwareInstanceInfo info, FileInfo destinationFile, DownloadProgressChangedEventHandler downloadProgressChangedEventHandler )
		{
			CheckEnvironment();

			if( info == null )
			{ throw new ArgumentNullException( "info", "Cannot check upgrade availability without a valid software instance descriptor" ); }

			_log.DebugFormat( "Downloading upgrade for software instance ({0}) into file {1}", info, destinationFile );

			var UpgradeServer_info = new Due_UpgradeServerProxy.Due_UpgradeServer_Lookup.Due_SoftwareInstanceInfo();
			Due_ReflectionUtils.CopyProperties( info, UpgradeServer_info );

			_log.DebugFormat( "This info will be sent to the lookup service: {0}", UpgradeServer_info );

			var lookupService = GetNewLookupService();
			// IsWorking is probed first so an unreachable server yields null instead of an
			// exception from SearchUpgrade.
			if( !lookupService.IsWorking() )
			{
				_log.WarnFormat( "The lookup service at '{0}' is not working", lookupService.Url );
				return null;
			}

			_log.InfoFormat( "The lookup service at '{0}' is working", lookupService.Url );

			_log.InfoFormat( "Looking for update at url '{0}' with a timeout of {1} msec...", lookupService.Url, lookupService.Timeout );
			var sdvi_WithProxy = lookupService.SearchUpgrade( UpgradeServer_info );
			_log.Debug( "Lookup executed" );

			if( sdvi_WithProxy == null )
			{
				_log.Warn( "No valid response from the lookup service at " + lookupService.Url );
				return null;
			}

			// This local copy is used only for logging; the download service below is built from
			// the proxy reply itself.
			var sdvi = new Due_SoftwareDownloadableVersionInfo();
			Due_ReflectionUtils.CopyProperties( sdvi_WithProxy, sdvi );

			_log.Info( "Lookup service responded with a valid descriptor: " + sdvi );

			// The download endpoint comes from the reply's DownloadUri, so the lookup reply
			// decides where the package is fetched from.
			var downloadService = GetNewDownloadService( sdvi_WithProxy );
			if( !downloadService.IsWorking() )
			{
				_log.WarnFormat( "The download service at '{0}' is not working", downloadService.Url );
				return null;
			}

			// The download service uses a separate proxy namespace, so the descriptor is copied
			// again into that namespace's type.
			var UpgradeServer_info1 = new Due_UpgradeServerProxy.Due_UpgradeServer_Download.Due_SoftwareInstanceInfo();
			Due_ReflectionUtils.CopyProperties( info, UpgradeServer_info1 );

			_log.DebugFormat( "This info will be sent to the download service: {0}", UpgradeServer_info1 );

			_log.InfoFormat( "Downloading from url '{0}' with a timeout of {1} msec...", downloadService.Url, downloadService.Timeout );
			var sip_WithProxy = downloadService.Execute( UpgradeServer_info1 );
			_log.Debug( "Download executed. Inspecting package..." );

			// Inline bytes take priority; the alternative URI is consulted only when Content is
			// null or has zero length.
			if( sip_WithProxy.Content != null && sip_WithProxy.Content.Length != 0 )
			{
				_log.Debug( "The package contains an upgrade. Saving binary content to destination file " + destinationFile.FullName );
				File.WriteAllBytes( destinationFile.FullName, sip_WithProxy.Content );
				_log.Info( "Package binary content saved to destination file " + destinationFile.FullName );

				// Drops the large byte array and forces a collection. The descriptor copy below is
				// made after this, so the bytes reach the caller only through destinationFile.
				sip_WithProxy.Content = null;
				GC.Collect();
			}
			else if( sip_WithProxy.AlternativeContentUri.HasContent() )
			{
				_log.DebugFormat( "The package DOES NOT contains an upgrade. It instead contains an alternative download url: {0}", sip_WithProxy.AlternativeContentUri );

				// Only well-formed absolute URIs are fetched; a relative or malformed one returns
				// null rather than throwing.
				if( !Uri.IsWellFormedUriString( sip_WithProxy.AlternativeContentUri, UriKind.Absolute ) )
				{
					_log.WarnFormat( "The package DOES NOT contains a valid URI to download an upgrade package" );
					return null;
				}

				var downloader = new Due_Downloader();

				// The caller's progress handler is attached only around this one Download call and
				// removed right after, so the downloader does not keep it.
				if( downloadProgressChangedEventHandler != null )
				{ downloader.DownloadProgressChanged += downloadProgressChangedEventHandler; }

				downloader.Download( sip_WithProxy.AlternativeContentUri, destinationFile.FullName );

				if( downloadProgressChangedEventHandler != null )
				{ downloader.DownloadProgressChanged -= downloadProgressChangedEventHandler; }

				// A failure recorded by the downloader is rethrown here, so a failed transfer
				// never reaches the success log or the returned descriptor.
				if( downloader.Error != null )
				{ throw downloader.Error; }

				_log.InfoFormat( "Remote file downloaded from '{0}' and saved to destination file {1}", sip_WithProxy.AlternativeContentUri, destinationFile.FullName );
			}
			else
			{
				_log.Debug( "The package DOES NOT contains an upgrade NOR an alternative download url" );
				throw new InvalidOperationException("Il server non ha restituito l'aggiornamento ne un link di download alternativo.");
			}

			var sip = new Due_SoftwareInstallerPackage();
			Due_ReflectionUtils.CopyProperties( sip_WithProxy, sip );

			return sip;
		}

		/// <summary>
		/// Uses DueInfoManager.ApplicationId as the product id and delegates to the two-argument
		/// overload.
		/// </summary>
		public Due_SoftwarePrerequisites GetPrerequisitesDownloadUrl()
		{
			if( _log.IsDebugEnabled )
			{ _log.DebugFormat( "Download prerequisites from server {0}...", this.LookupServiceUrl ); }

			if( this.DueInfoManager == null )
			{ throw new InvalidOperationException( "Cannot check from upgrade availability without a valid Info Manager" ); }

			var productId = this.DueInfoManager.ApplicationId;
			var info = this.DueInfoManager.GetSoftwareInfo();
			_log.Debug( "Download prerequisites for current instance: " + info );

			return GetPrerequisitesDownloadUrl( productId, info );
		}

		/// <summary>
		/// Returns null when the lookup service is not working, but throws
		/// InvalidOperationException when the returned DownloadUri is not a well-formed absolute
		/// URI. This overload does not call CheckEnvironment itself; GetNewLookupService reaches it
		/// through LookupServiceUrl.
		/// </summary>
		public Due_SoftwarePrerequisites GetPrerequisitesDownloadUrl( int productId, Due_SoftwareInstanceInfo info )
		{
			if( info == null )
			{ throw new ArgumentNullException( "info", "Cannot check upgrade availability without a valid software instance descriptor" ); }

			var UpgradeServer_info = new Due_UpgradeServerProxy.Due_UpgradeServer_Lookup.Due_SoftwareInstanceInfo();
			Due_ReflectionUtils.CopyProperties( info, UpgradeServer_info );

			// The nested PlatformInfo has its own proxy type, so it is copied separately and
			// attached to the descriptor. info.PlatformInfo must be set.
			var UpgradeServer_pi = new Due_UpgradeServerProxy.Due_UpgradeServer_Lookup.Due_PlatformInfo();
			Due_ReflectionUtils.CopyProperties( info.PlatformInfo, UpgradeServer_pi );
			UpgradeServer_info.PlatformInfo = UpgradeServer_pi;

			var lookupService = GetNewLookupService();
			if( !lookupService.IsWorking() )
			{
				_log.WarnFormat( "The lookup service at '{0}' is not working", lookupService.Url );
				return null;
			}

			_log.InfoFormat( "The lookup service at '{0}' is working", lookupService.Url );

			Due_UpgradeServerProxy.Due_UpgradeServer_Lookup.Due_SoftwarePrerequisites prereqs_WithProxy
				= lookupService.GetPrerequisitesDownloadInfoFor( productId, UpgradeServer_info );

			if( !Uri.IsWellFormedUriString( prereqs_WithProxy.DownloadUri, UriKind.Absolute ) )
			{ throw new InvalidOperationException( string.Format( "The download URI returned from the lookup service is not valid. URI: '{0}'", prereqs_WithProxy.DownloadUri ) ); }

			var prereqs = new Due_SoftwarePrerequisites();
			Due_ReflectionUtils.CopyProperties( prereqs_WithProxy, prereqs );

			return prereqs;
		}

		/// <summary>
		/// Same shape as GetPrerequisitesDownloadUrl, but asks for the SQL Server setup download.
		/// </summary>
		public Due_SoftwarePrerequisites GetSQLServerSetupDownloadUrl()
		{
			if( _log.IsDebugEnabled )
			{ _log.DebugFormat( "Download SQL Server setup from server {0}...", this.LookupServiceUrl ); }

			if( this.DueInfoManager == null )
			{ throw new InvalidOperationException( "Cannot download SQL Server setup without a valid Info Manager" ); }

			var productId = this.DueInfoManager.ApplicationId;
			var info = this.DueInfoManager.GetSoftwareInfo();
			_log.Debug( "Download SQL Server setup for current instance: " + info );

			return GetSQLServerSetupDownloadUrl( productId, info );
		}

		public Due_SoftwarePrerequisites GetSQLServerSetupDownloadUrl( int productId, Due_SoftwareInstanceInfo info )
		{
			if( info == null )
			{ throw new ArgumentNullException( "info", "Cannot download SQL Server setup without a valid software instance descriptor" ); }

			var UpgradeServer_info = new Due_UpgradeServerProxy.Due_UpgradeServer_Lookup.Due_SoftwareInstanceInfo();
			Due_ReflectionUtils.CopyProperties( info, UpgradeServer_info );

			var UpgradeServer_pi = new Due_UpgradeServerProxy.Due_UpgradeServer_Lookup.Due_PlatformInfo();
			Due_ReflectionUtils.CopyProperties( info.PlatformInfo, UpgradeServer_pi );
			UpgradeServer_info.PlatformInfo = UpgradeServer_pi;

			// Besides PlatformInfo, this query also needs the nested SqlServerInfo copied into its
			// proxy type; info.SqlServerInfo must be set.
			var UpgradeServer_si = new Due_UpgradeServerProxy.Due_UpgradeServer_Lookup.Due_SqlServerInfo();
			Due_ReflectionUtils.CopyProperties( info.SqlServerInfo, UpgradeServer_si );
			UpgradeServer_info.SqlServerInfo = UpgradeServer_si;

			var lookupService = GetNewLookupService();
			if( !lookupService.IsWorking() )
			{
				_log.WarnFormat( "The lookup service at '{0}' is not working", lookupService.Url );
				return null;
			}

			_log.InfoFormat( "The lookup service at '{0}' is working", lookupService.Url );

			Due_UpgradeServerProxy.Due_UpgradeServer_Lookup.Due_SoftwarePrerequisites prereqs_WithProxy
				= lookupService.GetSqlServerDownloadInfoFor( productId, UpgradeServer_info );

			if( !Uri.IsWellFormedUriString( prereqs_WithProxy.DownloadUri, UriKind.Absolute ) )
			{ throw new InvalidOperationException( string.Format( "The download URI returned from the lookup service is not valid. URI: '{0}'", prereqs_WithProxy.DownloadUri ) ); }

			var prereqs = new Due_SoftwarePrerequisites();
			Due_ReflectionUtils.CopyProperties( prereqs_WithProxy, prereqs );

			return prereqs;
		}

		/// <summary>
		/// Unlike the other current-instance wrappers, the product id comes from the caller's
		/// applicationId rather than DueInfoManager.ApplicationId; reseller is passed through
		/// unchanged.
		/// </summary>
		public Due_SoftwarePrerequisites GetProductFullSetupDownloadUrl( int applicationId, string reseller )
		{
			if( _log.IsDebugEnabled )
			{ _log.DebugFormat( "Download DUE full setup from server {0}...", this.LookupServiceUrl ); }

			if( this.DueInfoManager == null )
			{ throw new InvalidOperationException( "Cannot download DUE full setup without a valid Info Manager" ); }

			var productId = applicationId;
			var info = this.DueInfoManager.GetSoftwareInfo();
			_log.Debug( "Download DUE full setup for current instance: " + info );

			return GetProductFullSetupDownloadUrl( productId, reseller, info );
		}

		/// <summary>
		/// Same checks as the other setup queries: null when the lookup service is down, exception
		/// on an invalid DownloadUri. Only PlatformInfo is copied as a nested object.
		/// </summary>
		public Due_SoftwarePrerequisites GetProductFullSetupDownloadUrl( int productId, string reseller, Due_SoftwareInstanceInfo info )
		{
			if( info == null )
			{ throw new ArgumentNullException( "info", "Cannot download DUE full setup without a valid software instance descriptor" ); }

			var UpgradeServer_info = new Due_UpgradeServerProxy.Due_UpgradeServer_Lookup.Due_SoftwareInstanceInfo();
			Due_ReflectionUtils.CopyProperties( info, UpgradeServer_info );

			var UpgradeServer_pi = new Due_UpgradeServerProxy.Due_UpgradeServer_Lookup.Due_PlatformInfo();
			Due_ReflectionUtils.CopyProperties( info.PlatformInfo, UpgradeServer_pi );
			UpgradeServer_info.PlatformInfo = UpgradeServer_pi;

			var lookupService = GetNewLookupService();
			if( !lookupService.IsWorking() )
			{
				_log.WarnFormat( "The lookup service at '{0}' is not working", lookupService.Url );
				return null;
			}

			_log.InfoFormat( "The lookup service at '{0}' is working", lookupService.Url );

			Due_UpgradeServerProxy.Due_UpgradeServer_Lookup.Due_SoftwarePrerequisites prereqs_WithProxy
				= lookupService.GetFullSetupDownloadInfoFor( productId, reseller, UpgradeServer_info );

			if( !Uri.IsWellFormedUriString( prereqs_WithProxy.DownloadUri, UriKind.Absolute ) )
			{ throw new InvalidOperationException( string.Format( "The download URI returned from the lookup service is not valid. URI: '{0}'", prereqs_WithProxy.DownloadUri ) ); }

			var prereqs = new Due_SoftwarePrerequisites();
			Due_ReflectionUtils.CopyProperties( prereqs_WithProxy, prereqs );

			return prereqs;
		}

		/// <summary>
		/// Fire-and-forget notification for the current instance. There is no DueInfoManager null
		/// check here, and service exceptions propagate to the caller.
		/// </summary>
		public void NotifyUpgradeCompletion()
		{
			var info = this.DueInfoManager.GetSoftwareInfo();
			_log.Debug( "Notifying upgrade completion for current instance: " + info );

			var ws_info = new Due_UpgradeServerProxy.Due_UpgradeServer_Lookup.Due_SoftwareInstanceInfo();
			Due_ReflectionUtils.CopyProperties( info, ws_info );

			var service = this.GetNewLookupService();

			_log.DebugFormat( "Notifying upgrade completion to server at url '{0}' with a timeout of {1} msec...", service.Url, service.Timeout );
			service.NotifyUpgradeCompletion( ws_info );

			_log.Debug( "Notitication executed" );
		}

		/// <summary>
		/// productVersion is copied property by property into the proxy's own Version type before
		/// being sent with the instance descriptor.
		/// </summary>
		public void NotifyInstallerDownloadCompletion( Version productVersion )
		{
			var info = this.DueInfoManager.GetSoftwareInfo();
			_log.Debug( "Notifying upgrade completion for current instance: " + info );

			var ws_info = new Due_UpgradeServerProxy.Due_UpgradeServer_Lookup.Due_SoftwareInstanceInfo();
			Due_ReflectionUtils.CopyProperties( info, ws_info );

			var ws_version = new Due_UpgradeServerProxy.Due_UpgradeServer_Lookup.Version();
			Due_ReflectionUtils.CopyProperties( productVersion, ws_version );

			var service = this.GetNewLookupService();

			_log.DebugFormat( "Notifying package download completion to server at url '{0}' with a timeout of {1} msec...", service.Url, service.Timeout );
			service.NotifyInstallerDownloadCompletion( ws_info, ws_version );

			_log.Debug( "Notitication executed" );
		}

		/// <summary>
		/// The IsWorking result only chooses the log message; GetVersion is called either way, so a
		/// down service surfaces as an exception from GetVersion.
		/// </summary>
		public int GetLookupWebServiceVersion()
		{
			var lookupService = this.GetNewLookupService();
			if( !lookupService.IsWorking() )
			{ _log.WarnFormat( "The lookup service at '{0}' is not working", lookupService.Url ); }
			else
			{ _log.InfoFormat( "The lookup service at '{0}' is working", lookupService.Url ); }

			return lookupService.GetVersion();
		}

		#endregion

		#region Implemenentazione metodi di appoggio

		/// <summary>
		/// An absolute DownloadUri is used as is. A relative one is combined with LookupServiceUrl,
		/// the full lookup .asmx address rather than the bare server URL.
		/// </summary>
		private Due_UpgradeServerProxy.Due_UpgradeServer_Download.Due_DownloadService GetNewDownloadService( Due_UpgradeServerProxy.Due_UpgradeServer_Lookup.Due_SoftwareDownloadableVersionInfo sdvi )
		{
			var service = new Due_UpgradeServerProxy.Due_UpgradeServer_Download.Due_DownloadService();
			service.Timeout = this.DownloadTimeout;

			_log.DebugFormat( "Download url is '{0}'...", sdvi.DownloadUri );
			if( Due_UtilsWeb.IsAbsoluteUri( sdvi.DownloadUri ) )
			{ service.Url = sdvi.DownloadUri; }
			else
			{ service.Url = Due_UtilsWeb.UriCombine( LookupServiceUrl, sdvi.DownloadUri ); }

			return service;
		}

		/// <summary>
		/// Single place where lookup proxies get LookupTimeout and the URL. Reading
		/// LookupServiceUrl runs CheckEnvironment, so every caller is guarded against an empty
		/// server URL.
		/// </summary>
		private Due_UpgradeServerProxy.Due_UpgradeServer_Lookup.Due_LookupService GetNewLookupService()
		{
			var service = new Due_UpgradeServerProxy.Due_UpgradeServer_Lookup.Due_LookupService();
			service.Timeout = this.LookupTimeout;
			service.Url = this.LookupServiceUrl;

			return service;
		}

		/// <summary>
		/// Guard used by most entry points. UpgradeServerUrl is loaded lazily here, so the first
		/// check also triggers the settings read.
		/// </summary>
		private void CheckEnvironment()
		{
			if (!UpgradeServerUrl.HasContent())
			{ throw new InvalidOperationException( "Cannot work without a valid Upgrad Server Url" ); }
		}

		#endregion
	}
}
