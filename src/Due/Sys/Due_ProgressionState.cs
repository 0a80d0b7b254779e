/*
 * Settable processed and total amounts of work, held as doubles.
 */
using System.Runtime.InteropServices;

namespace Due.Sys {
    [ComVisible(true)]
    public class Due_ProgressionState {
        public double Processed { get; set; }
        public double Total { get; set; }
    }
}
