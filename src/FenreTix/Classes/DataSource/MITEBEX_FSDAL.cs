/*
 * Stores files for items in a folder on disk. It resolves that folder from a configured path and a
 * mode, saves and restores those settings as XML, and writes each item's XML as a text file whose
 * location comes from the abstract GetFileFullPathForItemKey. Both the configuring constructor and
 * FromXmlNode end in SetRepositoryRelativeBaseFolderPath. That method keeps the raw path, which is
 * what gets serialized, and computes the resolved folder. ExecuteSaveData picks one of three write
 * strategies by save mode. The backup strategy copies the previous file to the path given by the
 * abstract GetDateTimeBasedBackupFullFileName before overwriting it.
 */
using log4net;
using FenreTix.Classes.Codes;
using FenreTix.Classes.Reflection;
using FenreTix.Classes.Security;
using FenreTix.Classes.Services;
using FenreTix.Classes.Utils;
using FenreTix.Classes.Web;
using FenreTix.Classes.Xml;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml;

namespace FenreTix.Classes.DataSource
{
    /// <summary>
    /// FS DAL
    /// </summary>
    [ComVisible(true)]
    public abstract class MITEBEX_FSDAL : MITEBEX_DAL
    {
        /// <summary>
        /// Repository path
        /// </summary>
        private const string _repositoryBaseFolderPathTagName = "repositoryBaseFolderPath";

        /// <summary>
        /// Base folder degli item gestiti da questo DataSource
        /// </summary>
        private string _repositoryBaseFolderPath;

        /// <summary>
        /// Relative folder degli item gestiti da questo DataSource
        /// </summary>
        private string _repositoryRelativeBaseFolderPath = "";

        /// <summary>
        /// Repository path autoconfig mode
        /// </summary>
        protected MITEBEX_FSDALAutoConfigMode _repositoryAutoConfigMode;

        /// <summary>
        /// Serialization tag name
        /// </summary>
        private const string _repositoryAutoConfigModeTagName = "repositoryAutoConfigMode";

        /// <summary>
        /// Tag estensione file
        /// </summary>
        private const string _itemFileExtensionTagName = "itemFileExtension";
        /// <summary>
        /// Backup File Extension
        /// </summary>
        private const string _itemBackupFileExtensionTagName = "itemBackupFileExtension";

        /// <summary>
        /// Carattere che delimita l'estensione di un file
        /// </summary>
        public const string EXTENSION_BREAKER = ".";
        /// <summary>
        /// FS Dal
        /// </summary>
        /// <param name="environmentHook">Environment hook</param>
        public MITEBEX_FSDAL(MITEBEX_IService environmentHook)
            : base(environmentHook)
        {
        }

        /// <summary>
        /// FS Dal
        /// </summary>
        /// <param name="environmentHook">Environment hook</param>
        /// <param name="repositoryBaseFolderPath">Base folder</param>
        /// <param name="repositoryAutoConfigMode">Autoconfig mode</param>
        public MITEBEX_FSDAL(MITEBEX_IService environmentHook, string repositoryBaseFolderPath, MITEBEX_FSDALAutoConfigMode repositoryAutoConfigMode)
            : base(environmentHook)
        {
            // Resolution happens here, after base(environmentHook) has run, so the
            // application-location mode can already reach Parent.FindService. The one-argument
            // constructor skips this step and leaves the resolved folder null until FromXmlNode
            // runs.
            this.SetRepositoryRelativeBaseFolderPath(repositoryBaseFolderPath, repositoryAutoConfigMode);
        }

