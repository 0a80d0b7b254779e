/*
 * Downloads the pending update through the context's upgrade handler, forwarding download
 * percentages as step progress, then checks that the package is ready and a valid zip. The check
 * result is published both in DownloadedFilePassedIntegrityCheck and in Outcome, and a package
 * that fails it is deleted.
 */
using System;
using System.IO;
using System.Net;
using Due.Utils;

namespace Due.ApplicationInstaller.Steps
{
    public class Due_AI_DownloadAvailableUpdate : Due_AI_AWorkflowStep
    {
        private static readonly log4net.ILog _log = log4net.LogManager.GetLogger(typeof(Due_AI_DownloadAvailableUpdate));

        public bool DownloadedFilePassedIntegrityCheck;

        public override string Name
        {
            get { return "Download dell' aggiornamento"; }
        }

        public Due_AI_DownloadAvailableUpdate(Due_AI_IContext context)
            : base(context)
        {
            if (context.UpgradeHandler == null)
                throw new ArgumentException("context.UpgradeHandler can not be null");

            NeedProgressBar = true;
        }

        protected override void InternalExecute()
        {
            try
            {
                _log.Info("Downloading update package...");

                _context.UpgradeHandler.Download(DownloadProgress_ProgressChanged);

                // Both conditions must hold; the zip check runs only when the handler already
                // reports the upgrade as downloaded and ready.
                DownloadedFilePassedIntegrityCheck = _context.UpgradeHandler.IsUpgradeDownloadedAndReadyForInstallation
                                                     && _context.UpgradeHandler.IsDownloadedProductUpdateSetupValidZip();
                Outcome = DownloadedFilePassedIntegrityCheck;
                if (!DownloadedFilePassedIntegrityCheck)
                {
                    // A failed check deletes the file at DownloadedProductUpdateSetupFilePath, so
                    // no rejected package stays where the update is expected.
                    File.Delete(_context.UpgradeHandler.DownloadedProductUpdateSetupFilePath);
                }

                _log.Info(string.Format("Update package downloaded: {0}", _context.UpgradeHandler.DownloadedProductUpdateSetupFilePath));
            }
            catch (Exception ex)
            {
                ErrorDescriptor = new Due_ErrorDescriptor("Download dell'aggiornamento fallito",
                                              "Si è verificato un problema durante il download dell'aggiornamento.",
                                              null, ex, _log);
            }
        }

        /// <summary>
        /// Maps the System.Net progress event to the step's own progress event; only
        /// ProgressPercentage is passed on.
        /// </summary>
        private void DownloadProgress_ProgressChanged(object sender, DownloadProgressChangedEventArgs eventArgs)
        {
            OnProgressChanged(new Due_AI_ProgressChangedEventArgs(this, eventArgs.ProgressPercentage));
        }
    }
}
