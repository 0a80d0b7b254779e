/*
 * Stores each item in its own subfolder of the repository base, named by the key's Value. That
 * folder holds the item file, ItemFileShortName plus ItemFileExtension, and backups named
 * ItemFileShortName.<token> plus BackupFileExtension. GetFolderFullPathForItemKey checks through
 * EnsureInsideFolder that the folder resolves under the base, and the item and backup file paths
 * are built from it. Resource operations go to a MITEBEX_IResourceManager created on first use by
 * GetNewResourcesDAL; by default this is a MITEBEX_FolderResourcesDAL that works inside the same
 * item folder. Deleting an item removes its whole folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Xml;
using log4net;
using FenreTix.Classes.Codes;
using FenreTix.Classes.Security;
using FenreTix.Classes.Services;
using FenreTix.Classes.Utils;
using FenreTix.Classes.Xml;


namespace FenreTix.Classes.DataSource
{
    [ComVisible(true)]
    public class MITEBEX_FolderDAL : MITEBEX_FSDAL
    {
        private static readonly ILog _log =
            LogManager.GetLogger(typeof (MITEBEX_FolderDAL));
        /// <summary>
        /// Filled on the first read of ResourcesDAL and then reused.
        /// </summary>
        private MITEBEX_IResourceManager _lazyResourcesDAL;

        public MITEBEX_FolderDAL(MITEBEX_IService environmentHook)
            : base(environmentHook)
        {
        }

        public MITEBEX_FolderDAL(MITEBEX_IService environmentHook, String repositoryBaseFolderPath,
                             MITEBEX_FSDALAutoConfigMode repositoryAutoConfigMode)
            : base(environmentHook, repositoryBaseFolderPath, repositoryAutoConfigMode)
        {
        }


        /// <summary>
        /// Virtual so a subclass can rename the item file. The same name also prefixes the backup
        /// files, so changing it hides backups written under the old name from GetAllBackupCodes
        /// and the backup path methods.
        /// </summary>
        public virtual String ItemFileShortName
        {
            get
            {
                return "itemData"; 
            }
        }

        public String ItemFileName
        {
            get { return ItemFileShortName + ItemFileExtension; }
        }

        public MITEBEX_IResourceManager ResourcesDAL
        {
            get
            {
                if(_lazyResourcesDAL == null)
                {
                    _lazyResourcesDAL = GetNewResourcesDAL();
                }
                return _lazyResourcesDAL;
            }
        }



        /// <summary>
        /// Override to supply another resource manager; ResourcesDAL calls this while no manager is
        /// cached.
        /// </summary>
        protected virtual MITEBEX_IResourceManager GetNewResourcesDAL()
        {
            return new MITEBEX_FolderResourcesDAL(this, Parent);
        }
        public override string GetFileFullPathForItemKey(MITEBEX_ICode key)
        {
            if (key == null)
            {
                throw
                    new MITEBEX_ArgumentException(
                        1238,
                        "Cannot get the file full path for the given key '" + key + "'",
                        "key");
            }
            // For base C:\repo and key a, the item file is C:\repo\a\itemData plus
            // ItemFileExtension.
            return Path.Combine(GetFolderFullPathForItemKey(key), ItemFileName);
        }

        public String GetFolderFullPathForItemKey(MITEBEX_ICode key)
        {
            if (_log.IsDebugEnabled)
            {
                _log.Debug("GetFolderFullPathForItemKey: Key=" + key);
            }
            // Uses key.Value, where MITEBEX_FileDAL uses the key's string form. The folder need
            // not exist yet, and a rooted or ..-climbing Value that resolves outside the base
            // throws.
            return EnsureInsideFolder(RepositoryBaseFolderPath, Path.Combine(RepositoryBaseFolderPath, key.Value), "key");
        }

        private static String EnsureInsideFolder(String baseFolder, String path, String paramName)
        {
            // An empty base resolves to the current directory, and the added separator makes
            // C:\repo\ the prefix, so C:\repo2 fails the test.
            String baseFull = Path.GetFullPath(String.IsNullOrEmpty(baseFolder) ? "." : baseFolder);
            if (!baseFull.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                baseFull += Path.DirectorySeparatorChar;
            }
            String full = Path.GetFullPath(String.IsNullOrEmpty(path) ? "." : path);
            if (!full.StartsWith(baseFull, StringComparison.OrdinalIgnoreCase))
            {
                throw new MITEBEX_ArgumentException(1238,
                    "The path '" + path + "' is not inside the folder '" + baseFolder + "'",
                    paramName);
            }
            // The path is returned unnormalized, as the caller built it.
            return path;
        }

        protected override bool ExecuteCheckDataExistence(MITEBEX_ICode key, MITEBEX_IIdentityProfile identity)
        {
            return File.Exists(GetFileFullPathForItemKey(key));
        }

        public override string GetDateTimeBasedBackupFullFileName(MITEBEX_IBackupCode backupKey)
        {
            if (backupKey == null)
            {
                throw
                    new MITEBEX_ArgumentException(
                        1272,
                        "Cannot get the file full path for the given backup key '" + backupKey + "'",
                        "backupKey");
            }
            String folder = GetFolderFullPathForItemKey(backupKey.ItemCode);
            // Backups are checked against the item's own folder, not the base. For key a and token
            // 5 the file is C:\repo\a\itemData.5 plus BackupFileExtension.
            return EnsureInsideFolder(folder, Path.Combine(folder, ItemFileShortName + "." + backupKey.BackupToken + BackupFileExtension), "backupKey");
        }

        protected override XmlNode ExecuteLoadData(MITEBEX_ICode key, MITEBEX_IIdentityProfile identity)
        {
            return MITEBEX_UtilsXml.GetDomFromFile(GetFileFullPathForItemKey(key)).DocumentElement;
        }

        protected override void ExecuteDeleteData(MITEBEX_ICode key, MITEBEX_IIdentityProfile identity)
        {
            String folderPath = GetFolderFullPathForItemKey(key);
            _log.DebugFormat("Deleting folder '{0}'...", folderPath);
            // The recursive delete removes the item file together with its backups and any
            // resource files stored in the same folder; Directory.Delete throws if the folder is
            // missing.
            Directory.Delete(folderPath, true);
            _log.DebugFormat("Deleted folder '{0}'", folderPath);
        }

        protected override MITEBEX_ICode[] ExecuteGetAllKeys()
        {
            var retVal = new List<MITEBEX_ICode>();
            var di = new DirectoryInfo(RepositoryBaseFolderPath);
            // A missing base folder yields an empty array instead of an exception.
            if (!di.Exists)
            {
                return retVal.ToArray();
            }
            // Keys are the names of the subfolders that pass
            // MITEBEX_FileSystemDataSourceUtils.GlobalFilter; files lying directly in the base
            // folder are not keys.
            var dirs = MITEBEX_FileSystemDataSourceUtils.GlobalFilter(di.GetDirectories());
            for(int i = 0; i < dirs.Length; i++)
            {
                String t = dirs[i].Name;
                MITEBEX_ICode it = GetNewCode(t);
                retVal.Add(it);
            }
            return retVal.ToArray();
        }

        protected override MITEBEX_IAuthorizationManager GetAuthorizationManager()
        {
            return null;
        }

        public override MITEBEX_IBackupCode[] GetAllBackupCodes(MITEBEX_IBackupableCode itemKey)
        {
            String dir = EnsureInsideFolder(RepositoryBaseFolderPath, Path.Combine(RepositoryBaseFolderPath, itemKey.Value), "itemKey");
            String leftToken = ItemFileShortName + ".";
            String rightToken = BackupFileExtension;
            String searchPattern = leftToken + "*" + rightToken;
            // Directory.GetFiles throws if the item folder does not exist.
            String[] files = Directory.GetFiles(dir, searchPattern);
            var retVal = new MITEBEX_IBackupCode[files.Length];
            Int32 i = 0;
            foreach (String t in files)
            {
                String backupNumKey = GetBackupToken(leftToken, rightToken, t);
                MITEBEX_IBackupCode ic = itemKey.GetBackupCodeForToken(backupNumKey);
                retVal[i] = ic;
                i++;
            }
            return retVal;
        }

        /// <summary>
        /// Virtual so a subclass with another backup naming scheme can extract its token. For
        /// itemData.42.bak with prefix itemData. the start is 9 and the length is 15 - 4 - 9 = 2,
        /// giving 42.
        /// </summary>
        protected virtual String GetBackupToken(String leftToken, String rightToken, String path)
        {
            var fi = new FileInfo(path);
            String result = fi.Name;
            return result.Substring(leftToken.Length, result.Length - rightToken.Length - leftToken.Length);
        }


        public override bool CheckBackupDataExistence(MITEBEX_IBackupCode backupKey)
        {
            return File.Exists(GetDateTimeBasedBackupFullFileName(backupKey));
        }

        public override XmlNode LoadBackupData(MITEBEX_IBackupCode backupKey)
        {
            return MITEBEX_UtilsXml.GetDomFromFile(GetDateTimeBasedBackupFullFileName(backupKey));
        }

        public override void DeleteBackupData(MITEBEX_IBackupCode backupKey)
        {
            File.Delete(GetDateTimeBasedBackupFullFileName(backupKey));
        }


        
        public override MITEBEX_ICode[] GetAllResourcesCodes(MITEBEX_ICode itemCode)
        {
            // The resource methods pass their arguments unchanged to ResourcesDAL, which is
            // created on the first call.
            return ResourcesDAL.GetAllResourcesCodes(itemCode);
        }


        public override MITEBEX_ICode FindResourceByCode(MITEBEX_ICode itemCode, MITEBEX_ICode resourceCode, Boolean generateNewResourceCodeIfNotFound)
        {
            return ResourcesDAL.FindResourceByCode(itemCode, resourceCode, generateNewResourceCodeIfNotFound);
        }

        public override MITEBEX_ICode[] SaveResource(MITEBEX_ICode itemCode, MITEBEX_ICode resourceCode,
                                            MemoryStream resourceContent)
        {
            return ResourcesDAL.SaveResource(itemCode, resourceCode, resourceContent);
        }

        public override void DeleteResource(MITEBEX_ICode itemCode, MITEBEX_ICode resourceCode)
        {
            ResourcesDAL.DeleteResource(itemCode, resourceCode);
        }
    }
}
