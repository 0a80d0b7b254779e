/*
 * Works out which product variant is installed on the machine, under which name and reseller, and
 * builds the folder and file paths used to update, back up and license it. Construction and
 * Refresh run DiscoverInstalledApplication, which finds the setup folder (an explicit path or a
 * registry value) and requires a recognised executable there. It then reads the license database
 * for an application id and reseller, and from those sets PublicName, the update-package argument
 * and the executable name. Most path members derive from ProductExecutableFolderPath, whose getter
 * also stores the folder in a field that GetInstallationDrive reads later. License members search
 * a fixed list of folders around the installation for the database file and read, overwrite or
 * delete its Licenze rows, while company discovery and the multi-company flag come from the
 * current user's registry and are cached after the first read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Due.Utils;
using Microsoft.Win32;
using System.IO;
using System.Data.OleDb;
using System.Data;
using Due.Crypto;
using Due.Sys;
using Due.Data;
using System.Globalization;
using System.Diagnostics;
using System.ServiceProcess;
using System.Data.SqlClient;
using System.ComponentModel;
using System.Linq.Expressions;

namespace Due.ApplicationInfo
{
	public class AutoDiscoveringSoftwareInfoManager : Due_SoftwareInstanceInfoManager
	{
		private static log4net.ILog _log = log4net.LogManager.GetLogger(typeof(AutoDiscoveringSoftwareInfoManager));

		/// <summary>
		/// When it has content, this path replaces the registry value as the setup folder for every
		/// lookup. Only the two-argument constructor sets it, and it must be assigned before
		/// discovery runs.
		/// </summary>
		private string providedInstallationPath;
		/// <summary>
		/// The ProductExecutableFolderPath getter writes this on each read, and
		/// GetInstallationDrive reads it back. It stays null until that getter has run once, and it
		/// keeps its last value if a later read throws.
		/// </summary>
		private string productFolderPath;

		/// <summary>
		/// Risalendo il percorso passato dà l'id dell'applicazione e il nome del reseller associato all'installazione, prende il nome da 
		/// articolo.reseller e come id il valore dichiarato all'interno dell'articolo. Configurazione restituisce per Due, 
		/// Easypos, ecc. solo l'id, senza specificare il nome del reseller, perchè di fatto non viene gestito
		/// singolarmente il reseller all'interno della configurazione.
		/// </summary>
		public class SoftwareInfo
		{
			/// <summary>
			/// Holds -1 when no license row was read; otherwise it holds 1, 2 or 12, as chosen in
			/// GetSoftwareInfoFromLicenseDatabase.
			/// </summary>
			public int id;
			/// <summary>
			/// Starts as the manager's current Reseller and is replaced only when a license row is
			/// read.
			/// </summary>
			public string reseller;
		}

		/// <summary>
		/// Only discovery sets this. It is empty for id -1 and the upper-case form of PublicName
		/// for ids 1, 2 and 12. It keeps its earlier value (null at first) when nothing is
		/// installed or the id is any other number.
		/// </summary>
		public string ArgumentValueForUpdateSetupPackages
		{
			get;
			protected set;
		}

		/// <summary>
		/// Discovery picks this name from the application id and reseller. When nothing is
		/// installed it is "Software " followed by Reseller.
		/// </summary>
		public string PublicName
		{
			get;
			protected set;
		}

		/// <summary>
		/// -1 means unlicensed or not installed; any other value comes from the license database.
		/// </summary>
		public int ApplicationId
		{
			get;
			protected set;
		}

		/// <summary>
		/// Gets the SQL Server info.
		/// </summary>
		/// <value>The SQL Server info.</value>
		public Due_SqlServerInfoManager SqlServerInfo
		{
			// Fetched from the shared manager pool on every read instead of being stored on this
			// instance.
			get
			{
				return Due_ManagersPool.GetManager<Due_SqlServerInfoManager>();
			}
		}

		/// <summary>
		/// Holds the constructor argument until discovery runs, after which a successful license
		/// read replaces it with the reseller taken from the license. The constructor value
		/// therefore survives only when nothing is installed or the license table has no row.
		/// </summary>
		public string Reseller
		{
			get;
			protected set;
		}
		
		/// <summary>
		/// Chains with an empty reseller, so when nothing is installed PublicName becomes "Software
		/// " with a trailing space.
		/// </summary>
		public AutoDiscoveringSoftwareInfoManager()
			:this(string.Empty)
		{
			
		}

		public AutoDiscoveringSoftwareInfoManager(string nominalUpgraderReseller)
		{
			// Reseller must be set before discovery, because GetInstalledSoftwareInfo seeds its
			// result with it and the not-installed branch builds PublicName from it.
			Reseller = nominalUpgraderReseller;

			DiscoverInstalledApplication();
		}

		public AutoDiscoveringSoftwareInfoManager(string nominalUpgraderReseller, string installationPath)
		{
			this.Reseller = nominalUpgraderReseller;
			// Assigned before discovery so that SetupDirectoryPath already prefers this path over
			// the registry value during the first discovery.
			this.providedInstallationPath = installationPath;
			DiscoverInstalledApplication();
		}
		
		/// <summary>
		/// Reruns the whole discovery against the current disk, registry and license state. The
		/// cached company list and the multi-company flag are not reset by this call.
		/// </summary>
		public void Refresh()
		{
			DiscoverInstalledApplication();
		}
		
		/// <summary>
		/// IsSomethingInstalled picks the branch. When installed, the license read supplies the id
		/// and reseller, that pair selects PublicName and the update argument, and the recognised
		/// executables in the setup folder then decide the executable name.
		/// </summary>
		private void DiscoverInstalledApplication()
		{

			if (IsSomethingInstalled())
			{
				SoftwareInfo infoSoftware = GetInstalledSoftwareInfo();
				
				Reseller = infoSoftware.reseller;
				ApplicationId = infoSoftware.id; // sovrascrivo l'id determinato con il reseller di Configurazione.reseller
			
				// For ids 1, 2 and 12, a reseller equal to the default literal that
				// GetSoftwareInfoFromLicenseDatabase falls back to selects the first name of each
				// pair, and any other reseller selects the second. For example, id 12 with a
				// reseller set by one of the license flags gives the second name and its
				// upper-case argument. An id outside these four leaves PublicName and the argument
				// unchanged.
				if (ApplicationId == -1)
				{
					PublicName = "Software non licenziato";
					ArgumentValueForUpdateSetupPackages = string.Empty;
				}
				else if (ApplicationId == 1)
				{
					if (Reseller == "selvario")
                    {
                        PublicName = "Due";
                        ArgumentValueForUpdateSetupPackages = "DUE";
                    }
                    else
                    {
                        PublicName = "Genio";
                        ArgumentValueForUpdateSetupPackages = "GENIO";
                    }
				}
				else if (ApplicationId == 2)
				{
					if (Reseller == "selvario")
                    {
                        PublicName = "EasyPOS";
                        ArgumentValueForUpdateSetupPackages = "EASYPOS";
                    }
                    else
                    {
                        PublicName = "Gusto";
                        ArgumentValueForUpdateSetupPackages = "GUSTO";
                    }
				}
				else if (ApplicationId == 12)
				{
					if (Reseller == "selvario")
                    {
                        PublicName = "Speedy";
                        ArgumentValueForUpdateSetupPackages = "SPEEDY";
                    }
                    else
                    {
                        PublicName = "Pronto";
                        ArgumentValueForUpdateSetupPackages = "PRONTO";
                    }
				}

				// With exactly one recognised executable, its name is taken directly without being
				// matched against PublicName. The else branch handles both several executables and
				// none.
				List<string> exeFilesInSetupDirectory = SoftwareExecutableFilesNameInSetupDirectory();
				if (exeFilesInSetupDirectory.Count == 1)
				{
					productExecutableFileNameWithoutExtension = Path.GetFileNameWithoutExtension(exeFilesInSetupDirectory[0]);
				}
				else
				{
                    // With several recognised executables, selvario.main.exe takes priority;
                    // otherwise the executable must match PublicName. If nothing matches, the
                    // previous value is kept (null on the first discovery), and
                    // ProductExecutableName then becomes just ".exe".
                    if (exeFilesInSetupDirectory.Contains("selvario.main.exe"))
                    {
                        productExecutableFileNameWithoutExtension = "selvario.main";
                    }
                    else
                    {
                        if (PublicName == "Due" && exeFilesInSetupDirectory.Contains("due.exe"))
                        {
                            productExecutableFileNameWithoutExtension = "due";
                        }
                        else if (PublicName == "EasyPOS" && exeFilesInSetupDirectory.Contains("easypos.exe"))
                        {
                            productExecutableFileNameWithoutExtension = "easypos";
                        }
                        else if (PublicName == "Speedy" && exeFilesInSetupDirectory.Contains("speedy.exe"))
                        {
                            productExecutableFileNameWithoutExtension = "speedy";
                        }
                        else if (PublicName == "Genio" && exeFilesInSetupDirectory.Contains("genio.exe"))
                        {
                            productExecutableFileNameWithoutExtension = "genio";
                        }
                        else if (PublicName == "Gusto" && exeFilesInSetupDirectory.Contains("gusto.exe"))
                        {
                            productExecutableFileNameWithoutExtension = "gusto";
                        }
                        else if (PublicName == "Pronto" && exeFilesInSetupDirectory.Contains("pronto.exe"))
                        {
                            productExecutableFileNameWithoutExtension = "pronto";
                        }
                    }
				}
			}
			else
			{
				// When nothing is installed the id is -1 and PublicName is built from Reseller, so
				// a Reseller of "X" gives "Software X". The empty executable name makes
				// ProductExecutableName just ".exe", and the update argument is left as it was.
				ApplicationId = -1;
				PublicName = String.Format("Software {0}", this.Reseller);
                productExecutableFileNameWithoutExtension = string.Empty;
			}
		}

		/// <summary>
		/// Three checks run in order, each short-circuiting: a setup location is known (the
		/// registry value is present or an explicit path was given), that folder exists, and it
		/// holds at least one recognised executable. The license is read only when all three hold.
		/// </summary>
		private bool IsSomethingInstalled()
		{
			if(IsThereTheSetupDirectoryRegistryKey() ||  Due_StringUtils.HasContent(providedInstallationPath))
			{
				if(DoesSetupDirectoryExists())
				{
					return DoesSoftwareExecutableFileExistsInSetupDirectory();
				}
			}
			
			return false;
		}
		
		/// <summary>
		/// True whenever the installer's install-directory value can be read at all; its content is
		/// not checked here.
		/// </summary>
		private bool IsThereTheSetupDirectoryRegistryKey()
		{
			return Due_SettingsUtils.GetNSISValueFromRegistry("DUE", "Install_Directory") != null;			
		}
		
		/// <summary>
		/// The explicit path wins when it has content; otherwise the registry value is used, which
		/// is null when neither is available.
		/// </summary>
		private string SetupDirectoryPath
		{
			get
			{
				string value;
				if(Due_StringUtils.HasContent(providedInstallationPath))
				{
					value = providedInstallationPath;
				}
				else
				{
					value = Due_SettingsUtils.GetNSISValueFromRegistry("DUE", "Install_Directory");
				}
				
				return value;
			}
		}

        private bool DoesSetupDirectoryExists()
        {
            string directoryPath = SetupDirectoryPath;
            // Returns false without touching the disk when no setup location is known.
            return (directoryPath != null) && (Directory.Exists(directoryPath));
        }
		
		private bool DoesSoftwareExecutableFileExistsInSetupDirectory()
		{
			// GetFiles is called here without a guard, so this method relies on
			// DoesSetupDirectoryExists having passed first, as IsSomethingInstalled ensures.
			string[] exeFiles = System.IO.Directory.GetFiles(SetupDirectoryPath, "*.exe");
			
			bool ret = false;
			foreach (string file in exeFiles)
			{
				// Once a match is found, the loop breaks on the next file. Names are lower-cased
				// first, so "APP.EXE" and "app.exe" are treated alike.
				if(!ret)
				{
					String fileName = Path.GetFileName(file).ToLower();
					
					if(Due_StringUtils.HasContent(fileName))
					{
						// Only the seven literal names below are recognised; any other executable
						// in the folder is ignored.
						ret = 	fileName.Equals("due.exe") ||
							  	fileName.Equals("easypos.exe") ||
							  	fileName.Equals("speedy.exe") ||
                                fileName.Equals("genio.exe") ||
                                fileName.Equals("gusto.exe") ||
                                fileName.Equals("pronto.exe") ||
				                fileName.Equals("selvario.main.exe");
					}
				}
				else
				{
					break;
				}
			}
			return ret;
		}
		
		/// <summary>
		/// Returns the recognised names in lower case, one entry per matching file, in the order
		/// the folder listing yields them. The else branch of discovery relies on these exact
		/// lower-case names for its Contains checks.
		/// </summary>
		private List<string> SoftwareExecutableFilesNameInSetupDirectory()
		{
			string[] exeFiles = System.IO.Directory.GetFiles(SetupDirectoryPath, "*.exe");
			
			List<string> exeFilesAvailable = new List<string>();
			foreach (string file in exeFiles)
			{
				String fileName = Path.GetFileName(file).ToLower();
				if(fileName.Equals("due.exe"))
				{
					exeFilesAvailable.Add("due.exe");
				}
				else if(fileName.Equals("easypos.exe"))
				{
					exeFilesAvailable.Add("easypos.exe");
				}
				else if(fileName.Equals("speedy.exe"))
				{
					exeFilesAvailable.Add("speedy.exe");
				}
                else if (fileName.Equals("genio.exe"))
                {
                    exeFilesAvailable.Add("genio.exe");
                }
                else if (fileName.Equals("gusto.exe"))
                {
                    exeFilesAvailable.Add("gusto.exe");
                }
                else if (fileName.Equals("pronto.exe"))
                {
                    exeFilesAvailable.Add("pronto.exe");
                }
                else if (fileName.Equals("selvario.main.exe"))
                {
                    exeFilesAvailable.Add("selvario.main.exe");
                }
			}
			
			return exeFilesAvailable;
		}
		
		/// <summary>
		/// A seconda del reseller e dell'operazione passata torna il SoftwareInfo corrispondente
		/// </summary>
		/// <returns>
		/// A <see cref="SoftwareInfo"/>
		/// </returns>
		private SoftwareInfo GetInstalledSoftwareInfo()
		{
			// Seeded with id -1 and the current Reseller so that an unlicensed installation keeps
			// the caller's reseller. A licensed one takes its whole result from the database read.
			SoftwareInfo ret = new SoftwareInfo();
			ret.id = -1;
			ret.reseller = Reseller;
			
			// IsLicensed searches many candidate folders for the license file, whereas the read
			// below opens only the fixed DB subfolder of the setup directory.
			if(IsLicensed())
			{
				ret = GetSoftwareInfoFromLicenseDatabase();
			}

			return ret;
		}
		
		/// <summary>
		/// Gets the license database path.
		/// </summary>
		/// <returns>
		/// The license database path.
		/// </returns>
		public string LicenseDatabasePath()
		{
			// A setup path of "C:\Apps\Prod" gives "C:\Apps\Prod\DB\manager.rdb", with the nested
			// Combine calls adding one segment at a time.
			return Path.Combine(Path.Combine(SetupDirectoryPath, "DB"), "manager.rdb");
		}

		/// <summary>
		/// Determines whether [license database] 
		/// </summary>
		/// <returns>
		/// True if the license database exists
		/// </returns>
		public bool DoesLicenseDatabaseExists()
		{
			// Checks only the fixed path from LicenseDatabasePath, not the wider folder search
			// that the other license members use.
			return File.Exists(LicenseDatabasePath());
		}

		/// <summary>
		/// Gets currently installed software info from license database
		/// </summary>
		/// <returns>
		/// The software info from license database
		/// </returns>
		public SoftwareInfo GetSoftwareInfoFromLicenseDatabase()
		{
			// These defaults are returned when the table has no rows: id -1 and the current
			// Reseller.
			SoftwareInfo ret = new SoftwareInfo();
			ret.id = -1;
			ret.reseller = Reseller;
			
			string dbPath = LicenseDatabasePath(); //percorso manager.rdb
			
			// The using blocks dispose the reader, command and connection in reverse order, even
			// when decryption or parsing throws.
			using (OleDbConnection conn =  new OleDbConnection("Provider=Microsoft.Jet.OLEDB.4.0;Data Source="+dbPath+";Persist Security Info=True"))
			{
			    conn.Open();
			
				using (OleDbCommand command = conn.CreateCommand())
				{
			        command.CommandType = CommandType.Text;
			        command.CommandText = "SELECT c, m FROM Licenze";
			
					using (OleDbDataReader reader = command.ExecuteReader())
					{
						// Only the first row of Licenze is read; any further rows are ignored.
						if(reader.Read())
						{
							//Some ini fields are encoded, must be decoded
							Due_CryptographyManager cryptoManager = new Due_CryptographyManager();

							// "as string" yields null for a DBNull column, and that null is passed
							// on to Decrypt.
							string temp = reader["c"] as string;
							string c = cryptoManager.Decrypt(temp, Due_CryptographyManager.CRYPTO_KEY);


							temp = reader["m"] as string;
							string m = cryptoManager.Decrypt(temp, Due_CryptographyManager.CRYPTO_KEY);
							// The decrypted m is taken to begin with the decrypted c, so its first
							// c.Length characters are dropped and every index below counts from
							// the end of that prefix. With a 10-character c, for example, index 56
							// here is character 66 of the decrypted m.
							m = m.Substring(c.Length);
				
							// The id is chosen in order: "01" as the first two characters gives 1;
							// otherwise a "0" at index 56 gives 2; anything else gives 12. A
							// leading "01" therefore wins even when index 56 also holds "0".
							if(m.Substring(0, 2) == "01")
							{
								ret.id = 1;
							}
							else if(m.Substring(56, 1) == "0")
							{
								ret.id = 2;
							}
							else
							{
								ret.id = 12;
							}
				
							// The reseller defaults to "selvario" and each flag below may override
							// it; the checks run in order and the last flag set to "1" wins, so
							// with positions 121 and 236 both set the result is the one for 236.
							ret.reseller = "selvario";
				
							if(m.Substring(121, 1) == "1")
							{
								ret.reseller = "Quanovel";
							}

							if (m.Substring(234, 1) == "1")
							{
								ret.reseller = "WebApp";
							}

							if (m.Substring(235, 1) == "1")
							{
								ret.reseller = "Talridex";
							}

							if (m.Substring(236, 1) == "1")
							{
								ret.reseller = "EllaVel";
							}
						}
					}
				}
			}

			return ret;
		}
		
		/// <summary>
		/// Re-reads SetupDirectoryPath on every call and strips trailing separators, so
		/// "C:\Apps\Prod\" becomes "C:\Apps\Prod". Any exception is swallowed and the field's
		/// previous value is returned, which is null if no read has succeeded yet.
		/// </summary>
		public string ProductExecutableFolderPath
		{
			get 
			{
				try
				{
					productFolderPath = SetupDirectoryPath;
					if(Due_StringUtils.HasContent(productFolderPath))
					{
						// TrimEnd removes every trailing separator, not just one, so
						// "C:\Apps\Prod\\" also becomes "C:\Apps\Prod".
						if(productFolderPath.EndsWith(Path.DirectorySeparatorChar.ToString()))
						{
							productFolderPath = productFolderPath.TrimEnd(Path.DirectorySeparatorChar);
						}
					}
				}
				catch 
				{
					//ignore
				}
				return productFolderPath;
			}
		}

		public string ProductExecutableFolderName
		{
			get
			{
				// Returns the last segment of the folder path, for example "Prod" for
				// "C:\Apps\Prod".
				return new System.IO.DirectoryInfo(ProductExecutableFolderPath).Name;
			}
		}

		public string ProductUpgradesRootFolderPath
		{
			get
			{
				System.IO.DirectoryInfo currentProductFolder = new System.IO.DirectoryInfo(ProductExecutableFolderPath);
				// Builds a sibling folder named after the installation, so "C:\Apps\Prod" gives
				// "C:\Apps\Prod_Upgrades". The backup and demo paths below follow the same pattern
				// with "_Backups" and " Demo".
				return System.IO.Path.Combine(currentProductFolder.Parent.FullName, currentProductFolder.Name + "_Upgrades");
			}
		}


		public string ProductVersionSqlScriptFolder
		{
			get
			{
				string lastVersionNumber = string.Format(@"{0}\update\scripts", GetProductVersion());
				return System.IO.Path.Combine(ProductUpgradesRootFolderPath, lastVersionNumber);
			}
		}

		public string IncrementalUpdateScriptsFolder
		{
			get
			{
				// Shared across versions, unlike ProductVersionSqlScriptFolder, which depends on
				// the current version.
				return System.IO.Path.Combine(ProductUpgradesRootFolderPath, "incremental_scripts");
			}
		}

		public string PrerequisitesFolderPath
		{
			get
			{
				// This and the other three folders built from CommonApplicationData are
				// machine-wide and do not depend on the discovered installation folder.
				return System.IO.Path.Combine(Path.Combine(new DirectoryInfo(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData)).FullName, "selvaRio"), "Prerequisites");
			}
		}

		public string SqlServerSetupFolderPath
		{
			get
			{
				return System.IO.Path.Combine(Path.Combine(new DirectoryInfo(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData)).FullName, "selvaRio"), "SQLServer");
			}
		}

		public string DueFullSetupFolderPath
		{
			get
			{
				return System.IO.Path.Combine(Path.Combine(new DirectoryInfo(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData)).FullName, "selvaRio"), "FullSetup");
			}
		}
		
		public string GetNewTempFilePathForManualProductUpdatePackage()
		{
			// Path.GetTempFileName creates an empty file with a unique name and returns its path,
			// so each call leaves a new file in the temp folder.
			return Path.GetTempFileName();
		}
		
		public string GetNewTempFolderPath()
		{
			// Only composes a random name under the temp folder; unlike the temp-file methods, no
			// folder is created here.
			return Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
		}

		public string DatabaseBackupPathForSqlServerUninstallation
		{
			get
			{
				return System.IO.Path.Combine(Path.Combine(Path.Combine(new DirectoryInfo(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData)).FullName, "selvaRio"), "Database Backup"), "SQL Server Uninstallation");
			}
		}

		public string ProductBackupsRootFolderPath
		{
			get
			{
				System.IO.DirectoryInfo currentProductFolder = new System.IO.DirectoryInfo(ProductExecutableFolderPath);
				return System.IO.Path.Combine(currentProductFolder.Parent.FullName, currentProductFolder.Name + "_Backups");
			}
		}

		public string GetNewTempFilePathForDemoDownload()
		{
			return Path.GetTempFileName();
		}

		public string ProductDemoPackagesLocalRepositoryPath
		{
			get
			{
				System.IO.DirectoryInfo currentProductFolder = new System.IO.DirectoryInfo(ProductExecutableFolderPath);
				return System.IO.Path.Combine(currentProductFolder.Parent.FullName, currentProductFolder.Name + " Demo");
			}
		}

		public void AllineaLicenseDb(Due_SoftwareDownloadableVersionInfo availableUpgrade)
		{
			// The license file name is looked up in the candidate folders listed below: the
			// installation folder, its parent, their DB subfolders, and each product folder both
			// beside and inside it.
			string installationPath = ProductExecutableFolderPath;
			_log.InfoFormat("AllineaLicenseDb Searching license database '{0}' in root folder '{1}'", LicenseDatabaseFileName, installationPath);
			// A null installation folder skips the search, and File.Exists(null) is false, so
			// nothing is updated in that case.
			string databaseFilePath = installationPath == null ? null : Due_FileSystemUtils.SearchFile(LicenseDatabaseFileName,
					installationPath,
					Path.Combine(installationPath, ".."),
					Path.Combine(installationPath, @"..\DB"),
					Path.Combine(installationPath, @"DB"),
					Path.Combine(installationPath, @"..\MAIN"),
					Path.Combine(installationPath, @"..\MAIN\DB"),
					Path.Combine(installationPath, @"MAIN"),
					Path.Combine(installationPath, @"MAIN\DB"),
					Path.Combine(installationPath, @"..\DUE"),
					Path.Combine(installationPath, @"..\DUE\DB"),
					Path.Combine(installationPath, @"DUE"),
					Path.Combine(installationPath, @"DUE\DB"),
					Path.Combine(installationPath, @"..\EASYPOS"),
					Path.Combine(installationPath, @"..\EASYPOS\DB"),
					Path.Combine(installationPath, @"EASYPOS"),
					Path.Combine(installationPath, @"EASYPOS\DB"),
					Path.Combine(installationPath, @"..\SPEEDY"),
					Path.Combine(installationPath, @"..\SPEEDY\DB"),
					Path.Combine(installationPath, @"SPEEDY"),
					Path.Combine(installationPath, @"SPEEDY\DB"),
					Path.Combine(installationPath, @"..\GENIO"),
					Path.Combine(installationPath, @"..\GENIO\DB"),
					Path.Combine(installationPath, @"GENIO"),
					Path.Combine(installationPath, @"GENIO\DB"),
					Path.Combine(installationPath, @"..\GUSTO"),
					Path.Combine(installationPath, @"..\GUSTO\DB"),
					Path.Combine(installationPath, @"GUSTO"),
					Path.Combine(installationPath, @"GUSTO\DB"),
					Path.Combine(installationPath, @"..\PRONTO"),
					Path.Combine(installationPath, @"..\PRONTO\DB"),
					Path.Combine(installationPath, @"PRONTO"),
					Path.Combine(installationPath, @"PRONTO\DB"));
			if (File.Exists(databaseFilePath))
			{
				AllineaLicenseDb(databaseFilePath, availableUpgrade);
			}
		}
		
		private void AllineaLicenseDb(string configDbPath, Due_SoftwareDownloadableVersionInfo availableUpgrade)
		{
			// A missing file raises InvalidOperationException with the path in its message, before
			// any connection is opened.
			if (!File.Exists(configDbPath)) throw new InvalidOperationException("Settings database doesn't exist on path " + configDbPath);
			_log.Debug("Aligning license from license database on file " + configDbPath);
			string connectionString = string.Format("Provider=Microsoft.Jet.OLEDB.4.0;Data Source={0};Persist Security Info=True", configDbPath);

			IDbConnection conn = Due_DbUtils.GetNewConnection(connectionString, Due_DbConnectionTypeAliases.OleDB);
			IDbCommand command = conn.CreateCommand();
			// There is no WHERE clause, so every row of Licenze gets the new m and d values. OLE
			// DB binds "?" markers by position, so the first parameter added fills m and the
			// second fills d; swapping the Add calls would swap the columns.
			command.CommandText = "update Licenze set m=?, d=?";
			IDbDataParameter moduliParameter = command.CreateParameter();
			// A missing key is written as an empty string rather than as DBNull.
			moduliParameter.Value = availableUpgrade.ModuliLicenzaKey ?? string.Empty;
			command.Parameters.Add(moduliParameter);
			IDbDataParameter datiParameter = command.CreateParameter();
			datiParameter.Value = availableUpgrade.DatiLicenzaKey ?? string.Empty;
			command.Parameters.Add(datiParameter);
			command.CommandTimeout = Due_DbUtils.DEFAULT_COMMAND_TIMEOUT;
			try
			{
				_log.Debug("Opening local license database...");
				conn.Open();
				command.ExecuteNonQuery();
			}
			finally
			{
				_log.Debug("Closing connection to license database...");
				// The finally block closes the connection even when Open or the update throws, and
				// the exception still propagates to the caller.
				conn.Close();
			}
		}

		public void RemoveLicenseDb()
		{
			string installationPath = ProductExecutableFolderPath;
			_log.InfoFormat("RemoveLicenseDb Searching license database '{0}' in root folder '{1}'", LicenseDatabaseFileName, installationPath);
			// Uses the same folder search as AllineaLicenseDb; a null folder or a file that isn't
			// found means nothing is deleted.
			string databaseFilePath = installationPath == null ? null : Due_FileSystemUtils.SearchFile(LicenseDatabaseFileName,
					installationPath,
					Path.Combine(installationPath, ".."),
					Path.Combine(installationPath, @"..\DB"),
					Path.Combine(installationPath, @"DB"),
					Path.Combine(installationPath, @"..\MAIN"),
					Path.Combine(installationPath, @"..\MAIN\DB"),
					Path.Combine(installationPath, @"MAIN"),
					Path.Combine(installationPath, @"MAIN\DB"),
					Path.Combine(installationPath, @"..\DUE"),
					Path.Combine(installationPath, @"..\DUE\DB"),
					Path.Combine(installationPath, @"DUE"),
					Path.Combine(installationPath, @"DUE\DB"),
					Path.Combine(installationPath, @"..\EASYPOS"),
					Path.Combine(installationPath, @"..\EASYPOS\DB"),
					Path.Combine(installationPath, @"EASYPOS"),
					Path.Combine(installationPath, @"EASYPOS\DB"),
					Path.Combine(installationPath, @"..\SPEEDY"),
					Path.Combine(installationPath, @"..\SPEEDY\DB"),
					Path.Combine(installationPath, @"SPEEDY"),
					Path.Combine(installationPath, @"SPEEDY\DB"),
					Path.Combine(installationPath, @"..\GENIO"),
					Path.Combine(installationPath, @"..\GENIO\DB"),
					Path.Combine(installationPath, @"GENIO"),
					Path.Combine(installationPath, @"GENIO\DB"),
					Path.Combine(installationPath, @"..\GUSTO"),
					Path.Combine(installationPath, @"..\GUSTO\DB"),
					Path.Combine(installationPath, @"GUSTO"),
					Path.Combine(installationPath, @"GUSTO\DB"),
					Path.Combine(installationPath, @"..\PRONTO"),
					Path.Combine(installationPath, @"..\PRONTO\DB"),
					Path.Combine(installationPath, @"PRONTO"),
					Path.Combine(installationPath, @"PRONTO\DB"));
			if (File.Exists(databaseFilePath))
			{
				RemoveLicenseDb(databaseFilePath);
			}
		}
		
		private void RemoveLicenseDb(string configDbPath)
		{
			if (!File.Exists(configDbPath)) throw new InvalidOperationException("Settings database doesn't exist on path " + configDbPath);
			_log.Debug("Removing license from license database on file " + configDbPath);
			string connectionString = string.Format("Provider=Microsoft.Jet.OLEDB.4.0;Data Source={0};Persist Security Info=True", configDbPath);

			IDbConnection conn = Due_DbUtils.GetNewConnection(connectionString, Due_DbConnectionTypeAliases.OleDB);
			IDbCommand command = conn.CreateCommand();
			// Deletes every row, after which IsLicensed reports false because it only checks that
			// a row exists.
			command.CommandText = "delete from Licenze";
			command.CommandTimeout = Due_DbUtils.DEFAULT_COMMAND_TIMEOUT;
			try
			{
				_log.Debug("Opening local license database...");
				conn.Open();
				command.ExecuteNonQuery();
			}
			finally
			{
				_log.Debug("Closing connection to license database...");
				conn.Close();
			}
		}

		public Due_SoftwareInstanceInfo GetSoftwareInfo()
		{
			string installationPath = ProductExecutableFolderPath;
			_log.InfoFormat("GetSoftwareInfo Searching license database '{0}' in root folder '{1}'", LicenseDatabaseFileName, installationPath);
			string databaseFilePath = (installationPath == null) 
				? null
				: Due_FileSystemUtils.SearchFile(LicenseDatabaseFileName,
					                             installationPath,
					                             Path.Combine(installationPath, ".."),
					                             Path.Combine(installationPath, @"..\DB"),
					                             Path.Combine(installationPath, @"DB"),
					                             Path.Combine(installationPath, @"..\MAIN"),
					                             Path.Combine(installationPath, @"..\MAIN\DB"),
					                             Path.Combine(installationPath, @"MAIN"),
					                             Path.Combine(installationPath, @"MAIN\DB"),
					                             Path.Combine(installationPath, @"..\DUE"),
					                             Path.Combine(installationPath, @"..\DUE\DB"),
					                             Path.Combine(installationPath, @"DUE"),
					                             Path.Combine(installationPath, @"DUE\DB"), 
					                             Path.Combine(installationPath, @"..\EASYPOS"), 
					                             Path.Combine(installationPath, @"..\EASYPOS\DB"), 
					                             Path.Combine(installationPath, @"EASYPOS"), 
					                             Path.Combine(installationPath, @"EASYPOS\DB"),
					                             Path.Combine(installationPath, @"..\SPEEDY"), 
					                             Path.Combine(installationPath, @"..\SPEEDY\DB"), 
					                             Path.Combine(installationPath, @"SPEEDY"), 
					                             Path.Combine(installationPath, @"SPEEDY\DB"),
												 Path.Combine(installationPath, @"..\GENIO"), 
					                             Path.Combine(installationPath, @"..\GENIO\DB"), 
					                             Path.Combine(installationPath, @"GENIO"), 
					                             Path.Combine(installationPath, @"GENIO\DB"),
												 Path.Combine(installationPath, @"..\GUSTO"), 
					                             Path.Combine(installationPath, @"..\GUSTO\DB"), 
					                             Path.Combine(installationPath, @"GUSTO"), 
					                             Path.Combine(installationPath, @"GUSTO\DB"),
					                             Path.Combine(installationPath, @"..\PRONTO"), 
					                             Path.Combine(installationPath, @"..\PRONTO\DB"), 
					                             Path.Combine(installationPath, @"PRONTO"), 
					                             Path.Combine(installationPath, @"PRONTO\DB"));
			// When the file is found, every field comes from it. When it isn't, the result is
			// blank apart from the platform details and the inexistent-instance SQL Server info,
			// with all version numbers set to 0.
			if (File.Exists(databaseFilePath))
			{
				return GetSoftwareInfoFromLicenseDb(databaseFilePath);
			}
			else
			{
				Due_SoftwareInstanceInfo toReturn = new Due_SoftwareInstanceInfo()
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
					PlatformInfo = new Due_PlatformInfo()
					{
						CPUArchitecture = Due_Utils.Due.Environment.Due_EnvironmentInfos.GetWindowsPlatform(),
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
					VersionString = null,		
					SqlServerInfo = new Due_SqlServerInfoManager.SQLServerInexistentInstance().GetInfo()
				};
				return toReturn;
			}
		}

		public bool IsLicensed()
		{
			// Stays false unless a license file is found and its Licenze table yields at least one
			// row.
			bool toReturn = false;

			string installationPath = ProductExecutableFolderPath;
			_log.InfoFormat("IsLicensed Searching license database '{0}' in root folder '{1}'", LicenseDatabaseFileName, installationPath);
			string databaseFilePath = (installationPath == null) 
				? null
				: Due_FileSystemUtils.SearchFile(LicenseDatabaseFileName,
					                             installationPath,
					                             Path.Combine(installationPath, ".."),
					                             Path.Combine(installationPath, @"..\DB"),
					                             Path.Combine(installationPath, @"DB"),
					                             Path.Combine(installationPath, @"..\MAIN"),
					                             Path.Combine(installationPath, @"..\MAIN\DB"),
					                             Path.Combine(installationPath, @"MAIN"),
					                             Path.Combine(installationPath, @"MAIN\DB"),
					                             Path.Combine(installationPath, @"..\DUE"),
					                             Path.Combine(installationPath, @"..\DUE\DB"),
					                             Path.Combine(installationPath, @"DUE"),
					                             Path.Combine(installationPath, @"DUE\DB"), 
					                             Path.Combine(installationPath, @"..\EASYPOS"),
					                             Path.Combine(installationPath, @"..\EASYPOS\DB"), 
					                             Path.Combine(installationPath, @"EASYPOS"), 
					                             Path.Combine(installationPath, @"EASYPOS\DB"),
					                             Path.Combine(installationPath, @"..\SPEEDY"), 
					                             Path.Combine(installationPath, @"..\SPEEDY\DB"), 
					                             Path.Combine(installationPath, @"SPEEDY"), 
					                             Path.Combine(installationPath, @"SPEEDY\DB"),
                                                 Path.Combine(installationPath, @"..\GENIO"), 
					                             Path.Combine(installationPath, @"..\GENIO\DB"), 
					                             Path.Combine(installationPath, @"GENIO"), 
					                             Path.Combine(installationPath, @"GENIO\DB"),
												 Path.Combine(installationPath, @"..\GUSTO"), 
					                             Path.Combine(installationPath, @"..\GUSTO\DB"), 
					                             Path.Combine(installationPath, @"GUSTO"), 
					                             Path.Combine(installationPath, @"GUSTO\DB"),
					                             Path.Combine(installationPath, @"..\PRONTO"), 
					                             Path.Combine(installationPath, @"..\PRONTO\DB"), 
					                             Path.Combine(installationPath, @"PRONTO"), 
					                             Path.Combine(installationPath, @"PRONTO\DB"));
			if (File.Exists(databaseFilePath))
			{
				string connectionString = string.Format("Provider=Microsoft.Jet.OLEDB.4.0;Data Source={0};Persist Security Info=True", databaseFilePath);
				Due_SoftwareInstanceInfo toReturn2 = new Due_SoftwareInstanceInfo();
			    IDbConnection connection = Due_DbUtils.GetNewConnection(connectionString, Due_DbConnectionTypeAliases.OleDB);
				using (IDbCommand command = connection.CreateCommand())
				{
					command.CommandText = "select * from Licenze";
					command.CommandTimeout = Due_DbUtils.DEFAULT_COMMAND_TIMEOUT;
	                try
	                {
	                    _log.Debug("Opening local license database...");
	                    connection.Open();
	                    using (IDataReader dataReader = command.ExecuteReader())
	                    {
	                        // Whether Read() returns true is the whole test; the content of the
	                        // row is not examined.
	                        toReturn = dataReader.Read();
	                    }
	                }
	                catch (Exception ex)
	                {
	                    // Any failure while opening or reading is rethrown as ApplicationException
	                    // with the Italian message and the original as the inner exception.
	                    // Callers, discovery included, therefore see that type rather than the OLE
	                    // DB one.
	                    throw new ApplicationException("Si è verificato un errore durante la verifica della licenza.", ex);
	                }
				}
			}

			return toReturn;
		}

		public Due_SoftwareInstanceInfo GetSoftwareInfoFromLicenseDb(string configDbPath)
		{
			// Reads only the first row and throws InvalidOperationException when the file is
			// missing or the table is empty.
			if (!File.Exists(configDbPath)) throw new InvalidOperationException("Settings database doesn't exist on path " + configDbPath);
			_log.Debug("Getting software info from license database on file " + configDbPath);
			string connectionString = string.Format("Provider=Microsoft.Jet.OLEDB.4.0;Data Source={0};Persist Security Info=True", configDbPath);
			
			Due_SoftwareInstanceInfo toReturn = new Due_SoftwareInstanceInfo();
			IDbConnection connection = Due_DbUtils.GetNewConnection(connectionString, Due_DbConnectionTypeAliases.OleDB);
			IDbCommand command = connection.CreateCommand();
			command.CommandText = "select * from Licenze";
			command.CommandTimeout = Due_DbUtils.DEFAULT_COMMAND_TIMEOUT;
			try
			{
				_log.Debug("Opening local license database...");
				connection.Open();
				using(IDataReader dataReader = command.ExecuteReader())
				{
					if(!dataReader.Read()) throw new InvalidOperationException("Cannot load settings from an empty database");
					_log.Debug("License info found");
					// c is stored exactly as held in the column, without decryption, unlike in
					// GetSoftwareInfoFromLicenseDatabase.
					toReturn.LicenseKey = Due_StringUtils.ToString(dataReader["c"], null);

					string licenceData = Due_StringUtils.ToString(dataReader["d"], null);
				
					Due_CryptographyManager cryptoManager = new Due_CryptographyManager();
					string decryptedData = cryptoManager.Decrypt(licenceData, Due_CryptographyManager.CRYPTO_KEY);
					// StringSplitOptions.None keeps empty fields so positions stay aligned;
					// "a%$%%$%Shop" splits into "a", "" and "Shop". Indexes 0 and 1 are unused and
					// 2 to 16 map in order to the properties below, so fewer than 17 fields throws
					// IndexOutOfRangeException.
					string[] dataSplit = decryptedData.Split(new string[] {"%$%"}, StringSplitOptions.None);

					// The version is read from the executable on disk, not from the license data.
					toReturn.VersionString = GetProductVersion();
					toReturn.CompanyName = dataSplit[2];
					toReturn.LicenseActivationDate = dataSplit[3];
					toReturn.MaintenanceExpiryDate = dataSplit[4];
					toReturn.CompanyBusinessCode = dataSplit[5];
					toReturn.AddressStreet = dataSplit[6];
					toReturn.AddressZip = dataSplit[7];
					toReturn.AddressCity = dataSplit[8];
					toReturn.AddressProvince = dataSplit[9];
					toReturn.ResellerCompanyName = dataSplit[10];
					toReturn.ResellerInfo = dataSplit[11];
					toReturn.ClientMachineName = dataSplit[12];
					toReturn.TimeBombExpiryDate = dataSplit[13];
					toReturn.DemoDays = dataSplit[14];
					toReturn.ActivationsCount = dataSplit[15];
					toReturn.TerminalLicensesCount = dataSplit[16];
					toReturn.PlatformInfo = new Due_PlatformInfo()
					{
						CPUArchitecture = Due_Utils.Due.Environment.Due_EnvironmentInfos.GetWindowsPlatform(),
						OSLanguageCode = CultureInfo.InstalledUICulture.ThreeLetterWindowsLanguageName,
						OSNativeLanguageCode = CultureInfo.InstalledUICulture.ThreeLetterWindowsLanguageName
					};
					toReturn.SqlServerInfo = new Due_SqlServerInfoManager.SQLServerInexistentInstance().GetInfo();
				}
			}
			finally
			{
				_log.Debug("Closing connection to license database...");
				connection.Close();
			}

			return toReturn;
		}
		
		/// <summary>
		/// Only DiscoverInstalledApplication sets this. It is null until an executable is matched
		/// and empty when nothing is installed.
		/// </summary>
		private string productExecutableFileNameWithoutExtension;

        public string ProductExecutableNameWithoutExtension
        {
            get 
            { 
                return productExecutableFileNameWithoutExtension;
            }
        }		

        public string ProductExecutableName
		{
			get
			{
				// "app" gives "app.exe", and an empty name gives ".exe".
				return productExecutableFileNameWithoutExtension + ".exe";
			}
		}
		
		public string ProductExecutablePath
		{
			get
			{
				// Returns null only when no folder is known; otherwise it combines the folder with
				// ProductExecutableName, even when that name is just ".exe".
				if(ProductExecutableFolderPath != null)
				{
					return Path.Combine(ProductExecutableFolderPath, ProductExecutableName);
				}
				
				return null;
			}
		}

		public FileInfo ProductExecutableFile
		{
			get
			{
				FileInfo executableFileToReturn = null;
				
				// Returns null when the file doesn't exist, which includes the ".exe"-only case.
				if(System.IO.File.Exists(ProductExecutablePath))
				{
					executableFileToReturn = new FileInfo(ProductExecutablePath);
				}

				return executableFileToReturn;
			}
		}

		public string GetProductVersion()
		{
			// This fallback is returned when the executable is absent.
			string toReturn = "0.0.0.0";
			
			_log.Debug("GetProductVersion() - Cerco in: "+ProductExecutablePath);

			if (System.IO.File.Exists(ProductExecutablePath))
			{
				System.Diagnostics.FileVersionInfo versionInfo = System.Diagnostics.FileVersionInfo.GetVersionInfo(ProductExecutablePath);
				
				toReturn = string.Format("{0}.{1}.{2}.{3}", versionInfo.FileMajorPart, versionInfo.FileMinorPart, versionInfo.FileBuildPart, versionInfo.FilePrivatePart);
				
				_log.Debug("GetProductVersion() - Versione: "+toReturn);
			}

			return toReturn;
		}

		public bool IsInstalled
		{
			get
			{
				// Reruns the three installation checks on each read, independently of what the
				// last discovery found.
				return IsSomethingInstalled();
			}
		}
		
		/// <summary>
		/// null means the registry has not been read yet. Once set, the value stays until
		/// EnableMultipleCompaniesManagement clears it.
		/// </summary>
		private bool? isMultipleCompaniesManagementEnabled = null;
	    /// <summary>
	    /// Filled once by GetInstalledCompanies and not refreshed afterwards, not even by Refresh.
	    /// </summary>
	    private IList<InstalledCompanyInfo> installedCompanies;

        public bool IsMultipleCompaniesManagementEnabled
		{
			get
			{
				if(isMultipleCompaniesManagementEnabled == null)
				{
					try
					{
						RegistryKey hkcuKey = Registry.CurrentUser;
						RegistryKey key = hkcuKey.OpenSubKey(@"Software\SELVARIO\DUE\Options");
						// A missing value defaults to "0", and "1" or "true" in any letter case
						// enables the flag. A missing key or a non-string value throws inside the
						// try, which yields false, and that false is cached.
						string keySqlServerOn = (key.GetValue("kPersonal_ChiaviRegistroMultiAzienda", "0") as string).ToLower();
						isMultipleCompaniesManagementEnabled = ((keySqlServerOn.Equals("1") || keySqlServerOn.Equals("true"))) ? true : false;
					}
					catch
					{
						isMultipleCompaniesManagementEnabled = false;
					}
				}
				
				return (bool)isMultipleCompaniesManagementEnabled;
			}
		}
		
		public void EnableMultipleCompaniesManagement()
		{
			// When the flag is already enabled, nothing is written.
			if(!IsMultipleCompaniesManagementEnabled)
			{
				// Cleared before writing so that the next read of the property goes back to the
				// registry instead of returning the cached false.
				isMultipleCompaniesManagementEnabled = null;
				RegistryKey hkcuKey = Registry.CurrentUser;
				RegistryKey key = hkcuKey.OpenSubKey(@"Software\SELVARIO\DUE\Options", true);
				key.SetValue("kPersonal_ChiaviRegistroMultiAzienda", "1", RegistryValueKind.String);
			}
		}
		
        public IList<InstalledCompanyInfo> GetInstalledCompanies()
		{
            if (installedCompanies == null)
            {
                _log.Info("Discovering installed companies...");
                installedCompanies = new List<InstalledCompanyInfo>();

                RegistryKey hkcuKey = Registry.CurrentUser;
                RegistryKey key = hkcuKey.OpenSubKey(@"Software\SELVARIO\DUE\Options");
                // A missing Options key gives an empty list, and that empty list is cached.
                string[] subkeys = key != null ? key.GetSubKeyNames() : new string[0];
                string currentInstallationPath = this.ProductExecutableFolderPath;
                foreach (string subkey in subkeys)
                {
                    _log.InfoFormat("Found '{0}' company in registry", subkey);
                    string companyNameToUse = subkey;
                    // A subkey such as "DD_Shop" maps to the folder "Shop", and subkeys without
                    // the prefix are used as they are. A company counts only if a folder of that
                    // name exists directly inside the installation folder.
                    if (companyNameToUse.StartsWith("DD_"))
                        companyNameToUse = companyNameToUse.Substring("DD_".Length);
                    string toCheckCompanyInstallationPath = System.IO.Path.Combine(currentInstallationPath, companyNameToUse);
                    if (System.IO.Directory.Exists(toCheckCompanyInstallationPath))
                    {
                        _log.InfoFormat("'{0}' company seems to be installed in '{1}'", subkey, toCheckCompanyInstallationPath);
                        this.installedCompanies.Add(new InstalledCompanyInfo(companyNameToUse, toCheckCompanyInstallationPath));
                    }
                    else
                    {
                        _log.InfoFormat("Can't find '{0}' company installation in path '{1}'", subkey, toCheckCompanyInstallationPath);
                    }
                }
            }

            return this.installedCompanies;
		}
		
		public bool IsDueCoreInstalled()
		{
			_log.Info("IsDueCoreInstalled ?");
			_log.InfoFormat("DueCoreExecutablePath -> {0}", DueCoreExecutablePath);
			_log.InfoFormat("ExistDueCoreExecutable (File.Exists(...)) -> {0}", System.IO.File.Exists(DueCoreExecutablePath));
			// File.Exists is evaluated again here; the log line above also evaluates it
			// separately.
			return System.IO.File.Exists(DueCoreExecutablePath);
		}

		public string DueCoreInstallationPath
		{
			get
			{
				// Path.Combine keeps the ".." segment as text, so "C:\Apps\Prod" gives a path
				// through "C:\Apps\Prod\.." that the file system resolves to a folder beside the
				// installation.
				return System.IO.Path.Combine(ProductExecutableFolderPath, @"..\DUE.CORE\");
			}
		}

		public string DueCoreExecutablePath
		{
			get
			{
				return System.IO.Path.Combine(DueCoreInstallationPath, "DueCoreWpf.exe");
			}
		}
		
		public List<string> SyncToolScriptsFoldersPaths
		{
			get
			{
				// Builds a new list of seven folders on each call, and the first entry equals
				// SyncToolScriptsFolderPathForApplicationInstallerScripts.
				List<string> toReturn = new List<string>();
				toReturn.Add(Path.Combine(DueCoreInstallationPath, @"Res\SqlScripts\Application\Install\"));
				toReturn.Add(Path.Combine(DueCoreInstallationPath, @"Res\SqlScripts\Application\PreInstall\"));
				toReturn.Add(Path.Combine(DueCoreInstallationPath, @"Res\SqlScripts\Application\Shutdown\"));
				toReturn.Add(Path.Combine(DueCoreInstallationPath, @"Res\SqlScripts\Application\SpecialOperations\"));
				toReturn.Add(Path.Combine(DueCoreInstallationPath, @"Res\SqlScripts\Application\Startup\"));
				toReturn.Add(Path.Combine(DueCoreInstallationPath, @"Res\SqlScripts\Plugins\Install\"));
				toReturn.Add(Path.Combine(DueCoreInstallationPath, @"Res\SqlScripts\Plugins\Startup\"));
				return toReturn;
			}
		}

		public string SyncToolScriptsFolderPathForApplicationInstallerScripts
		{
			get
			{
				return Path.Combine(DueCoreInstallationPath, @"Res\SqlScripts\Application\Install\");
			}
		}

		public DriveInfo GetInstallationDrive()
		{
			DriveInfo toReturn = null;
			// Reads the cached field, so a path-based member must have been read first. While the
			// field is null, GetPathRoot returns null, no drive matches and the method returns
			// null. "C:\Apps\Prod" gives the root "C:\", which is matched case-insensitively
			// against drive names.
			string currentProductDriveRootName = Path.GetPathRoot(productFolderPath);
			DriveInfo[] drivesArray = DriveInfo.GetDrives();
			int currentIndex = 0;
			bool lastElementOfDrivesAvayReached = currentIndex >= drivesArray.Length;
			// The loop stops at the first matching drive or after the last drive in the array.
			while (toReturn == null && !lastElementOfDrivesAvayReached)
			{
				if (drivesArray[currentIndex].Name.Equals(currentProductDriveRootName, StringComparison.InvariantCultureIgnoreCase))
				{
					toReturn = drivesArray[currentIndex];
				}
				currentIndex++;
				lastElementOfDrivesAvayReached = currentIndex >= drivesArray.Length;
			}
			return toReturn;
		}
	}
}
