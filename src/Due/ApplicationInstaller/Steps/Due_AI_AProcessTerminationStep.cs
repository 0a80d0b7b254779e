using Due.Utils;
using log4net;
using System;
using System.Threading;

namespace Due.ApplicationInstaller.Steps
{
    /// <summary>
    /// Base dei passi che attendono la fine di un processo (chiuso dall'utente, terminato da solo o ucciso).
    /// </summary>
    public abstract class Due_AI_AProcessTerminationStep : Due_AI_AWorkflowStep
    {
        private static readonly log4net.ILog _log = log4net.LogManager.GetLogger(typeof(Due_AI_AProcessTerminationStep));

        /// <summary>
        /// Nome del processo senza ".exe", come lo vuole Process.GetProcessesByName.
        /// </summary>
        protected string _processName;
        protected string _displayName;

        protected Due_AI_AProcessTerminationStep(Due_AI_IContext context, string exeName, string displayName)
            : base(context)
        {
            _processName = exeName.EndsWith(".exe", StringComparison.OrdinalIgnoreCase) ? exeName.Substring(0, exeName.Length - 4) : exeName;
            _displayName = displayName;
        }

        /// <summary>
        /// Azione svolta sul processo in esecuzione prima di attenderne la fine.
        /// </summary>
        protected virtual void Terminate()
        {
        }

        protected override void InternalExecute()
        {
            try
            {
                if (!Due_ProcessUtils.IsRunning(_processName))
                {
                    return;
                }

                Terminate();

                DateTime startTime = DateTime.Now;
                while (Due_ProcessUtils.IsRunning(_processName))
                {
                    _log.InfoFormat("Waiting for {0} (process: {1}) to terminate - {2} milliseconds elapsed",
                        _displayName, _processName, DateTime.Now.Subtract(startTime).TotalMilliseconds);
                    Thread.Sleep(1000);
                }

                _log.InfoFormat("{0} has been closed.", _displayName);
            }
            catch (Exception ex)
            {
                ErrorDescriptor = new Due_ErrorDescriptor("Installazione dell'aggiornamento fallita",
                              String.Format("Si è verificato un problema durante la chiusura di {0}.", _displayName),
                              null, ex, _log);
            }
        }
    }
}
