/*
 * Holds the program's raw argument array in one static, settable slot shared by the whole process;
 * nothing here parses it.
 */
using FenreTix.Classes.Utils;
using FenreTix_Platform.Properties;
using System.Runtime.InteropServices;

namespace FenreTix.Classes.Application
{
    /// <summary>
    /// Application arguments Handler
    /// </summary>
    [ComVisible(true)]
    public static class MITEBEX_ApplicationArgumentsHandler
    {
        public static string[] Arguments { get; set; }    

    }
}
