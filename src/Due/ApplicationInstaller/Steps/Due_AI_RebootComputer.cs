/*
 * Restarts the computer by running the Windows shutdown command with /r and waiting for that
 * command to return. A failure to start it becomes an error descriptor.
 */
using System;
using System.Timers;
using System.Diagnostics;
using Due.ApplicationInstaller;
using Due.Utils;
using log4net;

namespace Due.ApplicationInstaller.Steps
{
    public class Due_AI_RebootComputer : Due_AI_AWorkflowStep
    {
        static readonly ILog _log = LogManager.GetLogger(typeof(Due_AI_RebootComputer));

        public override string Name { get { return "Riavvio del PC"; } }

        public Due_AI_RebootComputer(Due_AI_IContext context) : base(context)
        {
        }

        protected override void InternalExecute()
        {            
            try
            {                
                _log.Info("Rebooting computer...");

                using (Process rebootProcess = new Process())
                {
                    rebootProcess.StartInfo.FileName = "shutdown";
                    // /r requests a restart; without /t, the command uses its default delay.
                    rebootProcess.StartInfo.Arguments = "/r";

                    rebootProcess.Start();
                    
                    // Waits only for the shutdown process, which exits once the restart is
                    // scheduled, so the step can finish before the machine goes down.
                    rebootProcess.WaitForExit();
                }
            }
            catch (System.Exception ex)
            {                
                // The title reuses the update-failed wording, while the message names the reboot.
                this.ErrorDescriptor = new Due_ErrorDescriptor(
                                                    "Installazione dell'aggiornamento fallita",
                                                    "Si è verificato un problema durante il riavvio del pc.",
                                                    null,
                                                    ex,
                                                    _log);
            }
        }
    }
}
