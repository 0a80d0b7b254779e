/*
 * Handles the product's update package and three setup packages. The update is discovered and
 * downloaded through the upgrade-server proxy into a fixed update.zip in the upgrades root and
 * unzipped there. It is then located by scanning version-named folders, and the highest version
 * that has an update subfolder drives the installer and script lookups. Prerequisites, SQL Server
 * and the full setup each keep their own SetupPackage state, so decompressing or validating one
 * needs its download to have set the file path first. All paths derive from the software info
 * manager given at construction.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;

using Due.ApplicationInfo;
using Due.Net;
using Due.UpgradeServer.Proxy;

using Ionic.Zip;
using log4net;

namespace Due.BootStrapper
{
    /// <summary>
    /// Scopre, scarica, decomprime e localizza gli aggiornamenti del prodotto e i pacchetti di setup
    /// (prerequisiti, SQL Server, setup completo). Un pacchetto di aggiornamento è uno zip con la
    /// cartella &lt;versione&gt;\update (installer *.update o *.exe, script in update\scripts), decompresso
    /// nella cartella degli aggiornamenti del prodotto.
    /// </summary>
    public class Due_UpgradeHandler
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(Due_UpgradeHandler));

        private const string UPDATE_PACKAGE_FILE_NAME = "update.zip";
        private const string UPDATE_FOLDER_NAME = "update";
        private const string SCRIPTS_FOLDER_NAME = "scripts";

        public enum DbType { Company, POS }

        public enum UpdatePackageType { ZIP, EXE }

        /// <summary>
        /// Stato di un pacchetto di setup scaricato con Due_Downloader
        /// </summary>
        private class SetupPackage
        {
            /// <summary>
            /// Local path of the downloaded file, set before the download starts; it is null until
            /// DownloadSetupPackage is first called for this package.
            /// </summary>
            public string FilePath;
            /// <summary>
            /// Folder named after the file and placed next to it, set only after a successful
            /// unzip.
            /// </summary>
            public string DecompressedFolder;
            public bool Downloaded;
            /// <summary>
            /// Reset to false at the start of every download and decompression, so a failure leaves
            /// it false.
            /// </summary>
            public bool Decompressed;
        }

        private readonly SetupPackage _prerequisites = new SetupPackage();
        private readonly SetupPackage _sqlServer = new SetupPackage();
        private readonly SetupPackage _productFullSetup = new SetupPackage();
        /// <summary>
        /// Set only by Download and false on a new handler, so a package left on disk by an earlier
        /// run is not reported as ready.
        /// </summary>
        private bool _upgradeDownloaded;

        public Due_UpgradeServerProxyManager Proxy { get; private set; }

        public AutoDiscoveringSoftwareInfoManager DueInfoManager { get; private set; }

        public Due_UpgradeHandler(Due_UpgradeServerProxyManager proxy, AutoDiscoveringSoftwareInfoManager dueInfoManager)
        {
            Proxy = proxy;
            DueInfoManager = dueInfoManager;
        }

        #region Aggiornamento del prodotto

        public string DownloadedProductUpdateSetupFilePath
        {
            // Every update download, decompression and version lookup uses this single path in the
            // upgrades root.
            get { return Path.Combine(DueInfoManager.ProductUpgradesRootFolderPath, UPDATE_PACKAGE_FILE_NAME); }
        }

        public bool IsUpgradeDownloadedAndReadyForInstallation
        {
            // True only when the download happened in this instance and the file is still present.
            get { return _upgradeDownloaded && File.Exists(DownloadedProductUpdateSetupFilePath); }
        }

        /// <summary>
        /// ZIP only when update.zip is a readable zip; anything else, including a missing file, is
        /// reported as EXE.
        /// </summary>
        public UpdatePackageType AvailableUpgradePackageType
        {
            get { return IsDownloadedProductUpdateSetupValidZip() ? UpdatePackageType.ZIP : UpdatePackageType.EXE; }
        }

        /// <summary>
        /// La versione in cui si decomprime il pacchetto posto nella cartella degli aggiornamenti
        /// </summary>
        public string ManualUpdatePackageDestinationVersion
        {
            get { return GetUpdatePackageVersion(DownloadedProductUpdateSetupFilePath); }
        }

        public DiscoverResponse Discover()
        {
            var info = Proxy.GetUpgradeInfoForCurrentInstance();
            _log.InfoFormat("Upgrade for the current instance: {0}", info);
            // A null info from the proxy means no upgrade, and it is still placed in the response.
            return new DiscoverResponse { IsAvailableUpgrade = info != null, due_SoftwareDownloadableVersionInfo = info };
        }

        public void Download(DownloadProgressChangedEventHandler downloadProgressChangedEventHandler)
        {
            // The folder is created first so the file can be written. The flag requires both a
            // non-null result from the proxy and the file actually existing.
            Directory.CreateDirectory(DueInfoManager.ProductUpgradesRootFolderPath);
            var package = Proxy.DownloadUpgradeForCurrentInstance(new FileInfo(DownloadedProductUpdateSetupFilePath), downloadProgressChangedEventHandler);
            _upgradeDownloaded = package != null && File.Exists(DownloadedProductUpdateSetupFilePath);
        }

        public bool IsDownloadedProductUpdateSetupValidZip()
        {
            return IsValidZip(DownloadedProductUpdateSetupFilePath);
        }

        public void Decompress()
        {
            _log.InfoFormat("Decompressing {0} into {1}", DownloadedProductUpdateSetupFilePath, DueInfoManager.ProductUpgradesRootFolderPath);
            // The zip is extracted over the existing contents of the upgrades root, overwriting
            // same-named files; other version folders stay in place.
            Unzip(DownloadedProductUpdateSetupFilePath, DueInfoManager.ProductUpgradesRootFolderPath);
        }

        /// <summary>
        /// La versione più alta decompressa nella cartella degli aggiornamenti, null se non ce ne sono
        /// </summary>
        public string GetActualUpdateVersion()
        {
            var root = new DirectoryInfo(DueInfoManager.ProductUpgradesRootFolderPath);
            if (!root.Exists)
                return null;

            // A folder is kept only if its name parses as a Version (at least two parts, so "5" is
            // skipped) and it has an update subfolder. Ordering is numeric, so 1.10.0 beats 1.9.0,
            // where a string sort would have picked 1.9.0.
            return root.GetDirectories()
                .Where(d => Version.TryParse(d.Name, out _) && Directory.Exists(GetSpecificSoftwareVersionUpdateFolderPath(d.Name)))
                .OrderBy(d => new Version(d.Name))
                .Select(d => d.Name)
                .LastOrDefault();
        }

        public string GetActualUpdateInstallerPath()
        {
            var version = GetActualUpdateVersion();
            if (version == null)
                return null;

            var folder = GetSpecificSoftwareVersionUpdateFolderPath(version);
            // Files matching *.update are tried before *.exe, and within each pattern the result
            // follows the order GetFiles returns. The result is null when neither pattern matches.
            return Directory.GetFiles(folder, "*.update").Concat(Directory.GetFiles(folder, "*.exe")).FirstOrDefault();
        }

        public string GetSpecificSoftwareVersionUpdateFolderPath(string version)
        {
            // Example: version 3.2.1 gives the folder 3.2.1 under the upgrades root, then update
            // inside it.
            return Path.Combine(Path.Combine(DueInfoManager.ProductUpgradesRootFolderPath, version), UPDATE_FOLDER_NAME);
        }

        public string GetSpecificSoftwareVersionUpdateScriptsFolderPath(string version)
        {
            return Path.Combine(GetSpecificSoftwareVersionUpdateFolderPath(version), SCRIPTS_FOLDER_NAME);
        }

        /// <summary>
        /// Gli script .sql della versione per il tipo di database (_CMP_ azienda, _POS_ punto cassa;
        /// un nome può averli entrambi), nell'ordine dei nomi in cui vanno eseguiti
        /// </summary>
        public FileInfo[] GetDbUpdateScriptsForSpecificSoftwareVersion(string version, DbType dbType)
        {
            var folder = new DirectoryInfo(GetSpecificSoftwareVersionUpdateScriptsFolderPath(version));
            if (!folder.Exists)
                return new FileInfo[0];

            var marker = dbType == DbType.Company ? "_CMP_" : "_POS_";
            // The match ignores case because each name is upper-cased before the search.
            var scripts = folder.GetFiles("*.sql").Where(f => f.Name.ToUpperInvariant().Contains(marker)).ToArray();
            // This is a culture-sensitive sort by file name, so numeric prefixes need equal width:
            // 10_CMP_a.sql sorts before 2_CMP_a.sql.
            Array.Sort(scripts, delegate(FileInfo f1, FileInfo f2) { return f1.Name.CompareTo(f2.Name); });
            return scripts;
        }

        /// <summary>
        /// La cartella di versione in radice al pacchetto di aggiornamento, null se il file non è un pacchetto valido
        /// </summary>
        public static string GetUpdatePackageVersion(string packagePath)
        {
            // A missing file or a non-zip returns null instead of throwing.
            if (!IsValidZip(packagePath))
                return null;

            using (var zip = ZipFile.Read(packagePath))
            {
                // Takes the first path segment of each entry, accepting either separator, and
                // returns the first one that parses as a Version in entry order. For example, the
                // entry 3.2.1/update/setup.update gives 3.2.1. The result is null if no root
                // segment parses.
                return zip.EntryFileNames
                    .Select(n => n.Split('/', '\\')[0])
                    .FirstOrDefault(n => Version.TryParse(n, out _));
            }
        }

        #endregion

        #region Prerequisiti

        public string DownloadedPrerequisitesFilePath { get { return _prerequisites.FilePath; } }
        public string PrerequisitesDecompressedFolder { get { return _prerequisites.DecompressedFolder; } }
        public bool HasPrerequisitesPackageBeenDownloaded { get { return _prerequisites.Downloaded; } }
        public bool HasPrerequisitesPackageBeenDecompressed { get { return _prerequisites.Decompressed; } }

        public void DownloadPrerequisites(DownloadProgressChangedEventHandler downloadProgressChangedEventHandler)
        {
            DownloadSetupPackage(_prerequisites, Proxy.GetPrerequisitesDownloadUrl(), DueInfoManager.PrerequisitesFolderPath, downloadProgressChangedEventHandler);
        }

        public bool IsDownloadedPrerequisitesSetupValidZip()
        {
            // Before any download the path is null, and File.Exists(null) is false, so this
            // returns false instead of throwing.
            return IsValidZip(_prerequisites.FilePath);
        }

        public void DecompressPrerequisites()
        {
            // Needs a prior DownloadPrerequisites call on this instance, because the target folder
            // is derived from the file path that call sets.
            DecompressSetupPackage(_prerequisites);
        }

        #endregion

        #region SQL Server

        public string DownloadedSqlServerSetupFilePath { get { return _sqlServer.FilePath; } }
        public string SqlServerSetupDecompressedFolder { get { return _sqlServer.DecompressedFolder; } }
        public bool HasSqlServerSetupPackageBeenDownloaded { get { return _sqlServer.Downloaded; } }
        public bool HasSqlServerPackageBeenDecompressed { get { return _sqlServer.Decompressed; } }

        public void DownloadSqlServerSetup(DownloadProgressChangedEventHandler downloadProgressChangedEventHandler)
        {
            DownloadSetupPackage(_sqlServer, Proxy.GetSQLServerSetupDownloadUrl(), DueInfoManager.SqlServerSetupFolderPath, downloadProgressChangedEventHandler);
        }

        public bool IsDownloadedSqlServerSetupValidZip()
        {
            return IsValidZip(_sqlServer.FilePath);
        }

        public void DecompressSqlServerSetup()
        {
            DecompressSetupPackage(_sqlServer);
        }

        #endregion

        #region Setup completo del prodotto

        public string DownloadedProductFullSetupFilePath { get { return _productFullSetup.FilePath; } }
        public string ProductFullSetupDecompressedFolder { get { return _productFullSetup.DecompressedFolder; } }
        public bool HasProductFullSetupPackageBeenDownloaded { get { return _productFullSetup.Downloaded; } }
        public bool HasProductFullSetupPackageBeenDecompressed { get { return _productFullSetup.Decompressed; } }

        public void DownloadProductFullSetup(int applicationId, string reseller, DownloadProgressChangedEventHandler downloadProgressChangedEventHandler)
        {
            // Unlike the other two packages, the download URL depends on the application id and
            // the reseller.
            DownloadSetupPackage(_productFullSetup, Proxy.GetProductFullSetupDownloadUrl(applicationId, reseller), DueInfoManager.DueFullSetupFolderPath, downloadProgressChangedEventHandler);
        }

        public bool IsDownloadedProductFullSetupValidZip()
        {
            return IsValidZip(_productFullSetup.FilePath);
        }

        public void DecompressProductFullSetup()
        {
            DecompressSetupPackage(_productFullSetup);
        }

        #endregion

        public int GetWebServiceVersion()
        {
            return Proxy.GetLookupWebServiceVersion();
        }

        #region Implementazione metodi di appoggio

        /// <summary>
        /// Scarica il pacchetto indicato dal server nella cartella data, col nome del file dell'URL.
        /// Se il file c'è già lancia PackageAlreadyDownloadedException; un download fallito non lascia il file.
        /// </summary>
        private void DownloadSetupPackage(SetupPackage package, Due_SoftwarePrerequisites downloadInfo, string folderPath, DownloadProgressChangedEventHandler downloadProgressChangedEventHandler)
        {
            // A null answer aborts before any of the package's state is changed.
            if (downloadInfo == null)
                throw new InvalidOperationException("Il server degli aggiornamenti non ha restituito l'indirizzo di download del pacchetto.");

            // The local file name is the last segment of the URL path, so a URL ending in
            // /files/prereq.zip gives prereq.zip in this folder; a query string is not part of
            // LocalPath. Decompressed is reset here, and Downloaded mirrors whether that file
            // already exists.
            Directory.CreateDirectory(folderPath);
            package.FilePath = Path.Combine(folderPath, Path.GetFileName(new Uri(downloadInfo.DownloadUri).LocalPath));
            package.Decompressed = false;
            package.Downloaded = File.Exists(package.FilePath);
            // Downloaded is already true when this is thrown, so the package counts as downloaded
            // for callers that catch the exception.
            if (package.Downloaded)
                throw new PackageAlreadyDownloadedException(package.FilePath, File.GetCreationTime(package.FilePath));

            _log.InfoFormat("Downloading {0} into {1}", downloadInfo.DownloadUri, package.FilePath);
            var downloader = new Due_Downloader();
            // The progress handler is optional; null skips the subscription.
            if (downloadProgressChangedEventHandler != null)
                downloader.DownloadProgressChanged += downloadProgressChangedEventHandler;
            downloader.Download(downloadInfo.DownloadUri, package.FilePath);
            // The downloader's Error is checked after Download returns. Deleting the partial file
            // keeps a retry from hitting the already-downloaded exception.
            if (downloader.Error != null)
            {
                File.Delete(package.FilePath);
                throw new InvalidOperationException("Download del pacchetto fallito: " + downloadInfo.DownloadUri, downloader.Error);
            }

            package.Downloaded = File.Exists(package.FilePath);
        }

        /// <summary>
        /// Decomprime il pacchetto in una cartella col suo nome accanto al file, svuotandola prima
        /// </summary>
        private void DecompressSetupPackage(SetupPackage package)
        {
            package.Decompressed = false;
            // Example: sql.zip is extracted into a sql folder beside it. That folder is deleted
            // first, so no files from an earlier extraction remain.
            var folder = Path.Combine(Path.GetDirectoryName(package.FilePath), Path.GetFileNameWithoutExtension(package.FilePath));
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);

            _log.InfoFormat("Decompressing {0} into {1}", package.FilePath, folder);
            // If extraction throws, Decompressed stays false and DecompressedFolder keeps its
            // previous value.
            Unzip(package.FilePath, folder);
            package.DecompressedFolder = folder;
            package.Decompressed = true;
        }

        private static bool IsValidZip(string filePath)
        {
            // Passing true makes DotNetZip also test-extract the entries, so a damaged archive is
            // rejected at the cost of reading the whole file.
            return File.Exists(filePath) && ZipFile.IsZipFile(filePath, true);
        }

        private static void Unzip(string zipFilePath, string destinationFolder)
        {
            using (var zip = ZipFile.Read(zipFilePath))
            {
                // Existing files are overwritten without prompting, and files not in the archive
                // are left in place.
                zip.ExtractAll(destinationFolder, ExtractExistingFileAction.OverwriteSilently);
            }
        }

        #endregion
    }
}
