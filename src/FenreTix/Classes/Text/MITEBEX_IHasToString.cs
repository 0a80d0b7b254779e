using FenreTix.Classes.Translations;
using FenreTix.Classes.Services;
using FenreTix.Classes.Codes;
using FenreTix.Classes.Security;
using System.Runtime.InteropServices;

namespace FenreTix.Classes.Text
{
    #region Interfaces


    /// <summary>
    /// Generic interface to enable different kinds of ToString() methods each of which with a usable parameter.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    [ComVisible(true)]
    public interface MITEBEX_IHasToString<T>
    {
        /// <summary>
        /// Despite the parameter name, the argument type is set by T.
        /// </summary>
        string ToString(T lineBreak);
    }

    #endregion

}
