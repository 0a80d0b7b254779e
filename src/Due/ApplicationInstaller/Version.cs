using System;

namespace Due.ApplicationInstaller
{
    public static class Version
    {
        /// <summary>
        /// Installer version as a plain integer, compared against downloadable versions.
        /// </summary>
        public static int Current()
        {
            return 47;
        }
    }
}
