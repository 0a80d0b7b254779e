/*
 * Installs the prerequisites by running a fixed chain of step objects. Each step is built on the
 * shared context, executed, then read for its Outcome or a flag before the next one starts. With
 * no local package given, it checks the internet connection and the installer's compatibility with
 * the web service, then downloads with user-approved retries and decompresses; when offline, it
 * offers to use a package downloaded earlier. A local package, whether given or picked, is first
 * copied by a prepare step whose temporary folder is deleted after installation. After a
 * successful install it records the result in the registry, tells the user and reboots the
 * computer, and each failure ends Execute through OnError or a plain return.
 */
using System;
using Due.ApplicationInstaller.Steps;
using Due.Sys;
using log4net;

namespace Due.ApplicationInstaller.Workflows
{
    public class Peldelin_AI_PrerequisitesDownloadInstallWorkflow : Due_AI_AWokflow
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(Peldelin_AI_PrerequisitesDownloadInstallWorkflow));

        delegate void avvisaRiavvioNecessario();

        /// <summary>
        /// Optional package path from the second constructor; when HasContent accepts it, Execute
        /// skips the connection check, compatibility check, download and decompression and installs
        /// from this package instead.
        /// </summary>
        private string prerequisitesSetupPackagePath;

        #region (--- Construction ---)

        public Peldelin_AI_PrerequisitesDownloadInstallWorkflow(Due_AI_IContext context)
            : base(context)
        {

        }

        public Peldelin_AI_PrerequisitesDownloadInstallWorkflow(Due_AI_IContext context, string prerequisitesSetupPackagePath)
            : base(context)
        {
            this.prerequisitesSetupPackagePath = prerequisitesSetupPackagePath;
        }

        #endregion

        #region (--- Overrides ---)

        public override void Execute()
        {
            _log.Info("Started");

            // Both locals can be overwritten later by the offline branch, so the installation
            // section below reads these locals and not the field.
            var useForceLocalPackage = Due.Utils.Due_StringUtils.HasContent(this.prerequisitesSetupPackagePath);
            var localPackagePath = this.prerequisitesSetupPackagePath;

            if (!useForceLocalPackage)
            {
                #region (--- Verifica connessione internet ---)

                OnInfo(
                    20001,
                    "Download dei prerequisiti",
                    "Verifica della disponibilità della connessione ad internet in corso..."
                );

                var connectionCheckStep = new Steps.Due_AI_InternetConnectionCheck(this._context);

                connectionCheckStep.Execute();

                OnInfo(
                    20001,
                    "Download dei prerequisiti",
                    "Verifica della disponibilità della connessione ad internet completata."
                );

                // Built before the online branch but read only by the offline prompt, which shows
                // the architecture and language to the user; both language fields hold the
                // installed UI culture's three-letter Windows name, for example ITA on an Italian
                // system.
                var platformInfo = new Due_PlatformInfo();
                platformInfo.CPUArchitecture = Due_Utils.Due.Environment.Due_EnvironmentInfos.GetWindowsPlatform();
                platformInfo.OSLanguageCode = System.Globalization.CultureInfo.InstalledUICulture.ThreeLetterWindowsLanguageName;
                platformInfo.OSNativeLanguageCode = System.Globalization.CultureInfo.InstalledUICulture.ThreeLetterWindowsLanguageName;

                #endregion

                // The connection check reports only through OnLine and its Outcome is not tested
                // here, so an offline result leads to the manual package branch rather than to an
                // error.
                if (connectionCheckStep.OnLine)
                {
                    #region (--- Verifica compatibilità ApplicationInstaller ---)

                    OnInfo(
                        20001,
                        "Download dei prerequisiti",
                        string.Format("Verifica della versione di {0} in corso...", Program.UpdaterName)
                    );

                    var compatibilityCheckStep = new Due_AI_WebServiceCompatibilityCheck(this._context);

                    compatibilityCheckStep.Execute();

                    // Outcome false means the check itself failed and is reported as an error;
                    // IsCompatible false means the check worked but this installer version is
                    // refused, so the latest bootstrapper is downloaded and the workflow ends
                    // without installing anything.
                    if (!compatibilityCheckStep.Outcome)
                    {
                        OnError(
                            20002,
                            "Download dei prerequisiti",
                            string.Format("{0}\nImpossibile continuare.", compatibilityCheckStep.ErrorDescriptor?.Message),
                            compatibilityCheckStep.ErrorDescriptor?.Error
                        );

                        return;
                    }

                    if (!compatibilityCheckStep.IsCompatible)
                    {
                        var downloadAggiornamentoAIStep = new Steps.Due_AI_DownloadLastBootstrapper(this._context);

                        downloadAggiornamentoAIStep.Execute();

                        return;
                    }

                    OnInfo(
                        20001,
                        "Download dei prerequisiti",
                        string.Format("Verifica della versione di {0} completata.", Program.UpdaterName)
                    );

                    #endregion

                    #region (--- Download del software ---)

                    // Retry loop where each pass creates a new download step. Example: the first
                    // attempt fails its integrity check and the user answers yes, so attemptCount
                    // becomes 2 and the title reads "2° tentativo in corso"; if the user then
                    // answers no, the loop ends with downloadSucceeded false. needRetryAnswer is
                    // set only after a failure, and a success leaves the loop whatever its old
                    // value.
                    var attemptCount = 0;
                    var downloadSucceeded = false;
                    var needRetryAnswer = false;
                    do
                    {
                        attemptCount++;

                        if (attemptCount == 1)
                        {
                            OnInfo(
                                20001,
                                string.Format("Download dei prerequisiti"),
                                "Download in corso..."
                            );
                        }
                        else
                        {
                            OnInfo(
                                20001,
                                string.Format("Download dei prerequisiti - {0}° tentativo in corso", attemptCount),
                                "Download in corso..."
                            );
                        }

                        var downloadSetupPackageStep = new Steps.Due_AI_DownloadPrerequisites(this._context);

                        downloadSetupPackageStep.Execute();

                        // Success is judged only by the integrity check, so a file that arrives
                        // but fails the check counts as a failed attempt.
                        downloadSucceeded = downloadSetupPackageStep.DownloadedFilePassedIntegrityCheck;

                        if (!downloadSucceeded)
                        {
                            needRetryAnswer = OnUserActionRequested(
                                5741546,
                                "Download dei prerequisiti fallito",
                                "Si è verificato un errore durante il download dei prerequisiti.\n\nSi desidera riprovare?"
                            );
                        }
                    }
                    while (!downloadSucceeded && needRetryAnswer);

                    // A refused retry ends the workflow with no OnError, since the user has just
                    // answered the failure prompt.
                    if (!downloadSucceeded)
                    {
                        return;
                    }

                    OnInfo(
                        20003,
                        "Download dei prerequisiti",
                        "Download completato."
                    );

                    #endregion

                    // se non necessiti di aggiornamento dei prerequisiti, esci
                    if (!this._context.UpgradeHandler.HasPrerequisitesPackageBeenDownloaded)
                    {
                        // Returning here also skips installation, the registry mark and the
                        // reboot.
                        return;
                    }

                    #region (--- Decompressione setup ---)

                    OnInfo(
                        30001,
                        "Decompressione pacchetto di installazione dei prerequisiti",
                        "Decompressione in corso..."
                    );

                    // Runs only after a completed download, and two tests follow: Outcome false is
                    // reported as an error, while HasPrerequisitesPackageBeenDecompressed false
                    // below ends the workflow silently.
                    var decompressPackageStep = new Steps.Due_AI_DecompressPrerequisitesPackage(this._context);

                    decompressPackageStep.Execute();

                    if (!decompressPackageStep.Outcome)
                    {
                        OnError(
                            30002,
                            "Decompressione pacchetto di installazione dei prerequisiti",
                            string.Format("{0}\nImpossibile continuare.", decompressPackageStep.ErrorDescriptor?.Message),
                            decompressPackageStep.ErrorDescriptor?.Error
                        );

                        return;
                    }

                    OnInfo(
                        30003,
                        "Decompressione pacchetto di installazione dei prerequisiti",
                        "Decompressione completata."
                    );

                    // se la decompressione non è andata esci
                    if (!this._context.UpgradeHandler.HasPrerequisitesPackageBeenDecompressed)
                    {
                        return;
                    }

                    #endregion
                }
                else
                {
                    #region (--- Download pacchetto disconnesso ---)

                    // la connessione non è disponibile

                    var userChoice = OnUserActionRequested(
                        51472,
                        "Nessuna connessione ad internet",
                        "La connessione ad internet non è disponibile, di conseguenza non sarà possibile scaricare il pacchetto di installazione.\nÈ comunque possibile continuare se si dispone di un pacchetto di installazione già scaricato in precedenza.\n\nHai un pacchetto di installazione e vuoi continuare?\n\nInformazioni sistema operativo:\n\tArchitettura: " + platformInfo.CPUArchitecture + "\n\tLingua: " + platformInfo.OSNativeLanguageCode
                    );

                    // Answering no, or leaving the file picker without a file, ends the workflow
                    // without an error.
                    if (userChoice)
                    {
                        var selezioneManualeStep = new Steps.Due_AI_SelezioneManualePacchettoInstallazionePrerequisiti(this._context);
                        selezioneManualeStep.Execute();

                        if (!selezioneManualeStep.UserChooseAFile)
                        {
                            return;
                        }
                        else
                        {
                            // Setting the flag routes the picked file through the same prepare
                            // step that is used for a package passed to the constructor.
                            useForceLocalPackage = true;
                            localPackagePath = selezioneManualeStep.ChoosenFilePath;
                        }
                    }
                    else
                    {
                        return;
                    }

                    #endregion
                }
            }

            // Stays null on the download path, so the null-conditional call after installation
            // deletes a temporary folder only when a prepare step created one.
            Due_AI_PrepareLocalPrerequisiteSetupPackage prepareSetupPackageStep = null;
            if (useForceLocalPackage)
            {
                #region (--- Preparazione setup ---)

                prepareSetupPackageStep = new Due_AI_PrepareLocalPrerequisiteSetupPackage(this._context, localPackagePath);

                prepareSetupPackageStep.Execute();

                if (prepareSetupPackageStep.Outcome)
                {
                    // From here on localPackagePath names the temporary copy, and that copy is
                    // what the install step receives.
                    localPackagePath = prepareSetupPackageStep.TempSetupPackageLocation;
                }
                else
                {
                    OnError(
                        30002,
                        "Preparazione all'installazione",
                        string.Format("{0}\nImpossibile continuare.", prepareSetupPackageStep.ErrorDescriptor?.Message),
                        prepareSetupPackageStep.ErrorDescriptor?.Error
                    );

                    return;
                }

                #endregion
            }

            #region (--- Installazione del prerequisito ---)

            OnInfo(
                30001,
                "Installazione dei prerequisiti",
                "Installazione in corso..."
            );

            Steps.Due_AI_InstallPrerequisites prerequisitesInstallationStep = null;

            // The single-argument constructor gets no package path; the two-argument form gets the
            // prepared temporary copy.
            if (!useForceLocalPackage)
            {
                prerequisitesInstallationStep = new Steps.Due_AI_InstallPrerequisites(this._context);
            }
            else
            {
                prerequisitesInstallationStep = new Steps.Due_AI_InstallPrerequisites(this._context, localPackagePath);
            }

            prerequisitesInstallationStep.Execute();
            // Cleanup runs before Outcome is tested, so the temporary folder is removed whether
            // installation succeeded or failed, provided Execute returns.
            prepareSetupPackageStep?.DeleteTempFolder();

            if (!prerequisitesInstallationStep.Outcome)
            {
                OnError(
                    30002,
                    "Installazione dei prerequisiti",
                    string.Format("{0}\nImpossibile continuare.", prerequisitesInstallationStep.ErrorDescriptor?.Message),
                    prerequisitesInstallationStep.ErrorDescriptor?.Error
                );

                return;
            }

            OnInfo(
                30001,
                "Installazione dei prerequisiti",
                "Installazione completata.");

            OnInfo(
                30001,
                "Installazione dei prerequisiti",
                "Configurazione del PC in corso..."
            );

            // registra l'avvenuta installazione dei prerequisiti
            var setPrerequisitesInstalledStep = new Due_AI_SetRegistryPrerequisitesInstalled(this._context);

            // The registry mark is written only after a successful install, and a failure here
            // stops before the reboot notice.
            setPrerequisitesInstalledStep.Execute();

            if (!setPrerequisitesInstalledStep.Outcome)
            {
                OnError(
                    30002,
                    "Installazione dei prerequisiti",
                    string.Format("{0}\nImpossibile continuare.", setPrerequisitesInstalledStep.ErrorDescriptor?.Message),
                    setPrerequisitesInstalledStep.ErrorDescriptor?.Error
                );

                return;
            }

            OnInfo(
                30001,
                "Installazione dei prerequisiti",
                "Configurazione del PC completata."
            );

            // The notice comes before the reboot step, so the user is told to save work and to
            // start Program.UpdaterName again after the restart before the machine goes down.
            Program.ApplicationContext.ShowMessageBox(
                    "Installazione dei prerequisiti",
                    string.Format("L'installazione dei prerequisiti è terminata.\n\nIl computer verrà riavviato, salvare il proprio lavoro e premere OK per continuare.\n\nPer completare l'installazione avviare nuovamente {0} dopo il riavvio.", Program.UpdaterName),
                    System.Windows.Forms.MessageBoxButtons.OK,
                    System.Windows.Forms.MessageBoxIcon.Information
            );

            // riavvia il computer
            var rebootComputerStep = new Steps.Due_AI_RebootComputer(this._context);

            rebootComputerStep.Execute();

            // Unlike the other error reports, this message is passed without the "Impossibile
            // continuare" suffix.
            if (!rebootComputerStep.Outcome)
            {
                OnError(
                    30002,
                    "Installazione dei prerequisiti",
                    rebootComputerStep.ErrorDescriptor?.Message,
                    rebootComputerStep.ErrorDescriptor?.Error
                );

                return;
            }

            #endregion
        }

        #endregion
    }
}
