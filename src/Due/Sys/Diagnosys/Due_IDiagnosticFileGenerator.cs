using System.IO;
using System.Runtime.InteropServices;

namespace Due.Sys.Diagnosys
{
    /// <summary>
    /// Definisce le caratteristiche di un generatore di file di diagnosi
    /// </summary>
    [ComVisible(true)]
    public interface Due_IDiagnosticFileGenerator : Due_IHasName, Due_IHasDescription
    {
        /// <summary>
        /// Esegui la generazione  dei files di diagnosi
        /// </summary>
        /// <param name="assemblyDescriptor">descrittore di assembly</param>
        /// <param name="destinationFolder">directory di destinazione</param>
        /// <returns>file generato come risultato</returns>
        FileInfo Execute(Due_IAssemblyDescriptor assemblyDescriptor, DirectoryInfo destinationFolder);
    }
}
