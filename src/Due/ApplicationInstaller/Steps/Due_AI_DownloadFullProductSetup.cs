/*
 * Downloads the full setup package of a product through the upgrade handler, by product id and
 * reseller, forwarding progress, then validates it as a zip and publishes the result in
 * DownloadedFilePassedIntegrityCheck and Outcome. When the handler reports that the package was
 * already downloaded, the user is asked whether to fetch it again, and the loop repeats only on a
 * yes.
 */
using System;
using System.IO;
using System.Net;
using Due.BootStrapper;
using Due.Utils;

namespace Due.ApplicationInstaller.Steps
{
    public class Due_AI_DownloadFullProductSetup : Due_AI_AWorkflowStep
    {
        private static readonly log4net.ILog _log = log4net.LogManager.GetLogger(typeof(Due_AI_DownloadFullProductSetup));

        /// <summary>
        /// Public field set after each attempt; callers read it alongside Outcome.
        /// </summary>
        public bool DownloadedFilePassedIntegrityCheck;

        private string nameOfSoftwareToInstall;
        private int idOfSoftwareToInstall;
        private string reseller;

        public override string Name
        {
            get { return string.Format("Download di {0}", nameOfSoftwareToInstall); }
        }

        public Due_AI_DownloadFullProductSetup(Due_AI_IContext context, string nameOfSoftwareToInstall, int idOfSoftwareToInstall, string reseller)
            : base(context)
        {
            if (context.UpgradeHandler == null)
                throw new ArgumentException("context.UpgradeHandler can not be null");

            this.nameOfSoftwareToInstall = nameOfSoftwareToInstall;
            this.idOfSoftwareToInstall = idOfSoftwareToInstall;
            this.reseller = reseller;
            NeedProgressBar = true;
        }

        protected override void InternalExecute()
        {
            try
            {
                _log.InfoFormat("Downloading {0} full setup package...", nameOfSoftwareToInstall);

                bool isRedownload;
                bool answer = false;
                // Trace: a first call that throws PackageAlreadyDownloadedException with the
                // answer yes deletes the old file and loops, and the second call downloads afresh;
                // with the answer no the loop ends and the existing package is what gets
                // validated.
                do
                {
                    isRedownload = false;
                    try
                    {
                        _context.UpgradeHandler.DownloadProductFullSetup(idOfSoftwareToInstall, reseller, DownloadProgress_ProgressChanged);
                    }
                    catch (PackageAlreadyDownloadedException paadEx)
                    {
                        isRedownload = true;
                        var question = String.Format("Il pacchetto di installazione di {0} è già stato scaricato {1}.\nSi vuole riscaricarlo?",
                            nameOfSoftwareToInstall, paadEx.PackageCreationDate.ToString("f"));
                        answer = _context.WorkFlow.OnUserActionRequested(57146, "Download eseguito in precedenza", question);
                        if (answer)
                            File.Delete(paadEx.PackagePath);
                    }

                    // Validation runs after every attempt, including one cut short by the
                    // already-downloaded exception, so on a normal exit Outcome reflects the last
                    // file checked.
                    DownloadedFilePassedIntegrityCheck = _context.UpgradeHandler.IsDownloadedProductFullSetupValidZip();
                    Outcome = DownloadedFilePassedIntegrityCheck;
                    // Exists is checked because the file may already be gone, for instance after
                    // the user agreed to a re-download.
                    if (!DownloadedFilePassedIntegrityCheck && File.Exists(_context.UpgradeHandler.DownloadedProductFullSetupFilePath))
                    {
                        File.Delete(_context.UpgradeHandler.DownloadedProductFullSetupFilePath);
                    }
                } while (isRedownload && answer);

                _log.Info(string.Format("Full setup package downloaded: {0}", _context.UpgradeHandler.DownloadedProductFullSetupFilePath));
            }
            catch (Exception ex)
            {
                ErrorDescriptor = new Due_ErrorDescriptor(string.Format("Download di {0} fallito", nameOfSoftwareToInstall),
                                              string.Format("Si è verificato un problema durante il download di {0}.", nameOfSoftwareToInstall),
                                              null, ex, _log);
            }
        }

        private void DownloadProgress_ProgressChanged(object sender, DownloadProgressChangedEventArgs eventArgs)
        {
            OnProgressChanged(new Due_AI_ProgressChangedEventArgs(this, eventArgs.ProgressPercentage));
        }
    }
}
