using System;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using System.IO;
using System.Runtime.InteropServices;

using log4net;

namespace Due.Utils {

	/// <summary>
	/// Classe di utility per la gestione del filesystem.
	/// </summary>
    [ComVisible(true)]
    public static class Due_FileSystemUtils {
		
		/// <summary>
		/// One logger shared by every static method of the class.
		/// </summary>
		private static ILog _log = LogManager.GetLogger(typeof(Due_FileSystemUtils));
		
		#region Costanti

        // Use CSIDL to :
        //
        // 1) remove branding/customization from special folder paths
        // 2) insulate code from future OS changes
        //
        // When passing CSIDLs to the Win32 SHGetXXXXPath() APIs that take CSIDLs as a parameter, you must use the
        // numbers defined as CSIDL_* identifiers in ShlObj.h, not the 0xyyyy numbers defined as CSIDL_* identifiers in
        // MSDN documents. You must also OR the 0xyyyy numbers with CSIDL_FLAG_CREATE to force a special folder to be
        // created. As a side note, Windows 98 and Windows NT® 4.0 do not create special folders on the fly. 

        private const int CSIDL_PROGRAMS = 0x02; // User Start Menu Programs folder path
        /// <summary>
        /// Folder id values passed to SHGetSpecialFolderPath; they must match the shell CSIDL
        /// numbering.
        /// </summary>
        private const int CSIDL_COMMON_PROGRAMS = 0x17; // Common Start Menu Programs folder path
        private const int CSIDL_COMMON_DESKTOPDIRECTORY = 0x19; // Common Desktop folder path

        [DllImport("shell32.dll", EntryPoint = "SHGetSpecialFolderPath")]
        private static extern bool SHGetSpecialFolderPath(IntPtr hwndOwner, [Out] StringBuilder lpszPath, int nFolder, bool fCreate);
        #endregion
        #region Gestione dei percorsi
        /// <summary>
        /// Aggiunge il percorso specificato all'interno della lista di percorsi se il percorso corrisponde ad un file fisicamente esistente sul fyle-system.
        /// Al termine dell'elaborazione la lista potrà avere un conteggio (numero di elementi) pari a 0 o 1.
        /// </summary>
        /// <param name="targetFilePaths">la lista in cui aggiungere il file.</param>
        /// <param name="filePathToAdd">il file da aggiungere, potrà essere <code>null</code>.</param>
        public static void AddFilePathIfExists(List<string> targetFilePaths, string filePathToAdd) {

            if (targetFilePaths == null) {
                throw new ArgumentNullException("targetFilePaths", "Cannot add a file path to the given null list");
            }

            // Verifica se è stato passato un file path valido.
            if (filePathToAdd != null && File.Exists(filePathToAdd)) {
                targetFilePaths.Add(filePathToAdd);
            }
        }
        
        /// <summary>
        /// Aggiunge il percorso specificato all'interno della lista di percorsi se il percorso corrisponde ad un file fisicamente esistente sul fyle-syste.
        /// Al termine dell'elaborazione la lista potrà avere un conteggio (numero di elementi) pari a 0 o 1.
        /// </summary>
        /// <param name="targetFilePaths">Il target per l'operazione.</param>
        /// <param name="filePathToAdd">Il path o <c>null</c>.</param>
        public static void AddFilePathIfExists(List<string> targetFilePaths, FileInfo filePathToAdd) {

            if (targetFilePaths == null) {
                throw new ArgumentNullException("targetFilePaths", "Cannot add a file path to the given null list");
            }

            // Verifica se è stato passato un file path valido.
            if (filePathToAdd != null && filePathToAdd.Exists) {
                targetFilePaths.Add(filePathToAdd.FullName);
            }
        }

        /// <summary>
        /// Aggiunge tutti i percorsi specificati all'interno della lista di percorsi se ogni percorso corrisponde ad un file fisicamente esistente sul fyle-system.
        /// </summary>
        /// <param name="targetFilePaths">La lista target in cui aggiungere i percorsi.</param>
        /// <param name="filePathsToAdd">La lista di percorsi da aggiungere, potrà essere <code>null</code>.</param>
        public static void AddFilePathsIfExists(List<string> targetFilePaths, IEnumerable<string> filePathsToAdd) {

            if (targetFilePaths == null) {
                throw new ArgumentNullException("targetFilePaths", "Cannot add file paths to the given null list");
            }

            // A null source list is treated as empty instead of raising an error.
            if (filePathsToAdd == null) {
                return;
            }

            foreach (string filePath in filePathsToAdd) {
                AddFilePathIfExists(targetFilePaths, filePath);
            }
        }

