/*
 * Brings one database up to date by running the SQL scripts for the current software version that
 * are not yet recorded as executed. After checking and opening the connection through the context,
 * it first clears the tabEsitiScriptsAggiornamentiDatabase table when the context asks for all
 * scripts. It then filters the version's scripts against the executed names and runs the rest in
 * order through SqlScriptManager. Around each script it raises the ScriptExecuting and
 * ScriptExecuted callbacks, records start and end through the context when incremental update is
 * available, and reports percentage progress. The first failing script records an ErrorDescriptor
 * with a nested "ScriptInError" descriptor, raises ScriptExecutionError and stops the run.
 */
using Due.ApplicationInstaller.Utils;
using Due.Events;
using Due.Utils;
using log4net;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;

namespace Due.ApplicationInstaller.Steps
{
    public class Due_AI_UpdateSpecifiedDatabase : Due_AI_AWorkflowStep
    {
        private static readonly log4net.ILog _log = log4net.LogManager.GetLogger(typeof(Due_AI_UpdateSpecifiedDatabase));

        /// <summary>
        /// Public delegate fields, not events, so any holder can assign or replace them; the On
        /// methods below null-check and invoke them.
        /// </summary>
        public EventHandler<ScriptExecutingEventArgs> ScriptExecuting;
        public EventHandler<ScriptExecutedEventArgs> ScriptExecuted;
        public EventHandler<ScriptExecutionErrorEventArgs> ScriptExecutionError;

        public override string Name
        {
            get { return "Aggiornamento del database"; }
        }

        public Due_AI_UpdateSpecifiedDatabase(Due_AI_IContext context)
            : base(context)
        {
            if (context.SqlScriptManager == null)
                throw new ArgumentException("context.SqlScriptManager can not be null");

            // Progress is reported once per completed script.
            NeedProgressBar = true;
        }

        protected override void InternalExecute()
        {
            // Declared outside the try but assigned only inside the all-scripts branch.
            string allScriptsCmdText;

            try
            {
                _log.Info("Updating database...");

                _log.Debug(string.Format("Checking connection to: '{0}'", _context.DatabaseToUpdateName));
                if (!_context.CanConnectTo(_context.DatabaseToUpdateConnStr))
                {
                    ErrorDescriptor = new Due_ErrorDescriptor("Aggiornamento del database fallito",
                                                              "Impossibile connettersi al database",
                                                              null, null, _log);
                    return;
                }

                _log.Debug(string.Format("Connecting to: '{0}'", _context.DatabaseToUpdateName));
                _context.ConnectTo(_context.DatabaseToUpdateConnStr);

                // The reset runs before GetScriptAlreadyExecuted, so the executed list is read
                // after the table has been emptied.
                if (_context.ShouldExecuteAllScriptsForUpdate())
                {
                    _log.Info("Resetting incremental database update state (AGGIORNO TUTTI GLI SCRIPT).");
                    // Checks that the table exists first, so the DELETE does not fail on a
                    // database that lacks it.
                    allScriptsCmdText =
                        "IF EXISTS (SELECT 1 FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_NAME = 'tabEsitiScriptsAggiornamentiDatabase') BEGIN" +
                        Environment.NewLine +
                        "    DELETE FROM tabEsitiScriptsAggiornamentiDatabase" + Environment.NewLine +
                        "END";

                    _context.SqlScriptManager.Execute(cmdText: allScriptsCmdText);
                }

                var dbScriptsInfo = _context.GetDbScriptsForCurrentSoftwareVersion();
                var scriptsAlreadyExecuted = _context.GetScriptAlreadyExecuted();
                _log.Debug(String.Format("There are {0} scripts already executed", scriptsAlreadyExecuted.Count));

                var scriptsToExecute = new List<FileInfo>();

                foreach (var dbScriptInfo in dbScriptsInfo)
                {
                    // Scripts are matched by file name only (Name, not FullName), so a recorded
                    // name skips every script with that name.
                    if (scriptsAlreadyExecuted.Contains(dbScriptInfo.Name))
                    {
                        continue;
                    }
                    scriptsToExecute.Add(dbScriptInfo);
                }

                // Divisor for progress; e.g. with 8 scripts the third gives 3*100/8 = 37 by
                // integer division and the last gives 100. With 0 scripts the loop never runs, so
                // there is no division.
                var baseScriptsCount = scriptsToExecute.Count;
                // Event arguments carry the InitialCatalog of the connection string, while the log
                // lines use DatabaseToUpdateName.
                var dbName = new SqlConnectionStringBuilder(_context.DatabaseToUpdateConnStr).InitialCatalog;
                _log.Debug(string.Format("There are {0} base scripts to execute", baseScriptsCount));

                int currentScriptIndex = 0;

                foreach (FileInfo scriptInfo in scriptsToExecute)
                {
                    try
                    {
                        // CanUseIncrementalUpdate is asked again before start, after end and on
                        // error, rather than once for the whole run.
                        if (_context.CanUseIncrementalUpdate())
                            _context.StartDatabaseUpdateScriptExecution(scriptInfo);
                        OnScriptExecuting(new ScriptExecutingEventArgs(dbName, scriptInfo.Name));
                        _log.InfoFormat("Script in esecuzione: '{0}' - Percorso: '{1}'", scriptInfo.Name, scriptInfo.DirectoryName);
                        _context.SqlScriptManager.Execute(scriptInfo);
                        _log.InfoFormat("Script eseguito: '{0}' - Percorso: '{1}'", scriptInfo.Name, scriptInfo.DirectoryName);
                        
                        if (_context.CanUseIncrementalUpdate())
                            _context.EndDatabaseUpdateScriptExecution(scriptInfo);
                            
                        // Incremented only after a script and its end record succeed, so progress
                        // counts completed scripts.
                        currentScriptIndex++;
                        OnScriptExecuted(new ScriptExecutedEventArgs(dbName, scriptInfo.Name));
                        // The integer percentage is converted with ToDecimal for the event
                        // arguments.
                        OnProgressChanged(new Due_AI_ProgressChangedEventArgs(this, (currentScriptIndex * 100 / baseScriptsCount).ToDecimal()));
                    }
                    catch (Exception ex)
                    {
                        _log.Error("****************************************************************************************************************");
                        if (_context.CanUseIncrementalUpdate())
                            _context.ReportUpdateScriptExecutionError(scriptInfo, ex.Message);
                        // This descriptor is given null as its logger, while the outer catch
                        // passes _log.
                        ErrorDescriptor = new Due_ErrorDescriptor("Aggiornamento del database fallito",
                                                              "Si è verificato un errore durante l'aggiornamento del database",
                                                              null, ex, null);

                        // The nested descriptor names the script by Name in the short text and by
                        // FullName in the detailed one; both include the full connection string,
                        // and the FileInfo itself is attached.
                        ErrorDescriptor.Context["ScriptInError"] = new Due_AI_SimulateDatabaseUpdateErrorDescriptor(
                            "Esecuzione dello script fallita",
                                string.Format("Si è verificato un problema durante l'esecuzione dello script {0} nel database {1}",
                                    scriptInfo.Name,
                                    _context.DatabaseToUpdateConnStr),
                                string.Format("Si è verificato un problema durante l'esecuzione dello script {0} nel database {1}",
                                    scriptInfo.FullName,
                                    _context.DatabaseToUpdateConnStr),
                                ex, null,
                                scriptInfo);

                        // Raised after ErrorDescriptor is complete, so a handler that throws
                        // cannot leave it half built.
                        OnScriptExecutionError(new ScriptExecutionErrorEventArgs(dbName, scriptInfo.Name, ex));
                        _log.Error("****************************************************************************************************************");

                        // se non esco qui, al prossimo giro perdo il valore dell'ErrorDescriptor
                        return;
                    }
                }

                _log.Info(String.Format("scripts have been executed."));
            }
            catch (Exception ex)
            {
                // Covers failures outside the script loop: connecting, the reset, and reading the
                // script lists.
                ErrorDescriptor = new Due_ErrorDescriptor("Aggiornamento del database fallito",
                                              "Si è verificato un errore durante l'aggiornamento del database",
                                              null, ex, _log);
            }
        }

