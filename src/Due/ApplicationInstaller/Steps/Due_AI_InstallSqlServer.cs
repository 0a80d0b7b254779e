/*
 * Installs or upgrades SQL Server by running setup executables in sequence, then checking that the
 * default instance accepts connections. The installers are a single manually given path or every
 * .exe and .sqlserver file in the decompressed SQL Server folder. A .sqlserver file is renamed to
 * .exe, each installer receives the operation as /ACTION, and each is deleted afterwards when
 * possible. After every installer, the step polls the default instance and records an error
 * descriptor if it stays unreachable.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Due.ApplicationInstaller;
using Due.ApplicationInstaller.Workflows;
using Due.Utils;
using log4net;
using System.Runtime.InteropServices;

namespace Due.ApplicationInstaller.Steps
{
    public class Due_AI_InstallSqlServer : Due_AI_AWorkflowStep
    {
        static readonly ILog _log = LogManager.GetLogger(typeof(Due_AI_InstallSqlServer));
        
        /// <summary>
        /// The title depends only on whether the operation is Install; every other value reads as
        /// an upgrade.
        /// </summary>
        public override string Name 
        { 
            get 
            {
                if (this._operation == SqlServerOperation.Install)
                {
                    return "Installazione di SQL Server";
                }
                else
                {
                    return "Aggiornamento di SQL Server";
                }
            } 
        }

        /// <summary>
        /// Empty means the decompressed folder is scanned; any content means only this file runs.
        /// </summary>
        private string manuallySpecifiedSetupPackagePath = string.Empty;
        private SqlServerOperation _operation;

        [DllImport("User32.dll")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);

        /// <summary>
        /// Neither constructor checks context members; a null one fails inside InternalExecute and
        /// is caught there.
        /// </summary>
        public Due_AI_InstallSqlServer(Due_AI_IContext context, SqlServerOperation operation)
                                                                            : base (context)
        {
            _operation = operation;
        }

        public Due_AI_InstallSqlServer(Due_AI_IContext context, SqlServerOperation operation, string manuallySpecifiedSetupPackagePath)
                                                                            : base(context)
        {
            _operation = operation;
            this.manuallySpecifiedSetupPackagePath = manuallySpecifiedSetupPackagePath;
        }

        protected override void InternalExecute()
        {
            try
            {
                List<String> installersToExecute = new List<string>();

                if (Due_StringUtils.HasContent(this.manuallySpecifiedSetupPackagePath))
                {
                    installersToExecute.Add(this.manuallySpecifiedSetupPackagePath);               
                }
                else
                {
                    string sqlServerSetupDecompressedFolder = _context.UpgradeHandler.SqlServerSetupDecompressedFolder;

                    // Both early returns set Outcome to false with only an info log.
                    if (!Due_StringUtils.HasContent(sqlServerSetupDecompressedFolder))
                    {
                        _log.Info("SQL Server setup folder path is null or empty");
                        this.Outcome = false;
                        return;
                    }
                    else if (!Directory.Exists(sqlServerSetupDecompressedFolder))
                    {
                        _log.Info("SQL Server setup does not exists in the specified path");
                        this.Outcome = false;
                        return;
                    }

                    // All .exe files come before all .sqlserver files; GetFiles gives no order
                    // guarantee within each group.
                    installersToExecute.AddRange(Directory.GetFiles(sqlServerSetupDecompressedFolder, "*.exe"));
                    installersToExecute.AddRange(Directory.GetFiles(sqlServerSetupDecompressedFolder, "*.sqlserver"));
                }

                // ***** Launch all the found installers as external processes *****
                foreach (string installerPath in installersToExecute)
                {
                    _log.InfoFormat(String.Format("Executing SQL Server installer from path {0}", installerPath));

                    string pathToInstaller = installerPath;
                    
                    //.sqlserver => main package of SQL Server is with .sqlserver => then we rename it as .exe
                    if (Path.GetExtension(pathToInstaller) == ".sqlserver")
                    {
                        string pathToExeInstaller = pathToInstaller + ".exe";
                        File.Move(pathToInstaller, pathToExeInstaller);
                        pathToInstaller = pathToExeInstaller;
                    }

                    using (Process finstallerProcess = new Process())
                    {
                        finstallerProcess.StartInfo.FileName = pathToInstaller;
                        // Enum ToString yields the member name; for example,
                        // SqlServerOperation.Install gives "/ACTION=Install".
                        finstallerProcess.StartInfo.Arguments = String.Format("/ACTION={0}", _operation.ToString());
                        finstallerProcess.Start();
                        // MainWindowHandle can be zero right after Start, and then no window comes
                        // forward.
                        SetForegroundWindow(finstallerProcess.MainWindowHandle);

                        // Synchronous waiting of the installer end
                        finstallerProcess.WaitForExit();
                    }

                    // Delete failures are ignored so that the connection check below still runs.
                    try
                    {
                        File.Delete(pathToInstaller);
                    }
                    catch
                    {}

                    // Verify that SQL Server installation worked with a simple connection
                    int tryCount = 0;
                    bool isConnectionOk = false;

                    do
                    {
                        tryCount += 1;
                        
                        Thread.Sleep(20 * 1000);

                        // Refreshed before each attempt so that the default instance reflects the
                        // state the installer left.
                        _context.SqlServerInfoManager.Refresh();
                        isConnectionOk = _context.CanConnectTo(_context.SqlServerInfoManager.DefaultInstance.BuildConnectionString());
                    } while ((tryCount <= 3) && (!isConnectionOk));                    

                    if (!isConnectionOk)
                    {
                        // True only when the backup folder exists and holds at least one file at
                        // its top level; subfolders are not searched.
                        bool backupExists = Directory.Exists(_context.DueInfoManager.DatabaseBackupPathForSqlServerUninstallation)
                                           && (Directory.GetFiles(_context.DueInfoManager.DatabaseBackupPathForSqlServerUninstallation).Length > 0)
                                           ;
                        // No exception is passed here and the step does not return, so with
                        // several installers a later failed check replaces this descriptor, while
                        // a later successful check leaves it in place.
                        this.ErrorDescriptor = new Due_ErrorDescriptor(
                                                                      "Installazione di SQL Server",
                                                                      "Impossibile collegarsi al database."
                                                                      + "\n\nNon è stato possibile determinare se l'installazione di SQL Server sia andata a buon fine."
                                                                      + (backupExists ? "\n\nNon sarà quindi possibile ripristinare automaticamente i backup eseguiti in precedenza." : ""),
                                                                      null,
                                                                      null,
                                                                      _log);
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Covers failures in listing, renaming, starting or checking the connection; the
                // remaining installers are skipped.
                this.ErrorDescriptor = new Due_ErrorDescriptor(
                                                    "Installazione di SQL Server fallita",
                                                    "Si è verificato un problema durante l'installazione di SQL Server.",
                                                    null,
                                                    ex,
                                                    _log);
            }
        }
    }
}
