/*
 * Runs a dry run of the company database update against copies of the databases and records
 * whether it succeeded in _context.SimulationOutcome. It goes through three steps in a fixed
 * order: clone the databases, run the update scripts on the clones, then delete the clones.
 * Per-script events from the simulation step become progress lines. When the simulation fails, the
 * failing scripts are sent off as an error report. A failing step reports an error and clears the
 * outcome flag, but execution goes on to the next step, so the cleanup step runs in every case.
 */
using System;
using System.Collections.Generic;
using Due.ApplicationInstaller.Steps;
using Due.Utils;
using Due.ApplicationInstaller.Utils;
using Due.Errors;
using Due.Sys;
using log4net;

namespace Due.ApplicationInstaller.Workflows
{
    public class Due_AI_ScriptSimulationWorkflow : Due_AI_AWokflow
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(Due_AI_ScriptSimulationWorkflow));

        public Due_AI_ScriptSimulationWorkflow(Due_AI_IContext context)
            : base(context)
        {
        }

        public override void Execute()
        {

            _log.Info("Started");

            // The flag starts true and only the clone and simulation failures below set it to
            // false. A caller reading it after Execute therefore sees false if either of those
            // steps failed. A cleanup failure leaves it unchanged.
            _context.SimulationOutcome = true;

            OnInfo(30004, "Simulazione aggiornamento database", "Preparazione alla simulazione in corso...");

            var initializeStep = new Due_AI_CloneCompanyDatabases(_context);
            initializeStep.Execute();

            if (!initializeStep.Outcome)
            {
                var msg = initializeStep.ErrorDescriptor == null ? null : initializeStep.ErrorDescriptor.Message;
                OnError(30005, "Simulazione aggiornamento database", "{0}\nImpossibile continuare.".FormatWith(msg), null);
                _context.SimulationOutcome = false;
            }

            OnInfo(30006, "Simulazione aggiornamento database", "Preparazione alla simulazione completata");


            OnInfo(30007, "Simulazione aggiornamento database", "Simulazione in corso...");

            var simulationStep = new Due_AI_SimulateCompanyDatabasesUpdate(_context);
            // Each handler forwards one script event as a progress line under the same title. The
            // line pairs the script name with its state: running, completed, or "* ERRORE *".
            simulationStep.ScriptExecuting += (sender, e) => { OnReportProgress("Simulazione in corso...", e.ScriptName, "Esecuzione in corso..."); };
            simulationStep.ScriptExecuted += (sender, e) => { OnReportProgress("Simulazione in corso...", e.ScriptName, "Esecuzione completata"); };
            simulationStep.ScriptExecutionError += (sender, e) => OnReportProgress("Simulazione in corso...", e.ScriptName, "* ERRORE *");
            // Execute is bracketed by the multi-step start and completion notifications, so the
            // per-script progress lines raised during Execute fall inside one multi-step action.
            OnNewMultiStepAction();
            simulationStep.Execute();
            OnMultiStepActionCompletion();

            if (!simulationStep.Outcome)
            {
                var msg = simulationStep.ErrorDescriptor == null ? null : simulationStep.ErrorDescriptor.Message;
                var ex = simulationStep.ErrorDescriptor == null ? null : simulationStep.ErrorDescriptor.Error;
                OnError(30008, "Simulazione aggiornamento database", "{0}\nImpossibile continuare.".FormatWith(msg), ex);
                OnError(30009, "Simulazione aggiornamento database", "Non sarà installato l'aggiornamento a causa di errori durante la simulazione.", null);

                // The per-script failures are read from the error context under the
                // "ScriptsInError" key, and the cast requires that entry to be a List of
                // Due_AI_SimulateDatabaseUpdateErrorDescriptor.
                var scriptsInError = (List<Due_AI_SimulateDatabaseUpdateErrorDescriptor>)simulationStep.ErrorDescriptor.Context["ScriptsInError"];

                NotifyScriptsSimulationErrors(scriptsInError);

                _context.SimulationOutcome = false;

            }

            OnInfo(30009, "Simulazione aggiornamento database", "Simulazione completata.");


            OnInfo(30007, "Simulazione aggiornamento database", "Rimozione dei file temporanei in corso...");

            // This step is reached whether or not cloning and simulation succeeded, so the clones
            // are deleted either way. Its failure is only reported.
            var cleanupStep = new Due_AI_DeleteClonedDatabases(_context);
            cleanupStep.Execute();

            if (!cleanupStep.Outcome)
            {
                var msg = cleanupStep.ErrorDescriptor == null ? null : cleanupStep.ErrorDescriptor.Message;
                var ex = cleanupStep.ErrorDescriptor == null ? null : cleanupStep.ErrorDescriptor.Error;
                OnError(30008, "Rimozione dei file temporanei", "{0}".FormatWith(msg), ex);
            }

            OnInfo(30009, "Simulazione aggiornamento database", "Rimozione dei file temporanei completata.");

        }

        /// <summary>
        /// Turns each failing script into an error document holding its file name, content and
        /// description. It attaches the software info from the context and passes the report to the
        /// errors manager's ReportErrorAsync. Any exception raised while building or sending the
        /// report is logged and swallowed, so a failed notification cannot end Execute.
        /// </summary>
        private void NotifyScriptsSimulationErrors(List<Due_AI_SimulateDatabaseUpdateErrorDescriptor> scriptsInError)
        {
            try
            {
                var documents = new List<Due_ErrorDocument>();

                foreach (var err in scriptsInError)
                    documents.Add(new Due_ErrorDocument()
                    {
                        Name = err.ScriptFile.Name,
                        Content = err.ScriptContent,
                        Description = err.Description
                    });

                var report = new Due_ErrorReport();
                report.Instance = _context.DueInfoManager.GetSoftwareInfo();
                report.Documents = documents.ToArray();

                Due_ManagersPool.GetManager<Due_ErrorsManager>().ReportErrorAsync(report, null);

            }
            catch (Exception ex)
            {
                _log.Error("Can not notify scripts simulation error(s)", ex);
            }

        }

    }
}
