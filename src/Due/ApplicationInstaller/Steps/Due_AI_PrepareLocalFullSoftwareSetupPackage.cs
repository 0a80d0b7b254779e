/*
 * Prepares the full product's local setup package through the shared base, naming it after the
 * chosen software with the suffix ".full".
 */
namespace Due.ApplicationInstaller.Steps
{
    public class Due_AI_PrepareLocalFullSoftwareSetupPackage : Due_AI_APrepareLocalSetupPackage
    {
        public Due_AI_PrepareLocalFullSoftwareSetupPackage(Due_AI_IContext context, string localPackagePath)
            : base(context, localPackagePath, context.NomeDelSoftwareDaInstallare, ".full")
        {
        }
    }
}
