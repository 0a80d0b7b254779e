using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Runtime.InteropServices;
using FenreTix.Classes.Reflection;
using log4net;
using FenreTix.Classes.Utils;

namespace FenreTix.Classes.DataSource
{
    /// <summary>
    /// It contains utilities methods to manage fs fenretix datasources
    /// </summary>
    [ComVisible(true)]
    public static class MITEBEX_FileSystemDataSourceUtils
    {
        /// <summary>
        /// Repository for logging
        /// </summary>
        private static ILog _log = LogManager.GetLogger(typeof(MITEBEX_FileSystemDataSourceUtils));

        /// <summary>
        /// The global directories filter.
        /// </summary>
        public static readonly string[] GLOBAL_DIRECTORIES_FILTER = new string[] { ".svn", "_svn" };

        /// <summary>
        /// Search through the list of candidate folders the file to search
        /// </summary>
        /// <param name="fileToSearch">File to searc</param>
        /// <param name="candidatePaths">List of candidate path</param>
        /// <returns></returns>
        public static string SearchFile(string fileToSearch, IEnumerable<string> candidatePaths)
        {
            // Both arguments are checked before any disk access, so a bad call fails without
            // touching the file system.
            if (candidatePaths == null)
            {
                throw new ArgumentNullException("candidatePaths", "Cannot search a file inside a null list of candidate paths");
            }
            if (!MITEBEX_Utils.HasReadableContent(fileToSearch))
            {
                throw new ArgumentNullException("fileToSearch", "Cannot search a null or empty file");
            }
            // Candidates are tried in the given order and the first existing file wins, so earlier
            // paths take precedence.
            foreach (var candidatePath in candidatePaths)
            {
                string candidateFullFileName = Path.Combine(candidatePath, fileToSearch);
                if (System.IO.File.Exists(candidateFullFileName))
                {
                    return candidateFullFileName;
                }
            }
            // Null means no candidate held the file; callers must check for it rather than expect
            // an exception.
            return null;
        }

        /// <summary>
        /// Empties the specified folder
        /// </summary>
        /// <param name="folderToEmpty">Directory to clean</param>
        public static void EmptyFolder(DirectoryInfo folderToEmpty)
        {
            if (folderToEmpty == null)
            {
                throw new ArgumentNullException("folderToEmpty", "Cannot empty a null folder");
            }
            if (!folderToEmpty.Exists)
            {
                throw new ArgumentException(String.Format("Cannot empty the not-existing folder '{0}'", folderToEmpty), "folderToEmpty");
            }
            if (_log.IsDebugEnabled)
            {
                _log.Debug("Started emptying folder " + folderToEmpty.FullName);
            }
            // get the folders
            DirectoryInfo[] subFolders = MITEBEX_FileSystemDataSourceUtils.GlobalFilter(folderToEmpty.GetDirectories());
            // delete any subdirectory
            for (int i = 0; i < subFolders.Length; i++)
            {
                DirectoryInfo currentSubFolder = subFolders[i];
                if (_log.IsDebugEnabled)
                {
                    _log.Debug("Deleting folder " + currentSubFolder.FullName);
                }
                // Recursive delete removes the whole subtree, including any filtered names nested
                // below the top level.
                currentSubFolder.Delete(true);
            }
            // delete any current file
            var currentContainedFiles = folderToEmpty.GetFiles();
            for (int i = 0; i < currentContainedFiles.Length; i++)
            {
                FileInfo currentFile = currentContainedFiles[i];
                if (_log.IsDebugEnabled)
                {
                    _log.Debug("Deleting file " + currentFile.FullName);
                }
                currentFile.Delete();
            }
            if (_log.IsDebugEnabled)
            {
                _log.Debug("Completed emptying folder " + folderToEmpty.FullName);
            }
        }

        /// <summary>
        /// Filter the given directory list using the global filters
        /// </summary>
        /// <param name="srcDirectories">Source directories collection</param>
        /// <returns></returns>
        public static DirectoryInfo[] GlobalFilter(IEnumerable<DirectoryInfo> srcDirectories)
        {
            return MITEBEX_FileSystemDataSourceUtils.Filter(srcDirectories, MITEBEX_FileSystemDataSourceUtils.GLOBAL_DIRECTORIES_FILTER, StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Filter the given directory list with the global filters integrated by the given exclusions
        /// </summary>
        /// <param name="srcDirectories">Directory to filter</param>
        /// <param name="excludedDirectoryNames">Directory name to add to exclusions</param>
        /// <returns>Filtered elements</returns>
        public static DirectoryInfo[] GlobalFilter(IEnumerable<DirectoryInfo> srcDirectories, IEnumerable<string> excludedDirectoryNames)
        {
            // The global names are always kept as exclusions; the extra names can only add to
            // them.
            var directoryFilterList = MITEBEX_Utils.Concat(GLOBAL_DIRECTORIES_FILTER, excludedDirectoryNames);
            return MITEBEX_FileSystemDataSourceUtils.Filter(srcDirectories, directoryFilterList, StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Filter the given directory list using the given filters
        /// </summary>
        /// <param name="srcDirectories">Source directories collection</param>
        /// <param name="excludedDirectoryNames">The directory names that have to be excluded from the filtered set</param>
        /// <returns>Directories whose name is not among the excluded directory names</returns>
        public static DirectoryInfo[] Filter(IEnumerable<DirectoryInfo> srcDirectories, IEnumerable<string> excludedDirectoryNames, StringComparison sc)
        {
            if (srcDirectories == null)
            {
                throw new MITEBEX_ArgumentNullException(1022, "srcDirectories", "Cannot filter a null directories list");
            }
            List<DirectoryInfo> filteredDirectories = new List<DirectoryInfo>();
            foreach (var currentSourceDirectory in srcDirectories)
            {
                // Null entries and entries without a name are dropped silently instead of failing
                // the whole filter.
                if (currentSourceDirectory == null)
                {
                    continue;
                }
                if (currentSourceDirectory.Name == null)
                {
                    continue;
                }
                // A null exclusion list means nothing is excluded, so the result is just the
                // non-null input.
                if (excludedDirectoryNames != null)
                {
                    bool skipCurrentModelDirectory = false;
                    foreach (var currentDirectoryFilter in excludedDirectoryNames)
                    {
                        // The comparison is on the bare folder name, not the path, so a match at
                        // any depth of input is excluded.
                        if (currentSourceDirectory.Name.Equals(currentDirectoryFilter, sc))
                        {
                            skipCurrentModelDirectory = true;
                            break;
                        }
                    }
                    if (skipCurrentModelDirectory)
                    {
                        continue;
                    }
                }

                // not filtered
                filteredDirectories.Add(currentSourceDirectory);
            }
            // A fresh array is returned, so callers may change it without affecting the source
            // collection.
            return filteredDirectories.ToArray();
        }

        /// <summary>
        /// Indica se la cartella analizzata è una cartella globale di filtro
        /// </summary>
        /// <param name="di">Cartella, verrà analizzato il nome</param>
        /// <returns>Filtro</returns>
        public static bool IsInGlobalFilters(DirectoryInfo di, StringComparison sc)
        {
            foreach (var gdf in MITEBEX_FileSystemDataSourceUtils.GLOBAL_DIRECTORIES_FILTER)
            {
                // di is read without a null check, so a null directory throws here.
                if (di.Name.Equals(gdf, sc))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
