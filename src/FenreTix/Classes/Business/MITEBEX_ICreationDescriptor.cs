using System.Runtime.InteropServices;

namespace FenreTix.Classes.Business
{
    /// <summary>
    /// Descriptor of the creation of an item
    /// </summary>
    [ComVisible(true)]
    public interface MITEBEX_ICreationDescriptor : MITEBEX_IActionDescriptor { }
}
