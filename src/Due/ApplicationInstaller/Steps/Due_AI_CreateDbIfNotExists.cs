/*
 * Creates a database on the context's target instance by handing the instance name, database name
 * and credentials to Due_CreateNewDatabaseIfNeededCommand. Any exception is caught and turned into
 * an error descriptor instead of leaving the step.
 */
using System;
using System.Data.SqlClient;
using Due.ApplicationInfo;
using Due.ApplicationInstaller;
using Due.Utils;
using log4net;
using Due.Data;

namespace Due.ApplicationInstaller.Steps
{
    public class Due_AI_CreateDbIfNotExists : Due_AI_AWorkflowStep
    {
        static readonly ILog _log = LogManager.GetLogger(typeof(Due_AI_CreateDbIfNotExists));

        public override string Name { get { return "Creazione del database"; } }

        /// <summary>
        /// Throws ArgumentException at construction when any of these three context members is
        /// null, so a badly built context fails before the workflow runs.
        /// </summary>
        public Due_AI_CreateDbIfNotExists(Due_AI_IContext context) : base(context)
        {
            if (context.SoftwareInstanceInfoManager == null)
            {
                throw new ArgumentException("context.SoftwareInstanceInfoManager can not be null");
            }
            if (context.ProductExecutableFile == null)
            {
                throw new ArgumentException("context.ProductExecutableFile can not be null");
            }
            if (context.CompressionManager == null)
            {
                throw new ArgumentException("context.CompressionManager can not be null");
            }
        }

        protected override void InternalExecute()
        {
            try
            {
                _log.Info("Creating database...");

                Due_CreateNewDatabaseIfNeededCommand cmd = new Due_CreateNewDatabaseIfNeededCommand();
                // The four values are read from the context when the step executes, not when it is
                // constructed.
                cmd.Execute(this._context.TargetInstanceName, this._context.DbNameToCreate,
                            this._context.UserNameToCreateDb, this._context.PasswordToCreateDb);

                _log.Info("Database has been created.");
            }
            catch (System.Exception ex)
            {
                // The exception is not rethrown; the step reports failure only by setting
                // ErrorDescriptor, which receives the exception and the logger.
                this.ErrorDescriptor = new Due_ErrorDescriptor(
                                                    "Verifica del database POS",
                                                    "Si è verificato un problema durante la creazione del database.",
                                                    null,
                                                    ex,
                                                    _log);
            }
        }
    }
}
