/*
 * Takes a full backup of every company database whose name matches the context's
 * CompanyDatabaseNamePattern. The resulting backup records are stored in the context's
 * BackedUpDatabases. Before touching the server it checks that connection parameters are
 * configured and that the server is reachable. Each of these failures records its own
 * ErrorDescriptor and returns early. It then connects the context to the server, gets a
 * SqlConnection from the connection manager, and hands it to the backup/restore manager together
 * with the pattern.
 */
using Due.Data;
using Due.Utils;
using log4net;
using System;
using System.Data.SqlClient;

namespace Due.ApplicationInstaller.Steps
{
    public class Due_AI_BackupCompanyDatabases : Due_AI_AWorkflowStep
    {
        private static readonly log4net.ILog _log = log4net.LogManager.GetLogger(typeof(Due_AI_BackupCompanyDatabases));

        public override string Name
        {
            get { return "Backup dei database"; }
        }

        /// <summary>
        /// Rejects a context with an empty pattern or without the connection or backup/restore
        /// manager, since execution uses all three.
        /// </summary>
        public Due_AI_BackupCompanyDatabases(Due_AI_IContext context)
            : base(context)
        {
            if (context.CompanyDatabaseNamePattern.HasContent() == false)
                throw new ArgumentException("context.CompanyDatabaseNamePattern must have a value");

            if (context.ConnectionManager == null)
                throw new ArgumentException("context.ConnectionManager can not be null");

            if (context.BackupRestoreManager == null)
                throw new ArgumentException("context.BackupRestoreManager can not be null");
        }

        protected override void InternalExecute()
        {
            try
            {
                // Checks configuration first, then reachability, so each problem gets a distinct
                // message and no connection is attempted without parameters.
                if (!_context.IsCompanyDbServerConfigured())
                {
                    ErrorDescriptor = new Due_ErrorDescriptor("Backup dei database fallito",
                                                  "I parametri per la connessione al server non sono configurati.",
                                                  null, null, _log);
                    return;
                }

                if (!_context.CanConnectToCompanyDbServer())
                {
                    ErrorDescriptor = new Due_ErrorDescriptor("Backup dei database fallito",
                                                  "Impossibile collegarsi al database.",
                                                  null, null, _log);
                    return;
                }

                _context.ConnectToCompanyDbServer();

                _log.Info(string.Format("Backing up {0} databases...", _context.CompanyDatabaseNamePattern));

                // If the manager returns a connection that is not a SqlConnection, conn is null,
                // the State access throws, and the catch reports the generic backup error.
                var conn = _context.ConnectionManager.GetNewConnection() as SqlConnection;
                // Opens the connection only when it is closed; a connection that is already open
                // is used as is.
                if (conn.State == System.Data.ConnectionState.Closed)
                    conn.Open();

                // The returned list is stored in the context as is; the loop below only logs each
                // entry's database name and backup file name.
                _context.BackedUpDatabases = _context.BackupRestoreManager.ExecuteFullBackupDatabases(conn, _context.CompanyDatabaseNamePattern, string.Empty);
                foreach (var dbBackupInfo in _context.BackedUpDatabases)
                {
                    _log.Info(string.Format("backed up db {0} in {1}", dbBackupInfo.DbName, dbBackupInfo.BackupFileName));
                }

                _log.Info(String.Format("{0} databases have been backed up", _context.CompanyDatabaseNamePattern));
            }
            catch (Exception ex)
            {
                // Any exception raised from connecting onwards ends up here as an ErrorDescriptor.
                ErrorDescriptor = new Due_ErrorDescriptor("Backup dei database fallito",
                                              "Si è verificato un problema durante il backup dei database.",
                                              null, ex, _log);
            }
        }
    }
}
