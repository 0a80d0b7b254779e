/*
 * Database update step that runs the SQL commands held in the context, one at a time and in the
 * order given, against the database named by the context's connection string. Before each command
 * it tells the upgrade server that the command is starting, and after a success that it is done.
 * Around each command it raises the base class's executing, executed and progress events. The
 * first failing command stops the loop, records an error naming that command and the database, and
 * raises the execution-error event. Commands already run stay applied.
 */
using Due.Utils;
using System;
using System.Data.SqlClient;

namespace Due.ApplicationInstaller.Steps
{
    /// <summary>
    /// Esegue sul database indicato dal contesto i comandi SQL inviati dal server degli aggiornamenti
    /// (<see cref="Due_AI_IContext.SqlCommands"/>), segnalando al server l'inizio e la fine di ciascuno.
    /// </summary>
    public class Due_AI_UpdateSpecifiedDatabaseSqlCommand : Due_AI_UpdateSpecifiedDatabase
    {
        private static readonly log4net.ILog _log = log4net.LogManager.GetLogger(typeof(Due_AI_UpdateSpecifiedDatabaseSqlCommand));

        public override string Name
        {
            get { return "Aggiornamento del database con command SQL"; }
        }

        public Due_AI_UpdateSpecifiedDatabaseSqlCommand(Due_AI_IContext context)
            : base(context)
        {
        }

        protected override void InternalExecute()
        {
            try
            {
                _log.Info("Executing sql commands...");

                // The connectivity check comes first, so an unreachable database produces a plain
                // message instead of an exception from ConnectTo.
                if (!_context.CanConnectTo(_context.DatabaseToUpdateConnStr))
                {
                    ErrorDescriptor = new Due_ErrorDescriptor("Aggiornamento del database fallito",
                                                              "Impossibile connettersi al database",
                                                              null, null, _log);
                    return;
                }

                _context.ConnectTo(_context.DatabaseToUpdateConnStr);

                // The database name is the connection string's Initial Catalog and is used only in
                // events and messages.
                var dbName = new SqlConnectionStringBuilder(_context.DatabaseToUpdateConnStr).InitialCatalog;
                int currentCommandIndex = 0;

                foreach (var command in _context.SqlCommands)
                {
                    try
                    {
                        // The two flags are flipped around the execution: (true, false) before it
                        // and (false, true) after a success. When the script fails, the second
                        // call is never made.
                        _context.UpgradeHandler.Proxy.SetFixingSqlCommandKnowledge(command, true, false);
                        OnScriptExecuting(new ScriptExecutingEventArgs(dbName, command.SqlScriptName));
                        _log.InfoFormat("Command in esecuzione: '{0}' (id {1})", command.SqlScriptName, command.CommandId);
                        _context.SqlScriptManager.Execute(cmdText: command.SqlScript);
                        _context.UpgradeHandler.Proxy.SetFixingSqlCommandKnowledge(command, false, true);

                        currentCommandIndex++;
                        OnScriptExecuted(new ScriptExecutedEventArgs(dbName, command.SqlScriptName));
                        // Integer percentage: with 3 commands this reports 33, 66 and 100 after
                        // each success. The total is read from the context on every iteration.
                        OnProgressChanged(new Due_AI_ProgressChangedEventArgs(this, (currentCommandIndex * 100 / _context.SqlCommands.Count).ToDecimal()));
                    }
                    catch (Exception ex)
                    {
                        ErrorDescriptor = new Due_ErrorDescriptor("Aggiornamento del database fallito",
                                                              string.Format("Si è verificato un errore durante l'esecuzione del command SQL {0} nel database {1}", command.SqlScriptName, dbName),
                                                              null, ex, _log);
                        OnScriptExecutionError(new ScriptExecutionErrorEventArgs(dbName, command.SqlScriptName, ex));
                        // Returning here leaves later commands unexecuted and skips the final log.
                        return;
                    }
                }

                _log.Info("sql commands have been executed.");
            }
            catch (Exception ex)
            {
                ErrorDescriptor = new Due_ErrorDescriptor("Aggiornamento del database fallito",
                                              "Si è verificato un errore durante l'aggiornamento del database",
                                              null, ex, _log);
            }
        }
    }
}
