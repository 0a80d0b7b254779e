/*
 * Unpacks the SQL Server setup package through the context's upgrade handler, logging before and
 * after. A failure becomes an error descriptor on the step rather than an exception for the
 * caller.
 */
using System;
using Due.ApplicationInstaller;
using log4net;
using Due.Utils;

namespace Due.ApplicationInstaller.Steps
{
    public class Due_AI_DecompressSqlServerPackage : Due_AI_AWorkflowStep
    {
        static readonly ILog _log = LogManager.GetLogger(typeof(Due_AI_DecompressSqlServerPackage));

        public override string Name { get { return "Decompressione del pacchetto di installazione di SQL Server"; } }

        /// <summary>
        /// UpgradeHandler is required because execution calls it with no further null check.
        /// </summary>
        public Due_AI_DecompressSqlServerPackage(Due_AI_IContext context) : base(context)
        {
            if (context.UpgradeHandler == null)
            {
                throw new ArgumentException("context.UpgradeHandler can not be null");
            }
        }

        protected override void InternalExecute()
        {
            try
            {
                _log.Info("Decompressing SQL Server setup package...");

                // The completion log line below is written only when this call returns without
                // throwing.
                _context.UpgradeHandler.DecompressSqlServerSetup();

                _log.Info(string.Format( "The SQL Server setup package has been decompressed."));
            }
            catch (Exception ex)
            {
                // The exception is kept in the descriptor, not rethrown, so the step's caller sees
                // the failure only there.
                this.ErrorDescriptor = new Due_ErrorDescriptor(
                                                    "Decompressione del pacchetto di installazione di SQL Server",
                                                    "Si è verificato un errore durante la decompressione di SQL Server.",
                                                    null,
                                                    ex,
                                                    _log);
            }
        }
    }
}