        #region On events

        /// <summary>
        /// Each On method catches handler exceptions and only logs them, so a failing subscriber
        /// neither aborts the script run nor marks the step failed.
        /// </summary>
        protected virtual void OnScriptExecuting(ScriptExecutingEventArgs e)
        {
            try
            {
                if (this.ScriptExecuting != null)
                {
                    this.ScriptExecuting(this, e);
                }
            }
            catch (Exception ex)
            {
                _log.Error("An error occured during invocation of event ScriptExecuting", ex);
            }
        }

        protected virtual void OnScriptExecuted(ScriptExecutedEventArgs e)
        {
            try
            {
                if (this.ScriptExecuted != null)
                {
                    this.ScriptExecuted(this, e);
                }
            }
            catch (Exception ex)
            {
                _log.Error("An error occured during invocation of event ScriptExecuted", ex);
            }
        }

        protected virtual void OnScriptExecutionError(ScriptExecutionErrorEventArgs e)
        {
            try
            {
                if (this.ScriptExecutionError != null)
                {
                    this.ScriptExecutionError(this, e);
                }
            }
            catch (Exception ex)
            {
                _log.Error("An error occured during invocation of event ScriptExecutionError", ex);
            }
        }

        #endregion
    }

    /// <summary>
    /// Properties have private setters and are fixed at construction; the parameterless constructor
    /// leaves both null.
    /// </summary>
    public class ScriptExecutingEventArgs : EventArgs
    {
        public string DatabaseName { get; private set; }
        public string ScriptName { get; private set; }

        public ScriptExecutingEventArgs()
        {
        }

        public ScriptExecutingEventArgs(string databaseName, string scriptName)
        {
            this.DatabaseName = databaseName;
            this.ScriptName = scriptName;
        }
    }

    public class ScriptExecutedEventArgs : EventArgs
    {
        public string DatabaseName { get; private set; }
        public string ScriptName { get; private set; }

        public ScriptExecutedEventArgs()
        {
        }

        public ScriptExecutedEventArgs(string databaseName, string scriptName)
        {
            this.DatabaseName = databaseName;
            this.ScriptName = scriptName;
        }
    }

    /// <summary>
    /// Also carries the exception that stopped the script run; the parameterless constructor leaves
    /// all three properties null.
    /// </summary>
    public class ScriptExecutionErrorEventArgs : EventArgs
    {
        public string DatabaseName { get; private set; }
        public string ScriptName { get; private set; }
        public Exception Exception { get; private set; }

        public ScriptExecutionErrorEventArgs()
        {
        }

        public ScriptExecutionErrorEventArgs(string databaseName, string scriptName, Exception exception)
        {
            this.DatabaseName = databaseName;
            this.ScriptName = scriptName;
            this.Exception = exception;
        }
    }
}
