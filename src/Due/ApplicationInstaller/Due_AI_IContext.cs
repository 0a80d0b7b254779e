using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using Due.ApplicationInfo;
using Due.ApplicationInstaller.Workflows;
using Due.BootStrapper;
using Due.Compression;
using Due.Data;
using Due.Events;
using Due.Sys;
using Due.Utils;
using Due.Web.WS;
using Due.DemoManagement;

namespace Due.ApplicationInstaller
{
    /// <summary>
    /// Shared state and services for one installer run; workflow steps read and write it to hand
    /// results to later steps.
    /// </summary>
    public interface Due_AI_IContext
    {
        Due_AI_AWokflow WorkFlow { get; set; }
        bool SilentInstallation { get; set; }
        DateTime? InstallationDate { get; set; }
        bool IsAlwaysBackup { get; set; }
        bool IsCloseAllProcessAutomatic { get; set; }
        /// <summary>
        /// Final outcome flag of the run; it is settable, so any step can record a failure here.
        /// </summary>
        bool IsInstallationOk { get; set; }
        List<UpgradeCommand> SqlCommands { get; set; }

        Due_UpgradeHandler UpgradeHandler { get; }
        Due_ConnectionManager ConnectionManager { get; }
        Due_SqlServerBackupRestoreManager BackupRestoreManager { get; }
        Due_SqlScriptsManager SqlScriptManager { get; }
        Due_ICompressionManager CompressionManager { get; }
        Due_SoftwareInstanceInfoManager SoftwareInstanceInfoManager { get; }
        AutoDiscoveringSoftwareInfoManager DueInfoManager { get; }
        Due_SqlServerInfoManager SqlServerInfoManager { get; }

        /// <summary>
        /// True when the company databases are hosted on this same PC.
        /// </summary>
        bool IsCurrentPcTheCompanyDatabasesServer { get; }
        string DueProcessName { get; }

        FileInfo ProductExecutableFile { get; }


        /// <summary>
        /// Patterns for folders left out of the program-files backup; they are meant for the
        /// CompressFolder overload that takes exclusion filters.
        /// </summary>
        Regex[] DirectoriesNotBackupedRegex { get; }
        Regex[] FilesNotBackupedRegex { get; }

        string CompanyDatabaseNamePattern { get; }

        /// <summary>
        /// Settable, so the target database can be changed during the run; DatabaseToUpdateName is
        /// read-only alongside it.
        /// </summary>
        string DatabaseToUpdateConnStr { get; set; }
        string DatabaseToUpdateName { get; }
        /// <summary>
        /// Nullable: null means the kind of database to update has not been set yet.
        /// </summary>
        Due_UpgradeHandler.DbType? TypeOfDatabaseToUpdate { get; set; }

        bool UpdateFound { get; set; }
        /// <summary>
        /// Read-only, unlike UpdateFound, so it cannot be set through this interface.
        /// </summary>
        bool DownloadPerformed { get; }
        Due_UpgradeHandler.UpdatePackageType UpdatePackageType { get; }


        /// <summary>
        /// SimulationOutcome is only meaningful once SimulationPerformed is true.
        /// </summary>
        bool SimulationPerformed { get; set; }
        bool SimulationOutcome { get; set; }

        /// <summary>
        /// ClonedDatabases is read-only, so callers change its contents rather than replace the
        /// list.
        /// </summary>
        bool DatabasesCloningPerformed { get; set; }
        List<string> ClonedDatabases { get; }

        /// <summary>
        /// Databases backed up during this run, held with DatabesesBackupPerformed.
        /// </summary>
        List<Due_DbBackupInfo> BackedUpDatabases { get; set; }
        bool DatabesesBackupPerformed { get; set; }

        string BinBackupPath { get; set; }
        List<Demo> AvailableDemos { get; set; }

        List<Demo> SelectedDemos { get; set; }
        int IdDelSoftwareDaInstallare { get; set; }
        string NomeDelSoftwareDaInstallare { get; set; }

        string VersioneDelSoftwareDaInstallare { get; set; }
        bool WantToInstallDemo { get; set; }
        string TargetInstanceName { get; set; }
        string DbNameToCreate { get; set; }
        string UserNameToCreateDb { get; set; }
        /// <summary>
        /// Held as plain text in the context for as long as the run lasts.
        /// </summary>
        string PasswordToCreateDb { get; set; }



        #region Methods

        /// <summary>
        /// Returns the databases that are running out of storage space.
        /// </summary>
        List<OutOfSpaceDB> AlertDBOutOfSpace();

        #region Database connection

        /// <summary>
        /// Check this before calling CanConnectToCompanyDbServer or ConnectToCompanyDbServer.
        /// </summary>
        bool IsCompanyDbServerConfigured();
        bool CanConnectToCompanyDbServer();
        void ConnectToCompanyDbServer();
        void ConnectToCompanyDbServer(string databaseName);

