/*
 * Workflow step that makes sure every SyncTool scripts folder exists. It then copies the
 * company-database scripts of the update version being installed into the folder reserved for
 * installer scripts. Only DbType.Company scripts are copied; POS scripts are left out.
 */
using Due.BootStrapper;
using Due.Utils;
using System;
using System.IO;

namespace Due.ApplicationInstaller.Steps
{
    /// <summary>
    /// Copia gli script di aggiornamento del database della versione installata nella cartella degli
    /// script del SyncTool di DUE.CORE riservata all'Application Installer.
    /// </summary>
    public class Due_AI_UpdateSyncToolScripts : Due_AI_AWorkflowStep
    {
        private static readonly log4net.ILog _log = log4net.LogManager.GetLogger(typeof(Due_AI_UpdateSyncToolScripts));

        public override string Name
        {
            get { return "Aggiornamento degli script del SyncTool"; }
        }

        public Due_AI_UpdateSyncToolScripts(Due_AI_IContext context)
            : base(context)
        {
        }

        protected override void InternalExecute()
        {
            try
            {
                foreach (string folder in _context.DueInfoManager.SyncToolScriptsFoldersPaths)
                {
                    // CreateDirectory does nothing for a folder that already exists and creates
                    // missing parents, so rerunning the step is harmless.
                    Directory.CreateDirectory(folder);
                }

                string destinationFolder = _context.DueInfoManager.SyncToolScriptsFolderPathForApplicationInstallerScripts;
                foreach (FileInfo script in _context.GetDbScriptsForActualUpdateVersion(Due_UpgradeHandler.DbType.Company))
                {
                    _log.InfoFormat("Copying SyncTool script '{0}' to '{1}'", script.Name, destinationFolder);
                    // Overwrite is true, so a rerun replaces earlier copies instead of failing on
                    // files that already exist.
                    script.CopyTo(Path.Combine(destinationFolder, script.Name), true);
                }
            }
            catch (Exception ex)
            {
                ErrorDescriptor = new Due_ErrorDescriptor("Aggiornamento del SyncTool fallito",
                                              "Si è verificato un problema durante l'aggiornamento degli script del SyncTool.",
                                              null, ex, _log);
            }
        }
    }
}