        /// <summary>
        /// Serialize to xml
        /// </summary>
        /// <param name="parentNode">Parent node</param>
        public override void SerializeIntoXmlNode(XmlNode parentNode)
        {
            base.SerializeIntoXmlNode(parentNode);
            // The validity check comes after base serialization, so base content is already in
            // parentNode when this throws.
            if (!this.IsValid)
            {
                throw new MITEBEX_InvalidOperationException(1246, "Cannot serialize an invalid " + this.GetType() + "(" + this + ")");
            }
            // The raw configured value (for example "~\data") is written, not the resolved
            // absolute folder. Reloading therefore resolves it again against wherever the program
            // runs. The tag name says base path, but FromXmlNode reads the same tag back into the
            // raw path, so a round trip matches.
            this.SerializationProcessor.SerializeIntoXmlNode_String(parentNode,
                                                                    this._repositoryRelativeBaseFolderPath,
                                                                    _repositoryBaseFolderPathTagName,
                                                                    MITEBEX_TypeSerializationMode.DontSerialize);
            this.SerializationProcessor.SerializeIntoXmlNode(parentNode,
                                                             this._repositoryAutoConfigMode,
                                                             _repositoryAutoConfigModeTagName,
                                                             MITEBEX_TypeSerializationMode.DontSerialize);
            // Extensions are written even when empty, but FromXmlNode rejects empty ones with 2013
            // or 2014. An instance whose extensions were never set serializes but cannot be
            // reloaded.
            this.SerializationProcessor.SerializeIntoXmlNode_String(parentNode,
                                                                    this.ItemFileExtension,
                                                                    _itemFileExtensionTagName,
                                                                    MITEBEX_TypeSerializationMode.DontSerialize);
            this.SerializationProcessor.SerializeIntoXmlNode_String(parentNode,
                                                                    this.BackupFileExtension,
                                                                    _itemBackupFileExtensionTagName,
                                                                    MITEBEX_TypeSerializationMode.DontSerialize);
        }

        /// <summary>
        /// Deserialize
        /// </summary>
        /// <param name="nodo">Node</param>
        public override void FromXmlNode(XmlNode nodo)
        {
            base.FromXmlNode(nodo);
            string repositoryBaseFolderPath = "";
            // A missing path tag yields an empty string. With the default mode below, an empty
            // path counts as implicit relative and resolves to the entry assembly's folder.
            repositoryBaseFolderPath = this.SerializationProcessor.FromParentXmlNode<string>(nodo,
                                                                                             repositoryBaseFolderPath,
                                                                                             _repositoryBaseFolderPathTagName,
                                                                                             string.Empty);
            // A missing mode tag falls back to resolving against the entry assembly location.
            var repositoryAutoConfigMode = MITEBEX_FSDALAutoConfigMode.RelativePathMustBeResolvedAgainstBinPath;
            repositoryAutoConfigMode = this.SerializationProcessor.FromParentXmlNode<MITEBEX_FSDALAutoConfigMode>(nodo,
                                                                                                              repositoryAutoConfigMode,
                                                                                                              _repositoryAutoConfigModeTagName,
                                                                                                              MITEBEX_FSDALAutoConfigMode.RelativePathMustBeResolvedAgainstBinPath);
            this.ItemFileExtension = this.SerializationProcessor.FromParentXmlNode_String(nodo,
                                                                                          _itemFileExtensionTagName,
                                                                                          string.Empty);
            // Both extensions are checked before the path is resolved, so a bad extension fails
            // without any file system or service lookup.
            if (!MITEBEX_Utils.HasReadableContent(this.ItemFileExtension))
            {
                throw new MITEBEX_InvalidOperationException(2013, "Cannot use an empty item file extension");
            }
            this.BackupFileExtension = this.SerializationProcessor.FromParentXmlNode_String(nodo,
                                                                                         _itemBackupFileExtensionTagName,
                                                                                         string.Empty);
            if (!MITEBEX_Utils.HasReadableContent(this.BackupFileExtension))
            {
                throw new MITEBEX_InvalidOperationException(2014, "Cannot use an empty item backup file extension");
            }
            // Resolution runs last, so it sees the fully read settings. If it throws, both
            // extensions have already been assigned.
            this.SetRepositoryRelativeBaseFolderPath(repositoryBaseFolderPath, repositoryAutoConfigMode);
        }

        /// <summary>
        /// Get the file full name for the given item
        /// </summary>
        /// <param name="key">Item for which the filename has to be queried</param>
        /// <returns>file name</returns>
        public abstract string GetFileFullPathForItemKey(MITEBEX_ICode key);

        /// <summary>
        /// Base folder
        /// </summary>
        public string RepositoryBaseFolderPath
        {
            get
            {
                return _repositoryBaseFolderPath;
            }
        }

