/*
 * Chains the discover, download and extract workflow, the script simulation workflow and the
 * install workflow over one shared context. It stops when no update was found or downloaded, when
 * simulation fails, or when the user declines. Installation is offered only when the context holds
 * no InstallationDate, and it then runs silently with backup and automatic process closing
 * enabled. A private helper packs simulation errors into an error report and sends it
 * asynchronously, logging any failure instead of rethrowing it.
 */
using System;
using System.Collections.Generic;
using System.Linq;


using Due.ApplicationInfo;
using Due.BootStrapper;
using Due.Errors;
using Due.Sys;

using log4net;
using Due.ApplicationInstaller.Utils;

namespace Due.ApplicationInstaller.Workflows
{
    public class Due_AI_DiscoverDownloadExtractSimulateAndInstallWorkflow : Due_AI_AWokflow
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(Due_AI_DiscoverDownloadExtractSimulateAndInstallWorkflow));

        public Due_AI_DiscoverDownloadExtractSimulateAndInstallWorkflow(Due_AI_IContext context)
            : base(context)
        {
        }

        public override void Execute()
        {
            _log.Info("Started");

            // False is passed, so the inner workflow's closing download-completed warning is not
            // requested by this caller.
            Due_AI_AWokflow discoverDownLoadExtWF = new Due_AI_DiscoverDownloadAndExtractWorkflow(this._context, false);
            discoverDownLoadExtWF.Execute();

            // Success is judged from the flags the inner workflow leaves in the context, not from
            // a result it returns. Any error has already been reported inside it.
            if ((!this._context.UpdateFound) || (!this._context.DownloadPerformed))
            {
                return;
            }

            Due_AI_ScriptSimulationWorkflow wfSimulation = new Due_AI_ScriptSimulationWorkflow(this._context);
            wfSimulation.Execute();

            if (!this._context.SimulationOutcome)
            {
                return;
            }

            // When an installation date is already set, this workflow does nothing more after a
            // successful simulation.
            if(this._context.InstallationDate == null)
            {
                bool userRequestedInstallation =
                    this.OnUserActionRequested(30010, "Installazione aggiornamento", "L'aggiornamento è stato scaricato ed è pronto all'installazione.\n\nSi desidera installarlo ora?");

                if (!userRequestedInstallation)
                {
                    _log.Info("User didn't want to install update.");
                    return;
                }

                // These flags are written to the shared context before the install workflow is
                // created, so that it runs silently, always backs up and closes processes
                // automatically.
                this._context.SilentInstallation = true;
                this._context.IsAlwaysBackup = true;
                this._context.IsCloseAllProcessAutomatic = true;

                _log.Info("Set SilentInstallation TRUE");
                _log.Info("Set IsAlwaysBackup TRUE");
                _log.Info("Set IsCloseAllProcessAutomatic TRUE");

                Due_AI_AWokflow updateInstallWF = new Due_AI_UpdateInstallWorkflow(this._context);
                updateInstallWF.Execute();
            }
        }

        /// <summary>
        /// Builds one error document per failing script, with file name, script content and
        /// description, and attaches them to a report that also carries the software info.
        /// </summary>
        private void NotifyScriptsSimulationErrors(List<Due_AI_SimulateDatabaseUpdateErrorDescriptor> scriptsInError)
        {
            try
            {
                List<Due_ErrorDocument> errDocs = new List<Due_ErrorDocument>();
                foreach(Due_AI_SimulateDatabaseUpdateErrorDescriptor desc in scriptsInError)
                {
                    errDocs.Add(new Due_ErrorDocument
                    {
                        Name = desc.ScriptFile.Name,
                        Content = desc.ScriptContent,
                        Description = desc.Description
                    });
                }

                Due_ErrorReport report = new Due_ErrorReport();
                report.Instance = this._context.DueInfoManager.GetSoftwareInfo();
                report.Documents = errDocs.ToArray();

                // The report is sent asynchronously; any exception raised while building or
                // sending it is caught and logged, so the caller is never interrupted.
                Due_ManagersPool.GetManager<Due_ErrorsManager>().ReportErrorAsync(report, null);
            }
            catch (Exception ex)
            {
                _log.Error("Can not notify scripts simulation error(s)", ex);
            }
        }
    }
}
