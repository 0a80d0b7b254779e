using System.Runtime.InteropServices;

namespace FenreTix.Classes.MetaData
{
    /// <summary>
    /// Object that knows the url of its application
    /// </summary>
    [ComVisible(true)]
    public interface MITEBEX_IHasApplicationUrl { }
}
