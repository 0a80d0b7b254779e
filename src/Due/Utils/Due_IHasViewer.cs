using System.Runtime.InteropServices;

namespace Due.Utils
{
    /// <summary>
    /// Qualsiasi oggetto che di tipo T fornisce la possibilità di utilizzare il Viewer descritto nel template
    /// </summary>
    [ComVisible(true)]
    public interface Due_IHasViewer<T>
	{
		/// <summary>
		/// The viewer of type T that this object offers.
		/// </summary>
		T Viewer { get; }
    }
}
