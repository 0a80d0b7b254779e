/*
 * Workflow step that points the context's script manager at the default SQL Server instance and
 * runs one batch. The batch changes both the server-wide default language and the default language
 * of the sa login. Failures become the step's ErrorDescriptor.
 */
using Due.Utils;
using System;

namespace Due.ApplicationInstaller.Steps
{
    /// <summary>
    /// Imposta l'italiano come lingua predefinita dell'istanza di SQL Server appena installata e del suo login.
    /// </summary>
    public class Due_AI_SetSqlServerDefaultLanguage : Due_AI_AWorkflowStep
    {
        private static readonly log4net.ILog _log = log4net.LogManager.GetLogger(typeof(Due_AI_SetSqlServerDefaultLanguage));

        public override string Name
        {
            get { return "Configurazione della lingua predefinita di SQL Server"; }
        }

        public Due_AI_SetSqlServerDefaultLanguage(Due_AI_IContext context)
            : base(context)
        {
        }

        protected override void InternalExecute()
        {
            try
            {
                // ConnectTo must come first because the Execute call below is given only the
                // command text. RECONFIGURE applies the sp_configure change, which affects logins
                // created afterwards, so ALTER LOGIN sets the existing sa login directly.
                _context.ConnectTo(_context.SqlServerInfoManager.DefaultInstance.BuildConnectionString());
                // langid 6 = Italiano (sys.syslanguages)
                _context.SqlScriptManager.Execute(cmdText:
                    "EXEC sp_configure 'default language', 6; RECONFIGURE; ALTER LOGIN [sa] WITH DEFAULT_LANGUAGE = [Italiano];");
                _log.Info("SQL Server default language set to Italiano.");
            }
            catch (Exception ex)
            {
                ErrorDescriptor = new Due_ErrorDescriptor("Configurazione della lingua predefinita fallita",
                                              "Si è verificato un problema durante la configurazione della lingua predefinita di SQL Server.",
                                              null, ex, _log);
            }
        }
    }
}
