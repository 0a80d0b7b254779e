using System;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using InstallerProgram = Due.ApplicationInstaller.Program;

namespace Program.Tests.Installer
{
    /// <summary>What the installer's job tests share: the start with its output, and the installed product.</summary>
    internal static class InstallerRun
    {
        /// <summary>Runs the installer as its Main does, with what it writes to the console.</summary>
        public static int Run(out string output, params string[] args)
        {
            TextWriter o = Console.Out, e = Console.Error, w = new StringWriter();
            Console.SetOut(w);
            Console.SetError(w);
            try { return InstallerProgram.Run(args); }
            finally { Console.SetOut(o); Console.SetError(e); output = w.ToString(); }
        }

        /// <summary>A product exe (due.exe) of the given file version in the folder.</summary>
        public static void Product(string folder, string version)
        {
            Directory.CreateDirectory(folder);
            var product = AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName("due") { Version = new Version(version) }, AssemblyBuilderAccess.Save, folder);
            product.DefineVersionInfoResource();
            product.DefineDynamicModule("due", "due.exe");
            product.Save("due.exe");
        }
    }
}
