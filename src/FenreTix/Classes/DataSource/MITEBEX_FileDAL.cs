/*
 * Stores each item as one file directly in the repository base folder, named by the key's string
 * form plus ItemFileExtension. Backups sit beside it as "<key>.<token>" plus BackupFileExtension,
 * and resources as "<item file>.<resource value>". Item, backup and resource paths are built by
 * GetFileFullPathForItemKey, GetDateTimeBasedBackupFullFileName and
 * GetResourceFileFullPathForItemKey, and each passes its result through EnsureInsideFolder, which
 * throws when the path resolves outside the base folder. The Execute* overrides and the backup and
 * resource methods then run plain File and Directory calls on those paths.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Xml;
using FenreTix.Classes.Codes;
using FenreTix.Classes.Security;
using FenreTix.Classes.Services;
using FenreTix.Classes.Utils;
using FenreTix.Classes.Xml;


namespace FenreTix.Classes.DataSource
{
    [ComVisible(true)]
    public class MITEBEX_FileDAL : MITEBEX_FSDAL
    {

        public MITEBEX_FileDAL(MITEBEX_IService environmentHook)
            : base(environmentHook)
        {
        }

        public MITEBEX_FileDAL(MITEBEX_IService environmentHook, String repositoryBaseFolderPath,
                           MITEBEX_FSDALAutoConfigMode repositoryAutoConfigMode)
            : base(environmentHook, repositoryBaseFolderPath, repositoryAutoConfigMode)
        {
        }

        public override String GetFileFullPathForItemKey(MITEBEX_ICode key)
        {
            // Without this check a null key would concatenate to just the extension and map to a
            // file named only by it.
            if (key == null)
            {
                throw
                    new MITEBEX_ArgumentException(
                        1238,
                        "Cannot get the file full path for the given key '" + key + "'",
                        "key");
            }
            // For base C:\repo and key a this gives C:\repo\a followed by the extension. A key of
            // ..\b resolves to C:\b and throws. A rooted key makes Path.Combine return the key
            // itself, which throws unless it lies under the base.
            return EnsureInsideFolder(RepositoryBaseFolderPath, Path.Combine(RepositoryBaseFolderPath, key + ItemFileExtension), "key");
        }

        /// <summary>
        /// Same containment rule as in MITEBEX_FolderDAL: the trailing separator blocks sibling
        /// prefixes, and case is ignored.
        /// </summary>
        private static String EnsureInsideFolder(String baseFolder, String path, String paramName)
        {
            // An empty or null base is treated as the current directory, so the comparison is
            // always against an absolute path.
            String baseFull = Path.GetFullPath(String.IsNullOrEmpty(baseFolder) ? "." : baseFolder);
            if (!baseFull.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                baseFull += Path.DirectorySeparatorChar;
            }
            // Path.GetFullPath collapses . and .. segments first, so the prefix test sees where
            // the path really points.
            String full = Path.GetFullPath(String.IsNullOrEmpty(path) ? "." : path);
            if (!full.StartsWith(baseFull, StringComparison.OrdinalIgnoreCase))
            {
                throw new MITEBEX_ArgumentException(1238,
                    "The path '" + path + "' is not inside the folder '" + baseFolder + "'",
                    paramName);
            }
            // The path is returned as the caller built it, not in its normalized form.
            return path;
        }

        protected override bool ExecuteCheckDataExistence(MITEBEX_ICode key, MITEBEX_IIdentityProfile identity)
        {
            return File.Exists(GetFileFullPathForItemKey(key));
        }

        public override String GetDateTimeBasedBackupFullFileName(MITEBEX_IBackupCode backupKey)
        {
            if (backupKey == null)
            {
                throw
                    new MITEBEX_ArgumentException(
                        1271,
                        "Cannot get the file full path for the given backup key '" + backupKey + "'",
                        "backupKey");
            }
            // Backups sit in the base folder beside the items and are checked the same way as item
            // paths.
            return EnsureInsideFolder(RepositoryBaseFolderPath, Path.Combine(RepositoryBaseFolderPath, backupKey + BackupFileExtension), "backupKey");
        }

        protected override XmlNode ExecuteLoadData(MITEBEX_ICode key, MITEBEX_IIdentityProfile identity)
        {
            // Returns only the root element of the parsed file, while LoadBackupData returns the
            // whole object GetDomFromFile gives.
            return MITEBEX_UtilsXml.GetDomFromFile(GetFileFullPathForItemKey(key)).DocumentElement;
        }

        protected override void ExecuteDeleteData(MITEBEX_ICode key, MITEBEX_IIdentityProfile identity)
        {
            File.Delete(GetFileFullPathForItemKey(key));
        }

        protected override MITEBEX_ICode[] ExecuteGetAllKeys()
        {
            // Lists the item files in the root, and throws if the folder is missing.
            String[] paths = Directory.GetFiles(RepositoryBaseFolderPath, "*" + ItemFileExtension);
            var retVal = new MITEBEX_ICode[paths.Length];
            Int32 i = 0;
            foreach (String t in paths)
            {
                // Each code is the file name with the item extension removed, so the file a plus
                // the extension yields key a.
                String name = new FileInfo(t).Name.Replace(
                        ItemFileExtension, "");
                retVal[i] = GetNewCode(name);
                i++;
            }
            return retVal;
        }

        protected override MITEBEX_IAuthorizationManager GetAuthorizationManager()
        {
            return null;
        }

        public override MITEBEX_IBackupCode[] GetAllBackupCodes(MITEBEX_IBackupableCode itemKey)
        {
            // Backups are found by the pattern <item key>.*<backup extension>; for key doc and an
            // extension of .bak this is doc.*.bak.
            String leftToken = itemKey + ".";
            String rightToken = BackupFileExtension;
            String searchPattern = leftToken + "*" + rightToken;
            String[] files = Directory.GetFiles(RepositoryBaseFolderPath, searchPattern);
            var retVal = new MITEBEX_IBackupCode[files.Length];
            Int32 i = 0;
            foreach (String t in files)
            {
                String result = new FileInfo(t).Name;
                // The token is the text between prefix and extension: for doc.123.bak the start is
                // 4 and the length is 11 - 4 - 4 = 3, giving 123, which the item key turns back
                // into a backup code.
                String backupNumKey = result.Substring(
                    leftToken.Length, result.Length - rightToken.Length - leftToken.Length);
                MITEBEX_IBackupCode ic = itemKey.GetBackupCodeForToken(backupNumKey);
                retVal[i] = ic;
                i++;
            }
            return retVal;
        }

        public override Boolean CheckBackupDataExistence(MITEBEX_IBackupCode backupKey)
        {
            return File.Exists(GetDateTimeBasedBackupFullFileName(backupKey));
        }

        public override XmlNode LoadBackupData(MITEBEX_IBackupCode backupKey)
        {
            return MITEBEX_UtilsXml.GetDomFromFile(GetDateTimeBasedBackupFullFileName(backupKey));
        }

        public override void DeleteBackupData(MITEBEX_IBackupCode backupKey)
        {
            String path = GetDateTimeBasedBackupFullFileName(backupKey);
            if (File.Exists(path))
            {
                File.Delete(path);
            }
        }


        public override MITEBEX_ICode[] GetAllResourcesCodes(MITEBEX_ICode itemCode)
        {
            return null;
        }

        public override MITEBEX_ICode FindResourceByCode(MITEBEX_ICode itemCode, MITEBEX_ICode resourceCode, Boolean generateNewResourceCodeIfNotFound)
        {
            String path = GetResourceFileFullPathForItemKey(itemCode, resourceCode);
            if (File.Exists(path))
            {
                // A code is returned only when the resource file already exists; otherwise the
                // result is null.
                return new MITEBEX_FSResource(new FileInfo(path), resourceCode.Value);
            }
            return null;
        }

        public override MITEBEX_ICode[] SaveResource(MITEBEX_ICode itemCode, MITEBEX_ICode resourceCode, MemoryStream resourceContent)
        {
            // A null resource code makes the save do nothing and return null.
            if (resourceCode == null)
            {
                return null;
            }
            String path = GetResourceFileFullPathForItemKey(itemCode, resourceCode);
            var ficode= new MITEBEX_FSResource(new FileInfo(path), resourceCode.Value);
            if (resourceContent == null)
            {
                // Null content deletes the resource file instead of writing an empty one.
                File.Delete(path);
            }
            else
            {
                var ms = resourceContent;
                // MemoryStream.ToArray copies the whole buffer regardless of the stream's
                // Position, so callers need not rewind it.
                var content = ms.ToArray();
                File.WriteAllBytes(path, content);
            }

            return new MITEBEX_ICode[] { ficode };
        }

        public override void DeleteResource(MITEBEX_ICode itemCode, MITEBEX_ICode resourceCode)
        {
            if (resourceCode == null)
            {
                return;
            }
            String path = GetResourceFileFullPathForItemKey(itemCode, resourceCode);
            if (File.Exists(path))
            {
                File.Delete(path);
            }
        }

        public String GetResourceFileFullPathForItemKey(MITEBEX_ICode itemCode, MITEBEX_ICode resourceCode)
        {
            // Resource files are named <item file>.<resource value>, for example C:\repo\a, then
            // the extension, then .logo.png. The path is checked against the base folder, so a
            // value whose .. segments resolve outside it throws.
            return EnsureInsideFolder(RepositoryBaseFolderPath, GetFileFullPathForItemKey(itemCode) + "." + resourceCode.Value, "resourceCode");
        }
    }
}
