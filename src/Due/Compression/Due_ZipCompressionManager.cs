/*
 * Builds a zip archive of a folder tree with DotNetZip and skips folders and files whose names
 * match the given regexes. The short overload passes no filters. The full overload sets the level
 * and the Zip64 mode, walks the tree through the recursive AddFolder, and saves once at the end.
 * An excluded folder is never entered, so nothing beneath it is added.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Due.Sys;
using Ionic.Zip;
using log4net;

namespace Due.Compression
{
    /// <summary>
    /// Manager di compressione zip basato su DotNetZip
    /// </summary>
    public class Due_ZipCompressionManager : Due_BaseManager, Due_ICompressionManager
    {
        static readonly ILog _log = LogManager.GetLogger(typeof(Due_ZipCompressionManager));

        public void CompressFolder(string folderToCompress, FileInfo destinationFile, int compressionLevel)
        {
            CompressFolder(folderToCompress, destinationFile, compressionLevel, null, null);
        }

        /// <summary>
        /// I filtri si applicano al nome della cartella o del file; una cartella esclusa esclude tutto il suo contenuto
        /// </summary>
        public void CompressFolder(string folderToCompress, FileInfo destinationFile, int compressionLevel, Regex[] DirectoriesNotBackupedRegex, Regex[] FilesNotBackupedRegex)
        {
            _log.InfoFormat("Compressing folder {0} into {1} (level {2})", folderToCompress, destinationFile.FullName, compressionLevel);
            using (var zip = new ZipFile())
            {
                // The int is cast straight to Ionic's enum, so Due_CompressionLevel.High (9) is
                // passed through unchanged.
                zip.CompressionLevel = (Ionic.Zlib.CompressionLevel)compressionLevel;
                // Zip64 is used only when the archive's size or entry count requires it.
                zip.UseZip64WhenSaving = Zip64Option.AsNecessary;
                // Null filters become empty arrays, so the Any checks in AddFolder match nothing.
                // The root starts at an empty path, so its files sit at the archive root.
                AddFolder(zip, new DirectoryInfo(folderToCompress), "", DirectoriesNotBackupedRegex ?? new Regex[0], FilesNotBackupedRegex ?? new Regex[0]);
                zip.Save(destinationFile.FullName);
            }
        }

        /// <summary>
        /// Paths in the zip use '/' separators. For example, root/a/b/x.txt gets an "a/b" directory
        /// entry, and x.txt is stored under "a/b".
        /// </summary>
        private static void AddFolder(ZipFile zip, DirectoryInfo dir, string pathInZip, Regex[] dirsRegex, Regex[] filesRegex)
        {
            // The explicit entry keeps empty folders that are not excluded. The root has no entry
            // of its own.
            if (pathInZip.Length > 0) { zip.AddDirectoryByName(pathInZip); }
            // Filters are tested against the bare name, not the full path.
            foreach (var f in dir.GetFiles().Where(f => !filesRegex.Any(r => r.IsMatch(f.Name))))
                zip.AddFile(f.FullName, pathInZip);
            foreach (var d in dir.GetDirectories().Where(d => !dirsRegex.Any(r => r.IsMatch(d.Name))))
                AddFolder(zip, d, pathInZip.Length == 0 ? d.Name : pathInZip + "/" + d.Name, dirsRegex, filesRegex);
        }
    }
}
