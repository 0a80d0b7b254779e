/*
 * Declares a GUI contract that holds a settable diagnosable target.
 */
using System.Runtime.InteropServices;

namespace Due.Sys
{
    [ComVisible(true)]
    public interface Due_IDiagnosticGUI
	{
		Due_IDiagnosable	Diagnosable { get; set; }
    }
}
