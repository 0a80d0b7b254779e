using System;
using System.IO;

namespace Program.Tests
{
    /// <summary>The repository's stubs folder, found upward from the test binaries.</summary>
    internal static class Stubs
    {
        public static readonly string Folder = Find();

        private static string Find()
        {
            var dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!Directory.Exists(Path.Combine(dir, "stubs"))) dir = Path.GetDirectoryName(dir);
            return Path.Combine(dir, "stubs");
        }
    }
}
