using System;
using System.IO;
using System.Runtime.InteropServices;
using Due.Utils;

namespace Due.Sys.Diagnosys
{
    /// <summary>
    /// Base for diagnostic file generators. Callers go through Execute so that null arguments are
    /// rejected before a subclass runs.
    /// </summary>
    [ComVisible(true)]
    public abstract class Due_BaseDiagnosticFileGenerator : Due_IDiagnosticFileGenerator, Due_IHasName, Due_IHasDescription
    {
        /// <summary>
        /// Executes operation of file generation from an instance of a IAssemblyDescriptor
        /// </summary>
        /// <param name="assemblyDescriptor"></param>
        /// <param name="destinationFolder"></param>
        /// <returns></returns>
        public abstract FileInfo ExecuteFileGeneration(Due_IAssemblyDescriptor assemblyDescriptor, DirectoryInfo destinationFolder);

        /// <summary>
        /// Executes operation of file generation from an instance of a IAssemblyDescriptor
        /// </summary>
        /// <param name="assemblyDescriptor"></param>
        /// <param name="destinationFolder"></param>
        /// <returns></returns>
        public FileInfo Execute(Due_IAssemblyDescriptor assemblyDescriptor, DirectoryInfo destinationFolder)
        {
            // Both null checks throw InvalidOperationException, not ArgumentNullException.
            if (assemblyDescriptor == null) {
                throw new InvalidOperationException("Cannot generate a diagnostic file without a valid assembly descriptor");
            }
            if (destinationFolder == null) {
                throw new InvalidOperationException("Cannot generate a diagnostic file without a valid destination folder");
            }
            return ExecuteFileGeneration(assemblyDescriptor, destinationFolder);
        }

        #region Private Concerns

        /// <summary>
        /// Expose/Get the name of the generator (as human readable format)
        /// </summary>
        public virtual string Name
        {
            get
            {
                // By default the name is the runtime type name of the subclass.
                return this.GetType().Name;
            }
        }

        /// <summary>
        /// Expose/Get the description of the generator (as human readable format)
        /// </summary>
        public virtual string Description
        {
            get
            {
                return String.Empty;
            }
        }

        public override string ToString()
        {
            var tmp = Name;
            // With an empty Description, ToString gives just the Name.
            if (Description.HasContent())
            {
                tmp += ": " + Description;
            }
            return tmp;
        }
        #endregion
    }
}