        public static string SearchFile(string fileToSearch, params string[] candidatePaths) {
            return SearchFile(fileToSearch, (IEnumerable<string>)candidatePaths);
        }

        /// <summary>
        /// Cerca un file all'interno di una serie di percorsi.
        /// Il file dovrà corrispondere ad un percorso per fisicamente esistente sul file-system.
        /// </summary>
        /// <param name="fileToSearch">Il file da cercare, senza path, e comprensivo di estensione (es.: mioFile.txt).</param>
        /// <param name="candidatePaths">La lista dei percorsi tra i quali ricercare il file.</param>
        /// <returns>Il percorso ricercato, comprensivo di file (es: C:\miaCartella\mioFile.txt) se trovato, altrimenti <code>null</code>.</returns>
        public static string SearchFile(string fileToSearch, IEnumerable<string> candidatePaths) {

            if (candidatePaths == null) {
                throw new ArgumentNullException("candidatePaths", "Cannot search a file inside a null list of candidate paths");
            }

            if (!Due_StringUtils.HasContent(fileToSearch)) {
                // The exception names "candidatePaths" as its message, and the text as the
                // parameter name.
                throw new ArgumentNullException("Cannot search a null or empty file", "candidatePaths");
            }

            // Paths are tried in order and the first match wins, so earlier candidates take
            // priority.
            foreach (string currentPath in candidatePaths) {

                string candidateFile = Path.Combine(currentPath, fileToSearch);

                if (File.Exists(candidateFile)) {
                    _log.Info("File found in path: " + candidateFile);
                    return candidateFile;
                }
                else {
                    _log.Debug("File not found in path: " + candidateFile);
                }
            }

            _log.Debug("File not found: " + fileToSearch);

            return null;
        }

        /// <summary>
        /// Filtra una collection di <see cref="DirectoryInfo"/> in modo tale da non includere alcune cartelle comuni 
        /// ad importanti codesystem, ad esempio le cartelle ".svn", "_svn" nel caso di SubVersion (SVN).
        /// </summary>
        /// <param name="directoriesList">enumerable di cartelle da filtrare.</param>
        /// <returns>
        /// L'IEnumerable<DirectoryInfo> con le cartelle rimaste dopo il filtro, <code>null</code> se la collection in ingresso contiene <code>null</code>.
        /// </returns>
        public static IEnumerable<DirectoryInfo> ApplyGlobalDirectoriesFilter(DirectoryInfo[] directoriesList) {

            // A null array yields null, not an empty list, so callers iterating the result must
            // check it.
            if (directoriesList == null) {
                return null;
            }

            List<DirectoryInfo> results = new List<DirectoryInfo>();
            foreach (DirectoryInfo directory in directoriesList) {
                // Name match ignores case, so ".SVN" is skipped too.
                if (!directory.Name.Equals(".svn", StringComparison.InvariantCultureIgnoreCase) &&
                    !directory.Name.Equals("_svn", StringComparison.InvariantCultureIgnoreCase)) {
                    results.Add(directory);
                }
            }
            return results;
        }

        /// <summary>
        /// Cancella ricorsivamente il contenuto della cartella passata come parametro.
        /// </summary>
        /// <param name="folderToEmpty">la cartella da svuotare, comprensiva di file e cartelle.</param>
        public static void EmptyFolder(DirectoryInfo folderToEmpty) {
            
            if (folderToEmpty == null) {
                throw new ArgumentNullException("folderToEmpty", "Cannot empty a null folder");
            }

            if (!folderToEmpty.Exists) {
                throw new ArgumentException(String.Format("Cannot empty the not-existing folder '{0}'", folderToEmpty), "folderToEmpty");
            }

            if (_log.IsDebugEnabled) {
                _log.Debug("Started emptying folder " + folderToEmpty.FullName);
            }

            // Itera tutte le cartelle interne della cartella da svuotare.
            foreach (DirectoryInfo innerFolder in Due_FileSystemUtils.ApplyGlobalDirectoriesFilter(folderToEmpty.GetDirectories())) {
                if (_log.IsDebugEnabled) {
                    _log.Debug("Deleting folder " + innerFolder.FullName);
                }
                // Recursive delete; a read-only or locked entry throws and stops the emptying
                // part-way.
                innerFolder.Delete(true);
            }

            // Itera tutti i file interni della cartella da svuotare.
            foreach (FileInfo innerFile in folderToEmpty.GetFiles()) {
                if (_log.IsDebugEnabled) {
                    _log.Debug("Deleting file " + innerFile.FullName);
                }
                innerFile.Delete();
            }

            if (_log.IsDebugEnabled) {
                _log.Debug("Completed emptying folder " + folderToEmpty.FullName);
            }
        }

