/*
 * Asks the upgrade server, through the context's UpgradeHandler, whether a newer version is
 * available, after first checking that the server is online. The discovery response feeds three
 * results: SqlCommands on this step, and InstallationDate and UpdateFound on the shared context.
 * Exceptions are turned into ErrorDescriptor, and a missing-licence reply is told apart from other
 * failures by its message text.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Due.ApplicationInfo;
using Due.BootStrapper;
using Due.Utils;

namespace Due.ApplicationInstaller.Steps
{
    public class Due_AI_DiscoverAvailableUpdate : Due_AI_AWorkflowStep
    {
        private static readonly log4net.ILog _log = log4net.LogManager.GetLogger(typeof (Due_AI_DiscoverAvailableUpdate));

        public override string Name
        {
            get { return "Verifica della disponibilità di aggiornamenti"; }
        }

        /// <summary>
        /// Set only when the discovery response carries version info; otherwise it keeps whatever
        /// value it had before this run, which is null on a new step.
        /// </summary>
        public List<UpgradeCommand> SqlCommands { get; set; }


        public Due_AI_DiscoverAvailableUpdate(Due_AI_IContext context) : base(context)
        {
            if (context.UpgradeHandler == null) throw new ArgumentException("context.UpgradeHandler can not be null");
        }


        protected override void InternalExecute()
        {
            try
            {
                //verifico se il server risponde
                if (!_context.UpgradeHandler.Proxy.IsUpgradeServerOnline())
                {
                    // When the server is offline the step returns early, so UpdateFound and
                    // InstallationDate on the context are left unchanged.
                    ErrorDescriptor = new Due_ErrorDescriptor("Verifica della disponibilità di aggiornamenti fallita",
                                                               "Il server degli aggiornamenti non è disponibile",
                                                               log: _log);
                    return;
                }

                _log.Info("Discovering upgrade availability...");

                //faccio la discover 
                DiscoverResponse response = _context.UpgradeHandler.Discover();

                //cerco i comandi
                if (response != null &&
                    response.due_SoftwareDownloadableVersionInfo != null)
                {
                    SqlCommands = response.due_SoftwareDownloadableVersionInfo.SqlCommands;
                }

                //mi salvo se è stato trovato un aggiornamento
                Boolean updateFound = (response != null && response.IsAvailableUpgrade);

                //registro la data di installazione
                if (response != null && response.due_SoftwareDownloadableVersionInfo != null)
                {
                    _context.InstallationDate = response.due_SoftwareDownloadableVersionInfo.InstallationDate;
                }
                else
                {
                    // Cleared explicitly so that a response without version info never leaves an
                    // earlier date on the context.
                    _context.InstallationDate = null;
                }

                _log.Info(string.Format("Upgrade available: {0}", updateFound));
                // A null response counts as no update found, so UpdateFound is set to false rather
                // than left unset.
                _context.UpdateFound = updateFound;
            }
            catch (Exception err)
            {
                // The licence case is recognised only by this substring of the exception message,
                // and any other wording falls to the generic branch below. The original exception
                // is kept as the inner exception of the new InvalidOperationException.
                if (err.Message.Contains("Licensed customer not found using -License Key = "))
                {
                    ErrorDescriptor = new Due_ErrorDescriptor("Verifica della disponibilità di aggiornamenti fallita",
                                                               "Il server non ha trovato una licenza valida nel database delle licenze.",
                                                               exc: new InvalidOperationException("Il server non ha trovato una licenza valida nel database delle licenze.", err), log: _log);
                }
                else
                {
                    ErrorDescriptor = new Due_ErrorDescriptor("Verifica della disponibilità di aggiornamenti fallita",
                                                               "Si è verificato un errore durante la verifica della disponibilità degli aggiornamenti.",
                                                               exc: err, log: _log);
                }
            }
        }
    }
}
