using System.Runtime.InteropServices;

namespace FenreTix.Classes.Drawing
{
    /// <summary>
    /// Point on a plane
    /// </summary>
    [ComVisible(true)]
    public interface MITEBEX_IPoint2D { }
}
