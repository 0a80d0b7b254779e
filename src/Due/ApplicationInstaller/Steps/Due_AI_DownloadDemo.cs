/*
 * Downloads a demo's installation package: the URL comes from RemoteDemoRepository for the demo's
 * product, the reseller and the package name; the file goes first to a temporary path with
 * progress forwarded, then is copied into the local demo repository and the temporary file
 * removed.
 */
using Due.DemoManagement;
using Due.Net;
using Due.Utils;
using System;
using System.IO;

namespace Due.ApplicationInstaller.Steps
{
    /// <summary>
    /// Scarica il pacchetto di una demo in un file temporaneo e lo sposta nel repository locale delle demo.
    /// </summary>
    public class Due_AI_DownloadDemo : Due_AI_AWorkflowStep
    {
        private static readonly log4net.ILog _log = log4net.LogManager.GetLogger(typeof(Due_AI_DownloadDemo));

        public Demo Demo { get; private set; }

        public override string Name
        {
            // Demo must be set: Name, the log lines and the error texts all read Demo.Name.
            get { return string.Format("Download della demo {0}", Demo.Name); }
        }

        public Due_AI_DownloadDemo(Due_AI_IContext context, Demo demo)
            : base(context)
        {
            Demo = demo;
            NeedProgressBar = true;
        }

        /// <summary>
        /// Percorso del pacchetto scaricato di una demo nel repository locale.
        /// </summary>
        public static string GetLocalPackagePath(Due_AI_IContext context, Demo demo)
        {
            // The local file keeps the package's name, so a package named demo.zip lands at the
            // repository folder plus demo.zip; being static, the path can be rebuilt without a
            // step instance.
            return Path.Combine(context.DueInfoManager.ProductDemoPackagesLocalRepositoryPath, demo.InstallationPackage.Name);
        }

        protected override void InternalExecute()
        {
            try
            {
                string url;
                // The repository is disposed as soon as the URL is obtained, before the download
                // starts.
                using (var repository = new RemoteDemoRepository())
                {
                    url = repository.GetDemoInstallationPackageDownloadUrl(Demo.ProductId, _context.DueInfoManager.Reseller, Demo.InstallationPackage.Name);
                }

                string tempFilePath = _context.DueInfoManager.GetNewTempFilePathForDemoDownload();
                _log.InfoFormat("Downloading demo {0} from {1} to {2}", Demo.Name, url, tempFilePath);

                var downloader = new Due_Downloader();
                downloader.DownloadProgressChanged += (sender, e) => OnProgressChanged(new Due_AI_ProgressChangedEventArgs(this, e.ProgressPercentage));
                downloader.Download(url, tempFilePath);
                // The downloader reports failure through Error instead of throwing, so it is
                // rethrown here to reach the catch and skip the copy.
                if (downloader.Error != null)
                {
                    throw downloader.Error;
                }

                string packagePath = GetLocalPackagePath(_context, Demo);
                Directory.CreateDirectory(Path.GetDirectoryName(packagePath));
                // Overwrite is true, so an earlier download of the same package is replaced; the
                // temporary file is deleted only after the copy succeeds.
                File.Copy(tempFilePath, packagePath, true);
                File.Delete(tempFilePath);
                _log.InfoFormat("Demo {0} downloaded: {1}", Demo.Name, packagePath);
            }
            catch (Exception ex)
            {
                ErrorDescriptor = new Due_ErrorDescriptor(string.Format("Download della demo {0} fallito", Demo.Name),
                                              string.Format("Si è verificato un problema durante il download della demo {0}.", Demo.Name),
                                              null, ex, _log);
            }
        }
    }
}
