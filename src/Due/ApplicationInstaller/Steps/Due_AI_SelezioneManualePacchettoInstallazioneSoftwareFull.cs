/*
 * Manual package selection step for the full product, passing the name of the software chosen for
 * installation to the shared base.
 */
namespace Due.ApplicationInstaller.Steps
{
    public class Due_AI_SelezioneManualePacchettoInstallazioneSoftwareFull : Due_AI_ASelezioneManualePacchettoInstallazione
    {
        public Due_AI_SelezioneManualePacchettoInstallazioneSoftwareFull(Due_AI_IContext context)
            : base(context, context.NomeDelSoftwareDaInstallare)
        {
        }
    }
}
