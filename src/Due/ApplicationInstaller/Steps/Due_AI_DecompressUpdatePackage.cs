/*
 * Runs the upgrade handler's Decompress as a workflow step, logging before and after, and turns
 * any exception into an ErrorDescriptor instead of letting it escape.
 */
using System;
using log4net;
using Due.Utils;

namespace Due.ApplicationInstaller.Steps
{
    public class Due_AI_DecompressUpdatePackage : Due_AI_AWorkflowStep
    {
        private static readonly log4net.ILog _log = log4net.LogManager.GetLogger(typeof(Due_AI_DecompressUpdatePackage));

        public override string Name
        {
            get { return "Decompressione dell' aggiornamento"; }
        }

        public Due_AI_DecompressUpdatePackage(Due_AI_IContext context)
            : base(context)
        {
            // UpgradeHandler is the only dependency, so it is the only thing checked.
            if (context.UpgradeHandler == null)
                throw new ArgumentException("context.UpgradeHandler can not be null");
        }

        protected override void InternalExecute()
        {
            try
            {
                _log.Info("Decompressing update package...");
                // Whatever the handler does on failure only reaches the caller through the catch
                // below.
                _context.UpgradeHandler.Decompress();
                _log.Info(string.Format("The update package has been decompressed."));
            }
            catch (Exception ex)
            {
                ErrorDescriptor = new Due_ErrorDescriptor("Decompressione del pacchetto di aggiornamento fallita",
                                              "Si è verificato un errore durante la decompressione dell'aggiornamento.",
                                              null, ex, _log);
            }
        }
    }
}
