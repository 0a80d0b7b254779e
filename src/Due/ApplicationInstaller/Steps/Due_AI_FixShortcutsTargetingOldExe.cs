/*
 * Retargets shortcuts on the desktop and in the Start menu programs folder that point to any of a
 * fixed list of old executable names inside the product folder, so they point to the current
 * product executable instead.
 */
using Due.Utils;
using System;
using System.Collections.Generic;
using System.IO;

namespace Due.ApplicationInstaller.Steps
{
    /// <summary>
    /// Fa puntare al nuovo eseguibile i collegamenti del desktop e del menu Start che puntano ancora
    /// a un vecchio eseguibile del prodotto.
    /// </summary>
    public class Due_AI_FixShortcutsTargetingOldExe : Due_AI_AWorkflowStep
    {
        private static readonly log4net.ILog _log = log4net.LogManager.GetLogger(typeof(Due_AI_FixShortcutsTargetingOldExe));

        /// <summary>
        /// Names only; each is joined with ProductExecutableFolderPath, so due.exe becomes that
        /// folder plus due.exe.
        /// </summary>
        private static readonly string[] OldExeNames = { "due.exe", "easypos.exe", "speedy.exe", "genio.exe", "gusto.exe", "pronto.exe" };

        public override string Name
        {
            get { return "Verifica dei collegamenti"; }
        }

        public Due_AI_FixShortcutsTargetingOldExe(Due_AI_IContext context)
            : base(context)
        {
        }

        protected override void InternalExecute()
        {
            try
            {
                var deprecatedTargetsPaths = new List<string>();
                foreach (string oldExeName in OldExeNames)
                {
                    deprecatedTargetsPaths.Add(Path.Combine(_context.DueInfoManager.ProductExecutableFolderPath, oldExeName));
                }

                // Environment.GetFolderPath gives the current user's folders, so shortcuts placed
                // elsewhere are left untouched.
                foreach (var folder in new[] { Environment.SpecialFolder.Desktop, Environment.SpecialFolder.Programs })
                {
                    string location = Environment.GetFolderPath(folder);
                    // A missing folder is skipped rather than treated as an error.
                    if (Directory.Exists(location))
                    {
                        Due_FileSystemUtils.ChangeTargetToAllShortcutTargeting(location, true, deprecatedTargetsPaths, _context.DueInfoManager.ProductExecutablePath);
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception while processing the desktop also skips the Start menu folder, and
                // is reported as a single error.
                ErrorDescriptor = new Due_ErrorDescriptor("Verifica dei collegamenti fallita",
                                              "Si è verificato un problema durante l'aggiornamento dei collegamenti al programma.",
                                              null, ex, _log);
            }
        }
    }
}
