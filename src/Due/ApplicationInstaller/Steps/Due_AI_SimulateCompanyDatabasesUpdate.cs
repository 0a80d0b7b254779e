#region Using Directives

using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using Due.BootStrapper;
using Due.Data;
using Due.Events;
using Due.Utils;

#endregion

namespace Due.ApplicationInstaller.Steps
{
    /// <summary>
    /// Classe che rappresenta uno step del wizard di installazione, che ha come finalità l'esecuzione di uno o più update sui database aziendali
    /// </summary>
    public class Due_AI_SimulateCompanyDatabasesUpdate : Due_AI_AWorkflowStep
    {
        private static readonly log4net.ILog _log = log4net.LogManager.GetLogger(typeof (Due_AI_SimulateCompanyDatabasesUpdate));

        /// <summary>
        /// evento lanciato prima che sia eseguito uno specifico script
        /// </summary>
        public EventHandler<ScriptExecutingEventArgs> ScriptExecuting;

        /// <summary>
        /// evento lanciato dopo che sia stato eseguito uno specifico script
        /// </summary>
        public EventHandler<ScriptExecutedEventArgs> ScriptExecuted;

        /// <summary>
        /// evento lanciato in caso di errore durante l'esecuzione di uno specifico script
        /// </summary>
        public EventHandler<ScriptExecutionErrorEventArgs> ScriptExecutionError;

        /// <summary>
        /// Nome dello step
        /// </summary>
        public override String Name
        {
            get { return "Simulazione dell' aggiornamento dei database"; }
        }


        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="context">Il contesto di installazione</param>
        public Due_AI_SimulateCompanyDatabasesUpdate(Due_AI_IContext context) : base(context)
        {
            if (context.UpgradeHandler == null) throw new ArgumentException("context.UpgradeHandler can not be null");
            if (context.SqlScriptManager == null) throw new ArgumentException("context.SqlScriptManager can not be null");

            // A progress bar is requested because the step reports percentages through
            // OnProgressChanged.
            NeedProgressBar = true;
        }

