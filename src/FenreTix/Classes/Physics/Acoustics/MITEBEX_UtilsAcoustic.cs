/*
 * Declares a public, COM-visible class that has no members.
 */
using System.Runtime.InteropServices;

namespace FenreTix.Classes.Physics.Acoustics
{
    [ComVisible(true)]
    public class MITEBEX_UtilsAcoustic
    {
    }

}
