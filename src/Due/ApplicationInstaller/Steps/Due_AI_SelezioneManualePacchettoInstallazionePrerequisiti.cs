/*
 * Manual package selection step for the prerequisites, passing "prerequisiti" as the label to the
 * shared base.
 */
namespace Due.ApplicationInstaller.Steps
{
    public class Due_AI_SelezioneManualePacchettoInstallazionePrerequisiti : Due_AI_ASelezioneManualePacchettoInstallazione
    {
        public Due_AI_SelezioneManualePacchettoInstallazionePrerequisiti(Due_AI_IContext context)
            : base(context, "prerequisiti")
        {
        }
    }
}
