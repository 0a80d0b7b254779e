/*
 * Runs prerequisite installers one at a time as external processes, waiting for each to exit. They
 * come either from a single manually given path or from every .exe and .prerequisites file in the
 * upgrade handler's decompressed prerequisites folder. A .prerequisites file is renamed to .exe
 * first, no command-line arguments are passed, and each file is deleted after its run when
 * possible.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Due.ApplicationInstaller;
using Due.ApplicationInstaller.Workflows;
using Due.Utils;
using log4net;
using Due.BootStrapper;
using System.Runtime.InteropServices;

namespace Due.ApplicationInstaller.Steps
{
    public class Due_AI_InstallPrerequisites : Due_AI_AWorkflowStep
    {
        static readonly ILog _log = LogManager.GetLogger(typeof(Due_AI_InstallPrerequisites));

        public override string Name { get { return "Installazione dei prerequisiti"; } }

        /// <summary>
        /// Empty means the decompressed folder is scanned; any content means only this file runs.
        /// </summary>
        private string manuallySpecifiedSetupPackagePath = string.Empty;

        [DllImport("User32.dll")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);

        /// <summary>
        /// No context members are checked here; a null UpgradeHandler surfaces during execution and
        /// is caught there as an exception.
        /// </summary>
        public Due_AI_InstallPrerequisites(Due_AI_IContext context) : base(context)
        {
            this.manuallySpecifiedSetupPackagePath = string.Empty;
        }

        public Due_AI_InstallPrerequisites(Due_AI_IContext context, string manuallySpecifiedSetupPackagePath) : base(context)
        {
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
                    string decompressedFolder = _context.UpgradeHandler.PrerequisitesDecompressedFolder;

                    // Both early returns set Outcome to false and log at info level, without an
                    // ErrorDescriptor.
                    if (!Due_StringUtils.HasContent(decompressedFolder))
                    {
                        
                        _log.Info("Prerequisites installers folder path is null or empty");
                        this.Outcome = false;
                        return;
                    }
                    else if (!Directory.Exists(decompressedFolder))
                    {
                        _log.Info("Installer does not exists in the specified path");
                        this.Outcome = false;
                        return;
                    }

                    // Queues all .exe files before all .prerequisites files; GetFiles does not
                    // promise an order within each group.
                    installersToExecute.AddRange(Directory.GetFiles(decompressedFolder, "*.exe"));
                    installersToExecute.AddRange(Directory.GetFiles(decompressedFolder, "*.prerequisites"));
                }

                foreach (string installerPath in installersToExecute)
                {
                    _log.InfoFormat(String.Format("Executing prerequisite installer from path {0}", installerPath));

                    string pathToInstaller = installerPath;

                    // Rename the .prerequisites package to .exe
                    if (Path.GetExtension(pathToInstaller) == ".prerequisites")
                    {
                        string pathToExeInstaller = pathToInstaller + ".exe";
                        File.Move(pathToInstaller, pathToExeInstaller);
                        pathToInstaller = pathToExeInstaller;
                    }

                    using (Process finstallerProcess = new Process())
                    {
                        finstallerProcess.StartInfo.FileName = pathToInstaller;
                        // Started without arguments, unlike the product and SQL Server installers,
                        // which receive switches.
                        finstallerProcess.Start();
                        // The handle may still be zero right after Start; in that case no window
                        // is brought forward.
                        SetForegroundWindow(finstallerProcess.MainWindowHandle);

                        // Synchronous waiting of installer end
                        finstallerProcess.WaitForExit();
                    }

                    // Logged after the installer has exited; its exit code is never read.
                    _log.InfoFormat(String.Format("Prerequisite installer launched from path {0}", installerPath));
                    try
                    {
                        // A failed delete is ignored so that later installers still run.
                        File.Delete(pathToInstaller);
                    }
                    catch
                    {
                    }
                }
            }
            catch (System.Exception ex)
            {
                // A failure on any installer stops the loop; earlier installers have already run
                // and may already have been deleted.
                this.ErrorDescriptor = new Due_ErrorDescriptor(
                                                    "Installazione dei prerequisiti fallita",
                                                    "Si è verificato un problema durante l'installazione dei prerequisiti.",
                                                    null,
                                                    ex,
                                                    _log);
            }
        }
    }
}
