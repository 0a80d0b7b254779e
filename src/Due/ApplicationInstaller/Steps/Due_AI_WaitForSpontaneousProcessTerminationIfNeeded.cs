/*
 * Variant that only supplies a Name saying the installer waits for the program to finish its work.
 * The waiting behavior is inherited from the process-termination base.
 */
namespace Due.ApplicationInstaller.Steps
{
    public class Due_AI_WaitForSpontaneousProcessTerminationIfNeeded : Due_AI_AProcessTerminationStep
    {
        public override string Name
        {
            get { return string.Format("In attesa del termine dell'elaborazione di {0} per procedere all' installazione dell' aggiornamento", _displayName); }
        }

        public Due_AI_WaitForSpontaneousProcessTerminationIfNeeded(Due_AI_IContext context, string exeName, string displayName)
            : base(context, exeName, displayName)
        {
        }
    }
}
