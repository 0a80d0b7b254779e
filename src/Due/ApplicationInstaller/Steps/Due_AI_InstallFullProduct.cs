/*
 * Installs a product by running setup executables as external processes, one after another, each
 * one waiting for the previous to exit. The list is either a single manually given path or every
 * .exe and .full file in the upgrade handler's decompressed full-setup folder. A .full file is
 * renamed to .exe before it runs; each installer receives the product name and version as
 * arguments and is deleted afterwards when possible. Exceptions become an error descriptor, while
 * a missing folder only sets Outcome to false.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Due.ApplicationInstaller;
using Due.Utils;
using log4net;
using System.Runtime.InteropServices;

namespace Due.ApplicationInstaller.Steps
{
    public class Due_AI_InstallFullProduct : Due_AI_AWorkflowStep
    {
        static readonly ILog _log = LogManager.GetLogger(typeof(Due_AI_InstallFullProduct));

        /// <summary>
        /// Built once in the constructor from the product name; for example, "Abc" gives
        /// "Installazione di Abc".
        /// </summary>
        public override string Name { get { return this.name; } }

        private string name;
        private string nameOfSoftwareToInstall;
        private string versionOfSoftwareToInstall;
        /// <summary>
        /// Empty means the installers come from the decompressed folder; any content switches to
        /// this single file.
        /// </summary>
        private string manuallySpecifiedSetupPackagePath = string.Empty;        

        /// <summary>
        /// Win32 call used to bring each started installer's main window to the front.
        /// </summary>
        [DllImport("User32.dll")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);
        
        /// <summary>
        /// Of the context members, only DueInfoManager is checked here.
        /// </summary>
        public Due_AI_InstallFullProduct(Due_AI_IContext context, string nameOfSoftwareToInstall
                                        ,string versionOfSoftwareToInstall) : base(context)
        {
            if (context.DueInfoManager == null)
            {
                throw new ArgumentException("context.DueInfoManager can not be null");
            }
            this.name = String.Format("Installazione di {0}", nameOfSoftwareToInstall);
            this.nameOfSoftwareToInstall = nameOfSoftwareToInstall;
            this.versionOfSoftwareToInstall = versionOfSoftwareToInstall;
        }

        /// <summary>
        /// Same check as the other constructor; the extra path makes execution skip the folder scan
        /// entirely.
        /// </summary>
        public Due_AI_InstallFullProduct(Due_AI_IContext context, string nameOfSoftwareToInstall
                                        , string versionOfSoftwareToInstall, string manuallySpecifiedSetupPackagePath) : base(context)
        {
            if (context.DueInfoManager == null)
            {
                throw new ArgumentException("context.DueInfoManager can not be null");
            }
            this.name = String.Format("Installazione di {0}", nameOfSoftwareToInstall);
            this.nameOfSoftwareToInstall = nameOfSoftwareToInstall;
            this.versionOfSoftwareToInstall = versionOfSoftwareToInstall;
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
                    string fullSetupDecompressedFolder = _context.UpgradeHandler.ProductFullSetupDecompressedFolder;

                    // Both early returns set Outcome to false with only an info log and no
                    // ErrorDescriptor.
                    if (!Due_StringUtils.HasContent(fullSetupDecompressedFolder))
                    {
                        _log.InfoFormat("{0} setup folder path is null or empty", this.nameOfSoftwareToInstall);
                        this.Outcome = false;
                        return;
                    }
                    else if (!Directory.Exists(fullSetupDecompressedFolder))
                    {
                        _log.InfoFormat("{0} setup does not exists in the specified path", this.nameOfSoftwareToInstall);
                        this.Outcome = false;
                        return;
                    }

                    // All .exe files are queued before all .full files; within each group, the
                    // order follows Directory.GetFiles, which does not guarantee sorting.
                    installersToExecute.AddRange(Directory.GetFiles(fullSetupDecompressedFolder, "*.exe"));
                    installersToExecute.AddRange(Directory.GetFiles(fullSetupDecompressedFolder, "*.full"));
                }                
                                
                // ***** Launch all the found installers as external processes *****
                foreach (string installerPath in installersToExecute)
                {
                    _log.InfoFormat(String.Format("Executing {0} installer from path {1}", this.nameOfSoftwareToInstall, installerPath));                    

                    string pathToInstaller = installerPath;

                    // The main package comes with the .full extension => then we rename it as .exe
                    if(Path.GetExtension(pathToInstaller) == ".full")
                    {
                        string pathToExeInstaller = pathToInstaller + ".exe";
                        File.Move(pathToInstaller, pathToExeInstaller);
                        pathToInstaller = pathToExeInstaller;
                    }

                    using (Process finstallerProcess = new Process())
                    {
                        finstallerProcess.StartInfo.FileName = pathToInstaller;                    
                        // For example, name "Abc" and version "2.1" give "/SOFTWARE=ABC
                        // /VERSIONE=2.1"; ToUpper uses the current culture.
                        finstallerProcess.StartInfo.Arguments = String.Format("/SOFTWARE={0} /VERSIONE={1}", this.nameOfSoftwareToInstall.ToUpper(),this.versionOfSoftwareToInstall);
                        finstallerProcess.Start();
                        // MainWindowHandle is read straight after Start, so it can still be zero
                        // if the window has not appeared yet.
                        SetForegroundWindow(finstallerProcess.MainWindowHandle);

                        // Blocks until the installer exits; its exit code is not read, so a
                        // failing installer does not stop the next one.
                        finstallerProcess.WaitForExit();
                    }

                    _log.InfoFormat(String.Format("{0} installer launched from path {1}", this.nameOfSoftwareToInstall, installerPath));
                    try
                    {
                        // Deletion errors are swallowed so that, for example, a file still in use
                        // does not abort the remaining installers.
                        File.Delete(pathToInstaller);
                    }
                    catch 
                    {
                    }
                }                
            }
            catch (System.Exception ex)
            {
                // The title and the message both embed the product name given to the constructor.
                this.ErrorDescriptor = new Due_ErrorDescriptor(
                                                    String.Format("Installazione di {0} fallita", this.nameOfSoftwareToInstall),
                                                    String.Format("Si è verificato un problema durante l'installazione di {0}.", this.nameOfSoftwareToInstall),
                                                    null,
                                                    ex,
                                                    _log);
            }
        }
    }
}
