/*
 * Process-termination step that forcibly kills every process with the given name before an update
 * is installed. Terminate overrides a hook of the base step, and _displayName and _processName
 * come from that base.
 */
using Due.Utils;

namespace Due.ApplicationInstaller.Steps
{
    public class Due_AI_KillProcessIfNeeded : Due_AI_AProcessTerminationStep
    {
        private static readonly log4net.ILog _log = log4net.LogManager.GetLogger(typeof(Due_AI_KillProcessIfNeeded));

        public override string Name
        {
            get { return string.Format("Chiusura di {0} per procedere all' installazione dell' aggiornamento", _displayName); }
        }

        /// <summary>
        /// The process name goes into the same base parameter that the waiting steps fill with a
        /// display name.
        /// </summary>
        public Due_AI_KillProcessIfNeeded(Due_AI_IContext context, string exeName, string processName)
            : base(context, exeName, processName)
        {
        }

        protected override void Terminate()
        {
            _log.InfoFormat("Killing {0}...", _processName);
            Due_ProcessUtils.KillProcessesByName(true, _processName);
        }
    }
}
