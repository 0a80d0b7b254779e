using System.IO;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using Due.Globalization;
using Due.Sys;
using Due.Utils;

namespace Due.Compression
{
    /// <summary>
    /// Definisce le caratteristiche di un manager di compressione
    /// </summary>
    [ComVisible(true)]
    public interface Due_ICompressionManager : Due_IBaseManager, Due_IDiagnosable, Due_ILocalizedStringProvider
    {
        /// <summary>
        /// Comprime tutto il contenuto di una data cartella in un dato file di destinazione, applicando una specifica profondità di compressione
        /// </summary>
        /// <param name="folderToCompress">La cartella da comprimere</param>
        /// <param name="destinationFile">Il file dove collocare la cartella compressa</param>
        /// <param name="compressionLevel">Livello di compressione tra 0 (nessuna compressione) e 9 (massima compressione)</param>
        void CompressFolder(string folderToCompress, FileInfo destinationFile, int compressionLevel);

        /// <summary>
        /// Comprime tutto il contenuto di una data cartella in un dato file di destinazione, applicando una specifica profondità di compressione. Esclude le cartelle e i file richiesti
        /// </summary>
        /// <param name="folderToCompress">La cartella da comprimere</param>
        /// <param name="destinationFile">Il file dove collocare la cartella compressa</param>
        /// <param name="compressionLevel">Livello di compressione tra 0 (nessuna compressione) e 9 (massima compressione)</param>
        /// <param name="DirectoriesNotBackupedRegex">Filtri per cartelle da non copiare</param>
        /// <param name="FilesNotBackupedRegex">Filtri per file da non copiare</param>
        void CompressFolder(string folderToCompress, FileInfo destinationFile, int compressionLevel, Regex[] DirectoriesNotBackupedRegex, Regex[] FilesNotBackupedRegex);
    }
}
