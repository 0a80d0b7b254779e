using System.Runtime.InteropServices;

namespace Due.Sys
{
    [ComVisible(true)]
    public interface Due_IDiagnosable
    {
        /// <summary>
        /// Ottiene una lista di descrittori di diagnosys che permettono di conoscere lo stato
        /// </summary>
        /// <returns>lo stato di diagnosys del dispositivo</returns>
        Due_DiagnosysDescriptorsList GetDiagnostics();
    }
}
