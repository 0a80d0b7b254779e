/*
 * Workflow step that offers a fixed set of products, each once as the full version and once as a
 * demo, in a list inside a choice dialog. It copies the confirmed entry's id, name, version tag
 * and demo flag into the context. The id is reset before the dialog is shown, so a value from an
 * earlier run never survives a cancel. Exceptions become the step's ErrorDescriptor.
 */
using Due.Utils;
using System;
using System.Windows.Forms;
using ZennoFen.Due.ApplicationInstaller.Utils;

namespace Due.ApplicationInstaller.Steps
{
    /// <summary>
    /// Fa scegliere all'utente il prodotto da installare (completo o in versione demo) e lo registra nel
    /// contesto; se l'utente annulla, l'id del software da installare è -1.
    /// </summary>
    public class Due_AI_SelezioneSoftwareDaInstallare : Due_AI_AWorkflowStep
    {
        private static readonly log4net.ILog _log = log4net.LogManager.GetLogger(typeof(Due_AI_SelezioneSoftwareDaInstallare));

        public override string Name
        {
            get { return "Selezione del software da installare"; }
        }

        public Due_AI_SelezioneSoftwareDaInstallare(Due_AI_IContext context)
            : base(context)
        {
        }

        protected override void InternalExecute()
        {
            try
            {
                // id e nomi dei prodotti come li riconosce AutoDiscoveringSoftwareInfoManager
                bool selvario = _context.DueInfoManager.Reseller == "selvario";
                // Ids 1, 2 and 12 are fixed; only the displayed names depend on whether the
                // reseller equals the one string checked above.
                var products = new[] { Tuple.Create(1, selvario ? "Due" : "Genio"), Tuple.Create(2, selvario ? "EasyPOS" : "Gusto"), Tuple.Create(12, selvario ? "Speedy" : "Pronto") };

                using (var softwareList = new ListBox())
                {
                    softwareList.Height = 120;
                    softwareList.FormattingEnabled = true;
                    // Format changes only the text shown: demo entries get a " - versione demo"
                    // suffix. The item itself stays a Due_SoftwareToInstallInfo, so it can be cast
                    // back after confirmation.
                    softwareList.Format += (sender, e) =>
                    {
                        var info = (Due_SoftwareToInstallInfo)e.ListItem;
                        e.Value = info.Demo ? info.ProductName + " - versione demo" : info.ProductName;
                    };
                    // The outer loop over the demo flag puts the three full versions first and
                    // then the three demos, six entries in all, tagged "FULL" or "DEMO"
                    // accordingly.
                    foreach (var demo in new[] { false, true })
                    {
                        foreach (var product in products)
                        {
                            softwareList.Items.Add(new Due_SoftwareToInstallInfo { ProductId = product.Item1, ProductName = product.Item2, ProductVersion = demo ? "DEMO" : "FULL", Demo = demo });
                        }
                    }
                    // Preselecting index 0 means that confirming without any click picks the first
                    // product's full version.
                    softwareList.SelectedIndex = 0;

                    _context.IdDelSoftwareDaInstallare = -1;
                    if (Due_AI_ChoiceDialog.Show(Name, softwareList, "Installa"))
                    {
                        var choice = (Due_SoftwareToInstallInfo)softwareList.SelectedItem;
                        _context.IdDelSoftwareDaInstallare = choice.ProductId;
                        _context.NomeDelSoftwareDaInstallare = choice.ProductName;
                        _context.VersioneDelSoftwareDaInstallare = choice.ProductVersion;
                        _context.WantToInstallDemo = choice.Demo;
                        _log.InfoFormat("Software to install: {0} {1} (id {2})", choice.ProductName, choice.ProductVersion, choice.ProductId);
                    }
                }
            }
            catch (Exception ex)
            {
                // Here the error title reuses the step Name instead of a separate failure title.
                ErrorDescriptor = new Due_ErrorDescriptor(Name,
                                              "Si è verificato un problema durante la selezione del software da installare.",
                                              null, ex, _log);
            }
        }
    }
}
