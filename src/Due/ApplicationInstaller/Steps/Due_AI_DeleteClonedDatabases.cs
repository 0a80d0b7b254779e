/*
 * Drops every database listed in the context's ClonedDatabases. When that list is null or empty
 * the step does nothing, not even a server check. Otherwise it checks that the company server is
 * configured and reachable, connects, gets one SqlConnection, and drops the databases in list
 * order with it. The first failing drop ends the loop through the catch, so databases later in the
 * list are not dropped.
 */
using System;
using log4net;
using Due.Data;
using Due.ApplicationInstaller.Utils;
using System.Data.SqlClient;
using Due.Utils;

namespace Due.ApplicationInstaller.Steps
{
    public class Due_AI_DeleteClonedDatabases : Due_AI_AWorkflowStep
    {
        private static readonly log4net.ILog _log = log4net.LogManager.GetLogger(typeof(Due_AI_CloneCompanyDatabases));

        public override string Name
        {
            get { return "Rimozione dei database temporanei"; }
        }

        public Due_AI_DeleteClonedDatabases(Due_AI_IContext context)
            : base(context)
        {

            if (context.ConnectionManager == null)
                throw new ArgumentException("context.ConnectionManager can not be null");

            if (context.BackupRestoreManager == null)
                throw new ArgumentException("context.BackupRestoreManager can not be null");
        }

        protected override void InternalExecute()
        {
            try
            {
                // With nothing to drop the step ends without error, even if the server is not
                // configured.
                if (_context.ClonedDatabases != null && _context.ClonedDatabases.Count > 0)
                {
                    if (!_context.IsCompanyDbServerConfigured())
                    {
                        ErrorDescriptor = new Due_ErrorDescriptor("Rimozione dei file temporanei fallita",
                                                      "I parametri per la connessione al server non sono configurati.",
                                                      null, null, _log);
                        return;
                    }

                    if (!_context.CanConnectToCompanyDbServer())
                    {
                        ErrorDescriptor = new Due_ErrorDescriptor("Rimozione dei file temporanei fallita",
                                                      "Impossibile collegarsi al database.",
                                                      null, null, _log);
                        return;
                    }

                    _context.ConnectToCompanyDbServer();

                    _log.Info(string.Format("Getting new connection..."));
                    // This step does not open the connection itself; it is passed to Drop in
                    // whatever state the manager returns it.
                    SqlConnection conn = _context.ConnectionManager.GetNewConnection() as SqlConnection;
                    
                    // Databases are dropped one at a time in list order; each success is logged
                    // before moving on.
                    foreach (string db in _context.ClonedDatabases)
                    {
                        _log.Info(string.Format("Deleting {0} database", db));
                        _context.BackupRestoreManager.Drop(conn, db);
                        _log.Info(string.Format("{0} database has been deleted", db));
                    }
                }
            }
            catch (Exception ex)
            {
                // Also catches a failing Drop, recording an ErrorDescriptor that carries a third,
                // more detailed message.
                ErrorDescriptor = new Due_ErrorDescriptor("Rimozione dei file temporanei fallita",
                                              "Si è verificato un errore durante il backup dei database",
                                              "Si è verificato un errore durante l'eliminazione dei database clonati per la simulazione",
                                              ex, _log);
            }
        }
    }
}
