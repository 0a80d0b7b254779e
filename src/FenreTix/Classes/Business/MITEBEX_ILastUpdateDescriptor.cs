using System.Runtime.InteropServices;

namespace FenreTix.Classes.Business
{
    /// <summary>
    /// Descriptor of the last update of an item
    /// </summary>
    [ComVisible(true)]
    public interface MITEBEX_ILastUpdateDescriptor : MITEBEX_IActionDescriptor { }
}
