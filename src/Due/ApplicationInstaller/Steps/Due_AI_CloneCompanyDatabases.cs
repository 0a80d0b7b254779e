/*
 * Clones the company databases ahead of a dry-run upgrade. It first checks that the company
 * database server is configured and reachable. It then takes full backups of the databases the
 * backup manager returns for the context's name pattern, and restores each backup under a new name
 * with a fixed suffix. Each restored name is appended to the context's ClonedDatabases, which the
 * simulation step reads to choose the databases it runs scripts against. Every failure, expected
 * or thrown, ends up in ErrorDescriptor rather than escaping the step.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Due.Data;
using Due.Utils;

namespace Due.ApplicationInstaller.Steps
{
    /// <summary>
    /// Classe che rappresenta uno step del wizard di installazione, che ha come finalità la clonazione dei database aziendali prima
    /// che venga effettuato l'aggiornamento in modalità Dry-Run
    /// </summary>
    public class Due_AI_CloneCompanyDatabases : Due_AI_AWorkflowStep
    {
        private static readonly log4net.ILog _log = log4net.LogManager.GetLogger(typeof (Due_AI_CloneCompanyDatabases));

        /// <summary>
        /// Nome dello step
        /// </summary>
        public override String Name
        {
            get { return "Preparazione dei database temporanei"; }
        }

        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="context">Il contesto di installazione</param>
        public Due_AI_CloneCompanyDatabases(Due_AI_IContext context) : base(context)
        {
            // Checked at construction so InternalExecute can use these context members directly; a
            // missing manager, or a pattern without content, throws ArgumentException before the
            // step can run.
            if (context.ConnectionManager == null) throw new ArgumentException("context.ConnectionManager can not be null");
            if (context.BackupRestoreManager == null) throw new ArgumentException("context.BackupRestoreManager can not be null");
            if (!context.CompanyDatabaseNamePattern.HasContent()) throw new ArgumentException("context.CompanyDatabaseNamePattern must have a value");
        }

        /// <summary>
        /// Esegui lo step
        /// </summary>
        protected override void InternalExecute()
        {
            try
            {
                //se non ho tutte le info per collegarmi al database
                if (!_context.IsCompanyDbServerConfigured())
                {
                    // An unconfigured server is reported through ErrorDescriptor instead of an
                    // exception, and the step returns before any backup or restore starts.
                    ErrorDescriptor = new Due_ErrorDescriptor("Backup dei database fallito",
                                                               "I parametri per la connessione al server non sono configurati.",
                                                               log: _log);
                    return;
                }

                if (!_context.CanConnectToCompanyDbServer())
                {
                    ErrorDescriptor = new Due_ErrorDescriptor("Backup dei database fallito",
                                                               "Impossibile collegarsi al database.",
                                                               log: _log);
                    return;
                }

                _context.ConnectToCompanyDbServer();

                _log.Info("Getting new connection...");
                SqlConnection con = _context.ConnectionManager.GetNewConnection() as SqlConnection;

                // Only a closed connection is opened, so a connection the manager hands back
                // already open is used as is.
                if (con.State == ConnectionState.Closed)
                {
                    _log.Info("Opening the connection...");
                    con.Open();
                }

                List<Due_DbBackupInfo> backupInfo = new List<Due_DbBackupInfo>();

                _log.Info(string.Format("Cloning {0} databases...", _context.CompanyDatabaseNamePattern));
                // Each returned entry pairs a source DbName with the BackupFileName that the
                // restore loop below reads back; if nothing is returned, the loop does nothing and
                // ClonedDatabases gains no entries.
                backupInfo.AddRange(_context.BackupRestoreManager.ExecuteFullBackupDatabases(con, _context.CompanyDatabaseNamePattern, String.Empty));

                _log.Info("Getting new connection...");
                con = _context.ConnectionManager.GetNewConnection() as SqlConnection;
                foreach (Due_DbBackupInfo backup in backupInfo)
                {
                    //ex.  DD_pippo_SIMULAZIONE_AGGIORNAMENTO
                    String clonedDbName = backup.DbName + "_SIMULAZIONE_AGGIORNAMENTO";
                    
                    _log.Info(string.Format("Restoring {0} database to {1}", backup.DbName, clonedDbName));
                    _context.BackupRestoreManager.ExecuteRestore(con, clonedDbName, backup.BackupFileName);
                    // Names are appended one at a time after each restore, so if a later restore
                    // throws, ClonedDatabases still lists the clones already made.
                    _context.ClonedDatabases.Add(clonedDbName);
                    _log.Info(string.Format("{0} database has been restored to {1}", backup.DbName, clonedDbName));
                }
                _log.Info("DD_% databases has been cloned");
            }
            catch (Exception err)
            {
                // Any exception from connecting, backing up or restoring lands here and becomes a
                // single ErrorDescriptor that carries the original exception.
                ErrorDescriptor = new Due_ErrorDescriptor("Backup dei database fallito",
                                                           "Si è verificato un errore durante il backup dei database",
                                                           "Si è verificato un errore durante la clonazione dei database",
                                                           err, _log);
            }
        }
    }
}