        /// <summary>
        /// Esegui lo step
        /// </summary>
        protected override void InternalExecute()
        {
            // With no cloned databases the body is skipped entirely: no error is set and Outcome
            // is not assigned here.
            try
            {
                //se ci sono database clonati proseguo
                if ((_context.ClonedDatabases != null) && (_context.ClonedDatabases.Count > 0))
                {
                    _log.Info("Simulating database update...");

                    //se non ho tutte le info per collegarmi al database
                    if (!_context.IsCompanyDbServerConfigured())
                    {
                        ErrorDescriptor = new Due_ErrorDescriptor("Simulazione dell'aggiornamento dei database fallita",
                                                                   "I parametri per la connessione al server non sono configurati.",
                                                                   log: _log);
                        return;
                    }

                    if (!_context.CanConnectToCompanyDbServer())
                    {
                        ErrorDescriptor = new Due_ErrorDescriptor("Simulazione dell'aggiornamento dei database fallita",
                                                                   "Impossibile collegarsi al database.",
                                                                   log: _log);
                        return;
                    }
                    _context.ConnectToCompanyDbServer();

                    _log.Info("Simulating databases update...");
                    //prendo gli script da eseguire
                    FileInfo[] fileInfos = _context.GetDbScriptsForActualUpdateVersion(Due_UpgradeHandler.DbType.Company);

                    //costruisco una lista che associa a ciascun db clonato le informazioni sugli script da eseguire
                    List<KeyValuePair<String, List<FileInfo>>> clonedDbList = new List<KeyValuePair<String, List<FileInfo>>>();
                    Int32 scriptCount = 0;
                    // This first pass only works out the pending scripts for each clone and the
                    // total count. The percentage can then be computed over all databases before
                    // any script runs.
                    foreach (String clonedDb in _context.ClonedDatabases)
                    {
                        //mi collego al db
                        _context.ConnectToCompanyDbServer(clonedDb);

                        //se devo forzare l'esecuzione di tutti gli script azzero la tabella che dice quali script sono stati eseguiti (questa cosa ha senso
                        //solo su ambiente di simulazione, perchè nella simulazione non abbiamo fatto un backup del database ma lo abbiamo clonato e
                        //quindi la tabella è a null sempre nei cloni

                        if (_context.ShouldExecuteAllScriptsForSimulation())
                        {
                            _log.Info("Resetting incremental database update state.");
                            // The table is emptied only if it exists, so a clone without it does
                            // not fail. This must run after connecting to this clone and before
                            // reading the executed scripts, so that every script counts as
                            // pending.
                            String clearScript =
                                "IF EXISTS (SELECT 1 FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_NAME = 'tabEsitiScriptsAggiornamentiDatabase') BEGIN" + Environment.NewLine +
                                "    DELETE FROM tabEsitiScriptsAggiornamentiDatabase" + Environment.NewLine +
                                "END";
                            _context.SqlScriptManager.Execute(clearScript);

                        }

                        // This list depends on the currently connected clone, so it is read inside
                        // the loop after the connect and the optional reset.
                        List<String> executedScripts = _context.GetScriptAlreadyExecuted();
                        //prendo la lista degli script da eseguire
                        List<FileInfo> scriptToExecute = new List<FileInfo>();
                        foreach (FileInfo fileInfo in fileInfos)
                        {
                            // Scripts are matched by file name only, using case-sensitive ordinal
                            // comparison. Same-named files in different folders count as one.
                            if (!executedScripts.Contains(fileInfo.Name))
                                scriptToExecute.Add(fileInfo);
                        }

                        // Clones are kept in ClonedDatabases order, so the second pass runs them
                        // in that order.
                        clonedDbList.Add(new KeyValuePair<String, List<FileInfo>>(clonedDb, scriptToExecute));
                        scriptCount += scriptToExecute.Count;
                    }

                    Boolean allScriptExecuted = true;
                    List<Utils.Due_AI_SimulateDatabaseUpdateErrorDescriptor> scriptsInError = new List<Utils.Due_AI_SimulateDatabaseUpdateErrorDescriptor>();
                    _log.Info(string.Format("Found {0} scripts to execute over {1} databases", scriptCount, clonedDbList.Count));
                    
                    //per ciascun database clonato devono essere eseguiti specifici script di aggiornamento 
                    Int32 scriptExecuted = 0;
                    foreach (KeyValuePair<String, List<FileInfo>> clonedDb in clonedDbList)
                    {
                        _log.Info(string.Format("Simulating update on database {0}...", clonedDb.Key));

                        //mi collego 
                        _context.ConnectToCompanyDbServer(clonedDb.Key);
                        // The connection is switched to this clone before any of its scripts run.
                        foreach (FileInfo scriptToExecute in clonedDb.Value)
                        {
                            // Each script has its own try, so a failure is recorded and the
                            // remaining scripts and databases still run.
                            try
                            {
                                //lancio l'evento sullo script in esecuzione
                                OnScriptExecuting(new ScriptExecutingEventArgs(clonedDb.Key, scriptToExecute.Name));

                                _log.InfoFormat("Script in esecuzione: '{0}' - Percorso: '{1}'", scriptToExecute.Name,
                                                scriptToExecute.DirectoryName);
                                //eseguo lo script di aggiornamento dei database
                                _context.SqlScriptManager.Execute(scriptToExecute);
                                // Only successful scripts advance the counter, so progress never
                                // reaches 100 when any script fails. The division is integer
                                // before the cast: with 3 scripts the values are 33, 66, 100.
                                // scriptCount is never zero here, because this loop runs only when
                                // some clone has scripts.
                                _log.InfoFormat("Script eseguito: '{0}' - Percorso: '{1}'", scriptToExecute.Name,
                                                scriptToExecute.DirectoryName);
                                
                                //incremento il contatore
                                scriptExecuted++;

                                //lancio l'evento sullo script eseguito
                                OnScriptExecuted(new ScriptExecutedEventArgs(clonedDb.Key, scriptToExecute.Name));

                                //notifico l'avanzamento (arrotondo l'avanzamento per evitare irrangiungibilità di 100
                                OnProgressChanged(new Due_AI_ProgressChangedEventArgs(this, Math.Round((Decimal)((scriptExecuted * 100) / scriptCount))));
                            }
                            catch (Exception err)
                            {
                                _log.Error("****************************************************************************************************************");
                                String title = "Esecuzione dello script fallita";
                                String description = String.Format("Si è verificato un problema durante l'esecuzione dello script {0} nel database {1}", scriptToExecute.FullName, clonedDb.Key);
                                // Only the inner exception's message is included, and nothing is
                                // added when there is no inner exception. The outer exception is
                                // passed separately.
                                String errors =
                                    String.Format(
                                        "Si è verificato un problema durante l'esecuzione dello script {0} nel database {1} - {2}",
                                        scriptToExecute.FullName, clonedDb.Key, (err.InnerException == null ? String.Empty : err.InnerException.Message));

                                // The failing FileInfo is stored so callers can identify the
                                // script.
                                Utils.Due_AI_SimulateDatabaseUpdateErrorDescriptor error = new Utils.Due_AI_SimulateDatabaseUpdateErrorDescriptor(title,description, errors, err, null, scriptToExecute);                                
                                scriptsInError.Add(error);

                                allScriptExecuted = false;
                                //lancio l'evento sullo script in errore
                                OnScriptExecutionError(new ScriptExecutionErrorEventArgs(clonedDb.Key, scriptToExecute.Name, err));
                                
                                _log.Error("****************************************************************************************************************");
                            }
                        }
                        _log.Info(string.Format("Update on database {0} has been performed", clonedDb.Key));
                    }

                    //setto un eventuale errore se ho uno o più script con errori
                    if (scriptsInError.Count > 0)
                    {
                        ErrorDescriptor = new Due_ErrorDescriptor("Simulazione dell'aggiornamento dei database fallita",
                                                                    "Si è verificato un problema durante la simulazione dell'aggiornamento dei database.",
                                                                    log: _log);
                        // Failures are not thrown. Callers read the collected descriptors under
                        // the "ScriptsInError" key.
                        ErrorDescriptor.Context["ScriptsInError"] = scriptsInError;
                    }
                    
                    _log.Info("Databases update has been simulated");
                    // Outcome is false whenever any script failed, which is also when
                    // ErrorDescriptor is set. If the outer catch runs, Outcome is not assigned.
                    Outcome = allScriptExecuted;
                }
            }
            catch (Exception err)
            {
                // A failure outside the per-script try, such as connecting, listing scripts or
                // clearing the table, ends the whole simulation.
                ErrorDescriptor = new Due_ErrorDescriptor("Simulazione dell'aggiornamento dei database fallita",
                                                           "Si è verificato un problema durante la simulazione dell'aggiornamento dei database.",
                                                           exc: err, log: _log);
            }
        }

