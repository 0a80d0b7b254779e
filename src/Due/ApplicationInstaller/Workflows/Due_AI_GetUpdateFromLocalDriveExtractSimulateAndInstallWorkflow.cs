/*
 * Same sequence as the local extract-and-install workflow, but with a script simulation between
 * extraction and the user prompt. Each stage stops the workflow on failure: the extract workflow's
 * Outcome, then the context's SimulationOutcome, then the user's answer. Only when all three pass
 * are the silent, backup and automatic-close flags cleared and the install workflow run on the
 * same context.
 */
using log4net;

namespace Due.ApplicationInstaller.Workflows
{
    public class Due_AI_GetUpdateFromLocalDriveExtractSimulateAndInstallWorkflow : Due_AI_AWokflow
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(Due_AI_GetUpdateFromLocalDriveExtractSimulateAndInstallWorkflow));

        private string _localUpdatePackagePath;

        public Due_AI_GetUpdateFromLocalDriveExtractSimulateAndInstallWorkflow(Due_AI_IContext context, string localUpdatePackagePath)
            : base(context)
        {
            this._localUpdatePackagePath = localUpdatePackagePath;
        }

        public override void Execute()
        {
            _log.Info("Started");

            Due_AI_GetUpdateFromLocalDriveAndExtractWorkflow wf = new Due_AI_GetUpdateFromLocalDriveAndExtractWorkflow(this._context, this._localUpdatePackagePath);
            
            wf.Execute();

            if (!wf.Outcome)
            {
                return;
            }

            // Simulation runs on the context left by the extract workflow, and its result is read
            // from SimulationOutcome rather than from the workflow object.
            Due_AI_ScriptSimulationWorkflow wfSimulation = new Due_AI_ScriptSimulationWorkflow(this._context);
            wfSimulation.Execute();

            if (!this._context.SimulationOutcome)
            {
                return;
            }
            
            // The user is asked only after a successful simulation; the version shown comes from
            // UpgradeHandler's manual package information.
            bool userRequestedInstallation =
                    this.OnUserActionRequested(30010, "Installazione aggiornamento", string.Format("L'aggiornamento (versione: {0}) è stato analizzato ed è pronto all'installazione.\n\nSi desidera installarlo ora?", this._context.UpgradeHandler.ManualUpdatePackageDestinationVersion));

            if (!userRequestedInstallation)
            {
                _log.Info("User didn't want to install update.");
                return;
            }

            // The flags are cleared before the install workflow is created, so installation is
            // interactive, with no forced backup and no automatic process closing.
            this._context.SilentInstallation = false;
            this._context.IsAlwaysBackup = false;
            this._context.IsCloseAllProcessAutomatic = false;

            _log.Info("Set SilentInstallation FALSE");
            _log.Info("Set IsAlwaysBackup FALSE");
            _log.Info("Set IsCloseAllProcessAutomatic FALSE");

            Due_AI_AWokflow updateInstallWF = new Due_AI_UpdateInstallWorkflow(this._context);
            updateInstallWF.Execute();            
        }
    }
}
