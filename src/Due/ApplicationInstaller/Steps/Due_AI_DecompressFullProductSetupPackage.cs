/*
 * Workflow step that asks the context's upgrade handler to unpack the full product setup package,
 * logging before and after; any exception becomes an ErrorDescriptor naming the software. It does
 * not locate the package itself: which file is unpacked and where is decided by the handler.
 */
using System;
using Due.Utils;
using log4net;

namespace Due.ApplicationInstaller.Steps
{
    public class Due_AI_DecompressFullProductSetupPackage : Due_AI_AWorkflowStep
    {
        static readonly ILog _log = LogManager.GetLogger(typeof(Due_AI_DecompressFullProductSetupPackage));

        private string nameOfSoftwareToInstall;

        public override string Name { get { return string.Format("Decompressione del pacchetto di installazione di {0}", nameOfSoftwareToInstall); } }

        public Due_AI_DecompressFullProductSetupPackage(Due_AI_IContext context, string nameOfSoftwareToInstall) : base(context)
        {
            // Rejecting a null handler here keeps InternalExecute from failing with a null
            // reference at run time.
            if (context.UpgradeHandler == null)
            {
                throw new ArgumentException("context.UpgradeHandler can not be null");
            }
            this.nameOfSoftwareToInstall = nameOfSoftwareToInstall;
        }

        protected override void InternalExecute()
        {
            try
            {
                _log.InfoFormat("Decompressing {0} full setup package...", nameOfSoftwareToInstall);

                // Unlike the download steps, this one sets no NeedProgressBar and forwards no
                // progress while the handler works.
                _context.UpgradeHandler.DecompressProductFullSetup();

                _log.InfoFormat("The {0} full setup package has been decompressed.", nameOfSoftwareToInstall);
            }
            catch (Exception ex)
            {
                this.ErrorDescriptor = new Due_ErrorDescriptor(
                                                    Name,
                                                    string.Format("Si è verificato un errore durante la decompressione del pacchetto di installazione di {0}.", nameOfSoftwareToInstall),
                                                     null,
                                                    ex,
                                                    _log);
            }
        }
    }
}
