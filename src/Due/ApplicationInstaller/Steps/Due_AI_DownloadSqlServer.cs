/*
 * Obtains the SQL Server setup package through the upgrade handler and reports download progress
 * as step progress. When a package is already present, the handler throws
 * PackageAlreadyDownloadedException; the step then validates that file and asks the user whether
 * to fetch it again. Every pass checks that the file is a valid zip, sets Outcome from that check
 * and deletes an invalid file.
 */
using System;
using System.IO;
using System.Net;
using Due.ApplicationInstaller;
using Due.BootStrapper;
using log4net;
using Due.Utils;

namespace Due.ApplicationInstaller.Steps
{
    public class Due_AI_DownloadSqlServer : Due_AI_AWorkflowStep
    {
        static readonly ILog _log = LogManager.GetLogger(typeof(Due_AI_DownloadSqlServer));

        public override string Name { get { return "Download di SQL Server"; } }

        /// <summary>
        /// Set on every loop pass from the zip check, so after execution it holds the result for
        /// the last file examined.
        /// </summary>
        public bool DownloadedFilePassedIntegrityCheck;
        public DownloadProgressChangedEventHandler DownloadProgressChanged;
        
        public Due_AI_DownloadSqlServer(Due_AI_IContext context) : base(context)
        {
            if (context.UpgradeHandler == null)
            {
                throw new ArgumentException("context.UpgradeHandler can not be null");                
            }
            // Flags this step as one that needs a progress bar.
            this.NeedProgressBar = true;
        }

        protected override void InternalExecute()
        {
            try
            {                
                _log.Info("Downloading SQL Server setup package...");

                bool   needsDownloadConfirmation = false;
                string packagePath               = null;
                DateTime? packageCreationDate    = null;

                bool userWantsToDownload = false;

                // The loop repeats only when an existing package was found and the user chose to
                // download again. For example, the first call throws
                // PackageAlreadyDownloadedException, the zip is valid, the user answers yes and
                // the old file is deleted; the second call downloads without throwing, so
                // needsDownloadConfirmation stays false and the loop ends.
                do
                {
                    // Reset on each pass; only a new PackageAlreadyDownloadedException sets it
                    // again.
                    needsDownloadConfirmation = false;
                    
                    try
                    {
                        // Wraps the System.Net progress percentage in
                        // Due_AI_ProgressChangedEventArgs that carries this step, and raises it
                        // through OnProgressChanged.
                        DownloadProgressChangedEventHandler handler =
                            
                            new DownloadProgressChangedEventHandler(delegate(object sender, System.Net.DownloadProgressChangedEventArgs eventArgs)
                            {
                                OnProgressChanged(
                                    new Due_AI_ProgressChangedEventArgs(this, eventArgs.ProgressPercentage));
                            });
                        _context.UpgradeHandler.DownloadSqlServerSetup(handler);
                    }
                    catch (PackageAlreadyDownloadedException ex)
                    {
                        // Not treated as an error here: the existing package's path and creation
                        // date are kept for the confirmation prompt and a possible delete.
                        needsDownloadConfirmation = true;
                        packagePath = ex.PackagePath;
                        packageCreationDate = ex.PackageCreationDate;
                    }

                    // ***** Verify the package integrity *****
                    this.DownloadedFilePassedIntegrityCheck =
                        _context.UpgradeHandler.IsDownloadedSqlServerSetupValidZip();
                    this.Outcome = this.DownloadedFilePassedIntegrityCheck;
                    if (!this.DownloadedFilePassedIntegrityCheck)
                    {
                        // An invalid file is removed and Outcome stays false; on a first pass
                        // userWantsToDownload is still false, so the loop then ends without
                        // retrying.
                        File.Delete(_context.UpgradeHandler.DownloadedSqlServerSetupFilePath);
                    }
                    else if (needsDownloadConfirmation)
                    {
                        // Asks a yes/no question through the workflow; the date is shown with the
                        // "f" pattern, which gives a long date and a short time.
                        userWantsToDownload = _context.WorkFlow.OnUserActionRequested(57146,
                            "Download eseguito in precedenza",
                            String.Format("Il pacchetto di installazione di SQL Server è già stato scaricato {0}.\n" +
                                "Si vuole riscaricarlo?", packageCreationDate.Value.ToString("f")));
                        if (userWantsToDownload)
                        {
                            // Removes the file the exception reported before the loop calls
                            // DownloadSqlServerSetup again.
                            File.Delete(packagePath);
                        }
                    }
                }
                while (needsDownloadConfirmation && userWantsToDownload);

                _log.Info(String.Format("SQL Server setup package downloaded: {0}", _context.UpgradeHandler.DownloadedSqlServerSetupFilePath));
            }
            catch (System.Exception ex)
            {
                this.ErrorDescriptor = new Due_ErrorDescriptor(
                                                    "Download di SQL Server fallito",
                                                    "Si è verificato un problema durante il download di SQL Server.",
                                                    null,
                                                    ex,
                                                    _log);
            }
        }
    }
}
