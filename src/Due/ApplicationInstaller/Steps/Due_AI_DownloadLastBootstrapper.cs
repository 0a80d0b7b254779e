/*
 * Fetches the newest copy of the running executable from the upgrade server into a fresh temporary
 * folder, with progress forwarded, and starts it with this process's own command-line arguments.
 * The step does not wait for the new process or close the current one.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Due.Net;
using Due.Utils;
using Due.Web;

namespace Due.ApplicationInstaller.Steps
{
    /// <summary>
    /// Scarica dal server degli aggiornamenti l'ultima versione di questo installer (quando la sua
    /// versione non è più compatibile con il web service) e la avvia con gli stessi argomenti.
    /// </summary>
    public class Due_AI_DownloadLastBootstrapper : Due_AI_AWorkflowStep
    {
        private static readonly log4net.ILog _log = log4net.LogManager.GetLogger(typeof(Due_AI_DownloadLastBootstrapper));

        /// <summary>
        /// Appended to the server URL together with the running executable's file name, e.g.
        /// Setup.exe gives Modules/SoftwareUpgrades/Downloads/Setup.exe under UpgradeServerFullUrl.
        /// </summary>
        private const string BOOTSTRAPPER_RELATIVE_URL = "Modules/SoftwareUpgrades/Downloads/";

        public override string Name
        {
            get { return string.Format("Download dell'ultima versione di {0}", Program.UpdaterName); }
        }

        public Due_AI_DownloadLastBootstrapper(Due_AI_IContext context)
            : base(context)
        {
            NeedProgressBar = true;
        }

        protected override void InternalExecute()
        {
            try
            {
                string exeName = Path.GetFileName(Application.ExecutablePath);
                string url = Due_UtilsWeb.UriCombine(_context.UpgradeHandler.Proxy.UpgradeServerFullUrl, BOOTSTRAPPER_RELATIVE_URL + exeName);
                // A new folder per run lets the download keep the current executable's name
                // without touching the running file.
                string folder = _context.DueInfoManager.GetNewTempFolderPath();
                Directory.CreateDirectory(folder);
                string bootstrapperPath = Path.Combine(folder, exeName);

                _log.InfoFormat("Downloading last bootstrapper from {0} to {1}", url, bootstrapperPath);
                var downloader = new Due_Downloader();
                downloader.DownloadProgressChanged += (sender, e) => OnProgressChanged(new Due_AI_ProgressChangedEventArgs(this, e.ProgressPercentage));
                downloader.Download(url, bootstrapperPath);
                // Failure is signalled through Error, so it is rethrown before anything is
                // started.
                if (downloader.Error != null)
                {
                    throw downloader.Error;
                }

                // Skip(1) drops the executable path from GetCommandLineArgs; each remaining
                // argument is wrapped in quotes, so a b becomes "a" "b".
                string arguments = string.Join(" ", Environment.GetCommandLineArgs().Skip(1).Select(a => "\"" + a + "\""));
                _log.InfoFormat("Starting last bootstrapper {0} {1}", bootstrapperPath, arguments);
                Process.Start(bootstrapperPath, arguments);
            }
            catch (Exception ex)
            {
                ErrorDescriptor = new Due_ErrorDescriptor(Name,
                                              string.Format("Si è verificato un problema durante il download dell'ultima versione di {0}.", Program.UpdaterName),
                                              null, ex, _log);
            }
        }
    }
}
