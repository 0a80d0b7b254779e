// Stand-in for the installed product (due.exe). The installer only finds this file in the
// install folder and reads its file version (AssemblyFileVersion, set by the build property
// ProductFileVersion). Run it and it prints its file version, then exits.
using System;
using System.Diagnostics;
using System.Reflection;

namespace ProductStandIn
{
    internal static class Program
    {
        private static int Main()
        {
            string path = Assembly.GetExecutingAssembly().Location;
            Console.WriteLine("product stand-in {0} {1}", path, FileVersionInfo.GetVersionInfo(path).FileVersion);
            return 0;
        }
    }
}
