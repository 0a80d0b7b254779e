/*
 * Prepares the prerequisites' local setup package through the shared base, with the name
 * "prerequisiti" and the suffix ".prerequisites".
 */
namespace Due.ApplicationInstaller.Steps
{
    public class Due_AI_PrepareLocalPrerequisiteSetupPackage : Due_AI_APrepareLocalSetupPackage
    {
        public Due_AI_PrepareLocalPrerequisiteSetupPackage(Due_AI_IContext context, string localPackagePath)
            : base(context, localPackagePath, "prerequisiti", ".prerequisites")
        {
        }
    }
}
