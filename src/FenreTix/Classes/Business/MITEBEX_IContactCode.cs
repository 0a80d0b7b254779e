using System.Runtime.InteropServices;

namespace FenreTix.Classes.Business
{
    /// <summary>
    /// Code of a contact
    /// </summary>
    [ComVisible(true)]
    public interface MITEBEX_IContactCode : Codes.MITEBEX_ICode { }
}
