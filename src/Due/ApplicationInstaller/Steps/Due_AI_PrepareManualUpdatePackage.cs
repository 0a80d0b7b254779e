/*
 * Workflow step that unzips the manually supplied update package into the upgrades folder. It then
 * checks that the version named by the package's root folder now has an update subfolder there. An
 * exception from decompression or from building the path ends in the generic preparation error.
 */
using Due.Utils;
using System;
using System.IO;

namespace Due.ApplicationInstaller.Steps
{
    /// <summary>
    /// Decomprime il pacchetto di aggiornamento analizzato nella cartella degli aggiornamenti, dove
    /// l'upgrade handler trova la versione e l'installer da installare.
    /// </summary>
    public class Due_AI_PrepareManualUpdatePackage : Due_AI_AWorkflowStep
    {
        private static readonly log4net.ILog _log = log4net.LogManager.GetLogger(typeof(Due_AI_PrepareManualUpdatePackage));

        public override string Name
        {
            get { return "Preparazione dell' aggiornamento"; }
        }

        public Due_AI_PrepareManualUpdatePackage(Due_AI_IContext context)
            : base(context)
        {
            // Checked at construction because every action in InternalExecute goes through the
            // upgrade handler.
            if (context.UpgradeHandler == null)
                throw new ArgumentException("context.UpgradeHandler can not be null");
        }

        protected override void InternalExecute()
        {
            try
            {
                // The version is read from the zip itself before decompression, so it is null when
                // the file is missing or is not a valid zip.
                string version = _context.UpgradeHandler.ManualUpdatePackageDestinationVersion;
                _log.InfoFormat("Preparing update package for version {0}...", version);

                _context.UpgradeHandler.Decompress();

                // A missing folder means the package held no update tree for that version. This
                // case is reported with a version-specific message and no exception.
                if (!Directory.Exists(_context.UpgradeHandler.GetSpecificSoftwareVersionUpdateFolderPath(version)))
                {
                    ErrorDescriptor = new Due_ErrorDescriptor("Preparazione dell'aggiornamento fallita",
                                                              string.Format("Il pacchetto non contiene l'aggiornamento alla versione {0}.", version),
                                                              null, null, _log);
                    // Returning here skips the "ready for installation" log.
                    return;
                }

                _log.InfoFormat("Update {0} is ready for installation.", version);
            }
            catch (Exception ex)
            {
                ErrorDescriptor = new Due_ErrorDescriptor("Preparazione dell'aggiornamento fallita",
                                              "Si è verificato un problema durante la preparazione dell'aggiornamento.",
                                              null, ex, _log);
            }
        }
    }
}