        /// <summary>
        /// Legge l'intero contenuto di un file specificato dal percorso e lo restituisce sotto forma di array byte.
        /// </summary>
        /// <param name="filePath">il percorso del file da leggere.</param>
        /// <returns>contenuto del file espresso in byte.</returns>
        public static byte[] ReadFully(string filePath) {

            // Apre il file in lettura.
            using(FileStream fInput = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)) {
                // Legge l'intero contenuto del file.
                return ReadFully(fInput);
            }
        }

        /// <summary>
        /// Metodo di utilità che a partire da uno stream consente di ottenere l'array di byte dello stream.
        /// In sostanza:
        ///     - non devo preoccuparmi di effettuare operazioni di seek
        ///     - non devo preoccuparmi di conoscere la dimensione dello stream a priori
        ///     - pulisco lo stream che ho letto.
        /// </summary>
        /// <param name="stream">lo stream da leggere.</param>
        /// <returns>l'array di byte appena letto.</returns>
        public static byte[] ReadFully(Stream stream) {

            // Reads in 32 KB chunks from the current position to the end of the stream; the stream
            // is neither rewound nor closed here.
            byte[] buffer = new byte[32768];

            // Crea un nuovo stream in scrittura per salvare i risultati letti nell'area di staging iniziale.
            using (MemoryStream ms = new MemoryStream()) {

                while (true) {

                    int read = stream.Read(buffer, 0, buffer.Length);

                    // Read returns 0 only at the end of the stream, so a short read does not end
                    // the loop.
                    if (read <= 0) {
                        return ms.ToArray();
                    }

                    ms.Write(buffer, 0, read);
                }
            }
        }

        /// <summary>
        /// Cancella il file nel percorso specificato gestendo le eccezioni che possono verificarsi.
        /// </summary>
        /// <param name="filePath">Il path del file da cancellare.</param>
        /// <returns><c>true</c> se la cancellazione è avvenuta con successo, <c>false</c> altrimenti.</returns>
        public static bool SafeDeleteFile(string filePath) {
            try {
                // Logged at warning level so deletions show up even when debug logging is off.
                _log.Warn("Deleting file " + filePath);
                File.Delete(filePath);
                _log.Warn("Deleted file " + filePath);
                return true;
            }
            catch(Exception ex) {
                _log.Error("Failed deleting file " + filePath, ex);
                return false;
            }
        }

        /// <summary>
        /// Cancella in maniera sicura il riferimento al file passato come parametro gestendo le eccezioni che possono verificarsi.
        /// </summary>
        /// <param name="f">Il riferimento al file da cancellare.</param>
        /// <returns><c>true</c> se la cancellazione è avvenuta con successo, <c>false</c> altrimenti.</returns>
        public static bool SafeDelete(FileInfo f) {
            if (f == null) {
                return false;
            }
            return SafeDeleteFile(f.FullName);
        }
        #endregion

