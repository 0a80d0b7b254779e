using System.IO;
using System.Runtime.InteropServices;

namespace Due.Sys.Diagnosys
{
    [ComVisible(true)]
    public sealed class Due_AssemblyDescriptorDiagnosticFileGenerator : Due_BaseDiagnosticFileGenerator
    {
        /// <summary>
        /// Executes operation of file generation from an instance of a IassemblyDescriptor
        /// </summary>
        /// <param name="assemblyDescriptor"></param>
        /// <param name="destinationFolder"></param>
        /// <returns></returns>
        public override FileInfo ExecuteFileGeneration(Due_IAssemblyDescriptor assemblyDescriptor, DirectoryInfo destinationFolder)
        {
            // Always writes to the fixed name AssemblyDescriptor.xml, overwriting any earlier file
            // in the folder.
            var fullFilePath = System.IO.Path.Combine(destinationFolder.FullName, "AssemblyDescriptor.xml");
            // The folder must already exist, because WriteAllText does not create directories.
            File.WriteAllText(fullFilePath, assemblyDescriptor.ToXml().ToString());
            return new FileInfo(fullFilePath);
        }

        #region Private Concerns

        /// <summary>
        /// Expose/Get the name of the generator (as human readable format)
        /// </summary>
        public override string Name
        {
            get
            {
                return "Assembly";
            }
        }

        /// <summary>
        /// Expose/Get the description of the generator (as human readable format)
        /// </summary>
        public override string Description
        {
            get
            {
                return "Genera un file 'AssemblyDescriptor.xml' contenente le informazioni dell'assembly principale dell'applicazione";
            }
        }
        #endregion
    }
}
