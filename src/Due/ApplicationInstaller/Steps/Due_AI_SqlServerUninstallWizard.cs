/*
 * Shows the SQL Server uninstall wizard form as a modal dialog through Program.ApplicationContext.
 * Only an exception while showing it becomes an ErrorDescriptor.
 */
using System;
using log4net;
using Due.Utils;
using Due.ApplicationInstaller.Windows.Forms;

namespace Due.ApplicationInstaller.Steps
{
    public class Due_AI_SqlServerUninstallWizard : Due_AI_AWorkflowStep
    {
        private static readonly log4net.ILog _log = log4net.LogManager.GetLogger(typeof(Due_AI_SqlServerUninstallWizard));

        public override string Name
        {
            get { return "Disinstallazione di SQL Server"; }
        }

        public Due_AI_SqlServerUninstallWizard(Due_AI_IContext context) : base(context)
        {
        }

        protected override void InternalExecute()
        {
            try
            {
                // Blocks until the modal wizard closes; its DialogResult is not read here.
                OpenWizardForm();
            }
            catch (Exception ex)
            {
                ErrorDescriptor = new Due_ErrorDescriptor("Disinstallazione di SQL Server fallita",
                                              "Si è verificato un problema durante la disinstallazione di SQL Server.",
                                              null, ex, _log);

            }
        }

        /// <summary>
        /// Returns the dialog result and disposes the form once ShowDialog returns, through the
        /// using block.
        /// </summary>
        protected System.Windows.Forms.DialogResult OpenWizardForm()
        {
            using (var frmWizard = new Due_FrmSqlServerUninstallWizard())
            {
                return Program.ApplicationContext.ShowDialog(frmWizard);
            }
        }
    }
}
