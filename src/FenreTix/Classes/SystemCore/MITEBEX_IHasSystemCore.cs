using System.Runtime.InteropServices;
using FenreTix.Classes.Services;

namespace FenreTix.Classes.SystemCore
{
    /// <summary>
    /// The type parameter ties the exposed core to a concrete MITEBEX_ISystemCore type.
    /// </summary>
    [ComVisible(true)]
    public interface MITEBEX_IHasSystemCore<T> where T : MITEBEX_ISystemCore
    {

        #region Properties

        T SystemCore { get; }
        
        #endregion
    }

}
