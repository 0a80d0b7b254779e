/*
 * Waits until the process named by the context's DueProcessName is no longer running, checking
 * every five seconds. While waiting, it logs the milliseconds elapsed since the wait began. There
 * is no upper bound on the wait, and if the process is not running the step returns at once. The
 * step's Name is built at construction from the product's public name.
 */
using Due.Utils;
using log4net;
using System;
using System.Threading;

namespace Due.ApplicationInstaller.Steps
{
    public class Due_AI_WaitForDueProcessTerminationIfNeeded : Due_AI_AWorkflowStep
    {
        private static readonly log4net.ILog _log = log4net.LogManager.GetLogger(typeof(Due_AI_WaitForDueProcessTerminationIfNeeded));
        private string _name;

        public override string Name
        {
            get { return _name; }
        }

        public Due_AI_WaitForDueProcessTerminationIfNeeded(Due_AI_IContext context)
            : base(context)
        {
            // Reads DueInfoManager.PublicName at construction, so a context without DueInfoManager
            // fails here with a NullReferenceException.
            _name = String.Format("In attesa della chiusura di {0} per procedere all' installazione dell' aggiornamento", context.DueInfoManager.PublicName);
        }

        protected override void InternalExecute()
        {
            try
            {
                // The first check decides whether anything is logged at all; a process that is not
                // running costs no wait.
                if (Due_ProcessUtils.IsRunning(_context.DueProcessName))
                {
                    _log.InfoFormat("{0} is running, waiting for the user to close it...",
                        _context.DueInfoManager.ProductExecutableNameWithoutExtension);

                    // Start of the wait; each log line measures elapsed time from here.
                    DateTime promptMessageTime = DateTime.Now;
                    TimeSpan secondsToTerminateProcess = new TimeSpan();

                    while (Due_ProcessUtils.IsRunning(_context.DueProcessName))
                    {
                        DateTime now = DateTime.Now;
                        secondsToTerminateProcess = now.Subtract(promptMessageTime);
                        _log.InfoFormat("Waiting for {0} (process: {1}) to be closed by the user - {2} milliseconds elapsed from user prompt",
                            _context.DueInfoManager.ProductExecutableNameWithoutExtension,
                            _context.DueProcessName,
                            secondsToTerminateProcess.TotalMilliseconds);
                        // A process that closes right after a check is noticed only on the next
                        // one, up to about five seconds later.
                        Thread.Sleep(5000);
                    }

                    _log.InfoFormat("{0} has been closed.",
                        _context.DueInfoManager.ProductExecutableNameWithoutExtension);
                }
            }
            catch (Exception ex)
            {
                // Errors from checking the process are reported with the executable name in the
                // message.
                ErrorDescriptor = new Due_ErrorDescriptor("Installazione dell'aggiornamento fallita",
                              String.Format("Si è verificato un problema durante l'attesa di chiusura di {0}.",
                              _context.DueInfoManager.ProductExecutableNameWithoutExtension),
                              null, ex, _log);
            }
        }
    }
}