        #region Gestione degli shortcut
        /// <summary>
        /// Verifica se esiste l'icona di Shortcut nel Desktop.
        /// </summary>
        /// <param name="shortcutName">Specifica il nome dell'icona di shortcut.</param>
        /// <returns><code>true</code> se esiste l'icona, <code>false</code> altrimenti.</returns>
        public static bool ExistShortcutInDesktop(string shortcutName) {
            return ExistShortcut(shortcutName, System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop));
        }

        /// <summary>
        /// Verifica se esiste l'icona di shortcut nel percorso specificato.
        /// </summary>
        /// <param name="shortcutName">specifica il nome dello shortcut.</param>
        /// <param name="shortcutPath">specifica il percorso in cui si propone l'esistenza dello shortcut.</param>
        /// <returns><code>true</code> se lo shortcut esiste <code>false</code> altrimenti.</returns>        
        public static bool ExistShortcut(string shortcutName, string shortcutPath) {

            // The extension check is case-sensitive, so "App.LNK" becomes "App.LNK.lnk".
            if (!shortcutName.EndsWith(".lnk")) {
                shortcutName = shortcutName + ".lnk";
            }
            return System.IO.File.Exists(System.IO.Path.Combine(shortcutPath, shortcutName));            
        }        

        /// <summary>
        /// Cancella lo shortcut dal desktop.
        /// </summary>
        /// <param name="shortcutName">specifica il nome dello shortcut da cancellare.</param>        
        public static void DeleteShortcutFromDesktop(string shortcutName) {
            DeleteShortcut(shortcutName, System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop));
        }
        
        /// <summary>
        /// Cancella lo shortcut dal percorso specificato.
        /// </summary>
        /// <param name="shortcutName">specifica il nome dello shortcut da cancellare.</param>
        /// <param name="shortcutPath">specifica il percorso in cui si propone l'esistenza dello shortcut.</param>
        public static void DeleteShortcut(string shortcutName, string shortcutPath) {

            // The existence check adds the extension on its own, so it is added again here before
            // building the path to delete.
            if (ExistShortcut(shortcutName, shortcutPath)) {

                if (!shortcutName.EndsWith(".lnk")) {
                    shortcutName = shortcutName + ".lnk";
                }

                System.IO.File.Delete(System.IO.Path.Combine(shortcutPath, shortcutName));
            }
        }

        /// <summary>
        /// Crea uno shortcut sul desktop.
        /// </summary>
        /// <param name="shortcutName">nome dello shortcut.</param>
        /// <param name="applicationPath">il programma a cui riferirsi.</param>        
        public static void CreateApplicationShortcutInDesktop(string shortcutName, string applicationPath) {
            CreateApplicationShortcut(shortcutName, 
                System.Environment.GetFolderPath(Environment.SpecialFolder.Desktop),
                applicationPath, null, null);
        }

        /// <summary>
        /// Crea uno shortcut sul desktop.
        /// </summary>
        /// <param name="shortcutName">nome dello shortcut.</param>
        /// <param name="applicationPath">il programma a cui riferirsi</param>
        /// <param name="arguments">eventuali argomenti da passare al programma.</param>
        public static void CreateApplicationShortcutInDesktop(string shortcutName, string applicationPath, string arguments) {
            CreateApplicationShortcut(shortcutName,
                System.Environment.GetFolderPath(Environment.SpecialFolder.Desktop),
                applicationPath, arguments, null);
        }

        /// <summary>
        /// Crea uno shortcut nel percorso specificato.
        /// </summary>
        /// <param name="shortcutName">Specifica il nome dello shortcut.</param>
        /// <param name="shortcutPath">Specifica il percorso in cui deve essere allocato lo shortcut.</param>
        /// <param name="applicationPath">Specifica il percorso verso l'applicazione a cui lo shortcut dovrà riferirsi.</param>
        public static void CreateApplicationShortcut(string shortcutName, string shortcutPath, string applicationPath) {            
            CreateApplicationShortcut(shortcutName, shortcutPath, applicationPath, null, null);            
        }        

        /// <summary>
        /// Crea uno shortcut nel percorso specificato.
        /// </summary>
        /// <param name="shortcutName">Specifica il nome dello shortcut.</param>
        /// <param name="shortcutPath">Specifica il percorso in cui deve essere allocato lo shortcut.</param>
        /// <param name="applicationPath">Specifica il percorso verso l'applicazione a cui lo shortcut dovrà riferirsi.</param>
        /// <param name="iconPath">Specifica il percorso verso il file contente le informazioni sull'icona.</param>
        public static void CreateApplicationShortcut(string shortcutName, string shortcutPath, string applicationPath,
            string iconPath) {
            CreateApplicationShortcut(shortcutName, shortcutPath, applicationPath, null, iconPath);
        }        

        /// <summary>
        /// Modifica il target di tutti gli shortcut sul desktop.
        /// </summary>
        /// <param name="searchInSubFolders">valorizzato come <code>true</code> se il tool deve proseguire per sotto-cartelle.</param>
        /// <param name="deprecatedTargetsPaths">lista di percorsi obsoleti da modificare; questi percorsi possono anche potienzialmente non esistere.</param>
        /// <param name="newTargetPath">la nuova destinazione per gli shortcut.</param>
        public static void ChangeTargetToAllShortcutsInDesktopTargeting(bool searchInSubFolders,
                List<string> deprecatedTargetsPaths, string newTargetPath) {

            // Modifica il path del Desktop personale
            ChangeTargetToAllShortcutTargeting(Environment.GetFolderPath(Environment.SpecialFolder.Desktop), 
                searchInSubFolders, deprecatedTargetsPaths, newTargetPath);

            // Modifica il path del Desktop pubblico
            ChangeTargetToAllShortcutTargeting(GetCommonDesktopFolderPath(), 
                searchInSubFolders, deprecatedTargetsPaths, newTargetPath);
        }

        /// <summary>
        /// Modifica il target di tutti gli shortcut del menu-start.
        /// </summary>
        /// <param name="searchInSubFolders">valorizzato come <code>true</code> se il tool deve proseguire per sotto-cartelle.</param>
        /// <param name="deprecatedTargetsPaths">lista di percorsi obsoleti da modificare; questi percorsi possono anche potienzialmente non esistere.</param>
        /// <param name="newTargetPath">la nuova destinazione per gli shortcut.</param>
        public static void ChangeTargetToAllShortcutsInStartMenuTargeting(bool searchInSubFolders,
                List<string> deprecatedTargetsPaths, string newTargetPath) {

            // Modifica il path del menu Start personale
            ChangeTargetToAllShortcutTargeting(GetUserStartMenuProgramFolderPath(),
                searchInSubFolders, deprecatedTargetsPaths, newTargetPath);

            // Modifica il path del menu Start pubblico
            ChangeTargetToAllShortcutTargeting(GetCommonStartMenuProgramFolderPath(),
                searchInSubFolders, deprecatedTargetsPaths, newTargetPath);
        }

        public static string GetCommonDesktopFolderPath() {
            // 260 characters is the classic MAX_PATH buffer; the call result is ignored, so a
            // failure yields an empty string.
            StringBuilder path = new StringBuilder(260);
            SHGetSpecialFolderPath(IntPtr.Zero, path, CSIDL_COMMON_DESKTOPDIRECTORY, false);

            return path.ToString();
        }

        public static string GetUserStartMenuProgramFolderPath() {
            StringBuilder path = new StringBuilder(260);
            SHGetSpecialFolderPath(IntPtr.Zero, path, CSIDL_PROGRAMS, false);

            return path.ToString();
        }

        public static string GetCommonStartMenuProgramFolderPath() {
            StringBuilder path = new StringBuilder(260);
            SHGetSpecialFolderPath(IntPtr.Zero, path, CSIDL_COMMON_PROGRAMS, false);

            return path.ToString();
        }
        public static void ChangeTargetToAllShortcutTargeting(string locationToSearch, bool searchInSubFolders,
                List<string> deprecatedTargetsPaths, string newTargetPath) {

            _log.InfoFormat("Looking for deprecated shortcuts in '{0}'", locationToSearch);

            // Cicla tutte lo shortcut per verificare se fanno riferimento al programma deprecato.
            try {

                // Utilizzo componente Shell32 per ottenere i riferimenti agli shortcut.
                Shell32.Shell shell = new Shell32.Shell();
                // NameSpace returns null for a path the shell cannot open, and the following Items
                // call then throws a NullReferenceException that is not caught here.
                Shell32.Folder folder = shell.NameSpace(locationToSearch);
                IEnumerator items = folder.Items().GetEnumerator();

                while(items.MoveNext()) {

                    Shell32.FolderItem folderItem = items.Current as Shell32.FolderItem;

                    // Process only shortcut
                    if (folderItem != null && folderItem.IsLink) {

                        _log.InfoFormat("Current element '{0}' is a link (parent '{1}')", folderItem.Name, folderItem.Parent);

                        // Read shortcut info with target path.
                        Shell32.ShellLinkObject shortcut = null;

                        try {
                            // Reading the link target can be refused for shortcuts in shared
                            // folders; the item is then skipped after logging.
                            shortcut = folderItem.GetLink as Shell32.ShellLinkObject;
                        }
                        catch (UnauthorizedAccessException ex) {
                            _log.Error(string.Format("Errore durante la verifica del percorso del collegamento '{0}' - ACCESSO NON AUTORIZZATO", folderItem.Name), ex);
                        }

                        if (shortcut != null) {

                            // Modify target path of the shortcut if it refers to a deprecated path
                            try {
                                _log.InfoFormat("Old target: '{0}'", shortcut.Path);

                                foreach (string deprecatedTargetPath in deprecatedTargetsPaths) {
                                    // Target comparison ignores case; only the first matching
                                    // deprecated path is applied and saved.
                                    if (deprecatedTargetPath.Equals(shortcut.Path, StringComparison.InvariantCultureIgnoreCase)) {
                                        shortcut.Path = newTargetPath;
                                        shortcut.Save();
                                        _log.Info("New target have been saved.");
                                        break;
                                    }
                                }

                                // Every link item leaves the loop body here, so the "not a link"
                                // log below runs only for other items.
                                continue;
                            }
                            catch (UnauthorizedAccessException ex) {
                                _log.Error(string.Format("Errore durante la modifica del percorso del collegamento '{0}' - ACCESSO NON AUTORIZZATO", folderItem.Name), ex);
                                continue;
                            }
                            
                        }
                        continue;
                    }

                    _log.InfoFormat("Current element '{0}' is not a link", folderItem.Name);
                }
            } 
            catch(InvalidCastException ex) {
                _log.Error(ex);
            }

            if (searchInSubFolders) {
                // Recursion walks the file system, not the shell namespace, and has no depth
                // limit; an unreadable subfolder throws out of the whole walk.
                string[] subLocations = Directory.GetDirectories(locationToSearch);

                foreach (string subLocation in subLocations) {
                    ChangeTargetToAllShortcutTargeting(subLocation, true, deprecatedTargetsPaths, newTargetPath);
                }
            }
        }

        /// <summary>
        /// Crea uno shortcut nel percorso specificato.
        /// </summary>
        /// <param name="shortcutName">Specifica il nome dello shortcut.</param>
        /// <param name="shortcutPath">Specifica il percorso in cui deve esserre allocato lo shortcut.</param>
        /// <param name="applicationPath">Specifica il percorso verso l'applicazione a cui lo shortcut dovrà riferirsi.</param>
        /// <param name="arguments">eventuali argomenti da passare alla riga di startup.</param>
        /// <param name="iconPath">Specifica il percorso verso il file contente le informazioni sull'icona.</param>
        public static void CreateApplicationShortcut(string shortcutName, string shortcutPath, string applicationPath,
            string arguments, string iconPath) {

            _log.DebugFormat("CREATING APPLICATION SHORTCUT");
            _log.DebugFormat("shortcutName: '{0}'", shortcutName);
            _log.DebugFormat("shortcutPath: '{0}'", shortcutPath);
            _log.DebugFormat("targetPath: '{0}'", applicationPath);
            _log.DebugFormat("arguments: '{0}'", arguments);
            _log.DebugFormat("iconPath: '{0}'", iconPath);

            //Creazione dello shortcut.
            IWshRuntimeLibrary.WshShellClass wshShell = new IWshRuntimeLibrary.WshShellClass();

            // Get path where the shortcut packge will be puts.
            string fullShortcutPath = System.IO.Path.Combine(shortcutPath, shortcutName);
            // Case-sensitive check, as in ExistShortcut; the name itself is also used as the
            // shortcut description.
            if (!fullShortcutPath.EndsWith(".lnk")) {
                fullShortcutPath = fullShortcutPath + ".lnk";
            }
            _log.DebugFormat("fullShortcutPath: '{0}'", fullShortcutPath);

            // CreateShortcut only builds the object in memory; nothing is written until Save,
            // which overwrites an existing file at that path.
            IWshRuntimeLibrary.IWshShortcut iwshShortcut = (IWshRuntimeLibrary.IWshShortcut)wshShell.CreateShortcut(fullShortcutPath);
            iwshShortcut.TargetPath = applicationPath;
            iwshShortcut.Description = shortcutName;

            //Setta l'icona se è stata specificata.
            if (Due_StringUtils.HasContent(iconPath) && File.Exists(iconPath)) {
                iwshShortcut.IconLocation = iconPath;
            }

            if (Due_StringUtils.HasContent(arguments)) {
                iwshShortcut.Arguments = arguments;
            }

            iwshShortcut.Save();

            _log.DebugFormat("APPLICATION SHORTCUT HAVE BEEN CREATED");
        }
        #endregion
    #region Gestione File System
        /// <summary>
        /// Copia il contenuto di una cartella all'interno di una cartella di destinazione.
        /// N.B.: questo metodo <b>non</b> sovrascrive i file.
        /// </summary>
        /// <param name="sourcePath">il path della cartella contenente il sorgente da copiare.</param>
        /// <param name="destinationPath">il path della cartella di destinazione in cui copiare il contenuto del sorgente.</param>
        public static void CopyDirectoryContent(string sourcePath, string destinationPath) {
            CopyDirectoryContent(sourcePath, destinationPath, null);
        }

        /// <summary>
        /// Copia il contenuto di una cartella all'interno di una cartella di destinazione.
        /// N.B.: questo metodo <b>non</b> sovrascrive i file.
        /// </summary>
        /// <param name="sourcePath">il path della cartella contenente il sorgente da copiare.</param>
        /// <param name="destinationPath">il path della cartella di destinazione in cui copiare il contenuto del sorgente.</param>
        /// <param name="fileExtensionExclusions">la lista delle estensioni dei file da escludere dalla copia.</param>
        public static void CopyDirectoryContent(string sourcePath, string destinationPath, List<string> fileExtensionExclusions) {

            if (!Directory.Exists(sourcePath)) {
                throw new DirectoryNotFoundException(string.Format("Directory '{0}' does not exist", sourcePath));
            }

            if(!Directory.Exists(destinationPath)){
                Directory.CreateDirectory(destinationPath);
            }

            DirectoryInfo diSource = new DirectoryInfo(sourcePath);

            foreach(FileInfo fileToCopy in diSource.GetFiles()) {

                // Extensions compare with the leading dot and case-sensitively, e.g. ".log" does
                // not exclude "a.LOG"; exclusions apply at every depth.
                if (fileExtensionExclusions == null || fileExtensionExclusions.Count == 0 || !fileExtensionExclusions.Contains(fileToCopy.Extension)) {
                    string currentFileSource = Path.Combine(sourcePath, fileToCopy.Name);
                    string currentFileDestination = Path.Combine(destinationPath, fileToCopy.Name);
                    // Without an overwrite flag the copy throws if the destination file exists,
                    // stopping the copy part-way.
                    File.Copy(currentFileSource, currentFileDestination);
                }
            }

            foreach(DirectoryInfo directoryInfoToCopy in diSource.GetDirectories()) {
                string currentDirectorySource = Path.Combine(sourcePath, directoryInfoToCopy.Name);
                string currentDirectoryDestination = Path.Combine(destinationPath, directoryInfoToCopy.Name);
                Due_FileSystemUtils.CopyDirectoryContent(currentDirectorySource, currentDirectoryDestination, fileExtensionExclusions);
            }
        }

        /// <summary>
        /// Copia il contenuto di una cartella all'interno di una cartella di destinazione.
        /// </summary>
        /// <param name="sourcePath">il path della cartella contenente il sorgente da copiare.</param>
        /// <param name="destinationPath">il path della cartella di destinazione in cui copiare il contenuto del sorgente.</param>
        /// <param name="overwrite">indica se i file già esistenti devono essere sovrascritti.</param>
        public static void CopyDirectoryContent(string sourcePath, string destinationPath, bool overwrite) {

            if (!Directory.Exists(sourcePath)) {
                throw new DirectoryNotFoundException(string.Format("Directory '{0}' does not exist", sourcePath));
            }

            if (!Directory.Exists(destinationPath)) {
                Directory.CreateDirectory(destinationPath);
            }

            DirectoryInfo diSource = new DirectoryInfo(sourcePath);

            foreach (FileInfo fileToCopy in diSource.GetFiles()) {
                string currentFileSource = Path.Combine(sourcePath, fileToCopy.Name);
                string currentFileDestination = Path.Combine(destinationPath, fileToCopy.Name);
                // Files are copied before subfolders, and each subfolder is created at the
                // destination as the recursion reaches it.
                File.Copy(currentFileSource, currentFileDestination, overwrite);
            }

            foreach (DirectoryInfo directoryInfoToCopy in diSource.GetDirectories()) {
                string currentDirectorySource = Path.Combine(sourcePath, directoryInfoToCopy.Name);
                string currentDirectoryDestination = Path.Combine(destinationPath, directoryInfoToCopy.Name);
                Due_FileSystemUtils.CopyDirectoryContent(currentDirectorySource, currentDirectoryDestination, overwrite);
            }
        }
    #endregion
    }
}
