/*
 * Records that the prerequisites are installed by storing true under the ApplicationInstaller /
 * PrerequisitesInstalled setting through Due_SettingsUtils. A failure becomes an error descriptor.
 */
using System;
using Due.Utils;
using log4net;

namespace Due.ApplicationInstaller.Steps
{
    public class Due_AI_SetRegistryPrerequisitesInstalled : Due_AI_AWorkflowStep
    {
        static readonly ILog _log = LogManager.GetLogger(typeof(Due_AI_SetRegistryPrerequisitesInstalled));

        public override string Name { get { return "Configurazione del PC"; } }

        public Due_AI_SetRegistryPrerequisitesInstalled(Due_AI_IContext context) : base(context)
        {

        }

        protected override void InternalExecute()
        {
            
            try
            {
                // Outcome is not set here on success; the only state change is the stored flag.
                Due_SettingsUtils.SetConfigurationValueFromRegistry("ApplicationInstaller", "PrerequisitesInstalled", true);
                
            }
            catch (System.Exception ex)
            {
                // The exception is kept in the descriptor, not rethrown.
                this.ErrorDescriptor = new Due_ErrorDescriptor(
                                                    "Configurazione del PC",
                                                    "Si è verificato un problema durante la configurazione del PC.",
                                                    null,
                                                    ex,
                                                    _log);
            }
        }
    }
}
