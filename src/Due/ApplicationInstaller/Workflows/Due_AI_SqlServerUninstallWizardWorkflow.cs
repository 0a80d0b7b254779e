/*
 * Performs no uninstall itself: it only logs its start and warns the user that this SQL Server
 * version is unsupported and that SQL Server 2008R2 will be installed the next time the updater
 * starts.
 */
using Due.ApplicationInstaller.Steps;
using Due.Sys;
using Due.Utils;
using log4net;

namespace Due.ApplicationInstaller.Workflows
{
    public class Due_AI_SqlServerUninstallWizardWorkflow : Due_AI_AWokflow
    {
        private delegate void showRebootWarning();

        private static readonly ILog _log = LogManager.GetLogger(typeof(Due_AI_SqlServerUninstallWizardWorkflow));

        public Due_AI_SqlServerUninstallWizardWorkflow(Due_AI_IContext context)
            : base(context)
        {
        }

        public override void Execute()
        {
            _log.Info("Started");

            OnWarning(6574167, "Versione di SQL Server non supportata.", "Al successivo avvio di {0} verrà installato SQL Server 2008R2.".FormatWith(Program.UpdaterName));
        }
    }
}
