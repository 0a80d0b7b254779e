/*
 * Finds where the product is installed and builds the folder paths around it: upgrades, backups,
 * the demo repository, the core installation and its SQL script folders, plus machine-wide setup
 * folders under CommonApplicationData. The install directory is read from installer registry
 * values on first use and cached, and most other paths are built from it. The license operations
 * search a fixed list of candidate folders near that directory for the license database. They then
 * open it with the Jet OLE DB provider to read, delete or update rows in the Licenze table.
 * Decrypted license fields are combined with the executable's file version and the local OS
 * platform into a Due_SoftwareInstanceInfo. The multi-company option and the company subfolders
 * are read from a per-user registry key and cached in fields.
 */
using Due.Crypto;
using Due.Data;
using Due.Sys;
using Due.Utils;
using Due_Utils.Due.Environment;
using log4net;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.IO;

namespace Due.ApplicationInfo
{
	/// <summary>
	/// Keeps the identity given at construction plus per-instance caches: the install folder, the
	/// multi-company flag and the company list. Only the multi-company flag is ever reset, by
	/// EnableMultipleCompaniesManagement; the company list, once built, is never rebuilt.
	/// </summary>
	public class Due_SpecificSoftwareInfoManager : Due_SoftwareInstanceInfoManager
	{

		#region Private members
		/// <summary>
		/// Used to build the executable name ("&lt;name&gt;.exe") and in the IsInstalled log
		/// message.
		/// </summary>
		string internalAppName;
		/// <summary>
		/// Cache for the install directory; it stays null while the registry lookup gives null or
		/// throws, so the getter retries on every access until a value is found.
		/// </summary>
		string productFolderPath;
		/// <summary>
		/// Three states: null means the registry has not been read yet; true or false is the cached
		/// answer.
		/// </summary>
		bool? isMultipleCompaniesManagementEnabled;
		/// <summary>
		/// Null until GetInstalledCompanies first runs; after that the same list instance is
		/// returned on every call.
		/// </summary>
		IList<InstalledCompanyInfo> installedCompanies = null;
		private static ILog _log = LogManager.GetLogger(typeof(Due_SpecificSoftwareInfoManager));
		#endregion

		#region Public members
		
		public string PublicName { get; protected set; }

		public int ApplicationId { get; protected set; }

		public Due_SqlServerInfoManager SqlServerInfo
		{
			// Fetched from Due_ManagersPool on each access instead of being held in a field of
			// this class.
			get { return Due_ManagersPool.GetManager<Due_SqlServerInfoManager>(); }
		}

		public string Reseller { get; protected set; }

		#endregion

		#region Constructor
		/// <summary>
		/// Only stores the values; no registry or file access happens here, since every path is
		/// resolved lazily by the properties.
		/// </summary>
		public Due_SpecificSoftwareInfoManager(int applicationId, string reseller, string internalApplicationName, string applicationName)
		{
			ApplicationId = applicationId;
			Reseller = reseller;
			internalAppName = internalApplicationName;
			PublicName = applicationName;
		}
		#endregion
       
		#region ProductFolderPath
		public string ProductExecutableFolderPath		
		{
			get
			{
				// The registry is queried only while the cache is null, and only a non-null result
				// is kept, so a missing value causes a new lookup on each access.
				if (productFolderPath == null)
				{
					// Any exception from the registry read is swallowed, leaving the path null;
					// callers then get null or an exception from the path APIs further on.
					try
					{
						productFolderPath = Due_SettingsUtils.GetNSISValueFromRegistry("DUE", "Install_Directory");
						if (productFolderPath.HasContent())
						{
							// rimuoviamo il carattere finale '\' (separatore folder del filesystem) se c'è

							if (productFolderPath.EndsWith(Path.DirectorySeparatorChar.ToString()))
							{
								// TrimEnd removes every trailing separator, e.g. "C:\Prog\App\\"
								// becomes "C:\Prog\App", so callers get a path with no trailing
								// separator to combine with.
								productFolderPath = productFolderPath.TrimEnd(Path.DirectorySeparatorChar);
							}
						}
					}
					catch
					{
					}
				}
				
				return productFolderPath;
			}
		}
		#endregion
		
		#region ProductFolderName
		public string ProductExecutableFolderName
		{
			get
			{
				// Last segment of the install path, e.g. "C:\Prog\App" gives "App"; DirectoryInfo
				// throws if the path is null.
				return (new DirectoryInfo(this.ProductExecutableFolderPath)).Name;
			}
		}
		#endregion
		
		#region ProductUpgradesRootFolderPath
		public string ProductUpgradesRootFolderPath
		{
			get
			{
				DirectoryInfo productFolder = new DirectoryInfo(ProductExecutableFolderPath);
				// Sibling folder next to the install folder, e.g. "C:\Prog\App" gives
				// "C:\Prog\App_Upgrades"; Parent is null when the install folder is a drive root,
				// which makes this throw.
				return Path.Combine(productFolder.Parent.FullName, productFolder.Name + "_Upgrades");
			}
		}
		#endregion

		#region PrerequisitesFolderPath
		public string PrerequisitesFolderPath
		{
			get
			{
				// Machine-wide and independent of the product folder, e.g.
				// "C:\ProgramData\selvaRio\Prerequisites".
				return Path.Combine(Path.Combine(new DirectoryInfo(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData)).FullName, "selvaRio"), "Prerequisites");
			}
		}
		#endregion