        /// <summary>
        /// Base folder
        /// </summary>
        public string RepositoryRelativeBaseFolderPath
        {
            get
            {
                return _repositoryRelativeBaseFolderPath;
            }
        }

        /// <summary>
        /// Indica se il path relativo corrente è relativo oppure no
        /// </summary>
        public bool RepositoryRelativeBaseFolderPathIsRelative
        {
            get
            {
                // Only two forms count as relative: a path with no readable content, or one
                // starting with "~\". Any other string, including "data\items" without the prefix,
                // is treated as absolute and used verbatim by SetRepositoryRelativeBaseFolderPath.
                return this.RepositoryRelativeBaseFolderPathIsImplicitRelative || this.RepositoryRelativeBaseFolderPathIsExplicitRelative;
            }
        }

        private bool RepositoryRelativeBaseFolderPathIsExplicitRelative
        {
            get
            {
                // Only the backslash form is matched. "~/data" is not recognized as explicit
                // relative.
                return _repositoryRelativeBaseFolderPath.StartsWith(@"~\");
            }
        }

        private bool RepositoryRelativeBaseFolderPathIsImplicitRelative
        {
            get
            {
                // A path that HasReadableContent rejects, such as the initial "", means the
                // repository is the resolution root itself.
                return !MITEBEX_Utils.HasReadableContent(_repositoryRelativeBaseFolderPath);
            }
        }

        /// <summary>
        /// Estensione dei file degli item
        /// </summary>
        public string ItemFileExtension { get; set; }

        /// <summary>
        /// Backup file extension
        /// </summary>
        public string BackupFileExtension { get; set; }

        /// <summary>
        /// To string object
        /// </summary>
        /// <returns>String rapresentation</returns>
        public override string ToString()
        {
            // Shows the resolved folder, which is null until SetRepositoryRelativeBaseFolderPath
            // has run.
            return base.ToString() + "(" + "Repository=" + this.RepositoryBaseFolderPath + ")";
        }

        /// <summary>
        /// Configura il repository path
        /// </summary>
        /// <param name="repositoryBaseFolderPath">Repository path</param>
        /// <param name="repositoryAutoConfigMode">Path resolution mode</param>
        private void SetRepositoryRelativeBaseFolderPath(string repositoryBaseFolderPath, MITEBEX_FSDALAutoConfigMode repositoryAutoConfigMode)
        {
            // Null is rejected, but an empty string is accepted and means implicit relative.
            if (repositoryBaseFolderPath == null)
            {
                throw new MITEBEX_ArgumentNullException(1243, _repositoryBaseFolderPathTagName, "Cannot initialize a '" + this.GetType() + "' with a null path");
            }
            // The raw path and mode are stored before the switch. If resolution throws below, the
            // new raw values sit alongside the previously resolved folder.
            this._repositoryRelativeBaseFolderPath = repositoryBaseFolderPath;
            this._repositoryAutoConfigMode = repositoryAutoConfigMode;
            switch (this._repositoryAutoConfigMode)
            {
                case MITEBEX_FSDALAutoConfigMode.RelativePathMustBeResolvedAgainstBinPath:
                    // verifico se si tratta di un path assoluto oppure no
                    if (this.RepositoryRelativeBaseFolderPathIsRelative)
                    {
                        // calcolo il path relativo a quello dell'assembly di ingresso
                        FileInfo entryLocation = new FileInfo(MITEBEX_AssemblyHelper.GetEntryAssemblyLocation(true));
                        if (this.RepositoryRelativeBaseFolderPathIsExplicitRelative)
                        {
                            // Substring(2, Length - 2) drops the "~\" prefix, because Path.Combine
                            // would otherwise keep "~" as a folder name. For example,
                            // "~\data\items" with an entry assembly in C:\app\bin gives
                            // C:\app\bin\data\items.
                            this._repositoryBaseFolderPath = Path.Combine(entryLocation.Directory.FullName, this._repositoryRelativeBaseFolderPath.Substring(2, this._repositoryRelativeBaseFolderPath.Length - 2));
                        }
                        else
                        {
                            // Here the raw path is empty, and Path.Combine(dir, "") returns dir,
                            // so the repository is the entry assembly's folder itself.
                            this._repositoryBaseFolderPath = Path.Combine(entryLocation.Directory.FullName, this._repositoryRelativeBaseFolderPath);
                        }
                    }
                    else
                    {
                        // An absolute path is used unchanged, and the entry assembly location is
                        // not queried.
                        this._repositoryBaseFolderPath = this._repositoryRelativeBaseFolderPath;
                    }
                    break;
                // Same prefix and empty-path rules as the branch above, but the root is the folder
                // reported by an application location descriptor service.
                case MITEBEX_FSDALAutoConfigMode.RelativePathMustBeResolvedAgainstApplicationLocationDescriptor:
                    // verifico se si tratta di un path assoluto oppure no
                    if (this.RepositoryRelativeBaseFolderPathIsRelative)
                    {
                        // cerco il descrittore di applicazione
                        MITEBEX_ApplicationLocationDescriptor appLocDescritor = this.Parent.FindService<MITEBEX_ApplicationLocationDescriptor>();
                        // non lo trovo
                        if (appLocDescritor == null)
                        {
                            // The descriptor is looked up only for relative paths, so an absolute
                            // path works even without the service.
                            throw new MITEBEX_InvalidOperationException(1280, String.Format("Cannot resolve the location of the repository, since a {0} was not found", typeof(MITEBEX_ApplicationLocationDescriptor)));
                        }
                        // DirectoryInfo.FullName turns ApplicationFolderPath into an absolute path
                        // before combining.
                        DirectoryInfo appLocDirectory = new DirectoryInfo(appLocDescritor.ApplicationFolderPath);
                        if (this.RepositoryRelativeBaseFolderPathIsExplicitRelative)
                        {
                            this._repositoryBaseFolderPath = Path.Combine(appLocDirectory.FullName, this._repositoryRelativeBaseFolderPath.Substring(2, this._repositoryRelativeBaseFolderPath.Length - 2));
                        }
                        else
                        {
                            this._repositoryBaseFolderPath = Path.Combine(appLocDirectory.FullName, this._repositoryRelativeBaseFolderPath);
                        }
                    }
                    else
                    {
                        this._repositoryBaseFolderPath = this._repositoryRelativeBaseFolderPath;
                    }
                    break;
                default:
                    // Any other mode value throws 125, including a value read from XML that no
                    // case handles.
                    throw new MITEBEX_InvalidOperationException(125, "Unsupported mode " + this._repositoryAutoConfigMode);
            }
        }

        /// <summary>
        /// Execute data save
        /// </summary>
        /// <param name="o">Node to save</param>
        /// <param name="key">Key</param>
        /// <param name="saveMode">Save mode</param>
        /// <param name="identity">Identity</param>
        /// <returns>Backup identifiers</returns>
        protected override MITEBEX_IBackupCode[] ExecuteSaveData(XmlNode o, MITEBEX_ICode key, MITEBEX_DataSourceSaveMode saveMode, MITEBEX_IIdentityProfile identity)
        {
            // Only the backup mode adds an entry, and only when a previous file existed. The other
            // modes return an empty array.
            List<MITEBEX_IBackupCode> backupCodeSet = new List<MITEBEX_IBackupCode>();
            // A save mode matched by no case writes nothing and returns an empty array.
            switch (saveMode)
            {
                // no backups, just save
                case MITEBEX_DataSourceSaveMode.DontAllowOverwrite:
                    this.ExecuteSaveData_DontAllowOverwrite(o, key, identity);
                    break;
                case MITEBEX_DataSourceSaveMode.AllowOverwrite:
                    ExecuteSaveData_AllowOverwrite(o, key, identity);
                    break;
                case MITEBEX_DataSourceSaveMode.AllowOverwriteWithBackup:
                    // The backup name is derived through key.GetBackupCodeForToken, so the key
                    // must be backup-capable. Otherwise 1277 is thrown before anything is written.
                    if (!(key is MITEBEX_IBackupableCode))
                    {
                        throw new MITEBEX_ArgumentException(1277, "Cannot save in backup mode, because a " + typeof(MITEBEX_IBackupableCode) + " code is requested, but a " + key.GetType() + " was given: " + key, "key");
                    }
                    MITEBEX_IBackupCode backupCode = this.ExecuteSaveData_AllowOverwriteWithBackup(o, (MITEBEX_IBackupableCode)key, identity);
                    // A first save has no previous file and yields null, which is kept out of the
                    // returned array.
                    if (backupCode != null)
                    {
                        backupCodeSet.Add(backupCode);
                    }
                    break;
            }
            return backupCodeSet.ToArray();
        }

        /// <summary>
        /// Execute data save
        /// </summary>
        /// <param name="o">Node to save</param>
        /// <param name="key">Key</param>
        /// <param name="identity">Identity</param>
        /// <returns>Backup identifiers</returns>
        protected virtual MITEBEX_IBackupCode ExecuteSaveData_AllowOverwriteWithBackup(XmlNode o, MITEBEX_IBackupableCode key, MITEBEX_IIdentityProfile identity)
        {
            // Folders are created before the existence check, so the item's folder exists even on
            // the first save.
            string itemFullPath = GetFileFullPathForItemKey(key);
            // Nel caso non esista, creo la/le cartella/e necessaria/e
            MITEBEX_Utils.EnsureFolderForFile(itemFullPath);
            MITEBEX_IBackupCode backupCode = null;
            // A backup is made only when the item file already exists.
            if (System.IO.File.Exists(itemFullPath))
            {
                // Genero il code di backup
                backupCode = key.GetBackupCodeForToken(System.DateTime.Now.Ticks.ToString().PadLeft(MITEBEX_PrefixedTimeCode.DATE_TIME_TICKS_LENGTH, '0'));
                // Recupero la directory di backup
                string backupFileName = GetDateTimeBasedBackupFullFileName(backupCode);
                // The backup path can lie in a different folder from the item, so its folder is
                // ensured separately.
                MITEBEX_Utils.EnsureFolderForFile(backupFileName);
                // Effettuo una copia dell'elemento
                System.IO.File.Copy(itemFullPath, backupFileName, false);
            }
            // The copy is finished before this line, so the previous content is preserved before
            // it is replaced.
            System.IO.File.WriteAllText(itemFullPath, o.OuterXml);
            // Null here means no backup was taken.
            return backupCode;
        }

        /// <summary>
        /// Execute data save
        /// </summary>
        /// <param name="o">Node to save</param>
        /// <param name="key">Key</param>
        /// <param name="identity">Identity</param>
        protected virtual void ExecuteSaveData_AllowOverwrite(XmlNode o, MITEBEX_ICode key, MITEBEX_IIdentityProfile identity)
        {
            // Creates or silently replaces the item file, with no backup.
            string itemFullPath = GetFileFullPathForItemKey(key);
            // Nel caso non esista, creo la/le cartella/e necessaria/e
            MITEBEX_Utils.EnsureFolderForFile(itemFullPath);
            System.IO.File.WriteAllText(itemFullPath, o.OuterXml);
        }

        /// <summary>
        /// Execute data save
        /// </summary>
        /// <param name="o">Node to save</param>
        /// <param name="key">Key</param>
        /// <param name="identity">Identity</param>
        protected virtual void ExecuteSaveData_DontAllowOverwrite(XmlNode o, MITEBEX_ICode key, MITEBEX_IIdentityProfile identity)
        {
            string itemFullPath = GetFileFullPathForItemKey(key);
            // The existence check comes before folder creation, so a refused save creates no
            // folders.
            if (System.IO.File.Exists(itemFullPath))
            {
                // Thrown when the item file already exists; nothing is written in that case.
                throw new MITEBEX_Exception(1235, "Cannot save into the data file '" + itemFullPath + "' for the given key '" + key + "', because the given file already exists and the save method is 'ExecuteSaveData_DontAllowOverwrite'");
            }
            MITEBEX_Utils.EnsureFolderForFile(itemFullPath);
            System.IO.File.WriteAllText(itemFullPath, o.OuterXml);
        }

        /// <summary>
        /// Full file backup full path
        /// </summary>
        /// <param name="backupKey">Backup Code</param>
        /// <returns>File backup</returns>
        public abstract string GetDateTimeBasedBackupFullFileName(MITEBEX_IBackupCode backupKey);
    }
}
