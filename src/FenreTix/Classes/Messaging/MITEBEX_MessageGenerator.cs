/*
 * Declares a COM-visible class whose only member is a parameterless constructor that does nothing.
 */
using System.Runtime.InteropServices;


namespace FenreTix.Classes.Messaging
{
    /// <summary>
    ///  Message Generator class
    /// </summary>
    [ComVisible(true)]
    public class MITEBEX_MessageGenerator
    {
        public MITEBEX_MessageGenerator()
        {
        }
    }
}