        /// <summary>
        /// Probes a connection string without switching to it; ConnectTo performs the switch.
        /// </summary>
        bool CanConnectTo(string connStr);
        void ConnectTo(string connStr);

        #endregion

        #region Gestione percorsi file

        string GetCurrentSoftwareVersion();
        string GetSoftwareInstallationFolderPath();

        string GetSoftwareUpdateDownloadFolderPath();
        string GetSoftwareBackupFolderPath();
        string GetSoftwarePrerequisitesDownloadFolderPath();

        /// <summary>
        /// The overload without a DbType chooses the database kind itself.
        /// </summary>
        FileInfo[] GetDbScriptsForCurrentSoftwareVersion();
        FileInfo[] GetDbScriptsForCurrentSoftwareVersion(Due_UpgradeHandler.DbType dbType);
        FileInfo[] GetDbScriptsForActualUpdateVersion(Due_UpgradeHandler.DbType dbType);

        #endregion

        #region Updates db version

        /// <summary>
        /// Names of the scripts already run, so a run can skip them.
        /// </summary>
        List<string> GetScriptAlreadyExecuted();
        /// <summary>
        /// Start, ReportUpdateScriptExecutionError and End are called around each script file in
        /// that order; the error call replaces End when a script fails.
        /// </summary>
        void StartDatabaseUpdateScriptExecution(FileInfo file);
        void ReportUpdateScriptExecutionError(FileInfo file, string error);
        void EndDatabaseUpdateScriptExecution(FileInfo file);

        #endregion

        string GetDbScriptsFolderForCurrentSoftwareVersion();

        Version GetDatabaseVersion();
        /// <summary>
        /// ShouldExecuteAllScriptsForUpdate and ShouldExecuteAllScriptsForSimulation are decided
        /// separately, so a simulation may run a different set of scripts than the real update.
        /// </summary>
        bool ShouldExecuteAllScriptsForUpdate();
        bool ShouldExecuteAllScriptsForSimulation();

        bool CanUseIncrementalUpdate();

        bool HasChangedExeName();

        string GetNomeSoftwareAssistenza();
        string GetNomeFilesFE();
        string GetNomeFiles2bitNews();

        void InserisciNomeSoftwareAssistenza(string nome);
        void InserisciFilesFE(string nome);
        void InserisciFile2bitNews(string nome);
        #endregion

        #region Events

        /// <summary>
        /// Segnala la necessità di mostrare un messaggio di informazione
        /// </summary>
        EventHandler<Due_MessageEventArgs> Info { get; set; }

        /// <summary>
        /// Segnala la necessità di mostrare un messaggio di errore
        /// </summary>
        EventHandler<Due_ErrorMessageEventArgs> Error { get; set; }

        /// <summary>
        /// Segnala la necessità di mostrare un messaggio di avviso
        /// </summary>
        EventHandler<Due_MessageEventArgs> Warning { get; set; }

        /// <summary>
        /// Segnala la necessità di mostrare un messaggio di richiesta
        /// </summary>
        /// <remarks>L'evento di richiesta è utilizzabile per far bloccare l'accoda per decidere se l'esecuzione debba proseguire o meno.</remarks>
        EventHandler<Due_UserActionEventArgs<bool>> UserActionRequested { get; set; }


        /// <summary>
        /// Segnala la necessità di mostrare la richiesta di un archivio di aggiornamento da selezionare manualmente
        /// </summary>
        EventHandler<Due_FileSelectionRequestedEventArgs> FileSelectionRequested { get; set; }


        /// <summary>
        /// Segnala l'avvio di una nuova attività utente aggregabile a più passi
        /// </summary>
        EventHandler<Due_MessageEventArgs> NewMultiStepAction { get; set; }

        /// <summary>
        /// Segnala la necessità di far passare informazioni di aggiornamento dello stato di esecuzione
        /// </summary>
        EventHandler<Due_MessageEventArgs> ReportProgress { get; set; }

        /// <summary>
        /// Segnala la chiusura di una nuova attività utente aggregabile a più passi
        /// </summary>
        EventHandler<Due_EventArgs> MultiStepActionCompletion { get; set; }


        /// <summary>
        /// Step-level events, separate from the message events above; progress is raised only for
        /// the active step.
        /// </summary>
        EventHandler<Due_AI_StepEventArgs> StepStarted { get; set; }
        EventHandler<Due_AI_StepEventArgs> StepCompleted { get; set; }
        EventHandler<Due_AI_ProgressChangedEventArgs> ActiveStepProgressChanged { get; set; }

        #endregion
    }
}
