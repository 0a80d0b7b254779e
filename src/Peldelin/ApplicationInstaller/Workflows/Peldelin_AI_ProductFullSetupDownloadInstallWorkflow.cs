/*
 * Installs a product chosen by the user, then sets up the installer and shortcuts around it and
 * may move on to demo installation. A selection step first stores the chosen id, name and version
 * in the shared context, and an id of -1 ends the workflow. The rest follows the same chain as the
 * prerequisites workflow: with no local package, a connection check, a compatibility check, a
 * download with user-approved retries and a decompression; when offline, a package downloaded
 * earlier can be picked; a local package is copied to a temporary folder that is deleted after
 * installation. Once installation succeeds, installation info is reloaded. If the product then
 * reports itself installed, the installer copies itself next to the product folder when needed,
 * adds missing desktop shortcuts and may run Due_AI_DemoManagementWorkflow. The private helpers
 * all derive the same target path: the parent of ProductExecutableFolderPath joined with the file
 * name of the installer's own assembly.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Due.ApplicationInstaller.Steps;
using Due.Sys;
using Due.Utils;
using log4net;

namespace Due.ApplicationInstaller.Workflows
{
    public class Peldelin_AI_ProductFullSetupDownloadInstallWorkflow : Due_AI_AWokflow
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(Peldelin_AI_ProductFullSetupDownloadInstallWorkflow));

        /// <summary>
        /// Filled from the context after the selection step; -1 means no product was chosen.
        /// </summary>
        private int idOfSoftwareToInstall;

        /// <summary>
        /// Used in every progress title and passed to the download, decompression and install steps
        /// and to the demo workflow.
        /// </summary>
        private string nameOfSoftwareToInstall;

        /// <summary>
        /// Passed only to the install step.
        /// </summary>
        private string versionOfSoftwareToInstall;

        /// <summary>
        /// Optional package path from the second constructor; when HasContent accepts it, the
        /// online and offline branches are skipped and installation uses this package after the
        /// prepare step.
        /// </summary>
        private string productFullSetupPackagePath;

        #region (--- Construction ---)

        /// <summary>
        /// With this constructor the workflow always goes through product selection and, when
        /// online, through the download path.
        /// </summary>
        public Peldelin_AI_ProductFullSetupDownloadInstallWorkflow(Due_AI_IContext context)
            : base(context)
        {

        }

        public Peldelin_AI_ProductFullSetupDownloadInstallWorkflow(Due_AI_IContext context, string productFullSetupPackagePath)
            : base(context)
        {
            this.productFullSetupPackagePath = productFullSetupPackagePath;
        }

        #endregion

        #region (--- Overrides ---)

        /// <summary>
        /// Every failure path returns early; some exits, such as a refused retry, a cancelled
        /// choice or a declined offline prompt, show no error at all.
        /// </summary>
        public override void Execute()
        {
            _log.Info("Started");

            var useForceLocalPackage = Due.Utils.Due_StringUtils.HasContent(this.productFullSetupPackagePath);
            var localPackagePath = this.productFullSetupPackagePath;
            
            // Runs before the package check, so the user selects a product even when a local
            // package was given.
            var selezioneSoftwareDaInstallareStep = new Steps.Due_AI_SelezioneSoftwareDaInstallare(this._context);

            selezioneSoftwareDaInstallareStep.Execute();

            if (!selezioneSoftwareDaInstallareStep.Outcome)
            {
                OnError(
                    20002,
                    string.Format("Download di {0}", nameOfSoftwareToInstall),
                    string.Format("{0}\nImpossibile continuare.", selezioneSoftwareDaInstallareStep.ErrorDescriptor?.Message),
                    selezioneSoftwareDaInstallareStep.ErrorDescriptor?.Error
                );

                return;
            }

            // These reads must come after the selection step, which writes the three values into
            // the context.
            this.idOfSoftwareToInstall = this._context.IdDelSoftwareDaInstallare;
            this.nameOfSoftwareToInstall = this._context.NomeDelSoftwareDaInstallare;
            this.versionOfSoftwareToInstall = this._context.VersioneDelSoftwareDaInstallare;

            // Checked after Outcome, because the selection step can succeed and still report -1;
            // that ends the workflow with no message and before any network access.
            if (this.idOfSoftwareToInstall == -1)
            {
                // nessun prodotto da installare scelto, preferito annullamento workflow
                return;
            }

            if (!useForceLocalPackage)
            {
                #region (--- Verifica connessione internet --- )

                OnInfo(
                    20001,
                    string.Format("Download di {0}", nameOfSoftwareToInstall),
                    "Verifica della disponibilità della connessione ad internet in corso..."
                );

                var connectionCheckStep = new Steps.Due_AI_InternetConnectionCheck(this._context);

                connectionCheckStep.Execute();

                OnInfo(
                    20001,
                    string.Format("Download di {0}",nameOfSoftwareToInstall),
                    "Verifica della disponibilità della connessione ad internet completata."
                );

                #endregion

                // OnLine false leads to the manual package choice, not to an error.
                if (connectionCheckStep.OnLine)
                {
                    #region (--- Verifica compatibilità ApplicationInstaller ---)

                    OnInfo(
                        20001,
                        string.Format("Download di {0}",nameOfSoftwareToInstall),
                        string.Format("Verifica della versione di {0} in corso...", Program.UpdaterName)
                    );

                    var compatibilityCheckStep = new Due_AI_WebServiceCompatibilityCheck(this._context);

                    compatibilityCheckStep.Execute();

                    // Outcome false is an error from the check itself; IsCompatible false
                    // downloads the latest bootstrapper and ends the workflow without installing.
                    if (!compatibilityCheckStep.Outcome)
                    {
                        OnError(
                            20002,
                            string.Format("Download di {0}",nameOfSoftwareToInstall),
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
                        string.Format("Download di {0}",nameOfSoftwareToInstall),
                        string.Format("Verifica della versione di {0} completata.", Program.UpdaterName)
                    );

                    #endregion

                    #region (--- Download completo del software ---)

                    // Same retry pattern as the prerequisites download: a new step on each
                    // attempt, the attempt number in the title from the second pass on, and a
                    // refusal to retry ends the workflow with no OnError. Example: attempts 1 and
                    // 2 fail and the user answers yes then no, so the loop stops with attemptCount
                    // at 2.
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
                                string.Format("Download di {0}",nameOfSoftwareToInstall),
                                "Download in corso..."
                            );
                        }
                        else
                        {
                            OnInfo(
                                20001,
                                string.Format("Download di {0} - {1}° tentativo in corso", nameOfSoftwareToInstall, attemptCount),
                                "Download in corso..."
                            );
                        }

                        // The product name, the id and DueInfoManager.Reseller are evaluated again
                        // on every attempt, since the step is built inside the loop.
                        var downloadSetupPackageStep = new Steps.Due_AI_DownloadFullProductSetup(this._context, this.nameOfSoftwareToInstall, this.idOfSoftwareToInstall, this._context.DueInfoManager.Reseller);

                        downloadSetupPackageStep.Execute();

                        // Only the integrity check decides whether the attempt succeeded.
                        downloadSucceeded = downloadSetupPackageStep.DownloadedFilePassedIntegrityCheck;

                        if (!downloadSucceeded)
                        {
                            needRetryAnswer = OnUserActionRequested(
                                5741546,
                                string.Format("Download di {0} fallito", nameOfSoftwareToInstall),
                                string.Format("Si è verificato un errore durante il download di {0}.\n\nSi desidera riprovare?", nameOfSoftwareToInstall)
                            );
                        }
                    }
                    while (!downloadSucceeded && needRetryAnswer);

                    if (!downloadSucceeded)
                    {
                        return;
                    }

                    OnInfo(
                        20003,
                        string.Format("Download di {0}",nameOfSoftwareToInstall),
                        "Download completato."
                    );

                    #endregion

                    // se non necessiti di aggiornamento del software, esci
                    if (!this._context.UpgradeHandler.HasProductFullSetupPackageBeenDownloaded)
                    {
                        // Returning here also skips installation, shortcuts and demos.
                        return;
                    }

                    #region (--- Decompressione setup ---)

                    OnInfo(
                        30001,
                        string.Format("Decompressione pacchetto di installazione di {0}",nameOfSoftwareToInstall),
                        "Decompressione in corso..."
                    );

                    // Gets the product name along with the context; Outcome false is reported as
                    // an error, while HasProductFullSetupPackageBeenDecompressed false below ends
                    // the workflow silently.
                    var decompressPackageStep = new Steps.Due_AI_DecompressFullProductSetupPackage(this._context, this.nameOfSoftwareToInstall);

                    decompressPackageStep.Execute();

                    if (!decompressPackageStep.Outcome)
                    {
                        OnError(
                            30002,
                            string.Format("Decompressione pacchetto di installazione di {0}",nameOfSoftwareToInstall),
                            string.Format("{0}\nImpossibile continuare.", decompressPackageStep.ErrorDescriptor?.Message),
                            decompressPackageStep.ErrorDescriptor?.Error
                        );

                        return;
                    }

                    OnInfo(
                        30003,
                        string.Format("Decompressione pacchetto di installazione di {0}",nameOfSoftwareToInstall),
                        "Decompressione completata."
                    );

                    // se la decompressione non è andata esci
                    if (!this._context.UpgradeHandler.HasProductFullSetupPackageBeenDecompressed)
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
                        "La connessione ad internet non è disponibile, di conseguenza non sarà possibile scaricare il pacchetto di installazione.\nÈ comunque possibile continuare se si dispone di un pacchetto di installazione già scaricato in precedenza.\n\nHai un pacchetto di installazione e vuoi continuare?"
                    );

                    // Answering no, or leaving the file picker without a file, ends the workflow
                    // without an error; unlike the prerequisites prompt, this one shows no system
                    // information.
                    if (userChoice)
                    {
                        var selezioneManualeStep = new Steps.Due_AI_SelezioneManualePacchettoInstallazioneSoftwareFull(this._context);
                        selezioneManualeStep.Execute();

                        if (!selezioneManualeStep.UserChooseAFile)
                        {
                            return;
                        }
                        else
                        {
                            // Routes the picked file through the same prepare step as a package
                            // given to the constructor.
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

            // Null unless a local package is used, so the later null-conditional cleanup runs only
            // when a temporary folder exists.
            Due_AI_PrepareLocalFullSoftwareSetupPackage prepareSetupPackageStep = null;
            if (useForceLocalPackage)
            {
                #region (--- Preparazione setup ---)

                prepareSetupPackageStep = new Due_AI_PrepareLocalFullSoftwareSetupPackage(this._context, localPackagePath);

                prepareSetupPackageStep.Execute();

                if (prepareSetupPackageStep.Outcome)
                {
                    // The install step receives this temporary copy, not the original path.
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

            #region (--- Installazione della versione full ---)
            OnInfo(
                30001,
                string.Format("Installazione di {0}", nameOfSoftwareToInstall),
                "Installazione in corso..."
            );

            Steps.Due_AI_InstallFullProduct installFullStep = null;

            // Without a local package the install step gets only the name and version; with one it
            // also gets the prepared temporary path.
            if (!useForceLocalPackage)
            {
                installFullStep = new Steps.Due_AI_InstallFullProduct(this._context, this.nameOfSoftwareToInstall, this.versionOfSoftwareToInstall);
            }
            else
            {
                installFullStep = new Steps.Due_AI_InstallFullProduct(this._context, this.nameOfSoftwareToInstall, this.versionOfSoftwareToInstall, localPackagePath);
            }

            installFullStep.Execute();
            // Deletes the temporary folder before Outcome is checked, so cleanup happens on
            // success and on failure alike, as long as Execute returns.
            prepareSetupPackageStep?.DeleteTempFolder();

            // An install failure is reported and stops before installation info is refreshed, so
            // no copy, shortcut or demo step runs.
            if (!installFullStep.Outcome)
            {
                OnError(
                    30002,
                    string.Format("Installazione di {0}", nameOfSoftwareToInstall),
                    string.Format("{0}\nImpossibile continuare.", installFullStep.ErrorDescriptor?.Message),
                    installFullStep.ErrorDescriptor?.Error
                );

                return;
            }

            OnInfo(
                30001,
                string.Format("Installazione di {0}", nameOfSoftwareToInstall),
                "Installazione completata.");

            // ricarica informazioni sull'installazione dal registro
            this._context.DueInfoManager.Refresh();

            // Read after Refresh so it reflects the installation just done; when false, only a
            // debug line is logged and no installer copy, shortcut or demo step follows, with no
            // error shown.
            if (this._context.DueInfoManager.IsInstalled)
            {
                _log.DebugFormat("{0} is installed", nameOfSoftwareToInstall);

                _log.Info("Software is installed, checking Application Installer location...");

                // Copying happens only when the installer is not already running from the target
                // path and the target file is missing or has a lower FileVersion. Example: running
                // from C:\Downloads\Setup.exe with no C:\App\Setup.exe present gives false and
                // true, so the file is copied.
                var currentProcessExecutableInVelrovelDirectory  = IsThisProcessExecutableInVelrovelDirectory();

                var mustCopyExecutableFileInVelrovelDirectory = MustDeployExecutableInVelrovelDirectory();

                // se il software è installato ma non è stata rilevata la presenza dell'application installer nella directory di default, ne viene fatta una copia
                if (!currentProcessExecutableInVelrovelDirectory && mustCopyExecutableFileInVelrovelDirectory)
                {
                    _log.Info("Deploy Application Installer in proper location");

                    DeployExecutableInVelrovelDirectory();
                }

                // Each shortcut is created only when ExistShortcutInDesktop reports none with that
                // name, so a repeated install does not add another.
                if (MustCreateShortcutInDesktop())
                {
                    _log.Info("Creating shortcut in desktop");

                    CreateShortcutInDesktop();
                }

                if (MustCreateDemoManagementShortcutInDesktop())
                {
                    _log.Info("Creating demo management shortcut in desktop");

                    CreateDemoManagementShortcutInDesktop();
                }

                // The || short-circuits: when WantToInstallDemo is already true the user is not
                // asked; otherwise a no answer skips the demo setup.
                if (this._context.WantToInstallDemo ||
                        OnUserActionRequested(51436, "Installazione del software", "L'installazione del software è terminata.\n\nVuoi vedere le demo disponibili?"))
                {
                    #region (--- Verifica connessione internet ---)

                    OnInfo(
                        20001,
                        "Installazione demo",
                        "Verifica della disponibilità della connessione ad internet in corso..."
                    );

                    // A fresh connection check, separate from the one before the download; it also
                    // runs when a local package was used.
                    var connectionCheckStep = new Steps.Due_AI_InternetConnectionCheck(this._context);

                    connectionCheckStep.Execute();

                    OnInfo(
                        20001,
                        "Installazione demo",
                        "Verifica della disponibilità della connessione ad internet completata."
                    );

                    // Installation is already complete at this point, so being offline only skips
                    // the demo part, with a warning box instead of OnError.
                    if (!connectionCheckStep.OnLine)
                    {
                        Program.ApplicationContext.ShowMessageBox(
                            "Installazione demo",
                            "Per l'installazione delle demo è necessaria una connessione ad internet.",
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Warning
                        );

                        return;
                    }

                    #endregion

                    // mostra riepilogo per verificare se ci sono demo applicabili, poi carica la lista
                    var demoManagemenWorkflow = new Due_AI_DemoManagementWorkflow(this._context, nameOfSoftwareToInstall);
                    demoManagemenWorkflow.Execute();
                }
            }
            else
            {
                _log.DebugFormat("{0} is NOT installed", nameOfSoftwareToInstall);
            }

            #endregion
        }

        #endregion

        #region (--- Utils ---)

        /// <summary>
        /// Returns true only if the installer's own assembly sits directly in the parent of the
        /// product executable folder, compared without regard to case. Returns false when that
        /// folder does not exist.
        /// </summary>
        private bool IsThisProcessExecutableInVelrovelDirectory()
        {
            // GetParent goes one level up, so C:\App\Bin gives C:\App; with a trailing separator,
            // C:\App\Bin\ gives C:\App\Bin instead, because .NET treats the text after the last
            // separator as the name.
            var applicationInstallerDefaultDirectory = Directory.GetParent(this._context.DueInfoManager.ProductExecutableFolderPath);

            _log.Debug("applicationInstallerDefaultDirectory = " + applicationInstallerDefaultDirectory.FullName);

            // se la directory di default di velrovel esiste
            if (applicationInstallerDefaultDirectory.Exists)
            {
                // recupera l'assembly corrente
                var currentAssembly = typeof(Program).Assembly; // the installer itself (also when Program.Run is called by a host)
                if (currentAssembly != null)
                {
                    // ne ricava il percorso fisico
                    var currentExecutableFilePath = currentAssembly.Location;

                    _log.Debug("currentExecutableFilePath = " + currentExecutableFilePath);

                    var currentExecutableFileName = Path.GetFileName(currentExecutableFilePath);

                    _log.Debug("currentExecutableFileName = " + currentExecutableFileName);

                    var finalExecutableFilePath = Path.Combine(applicationInstallerDefaultDirectory.FullName, currentExecutableFileName);

                    _log.Debug("finalExecutableFilePath = " + finalExecutableFilePath);

                    // Example: an assembly at C:\Downloads\Setup.exe against the target
                    // C:\App\Setup.exe gives false, while C:\APP\setup.exe against
                    // C:\App\Setup.exe gives true.
                    return finalExecutableFilePath.Equals(currentExecutableFilePath, StringComparison.InvariantCultureIgnoreCase);
                }
            }

            // di default la risposta è no
            return false;
        }

        /// <summary>
        /// Decides whether the running installer should be copied to the target path. Returns true
        /// when the product's parent folder exists and the target file is missing or has a lower
        /// FileVersion; returns false when that folder is missing or the target has the same or a
        /// newer version.
        /// </summary>
        private bool MustDeployExecutableInVelrovelDirectory()
        {
            var applicationInstallerDefaultDirectory = Directory.GetParent(this._context.DueInfoManager.ProductExecutableFolderPath);

            _log.Debug("applicationInstallerDefaultDirectory = " + applicationInstallerDefaultDirectory.FullName);

            // se la directory di default di velrovel esiste
            if (applicationInstallerDefaultDirectory.Exists)
            {
                // recupera l'assembly corrente
                var currentAssembly = typeof(Program).Assembly; // the installer itself (also when Program.Run is called by a host)
                if (currentAssembly != null)
                {
                    // ne ricava il percorso fisico
                    var currentExecutableFilePath = currentAssembly.Location;

                    _log.Debug("currentExecutableFilePath = " + currentExecutableFilePath);

                    var currentExecutableFileName = Path.GetFileName(currentExecutableFilePath);

                    _log.Debug("currentExecutableFileName = " + currentExecutableFileName);

                    var finalExecutableFilePath = Path.Combine(applicationInstallerDefaultDirectory.FullName, currentExecutableFileName);

                    _log.Debug("finalExecutableFilePath = " + finalExecutableFilePath);

                    // verifica se el'executable esiste
                    bool applicationInstallerExecutableFound = File.Exists(finalExecutableFilePath);

                    // se l'executable è stato trovato
                    bool currentVersionIsTheSameOfDefaultLocation = false;
                    if (applicationInstallerExecutableFound)
                    {
                        // ricava le versioni del process corrente e dell'executable nella directroy di default
                        var currentVersion = new Version(FileVersionInfo.GetVersionInfo(currentExecutableFilePath).FileVersion);
                        var executableInDefaultLocationVersion = new Version(FileVersionInfo.GetVersionInfo(finalExecutableFilePath).FileVersion);

                        // notifica se la versione del process corrente è NEWER (COPIA) o OLDER (NON COPIA) rispetto alla controparte nella directory di default
                        currentVersionIsTheSameOfDefaultLocation = (executableInDefaultLocationVersion >= currentVersion);
                    }

                    // se l'executable non esiste o se la versione dell'executable nella directory di distribuzione è MINORE (~OLDER) di quella del process corrente
                    if (applicationInstallerExecutableFound)
                    {
                        return !currentVersionIsTheSameOfDefaultLocation;
                    }

                    // in ogni altro caso
                    return true;
                }
            }

            // di default la risposta è no
            return false;
        }

        /// <summary>
        /// Overwrites any existing copy at the target; this is only called after
        /// MustDeployExecutableInVelrovelDirectory asked for it.
        /// </summary>
        private void DeployExecutableInVelrovelDirectory()
        {
            // Recomputes the target path the same way; if the product's parent folder is missing,
            // nothing is copied and no error is raised.
            var applicationInstallerDefaultDirectory = Directory.GetParent(this._context.DueInfoManager.ProductExecutableFolderPath);

            _log.Debug("applicationInstallerDefaultDirectory = " + applicationInstallerDefaultDirectory.FullName);

            // se la directory di default di velrovel esiste
            if (applicationInstallerDefaultDirectory.Exists)
            {
                // recupera l'assembly corrente
                var currentAssembly = typeof(Program).Assembly; // the installer itself (also when Program.Run is called by a host)
                if (currentAssembly != null)
                {
                    // ne ricava il percorso fisico
                    var currentExecutableFilePath = currentAssembly.Location;

                    _log.Debug("currentExecutableFilePath = " + currentExecutableFilePath);

                    var currentExecutableFileName = Path.GetFileName(currentExecutableFilePath);

                    _log.Debug("currentExecutableFileName = " + currentExecutableFileName);

                    var finalExecutableFilePath = Path.Combine(applicationInstallerDefaultDirectory.FullName, currentExecutableFileName);

                    _log.Debug("finalExecutableFilePath = " + finalExecutableFilePath);

                    // esegui la copia
                    _log.Debug("Copying Application Installer to default folder...");

                    // Only the assembly file itself is copied; any files next to it are not.
                    File.Copy(currentExecutableFilePath, finalExecutableFilePath, true);
                }
            }
        }

        private bool MustCreateShortcutInDesktop()
        {
            return !Due_FileSystemUtils.ExistShortcutInDesktop(Program.UpdaterName);
        }

        /// <summary>
        /// The shortcut points at the target path in the product's parent folder, the same path
        /// DeployExecutableInVelrovelDirectory writes, and not at the running assembly; nothing is
        /// created when that folder is missing.
        /// </summary>
        private void CreateShortcutInDesktop()
        {
            // percorso di default in cui velrovel è installato
            var applicationInstallerDefaultDirectory = Directory.GetParent(this._context.DueInfoManager.ProductExecutableFolderPath);

            _log.Debug("applicationInstallerDefaultDirectory = " + applicationInstallerDefaultDirectory.FullName);

            // se la directory di default di velrovel esiste
            if (applicationInstallerDefaultDirectory.Exists)
            {
                // recupera l'assembly corrente
                var currentAssembly = typeof(Program).Assembly; // the installer itself (also when Program.Run is called by a host)
                if (currentAssembly != null)
                {
                    // ne ricava il percorso fisico
                    var currentExecutableFilePath = currentAssembly.Location;

                    _log.Debug("currentExecutableFilePath = " + currentExecutableFilePath);

                    var currentExecutableFileName = Path.GetFileName(currentExecutableFilePath);

                    _log.Debug("currentExecutableFileName = " + currentExecutableFileName);

                    var finalExecutableFilePath = Path.Combine(applicationInstallerDefaultDirectory.FullName, currentExecutableFileName);

                    _log.Debug("finalExecutableFilePath = " + finalExecutableFilePath);

                    // crea la scorciatoia sul desktop
                    Due_FileSystemUtils.CreateApplicationShortcutInDesktop(Program.UpdaterName, finalExecutableFilePath);
                }
            }
        }

        /// <summary>
        /// Looks on the desktop for a file with the same name as the installer's assembly. When it
        /// finds one, it waits until Due_ProcessUtils.IsRunning returns false for that name and
        /// this process id, then deletes the file. Any exception is logged and swallowed, so a
        /// failed delete never reaches the caller.
        /// </summary>
        private void DeleteApplicationInstallerFromDesktopIfExists()
        {
            try
            {
                // recupera l'assembly corrente
                var currentAssembly = typeof(Program).Assembly; // the installer itself (also when Program.Run is called by a host)
                if (currentAssembly != null)
                {
                    // ne ricava il percorso fisico
                    var currentExecutableFilePath = currentAssembly.Location;

                    _log.Debug("currentExecutableFilePath = " + currentExecutableFilePath);

                    var currentExecutableFileName = Path.GetFileName(currentExecutableFilePath);

                    _log.Debug("currentExecutableFileName = " + currentExecutableFileName);

                    // percorso nel desktop in cui si trova l'application installer
                    var applicationInstsllerExecutableDesktopLookupPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Desktop), currentExecutableFileName);

                    _log.Debug("applicationInstallerExecutableDesktopLookupPath = " + applicationInstsllerExecutableDesktopLookupPath);

                    // verifica che file esista prima di cancellarlo
                    if (File.Exists(applicationInstsllerExecutableDesktopLookupPath))
                    {
                        int processId = System.Diagnostics.Process.GetCurrentProcess().Id;

                        // The empty body makes this loop re-check continuously, with no pause,
                        // until IsRunning returns false.
                        while (Due_ProcessUtils.IsRunning(currentExecutableFileName, processId))
                        {
                        }

                        File.Delete(applicationInstsllerExecutableDesktopLookupPath);
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        /// <summary>
        /// The name checked here must stay identical to the one
        /// CreateDemoManagementShortcutInDesktop builds, or the shortcut would be created again on
        /// every install.
        /// </summary>
        private bool MustCreateDemoManagementShortcutInDesktop()
        {
            return !Due_FileSystemUtils.ExistShortcutInDesktop(string.Format("{0} - Gestione Demo", Program.UpdaterName));
        }

        private void CreateDemoManagementShortcutInDesktop()
        {
            // percorso di default in cui velrovel è installato
            var applicationInstallerDefaultDirectory = Directory.GetParent(this._context.DueInfoManager.ProductExecutableFolderPath);

            _log.Debug("applicationInstallerDefaultDirectory = " + applicationInstallerDefaultDirectory.FullName);

            // se la directory di default di velrovel esiste
            if (applicationInstallerDefaultDirectory.Exists)
            {
                // recupera l'assembly corrente
                var currentAssembly = typeof(Program).Assembly; // the installer itself (also when Program.Run is called by a host)
                if (currentAssembly != null)
                {
                    // ne ricava il percorso fisico
                    var currentExecutableFilePath = currentAssembly.Location;

                    _log.Debug("currentExecutableFilePath = " + currentExecutableFilePath);

                    var currentExecutableFileName = Path.GetFileName(currentExecutableFilePath);

                    _log.Debug("currentExecutableFileName = " + currentExecutableFileName);

                    var finalExecutableFilePath = Path.Combine(applicationInstallerDefaultDirectory.FullName, currentExecutableFileName);

                    _log.Debug("finalExecutableFilePath = " + finalExecutableFilePath);

                    // crea la scorciatoia sul desktop
                    string shortcutName = string.Format("{0} - Gestione Demo", Program.UpdaterName);
                    // The shortcut launches the same installer copy as the main shortcut, passing
                    // /demo=1 on its command line.
                    string programCommandLineArgs = "/demo=1";
                    Due_FileSystemUtils.CreateApplicationShortcutInDesktop(shortcutName, finalExecutableFilePath, programCommandLineArgs);
                }
            }
        }
        #endregion
    }
}
