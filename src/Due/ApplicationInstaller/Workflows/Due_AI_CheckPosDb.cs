/*
 * Creates the POS database if it is missing, then runs the update scripts against it, and reports
 * each phase to the workflow host. The workflow stops at the first step whose Outcome is false.
 * Between the two steps, a connection string is built from the context's instance, database name
 * and credentials. It is stored on the shared context, and that is where the update step finds its
 * target. NotifyScriptError builds an error report from a failed script, the instance info and the
 * process log, then passes it to the errors manager. It catches any failure of its own and logs
 * it.
 */
using System;
using Due.ApplicationInstaller.Steps;
using log4net;
using Due.Data;
using Due.ApplicationInstaller.Utils;

namespace Due.ApplicationInstaller.Workflows
{
	public class Due_AI_CheckPosDb : Due_AI_AWokflow
	{
		private static readonly ILog _log = LogManager.GetLogger(typeof(Due_AI_CheckPosDb));

		public Due_AI_CheckPosDb(Due_AI_IContext context)
			: base(context) { }

		public override void Execute()
		{
			_log.Info("Started");

            OnInfo(0, "Verifica del database POS", "Verifica in corso...");
			//creo il database se non esiste
			Due_AI_CreateDbIfNotExists createOperation = new Due_AI_CreateDbIfNotExists(_context);
			// Success is read from Outcome. ErrorDescriptor is read with ?., so a missing
			// descriptor gives a null message and a null error rather than an exception.
			createOperation.Execute();
            if (!createOperation.Outcome)
            {
                string msgForUser = createOperation.ErrorDescriptor?.Message;
                Exception error = createOperation.ErrorDescriptor?.Error;
                OnError(40009, "Verifica del database POS", msgForUser, error);
                return;
            }
            OnInfo(40010, "Verifica del database POS", "Verifica completata.");
			//aggiorno il database
			_context.DatabaseToUpdateConnStr = Due_DbUtils.GetNewSqlConnectionString(_context.TargetInstanceName, _context.DbNameToCreate, _context.UserNameToCreateDb, _context.PasswordToCreateDb);

            OnInfo(0, "Aggiornamento del database POS", "Aggiornamento in corso...");
			// The update step relies on DatabaseToUpdateConnStr, which was set on the shared
			// context just above, so that assignment has to come before this step runs.
			Due_AI_UpdateSpecifiedDatabase updateOperation = new Due_AI_UpdateSpecifiedDatabase(_context);
			updateOperation.ScriptExecuting += (sender, e) =>
			{
				OnReportProgress("Aggiornamento in corso...", e.ScriptName, "Esecuzione in corso...");
			};
			updateOperation.ScriptExecuted += (sender, e) =>
			{
				OnReportProgress("Aggiornamento in corso...", e.ScriptName, "Esecuzione completata");
			};
			updateOperation.ScriptExecutionError += (sender, e) =>
			{
				OnReportProgress("Aggiornamento in corso...", e.ScriptName, "ERRORE");
			};
			// The start and completion calls bracket the update, so the three script handlers
			// above report inside one multi-step action. Completion is signalled even when the
			// update fails, because the Outcome check comes afterwards.
			OnNewMultiStepAction();
			updateOperation.Execute();
			OnMultiStepActionCompletion();
			if (!updateOperation.Outcome)
			{
				string msgForUser = updateOperation.ErrorDescriptor?.Message;
				Exception error = updateOperation.ErrorDescriptor?.Error;
				OnError(40009, "Aggiornamento del database POS", msgForUser, error);
				return;
			}
            OnInfo(0, "Aggiornamento del database POS", "Aggiornamento completato.");
		}

        /// <summary>
        /// Packs the failed script's file name, content and description as the report's only
        /// document, then submits the report with id 40000.
        /// </summary>
        private void NotifyScriptError(Due_AI_SimulateDatabaseUpdateErrorDescriptor scriptInError)
        {
            try
            {
                Errors.Due_ErrorDocument script = new Errors.Due_ErrorDocument
                {
                    Name = scriptInError.ScriptFile.Name,
                    Content = scriptInError.ScriptContent,
                    Description = scriptInError.Description
                };

                ApplicationInfo.Due_SoftwareInstanceInfo appInfo = null;
                // A failure to read instance info is caught so the report can still go out. The
                // fallback info uses the machine name, the exception text and this assembly's
                // version.
                try
                {
                    appInfo = _context.DueInfoManager.GetSoftwareInfo();
                }
                catch (Exception exc)
                {
                    _log.Error("Licence info not found", exc);
                    appInfo = new ApplicationInfo.Due_SoftwareInstanceInfo
                    {
                        ClientMachineName = Environment.MachineName,
                        Description = "Informazioni di licenza non disponibili - " + exc,
                        Name = "Application Installer",
                        Version = this.GetType().Assembly.GetName().Version
                    };
                }

                // Starts empty, so a failed log read leaves the report with no log instead of
                // aborting it.
                string processLog = string.Empty;
                try
                {
                    processLog = Due.Utils.Due_LogUtils.GetLogContent();
                }
                catch (Exception lexc)
                {
                    _log.Error(lexc);
                }

                var report = new Errors.Due_ErrorReport
                {
                    Description = scriptInError.Description,
                    ErrorMessage = "Si è verificato un errore durante l'aggiornamento del database.",
                    Id = 40000,
                    Log = processLog,
                    Instance = appInfo,
                    Documents = new[] { script },
                    ErrorStackTrace = new System.Diagnostics.StackTrace().ToString()
                };
                Sys.Due_ManagersPool.GetManager<Errors.Due_ErrorsManager>().ReportErrorAsync(report);
            }
            catch (Exception exc)
            {
                _log.Error("Can not notify script error", exc);
            }
        }
	}
}
