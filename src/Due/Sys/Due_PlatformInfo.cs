/*
 * Plain settable data holder for operating system language codes and the CPU architecture.
 */
using System.Runtime.InteropServices;

namespace Due.Sys {
    [ComVisible(true)]
    public class Due_PlatformInfo {
        public string OSNativeLanguageCode { get; set; }
        public string OSLanguageCode { get; set; }
        public string CPUArchitecture { get; set; }
    }
}
