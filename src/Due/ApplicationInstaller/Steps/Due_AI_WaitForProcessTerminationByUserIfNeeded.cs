/*
 * Waiting step that only supplies a Name asking the user to close the program. All other behavior
 * is inherited from the process-termination base.
 */
namespace Due.ApplicationInstaller.Steps
{
    public class Due_AI_WaitForProcessTerminationByUserIfNeeded : Due_AI_AProcessTerminationStep
    {
        public override string Name
        {
            get { return string.Format("In attesa della chiusura di {0} per procedere all' installazione dell' aggiornamento", _displayName); }
        }

        public Due_AI_WaitForProcessTerminationByUserIfNeeded(Due_AI_IContext context, string exeName, string displayName)
            : base(context, exeName, displayName)
        {
        }
    }
}
