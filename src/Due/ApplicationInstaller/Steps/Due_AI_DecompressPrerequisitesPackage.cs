/*
 * Unpacks the prerequisites package through the context's upgrade handler, logging before and
 * after. A failure becomes an error descriptor on the step rather than an exception for the
 * caller.
 */
using System;
using Due.ApplicationInstaller;
using log4net;
using Due.Utils;

namespace Due.ApplicationInstaller.Steps
{
    public class Due_AI_DecompressPrerequisitesPackage : Due_AI_AWorkflowStep
    {
        static readonly ILog _log = LogManager.GetLogger(typeof(Due_AI_DecompressPrerequisitesPackage));

        public override string Name { get { return "Decompressione del pacchetto di installazione dei prerequisiti"; } }

        /// <summary>
        /// UpgradeHandler is required because execution calls it with no further null check.
        /// </summary>
        public Due_AI_DecompressPrerequisitesPackage(Due_AI_IContext context) : base(context)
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
                _log.Info("Decompressing prerequisites package...");

                // The "has been decompressed" log line is reached only when this call returns
                // without throwing.
                _context.UpgradeHandler.DecompressPrerequisites();

                _log.Info(string.Format("The prerequisites package has been decompressed."));
            }
            catch (Exception ex)
            {
                // The exception is stored, not rethrown, so callers must inspect ErrorDescriptor
                // to see the failure.
                this.ErrorDescriptor = new Due_ErrorDescriptor(
                                                    "Decompressione del pacchetto di installazione dei prerequisiti",
                                                    "Si è verificato un errore durante la decompressione dei prerequisiti.",
                                                     null,
                                                    ex,
                                                    _log);
            }
        }
    }
}
