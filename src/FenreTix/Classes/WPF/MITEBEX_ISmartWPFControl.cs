using System.Runtime.InteropServices;

namespace FenreTix.Classes.WPF
{
    /// <summary>
    /// Smart user interface control
    /// </summary>
    [ComVisible(true)]
    public interface MITEBEX_ISmartWPFControl { }
}
