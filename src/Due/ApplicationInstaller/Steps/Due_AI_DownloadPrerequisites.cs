/*
 * Downloads the prerequisites package through the upgrade handler, forwarding download progress to
 * the step's progress events, and then checks that the downloaded file is a valid zip. When the
 * handler throws PackageAlreadyDownloadedException, the step asks the user whether to download
 * again. On yes it deletes the existing package and loops. An invalid file is deleted and the
 * step's Outcome is set to false. Exceptions other than the already-downloaded one end in an
 * ErrorDescriptor.
 */
using System;
using System.IO;
using System.Net;
using Due.BootStrapper;
using log4net;
using Due.Utils;

namespace Due.ApplicationInstaller.Steps
{
    public class Due_AI_DownloadPrerequisites : Due_AI_AWorkflowStep
    {
        private static readonly log4net.ILog _log = log4net.LogManager.GetLogger(typeof(Due_AI_DownloadPrerequisites));

        /// <summary>
        /// Holds the zip check result of the latest pass and is copied into Outcome.
        /// </summary>
        public bool DownloadedFilePassedIntegrityCheck;

        public override string Name
        {
            get { return "Download dei prerequisiti"; }
        }

        public Due_AI_DownloadPrerequisites(Due_AI_IContext context)
            : base(context)
        {
            if (context.UpgradeHandler == null)
                throw new ArgumentException("context.UpgradeHandler can not be null");

            // Asks for a progress bar, which DownloadProgress_ProgressChanged feeds.
            NeedProgressBar = true;
        }

        protected override void InternalExecute()
        {
            try
            {
                _log.Info("Downloading prerequisites package...");

                var isRedownload = false;
                string packagePath = null;
                DateTime? packageCreationDate = null;
                bool answer = false;
                // Example: the first pass finds the package already present and valid; if the user
                // says yes the file is deleted and the download runs again; if the user says no
                // the loop ends and the existing package is kept.
                do
                {
                    // Reset on each pass so only an already-downloaded signal from this pass can
                    // repeat the loop.
                    isRedownload = false;
                    try
                    {
                        DownloadProgressChangedEventHandler handler = DownloadProgress_ProgressChanged;
                        _context.UpgradeHandler.DownloadPrerequisites(handler);
                    }
                    catch (PackageAlreadyDownloadedException paadEx)
                    {
                        isRedownload = true;
                        packagePath = paadEx.PackagePath;
                        packageCreationDate = paadEx.PackageCreationDate;
                    }

                    DownloadedFilePassedIntegrityCheck = _context.UpgradeHandler.IsDownloadedPrerequisitesSetupValidZip();
                    Outcome = DownloadedFilePassedIntegrityCheck;
                    // An invalid file is deleted so the next attempt starts clean; the step then
                    // reports Outcome false.
                    if (!DownloadedFilePassedIntegrityCheck)
                    {
                        File.Delete(_context.UpgradeHandler.DownloadedPrerequisitesFilePath);
                    }
                    else
                    {
                        if (isRedownload)
                        {
                            // The date is shown with the "f" format, long date followed by short
                            // time.
                            var question = String.Format("Il pacchetto di installazione dei prerequisiti è già stato scaricato {0}.\nSi vuole riscaricarlo?",
                                packageCreationDate.Value.ToString("f"));
                            // The user's answer decides whether the existing package is deleted
                            // and the loop repeats.
                            answer = _context.WorkFlow.OnUserActionRequested(57146, "Download eseguito in precedenza", question);
                            if (answer)
                                File.Delete(packagePath);
                        }
                    }
                } while (isRedownload && answer);

                _log.Info(string.Format("Prerequisites package downloaded: {0}", _context.UpgradeHandler.DownloadedPrerequisitesFilePath));
            }
            catch (Exception ex)
            {
                ErrorDescriptor = new Due_ErrorDescriptor("Download dei prerequisiti fallito",
                                              "Si è verificato un problema durante il download dei prerequisiti.",
                                              null, ex, _log);
            }
        }

        /// <summary>
        /// Passes WebClient's ProgressPercentage straight through as the step's progress.
        /// </summary>
        private void DownloadProgress_ProgressChanged(object sender, DownloadProgressChangedEventArgs eventArgs)
        {
            OnProgressChanged(new Due_AI_ProgressChangedEventArgs(this, eventArgs.ProgressPercentage));
        }
    }
}
