using System.Runtime.InteropServices;

namespace Due.Sys
{
    /// <summary>
    /// Definisce le caratteristiche di un oggetto che può mostrare la funzionalità dello user experience manager
    /// </summary>
    [ComVisible(true)]
    public interface Due_IHasUxManager
	{
		/// <summary>
		/// The user-experience manager exposed by this object.
		/// </summary>
		Due_UXManager UXManager { get; }
    }
}
