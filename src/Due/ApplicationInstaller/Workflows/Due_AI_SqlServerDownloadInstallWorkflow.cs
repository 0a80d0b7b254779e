/*
 * Gets a SQL Server setup package, installs it, configures the PC and reboots. When no package
 * path was given, it checks the internet connection. Online, it checks the updater's compatibility
 * with the web service, downloads the package with user-confirmed retries, and decompresses it.
 * Offline, it asks the user to pick a package already on disk. A user-supplied package is first
 * prepared in a temporary location, and that location is deleted after installation. Each failing
 * step reports through OnError and returns, and declining a prompt or failing a context check
 * returns without a message.
 */
using System;
using System.Globalization;
using Due.ApplicationInstaller.Steps;
using Due.Utils;
using Due_Utils.Due.Environment;
using log4net;
using Due.Sys;

namespace Due.ApplicationInstaller.Workflows
{
    public class Due_AI_SqlServerDownloadInstallWorkflow : Due_AI_AWokflow
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(Due_AI_SqlServerDownloadInstallWorkflow));
        /// <summary>
        /// Optional package path; when it has no content, the workflow must download the package or
        /// have the user pick one.
        /// </summary>
        private String sqlServerSetupPackagePath;
        /// <summary>
        /// Handed unchanged to the install step.
        /// </summary>
        private SqlServerOperation _operation;

        public Due_AI_SqlServerDownloadInstallWorkflow(Due_AI_IContext context, SqlServerOperation operation)
            : base(context)
        {
            _operation = operation;
        }

        public Due_AI_SqlServerDownloadInstallWorkflow(Due_AI_IContext context, SqlServerOperation operation, String sqlServerSetupPackagePath)
            : base(context)
        {
            _operation = operation;
            this.sqlServerSetupPackagePath = sqlServerSetupPackagePath;
        }

        private delegate void avvisaRiavvioNecessario();

        public override void Execute()
        {
            _log.Info("Started");

            // These two locals describe the package source from here on. userProvidedPackage also
            // becomes true when the user picks a file offline. The location is later replaced by
            // the prepared temporary copy.
            bool userProvidedPackage = (sqlServerSetupPackagePath.HasContent());
            string sqlServerSetupPackageLocation = sqlServerSetupPackagePath;

            if (!userProvidedPackage)
            {
                OnInfo(20001, "Download di SQL Server", "Verifica della disponibilità della connessione ad internet in corso...");

                // Only the OnLine flag of this step is read below; its Outcome is not checked.
                var interNetConnectionCheck = new Due_AI_InternetConnectionCheck(_context);
                interNetConnectionCheck.Execute();

                OnInfo(20001, "Download di SQL Server", "Verifica della disponibilità della connessione ad internet completata.");


                //Informazioni di sistema
                var systemInfo = new Due_PlatformInfo()
                {
                    CPUArchitecture = Due_EnvironmentInfos.GetWindowsPlatform(),
                    OSLanguageCode = CultureInfo.InstalledUICulture.ThreeLetterWindowsLanguageName, // For a list of names, see Windows Certified Three-Letter Language Abbreviations.
                    OSNativeLanguageCode = CultureInfo.InstalledUICulture.ThreeLetterWindowsLanguageName // For a list of names, see Windows Certified Three-Letter Language Abbreviations.
                };

                // The platform info built above is used only in the offline prompt, where it shows
                // the user the OS architecture and language.
                if (interNetConnectionCheck.OnLine)
                {
                    //Se l'utente ha la connessione ad internet ed esiste una versione più recente del software procede con il suo scaricamento.

                    //Verifica della compatibilita con la versione più recente in circolazione.
                    OnInfo(20001, "Download di SQL Server", "Verifica della versione di {0} in corso...".FormatWith(Program.UpdaterName));

                    var webCompatibilityCheck = new Due_AI_WebServiceCompatibilityCheck(_context);
                    webCompatibilityCheck.Execute();

                    // A failure of the check itself is treated as an error.
                    if (!webCompatibilityCheck.Outcome)
                    {
                        //Errore nella fase di verifica della compatibilità con il webservice di aggiornamento.
                        var msg = webCompatibilityCheck.ErrorDescriptor == null ? null : webCompatibilityCheck.ErrorDescriptor.Message;
                        var ex = webCompatibilityCheck.ErrorDescriptor == null ? null : webCompatibilityCheck.ErrorDescriptor.Error;

                        OnError(20002, "Download di SQL Server", "{0}\nImpossibile continuare.".FormatWith(msg), ex);
                        return;
                    }

                    // An incompatible updater is not reported as an error. A newer bootstrapper is
                    // fetched and the workflow ends without installing anything.
                    if (!(webCompatibilityCheck.IsCompatible))
                    {
                        new Due_AI_DownloadLastBootstrapper(_context).Execute();
                        return;
                    }
                    
                    OnInfo(20001, "Download di SQL Server", "Verifica della versione di {0} completata.".FormatWith(Program.UpdaterName));

                    //Scaricamento della più recente versione di SQL Server.
                    int downloadAttemptCount = 0;
                    bool downloadSucceeded = false;
                    bool userWantsToRetry = false;

                    // Each pass builds a fresh download step. If the file fails the integrity
                    // check, the user is asked whether to retry. For example, if the first pass
                    // fails and the user answers yes, the second pass is titled "... - 2°
                    // tentativo in corso". If the user answers no, the loop ends with
                    // downloadSucceeded false and the method returns at the check below.
                    do
                    {
                        downloadAttemptCount++;

                        if (downloadAttemptCount == 1)
                        {
                            OnInfo(20001, @"Download di SQL Server".FormatWith(), "Download in corso...");

                        }
                        else
                        {
                            OnInfo(20001, @"Download di SQL Server - {0}° tentativo in corso".FormatWith(downloadAttemptCount), "Download in corso...");

                        }

                        var downloader = new Due_AI_DownloadSqlServer(_context);
                        downloader.Execute();

                        // Success is judged by the integrity check of the downloaded file, not by
                        // the step's Outcome.
                        downloadSucceeded = downloader.DownloadedFilePassedIntegrityCheck;

                        if (!downloadSucceeded)
                        {

                            userWantsToRetry =
                                OnUserActionRequested(5741546,
                                    "Download di SQL Server fallito",
                                    "Si è verificato un errore durante il download di SQL Server." +
                                    "\n\nSi desidera riprovare?"
                                    );
                        }
                    }
                    while (!downloadSucceeded & userWantsToRetry);

                    if (!downloadSucceeded)
                        return;

                    OnInfo(20003, "Download di SQL Server", "Download completato.");

                    // Even after a verified download, the upgrade handler must confirm that the
                    // package was downloaded; otherwise the workflow stops silently.
                    if (!(_context.UpgradeHandler.HasSqlServerSetupPackageBeenDownloaded))
                        return;

                    //Decompressione pacchetto di installazione di SQL Server.
                    OnInfo(30001, "Decompressione pacchetto di installazione di SQL Server", "Decompressione in corso...");

                    var decompressor = new Due_AI_DecompressSqlServerPackage(_context);
                    decompressor.Execute();

                    if (!decompressor.Outcome)
                    {
                        //Errore in fase di Decompressione.
                        var msg = decompressor.ErrorDescriptor == null ? null : decompressor.ErrorDescriptor.Message;
                        var ex = decompressor.ErrorDescriptor == null ? null : decompressor.ErrorDescriptor.Error;

                        OnError(30002, "Decompressione pacchetto di installazione di SQL Server", "{0}\nImpossibile continuare.".FormatWith(msg), ex);

                        return;
                    }
                    OnInfo(30003, "Decompressione pacchetto di installazione di SQL Server", "Decompressione completata.");
                    // The same silent stop applies when the handler does not report the package as
                    // decompressed.
                    if (!(_context.UpgradeHandler.HasSqlServerPackageBeenDecompressed))
                        return;
                    
                }
                else
                {

                    //Se l'utente non ha la connessione ad internet chiede di usare un pacchetto precedentemente scaricato.
                    if (OnUserActionRequested(51472,
                        "Nessuna connessione ad internet",
                        "La connessione ad internet non è disponibile, di conseguenza non sarà possibile scaricare il pacchetto di installazione di SQL Server." +
                        "\nÈ comunque possibile continuare se si dispone di un pacchetto di installazione già scaricato in precedenza.\n\nHai un pacchetto di installazione e vuoi continuare?" +
                        "\n\nInformazioni sistema operativo:" +
                        "\n\tArchitettura: " + systemInfo.CPUArchitecture +
                        "\n\tLingua: " + systemInfo.OSNativeLanguageCode
                        ))
                    {
                        //Selezione manuale del pacchetto di installazione.
                        var selezionePacchettoInstallazione = new Due_AI_SelezioneManualePacchettoInstallazioneSqlServer(_context);
                        selezionePacchettoInstallazione.Execute();

                        // Cancelling the file dialog ends the workflow quietly.
                        if (!(selezionePacchettoInstallazione.UserChooseAFile))
                        {
                            //L'utente non ha scelto alcun pacchetto di installazione.
                            return;
                        }

                        // Marking the pick as user-provided sends it through the preparation step
                        // below, just like a path passed to the constructor.
                        userProvidedPackage = true;
                        sqlServerSetupPackageLocation = selezionePacchettoInstallazione.ChoosenFilePath;
                    }
                    else
                        return;
                }

            }

            // Declared outside the if so its temporary folder can be deleted after installation.
            // It stays null for a downloaded package, hence the null-conditional call further
            // down.
            Due_AI_PrepareLocalSqlServerSetupPackage tempPackage = null;
            if (userProvidedPackage)
            {
                tempPackage = new Due_AI_PrepareLocalSqlServerSetupPackage(_context, sqlServerSetupPackageLocation);
                tempPackage.Execute();
                if (tempPackage.Outcome)
                {
                    // From here on, the installer works on the prepared temporary copy instead of
                    // the path the user gave.
                    sqlServerSetupPackageLocation = tempPackage.TempSetupPackageLocation;
                }
                else
                {
                    //Errore in fase di Preparazione.
                    var msg = tempPackage.ErrorDescriptor == null ? null : tempPackage.ErrorDescriptor.Message;
                    var ex = tempPackage.ErrorDescriptor == null ? null : tempPackage.ErrorDescriptor.Error;

                    OnError(30002, "Preparazione all'installazione", "{0}\nImpossibile continuare.".FormatWith(msg), ex);

                    return;
                }
            }

            //Inizio dell'installazione vera e propria
            OnInfo(30001, "Installazione di SQL Server", "Installazione in corso...");

            Due_AI_InstallSqlServer installer = null;

            // A downloaded package is installed through the constructor without a path. A
            // user-provided package passes the prepared location.
            if (!userProvidedPackage)
            {
                installer = new Due_AI_InstallSqlServer(_context, _operation);
            }
            else
            {
                installer = new Due_AI_InstallSqlServer(_context, _operation, sqlServerSetupPackageLocation);
            }

            installer.Execute();
            // The temporary copy is deleted before the install outcome is checked, so it is
            // removed on failure too.
            tempPackage?.DeleteTempFolder();

            if (!installer.Outcome)
            {
                //Errore nella fase di installazione.
                var msg = installer.ErrorDescriptor == null ? null : installer.ErrorDescriptor.Message;
                var ex = installer.ErrorDescriptor == null ? null : installer.ErrorDescriptor.Error;

                OnError(30002, "Installazione di SQL Server", "{0}\nImpossibile continuare.".FormatWith(msg), ex);

                return;
            }

            OnInfo(30001, "Installazione di SQL Server", "Installazione completata.");

            //Configurazione del PC.
            OnInfo(30001, "Installazione di SQL Server", "Configurazione del PC in corso...");

            // Runs only after a successful install. Its failure stops the workflow before the
            // language setup and the reboot.
            var configurazione = new Due_AI_SetRegistrySqlServerInstalled(_context);
            configurazione.Execute();

            if (!configurazione.Outcome)
            {
                //Errore nella fase di configurazione.
                var msg = configurazione.ErrorDescriptor == null ? null : configurazione.ErrorDescriptor.Message;
                var ex = configurazione.ErrorDescriptor == null ? null : configurazione.ErrorDescriptor.Error;

                OnError(30002, "Installazione di SQL Server", "{0}\nImpossibile continuare.".FormatWith(msg), ex);

                return;
            }

            OnInfo(30001, "Installazione di SQL Server", "Configurazione del PC completata.");

            //Configurazione della lingua di default.
            OnInfo(30001, "Installazione di SQL Server", "Configurazione della lingua predefinita in corso...");
            // The outcome of this step is not checked, so a failure here does not prevent the
            // reboot.
            new Due_AI_SetSqlServerDefaultLanguage(_context).Execute();
            OnInfo(30001, "Installazione di SQL Server", "Configurazione della lingua predefinita completata.");

            //Riavvio del pc
            Program.ApplicationContext.ShowMessageBox("Installazione di SQL Server",
                "L'installazione di SQL Server è terminata.\n\nIl computer verrà riavviato, salvare il proprio lavoro e premere OK per continuare.\n\nPer completare l'installazione avviare nuovamente {0} dopo il riavvio.".FormatWith(Program.UpdaterName), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);


            // Runs only after the user has closed the blocking message box above. A failed reboot
            // is reported without the "Impossibile continuare" suffix.
            var riavviaPC = new Due_AI_RebootComputer(_context);
            riavviaPC.Execute();
            if (!riavviaPC.Outcome)
            {
                //Errore nella fase di riavvio.
                var msg = riavviaPC.ErrorDescriptor == null ? null : riavviaPC.ErrorDescriptor.Message;
                var ex = riavviaPC.ErrorDescriptor == null ? null : riavviaPC.ErrorDescriptor.Error;

                OnError(30002, "Installazione di SQL Server", "{0}".FormatWith(msg), ex);
                return;
            }
        }
    }
}
