/*
 * Workflow that installs one demo. It extracts the demo's downloaded zip into a folder named after
 * the package, below the product executable folder. It then restores every .bak file at the top of
 * that folder onto the SQL Server instance chosen for demos. Each backup becomes a database named
 * after its file. Progress and failure reach the caller through OnInfo and OnError.
 */
using System;
using System.IO;
using System.Linq;
using Due.ApplicationInstaller.Steps;
using Due.DemoManagement;
using Ionic.Zip;
using log4net;

namespace Due.ApplicationInstaller.Workflows
{
    /// <summary>
    /// Decomprime il pacchetto scaricato di una demo nella sua cartella sotto quella del prodotto
    /// (sovrascrivendo un'installazione precedente) e ne ripristina i database sull'istanza di SQL
    /// Server scelta per le demo.
    /// </summary>
    public class Due_AI_DemoDecompressAndInstallOrUpdateWorkflow : Due_AI_AWokflow
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(Due_AI_DemoDecompressAndInstallOrUpdateWorkflow));
        private Demo _demo;

        public Due_AI_DemoDecompressAndInstallOrUpdateWorkflow(Due_AI_IContext context, Demo demo)
            : base(context)
        {
            _demo = demo;
        }

        public override void Execute()
        {
            _log.Info("Started");
            OnInfo(34174, "Installazione demo", $"Installazione della demo {_demo.Name} in corso...");

            try
            {
                // Example: a package named demoA.zip is extracted into a demoA folder under the
                // executable folder, and a rerun overwrites the files in place.
                string demoFolder = Path.Combine(_context.DueInfoManager.ProductExecutableFolderPath, Path.GetFileNameWithoutExtension(_demo.InstallationPackage.Name));
                using (ZipFile zip = ZipFile.Read(Due_AI_DownloadDemo.GetLocalPackagePath(_context, _demo)))
                {
                    zip.ExtractAll(demoFolder, ExtractExistingFileAction.OverwriteSilently);
                }

                string connectionString = _context.SqlServerInfoManager.GetInstanceForDemoInstallation().BuildConnectionString();
                // Only top-level files are scanned and the extension match ignores case, so ".BAK"
                // counts too while a backup in a subfolder is not restored.
                foreach (string backupFile in Directory.GetFiles(demoFolder).Where(f => Path.GetExtension(f).Equals(".bak", StringComparison.OrdinalIgnoreCase)))
                {
                    _log.InfoFormat("Restoring demo database from {0}", backupFile);
                    // The database name is the backup file name without its extension; for
                    // example, Sales.bak is restored as Sales.
                    _context.BackupRestoreManager.ExecuteRestoreWithMove(connectionString, Path.GetFileNameWithoutExtension(backupFile), backupFile, null);
                }
            }
            catch (Exception ex)
            {
                OnError(34175, "Installazione demo", $"Si è verificato un problema durante l'installazione della demo {_demo.Name}.", ex);
                // Returning here skips the completion message, so the caller sees either the error
                // or the completion info, never both.
                return;
            }

            OnInfo(34174, "Installazione demo", $"Installazione della demo {_demo.Name} completata.");
        }
    }
}
