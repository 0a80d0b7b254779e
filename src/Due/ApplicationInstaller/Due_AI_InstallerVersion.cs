/*
 * Exposes the installer version as a constant integer returned by Current.
 */
using System;

namespace Due.ApplicationInstaller
{
    public static class Due_AI_InstallerVersion
    {
        public static int Current()
        {
            return 47;
        }
    }
}
