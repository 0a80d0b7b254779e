/*
 * Launches the update installer given by the upgrade handler, waits for it to exit, and then
 * refreshes DueInfoManager. An empty path or a missing file sets Outcome to false and returns
 * without an ErrorDescriptor. An installer with the ".update" extension is renamed by appending
 * ".exe" before launch. The arguments depend on the context's SilentInstallation, and the
 * installer window is brought to the foreground after start. Exceptions, including a failing
 * rename or process start, become an ErrorDescriptor.
 */
using Due.Utils;
using log4net;
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;

namespace Due.ApplicationInstaller.Steps
{
    public class Due_AI_InstallBinUpdate : Due_AI_AWorkflowStep
    {
        private static readonly log4net.ILog _log = log4net.LogManager.GetLogger(typeof(Due_AI_InstallBinUpdate));

        public override string Name
        {
            get { return "Installazione dell' aggiornamento"; }
        }

        public Due_AI_InstallBinUpdate(Due_AI_IContext context)
            : base(context)
        {

        }

        /// <summary>
        /// Win32 call used to bring the launched installer's main window to the front.
        /// </summary>
        [DllImport("User32.dll")]
        static extern bool SetForegroundWindow(IntPtr hWnd);

        protected override void InternalExecute()
        {
            try
            {
                var installerFullPath = _context.UpgradeHandler.GetActualUpdateInstallerPath();
                _log.Info("Installer path: " + installerFullPath);
                // These two early exits report failure only through Outcome, not through
                // ErrorDescriptor.
                if (!installerFullPath.HasContent())
                {
                    _log.Info("Installer file path is null or empty");
                    this.Outcome = false;
                    return;
                }

                if (!File.Exists(installerFullPath))
                {
                    _log.Info("Installer does not exists in the specified path");
                    this.Outcome = false;
                    return;
                }

                _log.InfoFormat(String.Format("Executing installer from path {0}",
                                              installerFullPath));

                var installerToLaunch = installerFullPath;
                // The comparison is exact and case-sensitive, so only ".update" triggers the
                // rename; e.g. "setup.update" becomes "setup.update.exe".
                if (Path.GetExtension(installerFullPath) == ".update")
                {
                    var exeFilePath = installerFullPath + ".exe";
                    // File.Move throws if the target already exists, which ends the step in the
                    // catch.
                    File.Move(installerFullPath, exeFilePath);
                    installerToLaunch = exeFilePath;
                }

                using (var decryptionProcess = new Process())
                {
                    decryptionProcess.StartInfo.FileName = installerToLaunch;
                    // Both argument sets pass the same /PRODUCT value; silent mode adds the /S and
                    // /SILENTCODE switches in front.
                    if(_context.SilentInstallation)
                    {
                        _log.Info("Start Silent installation");
                        decryptionProcess.StartInfo.Arguments = String.Format("/S /SILENTCODE=253 /PRODUCT={0}", _context.DueInfoManager.ArgumentValueForUpdateSetupPackages);
                    }
                    else
                    {
                        _log.Info("Start NO Silent installation");
                        decryptionProcess.StartInfo.Arguments = String.Format("/PRODUCT={0}", _context.DueInfoManager.ArgumentValueForUpdateSetupPackages);
                    }

                    decryptionProcess.Start();
                    _log.InfoFormat(String.Format("Installer launched from path {0}",
                                                  installerFullPath));

                    // The handle is read right after Start, before waiting for exit.
                    SetForegroundWindow(decryptionProcess.MainWindowHandle);
                    // Blocks this step until the installer process ends; DueInfoManager is
                    // refreshed only after that.
                    decryptionProcess.WaitForExit();
                    _context.DueInfoManager.Refresh();
                }
            }
            catch (Exception ex)
            {
                ErrorDescriptor = new Due_ErrorDescriptor("Installazione dell'aggiornamento fallita",
                                              "Si è verificato un problema durante l'installazione dell'aggiornamento.",
                                              null, ex, _log);
            }
        }
    }
}
