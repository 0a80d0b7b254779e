using System.Runtime.InteropServices;

namespace FenreTix.Classes.Codes
{
    /// <summary>
    /// Object with a code, kept both as MITEBEX_ICode and as plain text
    /// </summary>
    [ComVisible(true)]
    public interface MITEBEX_IHasCode : MITEBEX_IHasCode<MITEBEX_ICode>, MITEBEX_IHasCodeString { }
}
