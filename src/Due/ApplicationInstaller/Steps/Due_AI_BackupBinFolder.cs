/*
 * Zips the current software installation folder into a time-stamped archive under the product's
 * backups root folder. Directories and files matched by the context's exclusion patterns are left
 * out, and the archive path is stored in the context's BinBackupPath. The constructor checks the
 * context's dependencies before anything runs. At run time the step creates the backup root if
 * needed, builds the archive name, compresses, and then records the path. Any exception becomes an
 * ErrorDescriptor instead of propagating.
 */
using Due.Compression;
using Due.Utils;
using log4net;
using System;
using System.IO;

namespace Due.ApplicationInstaller.Steps
{
    public class Due_AI_BackupBinFolder : Due_AI_AWorkflowStep
    {
        private static readonly log4net.ILog _log = log4net.LogManager.GetLogger(typeof(Due_AI_BackupBinFolder));

        public override string Name
        {
            get { return "Backup file della versione corrente"; }
        }

        /// <summary>
        /// Fails at construction with ArgumentException when any of the three context members used
        /// below is null, rather than part-way through execution.
        /// </summary>
        public Due_AI_BackupBinFolder(Due_AI_IContext context)
            : base(context)
        {
            if (context.SoftwareInstanceInfoManager == null)
                throw new ArgumentException("context.SoftwareInstanceInfoManager can not be null");

            if (context.ProductExecutableFile == null)
                throw new ArgumentException("context.ProductExecutableFile can not be null");

            if (context.CompressionManager == null)
                throw new ArgumentException("context.CompressionManager can not be null");
        }

        protected override void InternalExecute()
        {
            try
            {
                _log.Info("Backing up bin folder...");

                var bkpRootFolderPath = _context.DueInfoManager.ProductBackupsRootFolderPath;
                // The backup root may not exist on a first run, so it is created before the
                // archive is written into it.
                if (!Directory.Exists(bkpRootFolderPath))
                {
                    _log.Info(string.Format("Creating backup directory {0}", bkpRootFolderPath));
                    Directory.CreateDirectory(bkpRootFolderPath);
                }

                // The name joins the executable's directory name and a compact date-time, e.g.
                // directory "Bin" gives "Bin_<compact date-time>.zip".
                var backupFileName = string.Format("{0}_{1}.zip",
                    _context.ProductExecutableFile.Directory.Name,
                    Due_DateUtils.GetCompactReverseDateTime(DateTime.Now));

                _log.Info("Creating backup on file name " + backupFileName);

                var backupFilePathName = Path.Combine(bkpRootFolderPath, backupFileName);

                _log.Info("Creating backup on file path " + backupFilePathName);

                _context.CompressionManager.CompressFolder(
                    _context.GetSoftwareInstallationFolderPath(),
                    new FileInfo(backupFilePathName),
                    Due_CompressionLevel.High,
                    _context.DirectoriesNotBackupedRegex,
                    _context.FilesNotBackupedRegex);

                // Assigned only after CompressFolder returns, so a failed compression leaves
                // BinBackupPath untouched.
                _context.BinBackupPath = backupFilePathName;

                _log.Info("Bin folder has been backed up.");
            }
            catch (Exception ex)
            {
                // Turns any failure into an ErrorDescriptor with the step's installation-failed
                // title.
                ErrorDescriptor = new Due_ErrorDescriptor("Installazione dell'aggiornamento fallita",
                                              "Si è verificato un problema durante il backup del software.",
                                              null, ex, _log);
            }
        }
    }
}
