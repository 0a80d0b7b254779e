/*
 * Workflow step that asks the remote demo repository for the demos available to the installed
 * application id and reseller. It stores them in the context for the demo selection step and logs
 * their count. Failures become the step's ErrorDescriptor.
 */
using Due.DemoManagement;
using Due.Utils;
using System;

namespace Due.ApplicationInstaller.Steps
{
    public class Due_AI_GetAvailableDemos : Due_AI_AWorkflowStep
    {
        private static readonly log4net.ILog _log = log4net.LogManager.GetLogger(typeof(Due_AI_GetAvailableDemos));

        public override string Name
        {
            get { return "Ricerca delle demo disponibili"; }
        }

        public Due_AI_GetAvailableDemos(Due_AI_IContext context)
            : base(context)
        {
        }

        protected override void InternalExecute()
        {
            try
            {
                using (var repository = new RemoteDemoRepository())
                {
                    _context.AvailableDemos = repository.GetAvailableDemos(_context.DueInfoManager.ApplicationId, _context.DueInfoManager.Reseller);
                }
                // The count is logged after the repository has been disposed, reading the list
                // already stored in the context.
                _log.InfoFormat("{0} demos available", _context.AvailableDemos.Count);
            }
            catch (Exception ex)
            {
                ErrorDescriptor = new Due_ErrorDescriptor("Ricerca delle demo fallita",
                                              "Si è verificato un problema durante la ricerca delle demo disponibili.",
                                              null, ex, _log);
            }
        }
    }
}
