/*
 * Workflow step that shows the demos already stored in the shared context as a checkable list
 * inside a choice dialog. When the user confirms, it writes the checked ones back to the context
 * as the selected demos. It relies on an earlier step having filled AvailableDemos. Any exception
 * becomes the step's ErrorDescriptor instead of propagating.
 */
using Due.DemoManagement;
using Due.Utils;
using System;
using System.Linq;
using System.Windows.Forms;

namespace Due.ApplicationInstaller.Steps
{
    /// <summary>
    /// Mostra le demo disponibili e registra nel contesto quelle scelte dall'utente.
    /// </summary>
    public class Due_AI_GestioneDemo : Due_AI_AWorkflowStep
    {
        private static readonly log4net.ILog _log = log4net.LogManager.GetLogger(typeof(Due_AI_GestioneDemo));
        /// <summary>
        /// Product name placed in the dialog title. The formatted title is trimmed, so a null or
        /// empty value leaves only the fixed prefix.
        /// </summary>
        private string nameOfSoftwareToShowDemo;

        public override string Name
        {
            get { return "Selezione delle demo da installare"; }
        }

        public Due_AI_GestioneDemo(Due_AI_IContext context, string nameOfSoftwareToShowDemo)
            : base(context)
        {
            this.nameOfSoftwareToShowDemo = nameOfSoftwareToShowDemo;
        }

        protected override void InternalExecute()
        {
            try
            {
                using (var demosList = new CheckedListBox())
                {
                    demosList.Height = 240;
                    demosList.CheckOnClick = true;
                    // The items are Demo objects, so the list shows their Name property while
                    // CheckedItems still yields Demo instances that can be cast back after
                    // confirmation.
                    demosList.DisplayMember = "Name";
                    // le demo non ancora installate sono proposte già selezionate
                    foreach (Demo demo in _context.AvailableDemos)
                    {
                        demosList.Items.Add(demo, !demo.IsInstalled());
                    }

                    // If the user cancels, SelectedDemos keeps whatever value it already had; it
                    // is not cleared.
                    if (Due_AI_ChoiceDialog.Show(string.Format("Gestione demo {0}", nameOfSoftwareToShowDemo).Trim(), demosList, "Installa"))
                    {
                        _context.SelectedDemos = demosList.CheckedItems.Cast<Demo>().ToList();
                        _log.InfoFormat("{0} demos selected", _context.SelectedDemos.Count);
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorDescriptor = new Due_ErrorDescriptor("Selezione delle demo fallita",
                                              "Si è verificato un problema durante la selezione delle demo.",
                                              null, ex, _log);
            }
        }
    }
}