		#region SqlServerSetupFolderPath
		public string SqlServerSetupFolderPath
		{
			get
			{
				// Same machine-wide root as PrerequisitesFolderPath, with a "SQLServer" subfolder;
				// it does not depend on the install folder.
				return Path.Combine(Path.Combine(new DirectoryInfo(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData)).FullName, "selvaRio"), "SQLServer");
			}
		}
		#endregion

		#region DueFullSetupFolderPath
		public string DueFullSetupFolderPath
		{
			get
			{
				// Same machine-wide root as PrerequisitesFolderPath, with a "FullSetup" subfolder.
				return Path.Combine(Path.Combine(new DirectoryInfo(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData)).FullName, "selvaRio"), "FullSetup");
			}
		}
		#endregion

		#region GetNewTempFilePathForManualProductUpdatePackage
		
		public string GetNewTempFilePathForManualProductUpdatePackage()
		{
			// Path.GetTempFileName creates a zero-byte file with a unique name in the user's temp
			// folder, so the returned file already exists when the caller writes to it.
			return Path.GetTempFileName();
		}
		#endregion

		#region GetNewTempFolderPath
		public string GetNewTempFolderPath()
		{
			// Only builds a random name under the temp path; the folder itself is not created, so
			// the caller must create it.
			return Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
		}
		#endregion
		#region DatabaseBackupPathForSqlServerUninstallation

		public string DatabaseBackupPathForSqlServerUninstallation
		{
			get
			{
				// Two levels below the machine-wide root: "Database Backup\SQL Server
				// Uninstallation".
				return Path.Combine(Path.Combine(Path.Combine(new DirectoryInfo(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData)).FullName, "selvaRio"), "Database Backup"), "SQL Server Uninstallation");
			}
		}
		#endregion
		#region ProductBackupsRootFolderPath

		public string ProductBackupsRootFolderPath
		{
			get
			{
				DirectoryInfo productFolder = new DirectoryInfo(ProductExecutableFolderPath);
				// Sibling folder, e.g. "C:\Prog\App" gives "C:\Prog\App_Backups"; it throws when
				// the install folder is null or a drive root.
				return Path.Combine(productFolder.Parent.FullName, productFolder.Name + "_Backups");
			}
		}
		#endregion
		#region GetNewTempFilePathForDemoDownload

		public string GetNewTempFilePathForDemoDownload()
		{
			// Like GetNewTempFilePathForManualProductUpdatePackage, each call creates a new empty
			// temp file.
			return Path.GetTempFileName();
		}
		#endregion
		#region ProductDemoPackagesLocalRepositoryPath
		
		public string ProductDemoPackagesLocalRepositoryPath
		{
			get
			{
				DirectoryInfo productFolder = new DirectoryInfo(ProductExecutableFolderPath);
				// Uses a space, not an underscore, e.g. "C:\Prog\App" gives "C:\Prog\App Demo".
				return Path.Combine(productFolder.Parent.FullName, productFolder.Name + " Demo");
			}
		}
		#endregion
		#region GetSoftwareInfo
		public Due_SoftwareInstanceInfo GetSoftwareInfo()
		{
            // The first read of this property triggers the registry lookup.
            string rootProductFolderPath = this.ProductExecutableFolderPath;
            _log.InfoFormat(
                "GetSoftwareInfo SSIM Searching license database '{0}' in root folder '{1}'",
                this.LicenseDatabaseFileName, rootProductFolderPath
                );
            string configDbPath = null;
            // With no known install folder, configDbPath stays null, and File.Exists(null) returns
            // false, so the method falls through to the placeholder result.
            if (rootProductFolderPath != null)
            {
                // The candidates are the install folder, its parent, and "DB" both next to and
                // under it. For each of several product folder names, the folder and its DB
                // subfolder are also tried, both as siblings and as children. The same list
                // appears in IsLicensed, RemoveLicenseDb and AllineaLicenseDb, so a new location
                // must be added in all four.
                configDbPath =
                    Due_FileSystemUtils.SearchFile(
                        this.LicenseDatabaseFileName,
                        rootProductFolderPath,
                        Path.Combine(rootProductFolderPath, ".."),
                        Path.Combine(rootProductFolderPath, @"..\DB"),
                        Path.Combine(rootProductFolderPath, "DB"),
                        Path.Combine(rootProductFolderPath, @"..\MAIN"),
                        Path.Combine(rootProductFolderPath, @"..\MAIN\DB"),
                        Path.Combine(rootProductFolderPath, "MAIN"),
                        Path.Combine(rootProductFolderPath, "MAIN\\DB"),
                        Path.Combine(rootProductFolderPath, @"..\DUE"),
                        Path.Combine(rootProductFolderPath, @"..\DUE\DB"),
                        Path.Combine(rootProductFolderPath, "DUE"),
                        Path.Combine(rootProductFolderPath, @"DUE\DB"),
                        Path.Combine(rootProductFolderPath, @"..\EASYPOS"),
                        Path.Combine(rootProductFolderPath, @"..\EASYPOS\DB"),
                        Path.Combine(rootProductFolderPath, "EASYPOS"),
                        Path.Combine(rootProductFolderPath, @"EASYPOS\DB"),
                        Path.Combine(rootProductFolderPath, @"..\SPEEDY"),
                        Path.Combine(rootProductFolderPath, @"..\SPEEDY\DB"),
                        Path.Combine(rootProductFolderPath, "SPEEDY"),
                        Path.Combine(rootProductFolderPath, @"SPEEDY\DB"),
                        Path.Combine(rootProductFolderPath, @"..\GENIO"),
                        Path.Combine(rootProductFolderPath, @"..\GENIO\DB"),
                        Path.Combine(rootProductFolderPath, "GENIO"),
                        Path.Combine(rootProductFolderPath, @"GENIO\DB"),
                        Path.Combine(rootProductFolderPath, @"..\GUSTO"),
                        Path.Combine(rootProductFolderPath, @"..\GUSTO\DB"),
                        Path.Combine(rootProductFolderPath, "GUSTO"),
                        Path.Combine(rootProductFolderPath, @"GUSTO\DB"),
                        Path.Combine(rootProductFolderPath, @"..\PRONTO"),
                        Path.Combine(rootProductFolderPath, @"..\PRONTO\DB"),
                        Path.Combine(rootProductFolderPath, "PRONTO"),
                        Path.Combine(rootProductFolderPath, @"PRONTO\DB")
                    );
            }
            // A found database gives the full license read; otherwise a placeholder object is
            // built.
            if (File.Exists(configDbPath))
			{
				return this.GetSoftwareInfoFromLicenseDb(configDbPath);
			}
			else
			{
				// Placeholder for a machine with no license database: every license and address
				// field is null and every version number is zero. Only the platform info is filled
				// from the current OS, so callers can still report the CPU architecture and UI
				// language.
				Due_SoftwareInstanceInfo ret = 
					new Due_SoftwareInstanceInfo
					{
						ActivationsCount = null,
						AddressCity = null,
						AddressProvince = null,
						AddressStreet = null,
						AddressZip = null,
						ClientMachineName = null,
						CompanyBusinessCode = null,
						CompanyContactEmail = null,
						CompanyContactPhone = null,
						CompanyName = null,
						DemoDays = null,
						Description = null,
						LicenseActivationDate = null,
						LicenseKey = null,
						MaintenanceExpiryDate = null,
						Name = null,
						PlatformInfo = 
							new Due_PlatformInfo
							{
								CPUArchitecture = Due_EnvironmentInfos.GetWindowsPlatform(),
								OSLanguageCode = CultureInfo.InstalledUICulture.ThreeLetterWindowsLanguageName,
								OSNativeLanguageCode = CultureInfo.InstalledUICulture.ThreeLetterWindowsLanguageName
							},
						ResellerCompanyName = null,
						ResellerInfo = null,
						TerminalLicensesCount = null,
						TimeBombExpiryDate = null,
						Version = null,
						VersionBuild = 0,
						VersionMajor = 0,
						VersionMinor = 0,
						VersionRevision = 0,
						VersionString = null
					}
				;
				// The SQL Server info comes from GetInfo on a new SQLServerInexistentInstance, not
				// from the SqlServerInfo property.
				ret.SqlServerInfo = 
					new Due_SqlServerInfoManager.SQLServerInexistentInstance
					{
					}.GetInfo()
				;
				return ret;
			}
		}
		#endregion
		#region IsLicensed
		/// <summary>
		/// True only when the license database is found and the Licenze table has at least one row;
		/// the row contents are neither decrypted nor checked. False when the folder or file is not
		/// found, and any open or query failure is rethrown as ApplicationException.
		/// </summary>
		public bool IsLicensed()
		{
			bool retValue = false;

            string rootProductFolderPath = this.ProductExecutableFolderPath;
            _log.InfoFormat(
                "5'{0}' in root folder '{1}'",
                this.LicenseDatabaseFileName, rootProductFolderPath
                );
            string configDbPath = null;
            if (rootProductFolderPath != null)
            {
                configDbPath =
                    Due_FileSystemUtils.SearchFile(
                        this.LicenseDatabaseFileName,
                        rootProductFolderPath,
                        Path.Combine(rootProductFolderPath, ".."),
                        Path.Combine(rootProductFolderPath, @"..\DB"),
                        Path.Combine(rootProductFolderPath, "DB"),
                        Path.Combine(rootProductFolderPath, @"..\MAIN"),
                        Path.Combine(rootProductFolderPath, @"..\MAIN\DB"),
                        Path.Combine(rootProductFolderPath, "MAIN"),
                        Path.Combine(rootProductFolderPath, @"MAIN\DB"),
                        Path.Combine(rootProductFolderPath, @"..\DUE"),
                        Path.Combine(rootProductFolderPath, @"..\DUE\DB"),
                        Path.Combine(rootProductFolderPath, "DUE"),
                        Path.Combine(rootProductFolderPath, @"DUE\DB"),
                        Path.Combine(rootProductFolderPath, @"..\EASYPOS"),
                        Path.Combine(rootProductFolderPath, @"..\EASYPOS\DB"),
                        Path.Combine(rootProductFolderPath, "EASYPOS"),
                        Path.Combine(rootProductFolderPath, @"EASYPOS\DB"),
                        Path.Combine(rootProductFolderPath, @"..\SPEEDY"),
                        Path.Combine(rootProductFolderPath, @"..\SPEEDY\DB"),
                        Path.Combine(rootProductFolderPath, "SPEEDY"),
                        Path.Combine(rootProductFolderPath, @"SPEEDY\DB"),
                        Path.Combine(rootProductFolderPath, @"..\GENIO"),
                        Path.Combine(rootProductFolderPath, @"..\GENIO\DB"),
                        Path.Combine(rootProductFolderPath, "GENIO"),
                        Path.Combine(rootProductFolderPath, @"GENIO\DB"),
                        Path.Combine(rootProductFolderPath, @"..\GUSTO"),
                        Path.Combine(rootProductFolderPath, @"..\GUSTO\DB"),
                        Path.Combine(rootProductFolderPath, "GUSTO"),
                        Path.Combine(rootProductFolderPath, @"GUSTO\DB"),
                        Path.Combine(rootProductFolderPath, @"..\PRONTO"),
                        Path.Combine(rootProductFolderPath, @"..\PRONTO\DB"),
                        Path.Combine(rootProductFolderPath, "PRONTO"),
                        Path.Combine(rootProductFolderPath, @"PRONTO\DB")
                    );
            }
			if (File.Exists(configDbPath))
			{
				// The Jet 4.0 OLE DB provider opens the found file as an Access database; the path
				// is inserted into the connection string by string formatting.
				string connectionString = string.Format("Provider=Microsoft.Jet.OLEDB.4.0;Data Source={0};Persist Security Info=True", configDbPath);
				Due_SoftwareInstanceInfo ret = new Due_SoftwareInstanceInfo();
				IDbConnection configConnection = Due_DbUtils.GetNewConnection(connectionString, Due_DbConnectionTypeAliases.OleDB);
				IDbCommand configCommand = configConnection.CreateCommand();
				configCommand.CommandText = "select * from Licenze";
				configCommand.CommandTimeout = Due_DbUtils.DEFAULT_COMMAND_TIMEOUT;
				try
				{
					_log.Debug("Opening local license database...");
					configConnection.Open();
					IDataReader reader = configCommand.ExecuteReader();
					// One Read is enough, because having any row counts as licensed.
					if (reader.Read())
					{
						retValue = true;
					}
				}
				catch (Exception ex)
				{
					// The cause is wrapped in an Italian message ("an error occurred while
					// verifying the license"), so callers see a single exception type.
					throw new ApplicationException("Si è verificato un errore durante la verifica della licenza.", ex);
				}
			}
			
			return retValue;
		}
		#endregion

		#region Remove License DB

		/// <summary>
		/// Finds the license database with the same search as GetSoftwareInfo and deletes its
		/// license rows; it silently does nothing when the install folder or the file is not found.
		/// </summary>
		public void RemoveLicenseDb()
		{
            string rootProductFolderPath = this.ProductExecutableFolderPath;
            _log.InfoFormat(
                "RemoveLicenseDb SSIM Searching license database '{0}' in root folder '{1}'",
                this.LicenseDatabaseFileName, rootProductFolderPath
                );
            string configDbPath = null;
            if (rootProductFolderPath != null)
            {
                configDbPath =
                    Due_FileSystemUtils.SearchFile(
                        this.LicenseDatabaseFileName,
                        rootProductFolderPath,
                        Path.Combine(rootProductFolderPath, ".."),
                        Path.Combine(rootProductFolderPath, @"..\DB"),
                        Path.Combine(rootProductFolderPath, "DB"),
                        Path.Combine(rootProductFolderPath, @"..\MAIN"),
                        Path.Combine(rootProductFolderPath, @"..\MAIN\DB"),
                        Path.Combine(rootProductFolderPath, "MAIN"),
                        Path.Combine(rootProductFolderPath, "MAIN\\DB"),
                        Path.Combine(rootProductFolderPath, @"..\DUE"),
                        Path.Combine(rootProductFolderPath, @"..\DUE\DB"),
                        Path.Combine(rootProductFolderPath, "DUE"),
                        Path.Combine(rootProductFolderPath, @"DUE\DB"),
                        Path.Combine(rootProductFolderPath, @"..\EASYPOS"),
                        Path.Combine(rootProductFolderPath, @"..\EASYPOS\DB"),
                        Path.Combine(rootProductFolderPath, "EASYPOS"),
                        Path.Combine(rootProductFolderPath, @"EASYPOS\DB"),
                        Path.Combine(rootProductFolderPath, @"..\SPEEDY"),
                        Path.Combine(rootProductFolderPath, @"..\SPEEDY\DB"),
                        Path.Combine(rootProductFolderPath, "SPEEDY"),
                        Path.Combine(rootProductFolderPath, @"SPEEDY\DB"),
                        Path.Combine(rootProductFolderPath, @"..\GENIO"),
                        Path.Combine(rootProductFolderPath, @"..\GENIO\DB"),
                        Path.Combine(rootProductFolderPath, "GENIO"),
                        Path.Combine(rootProductFolderPath, @"GENIO\DB"),
                        Path.Combine(rootProductFolderPath, @"..\GUSTO"),
                        Path.Combine(rootProductFolderPath, @"..\GUSTO\DB"),
                        Path.Combine(rootProductFolderPath, "GUSTO"),
                        Path.Combine(rootProductFolderPath, @"GUSTO\DB"),
                        Path.Combine(rootProductFolderPath, @"..\PRONTO"),
                        Path.Combine(rootProductFolderPath, @"..\PRONTO\DB"),
                        Path.Combine(rootProductFolderPath, "PRONTO"),
                        Path.Combine(rootProductFolderPath, @"PRONTO\DB")
                    );
            }
            if (File.Exists(configDbPath))
			{
				this.RemoveLicenseDb(configDbPath);
			}
		}

		/// <summary>
		/// Throws InvalidOperationException if the file is missing. "delete from Licenze" has no
		/// filter, so every row is removed and IsLicensed returns false afterwards. The connection
		/// is closed in finally even if the delete fails.
		/// </summary>
		private void RemoveLicenseDb(string configDbPath)
		{
			if (!File.Exists(configDbPath))
			{
				throw new InvalidOperationException("Settings database doesn't exist on path " + configDbPath);
			}

			_log.Debug("Removing license from license database on file " + configDbPath);

			string connectionString = string.Format("Provider=Microsoft.Jet.OLEDB.4.0;Data Source={0};Persist Security Info=True", configDbPath);
			IDbConnection configConnection = Due_DbUtils.GetNewConnection(connectionString, Due_DbConnectionTypeAliases.OleDB);
			IDbCommand configCommand = configConnection.CreateCommand();
			configCommand.CommandText = "delete from Licenze";
			configCommand.CommandTimeout = Due_DbUtils.DEFAULT_COMMAND_TIMEOUT;
			try
			{
				_log.Debug("Opening local license database...");
				configConnection.Open();
				configCommand.ExecuteNonQuery();
			}
			finally
			{
				_log.Debug("Closing connection to license database...");
				configConnection.Close();
			}
			
		}

		#endregion

		#region Allinea License DB

		/// <summary>
		/// Writes the license keys of availableUpgrade into the found license database; it is a
		/// no-op when the database is not found.
		/// </summary>
		public void AllineaLicenseDb(Due_SoftwareDownloadableVersionInfo availableUpgrade)
		{
            string rootProductFolderPath = this.ProductExecutableFolderPath;
            _log.InfoFormat(
                "AllineaLicenseDb SSIM Searching license database '{0}' in root folder '{1}'",
                this.LicenseDatabaseFileName, rootProductFolderPath
                );
            string configDbPath = null;
            if (rootProductFolderPath != null)
            {
                configDbPath =
                    Due_FileSystemUtils.SearchFile(
                        this.LicenseDatabaseFileName,
                        rootProductFolderPath,
                        Path.Combine(rootProductFolderPath, ".."),
                        Path.Combine(rootProductFolderPath, @"..\DB"),
                        Path.Combine(rootProductFolderPath, "DB"),
                        Path.Combine(rootProductFolderPath, @"..\MAIN"),
                        Path.Combine(rootProductFolderPath, @"..\MAIN\DB"),
                        Path.Combine(rootProductFolderPath, "MAIN"),
                        Path.Combine(rootProductFolderPath, "MAIN\\DB"),
                        Path.Combine(rootProductFolderPath, @"..\DUE"),
                        Path.Combine(rootProductFolderPath, @"..\DUE\DB"),
                        Path.Combine(rootProductFolderPath, "DUE"),
                        Path.Combine(rootProductFolderPath, @"DUE\DB"),
                        Path.Combine(rootProductFolderPath, @"..\EASYPOS"),
                        Path.Combine(rootProductFolderPath, @"..\EASYPOS\DB"),
                        Path.Combine(rootProductFolderPath, "EASYPOS"),
                        Path.Combine(rootProductFolderPath, @"EASYPOS\DB"),
                        Path.Combine(rootProductFolderPath, @"..\SPEEDY"),
                        Path.Combine(rootProductFolderPath, @"..\SPEEDY\DB"),
                        Path.Combine(rootProductFolderPath, "SPEEDY"),
                        Path.Combine(rootProductFolderPath, @"SPEEDY\DB"),
                        Path.Combine(rootProductFolderPath, @"..\GENIO"),
                        Path.Combine(rootProductFolderPath, @"..\GENIO\DB"),
                        Path.Combine(rootProductFolderPath, "GENIO"),
                        Path.Combine(rootProductFolderPath, @"GENIO\DB"),
                        Path.Combine(rootProductFolderPath, @"..\GUSTO"),
                        Path.Combine(rootProductFolderPath, @"..\GUSTO\DB"),
                        Path.Combine(rootProductFolderPath, "GUSTO"),
                        Path.Combine(rootProductFolderPath, @"GUSTO\DB"),
                        Path.Combine(rootProductFolderPath, @"..\PRONTO"),
                        Path.Combine(rootProductFolderPath, @"..\PRONTO\DB"),
                        Path.Combine(rootProductFolderPath, "PRONTO"),
                        Path.Combine(rootProductFolderPath, @"PRONTO\DB")
                    );
            }
            if (File.Exists(configDbPath))
			{
				this.AllineaLicenseDb(configDbPath, availableUpgrade);
			}
		}

		/// <summary>
		/// Rechecks that the file exists, because this overload throws InvalidOperationException
		/// instead of skipping.
		/// </summary>
		private void AllineaLicenseDb(string configDbPath, Due_SoftwareDownloadableVersionInfo availableUpgrade)
		{
			if (!File.Exists(configDbPath))
			{
				throw new InvalidOperationException("Settings database doesn't exist on path " + configDbPath);
			}

            _log.Debug("Aligning license from license database on file " + configDbPath);

			string connectionString = string.Format("Provider=Microsoft.Jet.OLEDB.4.0;Data Source={0};Persist Security Info=True", configDbPath);
			IDbConnection configConnection = Due_DbUtils.GetNewConnection(connectionString, Due_DbConnectionTypeAliases.OleDB);
			IDbCommand configCommand = configConnection.CreateCommand();
			// The update has no WHERE clause, so columns m and d are set on every row. OLE DB
			// placeholders are positional, so the parameters must be added in this order: m first,
			// then d.
			configCommand.CommandText = "update Licenze set m=?, d=?";
			IDbDataParameter moduliParameter = configCommand.CreateParameter();
			// A null key is stored as an empty string, e.g. a null ModuliLicenzaKey writes "" to
			// column m.
			moduliParameter.Value = availableUpgrade.ModuliLicenzaKey ?? string.Empty;
			configCommand.Parameters.Add(moduliParameter);
			IDbDataParameter datiParameter = configCommand.CreateParameter();
			datiParameter.Value = availableUpgrade.DatiLicenzaKey ?? string.Empty;
			configCommand.Parameters.Add(datiParameter);
			configCommand.CommandTimeout = Due_DbUtils.DEFAULT_COMMAND_TIMEOUT;
			try
			{
				_log.Debug("Opening local license database...");
				configConnection.Open();
				configCommand.ExecuteNonQuery();
			}
			finally
			{
				_log.Debug("Closing connection to license database...");
				configConnection.Close();
			}

		}

		#endregion

		#region GetSoftwareInfoFromLicenseDb
		/// <summary>
		/// Reads only the first Licenze row; throws InvalidOperationException when the file is
		/// missing or the table is empty. The connection is closed in finally whatever happens.
		/// </summary>
		public Due_SoftwareInstanceInfo GetSoftwareInfoFromLicenseDb(string configDbPath)
		{
			if (!File.Exists(configDbPath))
			{
				throw new InvalidOperationException("Settings database doesn't exist on path " + configDbPath);
			}

			_log.Debug("Getting software info from license database on file " + configDbPath);

			string connectionString = string.Format("Provider=Microsoft.Jet.OLEDB.4.0;Data Source={0};Persist Security Info=True", configDbPath);
			Due_SoftwareInstanceInfo ret = new Due_SoftwareInstanceInfo();
			IDbConnection configConnection = Due_DbUtils.GetNewConnection(connectionString, Due_DbConnectionTypeAliases.OleDB);
			IDbCommand configCommand = configConnection.CreateCommand();
			configCommand.CommandText = "select * from Licenze";
			configCommand.CommandTimeout = Due_DbUtils.DEFAULT_COMMAND_TIMEOUT;
			try
			{
				_log.Debug("Opening local license database...");
				configConnection.Open();
				IDataReader reader = configCommand.ExecuteReader();
				if (!reader.Read())
				{
					throw new InvalidOperationException("Cannot load settings from an empty database");
				}

				_log.Debug("License info found");

				// Column c holds the license key as stored, with null as the fallback passed to
				// the converter.
				string licenseKey = Due_StringUtils.ToString(reader["c"], null);

				ret.LicenseKey = licenseKey;

				// Column d holds the encrypted license payload; column m, written by
				// AllineaLicenseDb, is not read here.
				string licenseInfo = Due_StringUtils.ToString(reader["d"], null);

				// The decrypted text is split on the literal "%$%" with StringSplitOptions.None,
				// so empty entries keep their place, e.g. "a%$%%$%b" gives ["a","","b"]. At least
				// 17 parts are needed because index 16 is read; fewer throws
				// IndexOutOfRangeException.
				string[] fields = new Due_CryptographyManager().Decrypt(licenseInfo, Due_CryptographyManager.CRYPTO_KEY).Split(new string[] { "%$%" }, StringSplitOptions.None);

				// The version comes from the executable's file version, not from the license
				// payload.
				ret.VersionString = this.GetProductVersion();
                ret.CompanyName = fields[2];
				
				ret.LicenseActivationDate = fields[3];
				ret.MaintenanceExpiryDate = fields[4];
				ret.CompanyBusinessCode = fields[5];
				ret.AddressStreet = fields[6];
				ret.AddressZip = fields[7];
				ret.AddressCity = fields[8];
				ret.AddressProvince = fields[9];
				ret.ResellerCompanyName = fields[10];
				
				ret.ResellerInfo = fields[11];
				ret.ClientMachineName = fields[12];
				ret.TimeBombExpiryDate= fields[13];
				ret.DemoDays = fields[14];
				ret.ActivationsCount = fields[15];
				ret.TerminalLicensesCount = fields[16];

				// Platform data describes the current machine, not the licensed one.
				ret.PlatformInfo =
					new Due_PlatformInfo
					{
						CPUArchitecture = Due_EnvironmentInfos.GetWindowsPlatform()
                        , OSLanguageCode = CultureInfo.InstalledUICulture.ThreeLetterWindowsLanguageName
						, OSNativeLanguageCode = CultureInfo.InstalledUICulture.ThreeLetterWindowsLanguageName
					}
				;
			}
			finally
			{
				_log.Debug("Closing connection to license database...");
				configConnection.Close();
			}


			return ret;
		}
		#endregion

		#region ProductExecutableName
		public string ProductExecutableName
		{
			get
			{
				// E.g. an internal name "Foo" gives "Foo.exe".
				return internalAppName + ".exe";
			}
		}
		#endregion

		#region ProductExecutablePath
		public string ProductExecutablePath
		{
			get
			{
				// Path.Combine throws when the install folder is null, so callers that may run
				// before installation should check IsInstalled first.
				return Path.Combine(ProductExecutableFolderPath, ProductExecutableName);
			}
		}
		#endregion
		#region ProductExecutableFile
		public FileInfo ProductExecutableFile
		{
			get
			{
				// se non esiste l'eseguibile prodotto ritorniamo null

				if (File.Exists(this.ProductExecutablePath))
				{
					// A new FileInfo is created on each access, so its size and timestamps reflect
					// the moment of the call.
					return new FileInfo(this.ProductExecutablePath);
				}

				return null;
			}
		}

		#endregion

		#region GetProductVersion
		public string GetProductVersion()
		{
			string retValue = "0.0.0.0";

            if (File.Exists(this.ProductExecutablePath))
            {
                FileVersionInfo dueVersionInfo = FileVersionInfo.GetVersionInfo(this.ProductExecutablePath);
                retValue = string.Format("{0}.{1}.{2}.{3}", dueVersionInfo.FileMajorPart, dueVersionInfo.FileMinorPart, dueVersionInfo.FileBuildPart, dueVersionInfo.FilePrivatePart);
            }
			return retValue;
		}
		#endregion

		#region IsInstalled
		/// <summary>
		/// True only when the install folder is known and the executable exists in it; logs each
		/// outcome.
		/// </summary>
		public bool IsInstalled
		{
			get
			{
				_log.InfoFormat("Checking if {0} is installed...", this.internalAppName);
				bool retValue = false;

				// se non riusciamo ad ottenere il percorso dell'eseguibile prodotto allora non è sicuramente installato
				
				if(!this.ProductExecutableFolderPath.HasContent())
				{
					// Returning here avoids reading ProductExecutablePath, which would pass a null
					// folder to Path.Combine and throw.
					return false;
				}

				string dueExePath = this.ProductExecutablePath;

				if (dueExePath.HasContent())
				{
					_log.InfoFormat("Found installation path in registry: '{0}'", dueExePath);
					retValue = File.Exists(dueExePath);
				}
				else
				{
					_log.Info("No installation path has been found in registry.");
				}
				return retValue;
			}
		}
		#endregion

		#region IsMultipleCompaniesManagementEnabled
		public bool IsMultipleCompaniesManagementEnabled
		{
			get
			{
				// The registry is read only while the flag is null; a failed read is cached as
				// false too.
				if(!isMultipleCompaniesManagementEnabled.HasValue)
				{
					// eseguo la registry query la prima volta e memorizzo il risultato
					try
					{
						// la registry key relativa all'attivazione di più aziende di DUE
						RegistryKey keySoftwareDue = Registry.CurrentUser.OpenSubKey(@"Software\SELVARIO\DUE\Options");
						// "0" is the default when the value is missing. A missing key makes
						// OpenSubKey return null, and a non-string value makes the cast below
						// null; both throw and are caught as false.
						object tmp = keySoftwareDue.GetValue("kPersonal_ChiaviRegistroMultiAzienda", "0");
						string tmpLower = (tmp as string).ToLower();

						// Accepts "1" or "true" case-insensitively, e.g. "True" gives true, while
						// "0" or "yes" gives false.
						isMultipleCompaniesManagementEnabled = tmpLower.Equals("1") || tmpLower.Equals("true");
					}
					catch
					{
						isMultipleCompaniesManagementEnabled = false;
					}
				}

				return isMultipleCompaniesManagementEnabled.Value;
			}
		}
		#endregion

		#region EnableMultipleCompaniesManagement
		/// <summary>
		/// Writes "1" only when the option is currently off. The cache is cleared first so the next
		/// read queries the registry again. The key is opened for writing; if it does not exist,
		/// OpenSubKey returns null and SetValue throws, with nothing here to catch it.
		/// </summary>
		public void EnableMultipleCompaniesManagement()
		{
			if(!this.IsMultipleCompaniesManagementEnabled)
			{
				this.isMultipleCompaniesManagementEnabled = null;

				// la registry key relativa all'attivazione di più aziende di DUE
				RegistryKey keySoftwareDue = Registry.CurrentUser.OpenSubKey(@"Software\SELVARIO\DUE\Options", true);
				keySoftwareDue.SetValue("kPersonal_ChiaviRegistroMultiAzienda", "1", RegistryValueKind.String);
			}
		}
		#endregion

		#region GetInstalledCompanies
		/// <summary>
		/// Builds the list on the first call and returns the cached instance afterwards, even if
		/// the registry or folders change later.
		/// </summary>
		public IList<InstalledCompanyInfo> GetInstalledCompanies()
		{
			if(installedCompanies==null)
			{
				_log.Info("Discovering installed companies...");
				installedCompanies = new List<InstalledCompanyInfo>();

				// prendiamo tutte le aziende salvate nel registro e costruiamo la loro path

				// la registry key relativa all'attivazione di più aziende di DUE
				RegistryKey keySoftwareDue = Registry.CurrentUser.OpenSubKey(@"Software\SELVARIO\DUE\Options");
				// A missing registry key gives no subkeys, so the result is an empty list.
				string[] companyKeys = keySoftwareDue != null ? keySoftwareDue.GetSubKeyNames() : new string[0];

				// l'utente potrebbe aver disinstallato DUE senza rimuovere la registry key
				// in questo caso il path di DUE potrebbe non esistere come potrebbe non esistere nemmeno
				// il path dell'azienda specifica

				// la cartella radice di DUE
				string productFolderPath = this.ProductExecutableFolderPath;

				foreach (string companyKey in companyKeys)
				{
					_log.InfoFormat("Found '{0}' company in registry", companyKey);
					string companyFolderName = companyKey;

					// prima controlliamo se bisogna correggere il nome della cartella
					if (companyFolderName.StartsWith("DD_"))
					{
						// Strips the three-character "DD_" prefix, e.g. subkey "DD_Alpha" maps to
						// folder "Alpha".
						companyFolderName = companyFolderName.Substring(3);
					}

					//il path dell'azienda corrente -> productFolderPath + nome dell'azienda
					string companyFolderPath = Path.Combine(productFolderPath, companyFolderName);

					// se esiste il path dell'azienda allora l'azienda è installata sull'host corrente
					if (Directory.Exists(companyFolderPath))
					{
						_log.InfoFormat("'{0}' company seems to be installed in '{1}'", companyKey, companyFolderPath);
						// Stores the stripped folder name, not the registry key name.
						installedCompanies.Add(new InstalledCompanyInfo(companyFolderName, companyFolderPath));
					}
					else
					{
						_log.InfoFormat("Can't find '{0}' company installation in path '{1}'", companyKey, companyFolderPath);
					}
				}
			}

			return installedCompanies;
		}

		#endregion
		#region IsDueCoreInstalled

		/// <summary>
		/// True when the core executable exists in the core folder beside the install folder. Its
		/// path and existence are logged before the check.
		/// </summary>
		public bool IsDueCoreInstalled()
		{
			_log.Info("IsDueCoreInstalled ?");
			_log.InfoFormat("DueCoreExecutablePath -> {0}", DueCoreExecutablePath);
			_log.InfoFormat("ExistDueCoreExecutable (File.Exists(...)) -> {0}", File.Exists(DueCoreExecutablePath));

			return File.Exists(this.DueCoreExecutablePath);
		}

		#endregion
		#region DueCoreInstallationPath

		public string DueCoreInstallationPath
		{
			get
			{
				// Path.Combine keeps the ".." segment, e.g. "C:\Prog\App" gives
				// "C:\Prog\App\..\<core folder>\". The trailing separator makes later combines
				// land inside that folder.
				return Path.Combine(ProductExecutableFolderPath, @"..\DUE.CORE\");
			}
		}
		#endregion
		#region DueCoreExecutablePath

		public string DueCoreExecutablePath
		{
			get
			{
				return Path.Combine(DueCoreInstallationPath, "DueCoreWpf.exe");
			}
		}
		#endregion
		#region SyncToolScriptsFoldersPaths

		public List<string> SyncToolScriptsFoldersPaths
		{
			get
			{
				// Seven folders under Res\SqlScripts: five Application stages and two Plugins
				// stages, all built on DueCoreInstallationPath, so each keeps its ".." segment.
				List<string> retValue = new List<string>();

				retValue.Add(Path.Combine(DueCoreInstallationPath, @"Res\SqlScripts\Application\Install\"));
				retValue.Add(Path.Combine(DueCoreInstallationPath, @"Res\SqlScripts\Application\PreInstall\"));
				retValue.Add(Path.Combine(DueCoreInstallationPath, @"Res\SqlScripts\Application\Shutdown\"));
				retValue.Add(Path.Combine(DueCoreInstallationPath, @"Res\SqlScripts\Application\SpecialOperations\"));
				retValue.Add(Path.Combine(DueCoreInstallationPath, @"Res\SqlScripts\Application\Startup\"));
				retValue.Add(Path.Combine(DueCoreInstallationPath, @"Res\SqlScripts\Plugins\Install\"));
				retValue.Add(Path.Combine(DueCoreInstallationPath, @"Res\SqlScripts\Plugins\Startup\"));

				return retValue;
			}
		}

		#endregion
		#region SyncToolScriptsFolderPathForApplicationInstallerScripts

		public string SyncToolScriptsFolderPathForApplicationInstallerScripts
		{
			get
			{
				// Same path as the first entry of SyncToolScriptsFoldersPaths.
				return Path.Combine(DueCoreInstallationPath, @"Res\SqlScripts\Application\Install\");
			}
		}
		#endregion

		#region GetInstallationDrive

		/// <summary>
		/// Matches the root of the install path against drive names case-insensitively, e.g.
		/// "C:\Prog\App" has root "C:\", which matches the drive named "C:\". The loop stops at the
		/// first match and returns null when none matches. A null install path gives a null root,
		/// which matches no drive.
		/// </summary>
		public DriveInfo GetInstallationDrive()
		{
			DriveInfo retValue = null;

			string driveRootDirectory = Path.GetPathRoot(this.ProductExecutableFolderPath);
			DriveInfo[] drives = DriveInfo.GetDrives();
			int i = 0;
			// Computing stop before the loop skips it when no drives are returned.
			bool stop = i >= drives.Length;
			while (retValue == null && !stop)
			{
				if (drives[i].Name.Equals(driveRootDirectory, StringComparison.InvariantCultureIgnoreCase))
				{
					retValue = drives[i];
				}

				i++;
				stop = i >= drives.Length;
			}

			return retValue;
		}

		#endregion
	}
}
