/*
 * Builds a plain-text diagnostic report about the application and the machine it runs on, and
 * writes it to a file. Execute collects the lines from the assembly descriptor, the executing
 * assembly's file version and location, the clock and several Environment values.
 * ExecuteFileGeneration, which the base class's null-checking Execute calls, writes that text to
 * AssemblyEnvironmentInfo.txt in the destination folder. Because the class also implements the
 * one-argument command interface, callers can get the text without creating a file.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;

namespace Due.Sys.Diagnosys
{
    [ComVisible(true)]
    public sealed class Due_AssemblyEnvironmentInfoFileGenerator : Due_BaseDiagnosticFileGenerator, Due_ICommand<Due_IAssemblyDescriptor, string>
    {
        /// <summary>
        /// Executes operation of file generation from an instance of a IAssemblyDescriptor
        /// </summary>
        /// <param name="assemblyDescriptor"></param>
        /// <returns></returns>
        public string Execute(Due_IAssemblyDescriptor assemblyDescriptor)
        {
            var strBuilder = new StringBuilder();
            strBuilder.AppendLine("Descrizione diagnostica:");
            strBuilder.AppendLine("-Assembly Title = " + assemblyDescriptor.AssemblyTitle);
            strBuilder.AppendLine("-Assembly Product = " + assemblyDescriptor.AssemblyProduct);
            strBuilder.AppendLine("-Assembly Version = " + assemblyDescriptor.AssemblyVersion);
            // FileVersion is read from the file's version resource, so it can differ from the
            // AssemblyVersion line above.
            strBuilder.AppendLine("-File Version = " + FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion);
            // The two time lines read the clock separately, so the ticks may not match the printed
            // time exactly.
            strBuilder.AppendLine("-DateTime.Now = " + DateTime.Now);
            strBuilder.AppendLine("-DateTime.Ticks = " + DateTime.Now.Ticks);
            // This is the path of the assembly that contains this code, found through reflection.
            strBuilder.AppendLine("-Exe path = " + System.Reflection.Assembly.GetExecutingAssembly().Location);

            strBuilder.AppendLine("-Environment.UserDomainName = " + global::System.Environment.UserDomainName);
            strBuilder.AppendLine("-Environment.UserName = " + global::System.Environment.UserName);
            strBuilder.AppendLine("-Environment.Version = " + global::System.Environment.Version);
            strBuilder.AppendLine("-Environment.SystemDirectory = " + global::System.Environment.SystemDirectory);
            strBuilder.AppendLine("-Environment.MachineName = " + global::System.Environment.MachineName);
            strBuilder.AppendLine("-Environment.OSVersion = " + global::System.Environment.OSVersion);
            strBuilder.AppendLine("-Environment.CommandLine = " + global::System.Environment.CommandLine);
            // WorkingSet is the physical memory mapped to the process, in bytes, at the moment of
            // the call.
            strBuilder.AppendLine("-Environment.WorkingSet = " + global::System.Environment.WorkingSet);

            // Every line, including the last, ends with Environment.NewLine.
            return strBuilder.ToString();
        }

        #region Private Concerns

        /// <summary>
        /// Expose/Get the name of the generator (as human readable format)
        /// </summary>
        public override string Name
        {
            get
            {
                // The base ToString shows this name, followed by the description when it is not
                // empty.
                return "README";
            }
        }

        /// <summary>
        /// Expose/Get the description of the generator (as human readable format)
        /// </summary>
        public override string Description
        {
            get
            {
                return "Genera un file 'AssemblyEnvironmentInfo.txt' contenente le informazioni generali del software";
            }
        }

        /// <summary>
        /// Executes operation of file generation from an instance of a IAssemblyDescriptor
        /// </summary>
        /// <param name="assemblyDescriptor"></param>
        /// <param name="destinationFolder"></param>
        /// <returns></returns>
        public override FileInfo ExecuteFileGeneration(Due_IAssemblyDescriptor assemblyDescriptor, DirectoryInfo destinationFolder)
        {
            var descriptorText = Execute(assemblyDescriptor);

            var fullFilePath = System.IO.Path.Combine(destinationFolder.FullName, "AssemblyEnvironmentInfo.txt");
            // WriteAllText creates or overwrites the file, so a second run into the same folder
            // keeps only the newest report; the folder must already exist.
            File.WriteAllText(fullFilePath, descriptorText);

            return new FileInfo(fullFilePath);
        }

        #endregion
    }
}
