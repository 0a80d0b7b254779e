/*
 * Validates a manually supplied update package and stages it for the upgrade handler: the file
 * must exist and yield a version from Due_UpgradeHandler.GetUpdatePackageVersion, then it is
 * copied to DownloadedProductUpdateSetupFilePath, the same path the download step writes to. Each
 * failure sets ErrorDescriptor instead of throwing.
 */
using Due.BootStrapper;
using Due.Utils;
using System;
using System.IO;

namespace Due.ApplicationInstaller.Steps
{
    /// <summary>
    /// Verifica che il file indicato sia un pacchetto di aggiornamento, ne legge la versione e lo pone
    /// dove l'upgrade handler cerca il pacchetto da decomprimere.
    /// </summary>
    public class Due_AI_AnalyzeManualUpdatePackage : Due_AI_AWorkflowStep
    {
        private static readonly log4net.ILog _log = log4net.LogManager.GetLogger(typeof(Due_AI_AnalyzeManualUpdatePackage));
        private string _localUpdatePackagePath;

        public override string Name
        {
            get { return "Analisi del pacchetto di aggiornamento"; }
        }

        public Due_AI_AnalyzeManualUpdatePackage(Due_AI_IContext context, string localUpdatePackagePath)
            : base(context)
        {
            // Checked at construction so a workflow with no upgrade handler fails when it is
            // built, not halfway through execution.
            if (context.UpgradeHandler == null)
                throw new ArgumentException("context.UpgradeHandler can not be null");

            _localUpdatePackagePath = localUpdatePackagePath;
        }

        protected override void InternalExecute()
        {
            try
            {
                _log.InfoFormat("Analyzing update package {0}...", _localUpdatePackagePath);

                // Checked first so a missing file gets its own message rather than a generic
                // exception from the version reader.
                if (!File.Exists(_localUpdatePackagePath))
                {
                    ErrorDescriptor = new Due_ErrorDescriptor("Analisi del pacchetto di aggiornamento fallita",
                                                              string.Format("Il file {0} non esiste.", _localUpdatePackagePath),
                                                              null, null, _log);
                    return;
                }

                string version = Due_UpgradeHandler.GetUpdatePackageVersion(_localUpdatePackagePath);
                // A null version is taken as the sign that the file is not an update package;
                // nothing is copied.
                if (version == null)
                {
                    ErrorDescriptor = new Due_ErrorDescriptor("Analisi del pacchetto di aggiornamento fallita",
                                                              string.Format("Il file {0} non è un pacchetto di aggiornamento valido.", _localUpdatePackagePath),
                                                              null, null, _log);
                    return;
                }

                string destinationPath = _context.UpgradeHandler.DownloadedProductUpdateSetupFilePath;
                // File.Copy does not create folders, so the destination directory is created
                // first; overwrite is true so a package already at that path is replaced.
                Directory.CreateDirectory(Path.GetDirectoryName(destinationPath));
                File.Copy(_localUpdatePackagePath, destinationPath, true);
                _log.InfoFormat("Update package for version {0} copied to {1}", version, destinationPath);
            }
            catch (Exception ex)
            {
                ErrorDescriptor = new Due_ErrorDescriptor("Analisi del pacchetto di aggiornamento fallita",
                                              "Si è verificato un problema durante l'analisi del pacchetto di aggiornamento.",
                                              null, ex, _log);
            }
        }
    }
}
