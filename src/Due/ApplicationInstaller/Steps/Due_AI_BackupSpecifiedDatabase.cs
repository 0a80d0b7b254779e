/*
 * Takes a full backup of the single database named by the context's DatabaseToUpdateName, reached
 * through DatabaseToUpdateConnStr. The step first checks that the connection string can be
 * reached, recording an ErrorDescriptor and returning if not. It then connects the context to it
 * and passes a new SqlConnection and the database name to the backup/restore manager. Exceptions
 * are turned into an ErrorDescriptor.
 */
using Due.Data;
using Due.Utils;
using log4net;
using System;

namespace Due.ApplicationInstaller.Steps
{
    public class Due_AI_BackupSpecifiedDatabase : Due_AI_AWorkflowStep
    {
        private static readonly log4net.ILog _log = log4net.LogManager.GetLogger(typeof(Due_AI_BackupSpecifiedDatabase));

        public override string Name
        {
            get { return "Backup del database"; }
        }

        /// <summary>
        /// Throws ArgumentException when either manager or TypeOfDatabaseToUpdate is null, or when
        /// HasContent reports no content for the connection string.
        /// </summary>
        public Due_AI_BackupSpecifiedDatabase(Due_AI_IContext context)
            : base(context)
        {
            if (context.ConnectionManager == null)
                throw new ArgumentException("context.ConnectionManager can not be null");

            if (context.BackupRestoreManager == null)
                throw new ArgumentException("context.BackupRestoreManager can not be null");

            if (context.TypeOfDatabaseToUpdate == null)
                throw new ArgumentException("context.TypeOfDatabaseToUpdate can not be null");

            if (!context.DatabaseToUpdateConnStr.HasContent())
                throw new ArgumentException("context.DatabaseToUpdateConnStr must have a value");
        }

        protected override void InternalExecute()
        {
            try
            {
                _log.Debug(string.Format("Checking connection to: '{0}'", _context.DatabaseToUpdateName));
                // Reachability is tested with the specific connection string, not with the company
                // server settings.
                if (!_context.CanConnectTo(_context.DatabaseToUpdateConnStr))
                {
                    ErrorDescriptor = new Due_ErrorDescriptor("Backup del database fallito",
                                                  "Impossibile collegarsi al database.",
                                                  null, null, _log);
                    return;
                }

                _log.Debug(string.Format("Connecting to: '{0}'", _context.DatabaseToUpdateName));
                // The context is connected before the connection manager is asked for a new
                // SqlConnection below.
                _context.ConnectTo(_context.DatabaseToUpdateConnStr);

                _log.Info(string.Format("Backing up {0} database...", _context.DatabaseToUpdateName));

                // The single database name goes in the same argument that the company backup step
                // fills with its name pattern.
                _context.BackupRestoreManager.ExecuteFullBackupDatabases(_context.ConnectionManager.GetNewSqlConnection(),
                                                                         _context.DatabaseToUpdateName,
                                                                         string.Empty);

                _log.Info(String.Format("{0} databases has been backed up", _context.DatabaseToUpdateName));
            }

            catch (Exception ex)
            {
                // Any exception from connecting or backing up becomes the step's ErrorDescriptor.
                ErrorDescriptor = new Due_ErrorDescriptor("Backup del database fallito",
                                              "Si è verificato un problema durante il backup del database.",
                                              null, ex, _log);
            }
        }
    }
}