        /// <summary>
        /// Esegue notifica helper sull'evento ScriptExecution, ovvero invocato prima dell'esecuzione dello script
        /// Se viene sottoscritto l'evento lo si invoca
        /// </summary>
        /// <param name="e">ScriptExecutionEventArgs</param>
        protected virtual void OnScriptExecuting(ScriptExecutingEventArgs e)
        {
            // Handler exceptions are logged and swallowed. Otherwise a faulty subscriber would be
            // caught by the caller and counted as a failure of the script.
            try
            {
                // These are public delegate fields, not events, so any caller can replace or
                // invoke them.
                if (ScriptExecuting != null)
                    ScriptExecuting(this, e);
            }
            catch (Exception err)
            {
                _log.Error("An error occured during invocation of event ScriptExecuting", err);
            }
        }

        /// <summary>
        /// Esegue notifica helper sull'evento ScriptExecuted, ovvero invocato dopo dell'esecuzione dello script
        /// Se viene sottoscritto l'evento lo si invoca
        /// </summary>
        /// <param name="e">ScriptExecutedEventArgs</param>
        protected virtual void OnScriptExecuted(ScriptExecutedEventArgs e)
        {
            try
            {
                if (ScriptExecuted != null)
                    ScriptExecuted(this, e);
            }
            catch (Exception err)
            {
                _log.Error("An error occured during invocation of event ScriptExecuted", err);
            }
        }

        /// <summary>
        /// Esegue notifica helper sull'evento ScriptExecutionError, ovvero invocato in caso di errore nell'esecuzione dello script
        /// Se viene sottoscritto l'evento lo si invoca
        /// </summary>
        /// <param name="e">ScriptExecutionErrorEventArgs</param>
        protected virtual void OnScriptExecutionError(ScriptExecutionErrorEventArgs e)
        {
            try
            {
                if (ScriptExecutionError != null)
                    ScriptExecutionError(this, e);
            }
            catch (Exception err)
            {
                _log.Error("An error occured during invocation of event ScriptExecutionError", err);
            }
        }
    }
}
