/*
 * Checks the internet connection and web-service compatibility, asks the server for an available
 * update and any SQL commands, applies those commands to the company and POS databases, then
 * downloads the update and decompresses ZIP packages. Each step is an object built on the shared
 * context, run with Execute and judged by its Outcome. Steps pass data through that context: the
 * SQL passes set TypeOfDatabaseToUpdate, DatabaseToUpdateConnStr and SqlCommands before each
 * update step is created. Later decisions read UpdateFound, DownloadPerformed and
 * UpdatePackageType from the context, so the order of steps matters.
 */
using Due.ApplicationInstaller.Steps;
using Due.ApplicationInfo;
using Due.BootStrapper;
using Due.Data;
using Due.Errors;
using Due.Sys;
using Due.Utils;
using log4net;
using System;
using System.Management;
using System.Windows.Forms;
using Due_VB6BLImport.Due.Crypto;

namespace Due.ApplicationInstaller.Workflows
{
    public class Due_AI_DiscoverDownloadAndExtractWorkflow : Due_AI_AWokflow
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(Due_AI_DiscoverDownloadAndExtractWorkflow));
        /// <summary>
        /// Set by the constructor; Execute clears it on entry and checks it after extraction to
        /// decide whether to show the download-completed warning.
        /// </summary>
        private bool mustInformUserAboutDownloadCompletion;

        public Due_AI_DiscoverDownloadAndExtractWorkflow(Due_AI_IContext context, bool mustInformUserAboutDownloadCompletion)
            : base(context)
        {
            this.mustInformUserAboutDownloadCompletion = mustInformUserAboutDownloadCompletion;
        }

        public override void Execute()
        {
            _log.Info("Started");
            this.mustInformUserAboutDownloadCompletion = false;
            
            // verify internet connection
            this.OnInfo(20001, "Verifica disponibilità aggiornamenti", "Verifica della disponibilità della connessione ad internet in corso...");

            // Every step here follows the same pattern: build it on the shared context, run
            // Execute, then read Outcome. On failure, the ErrorDescriptor's message and exception
            // go to OnError with "cannot continue" appended, and the workflow returns. The
            // null-conditional reads also cover a failed step that has no descriptor.
            Due_AI_InternetConnectionCheck internetConnCheck = new Due_AI_InternetConnectionCheck(this._context);
            
            internetConnCheck.Execute();
            if(!internetConnCheck.Outcome)
            {
                string message = internetConnCheck.ErrorDescriptor?.Message;
                Exception ex = internetConnCheck.ErrorDescriptor?.Error;
                this.OnError(20002, "Verifica disponibilità aggiornamenti", $"{message}\nImpossibile continuare.", ex);
                return;
            }
            this.OnInfo(20001, "Verifica disponibilità aggiornamenti", "Verifica della disponibilità della connessione ad internet completata.");

            // verify BootStrapper compatibility          
            this.OnInfo(20001, "Verifica disponibilità aggiornamenti", $"Verifica della versione di {Program.UpdaterName} in corso...");

            Due_AI_WebServiceCompatibilityCheck wscc = new Due_AI_WebServiceCompatibilityCheck(this._context);
                                
            wscc.Execute();
            if(!wscc.Outcome)
            {                                           
                string message = wscc.ErrorDescriptor?.Message;
                Exception ex = wscc.ErrorDescriptor?.Error;                
                this.OnError(20002, "Verifica disponibilità aggiornamenti", $"{message}\nImpossibile continuare.", ex);                
                return;
            }
                        
            // A successful check can still report an incompatible bootstrapper. In that case the
            // latest bootstrapper is downloaded and the workflow ends here, skipping discovery,
            // whatever that download's result.
            if (!wscc.IsCompatible)
            {
                var downloadLastBootStrapper = new Due_AI_DownloadLastBootstrapper(this._context);
                downloadLastBootStrapper.Execute();
                return;
            }
            
            this.OnInfo(20001, "Verifica disponibilità aggiornamenti", $"Verifica della versione di {Program.UpdaterName} completata.");                        
            
            this.OnInfo(20001, "Verifica disponibilità aggiornamenti e SQL Command", "Verifica in corso...");
                               
            Due_AI_DiscoverAvailableUpdate discoverUpdate = new Due_AI_DiscoverAvailableUpdate(this._context);

            discoverUpdate.Execute();
            if (!discoverUpdate.Outcome)
            {
                // An invalid licence is recognised by this exact text inside the server's error
                // message and is reported as information rather than an error. If the wording
                // differs, the case falls through to the generic error below.
                if(discoverUpdate.ErrorDescriptor?.Message?.Contains("Il server non ha trovato una licenza valida nel database delle licenze.") == true)
                {
                    this.OnInfo(614657, "Verifica disponibilità aggiornamenti", $"La licenza installata non risulta valida.");
                    return;
                }
                
                string message = discoverUpdate.ErrorDescriptor?.Message;
                Exception ex = discoverUpdate.ErrorDescriptor?.Error;
                this.OnError(20002, "Verifica disponibilità aggiornamenti", $"{message}\nImpossibile continuare.", ex);

                return;
            }

            this.OnInfo(20003, "Verifica disponibilità aggiornamenti e SQL command", "Verifica completata.");

            // SQL commands from discovery are applied before, and independently of, the update
            // package: first to the company database, then to the POS database, using the same
            // list. A null or empty list skips both passes.
            if (discoverUpdate.SqlCommands != null && discoverUpdate.SqlCommands.Count > 0)
            {
                this.OnInfo(20001, "Verifica disponibilità command SQL", "Eseguo command SQL...");
                this.OnInfo(40011, "Aggiornamento del database Company con command SQL", "Aggiornamento in corso...");
                
                Due_ManagersPool.GetManager<Crypto.Due_CryptographyManager>();
                string srv = Due_SettingsUtils.GetConfigurationValueFromRegistry("DUE", "server");
                string db = Due_SettingsUtils.GetConfigurationValueFromRegistry("DUE", "AziendaPredefinitaPuntoCassa");
                string usr = Due_SettingsUtils.GetConfigurationValueFromRegistry("DUE", "username");
                string pass = Due_SettingsUtils.GetConfigurationValueFromRegistry("DUE", "password");
                // The stored password is decrypted with the XOR manager unless it is empty or
                // equals the fixed literal, which is passed on unchanged.
                if (pass != "<SUPPORT_PASSWORD>" && pass.HasContent())
                    pass = Due_VB6BLImport.Due.Crypto.Due_XorCryptManager.Decrypt(pass, "<XOR_KEY>");
                
                // The database type and connection string go into the context before the update
                // step is created, because that step receives only the context.
                this._context.TypeOfDatabaseToUpdate = Due_UpgradeHandler.DbType.Company;
                
                this._context.DatabaseToUpdateConnStr = Due_DbUtils.GetNewSqlConnectionString(srv, db, usr, pass);

                // Each command object is stamped with the target type, server and database. The
                // list is shared, so the POS pass below overwrites these values in place.
                foreach (var sql in discoverUpdate.SqlCommands)
                {
                    sql.DbType = this._context.TypeOfDatabaseToUpdate.ToString();
                    sql.ServerName = srv;
                    sql.DatabaseName = db;
                }
                this._context.SqlCommands = discoverUpdate.SqlCommands;

                Due_AI_UpdateSpecifiedDatabaseSqlCommand saCommand = new Due_AI_UpdateSpecifiedDatabaseSqlCommand(this._context);

                // The three handlers turn per-script events into progress lines, labelled by
                // script name: running, completed or error.
                saCommand.ScriptExecuting += new EventHandler<ScriptExecutingEventArgs>(
                    delegate (object sender, ScriptExecutingEventArgs e)
                    {
                        OnReportProgress("Aggiornamento in corso...", e.ScriptName, @"Esecuzione in corso...");
                    }
                );
                saCommand.ScriptExecuted += new EventHandler<ScriptExecutedEventArgs>(
                    delegate (object sender, ScriptExecutedEventArgs e)
                    {
                        OnReportProgress("Aggiornamento in corso...", e.ScriptName, @"Esecuzione completata");
                    }
                );
                saCommand.ScriptExecutionError += new EventHandler<ScriptExecutionErrorEventArgs>(
                    delegate (object sender, ScriptExecutionErrorEventArgs e)
                    {
                        OnReportProgress("Aggiornamento in corso...", e.ScriptName, @"ERRORE");
                    }
                );

                // The run is bracketed by the multi-step start and completion notifications.
                // Completion is raised even when the step fails, because the outcome is checked
                // only afterwards.
                this.OnNewMultiStepAction();
                saCommand.Execute();
                this.OnMultiStepActionCompletion();

                // A failed company pass reports two errors and returns, so the POS pass and the
                // download do not run.
                if (!saCommand.Outcome)
                {
                    string message = saCommand.ErrorDescriptor?.Message;
                    Exception ex = saCommand.ErrorDescriptor?.Error;
                    this.OnError(40012, "Aggiornamento del database con command SQL", message, ex);
                    this.OnError(40013, "Aggiornamento del database con command SQL", "L'aggiornamento del database è fallito.");

                    return;
                }

                this.OnInfo(40014, "Aggiornamento del database  con command SQL", "Aggiornamento completato.");





                // The POS pass reads its own server and credentials but reuses the company
                // database setting to derive the POS database name.
                this.OnInfo(40011, "Aggiornamento del database POS con command SQL", "Aggiornamento in corso...");

                Due_ManagersPool.GetManager<Crypto.Due_CryptographyManager>();
                srv = Due_SettingsUtils.GetConfigurationValueFromRegistry("DUE", "Pos_server");
                db = Due_SettingsUtils.GetConfigurationValueFromRegistry("DUE", "AziendaPredefinitaPuntoCassa");
                usr = Due_SettingsUtils.GetConfigurationValueFromRegistry("DUE", "Pos_username");
                pass = Due_SettingsUtils.GetConfigurationValueFromRegistry("DUE", "Pos_password");
                // The till id defaults to "0" when the registry value is null or empty.
                string idCassa = "0";
                if (!string.IsNullOrEmpty(Due_SettingsUtils.GetConfigurationValueFromRegistry("DUE", "idCassa")))
                    idCassa = Due_SettingsUtils.GetConfigurationValueFromRegistry("DUE", "idCassa");
                // A name longer than three characters loses its first three characters and gains a
                // prefix and the till id: for example, "AZI001" with till "2" becomes "POS_001_2".
                // A name of three characters or fewer is used unchanged.
                if (db.Length > 3)
                {
                    db = @"POS_" + db.Substring(3) + @"_" + idCassa;
                }

                if (pass != "<SUPPORT_PASSWORD>" && pass.HasContent())
                    pass = Due_VB6BLImport.Due.Crypto.Due_XorCryptManager.Decrypt(pass, "<XOR_KEY>");
                
                this._context.TypeOfDatabaseToUpdate = Due_UpgradeHandler.DbType.POS;
                
                this._context.DatabaseToUpdateConnStr = Due_DbUtils.GetNewSqlConnectionString(srv, db, usr, pass);

                foreach (var sql in discoverUpdate.SqlCommands)
                {
                    sql.DbType = this._context.TypeOfDatabaseToUpdate.ToString();
                    sql.ServerName = srv;
                    sql.DatabaseName = db;
                }
                this._context.SqlCommands = discoverUpdate.SqlCommands;

                // A new update step is built so that it takes the POS connection string and
                // commands from the context, and its progress handlers are attached again.
                saCommand = new Due_AI_UpdateSpecifiedDatabaseSqlCommand(this._context);

                saCommand.ScriptExecuting += new EventHandler<ScriptExecutingEventArgs>(
                    delegate (object sender, ScriptExecutingEventArgs e)
                    {
                        OnReportProgress("Aggiornamento in corso...", e.ScriptName, @"Esecuzione in corso...");
                    }
                );
                saCommand.ScriptExecuted += new EventHandler<ScriptExecutedEventArgs>(
                    delegate (object sender, ScriptExecutedEventArgs e)
                    {
                        OnReportProgress("Aggiornamento in corso...", e.ScriptName, @"Esecuzione completata");
                    }
                );
                saCommand.ScriptExecutionError += new EventHandler<ScriptExecutionErrorEventArgs>(
                    delegate (object sender, ScriptExecutionErrorEventArgs e)
                    {
                        OnReportProgress("Aggiornamento in corso...", e.ScriptName, @"ERRORE");
                    }
                );

                this.OnNewMultiStepAction();
                saCommand.Execute();
                this.OnMultiStepActionCompletion();

                if (!saCommand.Outcome)
                {
                    string message = saCommand.ErrorDescriptor?.Message;
                    Exception ex = saCommand.ErrorDescriptor?.Error;
                    this.OnError(40012, "Aggiornamento del database con command SQL", message, ex);
                    this.OnError(40013, "Aggiornamento del database con command SQL", "L'aggiornamento del database è fallito.");

                    return;
                }

                this.OnInfo(40014, "Aggiornamento del database  con command SQL", "Aggiornamento completato.");



            }
            else
            {
                this.OnInfo(20001, "Verifica disponibilità command SQL", "Nessun comando trovato");
            }

            // UpdateFound is read from the context after discovery. With no update the workflow
            // stops here, after any SQL commands have already been applied.
            if (!this._context.UpdateFound)
            {
                this.OnInfo(20004, "Verifica disponibilità aggiornamenti", "Nessun aggiornamento disponibile.");
                return;
            }
            
            
            // downloadState counts attempts and only changes the title: attempt 1 shows a plain
            // title, while attempt 3 shows "3° tentativo".
            int downloadState = 0;
            bool downloaded = false;
            bool retryDownload = false;
            do
            {
                downloadState++;

                if (downloadState == 1)
                {
                    this.OnInfo(20001, $"Download aggiornamento", "Download in corso...");
                }
                else
                {
                    this.OnInfo(20001, $"Download aggiornamento - {downloadState}° tentativo in corso", "Download in corso...");
                }
                                
                // If the context records a download as already performed, the existing package is
                // only validated as a ZIP rather than downloaded again. Otherwise success means
                // the new file passed its integrity check.
                if (!this._context.DownloadPerformed)
                {
                    var downloadUpdate = new Due_AI_DownloadAvailableUpdate(this._context);
                    downloadUpdate.Execute();
                    
                    downloaded = downloadUpdate.DownloadedFilePassedIntegrityCheck;
                }
                else
                {
                    downloaded = this._context.UpgradeHandler.IsDownloadedProductUpdateSetupValidZip();
                }
                
                
                if (!downloaded)
                {
                    // On failure the user chooses whether to retry. The loop repeats until a
                    // download succeeds or the user declines; a decline ends the workflow without
                    // a message at the check below.
                    retryDownload = this.OnUserActionRequested(5741546, "Download aggiornamento", "Si è verificato un errore durante il download dell'aggiornamento.\n\nSi desidera riprovare?");
                }
            }
            while (!downloaded && retryDownload);

            if (!downloaded)
            {
                return;
            }


            this.OnInfo(20008, "Download aggiornamento", "Download completato.\nL'aggiornamento è disponibile per l'installazione.");
            
            // Even after a valid download, nothing further happens unless the context records both
            // a found update and a performed download.
            if((!this._context.UpdateFound) || (!this._context.DownloadPerformed))
            {
                return;
            }

            // Only ZIP packages are decompressed; other package types skip straight to the final
            // notice.
            if (this._context.UpdatePackageType == Due_UpgradeHandler.UpdatePackageType.ZIP)
            {
                this.OnInfo(30001, "Decompressione aggiornamento", "Decompressione in corso...");

                Due_AI_DecompressUpdatePackage decompUpdatePack = new Due_AI_DecompressUpdatePackage(this._context);

                decompUpdatePack.Execute();
                if (!decompUpdatePack.Outcome)
                {                    
                    string message = decompUpdatePack.ErrorDescriptor?.Message;
                    Exception ex = decompUpdatePack.ErrorDescriptor?.Error;
                    this.OnError(30002, "Decompressione aggiornamento", $"{message}\nImpossibile continuare.", ex);
                    return;
                }

                this.OnInfo(30003, "Decompressione aggiornamento", "Decompressione completata.");
            }

            if (mustInformUserAboutDownloadCompletion)
            {
                this.OnWarning(5747, "Download completato", string.Format
                (
                   "Il download dell'aggiornamento è stato completato.\n\nL'installazione potrà cominciare dopo l'aggiornamento del server."
                ));
            }
        }
    }
}
