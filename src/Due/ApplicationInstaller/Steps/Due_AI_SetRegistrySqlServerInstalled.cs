/*
 * Sets the ApplicationInstaller configuration value SqlServerInstalled to true through
 * Due_SettingsUtils. Any exception becomes an ErrorDescriptor that uses the PC-configuration
 * title.
 */
using System;
using log4net;
using Due.Utils;

namespace Due.ApplicationInstaller.Steps
{
    public class Due_AI_SetRegistrySqlServerInstalled : Due_AI_AWorkflowStep
    {
        private static readonly log4net.ILog _log = log4net.LogManager.GetLogger(typeof(Due_AI_SetRegistrySqlServerInstalled));

        public override string Name
        {
            get { return "Configurazione del PC"; }
        }

        /// <summary>
        /// Needs nothing from the context, so nothing is validated.
        /// </summary>
        public Due_AI_SetRegistrySqlServerInstalled(Due_AI_IContext context) : base(context)
        {
        }

        protected override void InternalExecute()
        {
            try
            {
                // Only the true value is written; this step never clears it.
                Due_SettingsUtils.SetConfigurationValueFromRegistry("ApplicationInstaller", "SqlServerInstalled", true);
            }
            catch (Exception ex)
            {
                ErrorDescriptor = new Due_ErrorDescriptor(
                    "Configurazione del PC",
                    "Si è verificato un problema durante la configurazione del PC.",
                    null, ex, _log);
            }
        }
    }
}
