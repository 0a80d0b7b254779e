/*
 * Optionally backs up a database, then runs its update scripts and reports progress to the
 * workflow host. The backup runs without asking when IsAlwaysBackup is set. Otherwise the user is
 * asked, and the backup runs only on a yes. A failed backup ends the workflow before any update is
 * attempted. During the update, each script event is forwarded as a progress line. If the update
 * fails, two errors are raised, and the script in error is taken from the error descriptor's
 * context and sent as an error report.
 */
using System;
using Due.ApplicationInstaller.Steps;
using log4net;
using Due.Data;
using Due.ApplicationInstaller.Utils;

namespace Due.ApplicationInstaller.Workflows
{
	public class Due_AI_DatabaseUpdateWorkflow : Due_AI_AWokflow
	{
		private static readonly ILog _log = LogManager.GetLogger(typeof(Due_AI_DatabaseUpdateWorkflow));

		public Due_AI_DatabaseUpdateWorkflow(Due_AI_IContext context)
			: base(context) { }

		public override void Execute()
		{
			_log.Info("Started");

			//backup del database
			if (_context.IsAlwaysBackup)
			{
				// Codes 40008 and 40010 mark the start and end of the backup. 40009 marks a
				// failure, after which Execute returns without updating.
				OnInfo(40008, "Aggiornamento del database", "Backup in corso...");
				var backupDbOperation = new Due_AI_BackupSpecifiedDatabase(_context);
				backupDbOperation.Execute();
				if (!backupDbOperation.Outcome)
				{
					string msgForUser = backupDbOperation.ErrorDescriptor?.Message;
					Exception error = backupDbOperation.ErrorDescriptor?.Error;
					OnError(40009, "Aggiornamento del database", msgForUser, error);
					return;
				}
				OnInfo(40010, "Aggiornamento del database", "Backup completato.");
			}
			else if (OnUserActionRequested(40007, "Aggiornamento del database", "Si desidera effettuare il backup del database prima di procedere all'aggiornamento?"))
			{
				// Reached only when IsAlwaysBackup is false and the user agreed. A refusal goes
				// straight to the update with no backup.
				OnInfo(40008, "Aggiornamento del database", "Backup in corso...");
				var backupDbOperation = new Due_AI_BackupSpecifiedDatabase(_context);
				backupDbOperation.Execute();
				if (!backupDbOperation.Outcome)
				{
					string msgForUser = backupDbOperation.ErrorDescriptor?.Message;
					Exception error = backupDbOperation.ErrorDescriptor?.Error;
					OnError(40009, "Aggiornamento del database", msgForUser, error);
					return;
				}
				OnInfo(40010, "Aggiornamento del database", "Backup completato.");
			}


			OnInfo(40011, "Aggiornamento del database", "Aggiornamento in corso...");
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
			// This brackets the update so the script progress lines belong to one multi-step
			// action. Completion is signalled before the Outcome is checked, so it happens whether
			// or not the update succeeded.
			OnNewMultiStepAction();
			updateOperation.Execute();
			OnMultiStepActionCompletion();
			if (!updateOperation.Outcome)
			{
				string msgForUser = updateOperation.ErrorDescriptor?.Message;
				Exception error = updateOperation.ErrorDescriptor?.Error;
				// Two errors are raised on failure. 40012 carries the step's own message and
				// exception, and 40013 is a fixed summary with no exception.
				OnError(40012, "Aggiornamento del database", msgForUser, error);
				OnError(40013, "Aggiornamento del database", "L'aggiornamento del database è fallito.", null);

                // Unlike the ?. reads above, this dereferences ErrorDescriptor and indexes its
                // Context directly. It therefore requires a failed update to supply a descriptor
                // whose Context holds a "ScriptInError" entry of this type; otherwise the lookup
                // or the cast throws out of Execute.
                var scriptInError = (Due_AI_SimulateDatabaseUpdateErrorDescriptor)updateOperation.ErrorDescriptor.Context["ScriptInError"];
                NotifyScriptError(scriptInError);
				return;
			}
            OnInfo(40014, "Aggiornamento del database", "Aggiornamento completato.");
		}

        /// <summary>
        /// Builds one error document from the failed script, adds instance info and the process
        /// log, and submits the report with id 40000 through the errors manager taken from the
        /// managers pool.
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
                try
                {
                    // If instance info cannot be read, a fallback is built from the machine name,
                    // the exception text and this assembly's version, so the report is still
                    // complete enough to send.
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

                // Stays empty if reading the log throws, so the report is still sent.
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
                // Any failure while building or submitting the report is only logged, so reporting
                // never turns a failed update into an exception thrown from Execute.
                _log.Error("Can not notify script error", exc);
            }
        }
	}
}
